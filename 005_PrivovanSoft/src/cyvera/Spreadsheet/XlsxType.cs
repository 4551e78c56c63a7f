namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Defines XLSX (XLSM, XLTX, XLTM) file types.
	/// </summary>
	public enum XlsxType
	{
		/// <summary>
		/// Regular XLSX file type.
		/// </summary>
		Xlsx = 0, 
		/// <summary>
		/// Macro-enabled workbook.
		/// </summary>
		Xlsm,
		/// <summary>
		/// XLSX Template file type.
		/// </summary>
		Xltx,
		/// <summary>
		/// Macro-enabled XLTX template.
		/// </summary>
		Xltm
	}
}
