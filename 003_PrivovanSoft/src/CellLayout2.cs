/*
 * Lays out and draws one table cell whose content lives in a nested rows object. The constructor
 * caches the cell's format and its four side borders and works out its grid column. GetPlacement
 * places the nested content, repeating while it returns Repeat, and sizes the cell from it. Render
 * then paints the background, draws the content inside a clip and draws the four edges. Each
 * shared edge goes through ResolveConflict against neighbours that GetAdjacentCells finds in the
 * rows reached through Group(). Vertically merged cells share one nested rows object, and only the
 * cell that object reports as its group draws the content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;

internal sealed class CellLayout2 : ElementGroup
{
    /// <summary>
    /// The source table cell. The constructor assigns it first because GetPadding returns it, and
    /// GetPadding is how the constructor reaches the row.
    /// </summary>
    private TableCell cell;

    private Padding padding;

    /// <summary>
    /// Grid column where this cell starts, including GridBefore. Cells in adjacent rows are matched
    /// by this value.
    /// </summary>
    private int columnIndex;

    /// <summary>
    /// Set from outside through SetMergedCell. When it is not null, Render treats this cell as part
    /// of a vertical merge and takes the background from the merged cell's format.
    /// </summary>
    private CellLayout2 mergedCell;

    /// <summary>
    /// A value above 1 makes CanSplit return false.
    /// </summary>
    private int rowSpan;

    /// <summary>
    /// Holds the cell content. Cells of one vertical merge are recognised by sharing this same
    /// object.
    /// </summary>
    private RotatedTableCell nestedRows;

    private CellFormat format;

    /// <summary>
    /// Four side borders indexed left 0, top 1, right 2, bottom 3, the order in which Render draws
    /// them.
    /// </summary>
    private SingleBorder[] borders;

    /// <summary>
    /// Format and borders are fetched through caches keyed on context.TableStyles and
    /// context.BorderMap.
    /// </summary>
    public CellLayout2(ElementGroup parent, TableCell tableCell, PaginationContext context) : base(parent)
    {
        cell = tableCell;
        format = FormatExtensions.GetCachedFormat<CellFormat>(cell.CellFormat, context.TableStyles);
        borders = FormatExtensions.GetCachedBorders(cell.CellFormat.Borders, context.BorderMap);
        nestedRows = new RotatedTableCell(this);
        // Goes through GetPadding, which returns cell, so the row is the parent of the table cell
        // just stored.
        TableRow tableRow = (((LayoutNode)this).GetPadding() as TableCell).Parent;

        columnIndex = tableRow.RowFormat.GridBefore;
        // Adds the column spans of the cells before this one in the row, compared by reference.
        // Example: GridBefore 1 and preceding spans 2 and 1 give column 4.
        columnIndex += tableRow.Cells.TakeWhile((TableCell c) => !object.ReferenceEquals(c, tableCell)).Sum((TableCell c) => c.ColumnSpan);
    }

    public override Element GetPadding()
    {
        return cell;
    }

    public new bool Bounds()
    {
        return GetNestedRows().Bounds();
    }

    /// <summary>
    /// A row-spanning cell never splits; otherwise the nested content decides.
    /// </summary>
    public override bool CanSplit()
    {
        if (GetRowSpan() > 1)
        {
            return false;
        }

        return ((LayoutNode)GetNestedRows()).CanSplit();
    }

    /// <summary>
    /// Chooses which of two borders wins on a shared edge. A missing border, or one with style None
    /// or Nil, loses to the other. Otherwise the larger Width × 8 × numeric style wins: width 0.5
    /// with style value 1 scores 4 and loses to width 0.25 with style value 3, which scores 6. Ties
    /// go to the higher style value, then to the colour tests below, and a full tie keeps first.
    /// </summary>
    internal static SingleBorder ResolveConflict(SingleBorder first, SingleBorder second)
    {
        if (first == SingleBorder.None || first.Style == BorderStyle.None || first.Style == BorderStyle.Nil)
        {
            return second;
        }

        if (second == SingleBorder.None || second.Style == BorderStyle.None || second.Style == BorderStyle.Nil)
        {
            return first;
        }

        double num = (first.Width * 8.0) * (int)first.Style;
        double num2 = (second.Width * 8.0) * (int)second.Style;
        if (num > num2)
        {
            return first;
        }

        if (num < num2)
        {
            return second;
        }

        if ((int)first.Style > (int)second.Style)
        {
            return first;
        }

        if ((int)first.Style < (int)second.Style)
        {
            return second;
        }

        // Weighted sum R + B + 2G, where the smaller sum wins, so black (0) beats white (1020).
        PrivovanSoft.Document.Color color = first.Color;
        int num3 = color.R + color.B;
        byte g = first.Color.G;
        int num4 = num3 + 2 * (int)g;
        PrivovanSoft.Document.Color color2 = second.Color;
        int num5 = color2.R + color2.B;
        byte g2 = second.Color.G;
        int num6 = num5 + 2 * (int)g2;
        if (num4 < num6)
        {
            return first;
        }

        if (num4 > num6)
        {
            return second;
        }

        // Still tied: the larger red component wins, then the smaller blue component.
        color = first.Color;
        byte r = color.R;
        color2 = second.Color;
        if (r > color2.R)
        {
            return first;
        }

        color = first.Color;
        byte r2 = color.R;
        color2 = second.Color;
        if (r2 < color2.R)
        {
            return second;
        }

        color = first.Color;
        byte b = color.B;
        color2 = second.Color;
        if (b < color2.B)
        {
            return first;
        }

        color = first.Color;
        byte b2 = color.B;
        color2 = second.Color;
        if (b2 > color2.B)
        {
            return second;
        }

        return first;
    }

    /// <summary>
    /// One slot per side, in the same left, top, right, bottom order as GetBorders.
    /// </summary>
    public SingleBorder[] CreateEmptyBorders()
    {
        return new SingleBorder[4];
    }

    /// <summary>
    /// Returns the eight neighbours clockwise from the top-left: 0 above-left, 1 above, 2
    /// above-right, 3 right, 4 below-right, 5 below, 6 below-left, 7 left. A slot stays null where
    /// no such row or cell exists.
    /// </summary>
    public CellLayout2[] GetAdjacentCells()
    {
        CellLayout2[] array = new CellLayout2[8];

        if (Group().Previous() != null)
        {
            // The cell above is the last cell of the previous row that starts at or before this
            // column, so a wider cell covering this column counts. With cells at columns 0 and 2,
            // a cell at column 3 gets the one at 2.
            array[1] = (Group().Previous() as ContainerNode2).Descendants().LastOrDefault((LayoutNode n) => (n as CellLayout2).GetColumnIndex() <= GetColumnIndex()) as CellLayout2;

            if (array[1] != null)
            {
                // Diagonal neighbours are the siblings of the cell above or below; they are not
                // searched by column.
                array[0] = array[1].Previous() as CellLayout2;
                array[2] = ((LayoutNode)array[1]).Next() as CellLayout2;
            }
        }

        array[7] = Previous() as CellLayout2;
        array[3] = base.Next() as CellLayout2;

        if (Group().Next() != null)
        {
            // The cell below needs an exact column match, unlike the search above.
            array[5] = (Group().Next() as ContainerNode2).Descendants().FirstOrDefault((LayoutNode n) => (n as CellLayout2).GetColumnIndex() == GetColumnIndex()) as CellLayout2;

            if (array[5] != null)
            {
                array[6] = array[5].Previous() as CellLayout2;
                array[4] = ((LayoutNode)array[5]).Next() as CellLayout2;
            }
        }

        return array;
    }

    /// <summary>
    /// Despite the name, resolves the left edge: the previous sibling's right border against this
    /// cell's left border. Any exception falls back to this cell's own left border.
    /// </summary>
    public SingleBorder GetTopBorder()
    {
        try
        {
            if (Previous() != null)
            {
                return ResolveConflict((Previous() as CellLayout2).GetBorders()[2], GetBorders()[0]);
            }
        }
        catch { }

        return GetBorders()[0];
    }

    /// <summary>
    /// Resolves the top edge against the bottom border of the cell above, found as in
    /// GetAdjacentCells. Falls back to this cell's own top border when there is no such cell or an
    /// exception occurs.
    /// </summary>
    public new SingleBorder PreviousInGroup()
    {
        try
        {
            CellLayout2 above = null;

            if (Group().Previous() != null)
            {
                above = (Group().Previous() as ContainerNode2).Descendants().LastOrDefault((LayoutNode n) => (n as CellLayout2).GetColumnIndex() <= GetColumnIndex()) as CellLayout2;
            }

            if (above != null)
            {
                return ResolveConflict(above.GetBorders()[3], GetBorders()[1]);
            }
        }
        catch { }

        return GetBorders()[1];
    }

    /// <summary>
    /// Resolves the right edge against the next sibling's left border, with the same fallback to
    /// this cell's own right border.
    /// </summary>
    public new SingleBorder UnlinkPrevious()
    {
        try
        {
            if (base.Next() != null)
            {
                return ResolveConflict((base.Next() as CellLayout2).GetBorders()[0], GetBorders()[2]);
            }
        }
        catch { }

        return GetBorders()[2];
    }

    /// <summary>
    /// Resolves the bottom edge against the top border of the same-column cell in the next row,
    /// falling back to this cell's own bottom border.
    /// </summary>
    public new SingleBorder Next()
    {
        try
        {
            CellLayout2 below = null;

            if (Group().Next() != null)
            {
                below = (Group().Next() as ContainerNode2).Descendants().FirstOrDefault((LayoutNode n) => (n as CellLayout2).GetColumnIndex() == GetColumnIndex()) as CellLayout2;
            }

            if (below != null)
            {
                return ResolveConflict(below.GetBorders()[1], GetBorders()[3]);
            }
        }
        catch { }

        return GetBorders()[3];
    }

    /// <summary>
    /// Builds twelve resolved edges. Slots 0–3 are this cell's left, top, right and bottom, each
    /// resolved against the neighbour sharing it. Slots 4–11 are the outside edges meeting the
    /// corners, clockwise: 4 left of top-left, 5 above top-left, 6 above top-right, 7 right of
    /// top-right, 8 right of bottom-right, 9 below bottom-right, 10 below bottom-left, 11 left of
    /// bottom-left.
    /// </summary>
    public SingleBorder[] ComputeAllBorders(CellLayout2 target, int row, int column)
    {
        CellLayout2[] array = GetAdjacentCells();
        SingleBorder[] array2 = new SingleBorder[12];

        if (array[7] != null)
        {
            array2[0] = ResolveConflict(array[7].GetBorders()[2], GetBorders()[0]);
        }
        else
        {
            array2[0] = GetBorders()[0];
        }

        if (array[1] != null)
        {
            array2[1] = ResolveConflict(array[1].GetBorders()[3], GetBorders()[1]);
        }
        else
        {
            array2[1] = GetBorders()[1];
        }

        if (array[3] != null)
        {
            array2[2] = ResolveConflict(array[3].GetBorders()[0], GetBorders()[2]);
        }
        else
        {
            array2[2] = GetBorders()[2];
        }

        if (array[5] != null)
        {
            array2[3] = ResolveConflict(array[5].GetBorders()[1], GetBorders()[3]);
        }
        else
        {
            array2[3] = GetBorders()[3];
        }

        // A corner edge takes the lone neighbour's border when only one of its two cells exists,
        // resolves both when both exist, and keeps the array default when neither does. For
        // example, slot 4 is the left neighbour's top against the above-left cell's bottom.
        if (array[7] != null && array[0] == null)
        {
            array2[4] = array[7].GetBorders()[1];
        }

        if (array[7] == null && array[0] != null)
        {
            array2[4] = array[0].GetBorders()[1];
        }

        if (array[7] != null && array[0] != null)
        {
            array2[4] = ResolveConflict(array[7].GetBorders()[1], array[0].GetBorders()[3]);
        }

        if (array[1] != null && array[0] == null)
        {
            array2[5] = array[1].GetBorders()[0];
        }

        if (array[1] == null && array[0] != null)
        {
            array2[5] = array[0].GetBorders()[2];
        }

        if (array[1] != null && array[0] != null)
        {
            array2[5] = ResolveConflict(array[1].GetBorders()[0], array[0].GetBorders()[2]);
        }

        if (array[1] != null && array[2] == null)
        {
            array2[6] = array[1].GetBorders()[2];
        }

        if (array[1] == null && array[2] != null)
        {
            array2[6] = array[2].GetBorders()[0];
        }

        if (array[1] != null && array[2] != null)
        {
            array2[6] = ResolveConflict(array[1].GetBorders()[2], array[2].GetBorders()[0]);
        }

        if (array[3] != null && array[2] == null)
        {
            array2[7] = array[3].GetBorders()[1];
        }

        if (array[3] == null && array[2] != null)
        {
            array2[7] = array[2].GetBorders()[3];
        }

        if (array[3] != null && array[2] != null)
        {
            array2[7] = ResolveConflict(array[3].GetBorders()[1], array[2].GetBorders()[3]);
        }

        if (array[3] != null && array[4] == null)
        {
            array2[8] = array[3].GetBorders()[3];
        }

        if (array[3] == null && array[4] != null)
        {
            array2[8] = array[4].GetBorders()[1];
        }

        if (array[3] != null && array[4] != null)
        {
            array2[8] = ResolveConflict(array[3].GetBorders()[3], array[4].GetBorders()[1]);
        }

        if (array[5] != null && array[4] == null)
        {
            array2[9] = array[5].GetBorders()[2];
        }

        if (array[5] == null && array[4] != null)
        {
            array2[9] = array[4].GetBorders()[0];
        }

        if (array[5] != null && array[4] != null)
        {
            array2[9] = ResolveConflict(array[5].GetBorders()[2], array[4].GetBorders()[0]);
        }

        if (array[5] != null && array[6] == null)
        {
            array2[10] = array[5].GetBorders()[0];
        }

        if (array[5] == null && array[6] != null)
        {
            array2[10] = array[6].GetBorders()[2];
        }

        if (array[5] != null && array[6] != null)
        {
            array2[10] = ResolveConflict(array[5].GetBorders()[0], array[6].GetBorders()[2]);
        }

        if (array[7] != null && array[6] == null)
        {
            array2[11] = array[7].GetBorders()[3];
        }

        if (array[7] == null && array[6] != null)
        {
            array2[11] = array[6].GetBorders()[1];
        }

        if (array[7] != null && array[6] != null)
        {
            array2[11] = ResolveConflict(array[7].GetBorders()[3], array[6].GetBorders()[1]);
        }

        return array2;
    }

    private void ComputeBorderJoins(List<bool[]> joins, SingleBorder[] resolvedBorders)
    {
    }

    public override Padding GetDefaultPadding()
    {
        return padding;
    }

    public int GetColumnIndex()
    {
        return columnIndex;
    }

    public CellLayout2 GetMergedCell()
    {
        return mergedCell;
    }

    public void SetMergedCell(CellLayout2 value)
    {
        mergedCell = value;
    }

    public int GetRowSpan()
    {
        return rowSpan;
    }

    public void SetRowSpan(int value)
    {
        rowSpan = value;
    }

    public RotatedTableCell GetNestedRows()
    {
        return nestedRows;
    }

    public void SetNestedRows(RotatedTableCell value)
    {
        nestedRows = value;
    }

    public CellFormat GetFormatting()
    {
        return format;
    }

    public SingleBorder[] GetBorders()
    {
        return borders;
    }

    /// <summary>
    /// Walks the following rows while each one has a cell sharing these nested rows. Returns the
    /// last such cell and outputs a rectangle at this cell's left, top and width with the summed
    /// height. The sum starts from this row's height and adds each later cell's height: 20 plus 15
    /// and 10 gives 45.
    /// </summary>
    public CellLayout2 GetVerticalSpan(out Rectangle span)
    {
        ContainerNode2 row = Group() as ContainerNode2;
        Rectangle rectangle = ((LayoutNode)row).Bounds();
        double value = rectangle.Height;
        CellLayout2 last = this;

        while (true)
        {
            row = row.Next() as ContainerNode2;
            if (row == null)
            {
                break;
            }

            // Membership is by reference to the same nested rows object, which is how merged cells
            // are linked.
            CellLayout2 next = row.Descendants().FirstOrDefault((LayoutNode n) => (n as CellLayout2).GetNestedRows() == GetNestedRows()) as CellLayout2;
            if (next == null)
            {
                break;
            }

            last = next;
            double num = value;
            rectangle = ((LayoutNode)next).Bounds();
            value = num + rectangle.Height;
        }

        rectangle = ((LayoutNode)this).Bounds();
        double left = rectangle.Left;
        rectangle = ((LayoutNode)this).Bounds();
        double top = rectangle.Top;
        rectangle = ((LayoutNode)this).Bounds();
        span = new Rectangle(left, top, rectangle.Width, value);

        return last;
    }

    /// <summary>
    /// Sets the height to the row's top and bottom margins plus the nested content height, keeping
    /// left, top and width. Margins 2 and 3 with content 40 give 45.
    /// </summary>
    public void UpdateHeightFromContent()
    {
        ContainerNode2 row = (ContainerNode2)Group();
        double num = row.GetMargins().Top + row.GetMargins().Bottom;
        num += ((LayoutNode)GetNestedRows()).Bounds().Height;
        ((LayoutNode)this).Bounds(new Rectangle(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top, ((LayoutNode)this).Bounds().Width, num));
    }

    /// <summary>
    /// Places the nested content with a cloned context whose renderer and pager point at this cell,
    /// so the caller's context keeps its own values.
    /// </summary>
    public override LayoutResult GetPlacement(PaginationContext context)
    {
        PaginationContext childContext = context.Clone();

        childContext.Renderer = new WrapLayout(this, false);
        childContext.Pager = this;
        LayoutResult result;
        // Repeats while the nested content returns Repeat, recomputing the height after each pass.
        do
        {
            result = GetNestedRows().GetPlacement(childContext);
            // When the outer context is finished, the width becomes the widest nested node plus
            // left and right cell padding. The height is zeroed here so that
            // UpdateHeightFromContent below sets it.
            if (context.IsFinished)
            {
                double num = 0.0;

                if (((ElementGroup)GetNestedRows()).Bounds() != null)
                {
                    num = GetNestedRows().Descendants().Max((LayoutNode n) => n.Bounds().Width);
                }

                ((LayoutNode)this).Bounds(new Rectangle(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top, num + (format.CellPadding.HasValue ? (format.CellPadding.Value.Left + format.CellPadding.Value.Right) : 0.0), 0.0));
            }

            UpdateHeightFromContent();
        }
        while (result == LayoutResult.Repeat);

        return result;
    }

    public static void DrawBorderLine(Canvas canvas, Matrix matrix, Point[] points, SingleBorder border, bool[] startJoins, bool[] endJoins, double startExtent, double endExtent)
    {
    }

    /// <summary>
    /// Paints the background, draws the clipped content, then draws the edges, all in cell-local
    /// coordinates.
    /// </summary>
    public override void Render(Canvas canvas, RenderOptions options, Matrix matrix)
    {
        // Options and matrix are cloned so the cell assignment and the translation below stay out
        // of the caller's and sibling cells' copies.
        options = options.Clone();

        options.Cell = this;
        matrix = matrix.Clone();

        matrix.Translate(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top);

        if (GetMergedCell() != null)
        {
            // In a vertical merge only the cell owning the nested rows paints. It covers every row
            // that carries the same merged cell and nested rows.
            if (GetNestedRows().Group() == this)
            {
                PrivovanSoft.Document.Color background = GetMergedCell().format.Background.Value;
                double mergedHeight = 0.0;

                if (!background.IsEmpty)
                {
                    // Stops at the first row without a matching cell, after a row whose
                    // NextAligned is set, or at the last row.
                    for (ContainerNode2 row = Group() as ContainerNode2; row != null; row = row.Next() as ContainerNode2)
                    {
                        LayoutNode node = row.Descendants().FirstOrDefault((LayoutNode n) => (n as CellLayout2).GetMergedCell() == GetMergedCell());
                        if (node == null || (node as CellLayout2).GetNestedRows() != GetNestedRows())
                        {
                            break;
                        }

                        mergedHeight += node.Bounds().Height;

                        if (row.NextAligned() != null || row.Next() == null)
                        {
                            break;
                        }
                    }

                    Point[] area = new Point[4]
                    {
                        new Point(0.0, 0.0),
                        new Point(((LayoutNode)this).Bounds().Width, 0.0),
                        new Point(((LayoutNode)this).Bounds().Width, mergedHeight),
                        new Point(0.0, mergedHeight)
                    };
                    // An Auto background is painted white.
                    canvas.FillPolygon(area, null, new Brush().SetSolid(background.IsAuto ? PrivovanSoft.Document.Color.White : background), matrix);
                }
            }
        }
        else
        {
            PrivovanSoft.Document.Color background = format.Background.Value;

            // An unmerged cell skips an empty or Auto background.
            if (!background.IsEmpty && !background.IsAuto)
            {
                // The fill is inset by half the resolved left and right widths and starts below
                // the full resolved top width. Widths 1 and 2 in a 100-wide cell fill x from 0.5
                // to 99.
                double leftWidth = GetBorders()[0].GetLineWidth();
                double rightWidth = GetBorders()[2].GetLineWidth();
                SingleBorder border = PreviousInGroup();
                double topWidth = border.GetLineWidth();

                if (Previous() != null)
                {
                    border = ResolveConflict((Previous() as CellLayout2).GetBorders()[2], GetBorders()[0]);
                    leftWidth = border.GetLineWidth();
                }

                if (base.Next() != null)
                {
                    border = ResolveConflict((base.Next() as CellLayout2).GetBorders()[0], GetBorders()[2]);
                    rightWidth = border.GetLineWidth();
                }

                Point[] area = new Point[4]
                {
                    new Point(0.0 + leftWidth * 0.5, topWidth),
                    new Point(((LayoutNode)this).Bounds().Width - rightWidth * 0.5, topWidth),
                    new Point(((LayoutNode)this).Bounds().Width - rightWidth * 0.5, ((LayoutNode)this).Bounds().Height),
                    new Point(0.0 + leftWidth * 0.5, ((LayoutNode)this).Bounds().Height)
                };
                canvas.FillPolygon(area, null, new Brush().SetSolid(background.IsAuto ? PrivovanSoft.Document.Color.White : background), matrix);
            }
        }

        // Only the owning cell draws the content, clipped to the cell or, for a merged cell, to
        // its whole vertical span.
        if (GetNestedRows().Group() == this)
        {
            Point[] clip = new Point[4]
            {
                new Point(0.0, 0.0),
                new Point(((LayoutNode)this).Bounds().Width, 0.0),
                new Point(((LayoutNode)this).Bounds().Width, ((LayoutNode)this).Bounds().Height),
                new Point(0.0, ((LayoutNode)this).Bounds().Height)
            };

            if (GetMergedCell() != null)
            {
                Rectangle span;
                GetVerticalSpan(out span);
                clip = new Point[]
                {
                    new Point(0.0, 0.0),
                    new Point(span.Width, 0.0),
                    new Point(span.Width, span.Height),
                    new Point(0.0, span.Height)
                };
            }

            // PushClip and PopClip must stay paired around the render.
            canvas.PushClip(clip, matrix);
            GetNestedRows().Render(canvas, options, matrix);
            canvas.PopClip();
        }

        SingleBorder[] array = ComputeAllBorders(this, 0, 0);
        // One flag array per corner: 0 top-left, 1 top-right, 2 bottom-right, 3 bottom-left,
        // matching how they are passed to DrawBorderLine below.
        List<bool[]> list = new List<bool[]>(4) { new bool[4], new bool[4], new bool[4], new bool[4] };

        ComputeBorderJoins(list, array);
        // Each end of a line extends by the wider of the two edges crossing that corner. For the
        // left line that is the top edge and slot 4 at the start, and the bottom edge and slot 11
        // at the end.
        double startExtent = Math.Max(array[1].GetLineWidth(), array[4].GetLineWidth());
        double endExtent = Math.Max(array[3].GetLineWidth(), array[11].GetLineWidth());

        DrawBorderLine(canvas, matrix, new Point[2]
        {
            new Point(0.0, 0.0),
            new Point(0.0, ((LayoutNode)this).Bounds().Height + array[3].GetLineWidth() * 0.0)
        }, array[0], list[0], list[3], startExtent, endExtent);
        // For the right line, slots 7 and 8 are the outside edges at its corners.
        startExtent = Math.Max(array[1].GetLineWidth(), array[7].GetLineWidth());

        endExtent = Math.Max(array[3].GetLineWidth(), array[8].GetLineWidth());
        DrawBorderLine(canvas, matrix, new Point[2]
        {
            new Point(((LayoutNode)this).Bounds().Width, 0.0),
            new Point(((LayoutNode)this).Bounds().Width, ((LayoutNode)this).Bounds().Height + array[3].GetLineWidth() * 0.0)
        }, array[2], list[1], list[2], startExtent, endExtent);
        // Only the owning cell draws the top line, so the continuation cells of a merge draw no
        // line across it.
        if (GetNestedRows().Group() == this)
        {
            startExtent = Math.Max(array[0].GetLineWidth(), array[5].GetLineWidth());
            endExtent = Math.Max(array[2].GetLineWidth(), array[6].GetLineWidth());
            DrawBorderLine(canvas, matrix, new Point[2]
            {
                new Point((0.0 - array[0].GetLineWidth()) / 2.0 * 0.0, array[1].GetLineWidth() / 2.0 * 0.0),
                new Point(((LayoutNode)this).Bounds().Width + array[2].GetLineWidth() / 2.0 * 0.0, array[1].GetLineWidth() / 2.0 * 0.0)
            }, array[1], list[0], list[1], startExtent, endExtent);
        }

        // The bottom line is drawn for a single-row cell, when NextAligned is set, or when the
        // group has no NextInGroup.
        if (GetRowSpan() == 1 || NextAligned() != null || Group().NextInGroup() == null)
        {
            startExtent = Math.Max(array[0].GetLineWidth(), array[10].GetLineWidth());
            endExtent = Math.Max(array[2].GetLineWidth(), array[9].GetLineWidth());
            DrawBorderLine(canvas, matrix, new Point[2]
            {
                new Point((0.0 - array[0].GetLineWidth()) / 2.0 * 0.0, ((LayoutNode)this).Bounds().Height + array[3].GetLineWidth() / 2.0 * 0.0),
                new Point(((LayoutNode)this).Bounds().Width + array[2].GetLineWidth() / 2.0 * 0.0, ((LayoutNode)this).Bounds().Height + array[3].GetLineWidth() / 2.0 * 0.0)
            }, array[3], list[3], list[2], startExtent, endExtent);
        }
    }
}
