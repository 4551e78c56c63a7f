/*
 * Lays out and draws one table cell on a page. It formats the cell's text frame, sizes itself from
 * the text height plus row padding, and paints the background, the clipped text and four borders.
 * Where a border edge is shared with a neighbouring cell, ConflictBorder chooses which border
 * wins; the Get*Border methods find that neighbour through sibling frames, or through the rows
 * above and below matched by grid column index. Vertically merged cells share one CellText object,
 * and only the frame that is its Parent paints the text, background and top border.
 * GetBoundsVerticalMerge sums heights down the rows to size that shared area, while CalcHeight,
 * called at the end of Format, sets the Bounds height that rendering uses.
 */
using System.Linq;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

namespace PrivovanSoft.Document.Pagination
{
    internal sealed class TableCellFrame : FramesContainer
    {
        TableCell _cell;
        Padding _margins;
        CellText _cellText;
        TableCellFormatData _cellFormat;
        /// <summary>
        /// Indexed by the CellBorders values cast to int; filled once in the constructor from the
        /// cell's inherited formatting.
        /// </summary>
        SingleBorder[] _borders;
        /// <summary>
        /// Grid column where the cell starts, counting GridBefore and the column spans of earlier
        /// cells; the top and bottom border lookups match cells across rows by this value.
        /// </summary>
        int _cellIndex;

        public override Element ParentElement
        {
            get { return _cell; }
        }

        public override bool HasFollowFragment
        {
            get
            {
                // A frame whose VerticalMergeNeedSpan is above 1 reports no follow fragment;
                // otherwise the text frame decides whether content continues.
                if (VerticalMergeNeedSpan > 1)
                    return false;
                return CellText.HasFollowFragment;
            }
        }

        /// <summary>
        /// An absent, None or Nil border loses to the other one. Otherwise the larger Width × 8 ×
        /// style number wins, then the larger style number, then the darker colour, then the lower
        /// red, then the lower blue; a full tie returns b1. Example: same style, widths 1 and 0.5
        /// give w1 &gt; w2, so b1 is returned.
        /// </summary>
        SingleBorder ConflictBorder(SingleBorder b1, SingleBorder b2)
        {
            if (b1 == SingleBorder.None || b1.Style == PrivovanSoft.Document.BorderStyle.None || b1.Style == PrivovanSoft.Document.BorderStyle.Nil)
                return b2;
            if (b2 == SingleBorder.None || b2.Style == PrivovanSoft.Document.BorderStyle.None || b2.Style == PrivovanSoft.Document.BorderStyle.Nil)
                return b1;

            double w1 = b1.Width * 8 * (int)b1.Style;
            double w2 = b2.Width * 8 * (int)b2.Style;

            if (w1 > w2)
                return b1;

            if (w1 < w2)
                return b2;

            if ((int)b1.Style > (int)b2.Style)
                return b1;
            if ((int)b1.Style < (int)b2.Style)
                return b2;

            // Green counts twice and the smaller score wins, so with equal weight and style,
            // colour (0,0,0) scoring 0 beats (255,0,0) scoring 255.
            int wc1 = b1.Color.R + b1.Color.B + 2 * b1.Color.G;
            int wc2 = b2.Color.R + b2.Color.B + 2 * b2.Color.G;

            if (wc1 < wc2)
                return b1;
            if (wc1 > wc2)
                return b2;
            if (b1.Color.R < b2.Color.R)
                return b1;
            if (b1.Color.R > b2.Color.R)
                return b2;
            if (b1.Color.B < b2.Color.B)
                return b1;
            if (b1.Color.B > b2.Color.B)
                return b2;
            return b1;
        }

        public SingleBorder GetLeftBorder()
        {
            try
            {
                // Resolves the previous sibling's right border against this left border. Any
                // exception is swallowed and the cell's own left border is used, for example when
                // Previous is not a TableCellFrame and the cast yields null.
                if (Previous != null)
                    return ConflictBorder((Previous as TableCellFrame).Borders[(int)CellBorders.Right], Borders[(int)CellBorders.Left]);
            }
            catch
            {
                ;
            }

            return Borders[(int)CellBorders.Left];
        }

        public SingleBorder GetTopBorder()
        {
            try
            {
                TableCellFrame topCell = null;
                if (Parent.Previous != null)
                    topCell = (Parent.Previous as TableRowFrame).ChildFrames.LastOrDefault(f => (f as TableCellFrame).CellIndex <= CellIndex) as TableCellFrame;

                if (topCell != null)
                    return ConflictBorder(topCell.Borders[(int)CellBorders.Bottom], Borders[(int)CellBorders.Top]);
            }
            catch
            {
                ;
            }
            return Borders[(int)CellBorders.Top];
        }


        public SingleBorder GetRightBorder()
        {
            try
            {
                // Same pattern as the left edge, resolving the next sibling's left border against
                // this right border.
                if (Next != null)
                    return ConflictBorder((Next as TableCellFrame).Borders[(int)CellBorders.Left], Borders[(int)CellBorders.Right]);
            }
            catch
            {
                ;
            }
            return Borders[(int)CellBorders.Right];
        }


        public SingleBorder GetBottomBorder()
        {
            try
            {
                TableCellFrame lowerCell = null;
                if (Parent.Next != null)
                {
                    // Unlike the top lookup, only a cell starting at exactly the same grid column
                    // counts; with no match, the own bottom border is returned.
                    lowerCell = (Parent.Next as TableRowFrame).ChildFrames
                          .FirstOrDefault(f =>
                          {
                              return (f as TableCellFrame).CellIndex == CellIndex;
                          }) as TableCellFrame;
                }

                if (lowerCell != null)
                    return ConflictBorder(lowerCell.Borders[(int)CellBorders.Top], Borders[(int)CellBorders.Bottom]);
            }
            catch
            {
                ;
            }
            return Borders[(int)CellBorders.Bottom];
        }


        public override Padding Margins
        {
            get { return _margins; }
        }

        public int CellIndex
        {
            get { return _cellIndex; }
        }

        public TableCellFrame VerticalMergeRootCell
        {
            get;
            set;
        }

        public int VerticalMergeNeedSpan
        {
            get;
            set;
        }

        public CellText CellText
        {
            get { return _cellText; }
            set { _cellText = value; }
        }

        public TableCellFormatData CellFormat
        {
            get { return _cellFormat; }
        }

        public SingleBorder[] Borders
        {
            get { return _borders; }
        }


        public override System.Collections.Generic.IEnumerable<FrameBase> Descendants(bool includeSelf)
        {
            if (includeSelf)
                yield return this;

            // The text frames are listed only under an unmerged cell or the merge root, so a
            // CellText shared by vertically merged cells is enumerated once.
            if (_cellText != null && (VerticalMergeRootCell == null || VerticalMergeRootCell == this))
            {
                yield return _cellText;
                foreach (FrameBase fb in _cellText.Descendants(false))
                    yield return fb;
            }
        }


        /// <summary>
        /// Follows the rows below while each one holds a cell sharing this CellText, and returns
        /// the last such cell plus a rectangle at this cell's left, top and width. The height
        /// starts from this row's height and adds each found cell's height; for example, row 20
        /// plus merged cells of 15 and 10 gives 45.
        /// </summary>
        public TableCellFrame GetBoundsVerticalMerge(out PrivovanSoft.Document.Drawing.Rectangle merge)
        {
            TableCellFrame nextCell = this;
            TableRowFrame row = Parent as TableRowFrame;
            double height = row.Bounds.Height;
            while ((row = row.Next as TableRowFrame) != null)
            {
                TableCellFrame next = row.ChildFrames.FirstOrDefault(f => (f as TableCellFrame).CellText == CellText) as TableCellFrame;
                if (next == null)
                    break;
                nextCell = next;
                height += next.Bounds.Height;
            }

            merge = new PrivovanSoft.Document.Drawing.Rectangle(Bounds.Left, Bounds.Top, Bounds.Width, height);
            return nextCell;
        }
        public void CalcHeight()
        {
            // The cast throws unless Parent is a TableRowFrame. Example: row padding 2 and 3 with
            // text height 30 gives 35, while left, top and width are kept.
            TableRowFrame row = (TableRowFrame)Parent;

            double height = row.PaddingTopBottom.Top + row.PaddingTopBottom.Bottom;
            height += CellText.Bounds.Height;

            Bounds = new PrivovanSoft.Document.Drawing.Rectangle(
                Bounds.Left, Bounds.Top,
                Bounds.Width, height);
        }

        public override FormatResult Format(FormatState state)
        {
            FormatState cellState = state.Clone();

            // The cell is set on the clone rather than on the state passed in.
            cellState.TableCell = this;

            FormatResult result = CellText.Format(cellState);

            // In auto-fit mode the width becomes the widest child frame of the text plus the left
            // and right cell padding, if any; for example, widest 100 with padding 5 and 5 gives
            // 110. The height of 0 is replaced by CalcHeight right after.
            if (state.AutoFittingMode)
            {
                double width = 0;
                if (CellText.FirstChild != null)
                {
                    width = CellText.ChildFrames.Max(par => par.Bounds.Width);
                }

                Bounds = new Drawing.Rectangle(
                    Bounds.Left, Bounds.Top,
                    width + (_cellFormat.Padding.HasValue ?
                    _cellFormat.Padding.Value.Left + _cellFormat.Padding.Value.Right : 0),
                    0
                    );

            }
            CalcHeight();
            return result;
        }

        /// <summary>
        /// Returns null for None and Nil borders; otherwise returns a pen in the border colour at
        /// its rendered width.
        /// </summary>
        PrivovanSoft.Document.Drawing.Pen GetPen(SingleBorder border)
        {
            if (border.Style == BorderStyle.Nil || border.Style == BorderStyle.None)
                return null;
            return new PrivovanSoft.Document.Drawing.Pen(border.Color) { Width = border.RenderedWidth };
        }

        /// <summary>
        /// Like the overload above, but an auto or empty border colour is replaced by emptyColor.
        /// </summary>
        PrivovanSoft.Document.Drawing.Pen GetPen(SingleBorder border, PrivovanSoft.Document.Drawing.Color emptyColor)
        {
            if (border.Style == BorderStyle.Nil || border.Style == BorderStyle.None)
                return null;

            PrivovanSoft.Document.Drawing.Pen pen = null;
            if (border.Color.IsAuto || border.Color.IsEmpty)
                pen = new PrivovanSoft.Document.Drawing.Pen(emptyColor);
            else
                pen = new PrivovanSoft.Document.Drawing.Pen(border.Color);
            pen.Width = border.RenderedWidth;
            return pen;


        }

        public static void RenderBorder(
            IRenderer renderer,
            PrivovanSoft.Document.Drawing.Matrix tm,
            PrivovanSoft.Document.Drawing.Point[] pts,
            SingleBorder sb)
        {
            // None, Nil and zero rendered width draw nothing. An auto or empty colour draws black,
            // and the dotted and dashed style families map to dash patterns while all others are
            // solid.
            if (sb.Style == BorderStyle.Nil || sb.Style == BorderStyle.None || sb.RenderedWidth == 0)
                return;

            PrivovanSoft.Document.Drawing.Pen pen = null;
            if (sb.Color.IsAuto || sb.Color.IsEmpty)
                pen = new PrivovanSoft.Document.Drawing.Pen(PrivovanSoft.Document.Drawing.Color.Black);
            else
                pen = new PrivovanSoft.Document.Drawing.Pen(sb.Color);
            pen.Width = sb.RenderedWidth;
            switch (sb.Style)
            {
                case BorderStyle.Dotted:
                    pen.DashStyle = PrivovanSoft.Document.Drawing.LineDashStyle.Dot;
                    break;
                case BorderStyle.Dashed:
                case BorderStyle.DashSmallGap:
                    pen.DashStyle = PrivovanSoft.Document.Drawing.LineDashStyle.Dash;
                    break;
                case BorderStyle.DotDash:
                case BorderStyle.DashDotStroked:
                    pen.DashStyle = PrivovanSoft.Document.Drawing.LineDashStyle.DashDot;
                    break;
                case BorderStyle.DotDotDash:
                    pen.DashStyle = PrivovanSoft.Document.Drawing.LineDashStyle.DashDotDot;
                    break;
                default:
                    pen.DashStyle = PrivovanSoft.Document.Drawing.LineDashStyle.Solid;
                    break;
            }
            renderer.DrawPolygon(pts, pen, null, tm);
        }

        public override void Render(IRenderer renderer, RenderState state, PrivovanSoft.Document.Drawing.Matrix tm)
        {
            // The matrix is cloned before translating, so the caller's matrix keeps its origin;
            // everything below is drawn in cell-local coordinates with (0,0) at the cell's
            // top-left.
            tm = tm.Clone();
            tm.Translate(Bounds.Left, Bounds.Top);

            // Draw background.
            if (VerticalMergeRootCell != null)
            {
                // In a vertical merge only the frame that owns the shared CellText paints the
                // background, once, over the merged height.
                if (CellText.Parent == this)
                {
                    PrivovanSoft.Document.Drawing.Color bkColor = VerticalMergeRootCell._cellFormat.BackgroundColor.Value;

                    double height = 0;
                    if (!bkColor.IsEmpty)
                    {
                        // Walks the rows downward, summing the heights of cells with the same
                        // merge root and text. It stops at a missing cell, a different text, a row
                        // that continues in a later fragment, or the last row.
                        for (TableRowFrame row = Parent as TableRowFrame; row != null; row = row.Next as TableRowFrame)
                        {
                            FrameBase sibling = row.ChildFrames.FirstOrDefault(f => (f as TableCellFrame).VerticalMergeRootCell == VerticalMergeRootCell);
                            if (sibling == null || (sibling as TableCellFrame).CellText != this.CellText)
                                break;
                            height += sibling.Bounds.Height;
                            if (row.NextFragment != null || row.Next == null)
                                break;
                        }

                        PrivovanSoft.Document.Drawing.Point[] pts = new PrivovanSoft.Document.Drawing.Point[4];

                        pts[0] = new PrivovanSoft.Document.Drawing.Point(0, 0);
                        pts[1] = new PrivovanSoft.Document.Drawing.Point(Bounds.Width, 0);
                        pts[2] = new PrivovanSoft.Document.Drawing.Point(Bounds.Width, height);
                        pts[3] = new PrivovanSoft.Document.Drawing.Point(0, height);
                        // An auto background is painted white.
                        PrivovanSoft.Document.Drawing.Color c = bkColor.IsAuto ? PrivovanSoft.Document.Drawing.Color.White : bkColor;
                        renderer.DrawPolygon(pts, null, new PrivovanSoft.Document.Drawing.Brush().SetSolid(c), tm);

                    }
                }
            }
            else
            {
                PrivovanSoft.Document.Drawing.Color bkColor = _cellFormat.BackgroundColor.Value;

                // For unmerged cells, empty, auto and white backgrounds paint nothing.
                if (!bkColor.IsEmpty && bkColor != PrivovanSoft.Document.Drawing.Color.White && !bkColor.IsAuto)
                {
                    PrivovanSoft.Document.Drawing.Point[] pts = new PrivovanSoft.Document.Drawing.Point[4];

                    pts[0] = new PrivovanSoft.Document.Drawing.Point(0, 0);
                    pts[1] = new PrivovanSoft.Document.Drawing.Point(Bounds.Width, 0);
                    pts[2] = new PrivovanSoft.Document.Drawing.Point(Bounds.Width, Bounds.Height);
                    pts[3] = new PrivovanSoft.Document.Drawing.Point(0, Bounds.Height);
                    PrivovanSoft.Document.Drawing.Color c = bkColor.IsAuto ? PrivovanSoft.Document.Drawing.Color.White : bkColor;
                    renderer.DrawPolygon(pts, null,
                        new PrivovanSoft.Document.Drawing.Brush().SetSolid(c), tm);
                }
            }

            // Draw main text.
            if (CellText.Parent == this)
            {
                PrivovanSoft.Document.Drawing.Point[] pts1 = new PrivovanSoft.Document.Drawing.Point[4];
                pts1[0] = new PrivovanSoft.Document.Drawing.Point(0, 0);
                pts1[1] = new PrivovanSoft.Document.Drawing.Point(Bounds.Width, 0);
                pts1[2] = new PrivovanSoft.Document.Drawing.Point(Bounds.Width, Bounds.Height);
                pts1[3] = new PrivovanSoft.Document.Drawing.Point(0, Bounds.Height);

                PrivovanSoft.Document.Drawing.Point[] pts = pts1;
                // Merged text is clipped to the whole merged area from GetBoundsVerticalMerge
                // instead of to this row alone.
                if (VerticalMergeRootCell != null)
                {
                    PrivovanSoft.Document.Drawing.Rectangle mergeRectangle;
                    GetBoundsVerticalMerge(out mergeRectangle);
                    pts = new PrivovanSoft.Document.Drawing.Point[] 
                    {
                        new PrivovanSoft.Document.Drawing.Point(0, 0), 
                        new PrivovanSoft.Document.Drawing.Point(mergeRectangle.Width, 0),
                        new PrivovanSoft.Document.Drawing.Point(mergeRectangle.Width, mergeRectangle.Height), 
                        new PrivovanSoft.Document.Drawing.Point(0, mergeRectangle.Height) 
                    };
                }
                // The push and pop pair limits the clip to the text rendering, so the borders
                // below are not clipped.
                renderer.PushClip(pts, tm);
                CellText.Render(renderer, state, tm);
                renderer.PopClip();
            }

            // Draw borders.
            SingleBorder sb = GetLeftBorder();
            RenderBorder(renderer, tm, new PrivovanSoft.Document.Drawing.Point[] 
            { 
                new PrivovanSoft.Document.Drawing.Point(0, 0), 
                new PrivovanSoft.Document.Drawing.Point(0, Bounds.Height) 
            }, sb);

            // Only the frame owning the text draws a top border, so continuation cells of a merge
            // draw no line across the merged area. The half-width offset keeps the stroke inside
            // the cell.
            if (CellText.Parent == this)
            {
                sb = GetTopBorder();
                RenderBorder(renderer, tm, new PrivovanSoft.Document.Drawing.Point[] 
                { 
                    new PrivovanSoft.Document.Drawing.Point(0, sb.Width / 2), 
                    new PrivovanSoft.Document.Drawing.Point(Bounds.Width, sb.Width / 2) 
                }, sb);
            }

            sb = GetRightBorder();
            RenderBorder(renderer, tm, new PrivovanSoft.Document.Drawing.Point[] 
            { 
                new PrivovanSoft.Document.Drawing.Point(Bounds.Width, 0), 
                new PrivovanSoft.Document.Drawing.Point(Bounds.Width, Bounds.Height) 
            }, sb);

            // The bottom edge is drawn when VerticalMergeNeedSpan is 1, when the cell continues in
            // another fragment, or in the last row, half a width below the bounds. Otherwise the
            // edge is left to the row below, whose GetTopBorder resolves it against this bottom
            // border.
            if (VerticalMergeNeedSpan == 1 || NextFragment != null || Parent.NextSibling == null)
            {
                sb = GetBottomBorder();

                RenderBorder(renderer, tm, new PrivovanSoft.Document.Drawing.Point[] 
                { 
                    new PrivovanSoft.Document.Drawing.Point(0, Bounds.Height + sb.Width / 2), 
                    new PrivovanSoft.Document.Drawing.Point(Bounds.Width, Bounds.Height + sb.Width / 2) 
                }, sb);
            }

        }


        public TableCellFrame(FramesContainer parent, TableCell cell)
            : base(parent)
        {
            _cell = cell;
            // Format data and borders are resolved through inheritance once here and kept for the
            // frame's lifetime.
            _cellFormat = cell.CellFormat.GetInheritedData(true);
            _borders = cell.CellFormat.GetInheritedBorders(true);
            _cellText = new CellText(this);
            // ParentElement returns _cell, so _cell must be assigned before this line.
            TableRow row = (ParentElement as TableCell).Parent;
            _cellIndex = row.RowFormat.GridBefore;
            // Example: GridBefore 1 with earlier cells spanning 2 and 1 gives index 4.
            _cellIndex += row.Cells.TakeWhile(c => c != cell).Sum(s => s.ColumnSpan);
        }
    }
}
