/*
 * Modes for removing HTML tags; No is 0 and the default.
 */
namespace cyvera.HtmlToRtf
{
	public enum eHtmlTagRemove
	{
		No = 0,
		Yes,
		YesWithData
	}
}
