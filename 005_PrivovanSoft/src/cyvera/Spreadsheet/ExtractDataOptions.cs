using System;
namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Defines a set of options, which can be used in <see cref="worksheet.ExtractData"/> method.
	/// </summary>
	[Flags]
	public enum ExtractDataOptions
	{
		/// <summary>
		/// No extract data options are set.
		/// </summary>
		None = 0,
		/// <summary>
		/// The processing of the <see cref="worksheet.ExtractData"/> operation should be stopped 
		/// as soon as the empty row is detected.
		/// </summary>
		StopAtFirstEmptyRow	= 1,
		/// <summary>
		/// The empty rows in the spreadsheet will be skipped from the returning collection.
		/// </summary>
		SkipEmptyRows = 2,
	}
}
