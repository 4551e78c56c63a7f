/*
 * Outline summary row position; the default is above.
 */
namespace cyvera {
	public enum XlSummaryRow {
		xlSummaryAbove = 0,
		xlSummaryBelow = 1
	}
}
