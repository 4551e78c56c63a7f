/*
 * Flags that choose which parts of a workbook are kept when it is read and written again.
 */
using System;
namespace cyvera.Spreadsheet {
	[Flags]
	public enum XlsOptions {
		None = 0,
		PreserveGlobalRecords = 1,
		PreserveWorksheetRecords = 2,
		PreserveSummaries = 4,
		PreserveMacros = 8,
		/// <summary>
		/// PreserveAll is 1 | 2 | 4 | 8, which equals 15.
		/// </summary>
		PreserveAll = PreserveGlobalRecords | PreserveWorksheetRecords | PreserveSummaries | PreserveMacros
	}
}
