/*
 * A row element that owns a collection of cells and one row format, and sits inside a parent
 * Table. It routes inserted content by type and copies itself for cloning within a document or for
 * export to another. It also creates its pagination frame and answers format lookups by passing
 * them to the parent Table with itself as the row.
 */
namespace PrivovanSoft.Document.Tables
{
    using System;
    using System.Collections.Generic;

    internal sealed class TableRow : Element, IContentElement, IFormatResolving
    {
        #region Fields

        private readonly TableCellCollection _cells;
        private TableRowFormat rowFormat;
        #endregion Fields

        public TableRow(DocumentCore document)
            : base(document)
        {
            _cells = new TableCellCollection(this);
            // Assigned through the property so the new format's Resolving points at this row from
            // the start.
            RowFormat = new TableRowFormat();
        }


        public TableRow(DocumentCore document, params TableCell[] cells)
            : this(document)
        {
            // Each cell is added through Cells.Add, in the given order.
            foreach (TableCell cell in cells)
                this.Cells.Add(cell);
        }


        public TableRow(DocumentCore document, IEnumerable<TableCell> cells)
            : this(document)
        {
            foreach (TableCell cell in cells)
                this.Cells.Add(cell);
        }

        #region IContentElement Members


        public TableCellCollection Cells
        {
            get
            {
                return _cells;
            }
        }


        public override ElementType ElementType
        {
            get { return ElementType.TableRow; }
        }


        public Table Parent
        {
            get { return base.Parent as Table; }
        }


        public TableRowCollection ParentCollection
        {
            get { return (TableRowCollection)base.ParentCollection; }
        }


        public TableRowFormat RowFormat
        {
            get
            {
                return rowFormat;
            }
            set
            {
                // Null is rejected, and reassigning the current format returns early without
                // changing anything.
                if (value == null)
                    throw new ArgumentNullException();
                if (value == rowFormat)
                    return;

                // The replaced format is unlinked so it no longer resolves through this row.
                if (rowFormat != null)
                    rowFormat.Resolving = null;
                value.Resolving = this;
                rowFormat = value;
            }
        }


        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { return new ElementCollection[] { _cells }; }
        }

        #endregion

        internal override PrivovanSoft.Document.Pagination.FrameBase CreateFrame(PrivovanSoft.Document.Pagination.FramesContainer container, PrivovanSoft.Document.Pagination.FormatState state)
        {
            return new PrivovanSoft.Document.Pagination.TableRowFrame(container, this);
        }


        internal override ContentRange InsertElement(Element item, ContentPosition position)
        {
            // A row is inserted by the base element logic, while inline, block and cell items go
            // into the cell collection.
            if (item is TableRow)
                return base.InsertElement(item, position);

            if (item is Inline || item is Block || item is TableCell)
                return Cells.InsertElement(item, position);

            // Any other item is passed to the parent. A position whose parent is not this row is
            // first replaced by the start of this row's content.
            position = position.Parent != this ? Content.Start : position;
            return InsertParentElement(item, position);
        }


        protected override Element CloneElement(bool deepCopy)
        {
            // The clone stays in the same document and always gets its own copy of the row format.
            // Cells are copied only for a deep clone, each cloned deeply as well.
            TableRow cloned = new TableRow(Document);
            cloned.RowFormat = RowFormat.Clone();

            if (deepCopy)
            {
                foreach (TableCell cell in this.Cells)
                    cloned.Cells.Add(cell.Clone(deepCopy));
            }
            return cloned;
        }


        public TableRow Clone(bool deepCopy)
        {
            return (TableRow)CloneElement(deepCopy);
        }

        internal override Element Export(ImportSession session, bool deepExport)
        {
            // Builds the row in the session's destination document and exports the format. Only
            // for a deep export is each cell exported deeply too.
            TableRow exported = new TableRow(session.DestinationDocument);
            exported.RowFormat = (TableRowFormat)RowFormat.Export(session);

            if (deepExport)
            {
                foreach (TableCell cell in this.Cells)
                    exported.Cells.Add((TableCell)cell.Export(session, true));
            }

            return exported;
        }

        #region IFormatResolving Members

        T IFormatResolving.TryResolve<T>(Format format, ResolveMethod<T> tryResolve, object[] data)
        {
            T value;
            // Resolution needs a parent table: the lookup goes to Parent.TryResolveRC with this
            // row. A detached row or a failed lookup yields default(T).
            if (Parent != null && Parent.TryResolveRC(format, tryResolve, this, null, out value, data))
                return value;
            return default(T);
        }

        bool? IFormatResolving.ToggleTryResolve(Format format, ResolveMethod<bool?> tryResolve, object[] data)
        {
            // Toggle values take the same path as ordinary ones here.
            return ((IFormatResolving)this).TryResolve(format, tryResolve, data);
        }
        #endregion
    }
}
