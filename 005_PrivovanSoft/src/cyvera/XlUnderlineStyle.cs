/*
 * Underline styles stored in a byte. The accounting variants are the single and double values with
 * the 0x20 bit set.
 */
namespace cyvera {
	public enum XlUnderlineStyle : byte {
		xlUnderlineStyleNone = 0,
		xlUnderlineStyleSingle = 1,
		xlUnderlineStyleDouble = 2,
		xlUnderlineStyleSingleAccounting = 0x21,
		xlUnderlineStyleDoubleAccounting = 0x22
	}
}
