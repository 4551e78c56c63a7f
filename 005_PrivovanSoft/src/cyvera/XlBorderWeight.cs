/*
 * Border weights; the default is xlThin, not xlUndefined.
 */
namespace cyvera {
	public enum XlBorderWeight {
		xlThin = 0,
		xlHairline = 1,
		xlMedium = 2,
		xlThick = 3,
		xlUndefined = 4
	}
}
