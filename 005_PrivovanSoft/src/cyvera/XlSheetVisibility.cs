/*
 * Sheet visibility levels, numbered from 0 to 2.
 */
namespace cyvera {
	public enum XlSheetVisibility {
		xlSheetVisible = 0,
		xlSheetHidden = 1,
		xlSheetVeryHidden = 2
	}
}
