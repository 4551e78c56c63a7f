/*
 * Because xlR1C1 is 0, default(XlReferenceStyle) is R1C1, not A1.
 */
namespace cyvera {
	public enum XlReferenceStyle : byte {
		xlA1 = 1,
		xlR1C1 = 0
	}
}
