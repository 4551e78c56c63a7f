/*
 * Vertical alignments stored in a byte, numbered from 0 to 4.
 */
namespace cyvera {
	public enum XlVAlign : byte {
		xlVAlignTop = 0,
		xlVAlignCenter = 1,
		xlVAlignBottom = 2,
		xlVAlignJustify = 3,
		xlVAlignDistributed = 4
	}
}
