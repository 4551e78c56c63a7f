/*
 * Reading order stored in a byte; xlContext is the default.
 */
namespace cyvera {
	public enum XlReadingOrder : byte {
		xlContext = 0,
		xlLTR = 1,
		xlRTL = 2
	}
}
