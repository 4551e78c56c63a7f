/*
 * Window views; xlNormalView is 0 and the default.
 */
namespace cyvera {
	public enum XlWindowView {
		xlNormalView = 0,
		xlPageBreakPreview = 1
	}
}
