/*
 * Models a table block as rows of cells, with column widths, metadata, floating positioning and a
 * table format. The constructors fill the row list from given rows, from a grid of empty cells, or
 * from a per-cell factory. Cloning and export rebuild the table with a copied format, metadata,
 * positioning and columns, and copy rows only when content is requested. The table is the resolver
 * behind its own TableFormat. TableCell sends its format lookups to TryResolveRC here, which tries
 * the table's style, or else the document's default table style.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document.Tables
{
    internal sealed partial class Table : Block, IContentElement, IFormatResolving, IWraping
    {
        /// <summary>
        /// Builds empty row and column collections. TableFormat is assigned through its property
        /// rather than the field, so the new format's Resolving points back at this table from the
        /// start.
        /// </summary>
        public Table(DocumentCore dc) : base(dc)
        {
            this._cachedcolumnwidths = new ThreadLocal<double[]>();
            this._metadata = new TableMetadata();
            this._rows = new TableRowCollection(this);
            this._columns = new TableColumnCollection();
            this._positioning = new FloatingTablePositioning();
            this.TableFormat = new TableFormat();
        }

        /// <summary>
        /// Rows are appended in the order given, each through the row collection's Add.
        /// </summary>
        public Table(DocumentCore dc, params TableRow[] rows) : this(dc)
        {
            foreach (TableRow row in rows)
                this.Rows.Add(row);
        }

        /// <summary>
        /// Same as the params overload, but takes any enumerable; the sequence is enumerated once,
        /// in order.
        /// </summary>
        public Table(DocumentCore dc, IEnumerable<TableRow> rows) : this(dc)
        {
            foreach (TableRow row in rows)
                this.Rows.Add(row);
        }

        /// <summary>
        /// Create table with pre-defined rows and cells count.
        /// </summary>
        /// <param name="rows">Rows count</param>
        /// <param name="cells">Cells in each row count</param>
        public Table(DocumentCore dc, int rows, int cells) : this(dc)
        {
            // One prototype row with the requested number of empty cells is deep-cloned for every
            // row, so no two rows share cell objects. For example, (dc, 3, 2) yields three rows of
            // two cells each. A zero or negative count makes its loop run zero times.
            TableRow prototype = new TableRow(dc);
            while (cells-- > 0)
                prototype.Cells.Add(new TableCell(dc));
            while (rows-- > 0)
                this.Rows.Add(prototype.Clone(true));
        }

        /// <summary>
        /// The factory receives zero-based (row, column) indices. For example, rows = 2, cells = 3
        /// calls it for (0,0) through (1,2). Each row is added to the table before its cells are
        /// created and added.
        /// </summary>
        public Table(DocumentCore dc, int rows, int cells, CreateTableCell cellCreate) : this(dc)
        {
            for (int r = 0; r < rows; r++)
            {
                TableRow row = new TableRow(dc);
                this.Rows.Add(row);
                for (int c = 0; c < cells; c++)
                {
                    TableCell cell = cellCreate(r, c);
                    row.Cells.Add(cell);
                }
            }
        }

        public TableColumnCollection Columns => (_columns);

        internal TextFrameFormat TextFrameFormat { get; set; }

        public override ElementType ElementType => ElementType.Table;

        public TableMetadata Metadata => (_metadata);

        public TableRowCollection Rows => (_rows);

        /// <summary>
        /// Swapping formats detaches the old one by clearing its Resolving and attaches the new
        /// one, so only the current format resolves through this table. Null throws; assigning the
        /// same instance does nothing.
        /// </summary>
        public TableFormat TableFormat
        {
            get => (_tableformat);
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (value == _tableformat)
                    return;
                if (_tableformat != null)
                    _tableformat.Resolving = null;
                value.Resolving = this;
                _tableformat = value;
            }
        }

        /// <summary>
        /// Gets or sets positioning information for floating tables.
        /// </summary>
        public FloatingTablePositioning Positioning
        {
            get => (_positioning);
            internal set => (_positioning) = value;
        }

        /// <summary>
        /// Only the rows collection is exposed as content; columns and metadata are not element
        /// content.
        /// </summary>
        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { yield return Rows; yield break; }
        }

        /// <summary>
        /// Text keeps the positioning's distance from the table. Wrapping is fixed to square on
        /// both sides, whatever the positioning says.
        /// </summary>
        Padding IWraping.DistanceFromText => Positioning.DistanceFromText;
        Drawing.WrappingStyle IWraping.WrappingStyle => Drawing.WrappingStyle.Square;
        WrapSide IWraping.WrapSide => WrapSide.Both;

        internal override FrameBase CreateFrame(
            FramesContainer container, FormatState state)
        {
            return new TableFrame(container, this);
        }

        /// <summary>
        /// A TableRow goes into the row collection at the given position; any other element is left
        /// to the base Block handling.
        /// </summary>
        internal override ContentRange InsertElement(Element element, ContentPosition position)
        {
            if (element is TableRow)
                return Rows.InsertElement(element, position);
            else
                return base.InsertElement(element, position);
        }

        /// <summary>
        /// Format, positioning and column widths are cloned, and the title and description are
        /// copied. Rows are deep-cloned only when createContent is true; otherwise the copy has
        /// columns but no rows.
        /// </summary>
        protected override Element CloneElement(bool createContent)
        {
            Table copy = new Table(this.Document);
            copy.TableFormat = this.TableFormat.Clone();
            copy.Metadata.Description = this.Metadata.Description;
            copy.Metadata.Title = this.Metadata.Title;
            copy._positioning = this._positioning.Clone();
            foreach (TableColumn sourceColumn in this.Columns)
                copy.Columns.Add(new TableColumn(sourceColumn.PreferredWidth));
            if (createContent == true)
            {
                foreach (TableRow sourceRow in this.Rows)
                    copy.Rows.Add(sourceRow.Clone(true));
            }
            return copy;
        }

        public new Table Clone(bool createContent)
        {
            return (Table)CloneElement(createContent);
        }

        /// <summary>
        /// Mirrors CloneElement but builds in the session's destination document. The format and
        /// rows go through Export with the session, while positioning and column widths are copied
        /// as plain clones.
        /// </summary>
        internal override Element Export(ImportSession session, bool createContent)
        {
            Table copy = new Table(session.DestinationDocument);
            copy.TableFormat = (TableFormat)this.TableFormat.Export(session);
            copy.Metadata.Description = this.Metadata.Description;
            copy.Metadata.Title = this.Metadata.Title;
            copy._positioning = this._positioning.Clone();
            foreach (TableColumn sourceColumn in this.Columns)
                copy.Columns.Add(new TableColumn(sourceColumn.PreferredWidth));
            if (createContent == true)
            {
                foreach (TableRow sourceRow in this.Rows)
                    copy.Rows.Add((TableRow)sourceRow.Export(session, true));
            }
            return copy;
        }

        /// <summary>
        /// An explicit style is the only source when one is set; the document default table style
        /// is tried only when the table has no style. If neither yields a value, default(T) is
        /// returned, which callers cannot tell apart from a real default value.
        /// </summary>
        T IFormatResolving.TryResolve<T>(Format format, ResolveMethod<T> method, object[] args)
        {
            if (this.TableFormat.Style != null)
            {
                if (this.TableFormat.Style.InvokeMethod<T>(format, method, out var value, args))
                    return value;
            }
            else
            {
                TableStyle defaultStyle = this.Document.GetDefaultStyle<TableStyle>(StyleType.Table);
                if (defaultStyle != null && defaultStyle.InvokeMethod<T>(format, method, out var value, args))
                    return value;
            }
            return default(T);
        }

        bool? IFormatResolving.ToggleTryResolve(Format format, ResolveMethod<bool?> method, object[] args)
        {
            // Toggle properties resolve the same way as any other nullable bool.
            return ((IFormatResolving)this).TryResolve(format, method, args);
        }

        /// <summary>
        /// Order matters. When style options are not None, the style's row- and cell-conditional
        /// rules (InvokeMethodRC) are tried before the style's general values, so conditional
        /// formatting wins. Without an explicit style, the document default table style is used
        /// only for row and cell formats. Any other format gets false with default(T).
        /// </summary>
        internal bool TryResolveRC<T>(Format format, ResolveMethod<T> method, TableRow row, TableCell cell, out T value, object[] args)
        {
            if (this.TableFormat.Style != null)
            {
                if (this.TableFormat.StyleOptions != TableStyleOptions.None &&
                    this.TableFormat.Style.InvokeMethodRC<T>(format, method, this, row, cell, out value, args))
                    return true;
                if (this.TableFormat.Style.InvokeMethod<T>(format, method, out value, args))
                    return true;
            }
            else if (format is TableRowFormat || format is TableCellFormat)
            {
                TableStyle style = this.Document.GetDefaultStyle<TableStyle>(StyleType.Table);
                if (style != null)
                {
                    if (this.TableFormat.StyleOptions != TableStyleOptions.None &&
                        style.InvokeMethodRC<T>(format, method, this, row, cell, out value, args))
                        return true;
                    if (style.InvokeMethod<T>(format, method, out value, args))
                        return true;
                }
            }

            value = default(T);
            return false;
        }

        private TableRowCollection _rows;
        private TableColumnCollection _columns;
        private ThreadLocal<double[]> _cachedcolumnwidths;
        internal double[] CachedColumnWidths;
        private TableMetadata _metadata;
        private TableFormat _tableformat;
        private FloatingTablePositioning _positioning;
    }
}
