/*
 * Gets and sets the save options that GetWorkbookContentType reads to pick the workbook content
 * type.
 */
using cyvera.Spreadsheet;


namespace XlsxWriting
{
	internal partial class XlsxWorkbookWriter : PartWriterBase
	{
		public XlsxSaveOptions SaveOptions()
		{
			return saveOptions;
		}

		private void SetSaveOptions(XlsxSaveOptions a)
		{
			saveOptions = a;
		}
	}

}
