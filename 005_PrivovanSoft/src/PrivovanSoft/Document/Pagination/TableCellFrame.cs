/*
 * Lays out and paints one table cell frame inside a table row frame during pagination. The
 * constructor takes the cell's inherited format data and borders and computes the grid column the
 * cell starts in. Format formats the CellText child with a state naming this cell, optionally
 * measures the width for auto-fit, and then sets the height from row padding plus text height.
 * Neighbouring cells are found through the sibling frames in the row and, by CellIndex, in the
 * adjacent row frames. Shared edges between them are settled by ConflictBorder. Vertically merged
 * frames share one CellText instance, and the frame that is that text's Parent paints the merged
 * background, clips and renders the text, and draws the top edge.
 */
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document.Pagination
{
    /// <summary>
    /// Frame for one table cell whose parent is a TableRowFrame; its one child frame is CellText,
    /// and its left and right neighbours are its Previous and Next sibling frames.
    /// </summary>
    internal sealed class TableCellFrame : FramesContainer
    {
        /// <summary>
        /// Indices into the four-entry Borders array in left, top, right, bottom order; Render also
        /// indexes it with the literals 0 and 2.
        /// </summary>
        private const int cellLeftBorder = 0;
        private const int cellTopBorder = 1;
        private const int cellRightBorder = 2;
        private const int cellBottomBorder = 3;

        private readonly TableCell _tableCell;
        private Padding _margins;
        /// <summary>
        /// Grid column where the cell starts, GridBefore included; adjacent rows are matched on
        /// this value to find the cells above and below.
        /// </summary>
        private int _cellIndex;
        /// <summary>
        /// Set from outside this class; when not null, Render takes the merged background colour
        /// from this cell's format data rather than this frame's own.
        /// </summary>
        private TableCellFrame _verticalMergeRootCell;
        /// <summary>
        /// A value above 1 makes HasFollowFragment false, and Render draws the bottom edge when it
        /// equals 1.
        /// </summary>
        private int _verticalMergeNeedSpan;
        /// <summary>
        /// Frames of one vertical merge can hold the same CellText instance; the code compares it
        /// by reference and treats the frame that is its Parent as the owner.
        /// </summary>
        private CellText _cellText;
        private readonly TableCellFormatData _formatData;
        /// <summary>
        /// Four inherited borders of this cell alone; the shared edges drawn on the page come from
        /// merging these with the neighbours' arrays.
        /// </summary>
        private readonly SingleBorder[] _borders;

        internal TableCellFrame(FramesContainer parent, TableCell cell)
            : base(parent)
        {
            // _tableCell must be assigned before ParentElement is read below, because that
            // property returns this field.
            _tableCell = cell;
            _formatData = cell.CellFormat.GetInheritedData(true);
            _borders = cell.CellFormat.GetInheritedBorders(true);
            _cellText = new CellText(this);
            var row = (ParentElement as TableCell).Parent;
            // Adds the spans of every earlier cell in the row to GridBefore; with GridBefore 1 and
            // two earlier cells spanning 2 and 1, the index is 4.
            _cellIndex = row.RowFormat.GridBefore + row.Cells.TakeWhile(a => a != cell).Sum(a => a.ColumnSpan);
        }

        public override Element ParentElement { get => _tableCell; }

        public bool IsVisible
        {
            get
            {
                return CellText.IsVisible;
            }
        }

        public override Boolean HasFollowFragment
        {
            get
            {
                // While the merge still needs to span more rows, the frame reports no following
                // fragment whatever its text says.
                if (VerticalMergeNeedSpan > 1)
                    return false;

                return CellText.HasFollowFragment;
            }
        }

        /// <summary>
        /// Picks which of two borders on a shared edge wins. A missing border (None, style 0 or
        /// Nil) always yields to the other, and when both are missing b is returned.
        /// </summary>
        internal static SingleBorder ConflictBorder(SingleBorder a, SingleBorder b)
        {
            if (a == SingleBorder.None || a.Style == 0 || a.Style == BorderStyle.Nil)
                return b;

            if (b == SingleBorder.None || b.Style == 0 || b.Style == BorderStyle.Nil)
                return a;

            // Weight is width times 8 times the style's numeric value; a with width 1 and style
            // value 1 weighs 8, b with width 0.5 and style value 3 weighs 12, so b wins.
            var wa = a.Width * 8d * (int)a.Style;
            var wb = b.Width * 8d * (int)b.Style;

            if (wa > wb)
                return a;
            if (wa < wb)
                return b;

            // With equal weights the higher style value wins.
            if (a.Style > b.Style)
                return a;
            if (a.Style < b.Style)
                return b;

            var ca = a.Color;
            var cb = b.Color;

            // Next, the darker colour wins, using R + B + 2G as brightness: (0,0,0) scores 0 and
            // beats (255,0,0) at 255.
            var sa = ca.R + ca.B + 2 * ca.G;
            var sb = cb.R + cb.B + 2 * cb.G;

            if (sa < sb)
                return a;
            if (sa > sb)
                return b;

            // At equal brightness, the larger red component wins, then the smaller blue one.
            if (ca.R > cb.R)
                return a;
            if (ca.R < cb.R)
                return b;

            if (ca.B < cb.B)
                return a;
            if (ca.B > cb.B)
                return b;

            // A full tie keeps the first argument, so argument order decides identical borders.
            return a;
        }

        public SingleBorder[] GetLeftTopAngle()
        {
            SingleBorder[] b = new SingleBorder[4];

            return b;
        }

        /// <summary>
        /// Returns the eight neighbours clockwise from the top-left: 0 top-left, 1 above, 2
        /// top-right, 3 right, 4 bottom-right, 5 below, 6 bottom-left, 7 left; a slot is null where
        /// no such frame exists.
        /// </summary>
        public TableCellFrame[] GetArroundCells()
        {
            var a = new TableCellFrame[8];

            //Top Previous
            if (Parent.Previous != null)
            {
                // The cell above is the last one in the previous row whose CellIndex is not past
                // ours, so a wider cell above that starts earlier still counts.
                a[1] = (Parent.Previous as TableRowFrame).ChildFrames.LastOrDefault(cellFrame => (cellFrame as TableCellFrame).CellIndex <= CellIndex) as TableCellFrame;
                if (a[1] != null)
                {
                    a[0] = a[1].Previous as TableCellFrame;
                    a[2] = a[1].Next as TableCellFrame;
                }
            }

            //Left
            a[7] = Previous as TableCellFrame;

            //Right
            a[3] = Next as TableCellFrame;

            //Bottom
            if (Parent.Next != null)
            {
                // Below, only a cell starting at exactly the same CellIndex matches; otherwise
                // slots 4, 5 and 6 stay null.
                a[5] = (Parent.Next as TableRowFrame).ChildFrames.FirstOrDefault(cellFrame => (cellFrame as TableCellFrame).CellIndex == CellIndex) as TableCellFrame;
                if (a[5] != null)
                {
                    a[6] = a[5].Previous as TableCellFrame;
                    a[4] = a[5].Next as TableCellFrame;
                }
            }

            return a;
        }

        /// <summary>
        /// Each Get*Border passes the neighbour's facing border first, so on a full tie in
        /// ConflictBorder the neighbour's border is returned. When there is no neighbour, or the
        /// lookup throws, the cell's own border is returned.
        /// </summary>
        public SingleBorder GetLeftBorder()
        {
            try
            {
                if (Previous != null)
                    return ConflictBorder((Previous as TableCellFrame).Borders[cellRightBorder], Borders[cellLeftBorder]);
            }
            catch { }

            return Borders[cellLeftBorder];
        }

        public SingleBorder GetTopBorder()
        {
            try
            {
                TableCellFrame topCell = null;
                // Same rule as slot 1 of GetArroundCells: the last cell in the previous row whose
                // CellIndex is not past ours.
                if (Parent.Previous != null)
                    topCell = (Parent.Previous as TableRowFrame).ChildFrames.LastOrDefault(cellFrame => (cellFrame as TableCellFrame).CellIndex <= CellIndex) as TableCellFrame;

                if (topCell != null)
                    return ConflictBorder(topCell.Borders[cellBottomBorder], Borders[cellTopBorder]);
            }
            catch { }

            return Borders[cellTopBorder];
        }

        public SingleBorder GetRightBorder()
        {
            try
            {
                if (Next != null)
                    return ConflictBorder((Next as TableCellFrame).Borders[cellLeftBorder], Borders[cellRightBorder]);
            }
            catch { }

            return Borders[cellRightBorder];
        }

        public SingleBorder GetBottomBorder()
        {
            try
            {
                // topCell here holds the cell in the next row with exactly the same CellIndex.
                TableCellFrame topCell = null;
                if (Parent.Next != null)
                    topCell = (Parent.Next as TableRowFrame).ChildFrames.FirstOrDefault(cellFrame => (cellFrame as TableCellFrame).CellIndex == CellIndex) as TableCellFrame;

                if (topCell != null)
                    return ConflictBorder(topCell.Borders[cellTopBorder], Borders[cellBottomBorder]);
            }
            catch { }

            return Borders[cellBottomBorder];
        }

        /// <summary>
        /// Builds twelve borders from GetArroundCells: 0 to 3 are this cell's resolved left, top,
        /// right and bottom edges, and 4 to 11 are the neighbour edges that meet at the four
        /// corners.
        /// </summary>
        public SingleBorder[] GetArroundBorders(TableCellFrame table, Int32 row, Int32 col)
        {
            var bb = GetArroundCells();

            var b = new SingleBorder[12];

            // For each side, the neighbour's facing border is merged with ours; without that
            // neighbour our own border is used unchanged.
            if (bb[7] != null)
            {
                b[0] = ConflictBorder(bb[7].Borders[cellRightBorder], Borders[cellLeftBorder]);
            }
            else
            {
                b[0] = Borders[cellLeftBorder];
            }

            if (bb[1] != null)
            {
                b[1] = ConflictBorder(bb[1].Borders[cellBottomBorder], Borders[cellTopBorder]);
            }
            else
            {
                b[1] = Borders[cellTopBorder];
            }

            if (bb[3] != null)
            {
                b[2] = ConflictBorder(bb[3].Borders[cellLeftBorder], Borders[cellRightBorder]);
            }
            else
            {
                b[2] = Borders[cellRightBorder];
            }

            if (bb[5] != null)
            {
                b[3] = ConflictBorder(bb[5].Borders[cellTopBorder], Borders[cellBottomBorder]);
            }
            else
            {
                b[3] = Borders[cellBottomBorder];
            }

            // Entries 4 to 11 go clockwise around the corners: 4 is the horizontal edge left of
            // the top-left corner and 5 the vertical edge above it. With only one of the two
            // neighbours present, its border is taken as is; with neither, the entry keeps its
            // default value.
            if (bb[7] != null && bb[0] == null) b[4] = bb[7].Borders[cellTopBorder];
            if (bb[7] == null && bb[0] != null) b[4] = bb[0].Borders[cellTopBorder];
            if (bb[7] != null && bb[0] != null) b[4] = ConflictBorder(bb[7].Borders[cellTopBorder], bb[0].Borders[cellBottomBorder]);

            if (bb[1] != null && bb[0] == null) b[5] = bb[1].Borders[cellLeftBorder];
            if (bb[1] == null && bb[0] != null) b[5] = bb[0].Borders[cellRightBorder];
            if (bb[1] != null && bb[0] != null) b[5] = ConflictBorder(bb[1].Borders[cellLeftBorder], bb[0].Borders[cellRightBorder]);

            // 6 is the vertical edge above the top-right corner and 7 the horizontal edge to its
            // right.
            if (bb[1] != null && bb[2] == null) b[6] = bb[1].Borders[cellRightBorder];
            if (bb[1] == null && bb[2] != null) b[6] = bb[2].Borders[cellLeftBorder];
            if (bb[1] != null && bb[2] != null) b[6] = ConflictBorder(bb[1].Borders[cellRightBorder], bb[2].Borders[cellLeftBorder]);

            if (bb[3] != null && bb[2] == null) b[7] = bb[3].Borders[cellTopBorder];
            if (bb[3] == null && bb[2] != null) b[7] = bb[2].Borders[cellBottomBorder];
            if (bb[3] != null && bb[2] != null) b[7] = ConflictBorder(bb[3].Borders[cellTopBorder], bb[2].Borders[cellBottomBorder]);

            // 8 is the horizontal edge right of the bottom-right corner and 9 the vertical edge
            // below it.
            if (bb[3] != null && bb[4] == null) b[8] = bb[3].Borders[cellBottomBorder];
            if (bb[3] == null && bb[4] != null) b[8] = bb[4].Borders[cellTopBorder];
            if (bb[3] != null && bb[4] != null) b[8] = ConflictBorder(bb[3].Borders[cellBottomBorder], bb[4].Borders[cellTopBorder]);

            if (bb[5] != null && bb[4] == null) b[9] = bb[5].Borders[cellRightBorder];
            if (bb[5] == null && bb[4] != null) b[9] = bb[4].Borders[cellLeftBorder];
            if (bb[5] != null && bb[4] != null) b[9] = ConflictBorder(bb[5].Borders[cellRightBorder], bb[4].Borders[cellLeftBorder]);

            // 10 is the vertical edge below the bottom-left corner and 11 the horizontal edge to
            // its left.
            if (bb[5] != null && bb[6] == null) b[10] = bb[5].Borders[cellLeftBorder];
            if (bb[5] == null && bb[6] != null) b[10] = bb[6].Borders[cellRightBorder];
            if (bb[5] != null && bb[6] != null) b[10] = ConflictBorder(bb[5].Borders[cellLeftBorder], bb[6].Borders[cellRightBorder]);

            if (bb[7] != null && bb[6] == null) b[11] = bb[7].Borders[cellBottomBorder];
            if (bb[7] == null && bb[6] != null) b[11] = bb[6].Borders[cellTopBorder];
            if (bb[7] != null && bb[6] != null) b[11] = ConflictBorder(bb[7].Borders[cellBottomBorder], bb[6].Borders[cellTopBorder]);

            return b;
        }

        private void DisableDoubleRenderBorders(List<Boolean[]> a, SingleBorder[] b)
        {
        }

        public override Padding Margins
        {
            get
            {
                return _margins;
            }
        }

        public Int32 CellIndex
        {
            get
            {
                return _cellIndex;
            }
        }

        public TableCellFrame VerticalMergeRootCell
        {
            get
            {
                return _verticalMergeRootCell;
            }
            set
            {
                _verticalMergeRootCell = value;
            }
        }

        public Int32 VerticalMergeNeedSpan
        {
            get
            {
                return _verticalMergeNeedSpan;
            }
            set
            {
                _verticalMergeNeedSpan = value;
            }
        }

        public CellText CellText
        {
            get
            {
                return _cellText;
            }
            set
            {
                _cellText = value;
            }
        }

        public TableCellFormatData CellFormat
        {
            get
            {
                return _formatData;
            }
        }

        /// <summary>
        /// Returns the field itself, so changes made through this array change the borders every
        /// later call resolves.
        /// </summary>
        public SingleBorder[] Borders
        {
            get
            {
                return _borders;
            }
        }

        /// <summary>
        /// The only direct child is CellText; with recursive set, all of its descendants follow it.
        /// </summary>
        public override IEnumerable<FrameBase> Descendants(Boolean recursive)
        {
            yield return CellText;

            if (recursive)
            {
                foreach (var childFrame in CellText.Descendants(true))
                {
                    yield return childFrame;
                }
            }
        }

        /// <summary>
        /// Follows later rows as long as each has a cell holding this frame's CellText instance,
        /// and returns the last such cell (this frame if none).
        /// </summary>
        public TableCellFrame GetBoundsVerticalMerge(out PrivovanSoft.Document.Drawing.Rectangle mergeBounds)
        {
            var row = Parent as TableRowFrame;
            var ownRectangle = row.Bounds;
            // The sum starts from the height of this frame's row, not the cell frame's own height.
            var absoluteHeight = ownRectangle.Height;

            var lastMergedCell = this;
            while (true)
            {
                row = row.Next as TableRowFrame;
                if (row == null)
                    break;

                var newCell = row.ChildFrames.FirstOrDefault(a => (a as TableCellFrame).CellText == CellText) as TableCellFrame;
                if (newCell == null)
                    break;

                lastMergedCell = newCell;
                // Example: row height 20 and merged cells of 15 and 10 in the next two rows give a
                // merged height of 45.
                absoluteHeight += (newCell.Bounds.Height);
            }

            // Only the height grows; left, top and width stay those of this frame.
            mergeBounds = new PrivovanSoft.Document.Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, absoluteHeight);
            return lastMergedCell;
        }

        /// <summary>
        /// Height is the row's top and bottom padding plus the laid-out text height, so padding 2
        /// and 3 around 40 of text gives 45; position and width are kept.
        /// </summary>
        public void CalcHeight()
        {
            var row = (TableRowFrame)Parent;
            var vpadding = row.PaddingTopBottom.Top + row.PaddingTopBottom.Bottom;
            vpadding += CellText.Bounds.Height;

            Bounds = new PrivovanSoft.Document.Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, vpadding);
        }

        public override FormatResult Format(FormatState state)
        {
            // A cloned state carries this cell to the text, so the caller's state keeps its own
            // TableCell.
            var childState = state.Clone();
            childState.TableCell = this;

            var result = CellText.Format(childState);

            // In auto-fit mode the width becomes the widest child frame of the text plus the left
            // and right padding, for example 80 + 5 + 5 = 90; an empty text gives just the
            // padding.
            if (state.AutoFittingMode)
            {
                var maxW = 0D;
                if (CellText.FirstChild != null)
                    maxW = CellText.ChildFrames.Max(a => a.Bounds.Width);

                Bounds = new PrivovanSoft.Document.Drawing.Rectangle(Bounds.Left, Bounds.Top,
                    maxW + (_formatData.Padding.HasValue ?
                        _formatData.Padding.Value.Left + _formatData.Padding.Value.Right : 0), 0);
            }

            // Must follow the auto-fit step, which leaves the height at 0.
            CalcHeight();
            return result;
        }

        private Pen RenderBorder(SingleBorder border)
        {
            if (border.Style == BorderStyle.Nil || border.Style == 0)
            {
                return null;
            }

            return
                new Pen(border.Color)
                {
                    Width = border.RenderedWidth
                };
        }


        private Pen RenderBorder(SingleBorder border, Color defaultColor)
        {
            if (border.Style == BorderStyle.Nil || border.Style == 0)
            {
                return null;
            }

            if (border.Color.IsAuto || border.Color.IsEmpty)
                return
                    new Pen(defaultColor)
                    {
                        Width = border.RenderedWidth
                    };

            return
                new Pen(border.Color)
                {
                    Width = border.RenderedWidth
                };
        }

        public static void RenderBorder(IRenderer renderer, PrivovanSoft.Document.Drawing.Matrix matrix, PrivovanSoft.Document.Drawing.Point[] points, SingleBorder border, Boolean[] conflictOut, Boolean[] conflictIn, Double maxOutWidth, Double maxInWidth)
        {
        }

        /// <summary>
        /// Paints the background, then the clipped text, then the four edges, in coordinates
        /// relative to the cell's top-left corner.
        /// </summary>
        public override void Render(IRenderer renderer, RenderState state, PrivovanSoft.Document.Drawing.Matrix matrix)
        {
            var childRenderState = state.Clone();
            childRenderState.TableCell = this;

            matrix = matrix.Clone();
            // Translation is applied to the result of Clone rather than to the matrix passed in,
            // so every point below is relative to this cell.
            matrix.Translate(Bounds.Left, Bounds.Top);

            // For a vertically merged cell only the frame owning the shared text paints, once,
            // with the root cell's background over the whole merged height.
            if (VerticalMergeRootCell != null)
            {
                if (CellText.Parent == this)
                {
                    var b = VerticalMergeRootCell._formatData.BackgroundColor.Value;
                    if (b.IsEmpty == false)
                    {
                        Double mergeHeight = 0;
                        // Sums the cell heights of this row and the rows below whose cell has the
                        // same root and the same CellText.
                        for (var row = Parent as TableRowFrame; row != null; row = row.Next as TableRowFrame)
                        {
                            var cell = row.ChildFrames.FirstOrDefault(a => (a as TableCellFrame).VerticalMergeRootCell == VerticalMergeRootCell);
                            if (cell == null)
                                break;

                            if (((TableCellFrame)cell).CellText != CellText)
                                break;

                            mergeHeight += cell.Bounds.Height;

                            // The row's height is counted before this check, so the row with a
                            // NextFragment is the last one included.
                            if (row.NextFragment != null || row.Next == null)
                                break;
                        }

                        var bv = new PrivovanSoft.Document.Drawing.Point[] {
                        new PrivovanSoft.Document.Drawing.Point(0, 0),
                        new PrivovanSoft.Document.Drawing.Point(Bounds.Width, 0),
                        new PrivovanSoft.Document.Drawing.Point(Bounds.Width, mergeHeight),
                        new PrivovanSoft.Document.Drawing.Point(0, mergeHeight)
                    };
                        // An auto colour is filled as white.
                        renderer.DrawPolygon(bv, null, new Brush().SetSolid(b.IsAuto ? Color.White : b), matrix);
                    }
                }
            }
            else
            {
                var c = _formatData.BackgroundColor.Value;
                // Parsed as (not empty and not auto) or not assigned.
                if (c.IsEmpty == false && c.IsAuto == false || c.IsAssigned == false)
                {
                    // The fill starts below the full resolved top border and is inset by half of
                    // each resolved vertical border, which is shared with the neighbour.
                    Double left = Borders[0].RenderedWidth;
                    Double right = Borders[2].RenderedWidth;
                    var borderTop = GetTopBorder();
                    Double top = borderTop.RenderedWidth;
                    if (Previous != null)
                    {
                        var border = ConflictBorder((Previous as TableCellFrame).Borders[cellRightBorder], Borders[cellLeftBorder]);
                        left = border.RenderedWidth;
                    }

                    if (Next != null)
                    {
                        var border = ConflictBorder((Next as TableCellFrame).Borders[cellLeftBorder], Borders[cellRightBorder]);
                        right = border.RenderedWidth;
                    }

                    // Example: width 100 with resolved left 1 and right 2 fills x from 0.5 to 99.
                    var b = new PrivovanSoft.Document.Drawing.Point[] {
                    new PrivovanSoft.Document.Drawing.Point(0 + left * 0.5, top),
                    new PrivovanSoft.Document.Drawing.Point(Bounds.Width - right * 0.5, top),
                    new PrivovanSoft.Document.Drawing.Point(Bounds.Width - right * 0.5, Bounds.Height),
                    new PrivovanSoft.Document.Drawing.Point(0 + left * 0.5, Bounds.Height)
                };
                    renderer.DrawPolygon(b, null, new Brush().SetSolid(c.IsAuto ? Color.White : c), matrix);
                }
            }

            // Only the owner of the text renders it, so continuation frames of a merge do not
            // paint it again.
            if (CellText.Parent == this)
            {
                var v = new PrivovanSoft.Document.Drawing.Point[] {
                new PrivovanSoft.Document.Drawing.Point(0, 0),
                new PrivovanSoft.Document.Drawing.Point(Bounds.Width, 0),
                new PrivovanSoft.Document.Drawing.Point(Bounds.Width, Bounds.Height),
                new PrivovanSoft.Document.Drawing.Point(0, Bounds.Height)
                };

                // A merged cell clips to the merged rectangle from GetBoundsVerticalMerge, which
                // starts at this cell's own top-left.
                if (VerticalMergeRootCell != null)
                {
                    PrivovanSoft.Document.Drawing.Rectangle lastRect;
                    GetBoundsVerticalMerge(out lastRect);
                    v = new[]
                    {
                        new PrivovanSoft.Document.Drawing.Point(0, 0),
                        new PrivovanSoft.Document.Drawing.Point(lastRect.Width, 0),
                        new PrivovanSoft.Document.Drawing.Point(lastRect.Width, lastRect.Height),
                        new PrivovanSoft.Document.Drawing.Point(0, lastRect.Height)
                    };
                }

                // PushClip and PopClip are paired around the text rendering, so the clip does not
                // reach the borders drawn after it.
                renderer.PushClip(v, matrix);
                CellText.Render(renderer, childRenderState, matrix);
                renderer.PopClip();
            }


            // The last two arguments are not read by GetArroundBorders.
            var arroundBorders = GetArroundBorders(this, 0, 0);
            // One flag array per corner: 0 top-left, 1 top-right, 2 bottom-right, 3 bottom-left;
            // each edge call gets the arrays of its two end corners.
            var conflicts = new List<Boolean[]>() { new Boolean[4], new Boolean[4], new Boolean[4], new Boolean[4] };
            DisableDoubleRenderBorders(conflicts, arroundBorders);

            //Left
            var maxOutWidth = Math.Max(arroundBorders[1].RenderedWidth, arroundBorders[4].RenderedWidth);
            // For the left edge, the widest horizontal border at its top end (our top edge or
            // entry 4) and at its bottom end (our bottom edge or entry 11) is passed along.
            var maxInWidth = Math.Max(arroundBorders[3].RenderedWidth, arroundBorders[11].RenderedWidth);
            RenderBorder(renderer, matrix,
                new PrivovanSoft.Document.Drawing.Point[] {
                new PrivovanSoft.Document.Drawing.Point(0,0),
                new PrivovanSoft.Document.Drawing.Point(0, Bounds.Height + arroundBorders[3].RenderedWidth*0)}, arroundBorders[0], conflicts[0], conflicts[3], maxOutWidth, maxInWidth);

            //Right
            maxOutWidth = Math.Max(arroundBorders[1].RenderedWidth, arroundBorders[7].RenderedWidth);
            // For the right edge, the ends meet entries 1 and 7 at the top and 3 and 8 at the
            // bottom.
            maxInWidth = Math.Max(arroundBorders[3].RenderedWidth, arroundBorders[8].RenderedWidth);
            RenderBorder(renderer, matrix,
                new PrivovanSoft.Document.Drawing.Point[] {
                new PrivovanSoft.Document.Drawing.Point(Bounds.Width, 0),
                new PrivovanSoft.Document.Drawing.Point(Bounds.Width, Bounds.Height + arroundBorders[3].RenderedWidth*0)}, arroundBorders[2], conflicts[1], conflicts[2], maxOutWidth, maxInWidth);

            //Top
            if (CellText.Parent == this)
            {
                // Only the text's owner draws a top edge, so continuation frames of a vertical
                // merge get no line between rows; the ends meet vertical entries 0 and 5 on the
                // left and 2 and 6 on the right.
                maxOutWidth = Math.Max(arroundBorders[0].RenderedWidth, arroundBorders[5].RenderedWidth);
                maxInWidth = Math.Max(arroundBorders[2].RenderedWidth, arroundBorders[6].RenderedWidth);
                RenderBorder(renderer, matrix,
                    new PrivovanSoft.Document.Drawing.Point[] {
                    new PrivovanSoft.Document.Drawing.Point(-arroundBorders[0].RenderedWidth/2*0, arroundBorders[1].RenderedWidth/2*0),
                    new PrivovanSoft.Document.Drawing.Point(Bounds.Width + arroundBorders[2].RenderedWidth/2*0, arroundBorders[1].RenderedWidth/2*0)}, arroundBorders[1], conflicts[0], conflicts[1], maxOutWidth, maxInWidth);
            }

            //Bottom
            if (VerticalMergeNeedSpan == 1 || NextFragment != null || Parent.NextSibling == null)
            {
                // The bottom edge is drawn when the merge span is 1, the frame continues in a
                // NextFragment, or the row has no next sibling; its ends meet entries 0 and 10 on
                // the left and 2 and 9 on the right.
                maxOutWidth = Math.Max(arroundBorders[0].RenderedWidth, arroundBorders[10].RenderedWidth);
                maxInWidth = Math.Max(arroundBorders[2].RenderedWidth, arroundBorders[9].RenderedWidth);
                RenderBorder(renderer, matrix,
                    new PrivovanSoft.Document.Drawing.Point[] {
                    new PrivovanSoft.Document.Drawing.Point(-arroundBorders[0].RenderedWidth/2*0, Bounds.Height + arroundBorders[3].RenderedWidth/2*0),
                    new PrivovanSoft.Document.Drawing.Point(Bounds.Width + arroundBorders[2].RenderedWidth/2*0, Bounds.Height + arroundBorders[3].RenderedWidth/2*0)}, arroundBorders[3], conflicts[3], conflicts[2], maxOutWidth, maxInWidth);
            }
        }
    }
}
