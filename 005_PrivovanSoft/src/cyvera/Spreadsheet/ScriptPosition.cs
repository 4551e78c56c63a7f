namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Presents the list of supported script positions.
	/// </summary>
	public enum ScriptPosition
	{
		/// <summary>
		/// Normal position.
		/// </summary>
		Normal = 0, 

		/// <summary>
		/// Superscript position.
		/// </summary>
		Superscript,

		/// <summary>
		/// Subscript position.
		/// </summary>
		Subscript,
	}
}
