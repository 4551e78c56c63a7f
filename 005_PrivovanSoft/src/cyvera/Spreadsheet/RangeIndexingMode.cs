namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Specifies the way the values are stored in a row or column cell collection.
	/// </summary>
	public enum RangeIndexingMode
	{
		/// <summary>
		/// Uses horizontally sliced array to store the row or column cell collection.
		/// </summary>
		Rectangular = 0,
		/// <summary>
		/// Uses horizontal array to store the cell values.
		/// </summary>
		Horizontal,
		/// <summary>
		/// Uses vertical array to store the cell values.
		/// </summary>
		Vertical,
	}
}
