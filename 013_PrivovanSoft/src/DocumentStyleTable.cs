using PrivovanSoft.Excel;

/// <summary>
/// The style table of an ExcelDocument, made with the document's default font.
/// </summary>
internal sealed class DocumentStyleTable : WorkbookStyles
{
    internal DocumentStyleTable(ExcelDocument document, int capacity)
        : base(document.DefaultFontName, document.defaultFontSizeTwips, capacity)
    {
    }
}
