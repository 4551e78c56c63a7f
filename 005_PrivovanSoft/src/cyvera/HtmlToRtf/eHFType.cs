/*
 * Kind of header or footer content; none is the default.
 */
namespace cyvera.HtmlToRtf
{
	public enum eHFType
	{ 
		none,
		htmlString,
		rtfString
	}

}
