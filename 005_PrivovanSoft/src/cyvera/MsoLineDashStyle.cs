/*
 * Line dash styles. The values are not contiguous, so code must not assume a dense range.
 */
namespace cyvera {
	public enum MsoLineDashStyle {
		msoLineSolid = 0,
		msoLineSquareDot = 2,
		msoLineRoundDot = 61442,
		msoLineDash = 6,
		msoLineLongDash = 7,
		msoLineDashDot = 8,
		msoLineLongDashDot = 9,
		msoLineDashDotDot = 10
	}
}
