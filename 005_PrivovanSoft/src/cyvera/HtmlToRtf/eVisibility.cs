/*
 * Visibility states, with Undefined as the last value.
 */
namespace cyvera.HtmlToRtf {
	public enum eVisibility {
    Visible,
    Hidden,
    Undefined
  };
}
