/*
 * Status values, with Undefined first so that it is the default.
 */
namespace cyvera.HtmlToRtf {
	public enum eCondition {
		Undefined,
		Opened,
		Cultivated,
		Closed,		
		Ok,
		NotFound		
	}	
}
