/*
 * Lays out one table row inside a paginated table. Format positions the row below the previous row
 * or below the repeated header rows, creates one TableCellFrame per cell and formats the cells. It
 * then sizes the row with CalcHeight and reports OutOfBounds when the row runs past the enclosing
 * TextBlock. On a row's first fragment the cells are placed from cached column widths; when a row
 * continues across pages they are copied from the previous fragment. Vertically merged cells carry
 * a root cell and a count of rows still to span; they are skipped in the first pass and their text
 * is laid out over the whole merged height when Format is called again on a row that already has
 * children.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    internal sealed class TableRowFrame : FramesContainer
    {
        private readonly TableRow _row;
        /// <summary>
        /// Row format with inherited values resolved once in the constructor.
        /// </summary>
        private readonly TableRowFormatData _rowFormat;
        public TableRowFormatData RowFormat { get { return _rowFormat; } }

        /// <summary>
        /// True when any cell of the row shows content.
        /// </summary>
        public bool IsVisible
        {
            get { return ChildFrames.Cast<TableCellFrame>().Any(cell => cell.IsVisible); }
        }

        public override Element ParentElement
        {
            get { return _row; }
        }

        /// <summary>
        /// Gets an indication that this row spans on two or more pages. In that case after current fragment other fragments of current row exist.
        /// </summary>
        public override bool HasFollowFragment
        {
            get
            {
                // A row with no cells never continues, even if child frames exist; otherwise it
                // continues while any cell frame does.
                if (_row.Cells.Count == 0)
                    return false;

                return this.ChildFrames.Any(f => f.HasFollowFragment);
            }
        }

        /// <summary>
        /// Cached result of PaddingTopBottom; filled on first read and never reset for this frame.
        /// </summary>
        private Padding? _paddingTopBottom;
        public Padding PaddingTopBottom
        {
            get
            {
                if (!_paddingTopBottom.HasValue)
                {
                    double paddingTop = 0;
                    double paddingBottom = 0;
                    double borderSize = 0;
                    // Takes the maximum over all cells of three values: top padding plus top
                    // border, bottom padding plus bottom border, and bare bottom padding. A
                    // border's width counts only when its style isn't None, but its spacing always
                    // counts. Example: top paddings 2 and 3 with top borders of width 1 and None
                    // give max(2+1+0, 3+0+0) = 3. A row without cells yields all zeros.
                    foreach (TableCell cell in _row.Cells)
                    {
                        TableCellFormatData cellFormat = cell.CellFormat.GetInheritedData(true);
                        var totalBorders = cell.CellFormat.GetInheritedBorders(true);

                        borderSize = Math.Max(borderSize, cellFormat.Padding.Value.Bottom + ((totalBorders[3].Style == BorderStyle.None) ? 0 : totalBorders[3].RenderedWidth) + totalBorders[3].Spacing);
                        paddingBottom = Math.Max(paddingBottom, cellFormat.Padding.Value.Bottom);
                        paddingTop = Math.Max(paddingTop, cellFormat.Padding.Value.Top + ((totalBorders[1].Style == BorderStyle.None) ? 0 : totalBorders[1].RenderedWidth) + totalBorders[1].Spacing);
                    }
                    // The bottom padding-plus-border maximum goes in the third constructor slot
                    // and the bare bottom padding in the fourth; callers read Top and Bottom.
                    _paddingTopBottom = new Padding(0, paddingTop, borderSize, paddingBottom);
                }
                return _paddingTopBottom.Value;
            }
        }
        /// <summary>
        /// Sets the row height from its height rule and its cells, then gives every cell frame top
        /// 0 and the row's height. With endTableOnPage true, cells that still span later rows are
        /// measured too and have their height recalculated first.
        /// </summary>
        public void CalcHeight(bool endTableOnPage)
        {
            TableRowHeight height = this.RowFormat.Height.Value;
            // Exact height ignores cell content entirely.
            if (height.Rule == HeightRule.Exact)
                Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, height.Value);
            else
            {
                // AtLeast starts from the rule value plus the row's top and bottom padding; any
                // other rule starts from 0 and grows to the tallest counted cell.
                double h = height.Rule == HeightRule.AtLeast ? height.Value + this.PaddingTopBottom.Top + this.PaddingTopBottom.Bottom : 0;
                foreach (TableCellFrame cell in ChildFrames)
                {
                    // Cells whose merge continues into later rows don't stretch this row unless
                    // the table ends on this page.
                    if (cell.VerticalMergeNeedSpan > 1 && !endTableOnPage)
                        continue;
                    // && binds before ||, so this matches the last row of a merge, or any merged
                    // cell when the table ends on this page.
                    if (cell.VerticalMergeNeedSpan == 1 && cell.VerticalMergeRootCell != null || cell.VerticalMergeRootCell != null && endTableOnPage)
                    {
                        if (endTableOnPage)
                            cell.CalcHeight();

                        // If the merge root is in the same table fragment, only the part of the
                        // cell below this row's top counts. Example: cell height 50, root row top
                        // 0 and this row top 30 give 20.
                        if (cell.VerticalMergeRootCell.Parent.Parent == cell.Parent.Parent)
                            h = Math.Max(h, cell.Bounds.Height - (cell.Parent.Bounds.Top - cell.VerticalMergeRootCell.Parent.Bounds.Top));
                        else
                            h = Math.Max(h, cell.Bounds.Height);
                    }
                    else
                        h = Math.Max(h, cell.Bounds.Height);
                }
                Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, h);
            }
            foreach (TableCellFrame cell in ChildFrames)
            {
                Rectangle bounds = cell.Bounds;
                cell.Bounds = new Rectangle(bounds.Left, 0, bounds.Width, Bounds.Height);
            }
        }
        /// <summary>
        /// True when the row's bottom, measured relative to the nearest ancestor TextBlock, lies
        /// below that block's height.
        /// </summary>
        private bool CheckForVerticalOverflow(FormatState state)
        {
            double num = 0d;
            TextBlock textBlock = (TextBlock)Ancestors(false).First((FrameBase c) => c is TextBlock);
            Rectangle r = GetRelativeBounds((FramesContainer relativeTo) => relativeTo is TextBlock);
            return r.Bottom + num > textBlock.Bounds.Height;
        }

        /// <summary>
        /// Returns NeedRestart or OutOfBounds as soon as a cell does, and OutOfBounds when the
        /// sized row overflows its TextBlock. Otherwise it returns Done if any formatted cell
        /// reported Done, and DoneAndContinue in all other cases, including every call on a row
        /// that already has children.
        /// </summary>
        public override FormatResult Format(FormatState state)
        {
            TableRowFrame previousFragment;
            // Second call on a row that is already laid out: only merged cells still spanning more
            // rows are handled here. Their shared text is laid over the area from the root cell's
            // top to this cell's bottom, both measured relative to the nearest ancestor
            // TableFrame.
            if (HasChildren)
            {
                foreach (TableCellFrame tableCellFrame in (from f in this.ChildFrames
                                                           where (f as TableCellFrame).VerticalMergeRootCell != null && !((f as TableCellFrame).VerticalMergeNeedSpan == 1)
                                                           select f).ToList<FrameBase>())
                {
                    if (tableCellFrame.VerticalMergeRootCell.CellFormat.TextDirection.Value == TextDirection.LeftToRight)
                    {
                        // The text is formatted with the root cell as the state's table cell.
                        FormatState rootState = state.Clone();
                        rootState.TableCell = tableCellFrame.VerticalMergeRootCell;
                        TableCellFrame verticalMergeRootCell = tableCellFrame.VerticalMergeRootCell;
                        TableFrame tbl = (TableFrame)Ancestors(false).First((FrameBase f) => f is TableFrame);
                        Rectangle rootBounds = verticalMergeRootCell.GetRelativeBounds((FramesContainer rt) => rt == tbl);
                        Rectangle cellBounds = tableCellFrame.GetRelativeBounds((FramesContainer rt) => rt == tbl);
                        // Height excludes the root row's top padding and this row's bottom
                        // padding, floored at 0.
                        double textHeight = Math.Max(0.0, cellBounds.Bottom - rootBounds.Top - ((TableRowFrame)verticalMergeRootCell.Parent).PaddingTopBottom.Top - PaddingTopBottom.Bottom);
                        // Horizontal inset is the larger of the padding and half the border width,
                        // plus 0.02 on each side; border index 0 is paired with left padding and
                        // index 2 with right padding.
                        double left = 0.02 + Math.Max(verticalMergeRootCell.CellFormat.Padding.Value.Left, (verticalMergeRootCell.Borders[0].Style == BorderStyle.None) ? 0 : (verticalMergeRootCell.Borders[0].RenderedWidth * 0.5));
                        double right = 0.02 + Math.Max(verticalMergeRootCell.CellFormat.Padding.Value.Right, (verticalMergeRootCell.Borders[2].Style == BorderStyle.None) ? 0 : (verticalMergeRootCell.Borders[2].RenderedWidth * 0.5));
                        // Left is offset by the root cell's own left, and top by the root row's
                        // top padding.
                        tableCellFrame.CellText.Bounds = new Rectangle(verticalMergeRootCell.Bounds.Left + left, ((TableRowFrame)verticalMergeRootCell.Parent).PaddingTopBottom.Top, verticalMergeRootCell.Bounds.Width - left - right, textHeight);
                        tableCellFrame.CellText.Format(rootState);
                    }
                }
                return FormatResult.DoneAndContinue;
            }

            previousFragment = null;

            // First row in this table fragment: if the table's first row repeats on each page and
            // the table continues from an earlier fragment, the row starts below the summed height
            // of the header rows; otherwise it starts at top 0.
            if (PreviousSibling == null)
            {
                if (previousFragment == null && (Parent.ParentElement as Table).Rows.Count > 0 && (Parent.ParentElement as Table).Rows[0].RowFormat.RepeatOnEachPage && Parent.PreviousFragment != null)
                {
                    // Header heights are read from the leading row frames of the master fragment
                    // found among the earlier fragments.
                    TableFrame tableFrame = Parent.PreviousFragment.FragmentsBefore(true).FirstOrDefault(t => t.IsMasterFragment) as TableFrame;
                    previousFragment = tableFrame != null ? (TableRowFrame)tableFrame.FirstChild : null;

                    double headerHeight = 0;
                    TableRow tableRow = (Parent.ParentElement as Table).Rows[0];
                    // Header rows are counted while row j is marked RepeatOnEachPage or still lies
                    // inside a row span started by an earlier header row. Example: row 0 repeats
                    // and has a cell with RowSpan 2, so i becomes 2 and row 1 is counted even
                    // without the flag; row 2 is counted only if flagged.
                    for (int i = 1, j = 0; j < i || (Parent.ParentElement as Table).Rows[j].RowFormat.RepeatOnEachPage; j++)
                    {
                        tableRow = (Parent.ParentElement as Table).Rows[j];

                        i = Math.Max(i, j + tableRow.Cells.Max(c => c.RowSpan));
                        headerHeight += previousFragment.Bounds.Height;
                        previousFragment = previousFragment.NextSibling as TableRowFrame;
                        // Stops early when the master fragment has no further row frames.
                        if (previousFragment == null)
                            break;
                    }
                    Bounds = new Rectangle(0.0, headerHeight, Parent.Bounds.Width, 0.0);
                }
                else
                {
                    Bounds = new Rectangle(0.0, 0.0, Parent.Bounds.Width, 0.0);
                }
            }
            else
                Bounds = new Rectangle(0.0, PreviousSibling.Bounds.Bottom, Parent.Bounds.Width, 0.0);
            // Auto-fit pass: one cell frame per cell at its preferred width, with no column or
            // merge setup.
            if (state.AutoFittingMode)
            {
                foreach (TableCell cell in this._row.Cells)
                {
                    TableCellFrame cellFrame = (TableCellFrame)cell.CreateFrame(this, state);
                    this.AddChild(cellFrame);
                    cellFrame.Bounds = new Rectangle(0.0, 0.0, cell.CellFormat.PreferredWidth.Value, this.Bounds.Height);
                }
            }
            else if (this.PreviousFragment == null)
            {
                // First fragment of the row: cells are placed side by side using the table's
                // cached column widths.
                double cellLeft = 0.0;
                double[] columnWidths = null;
                Table table = (this.Parent as TableFrame).ParentElement as Table;
                // Without cached widths every cell gets width 0, but the column counter still
                // advances.
                if (table.CachedColumnWidths != null)
                {
                    columnWidths = table.CachedColumnWidths;
                }
                int column = 0;
                // Columns counted by GridBefore are skipped, shifting the first cell right by
                // their widths.
                for (; column < this._rowFormat.GridBefore.Value; column++)
                {
                    if (columnWidths != null)
                    {
                        cellLeft += columnWidths[column];
                    }
                }
                TextBlock textBlock = (TextBlock)this.Ancestors(false).First((FrameBase f) => f is TextBlock);
                Rectangle relativeBounds = this.GetRelativeBounds((FramesContainer rt) => rt == textBlock);
                foreach (TableCell cell in this._row.Cells)
                {
                    double cellWidth = 0.0;
                    // A cell covers ColumnSpan consecutive grid columns, and its width is their
                    // sum.
                    for (int i = 0; i < cell.ColumnSpan; i++)
                    {
                        if (columnWidths != null)
                        {
                            cellWidth += columnWidths[column];
                        }
                        column++;
                    }
                    TableCellFrame cellFrame = (TableCellFrame)cell.CreateFrame(this, state);
                    this.AddChild(cellFrame);
                    cellFrame.Bounds = new Rectangle(cellLeft, 0.0, cellWidth, 0.0);
                    cellLeft += cellWidth;
                    // NeedSpan starts at the cell's RowSpan, and a spanning cell is its own merge
                    // root.
                    cellFrame.VerticalMergeNeedSpan = cell.RowSpan;
                    if (cell.RowSpan != 1)
                    {
                        cellFrame.VerticalMergeRootCell = cellFrame;
                    }
                    // Text may use the rest of the TextBlock below this row's top, minus the row's
                    // top and bottom padding, floored at 0.
                    double textHeight = Math.Max(0.0, textBlock.Bounds.Height - relativeBounds.Top - this.PaddingTopBottom.Top - this.PaddingTopBottom.Bottom);
                    Padding padding = cellFrame.CellFormat.Padding.Value;
                    double leftIndent = Math.Max(padding.Left, (cellFrame.Borders[0].Style == BorderStyle.None) ? 0 : (cellFrame.Borders[0].RenderedWidth * 0.5));
                    // Right inset is 0.01 less than the larger of the right padding and half the
                    // right border width.
                    double rightIndent = -0.01 + Math.Max(padding.Right, (cellFrame.Borders[2].Style == BorderStyle.None) ? 0 : (cellFrame.Borders[2].RenderedWidth * 0.5));
                    cellFrame.CellText.Bounds = new Rectangle(leftIndent, this.PaddingTopBottom.Top, cellWidth - leftIndent - rightIndent, textHeight);
                    // If the cell with the same CellIndex in the previous row belongs to an
                    // unfinished merge, this cell continues it with NeedSpan one lower. Example:
                    // RowSpan 3 gives 3, then 2, then 1 on the last merged row.
                    if (this.Previous != null)
                    {
                        TableCellFrame previousCell = (this.Previous as TableRowFrame).ChildFrames.FirstOrDefault((FrameBase f) => (f as TableCellFrame).CellIndex == cellFrame.CellIndex) as TableCellFrame;
                        if (previousCell != null && previousCell.VerticalMergeRootCell != null && previousCell.VerticalMergeNeedSpan > 1)
                        {
                            // Within the same table fragment both cells share one text frame;
                            // across fragments the previous text is bound to flow into this cell's
                            // text.
                            if (cellFrame.Parent.Parent == previousCell.Parent.Parent)
                                cellFrame.CellText = previousCell.CellText;
                            else
                            {
                                previousCell.CellText.BindWithNext(cellFrame.CellText);
                            }

                            cellFrame.VerticalMergeRootCell = previousCell.VerticalMergeRootCell;
                            cellFrame.VerticalMergeNeedSpan = previousCell.VerticalMergeNeedSpan - 1;
                        }
                    }
                }
            }
            else
            {
                // Continuation of a row split across pages: each cell copies its element,
                // horizontal bounds and merge state from the previous fragment, and its text is
                // bound to continue the previous cell's text.
                TableRowFrame previousRow = (TableRowFrame)this.PreviousFragment;
                TextBlock textBlock = (TextBlock)this.Ancestors(false).First((FrameBase f) => f is TextBlock);
                Rectangle relativeBounds = this.GetRelativeBounds((FramesContainer rt) => rt == textBlock);
                foreach (TableCellFrame previousCell in previousRow.ChildFrames)
                {
                    TableCellFrame cellFrame = (TableCellFrame)previousCell.ParentElement.CreateFrame(this, state);
                    this.AddChild(cellFrame);
                    previousCell.CellText.BindWithNext(cellFrame.CellText);
                    cellFrame.Bounds = new Rectangle(previousCell.Bounds.Left, 0.0, previousCell.Bounds.Width, 0.0);
                    cellFrame.VerticalMergeRootCell = previousCell.VerticalMergeRootCell;
                    cellFrame.VerticalMergeNeedSpan = previousCell.VerticalMergeNeedSpan;
                    double textHeight = Math.Max(0.0, textBlock.Bounds.Height - relativeBounds.Top - this.PaddingTopBottom.Top - this.PaddingTopBottom.Bottom);
                    Padding padding = previousCell.CellFormat.Padding.Value;
                    // As in the merged-text pass, each inset adds 0.02 to the larger of the
                    // padding and half the border width.
                    double leftIndent = 0.02 + Math.Max(padding.Left, (previousCell.Borders[0].Style == BorderStyle.None) ? 0 : (previousCell.Borders[0].RenderedWidth * 0.5));
                    double rightIndent = 0.02 + Math.Max(padding.Right, (previousCell.Borders[2].Style == BorderStyle.None) ? 0 : (previousCell.Borders[2].RenderedWidth * 0.5));
                    cellFrame.CellText.Bounds = new Rectangle(leftIndent, this.PaddingTopBottom.Top, previousCell.Bounds.Width - leftIndent - rightIndent, textHeight);
                }
            }

            // The row result defaults to DoneAndContinue and is kept apart from each cell's
            // result.
            FormatResult formatResult = FormatResult.DoneAndContinue,
            formatResultCell = FormatResult.Done;
            
            // Only left-to-right cells that are unmerged or end their merge in this row are
            // formatted now; cells still spanning later rows wait for the second call.
            foreach (TableCellFrame cellFrame in from TableCellFrame f in this.ChildFrames
                                                 where f.CellFormat.TextDirection.Value == TextDirection.LeftToRight && f.VerticalMergeNeedSpan == 1

                                                 where f.VerticalMergeRootCell == null || f.VerticalMergeRootCell.CellFormat.TextDirection.Value == TextDirection.LeftToRight
                                                 select f)
            {
                formatResultCell = cellFrame.Format(state);
                if (formatResultCell == FormatResult.NeedRestart)
                    return FormatResult.NeedRestart;

                // A Done from any formatted cell makes the whole row report Done.
                if (formatResultCell == FormatResult.Done)
                {
                    if (cellFrame.VerticalMergeNeedSpan <= 1)
                        formatResult = formatResultCell;
                }
                else if (formatResultCell == FormatResult.OutOfBounds)
                    return FormatResult.OutOfBounds;
            }

            // In auto-fit mode the row is as wide as all its cells together.
            if (state.AutoFittingMode)
            {
                this.Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top, (
                    from TableCellFrame cell in this.ChildFrames
                    select cell.Bounds.Width).Sum(), 0.0);
            }
            // Height is computed as if the table continues past this page.
            this.CalcHeight(false);
            // Overflow is tested only when neither vertical overflow nor single-paragraph mode is
            // in effect.
            if (!state.AllowVerticalOverflow && !state.SingleParagraphMode && this.CheckForVerticalOverflow(state))
            {
                return FormatResult.OutOfBounds;
            }
            // The final width runs to the last cell's right edge, so any GridBefore offset is
            // included.
            if (this.LastChild != null)
            {
                double right = this.LastChild.Bounds.Right;
                this.Bounds = new Rectangle(this.Bounds.Left, this.Bounds.Top, right, this.Bounds.Height);
            }

            return formatResult;
        }

        /// <summary>
        /// Translates a clone of the matrix by the row's left and top before rendering the
        /// children.
        /// </summary>
        public override void Render(IRenderer renderer, RenderState state, Matrix tm)
        {
            tm = tm.Clone();
            tm.Translate(Bounds.Left, Bounds.Top);
            base.Render(renderer, state, tm);
        }

        /// <summary>
        /// The inherited row format is resolved here once and then reused by RowFormat and
        /// CalcHeight.
        /// </summary>
        public TableRowFrame(FramesContainer parent, TableRow row) : base(parent)
        {
          this._row = row;
          this._rowFormat = row.RowFormat.GetInheritedData(true);
        }
        /// <summary>
        /// Row's right edge plus the rendered width of the last cell's right border (index 2);
        /// nothing is added when the last child isn't a TableCellFrame.
        /// </summary>
        public override double CalcPreferredParentWidth()
        {
            double r = 0;

            if (ChildFrames.Last() is TableCellFrame)
            {
                r = ((TableCellFrame)ChildFrames.Last()).Borders[2].RenderedWidth;
            }

            return Bounds.Right + r;
        }
    }
}
