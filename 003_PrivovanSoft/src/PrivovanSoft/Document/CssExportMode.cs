namespace PrivovanSoft.Document
{
	/// <summary>
	/// Specifies how CSS styles should save.
	/// </summary>
	public enum CssExportMode
	{
		/// <summary>
		/// Default mode. Save CSS styles in external CSS file, which includes into HTML file. 
		/// </summary>
		External,

		/// <summary>
		/// Save as an embedded stylesheet, where the CSS styles are contained within the 
		/// HTML file inside the head tag.
		/// </summary>
		Inline
	}
}
