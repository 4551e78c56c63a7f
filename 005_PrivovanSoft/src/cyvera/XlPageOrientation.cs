/*
 * Page orientations; xlLandscape is 0, so landscape is the default.
 */
namespace cyvera {
	public enum XlPageOrientation {
		xlLandscape = 0,
		xlPortrait = 1
	}
}
