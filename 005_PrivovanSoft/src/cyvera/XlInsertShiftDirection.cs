/*
 * Shift directions used when inserting; xlShiftDown is the default.
 */
namespace cyvera {
	public enum XlInsertShiftDirection {
		xlShiftDown = 0,
		xlShiftToRight = 1
	}
}
