using System;
namespace cyvera.Spreadsheet 
{
	/// <summary>
	/// Bit flags that combine with |, so PreserveKeepOpen | ReadDisplayValues is 5.
	/// </summary>
	[Flags]
	/// <summary>
	/// Defines a set of ODS options.
	/// </summary>
	public enum OdsOptions
	{
		/// <summary>
		/// No options specified.
		/// </summary>
		None = 0,
		/// <summary>
		/// Preserves keep open flag in settings.xml
		/// </summary>
		PreserveKeepOpen = 0x1,
		/// <summary>
		/// Preserves unparsed sheets as is.
		/// </summary>
		PreserveMakeCopy = 0x2,
		/// <summary>
		/// Indicates that cells content will be read as displayed. 
		/// Sy default is disabled and values are retrieved from text:p tag.
		/// </summary>
		ReadDisplayValues = 0x4
	}
}
