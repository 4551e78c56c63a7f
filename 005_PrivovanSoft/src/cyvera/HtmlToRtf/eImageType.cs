/*
 * Image formats; Jpeg is 0 and therefore the default.
 */
namespace cyvera.HtmlToRtf {
	public enum eImageType {
	  Jpeg,
	  Png,
	  Gif,
	  Bmp
	}
}
