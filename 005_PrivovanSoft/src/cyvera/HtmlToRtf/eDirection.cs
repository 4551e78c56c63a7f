/*
 * Text direction; ltr is 0 and therefore the default.
 */
namespace cyvera.HtmlToRtf {
	public enum eDirection {
		ltr,
		rtl
	}
}
