/*
 * Print page order; xlDownThenOver is 0 and the default.
 */
namespace cyvera {
	public enum XlOrder {
		xlDownThenOver = 0,
		xlOverThenDown = 1
	}
}
