/*
 * Outline summary column position; the default is on the left.
 */
namespace cyvera {
	public enum XlSummaryColumn {
		xlSummaryOnLeft = 0,
		xlSummaryOnRight = 1
	}
}
