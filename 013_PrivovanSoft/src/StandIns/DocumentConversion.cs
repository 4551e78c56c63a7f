// Stand-ins for the document library that ExcelDocument.Save hands PDF, DOCX, RTF and HTML output
// to (the page layout Da, the writer options Mk, the document context and its elements). That
// library is not in this build: the stand-ins take the settings, and Da refuses to lay the pages
// out, so these formats are not produced.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using PrivovanSoft.Document;
using PrivovanSoft.Excel;

/// <summary>Kind of a layout setting value.</summary>
internal enum bf
{
    NONE,
    INT
}

/// <summary>Kind of a setting value.</summary>
internal static class Jf
{
    internal static bf Z(object value)
    {
        return value is int ? bf.INT : bf.NONE;
    }
}

/// <summary>Page orientation.</summary>
internal enum SZ
{
    None,
    Portrait,
    Landscape
}

/// <summary>Paper size.</summary>
internal enum aQ
{
    Custom,
    LetterPaper,
    A4
}

/// <summary>Kind of page size.</summary>
internal enum PageSizeType
{
    Custom,
    Letter,
    A4
}

/// <summary>Print areas of the layout.</summary>
internal sealed class MappingOptions
{
    /// <summary>Rows from first to last and columns from first to last.</summary>
    internal sealed class ast
    {
        internal ast(int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
        }
    }
}

/// <summary>Page margins in points.</summary>
internal sealed class PageMargins
{
    internal void D(double top) { }

    internal void Z(double bottom) { }

    internal void U(double left) { }

    internal void b(double right) { }
}

/// <summary>
/// Page layout of a workbook converted into a document.
/// </summary>
internal sealed class Da
{
    private bf kind;
    private PageSizeType sizeType = PageSizeType.Custom;
    private PageMargins margins = new PageMargins();
    private Dictionary<int, MappingOptions.ast> printAreas = new Dictionary<int, MappingOptions.ast>();

    internal void Z(bf value) { kind = value; }

    internal bf ifg() { return kind; }

    internal void C(int scale) { }

    internal void Z(CultureInfo culture) { }

    internal void Z(SZ orientation) { }

    internal void Z(aQ paper) { }

    internal void u(double width) { }

    internal void Z(double height) { }

    internal PageSizeType ifl() { return sizeType; }

    internal PageMargins ifk() { return margins; }

    internal void Z(int columnLimit) { }

    internal void Z(List<int> sheets) { }

    internal Dictionary<int, MappingOptions.ast> ifo() { return printAreas; }

    /// <summary>
    /// Lays the workbook out into pages and writes them; the document library that does this is
    /// not in this build.
    /// </summary>
    internal Stream Z(ExcelDocument document, DocumentContext context, Mk writerOptions, CompositeElement pageNumbers)
    {
        throw new NotSupportedException("Saving to PDF, DOCX, RTF and HTML needs the document library, which is not in this build.");
    }
}

/// <summary>Options of the document writer for one format.</summary>
internal class Mk
{
    internal static Mc ixf() { return new Mc(); }

    internal static Mk ixa() { return new Mk(); }

    internal static Mk iwz() { return new Mk(); }

    internal static Mk ixd() { return new zW(); }

    internal static Mk ixe() { return new zW(); }
}

/// <summary>PDF security settings.</summary>
internal sealed class PdfSecuritySettings
{
    internal void Z(PdfPermissions permissions) { }

    internal void Z(PdfEncryptionAlgorithm algorithm) { }

    internal void Z(string ownerPassword) { }

    internal void u(string userPassword) { }
}

/// <summary>PDF writer options.</summary>
internal sealed class Mc : Mk
{
    private PdfSecuritySettings security = new PdfSecuritySettings();

    internal PdfSecuritySettings iwa() { return security; }

    internal void Z(PdfCompliance compliance) { }
}

/// <summary>HTML writer options.</summary>
internal sealed class zW : Mk
{
    internal void u(bool embedImages) { }

    internal void C(string imagesDirectory) { }
}

/// <summary>Document of the document library, and its licence key.</summary>
internal sealed class DocumentContext
{
    internal static void Z(string licenseKey) { }

    internal static void u(string licenseKey) { }
}

/// <summary>Kind of a header or footer block.</summary>
internal enum QW
{
    Numeber_In_Document_Name
}

/// <summary>Horizontal alignment of a paragraph.</summary>
internal enum hW
{
    Left,
    Center,
    Right
}

/// <summary>Colour of the document library: alpha, red, green, blue.</summary>
internal sealed class F8
{
    internal F8(byte alpha, byte red, byte green, byte blue) { }
}

/// <summary>Character format of the document library.</summary>
internal sealed class ElementFormat
{
}

/// <summary>Builds a character format.</summary>
internal sealed class ElementContainer
{
    private ElementFormat format = new ElementFormat();

    internal void U(string fontName) { }

    internal void C(double fontSize) { }

    internal void u(F8 color) { }

    internal ElementFormat kyo() { return format; }
}

/// <summary>Inline content of a paragraph.</summary>
internal sealed class ElementInlines
{
    internal void Z(string text, ElementFormat format) { }

    internal void Z(ElementContent element) { }
}

/// <summary>Paragraph content of an element.</summary>
internal sealed class ElementContent
{
    private ElementInlines inlines = new ElementInlines();

    internal ElementInlines Z() { return inlines; }

    internal ElementInlines u() { return inlines; }
}

/// <summary>Paragraph format.</summary>
internal sealed class ParagraphSettings
{
    internal void Z(hW alignment) { }
}

/// <summary>Element of a document.</summary>
internal class ElementClone
{
    private ElementContent content = new ElementContent();

    internal ElementContent u() { return content; }
}

/// <summary>Paragraph that holds the page number text.</summary>
internal sealed class PlaceholderBlock : ElementClone
{
    private ParagraphSettings settings = new ParagraphSettings();

    internal PlaceholderBlock(DocumentContext context) { }

    internal ParagraphSettings mom() { return settings; }
}

/// <summary>Page or page-count field.</summary>
internal sealed class FormField : ElementClone
{
    internal FormField(DocumentContext context, FieldType type) { }

    internal void SetContainer(ElementFormat format) { }
}

/// <summary>Header or footer block.</summary>
internal sealed class CompositeElement
{
    private List<object> children = new List<object>();

    internal CompositeElement(DocumentContext context, QW kind) { }

    internal List<object> GetChildren() { return children; }
}
