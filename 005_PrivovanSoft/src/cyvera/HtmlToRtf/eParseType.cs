namespace cyvera.HtmlToRtf {
	/// <summary>
	/// Declared type of parse. <see href="http://en.wikipedia.org/wiki/HTML_element">Html 4.0</see>
	/// </summary>
	public enum eParseType {
		/// <summary>
		/// All is 0, the widest parse scope and the default.
		/// </summary>
		All,
		Html40,
		Css
	};
}
