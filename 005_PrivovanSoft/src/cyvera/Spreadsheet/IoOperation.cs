namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Enumeration that contains input/output operation types.
	/// </summary>
	public enum IoOperation
	{
		/// <summary>
		/// XLS file reading.
		/// </summary>
		XlsReading = 0, 

		/// <summary>
		/// CSV file reading.
		/// </summary>
		CsvReading, 

		/// <summary>
		/// XLS file writing.
		/// </summary>
		XlsWriting,

		/// <summary>
		/// CSV file writing.
		/// </summary>
		CsvWriting,

		/// <summary>
		/// XLSX file reading.
		/// </summary>
		XlsxReading, 

		/// <summary>
		/// XLSX file writing.
		/// </summary>
		XlsxWriting,

		/// <summary>
		/// Open Office Spreadsheet file reading.
		/// </summary>
		OdsReading, 

		/// <summary>
		/// Open Office Spreadsheet file writing.
		/// </summary>
		OdsWriting,
	}
}
