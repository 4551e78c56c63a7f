/*
 * Line styles; xlLineStyleNone is 0 and xlUndefined is last.
 */
namespace cyvera {
	public enum XlLineStyle{
		xlLineStyleNone = 0,
		xlContinuous,
		xlDashDot,
		xlDashDotDot,
		xlSlantDashDot,
		xlDouble,
		xlDot,
		xlDash,
		xlUndefined
	}
}
