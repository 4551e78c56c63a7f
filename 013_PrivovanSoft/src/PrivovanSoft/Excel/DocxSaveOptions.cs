namespace PrivovanSoft.Excel;

/// <summary>
/// Options to configure how to save workbook to DOCX format. 
/// Example: workbook.Save(@"Sample.docx", new DocxSaveOptions());
/// </summary>
public class DocxSaveOptions : SaveOptions
{
	public DocxSaveOptions()
	{
		// Only the output format is set, and the other options keep their SaveOptions defaults.
		OutputFormat = eOutputFormat.Docx;
	}
}
