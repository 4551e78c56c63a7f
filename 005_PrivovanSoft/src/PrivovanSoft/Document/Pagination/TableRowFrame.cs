/*
 * Lays out one table row as a frame holding one cell frame per cell, and gives the row's height,
 * vertical padding and top borders shared with the row above. Format places the row below its
 * previous sibling, or below repeated header rows when a table fragment continues, then creates
 * cell frames: from the row's cells for a fresh row, or from the previous fragment's cell frames,
 * with their text chained, for a row split across pages. It formats the cells whose vertical merge
 * span is 1, sizes the row with CalcHeight, and reports OutOfBounds when the row's bottom passes
 * the enclosing text block. Vertically merged cells share or chain the root cell's text, and a
 * later Format call on a row that already has children lays that text out over the merged span.
 * GetTopBorder and PaddingTopBottom read the previous row frame's cell frames, so that row must be
 * laid out first.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.GraphicsAux;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pagination
{
    internal sealed partial class TableRowFrame : FramesContainer
    {
        /// <summary>
        /// Table row element this frame lays out; ParentElement returns it and Format reads its
        /// cells.
        /// </summary>
        private TableRow row;
        /// <summary>
        /// Inherited row format, resolved once at construction; CalcHeight reads Height and Format
        /// reads GridBefore from it.
        /// </summary>
        private TableRowFormatData rowFormat;
        /// <summary>
        /// Null until PaddingTopBottom is first read, then kept for the life of the frame, so later
        /// cell or border changes are not picked up.
        /// </summary>
        private Padding? paddingTopBottom;


        public TableRowFrame(FramesContainer parent, TableRow tableRow) : base(parent)
        {
            row = tableRow;
            rowFormat = tableRow.RowFormat.GetInheritedData(true);
        }

        public TableRowFormatData RowFormat
        {
            get
            {
                return rowFormat;
            }
        }

        public override Element ParentElement
        {
            get
            {
                return row;
            }
        }

        public bool IsVisible
        {
            get
            {
                // Any over the cell frames with a cached predicate, so a row with no cell frames
                // is not visible; the Cast throws if a child is not a TableCellFrame.
                return ChildFrames.Cast<TableCellFrame>().Any(TableRowFrame.ug.pef ?? (TableRowFrame.ug.pef = new Func<TableCellFrame, bool>(TableRowFrame.ug.pee.per)));
            }
        }

        public override bool HasFollowFragment
        {
            get
            {
                // A row with no cells never continues, whatever child frames it holds.
                if (row.Cells.Count == 0)
                {
                    return false;
                }
                return ChildFrames.Any(TableRowFrame.ug.peg ?? (TableRowFrame.ug.peg = new Func<FrameBase, bool>(TableRowFrame.ug.pee.per)));
            }
        }

        /// <summary>
        /// Starts from GridBefore plus a sum over the leading run of cells accepted by the
        /// closure's predicate, then looks in the previous row frame for the last cell frame
        /// accepted by that predicate; if one exists, its bottom border (index 3) is resolved
        /// against the given border with ConflictBorder, otherwise the given border is returned
        /// unchanged.
        /// </summary>
        public SingleBorder GetTopBorder(TableCell cell, SingleBorder border)
        {
            TableRowFrame.ue cellState = new TableRowFrame.ue();
            cellState.pdz = cell;
            cellState.pea = row.RowFormat.GridBefore;
            cellState.pea += row.Cells.TakeWhile(new Func<TableCell, bool>(cellState.peb)).Sum(TableRowFrame.ug.peh ?? (TableRowFrame.ug.peh = new Func<TableCell, int>(TableRowFrame.ug.pee.per)));
            TableCellFrame previousCell = null;
            if (Previous != null)
            {
                // Throws if the previous frame is not a TableRowFrame.
                previousCell = (((TableRowFrame)Previous).ChildFrames.LastOrDefault(new Func<FrameBase, bool>(cellState.peb)) as TableCellFrame);
            }
            if (previousCell != null)
            {
                return TableCellFrame.ConflictBorder(previousCell.Borders[3], border);
            }
            return border;
        }

        /// <summary>
        /// Always None, so a row adds no bottom border of its own here.
        /// </summary>
        public SingleBorder GetBottomBorder()
        {
            return SingleBorder.None;
        }

        public Padding PaddingTopBottom
        {
            get
            {
                // Computed on first read: the maxima over every cell of bottom border thickness,
                // bottom padding plus border, bottom padding alone, and top padding plus the top
                // border. Format and CalcHeight read only Top and Bottom of the result.
                if (!paddingTopBottom.HasValue)
                {
                    SingleBorder[] borders;
                    double maxTop = 0.0;
                    double maxBottomPadding = 0.0;
                    double maxBottom = 0.0;
                    double maxBottomBorder = 0.0;
                    foreach (TableCell cell in row.Cells)
                    {
                        TableCellFormatData cellFormat = cell.CellFormat.GetInheritedData(true);
                        borders = cell.CellFormat.GetInheritedBorders(true);
                        // A bottom border with style None counts as zero thickness, but its
                        // spacing is still added.
                        maxBottomBorder = Math.Max(maxBottomBorder, (borders[3].Style == BorderStyle.None ? 0.0 : borders[3].RenderedWidth) + borders[3].Spacing);
                        maxBottom = Math.Max(maxBottom, cellFormat.Padding.Value.Bottom + (borders[3].Style == BorderStyle.None ? 0.0 : borders[3].RenderedWidth) + borders[3].Spacing);
                        maxBottomPadding = Math.Max(maxBottomPadding, cellFormat.Padding.Value.Bottom);
                        // The top border goes through GetTopBorder, so the row above's bottom
                        // border competes with it; e.g. top paddings 2 and 3 with widths 1 and 0.5
                        // give max(3, 3.5) = 3.5.
                        maxTop = Math.Max(maxTop, cellFormat.Padding.Value.Top + (GetTopBorder(cell, borders[1]).RenderedWidth + borders[1].Spacing));
                    }
                    paddingTopBottom = new Padding?(new Padding(maxBottomBorder, maxTop, maxBottom, maxBottomPadding));
                }
                return paddingTopBottom.Value;
            }
        }

        /// <summary>
        /// Exact rows take the rule value and ignore cell content; other rows start at zero, or at
        /// the AtLeast value plus top and bottom padding, and grow to the tallest cell counted.
        /// With includeMerged false, cells still spanning more rows are skipped.
        /// </summary>
        public void CalcHeight(bool includeMerged)
        {
            TableRowHeight rowHeight = RowFormat.Height.Value;
            if (rowHeight.Rule == HeightRule.Exact)
            {
                Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, rowHeight.Value);
            }
            else
            {
                double height = 0.0;
                if (rowHeight.Rule == HeightRule.AtLeast)
                {
                    height = rowHeight.Value + PaddingTopBottom.Top + PaddingTopBottom.Bottom;
                }
                foreach (TableCellFrame cellFrame in ChildFrames)
                {
                    if (cellFrame.VerticalMergeNeedSpan <= 1 || includeMerged)
                    {
                        // && binds tighter than ||, so this holds for a cell ending a merge (span
                        // 1 with a root), or, when includeMerged, for any merged cell.
                        if (cellFrame.VerticalMergeNeedSpan == 1 && cellFrame.VerticalMergeRootCell != null || cellFrame.VerticalMergeRootCell != null & includeMerged)
                        {
                            if (includeMerged)
                            {
                                // Under includeMerged each merged cell recomputes its own height
                                // before it is measured.
                                cellFrame.CalcHeight();
                            }
                            // Root row in the same table fragment: only the part of the merged
                            // cell below this row's top counts; e.g. root row top 0, this row top
                            // 20, cell height 50 gives 30.
                            if (cellFrame.VerticalMergeRootCell.Parent.Parent == cellFrame.Parent.Parent)
                            {
                                height = Math.Max(height, cellFrame.Bounds.Height - (cellFrame.Parent.Bounds.Top - cellFrame.VerticalMergeRootCell.Parent.Bounds.Top));
                            }
                            else
                            {
                                height = Math.Max(height, cellFrame.Bounds.Height);
                            }
                        }
                        else
                        {
                            height = Math.Max(height, cellFrame.Bounds.Height);
                        }
                    }
                }
                Bounds = new Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, height);
            }
            // Every cell frame is moved to top 0 and given the row height, so all cells in the row
            // line up.
            foreach (TableCellFrame cellFrame in ChildFrames)
            {
                Rectangle cellBounds = cellFrame.Bounds;
                cellFrame.Bounds = new Rectangle(cellBounds.Left, 0.0, cellBounds.Width, Bounds.Height);
            }
        }

        private bool IsOutOfTextBlock(FormatState state)
        {
            // First throws if no ancestor passes the cached predicate, and the cast throws if that
            // ancestor is not a TextBlock.
            TextBlock textBlock = (TextBlock)Ancestors(false).First(TableRowFrame.ug.pei ?? (TableRowFrame.ug.pei = new Func<FrameBase, bool>(TableRowFrame.ug.pee.pes)));
            Rectangle bounds = GetRelativeBounds(TableRowFrame.ug.pej ?? (TableRowFrame.ug.pej = new Predicate<FramesContainer>(TableRowFrame.ug.pee.per)));
            // True when the row's bottom, relative to the container picked by the cached
            // predicate, lies below the text block's height.
            return bounds.Bottom > textBlock.Bounds.Height;
        }

        public override FormatResult Format(FormatState state)
        {
            // Row already has cell frames: only merged-cell text is laid out again, then the row
            // reports DoneAndContinue.
            if (HasChildren)
            {
                foreach (TableCellFrame cellFrame in ChildFrames.Where(TableRowFrame.ug.pek ?? (TableRowFrame.ug.pek = new Func<FrameBase, bool>(TableRowFrame.ug.pee.pet))))
                {
                    TableRowFrame.ud tableClosure = new TableRowFrame.ud();
                    if (cellFrame.VerticalMergeRootCell.CellFormat.TextDirection.Value == TextDirection.LeftToRight)
                    {
                        FormatState cellState = state.Clone();
                        cellState.TableCell = cellFrame.VerticalMergeRootCell;
                        TableCellFrame rootCell = cellFrame.VerticalMergeRootCell;
                        // The enclosing table frame is kept in the closure so both relative-bounds
                        // predicates can use it.
                        tableClosure.pdw = (TableFrame)Ancestors(false).First(TableRowFrame.ug.pel ?? (TableRowFrame.ug.pel = new Func<FrameBase, bool>(TableRowFrame.ug.pee.peu)));
                        Rectangle rootBounds = rootCell.GetRelativeBounds(new Predicate<FramesContainer>(tableClosure.pdx));
                        Rectangle cellBounds = cellFrame.GetRelativeBounds(new Predicate<FramesContainer>(tableClosure.pdy));
                        Padding rootRowPadding = ((TableRowFrame)rootCell.Parent).PaddingTopBottom;
                        // Height from the root cell's top to this cell's bottom, less the root
                        // row's top padding and this row's bottom padding, clamped at 0; e.g. root
                        // top 0, cell bottom 60, paddings 3 and 2 give 55.
                        double textHeight = Math.Max(0.0, cellBounds.Bottom - rootBounds.Top - rootRowPadding.Top - PaddingTopBottom.Bottom);
                        Padding rootPadding = rootCell.CellFormat.Padding.Value;
                        // Inset is the larger of padding and half the border width, plus 0.02;
                        // e.g. padding 5 and border 4 give 5.02.
                        double leftInset = 0.02 + Math.Max(rootPadding.Left, rootCell.Borders[0].Style == BorderStyle.None ? 0.0 : rootCell.Borders[0].RenderedWidth * 0.5);
                        double rightInset = 0.02 + Math.Max(rootPadding.Right, rootCell.Borders[2].Style == BorderStyle.None ? 0.0 : rootCell.Borders[2].RenderedWidth * 0.5);
                        cellFrame.CellText.Bounds = new Rectangle(leftInset, rootRowPadding.Top, rootCell.Bounds.Width - leftInset - rightInset, textHeight);
                        // Formats with a cloned state whose TableCell is the root cell, so the
                        // caller's state keeps its own TableCell.
                        cellFrame.CellText.Format(cellState);
                    }
                }
                return FormatResult.DoneAndContinue;
            }

            if (PreviousSibling == null)
            {
                Table table = Parent.ParentElement as Table;
                // Continuation of a table whose first row repeats, after a fragment that placed
                // rows: the row starts below the repeated header rows.
                if (table.Rows.Count > 0 && table.Rows[0].RowFormat.RepeatOnEachPage && Parent.PreviousFragment != null && ((TableFrame)Parent.PreviousFragment).HasChildren)
                {
                    // Header heights come from rows of an earlier fragment found with
                    // FragmentsBefore and a cached predicate.
                    TableFrame firstFragment = Parent.PreviousFragment.FragmentsBefore(true).FirstOrDefault(TableRowFrame.ug.pem ?? (TableRowFrame.ug.pem = new Func<FrameBase, bool>(TableRowFrame.ug.pee.pev))) as TableFrame;
                    TableRowFrame headerRow = (firstFragment != null) ? ((TableRowFrame)firstFragment.FirstChild) : null;
                    double headerHeight = 0.0;
                    int headerRowCount = 1;
                    // Runs while index is below headerRowCount, which can grow from a per-cell
                    // value of each header row offset by its index, or while the row repeats; it
                    // stops early when no more header row frames exist.
                    for (int index = 0; index < headerRowCount || table.Rows[index].RowFormat.RepeatOnEachPage; index++)
                    {
                        TableRow headerTableRow = table.Rows[index];
                        headerRowCount = Math.Max(headerRowCount, index + headerTableRow.Cells.Max(TableRowFrame.ug.pen ?? (TableRowFrame.ug.pen = new Func<TableCell, int>(TableRowFrame.ug.pee.pes))));
                        headerHeight += headerRow.Bounds.Height;
                        headerRow = headerRow.NextSibling as TableRowFrame;
                        if (headerRow == null)
                        {
                            break;
                        }
                    }
                    // Height stays 0 until CalcHeight sets it.
                    Bounds = new Rectangle(0.0, headerHeight, Parent.Bounds.Width, 0.0);
                }
                else
                {
                    Bounds = new Rectangle(0.0, 0.0, Parent.Bounds.Width, 0.0);
                }
            }
            else
            {
                // Stacks the row directly under the previous sibling.
                Bounds = new Rectangle(0.0, PreviousSibling.Bounds.Bottom, Parent.Bounds.Width, 0.0);
            }

            if (state.AutoFittingMode)
            {
                // Auto-fitting ignores the column grid: each cell gets its preferred width.
                foreach (TableCell cell in row.Cells)
                {
                    TableCellFrame cellFrame = (TableCellFrame)cell.CreateFrame(this, state);
                    AddChild(cellFrame);
                    cellFrame.Bounds = new Rectangle(0.0, 0.0, cell.CellFormat.PreferredWidth.Value, Bounds.Height);
                }
            }
            else if (PreviousFragment == null)
            {
                TableRowFrame.uc textBlockClosure = new TableRowFrame.uc();
                double cellLeft = 0.0;
                double[] columnWidths = null;
                Table table = (Table)((TableFrame)Parent).ParentElement;
                // Without cached widths every cell gets width 0, but columns are still counted.
                if (table.CachedColumnWidths != null)
                {
                    columnWidths = table.CachedColumnWidths;
                }
                int column = 0;
                // Skips the GridBefore columns; e.g. widths [10, 20, 30] and GridBefore 1 put the
                // first cell at 10, and a span of 2 gives it width 50.
                while (column < RowFormat.GridBefore.Value)
                {
                    if (columnWidths != null)
                    {
                        cellLeft += columnWidths[column];
                    }
                    column++;
                }
                textBlockClosure.pdu = (TextBlock)Ancestors(false).First(TableRowFrame.ug.peo ?? (TableRowFrame.ug.peo = new Func<FrameBase, bool>(TableRowFrame.ug.pee.pew)));
                Rectangle rowBounds = GetRelativeBounds(new Predicate<FramesContainer>(textBlockClosure.pdv));
                foreach (TableCell cell in row.Cells)
                {
                    TableRowFrame.ub cellClosure = new TableRowFrame.ub();
                    double cellWidth = 0.0;
                    int span = 0;
                    while (span < cell.ColumnSpan)
                    {
                        if (columnWidths != null)
                        {
                            cellWidth += columnWidths[column];
                        }
                        span++;
                        column++;
                    }
                    cellClosure.pds = (TableCellFrame)cell.CreateFrame(this, state);
                    AddChild(cellClosure.pds);
                    cellClosure.pds.Bounds = new Rectangle(cellLeft, 0.0, cellWidth, 0.0);
                    cellLeft += cellWidth;
                    // RowSpan is stored, and any cell whose RowSpan is not 1 becomes its own merge
                    // root until the check below may replace it.
                    cellClosure.pds.VerticalMergeNeedSpan = cell.RowSpan;
                    if (cell.RowSpan != 1)
                    {
                        cellClosure.pds.VerticalMergeRootCell = cellClosure.pds;
                    }
                    // Space for the cell's text: text block height less the row's top within it
                    // and both paddings, clamped at 0.
                    double textHeight = Math.Max(0.0, textBlockClosure.pdu.Bounds.Height - rowBounds.Top - PaddingTopBottom.Top - PaddingTopBottom.Bottom);
                    Padding cellPadding = cellClosure.pds.CellFormat.Padding.Value;
                    double leftInset = Math.Max(cellPadding.Left, cellClosure.pds.Borders[0].Style == BorderStyle.None ? 0.0 : cellClosure.pds.Borders[0].RenderedWidth * 0.5);
                    double rightInset = -0.01 + Math.Max(cellPadding.Right, cellClosure.pds.Borders[2].Style == BorderStyle.None ? 0.0 : cellClosure.pds.Borders[2].RenderedWidth * 0.5);
                    cellClosure.pds.CellText.Bounds = new Rectangle(leftInset, PaddingTopBottom.Top, cellWidth - leftInset - rightInset, textHeight);
                    // A cell below a still-spanning cell continues its merge: in the same table
                    // fragment it shares the same CellText, across fragments the texts are chained
                    // with BindWithNext. The root is inherited and the span drops by one, e.g.
                    // RowSpan 3 becomes 2, then 1.
                    if (Previous != null)
                    {
                        TableCellFrame aboveCell = ((TableRowFrame)Previous).ChildFrames.FirstOrDefault(new Func<FrameBase, bool>(cellClosure.pdt)) as TableCellFrame;
                        if (aboveCell != null && aboveCell.VerticalMergeRootCell != null && aboveCell.VerticalMergeNeedSpan > 1)
                        {
                            if (cellClosure.pds.Parent.Parent == aboveCell.Parent.Parent)
                            {
                                cellClosure.pds.CellText = aboveCell.CellText;
                            }
                            else
                            {
                                aboveCell.CellText.BindWithNext(cellClosure.pds.CellText);
                            }
                            cellClosure.pds.VerticalMergeRootCell = aboveCell.VerticalMergeRootCell;
                            cellClosure.pds.VerticalMergeNeedSpan = aboveCell.VerticalMergeNeedSpan - 1;
                        }
                    }
                }
            }
            else
            {
                TableRowFrame.uf textBlockClosure = new TableRowFrame.uf();
                // Continuation of a row split across pages: one new cell per cell of the previous
                // fragment, with text chained, position, width and merge state copied, and text
                // height taken from the space now available.
                TableRowFrame previousFragment = (TableRowFrame)PreviousFragment;
                textBlockClosure.pec = (TextBlock)Ancestors(false).First(TableRowFrame.ug.pep ?? (TableRowFrame.ug.pep = new Func<FrameBase, bool>(TableRowFrame.ug.pee.pex)));
                Rectangle rowBounds = GetRelativeBounds(new Predicate<FramesContainer>(textBlockClosure.ped));
                foreach (TableCellFrame previousCell in previousFragment.ChildFrames)
                {
                    TableCellFrame cellFrame = (TableCellFrame)previousCell.ParentElement.CreateFrame(this, state);
                    AddChild(cellFrame);
                    previousCell.CellText.BindWithNext(cellFrame.CellText);
                    cellFrame.Bounds = new Rectangle(previousCell.Bounds.Left, 0.0, previousCell.Bounds.Width, 0.0);
                    cellFrame.VerticalMergeRootCell = previousCell.VerticalMergeRootCell;
                    cellFrame.VerticalMergeNeedSpan = previousCell.VerticalMergeNeedSpan;
                    double textHeight = Math.Max(0.0, textBlockClosure.pec.Bounds.Height - rowBounds.Top - PaddingTopBottom.Top - PaddingTopBottom.Bottom);
                    Padding cellPadding = previousCell.CellFormat.Padding.Value;
                    double leftInset = 0.02 + Math.Max(cellPadding.Left, previousCell.Borders[0].Style == BorderStyle.None ? 0.0 : previousCell.Borders[0].RenderedWidth * 0.5);
                    cellFrame.CellText.Bounds = new Rectangle(leftInset, PaddingTopBottom.Top, previousCell.CellText.Bounds.Width, textHeight);
                }
            }

            // Stays DoneAndContinue unless a formatted cell reports Done; NeedRestart and
            // OutOfBounds from any cell end the call at once.
            FormatResult result = FormatResult.DoneAndContinue;
            foreach (TableCellFrame cellFrame in ChildFrames)
            {
                if (cellFrame.CellFormat.TextDirection.Value == TextDirection.LeftToRight || cellFrame.VerticalMergeRootCell != null)
                {
                    // Cells still spanning more rows are not formatted here.
                    if (cellFrame.VerticalMergeNeedSpan == 1)
                    {
                        if (cellFrame.VerticalMergeRootCell == null || cellFrame.VerticalMergeRootCell.CellFormat.TextDirection.Value == TextDirection.LeftToRight)
                        {
                            FormatResult cellResult = cellFrame.Format(state);
                            if (cellResult == FormatResult.NeedRestart)
                            {
                                return FormatResult.NeedRestart;
                            }
                            if (cellResult == FormatResult.Done)
                            {
                                if (cellFrame.VerticalMergeNeedSpan <= 1)
                                {
                                    result = cellResult;
                                }
                            }
                            else if (cellResult == FormatResult.OutOfBounds)
                            {
                                return FormatResult.OutOfBounds;
                            }
                        }
                    }
                }
            }
            if (state.AutoFittingMode)
            {
                // Auto-fitting width is the sum of a cached per-cell value; the height is set by
                // CalcHeight next.
                Bounds = new Rectangle(Bounds.Left, Bounds.Top, ChildFrames.Sum(TableRowFrame.ug.peq ?? (TableRowFrame.ug.peq = new Func<FrameBase, double>(TableRowFrame.ug.pee.tlp))), 0.0);
            }
            // Merged cells still spanning are left out of the height at this point.
            CalcHeight(false);
            // The overflow check is skipped when vertical overflow is allowed or in
            // single-paragraph mode.
            if (!state.AllowVerticalOverflow && !state.SingleParagraphMode && IsOutOfTextBlock(state))
            {
                return FormatResult.OutOfBounds;
            }
            if (LastChild != null)
            {
                // Width reaches the last cell's right edge.
                Bounds = new Rectangle(Bounds.Left, Bounds.Top, LastChild.Bounds.Right, Bounds.Height);
            }
            return result;
        }

        public override void Render(IRenderer a, RenderState b, Matrix c)
        {
            c = c.Clone();
            // Children render in row coordinates, shifted by the row's top-left corner.
            c.Translate(Bounds.Left, Bounds.Top);
            base.Render(a, b, c);
        }

        public override double CalcPreferredParentWidth()
        {
            double rightBorder = 0.0;
            // Last throws when the row has no child frames.
            if (ChildFrames.Last() is TableCellFrame)
            {
                rightBorder = ((TableCellFrame)ChildFrames.Last()).Borders[2].RenderedWidth;
            }
            // Preferred width is the row's right edge plus the last cell's right border (index 2).
            return Bounds.Right + rightBorder;
        }

        private sealed partial class ub
        {
            /// <summary>
            /// Cell frame read by the predicate that matches the cell above in the previous row.
            /// </summary>
            public TableCellFrame pds;
        }

        private sealed partial class uc
        {
            /// <summary>
            /// Text block used as the stopping point for the row's relative bounds.
            /// </summary>
            public TextBlock pdu;
        }

        private sealed partial class ud
        {
            /// <summary>
            /// Enclosing table frame used by both relative-bounds predicates of merged cells.
            /// </summary>
            public TableFrame pdw;
        }

        private sealed partial class ue
        {
            /// <summary>
            /// Cell whose top border GetTopBorder resolves.
            /// </summary>
            public TableCell pdz;

            /// <summary>
            /// Grid column counter, seeded with GridBefore.
            /// </summary>
            public int pea;
        }

        private sealed partial class uf
        {
            /// <summary>
            /// Text block used for the continuation row's relative bounds.
            /// </summary>
            public TextBlock pec;
        }

        [Serializable]
        private sealed partial class ug
        {
            /// <summary>
            /// Each of these fields holds a delegate created on first use and reused on later
            /// calls.
            /// </summary>
            public static Func<TableCellFrame, bool> pef;

            public static Func<FrameBase, bool> peg;

            public static Func<TableCell, int> peh;

            public static Func<FrameBase, bool> pei;

            public static Predicate<FramesContainer> pej;

            public static Func<FrameBase, bool> pek;

            public static Func<FrameBase, bool> pel;

            public static Func<FrameBase, bool> pem;

            public static Func<TableCell, int> pen;

            public static Func<FrameBase, bool> peo;

            public static Func<FrameBase, bool> pep;

            public static Func<FrameBase, double> peq;

            /// <summary>
            /// Single shared instance whose methods back the cached delegates.
            /// </summary>
            public static readonly TableRowFrame.ug pee = new TableRowFrame.ug();
        }
    }
}
