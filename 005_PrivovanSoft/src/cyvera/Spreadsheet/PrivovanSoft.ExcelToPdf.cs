/*
 * Models worksheet cells, rows and columns, and drawing anchors. An AnchorCell pins a point to a
 * column and a row plus offsets. ExcelCell keeps its content in one field that holds a plain
 * value, a FormulaWrapper or a MergedCell; while merged, reads and writes of value, style and
 * hyperlink are routed to the shared MergedCell. ExcelCellCollection grows its ArrayList on
 * demand, so indexing a non-negative position creates any missing cells. ExcelColumnRowBase holds
 * outline, visibility and style settings for a row or column, and builds default styles lazily
 * from the owning worksheet.
 */
namespace cyvera.Spreadsheet {
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Drawing;
    /// <summary>
    /// A position given as a column and a row plus offsets measured inside that column and row.
    /// </summary>
    public class AnchorCell {
        private ExcelColumn column;
        private long columnOffset;
        private ExcelRow row;
        private long rowOffset;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AnchorCell(ExcelColumn column, ExcelRow row, long columnOffset, long rowOffset) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.column = column;
            this.row = row;
            this.columnOffset = columnOffset;
            this.rowOffset = rowOffset;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AnchorCell(ExcelColumn column, ExcelRow row, bool topLeft) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.Column = column;
            this.Row = row;
            if (topLeft == true) {
                this.ColumnOffset = 0;
                this.RowOffset = 0;
            }
            else {
                // The field is set directly here, while the row offset goes through its property;
                // both end in a plain field store.
                columnOffset = (long)(this.Column.Width * 270.0);
                this.RowOffset = (long)(this.Row.Height * 592.0);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AnchorCell(AnchorCell anchorCell) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.Column = anchorCell.Column;
            this.ColumnOffset = anchorCell.ColumnOffset;
            this.Row = anchorCell.Row;
            this.RowOffset = anchorCell.RowOffset;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal AnchorCell() {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override bool Equals(object obj) {
            AnchorCell cell = obj as AnchorCell;
            if (cell == null) {
                return false;
            }
            if ((this.Column != cell.Column) || (this.ColumnOffset != cell.ColumnOffset) || (this.Row != cell.Row) || (this.RowOffset != cell.RowOffset)) {
                return false;
            }
            return true;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override int GetHashCode() {
            // XORs the column index, row index and both offsets, each offset truncated to int. For
            // example, column 2 and row 3 with zero offsets give 2 ^ 3 = 1. It throws if Column or
            // Row is null.
            return (this.Column.Index ^ (int)this.ColumnOffset ^ this.Row.Index ^ (int)this.RowOffset);
        }
        public ExcelColumn Column {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.column;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                column = value;
            }
        }
        public long ColumnOffset {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.columnOffset;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                columnOffset = value;
            }
        }
        public ExcelRow Row {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.row;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                row = value;
            }
        }
        public long RowOffset {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return this.rowOffset;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                rowOffset = value;
            }
        }
    }
    /// <summary>
    /// A single worksheet cell. cellValue is the plain value, a FormulaWrapper, or the MergedCell
    /// the cell belongs to; the style and hyperlink fields are used only while the cell is not
    /// merged.
    /// </summary>
    public sealed class ExcelCell : AbstractRange {
        /// <summary>
        /// Holds the value itself, or a MergedCell while the cell is part of a merged range.
        /// </summary>
        private Object cellValue;
        private CellStyle style;
        /// <summary>
        /// Only read and written directly by this class; it is not routed to the merged cell.
        /// </summary>
        private ExcelComment comment;
        private SpreadsheetHyperlink hyperlink;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal ExcelCell(ExcelWorksheet parent) : base(parent) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal ExcelCell(ExcelWorksheet parent, ExcelCell sourceCell) : base(parent) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            cellValue = sourceCell.GetRawValue();
            // Goes through the Style setter, so the copy gets a new CellStyle built from the
            // source style.
            this.Style = sourceCell.Style;
            if (sourceCell.comment != null) {
                this.Comment = sourceCell.comment;
            }
            // Tests the source's own hyperlink field, so a hyperlink stored only on the source's
            // merged cell is not copied.
            if (sourceCell.hyperlink != null) {
                this.Hyperlink = sourceCell.hyperlink;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void SetBorders(MultipleBorders multipleBorders, Color lineColor, LineStyle lineStyle) {
            // Reads Style first, which may create the default style or return the merged cell's
            // style.
            this.Style.Borders.SetBorders(multipleBorders, lineColor, lineStyle);
        }
        public override System.Object Value {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // For a formula cell, the value comes from the wrapper's fCHrqNO77Q rather than
                // from the wrapper object.
                object rawValue = this.GetRawValue();
                if (rawValue is FormulaWrapper) {
                    rawValue = ((FormulaWrapper)rawValue).fCHrqNO77Q();
                }
                return rawValue;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if (value != null) {
                    // A non-null value has its type passed to ExcelFile.iylsUVX5AqB before
                    // anything is stored.
                    ExcelFile.iylsUVX5AqB(value.GetType());
                }
                var obj = this.GetRawValue();
                // On a formula cell the value is handed to the wrapper and the formula stays in
                // place; only a non-formula cell replaces its raw value.
                if (obj is FormulaWrapper) {
                    ((FormulaWrapper)obj).pdBrcGQbjN(value);
                }
                else {
                    SetRawValue(value);
                    lMnbjCDh6E(value);
                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        internal object GetRawValue() {
            // While merged, the value is read from the shared MergedCell, so every cell in the
            // range reports the same raw value.
            if (cellValue is MergedCell) {
                return ((MergedCell)cellValue).SkTsCTntTXV();
            }
            return cellValue;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetRawValue(object value) {
            // Writes go to the MergedCell while merged, which changes the value seen by every cell
            // in the range.
            if (cellValue is MergedCell) {
                ((MergedCell)cellValue).TOHsCmeK4GZ(value);
            }
            else {
                cellValue = value;
            }
        }
        public override CellStyle Style {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // A merged cell always reports the merged range's style, even if it still has a
                // style of its own in the field.
                if (cellValue is MergedCell) {
                    return ((MergedCell)cellValue).Style;
                }
                if (style == null) {
                    // Created on first read from the worksheet's defaults, so an untouched cell
                    // keeps style null until Style is read.
                    style = new CellStyle(Parent.RwcUO154j5().OFhsU2gd47F());
                }
                return style;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                if (cellValue is MergedCell) {
                    ((MergedCell)cellValue).Style = value;
                }
                else {
                    // Stores a new CellStyle built from value, not the passed object, so later
                    // changes to value do not reach this cell.
                    style = new CellStyle(value, Parent.RwcUO154j5().OFhsU2gd47F());
                }
            }
        }
        public override bool IsStyleDefault {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Checks only the cell's own style field. A merged cell whose range has a custom
                // style can still report true here.
                return style == null || style.IsDefault;
            }
        }
        public CellRange MergedRange {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                if (cellValue is MergedCell) {
                    // Exposes the MergedCell as a CellRange; null means the cell is not merged.
                    return (MergedCell)cellValue;
                }
                return null;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void JoinMergedRange(MergedCell mergedCell) {
            // The first cell that brings a value into an empty merged range gives it its value
            // and, if customised, its style. Cells joining afterwards lose their own value.
            if (mergedCell.Value == null && cellValue != null) {
                mergedCell.TOHsCmeK4GZ(cellValue);
                if (style != null && !style.IsDefault) {
                    mergedCell.Style = style;
                }
            }
            // Must come after the copy above, because it overwrites cellValue, which held the
            // value being moved.
            SetMergedCell(mergedCell);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void SetMergedCell(MergedCell mergedCell) {
            // Replaces the content with the MergedCell without moving any value or style into it.
            cellValue = mergedCell;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void Unmerge() {
            // Throws for a cell that is not merged, so callers must only unmerge cells of a merged
            // range.
            MergedCell mergedCell = cellValue as MergedCell;
            if (mergedCell == null) {
                throw new Exception("Internal error: cell is not merged.");
            }
            // Gives back the value GetRawValue returned while merged, so each cell of a former
            // range gets the shared value.
            cellValue = mergedCell.SkTsCTntTXV();
            // Replaces the cell's own style with a new copy of the merged style, discarding any
            // style the cell had before merging.
            style = new CellStyle(mergedCell.Style, Parent.RwcUO154j5().OFhsU2gd47F());
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static DateTime ConvertExcelNumberToDateTime(double num, bool use1904DateSystem) {
            DateTime baseDate = ExcelFile.elysU9qcEZT(use1904DateSystem);
            // NaN and infinities have no date, so the base date itself is returned.
            if (Double.IsNaN(num) || Double.IsInfinity(num)) {
                return baseDate;
            }
            // The cast truncates toward zero, so -1.5 gives -1 day and a fraction of -0.5 day.
            long days = (long)num;
            double milliseconds = (num - days) * 24 * 60 * 60 * 1000;
            DateTime result;
            try {
                // AddDays and AddMilliseconds throw when the result leaves the DateTime range.
                // That case falls back to the base date instead of failing.
                result = baseDate.AddDays(days - 2).AddMilliseconds(milliseconds);
            }
            catch (Exception) {
                result = baseDate;
            }
            return result;
        }
        public override string Formula {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Returns null for any cell whose raw value is not a formula, including plain
                // values.
                FormulaWrapper holder = GetRawValue() as FormulaWrapper;
                if (holder != null) {
                    return holder.Formula;
                }
                return null;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Null or empty clears the raw value, which also removes a plain value the cell
                // held.
                if (value == null || value == "") {
                    SetRawValue(null);
                }
                else {
                    // The new wrapper is given the worksheet, and it replaces whatever raw value
                    // was there.
                    SetRawValue(new FormulaWrapper(value, Parent));
                }
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        internal FormulaWrapper GetFormulaWrapper() {
            Object value = GetRawValue();
            if (value is FormulaWrapper) {
                return (FormulaWrapper)value;
            }
            return null;
        }
        public override ExcelComment Comment {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Reading Comment creates and registers an empty comment, so after any read
                // HasComment becomes true.
                if (comment == null) {
                    comment = new ExcelComment(null);
                    Parent.j6QUNoIXxA().UF2srhJ4dtW(comment);
                }
                return comment;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // An existing comment is passed to MsCska6MHjW via its Kbvf8doeKl result and then
                // reused; a new object is created only when there was none.
                if (comment != null) {
                    Parent.j6QUNoIXxA().MsCska6MHjW(comment.Kbvf8doeKl());
                }
                else {
                    comment = new ExcelComment(value == null ? null : value.AKwfPc6gma);
                }
                if (value != null) {
                    // A non-null value is applied through CX6srzePByE to this cell's own comment
                    // object; null drops the reference.
                    Parent.j6QUNoIXxA().CX6srzePByE(comment, new p3y4B3HrgpiqxDT5fh9.hDGi28H1jmLD0qAqDPc(value.Kbvf8doeKl()));
                }
                else {
                    comment = null;
                }
            }
        }
        public bool HasComment {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Checks the field without creating anything, unlike the Comment getter.
                return comment != null;
            }
        }
        public SpreadsheetHyperlink Hyperlink {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Like Comment, reading Hyperlink creates an empty hyperlink and adds it to the
                // worksheet's hyperlink collection if none exists.
                if (GetHyperlinkInternal() == null) {
                    SetHyperlinkInternal(new SpreadsheetHyperlink());
                    Parent.Hyperlinks.CgBGfgYlly(GetHyperlinkInternal());
                }
                return GetHyperlinkInternal();
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // The current hyperlink is first passed to yjMG883v7m on the worksheet's
                // collection, then replaced by a new object built from value, or cleared.
                if (GetHyperlinkInternal() != null) {
                    Parent.Hyperlinks.yjMG883v7m(GetHyperlinkInternal());
                }
                if (value != null) {
                    SetHyperlinkInternal(new SpreadsheetHyperlink(value));
                    Parent.Hyperlinks.CgBGfgYlly(GetHyperlinkInternal());
                }
                else {
                    SetHyperlinkInternal(null);
                }
            }
        }
        public bool HasHyperlink {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // Goes through the merged-aware accessor, so a merged cell reports the hyperlink
                // of its range.
                return GetHyperlinkInternal() != null;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        internal SpreadsheetHyperlink GetHyperlinkInternal() {
            // While merged, the hyperlink belongs to the MergedCell and is shared by the whole
            // range.
            if (cellValue is MergedCell) {
                return ((MergedCell)cellValue).jPtsCf3CQPk();
            }
            return hyperlink;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        internal void SetHyperlinkInternal(SpreadsheetHyperlink value) {
            if (cellValue is MergedCell) {
                ((MergedCell)cellValue).hKwsC8wRWmZ(value);
            }
            else {
                hyperlink = value;
            }
        }
    }
    /// <summary>
    /// Shared store for worksheet collections: the owning worksheet and an untyped ArrayList that
    /// derived classes fill through Items.
    /// </summary>
    public abstract class ExcelRowColumnCellCollectionBase : IEnumerable {
        private ExcelWorksheet parent;
        private ArrayList items;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ExcelRowColumnCellCollectionBase(ExcelWorksheet parent) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.parent = parent;
            items = new ArrayList();
        }
        internal ExcelWorksheet Parent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return parent;
            }
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ArrayList Items {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return items;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IEnumerator GetEnumerator() {
            // Enumerates the ArrayList directly, so adding or removing items while iterating
            // throws InvalidOperationException.
            return items.GetEnumerator();
        }
        public int Count {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return items.Count;
            }
        }
    }
    /// <summary>
    /// The cells of one row or column, indexed by position, with cells created lazily up to the
    /// highest index requested.
    /// </summary>
    public class ExcelCellCollection : ExcelRowColumnCellCollectionBase {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal ExcelCellCollection(ExcelWorksheet parent) : base(parent) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal ExcelCellCollection(ExcelWorksheet parent, ExcelCellCollection sourceCells) : base(parent) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            // Each source cell is copied into a new ExcelCell owned by this collection's
            // worksheet.
            foreach (ExcelCell source in sourceCells) {
                Items.Add(new ExcelCell(this.Parent, source));
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EnsureCount(int index) {
            if (index > Items.Count - 1) {
                // The index is passed to ExcelColumnCollection.em4GNeZK27 before any cells are
                // added.
                ExcelColumnCollection.em4GNeZK27(index);
                int missing = index - (Items.Count - 1);
                for (int i = 0; i < missing; i++) {
                    Items.Add(new ExcelCell(Parent));
                }
            }
        }
        /// <summary>
        /// Reading any index past the end creates empty cells up to it. A negative index adds
        /// nothing and the ArrayList lookup throws.
        /// </summary>
        public ExcelCell this[int index] {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                EnsureCount(index);
                return (ExcelCell)Items[index];
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void RemoveCell(int index) {
            // Indexes at or past Count are ignored, so removing a cell that never existed does not
            // create one.
            if (Count > index) {
                ExcelCell cell = this[index];
                // The comment is cleared through its setter before removal so that it is also
                // unregistered from the worksheet's comment store.
                if (cell.HasComment == true) {
                    cell.Comment = null;
                }
                Items.RemoveAt(index);
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void InsertCells(int index, int count, ExcelCell template) {
            if (template != null) {
                // With a template, the list is first grown so that the index exists; without one,
                // inserting past the end does nothing.
                EnsureCount(index);
            }
            if (Count > index) {
                for (int i = 0; i < count; i++) {
                    ExcelCell cell;
                    if (template == null) {
                        cell = new ExcelCell(Parent);
                    }
                    else {
                        cell = new ExcelCell(Parent, template);
                    }
                    // Each copy is inserted at the same index, pushing the earlier copies and the
                    // existing cells to the right by count places.
                    Items.Insert(index, cell);
                }
            }
        }
    }
    /// <summary>
    /// Settings shared by rows and columns: position, outline grouping, visibility and a lazily
    /// created style. Size is stored by derived classes through the abstract accessors.
    /// </summary>
    public abstract class ExcelColumnRowBase {
        private ExcelRowColumnCollectionBase parent;
        private bool collapsed;
        private int outlineLevel;
        private bool hidden;
        private CellStyle style;
        internal int index;
        internal CellRange cellRange;
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract int GetSizeInternal();
        [System.Runtime.CompilerServices.SpecialName]
        internal abstract void SetSizeInternal(int value);
        internal abstract CellRange GetCellRange();
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ExcelColumnRowBase(ExcelRowColumnCollectionBase parent, int index) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.parent = parent;
            this.index = index;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected ExcelColumnRowBase(ExcelRowColumnCollectionBase parent, ExcelColumnRowBase source) {
            UZWjNQnnkj1G7u3ltkF.DVjXpCnvjaulk9a97EF.aK8wehGzfkk0o();
            this.parent = parent;
            this.index = source.index;
            this.collapsed = source.collapsed;
            this.outlineLevel = source.outlineLevel;
            this.hidden = source.hidden;
            this.Style = source.Style;
        }
        internal ExcelRowColumnCellCollectionBase Parent {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return parent;
            }
        }
        public int Index {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return index;
            }
        }
        public CellStyle Style {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                if (style == null) {
                    // Created on first read from the worksheet's defaults, so an untouched row or
                    // column keeps style null.
                    style = new CellStyle(Parent.Parent.RwcUO154j5().OFhsU2gd47F());
                }
                return style;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                style = new CellStyle(value, parent.Parent.RwcUO154j5().OFhsU2gd47F());
            }
        }
        public bool IsStyleDefault {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                // True until Style is read or set, or while the stored style is still default.
                return style == null || style.IsDefault;
            }
        }
        public bool Collapsed {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return collapsed;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                collapsed = value;
            }
        }
        public int OutlineLevel {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return outlineLevel;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                // Values outside 0 to 7 throw, and the stored level is left unchanged.
                if (value < 0 || value > 7) {
                    throw new ArgumentOutOfRangeException("value", value, "OutlineLevel must be in range from 0 to 7.");
                }
                outlineLevel = value;
                // The parent keeps the highest level set on any member and never lowers it. For
                // example, setting 3 while the parent has 1 raises it to 3, and a later 0 leaves
                // it at 3.
                if (outlineLevel > parent.i5jGk7Ky1g) {
                    parent.i5jGk7Ky1g = outlineLevel;
                }
            }
        }
        public bool Hidden {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get {
                return hidden;
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set {
                hidden = value;
            }
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal void ApplyProperties(bool hasSize, int size, int outlineLevel, bool collapsed, bool hidden, CellStyle style) {
            if (hasSize) {
                // The size is applied only when hasSize is true, so a zero size is still written
                // when the flag is set.
                SetSizeInternal(size);
            }
            if (outlineLevel != 0) {
                // Goes through the property, so the 0 to 7 check and the parent's maximum level
                // both apply.
                OutlineLevel = outlineLevel;
            }
            if (collapsed) {
                Collapsed = true;
            }
            if (hidden) {
                Hidden = true;
            }
            if (style != null) {
                Style = style;
            }
        }
    }
}
