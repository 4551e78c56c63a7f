using System.IO;
using PrivovanSoft.Document;
using PrivovanSoft.Excel;

/// <summary>
/// Page layout of a workbook converted into a document: the settings of ExcelToDocument, and the
/// conversion of an ExcelDocument into a document saved with writer options.
/// </summary>
internal sealed class WorkbookPageLayout : PrivovanSoft.ExcelToDocument.ExcelToDocument
{
    /// <summary>
    /// Hands the workbook on as XLSX, written without the notice sheet, lays it out into pages,
    /// adds the page-number footer to every section when one is given, and returns the document
    /// written with the writer options.
    /// </summary>
    internal Stream ConvertAndSave(ExcelDocument document, DocumentCore context, PrivovanSoft.Document.SaveOptions writerOptions, HeaderFooter pageNumbers)
    {
        MemoryStream xlsx = new MemoryStream();
        document.SaveXlsx(xlsx);
        DocumentCore converted = this.Convert(new MemoryStream(xlsx.ToArray()));
        if (pageNumbers != null)
        {
            foreach (Section section in converted.Sections)
            {
                section.HeadersFooters.Add(converted.Import(pageNumbers, true));
            }
        }
        MemoryStream output = new MemoryStream();
        converted.Save(output, writerOptions);
        output.Position = 0;
        return output;
    }
}
