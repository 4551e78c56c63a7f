/*
 * Horizontal alignments stored in a byte, implicitly numbered from 0 to 7.
 */
namespace cyvera {
	public enum XlHAlign : byte {
		xlHAlignGeneral,
		xlHAlignLeft,
		xlHAlignCenter,
		xlHAlignRight,
		xlHAlignFill,
		xlHAlignJustify,
		xlHAlignCenterAcrossSelection,
		xlHAlignDistributed
	}
}
