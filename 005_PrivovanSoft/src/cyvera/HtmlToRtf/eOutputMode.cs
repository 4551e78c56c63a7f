namespace cyvera.HtmlToRtf
{
	/// <summary>
	/// The type of output. Text - to get text from Html-document i.e. parse Html only. <br></br>
	/// Rtf - composing of Rtf-document without tables. <br></br>
	/// Rtf-with-tables - composing of Rtf- with the tables.
	/// </summary>
  public enum eOutputMode 
  {
    /// <summary>
    /// Text is 0, so a zeroed mode only parses and builds no RTF.
    /// </summary>
    Text,
    Rtf,
    Rtf_with_tables
  }
}
