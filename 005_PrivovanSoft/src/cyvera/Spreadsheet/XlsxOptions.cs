namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Defines a set of XLSX options.
	/// </summary>
	public enum XlsxOptions
	{
		/// <summary>
		/// No options specified.
		/// </summary>
		None = 0,
		/// <summary>
		/// Preserves keep open flag in settings.xml
		/// </summary>
		PreserveKeepOpen = 1,
		/// <summary>
		/// Preserves unparsed sheets as is.
		/// </summary>
		PreserveMakeCopy = 2
	}
}
