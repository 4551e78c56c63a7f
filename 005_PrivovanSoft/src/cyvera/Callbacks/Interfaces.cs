/*
 * Declares the public contract for a spreadsheet object model, along with two callback delegates
 * and a set of zlib status codes. Callers start from IWorkbook to reach worksheets, names and
 * colors. From a range they use IRange indexers to narrow the selection, then move on to
 * formatting objects (IFont, IInterior, IBorders), comments, hyperlinks and row or column views.
 * IShapes and IPicture cover drawing objects, and HeaderFooterStruct bundles byte buffers and
 * float values for page headers and footers. Several interfaces redeclare IEnumerable's
 * GetEnumerator, and the row and column interfaces repeat IRange signatures.
 */
namespace cyvera.Callbacks {
    /// <summary>
    /// Takes a format index, a border mask and a value, and answers with an int. The meaning of
    /// that int is set by whatever code supplies the resolver.
    /// </summary>
    internal delegate int BorderStyleResolver(int xfindex, int bordermask, object value);
}
namespace cyvera.Archive {
    /// <summary>
    /// Gets both the local file name and the name the entry has inside the archive, so a filter can
    /// decide from either one. The bool result is its only answer.
    /// </summary>
    internal delegate bool ArchiveEntryFilter(string localFilename, string filenameInArchive);
}
namespace cyvera.Zlib {
    /// <summary>
    /// The values match zlib's own constants, so codes from zlib-style stream code can be compared
    /// against these names directly.
    /// </summary>
    internal static class ZlibConstants {
        /// <summary>
        /// Flush modes, from weakest to strongest. Z_NO_FLUSH lets the stream hold output back,
        /// Z_SYNC_FLUSH and Z_FULL_FLUSH push pending output out to a byte boundary, and Z_FINISH
        /// ends the stream.
        /// </summary>
        public const int Z_NO_FLUSH = 0;
        public const int Z_PARTIAL_FLUSH = 1;
        public const int Z_SYNC_FLUSH = 2;
        public const int Z_FULL_FLUSH = 3;
        public const int Z_FINISH = 4;
        /// <summary>
        /// The window size is 2 raised to this many bits, so 15 gives a 32768-byte window, the
        /// largest zlib allows. DEF_WBITS uses that same maximum.
        /// </summary>
        public const int MAX_WBITS = 15;
        public const int DEF_WBITS = 15;
        /// <summary>
        /// Return codes. Zero and positive values are normal states: Z_STREAM_END marks the end of
        /// the stream, and Z_NEED_DICT asks for a preset dictionary. Negative values are errors.
        /// </summary>
        public const int Z_OK = 0;
        public const int Z_STREAM_END = 1;
        public const int Z_NEED_DICT = 2;
        public const int Z_STREAM_ERROR = -2;
        public const int Z_DATA_ERROR = -3;
        /// <summary>
        /// In zlib, Z_BUF_ERROR means no progress was possible on this call. It is not fatal, and
        /// the call can be repeated with more input or more output space.
        /// </summary>
        public const int Z_BUF_ERROR = -5;
    }
}
namespace cyvera {
    /// <summary>
    /// Has no behaviour of its own, so every field must be filled by the code that uses it. For
    /// each suffix (none, f, r, l) there is a header buffer, a footer buffer and a matching pair of
    /// add…Margin floats. posHeaderY, posFooterY, pgnCyrX, pgnCyrY, pgnSize and sect are separate
    /// numbers.
    /// </summary>
    public class HeaderFooterStruct {
        public ByteClass streamHeader;
        public ByteClass streamFooter;
        public ByteClass streamHeaderf;
        public ByteClass streamFooterf;
        public ByteClass streamHeaderr;
        public ByteClass streamFooterr;
        public ByteClass streamHeaderl;
        public ByteClass streamFooterl;
        public float posHeaderY;
        public float posFooterY;
        public float addHeaderMargin;
        public float addFooterMargin;
        public float addHeaderfMargin;
        public float addFooterfMargin;
        public float addHeaderrMargin;
        public float addFooterrMargin;
        public float addHeaderlMargin;
        public float addFooterlMargin;
        public float pgnCyrX;
        public float pgnCyrY;
        public int pgnSize;
        public int sect;
    }
    /// <summary>
    /// One border line. Its color can be read or set either as a System.Drawing.Color or as an int
    /// through ColorIndex, and the interface does not say which one wins when both are set.
    /// </summary>
    public interface IBorder {
        System.Drawing.Color Color {
            get;
            set;
        }
        int ColorIndex {
            get;
            set;
        }
        XlBorderWeight Weight {
            get;
            set;
        }
        XlLineStyle LineStyle {
            get;
            set;
        }
    }
    /// <summary>
    /// Indexing with an XlBordersIndex gives one border's IBorder. The collection also carries its
    /// own Color, ColorIndex, Weight and LineStyle, the same four properties that IBorder has.
    /// </summary>
    public interface IBorders {
        IBorder this[XlBordersIndex borderindex] {
            get;
        }
        System.Drawing.Color Color {
            get;
            set;
        }
        int ColorIndex {
            get;
            set;
        }
        XlBorderWeight Weight {
            get;
            set;
        }
        XlLineStyle LineStyle {
            get;
            set;
        }
    }
    /// <summary>
    /// A run of characters within text. Both indexers return another ICharacters, so a run that has
    /// already been cut with Start and Length can be narrowed again. Font gives the formatting for
    /// that run.
    /// </summary>
    public interface ICharacters {
        void Insert(string Value);
        void Delete();
        ICharacters this[int Start, int Length] {
            get;
        }
        ICharacters this[int Start] {
            get;
        }
        string Text {
            get;
            set;
        }
        int Count {
            get;
        }
        IFont Font {
            get;
        }
    }
    /// <summary>
    /// A color given either as a scheme color number or as an RGB System.Drawing.Color, used by
    /// both fills and lines.
    /// </summary>
    public interface IColorFormat {
        int SchemeColor {
            get;
            set;
        }
        System.Drawing.Color RGB {
            get;
            set;
        }
    }
    /// <summary>
    /// Row and Column are get-only, so a comment's position cannot be changed through this
    /// interface. Shape exposes the drawing object that carries the comment.
    /// </summary>
    public interface IComment {
        int Row {
            get;
        }
        int Column {
            get;
        }
        string Text {
            get;
            set;
        }
        bool Visible {
            get;
            set;
        }
        IShape Shape {
            get;
        }
    }
    /// <summary>
    /// ForeColor and BackColor take IColorFormat objects that can be replaced as a whole. Solid()
    /// asks for a solid fill, and Visible turns the fill on or off.
    /// </summary>
    public interface IFillFormat {
        IColorFormat ForeColor {
            get;
            set;
        }
        IColorFormat BackColor {
            get;
            set;
        }
        bool Visible {
            get;
            set;
        }
        void Solid();
    }
    /// <summary>
    /// Like the border types, it exposes color both as a Color and as a ColorIndex. Charset and
    /// Family are bytes, so only values from 0 to 255 can be stored.
    /// </summary>
    public interface IFont {
        string Name {
            get;
            set;
        }
        double Size {
            get;
            set;
        }
        int ColorIndex {
            get;
            set;
        }
        System.Drawing.Color Color {
            get;
            set;
        }
        bool Bold {
            get;
            set;
        }
        bool Italic {
            get;
            set;
        }
        bool Strikethrough {
            get;
            set;
        }
        bool OutlineFont {
            get;
            set;
        }
        bool Shadow {
            get;
            set;
        }
        XlUnderlineStyle Underline {
            get;
            set;
        }
        bool Subscript {
            get;
            set;
        }
        bool Superscript {
            get;
            set;
        }
        byte Charset {
            get;
            set;
        }
        byte Family {
            get;
            set;
        }
    }
    /// <summary>
    /// Range has a setter, so the cell a hyperlink is anchored to can be changed after the link is
    /// created.
    /// </summary>
    public interface IHyperlink {
        string Address {
            get;
            set;
        }
        string SubAddress {
            get;
            set;
        }
        string ScreenTip {
            get;
            set;
        }
        string TextToDisplay {
            get;
            set;
        }
        IRange Range {
            get;
            set;
        }
        void Delete();
    }
    public interface IHyperlinks : System.Collections.IEnumerable {
        int Count {
            get;
        }
        void Delete();
        /// <summary>
        /// Each Add overload adds one more trailing string to the one before it, from Address alone
        /// up to TextToDisplay. Anchor is typed object, so the compiler does not check what kind of
        /// anchor is passed.
        /// </summary>
        IHyperlink Add(object Anchor, string Address);
        IHyperlink Add(object Anchor, string Address, string SubAddress);
        IHyperlink Add(object Anchor, string Address, string SubAddress, string ScreenTip);
        IHyperlink Add(object Anchor, string Address, string SubAddress, string ScreenTip, string TextToDisplay);
        IHyperlink this[int Index] {
            get;
        }
        /// <summary>
        /// Redeclared with new, this hides IEnumerable's GetEnumerator. A single public
        /// GetEnumerator() in an implementation satisfies both declarations.
        /// </summary>
        new System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// Cell background with two colors: the main color and a separate pattern color. Each can be
    /// set as a Color or as an int index, and XlPattern chooses the pattern style.
    /// </summary>
    public interface IInterior {
        System.Drawing.Color PatternColor {
            get;
            set;
        }
        int PatternColorIndex {
            get;
            set;
        }
        System.Drawing.Color Color {
            get;
            set;
        }
        int ColorIndex {
            get;
            set;
        }
        XlPattern Pattern {
            get;
            set;
        }
    }
    /// <summary>
    /// Style and DashStyle are separate enums, and Weight is a double, unlike the XlBorderWeight
    /// enum used by cell borders.
    /// </summary>
    public interface ILineFormat {
        IColorFormat ForeColor {
            get;
            set;
        }
        IColorFormat BackColor {
            get;
            set;
        }
        MsoLineStyle Style {
            get;
            set;
        }
        bool Visible {
            get;
            set;
        }
        double Weight {
            get;
            set;
        }
        MsoLineDashStyle DashStyle {
            get;
            set;
        }
    }
    /// <summary>
    /// Name and RefersTo both have setters, while Index is read-only.
    /// </summary>
    public interface IName {
        string Name {
            get;
            set;
        }
        string RefersTo {
            get;
            set;
        }
        int Index {
            get;
        }
        bool Visible {
            get;
            set;
        }
        void Delete();
    }
    /// <summary>
    /// Names can be looked up either by int Index or by string Name. The two-argument Add leaves
    /// Visible to the implementation.
    /// </summary>
    public interface INames : System.Collections.IEnumerable {
        IName this[int Index] {
            get;
        }
        IName this[string Name] {
            get;
        }
        int Count {
            get;
        }
        IName Add(string Name, string RefersTo, bool Visible);
        IName Add(string Name, string RefersTo);
        new System.Collections.IEnumerator GetEnumerator();
    }
    public interface IOutline {
        XlSummaryColumn SummaryColumn {
            get;
            set;
        }
        XlSummaryRow SummaryRow {
            get;
            set;
        }
    }
    public interface IPageBreak {
        void Delete();
        IRange Location {
            get;
        }
    }
    /// <summary>
    /// Add takes Before as an object, so the compiler does not check what the break is placed
    /// against. Each break can also remove itself through IPageBreak.Delete.
    /// </summary>
    public interface IPageBreaks : System.Collections.IEnumerable {
        IPageBreak this[int index] {
            get;
        }
        int Count {
            get;
        }
        IPageBreak Add(object Before);
        void Reset();
        new System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// Print settings for a sheet. Print titles and the print area can be set either through string
    /// properties or through Set… methods that take numbers. The …Defined properties report whether
    /// each one is set, and FitToPages, FitToPagesTall, FitToPagesWide and Zoom are separate
    /// members.
    /// </summary>
    public interface IPageSetup {
        XlPageOrientation Orientation {
            get;
            set;
        }
        XlOrder Order {
            get;
            set;
        }
        XlPaperSize PaperSize {
            get;
            set;
        }
        double BottomMargin {
            get;
            set;
        }
        double TopMargin {
            get;
            set;
        }
        double LeftMargin {
            get;
            set;
        }
        double RightMargin {
            get;
            set;
        }
        double HeaderMargin {
            get;
            set;
        }
        double FooterMargin {
            get;
            set;
        }
        string RightHeader {
            get;
            set;
        }
        string CenterHeader {
            get;
            set;
        }
        string LeftHeader {
            get;
            set;
        }
        string RightFooter {
            get;
            set;
        }
        string CenterFooter {
            get;
            set;
        }
        string LeftFooter {
            get;
            set;
        }
        bool CenterHorizontally {
            get;
            set;
        }
        bool CenterVertically {
            get;
            set;
        }
        int FitToPagesTall {
            get;
            set;
        }
        int FitToPagesWide {
            get;
            set;
        }
        int Zoom {
            get;
            set;
        }
        bool FitToPages {
            get;
            set;
        }
        bool PrintGridLines {
            get;
            set;
        }
        bool PrintHeadings {
            get;
            set;
        }
        string PrintTitleColumns {
            get;
            set;
        }
        string PrintTitleRows {
            get;
            set;
        }
        string PrintArea {
            get;
            set;
        }
        /// <summary>
        /// Overloads take no number, a single start, or a start plus a count. For example,
        /// SetPrintTitleRows(1, 2) passes RowStart 1 and RowCount 2.
        /// </summary>
        void SetPrintTitleColumns();
        void SetPrintTitleColumns(int Column);
        void SetPrintTitleColumns(int ColumnStart, int ColumnCount);
        void SetPrintTitleRows();
        void SetPrintTitleRows(int Row);
        void SetPrintTitleRows(int RowStart, int RowCount);
        /// <summary>
        /// Arguments are the two corners, each given as row then column, not all rows then all
        /// columns. For example, (1, 1, 10, 4) means rows 1 to 10 and columns 1 to 4.
        /// </summary>
        void SetPrintArea(int RowStart, int ColStart, int RowEnd, int ColEnd);
        bool PrintAreaDefined {
            get;
        }
        bool PrintTitleRowsDefined {
            get;
        }
        bool PrintTitleColumnsDefined {
            get;
        }
        bool Draft {
            get;
            set;
        }
        bool BlackAndWhite {
            get;
            set;
        }
        bool PrintNotes {
            get;
            set;
        }
    }
    /// <summary>
    /// Reads and writes a System.Drawing.Color by integer index. IWorkbook.Colors returns it, and
    /// IWorkbook.ResetColors sits beside it on the workbook.
    /// </summary>
    public interface IPalette {
        System.Drawing.Color this[int Index] {
            get;
            set;
        }
    }
    /// <summary>
    /// Because a picture is an IShape, it also has size, line, fill, visibility and Delete. The
    /// transparent color can be set, tested with TransparentColorDefined, and dropped with
    /// ClearTransparentColor.
    /// </summary>
    public interface IPicture : IShape {
        System.Drawing.Color TransparentColor {
            get;
            set;
        }
        bool TransparentColorDefined {
            get;
        }
        void ClearTransparentColor();
    }
    public interface IProtection {
        bool AllowDeletingColumns {
            get;
            set;
        }
    }
    /// <summary>
    /// A cell or block of cells, and the main entry point for editing. Value and Formula are
    /// settable objects, HasFormula reports whether there is a formula, and DisplayValue is
    /// read-only.
    /// </summary>
    public interface IRange : System.Collections.IEnumerable {
        object Value {
            get;
            set;
        }
        ICharacters Characters {
            get;
        }
        IComment AddComment();
        IComment AddComment(string atext);
        void ClearComments();
        IComment Comment {
            get;
        }
        object Formula {
            get;
            set;
        }
        bool HasFormula {
            get;
        }
        bool Locked {
            get;
            set;
        }
        object DisplayValue {
            get;
        }
        /// <summary>
        /// The four indexers take a row and a column, an address string, two corner strings, or two
        /// row-and-column corners. Each returns another IRange, so ranges can be narrowed step by
        /// step. The corner order (row1, col1, row2, col2) is the same as in SetPrintArea.
        /// </summary>
        IRange this[int row, int col] {
            get;
        }
        IRange this[string range] {
            get;
        }
        IRange this[string cell1, string cell2] {
            get;
        }
        IRange this[int row1, int col1, int row2, int col2] {
            get;
        }
        IFont Font {
            get;
        }
        IInterior Interior {
            get;
        }
        IRangeRows Rows {
            get;
        }
        IRangeColumns Columns {
            get;
        }
        int Row {
            get;
        }
        int Column {
            get;
        }
        int Count {
            get;
        }
        /// <summary>
        /// EntireRow and EntireColumn return the row and column collection types rather than a
        /// plain IRange.
        /// </summary>
        IRangeRows EntireRow {
            get;
        }
        IRangeColumns EntireColumn {
            get;
        }
        IRange MergeArea {
            get;
        }
        bool WrapText {
            get;
            set;
        }
        bool ShrinkToFit {
            get;
            set;
        }
        bool FormulaHidden {
            get;
            set;
        }
        XlHAlign HorizontalAlignment {
            get;
            set;
        }
        XlReadingOrder ReadingOrder {
            get;
            set;
        }
        XlVAlign VerticalAlignment {
            get;
            set;
        }
        string NumberFormat {
            get;
            set;
        }
        int Orientation {
            get;
            set;
        }
        bool MergeCells {
            get;
            set;
        }
        IBorders Borders {
            get;
        }
        int OutlineLevel {
            get;
            set;
        }
        int IndentLevel {
            get;
            set;
        }
        double Width {
            get;
        }
        double Height {
            get;
        }
        double ColumnWidth {
            get;
            set;
        }
        double RowHeight {
            get;
            set;
        }
        IHyperlinks Hyperlinks {
            get;
        }
        void UnMerge();
        void Merge();
        void Merge(bool Accros);
        void Group();
        void Ungroup();
        void ClearOutline();
        void Select();
        void Autofit();
        /// <summary>
        /// The source must be the concrete cyvera.Core.CellRange, not just any IRange.
        /// </summary>
        void PasteFrom(cyvera.Core.CellRange SrcRange, XlPasteType PasteMode, bool CopyMode);
        /// <summary>
        /// Move and Copy take Destination as object, so the compiler does not check its type. The
        /// overloads without PasteMode leave the paste kind to the implementation.
        /// </summary>
        void Move(object Destination);
        void Move(object Destination, XlPasteType PasteMode);
        void Copy(object Destination);
        void Copy(object Destination, XlPasteType PasteMode);
        void ClearContents();
        void Clear();
        void Delete();
        /// <summary>
        /// Delete and Insert can each take an enum for the shift direction. The overloads without
        /// one leave the direction to the implementation.
        /// </summary>
        void Delete(XlDeleteShiftDirection Shift);
        void Insert();
        void Insert(XlInsertShiftDirection Shift);
        bool isIntersect(IRange range);
        /// <summary>
        /// Moves data between the range and a System.Data.DataTable. SetDataTable returns an int,
        /// and GetDataTable can ask for formatted text.
        /// </summary>
        int SetDataTable(System.Data.DataTable table, bool ColHeaders);
        System.Data.DataTable GetDataTable(bool ColHeaders, bool FormattedText);
        /// <summary>
        /// A range can be saved on its own, either to a file name or to a stream, in a chosen
        /// XlFileFormat. The bool result is the only report back.
        /// </summary>
        bool SaveAs(string Filename, XlFileFormat FileFormat);
        bool SaveAs(System.IO.Stream outputStream, XlFileFormat FileFormat);
        new System.Collections.IEnumerator GetEnumerator();
        void Autofilter();
    }
    /// <summary>
    /// One column within a range. Its indexer picks a cell by row alone. Members such as
    /// OutlineLevel, Group, Delete, Insert and GetEnumerator repeat IRange's signatures, which
    /// hides the IRange versions for callers that hold an IRangeColumn, while one public
    /// implementation still satisfies both.
    /// </summary>
    public interface IRangeColumn : IRange, System.Collections.IEnumerable {
        IRange this[int row] {
            get;
        }
        int OutlineLevel {
            get;
            set;
        }
        void Group();
        void Ungroup();
        void ClearOutline();
        void Delete();
        void Insert();
        bool Hidden {
            get;
            set;
        }
        new System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// this[int col] returns a single IRangeColumn, and this[FirstCol, LastCol] returns a narrower
    /// set of columns. Count and OutlineLevel repeat IRange members and hide them for callers typed
    /// as IRangeColumns.
    /// </summary>
    public interface IRangeColumns : IRange, System.Collections.IEnumerable {
        int Count {
            get;
        }
        IRangeColumn this[int col] {
            get;
        }
        IRangeColumns this[int FirstCol, int LastCol] {
            get;
        }
        void Merge();
        int OutlineLevel {
            get;
            set;
        }
        void Group();
        void Ungroup();
        void ClearOutline();
        void Delete();
        void Insert();
        bool Hidden {
            get;
            set;
        }
        new System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// One row within a range. Its indexer picks a cell by column alone, mirroring IRangeColumn.
    /// </summary>
    public interface IRangeRow : IRange, System.Collections.IEnumerable {
        IRange this[int col] {
            get;
        }
        void ClearOutline();
        bool Hidden {
            get;
            set;
        }
        new System.Collections.IEnumerator GetEnumerator();
    }
    /// <summary>
    /// this[int row] returns one IRangeRow, and this[FirstRow, LastRow] returns a narrower set of
    /// rows. Autofit and Count repeat IRange members.
    /// </summary>
    public interface IRangeRows : IRange, System.Collections.IEnumerable {
        int Count {
            get;
        }
        IRangeRow this[int row] {
            get;
        }
        IRangeRows this[int FirstRow, int LastRow] {
            get;
        }
        void Merge();
        void ClearOutline();
        void Autofit();
        bool Hidden {
            get;
            set;
        }
        new System.Collections.IEnumerator GetEnumerator();
    }
    public interface IShape {
        double Height {
            get;
            set;
        }
        double Width {
            get;
            set;
        }
        void Delete();
        ILineFormat Line {
            get;
        }
        IFillFormat Fill {
            get;
        }
        bool Visible {
            get;
            set;
        }
    }
    /// <summary>
    /// AddPicture takes a file name, a Stream or a Bitmap and returns the new picture typed as
    /// IPicture. The indexer returns a plain IShape instead.
    /// </summary>
    public interface IShapes {
        IShape this[int index] {
            get;
        }
        int Count {
            get;
        }
        IPicture AddPicture(string FileName);
        IPicture AddPicture(System.IO.Stream stream);
        IPicture AddPicture(System.Drawing.Bitmap bitmap);
    }
    /// <summary>
    /// Top of the object model: Worksheets and ActiveSheet lead to sheets, while Names and Colors
    /// hold workbook-wide state. Open comes in file-name and stream forms, each with or without a
    /// password. SaveAs comes in file-name and stream forms, each with or without an XlFileFormat.
    /// </summary>
    public interface IWorkbook {
        IWorksheets Worksheets {
            get;
        }
        IPalette Colors {
            get;
        }
        XlReferenceStyle ReferenceStyle {
            get;
            set;
        }
        IWorksheet ActiveSheet {
            get;
        }
        void ResetColors();
        void Protect();
        void Protect(string Password);
        void Unprotect();
        void Unprotect(string Password);
        bool SaveAs(string Filename);
        bool SaveAs(System.IO.Stream outputStream);
        bool SaveAs(System.IO.Stream outputStream, XlFileFormat FileFormat);
        bool SaveAs(string Filename, XlFileFormat FileFormat);
        bool Open(string Filename);
        bool Open(string Filename, string Password);
        bool Open(System.IO.Stream inputStream);
        bool Open(System.IO.Stream inputStream, string Password);
        /// <summary>
        /// Unlike SaveAs, which returns a bool, SaveAsHTML returns an int.
        /// </summary>
        int SaveAsHTML(string Filename);
        void ClearVBA();
        INames Names {
            get;
        }
    }
}
