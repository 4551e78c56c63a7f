/*
 * Models one table cell: a list of blocks, column and row spans, and a direct TableCellFormat.
 * Cloning and export copy the format and spans, and the blocks only when content is requested.
 * Format values the cell cannot find on itself are resolved through its row's parent table
 * (Table.TryResolveRC), which applies conditional style rules for this row and cell. The cell can
 * have no row or table, and then lookups fall back to default values.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document.Tables
{
    internal sealed partial class TableCell : Element, IContentElement, IFormatResolving
    {
        /// <summary>
        /// The block collection accepts only paragraphs, tables, tables of entries and block
        /// content controls. Both spans start at 1, the smallest value their setters allow.
        /// </summary>
        public TableCell(DocumentCore dc) : base(dc)
        {
            this._blocks = new BlockCollection(
                this, ElementType.Paragraph, ElementType.Table, ElementType.TableOfEntries, ElementType.BlockContentControl);
            this.CellFormat = new TableCellFormat();
            this.ColumnSpan = 1;
            this.RowSpan = 1;
        }

        public TableCell(DocumentCore dc, params Block[] blocks) : this(dc)
        {
            foreach (Block block in blocks)
                this.Blocks.Add(block);
        }

        public TableCell(DocumentCore dc, IEnumerable<Block> blocks) : this(dc)
        {
            foreach (Block block in blocks)
                this.Blocks.Add(block);
        }

        public override ElementType ElementType => ElementType.TableCell;

        /// <summary>
        /// Null when the cell has no parent or its parent is not a TableRow.
        /// </summary>
        public new TableRow Parent => (base.Parent as TableRow);

        /// <summary>
        /// Non-null only when the cell sits in a row that itself belongs to a table. Format
        /// resolution depends on this to reach table styles.
        /// </summary>
        internal Table ParentTable => (this.Parent != null && this.Parent.Parent != null ? this.Parent.Parent : null);

        public new TableCellCollection ParentCollection => (TableCellCollection)base.ParentCollection;

        public BlockCollection Blocks => (_blocks);

        /// <summary>
        /// Gets direct formatting of the cell.
        /// </summary>
        public TableCellFormat CellFormat
        {
            // Same attach and detach rule as Table.TableFormat: the old format stops resolving
            // through this cell, and the new one resolves through it. Null throws.
            get => (_cellformat);
            set
            {
                if (value == null)
                    throw new ArgumentNullException();
                if (value == _cellformat)
                    return;
                if (_cellformat != null)
                    _cellformat.Resolving = null;
                value.Resolving = this;
                _cellformat = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of columns which the cell spans.
        /// </summary>
        public int ColumnSpan
        {
            get => (_columnspan);
            // A span of 1 means the cell covers only its own column; zero or negative values
            // throw.
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException(nameof(value), "ColumnSpan must be positive.");
                (_columnspan) = value;
            }
        }

        public int RowSpan
        {
            get => (_rowspan);
            // Like ColumnSpan, any value below 1 throws.
            set
            {
                if (value < 1)
                    throw new ArgumentOutOfRangeException(nameof(value), "RowSpan must be positive.");
                (_rowspan) = value;
            }
        }

        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { yield return Blocks; yield break; }
        }

        internal override Pagination.FrameBase CreateFrame(Pagination.FramesContainer container, Pagination.FormatState state)
        {
            // Each new frame starts with VerticalMergeNeedSpan set to 1.
            return new Pagination.TableCellFrame(container, this)
            {
                VerticalMergeNeedSpan = 1
            };
        }

        /// <summary>
        /// Another cell is handled by the base Element logic. Inline, block or row elements go into
        /// this cell's blocks. Anything else is passed to InsertParentElement.
        /// </summary>
        internal override ContentRange InsertElement(Element element, ContentPosition position)
        {
            if (element is TableCell)
                return base.InsertElement(element, position);
            else if (element is Inline || element is Block || element is TableRow)
                return Blocks.InsertElement(element, position);
            else
                return this.InsertParentElement(element, position);
        }

        /// <summary>
        /// Spans and a cloned format are copied. Blocks are deep-cloned only when createContent is
        /// true, so a content-less clone has no blocks.
        /// </summary>
        protected override Element CloneElement(bool createContent)
        {
            TableCell copy = new TableCell(this.Document);
            copy.CellFormat = this.CellFormat.Clone();
            copy.ColumnSpan = this.ColumnSpan;
            copy.RowSpan = this.RowSpan;
            if (createContent == true)
            {
                foreach (Block sourceBlock in this.Blocks)
                    copy.Blocks.Add(sourceBlock.Clone(true));
            }
            return copy;
        }

        public new TableCell Clone(bool createContent)
        {
            return (TableCell)this.CloneElement(createContent);
        }

        internal override Element Export(ImportSession session, bool createContent)
        {
            // Same as CloneElement, but the copy belongs to the session's destination document,
            // and the format and blocks are exported through the session.
            TableCell copy = new TableCell(session.DestinationDocument);
            copy.CellFormat = (TableCellFormat)this.CellFormat.Export(session);
            copy.ColumnSpan = this.ColumnSpan;
            copy.RowSpan = this.RowSpan;
            if (createContent == true)
            {
                foreach (Block sourceBlock in this.Blocks)
                    copy.Blocks.Add((Block)sourceBlock.Export(session, true));
            }
            return copy;
        }

        /// <summary>
        /// A cell outside a table resolves nothing and returns default(T). Otherwise the parent
        /// table tries this row and cell first for conditional rules, then its general style.
        /// </summary>
        T IFormatResolving.TryResolve<T>(Format format, ResolveMethod<T> method, object[] args)
        {
            if (this.ParentTable != null && this.ParentTable.TryResolveRC<T>(format, method, this.Parent, this, out T value, args))
                return value;
            else
                return default(T);
        }

        bool? IFormatResolving.ToggleTryResolve(Format format, ResolveMethod<bool?> method, object[] args)
        {
            return ((IFormatResolving)this).TryResolve(format, method, args);
        }

        private BlockCollection _blocks;
        private TableCellFormat _cellformat;
        private int _columnspan;
        private int _rowspan;
    }
}
