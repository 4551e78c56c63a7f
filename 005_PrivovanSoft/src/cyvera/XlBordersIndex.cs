/*
 * Border positions stored in a byte, running from 0 to 9.
 */
namespace cyvera {
	public enum XlBordersIndex : byte {
		xlEdgeTop = 0,
		xlEdgeRight,
		xlEdgeBottom,
		xlEdgeLeft,
		xlInsideHorizontal,
		xlInsideVertical,
		xlAround,
		xlInsideAll,
		xlDiagonalDown,
		xlDiagonalUp
	}
}
