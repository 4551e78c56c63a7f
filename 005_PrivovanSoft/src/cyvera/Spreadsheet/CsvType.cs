namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Represents the values, which can be used in Excel.
	/// </summary>
	public enum CsvType
	{
		/// <summary>
		/// A comma is the separator character, and double quotation marks
		/// are the text delimiters.
		/// </summary>
		CommaDelimited,
		/// <summary>
		/// A semicolon is the separator character, and double quotation marks
		/// are the text delimiters.
		/// </summary>
		SemicolonDelimited,
		/// <summary>
		/// A tab character is the separator character, and double quotation marks
		/// are the text delimiters.
		/// </summary>
		TabDelimited
	}
}
