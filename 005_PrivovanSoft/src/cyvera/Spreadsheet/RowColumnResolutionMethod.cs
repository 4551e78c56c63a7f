namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Specifies which resolution method should be used first.
	/// </summary>
	public enum RowColumnResolutionMethod
	{
		/// <summary>
		/// Row space.
		/// </summary>
		RowOverColumn = 0,
		/// <summary>
		/// Column space.
		/// </summary>
		ColumnOverRow
	}
}
