using PrivovanSoft.Excel;

/// <summary>
/// The style table of an ExcelDocument, made with the document's default font.
/// </summary>
internal sealed class Gq : WorkbookStyles
{
    internal Gq(ExcelDocument document, int capacity)
        : base(document.DefaultFontName, document.defaultFontSizeTwips, capacity)
    {
    }
}
