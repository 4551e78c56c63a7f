namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Indicates the type of error during an <see cref="worksheet.ExtractData"/> operation.
	/// </summary>
	public enum ExtractDataError
	{
		/// <summary>
		/// WrongType is the only member and is 0, so a zeroed value also reads as WrongType.
		/// </summary>
		WrongType = 0,
	}
}
