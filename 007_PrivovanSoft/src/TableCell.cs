/*
 * Lays out and draws one cell of a row inside a grouped table layout. The constructor reads cached
 * column settings and four edge borders from the owning group's appearance, and computes a
 * column-based depth. Cells in adjacent rows are matched by that depth. ComputeLayout sizes the
 * cell's content block. RenderChildren paints the background, draws the content and strokes each
 * side. The strokes use borders resolved against the neighbours found by GetNeighbors and combined
 * by BuildBorderSet and ResolveBorder. Several cells can share one content block, and set
 * partners, to form a span. Only the cell the block reports as its owner draws the content and the
 * edge at index 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class TableCell : LayoutNode2
{
    private GroupNode2 owner;

    private Margins style;

    /// <summary>
    /// Column-based position set in the constructor. GetNeighbors, the edge resolvers and the depth
    /// predicates compare it with other cells' values.
    /// </summary>
    private int depth;

    /// <summary>
    /// Set through SetPartner. When it is non-null, RenderChildren fills the background over
    /// following rows and clips content to the GetExtent area.
    /// </summary>
    private TableCell partnerCell;

    private int cellCount;

    /// <summary>
    /// Created for this cell but replaceable through SetContent. Cells sharing one block are
    /// treated as one span by SharesContent, GetExtent and RenderChildren.
    /// </summary>
    private GroupLayout2 contentBlock;

    private NullableSettingsSet columnInfo;

    /// <summary>
    /// Four edges from the owner's appearance. Indexes 0 and 2 are paired with the previous and
    /// next cell of the same row. Indexes 1 and 3 are paired with cells of the preceding and
    /// following rows.
    /// </summary>
    private Border2[] borders;

    public TableCell(LayoutNode2 parent, GroupNode2 owner, DocumentState state) : base(parent)
    {
        this.owner = owner;
        // Both values come from caches keyed by the owner's appearance and held in the passed
        // state.
        columnInfo = CacheExtensions.GetOrCreate<NullableSettingsSet>((BoundNode)owner.GetAppearance(), state.layers);
        borders = CacheExtensions.GetCachedWcArray(owner.GetAppearance().ocd(), state.patterns);
        contentBlock = new GroupLayout2(this);
        ContainerNode container = (GetDefaultValue() as GroupNode2).Context2();
        // Depth starts at the ole() value of the container's child list. It then adds the column
        // counts of every group before the owner: 0 plus preceding counts 1 and 2 gives 3.
        depth = container.GetChildList().ole();
        depth += ((IEnumerable<GroupNode2>)container.Context2()).TakeWhile(node => node != owner).Sum(node => node.GetColumnCount());
    }

    public override TreeNode2 GetDefaultValue()
    {
        return owner;
    }

    public new bool GetBounds()
    {
        return GetContent().GetBounds();
    }

    public override bool LayoutDelayed
    {
        get
        {
            // A count above one never reports delayed layout. Otherwise the content block decides.
            if (GetCellCount() > 1)
                return false;
            else
                return GetContent().LayoutDelayed;
        }
    }

    /// <summary>
    /// Picks which of two touching edges wins. An edge equal to Border2.U, or whose EdgeKind is
    /// None or Hidden, loses at once. Otherwise the larger weight oja() * 8 * EdgeKind wins, so 1.5
    /// with kind 3 gives 36 and beats 1.0 with kind 3 at 24. Ties go to the larger EdgeKind value,
    /// then the smaller colour sum u + y + 2 * C, then the larger u, then the smaller y. A complete
    /// tie returns first.
    /// </summary>
    internal static Border2 ResolveBorder(Border2 first, Border2 second)
    {
        if (first == Border2.U || first.Z() == EdgeKind.None || first.Z() == EdgeKind.Hidden)
        {
            return second;
        }
        if (second == Border2.U || second.Z() == EdgeKind.None || second.Z() == EdgeKind.Hidden)
        {
            return first;
        }
        Color color;
        double firstWeight = first.oja() * 8d * (int)first.Z();
        double secondWeight = second.oja() * 8d * (int)second.Z();
        if (firstWeight > secondWeight)
        {
            return first;
        }
        if (firstWeight < secondWeight)
        {
            return second;
        }
        if ((int)first.Z() > (int)second.Z())
        {
            return first;
        }
        if ((int)first.Z() < (int)second.Z())
        {
            return second;
        }
        color = first.oiz();
        byte firstPart = color.u();
        color = first.oiz();
        int firstPartial = firstPart + color.y();
        color = first.oiz();
        int firstTotal = firstPartial + 2 * color.C();
        color = second.oiz();
        byte secondPart = color.u();
        color = second.oiz();
        int secondPartial = secondPart + color.y();
        color = second.oiz();
        int secondTotal = secondPartial + 2 * color.C();
        if (firstTotal < secondTotal)
        {
            return first;
        }
        if (firstTotal > secondTotal)
        {
            return second;
        }
        color = first.oiz();
        byte firstLead = color.u();
        color = second.oiz();
        if (firstLead > color.u())
        {
            return first;
        }
        color = first.oiz();
        firstLead = color.u();
        color = second.oiz();
        if (firstLead < color.u())
        {
            return second;
        }
        color = first.oiz();
        byte firstMiddle = color.y();
        color = second.oiz();
        if (firstMiddle < color.y())
        {
            return first;
        }
        color = first.oiz();
        firstMiddle = color.y();
        color = second.oiz();
        if (firstMiddle > color.y())
        {
            return second;
        }
        return first;
    }

    public Border2[] CreateBorders()
    {
        return new Border2[4]
        {
            null,
            null,
            null,
            null
        };
    }

    /// <summary>
    /// Returns eight neighbour slots. Slot 1 is from the previous row, with 0 and 2 as its row
    /// siblings. Slots 7 and 3 are this row's previous and next cells. Slot 5 is from the next row,
    /// with 6 and 4 as its siblings. A missing row or cell leaves its slots null.
    /// </summary>
    public TableCell[] GetNeighbors()
    {
        TableCell[] neighbors = new TableCell[8];
        if (GetOwner().GetPreviousSibling() != null)
        {
            // Takes the last cell whose depth is at most this one, so depths 0, 2 and 5 matched
            // against 4 yield the cell at 2. The next row, in contrast, needs an exact depth
            // match.
            neighbors[1] = (GetOwner().GetPreviousSibling() as GroupLayout).Children().LastOrDefault(IsAtOrAboveLevel) as TableCell;
            if (neighbors[1] != null)
            {
                neighbors[0] = neighbors[1].GetPreviousSibling() as TableCell;
                neighbors[2] = ((LinkedNode)neighbors[1]).GetNextSibling() as TableCell;
            }
        }
        neighbors[7] = GetPreviousSibling() as TableCell;
        neighbors[3] = base.GetNextSibling() as TableCell;
        if (GetOwner().GetNextSibling() != null)
        {
            neighbors[5] = (GetOwner().GetNextSibling() as GroupLayout).Children().FirstOrDefault(IsAtLevel) as TableCell;
            if (neighbors[5] != null)
            {
                neighbors[6] = neighbors[5].GetPreviousSibling() as TableCell;
                neighbors[4] = ((LinkedNode)neighbors[5]).GetNextSibling() as TableCell;
            }
        }
        return neighbors;
    }

    /// <summary>
    /// Resolves edge 0 against the previous cell's edge 2. With no previous cell, or if any step
    /// throws, edge 0 is returned unchanged.
    /// </summary>
    public Border2 GetTopBorder()
    {
        try
        {
            if (GetPreviousSibling() != null)
            {
                return ResolveBorder((GetPreviousSibling() as TableCell).GetBorders()[2], GetBorders()[0]);
            }
        }
        catch
        {
        }
        return GetBorders()[0];
    }

    /// <summary>
    /// Resolves edge 1 against edge 3 of the previous-row cell found by the at-or-before depth
    /// rule. Falls back to edge 1 when there is no such cell or on any exception.
    /// </summary>
    public new Border2 GetPreviousSiblingInOwner()
    {
        try
        {
            TableCell cell = null;
            if (GetOwner().GetPreviousSibling() != null)
            {
                cell = (GetOwner().GetPreviousSibling() as GroupLayout).Children().LastOrDefault(IsAtOrAboveLevelForEnd) as TableCell;
            }
            if (cell != null)
            {
                return ResolveBorder(cell.GetBorders()[3], GetBorders()[1]);
            }
        }
        catch
        {
        }
        return GetBorders()[1];
    }

    /// <summary>
    /// Resolves edge 2 against the next cell's edge 0, with the same fallback to this cell's own
    /// edge.
    /// </summary>
    public new Border2 Unlink()
    {
        try
        {
            if (base.GetNextSibling() != null)
            {
                return ResolveBorder((base.GetNextSibling() as TableCell).GetBorders()[0], GetBorders()[2]);
            }
        }
        catch
        {
        }
        return GetBorders()[2];
    }

    /// <summary>
    /// Resolves edge 3 against edge 1 of the next-row cell at exactly this depth, again falling
    /// back to the own edge.
    /// </summary>
    public new Border2 GetNextSibling()
    {
        try
        {
            TableCell cell = null;
            if (GetOwner().GetNextSibling() != null)
            {
                cell = (GetOwner().GetNextSibling() as GroupLayout).Children().FirstOrDefault(IsAtLevelForEnd) as TableCell;
            }
            if (cell != null)
            {
                return ResolveBorder(cell.GetBorders()[1], GetBorders()[3]);
            }
        }
        catch
        {
        }
        return GetBorders()[3];
    }

    /// <summary>
    /// Builds twelve edges from GetNeighbors. Entries 0 to 3 are this cell's edges, each resolved
    /// against the neighbour that shares it. Entries 4 to 11 are edges between neighbour cells that
    /// end at this cell's corners, two per corner. RenderChildren uses them to size segment ends.
    /// </summary>
    public Border2[] BuildBorderSet(TableCell cell, int row, int column)
    {
        TableCell[] neighbors = GetNeighbors();
        Border2[] edges = new Border2[12];
        if (neighbors[7] != null)
        {
            edges[0] = ResolveBorder(neighbors[7].GetBorders()[2], GetBorders()[0]);
        }
        else
        {
            edges[0] = GetBorders()[0];
        }
        if (neighbors[1] != null)
        {
            edges[1] = ResolveBorder(neighbors[1].GetBorders()[3], GetBorders()[1]);
        }
        else
        {
            edges[1] = GetBorders()[1];
        }
        if (neighbors[3] != null)
        {
            edges[2] = ResolveBorder(neighbors[3].GetBorders()[0], GetBorders()[2]);
        }
        else
        {
            edges[2] = GetBorders()[2];
        }
        if (neighbors[5] != null)
        {
            edges[3] = ResolveBorder(neighbors[5].GetBorders()[1], GetBorders()[3]);
        }
        else
        {
            edges[3] = GetBorders()[3];
        }
        // Each corner edge comes from whichever of its two neighbours exists, or from
        // ResolveBorder when both do, and stays null when neither does. Edges 4 and 5 border slot
        // 0 toward slots 7 and 1. Edges 6 and 7 border slot 2, 8 and 9 border slot 4, and 10 and
        // 11 border slot 6.
        if (neighbors[7] != null && neighbors[0] == null)
        {
            edges[4] = neighbors[7].GetBorders()[1];
        }
        if (neighbors[7] == null && neighbors[0] != null)
        {
            edges[4] = neighbors[0].GetBorders()[1];
        }
        if (neighbors[7] != null && neighbors[0] != null)
        {
            edges[4] = ResolveBorder(neighbors[7].GetBorders()[1], neighbors[0].GetBorders()[3]);
        }
        if (neighbors[1] != null && neighbors[0] == null)
        {
            edges[5] = neighbors[1].GetBorders()[0];
        }
        if (neighbors[1] == null && neighbors[0] != null)
        {
            edges[5] = neighbors[0].GetBorders()[2];
        }
        if (neighbors[1] != null && neighbors[0] != null)
        {
            edges[5] = ResolveBorder(neighbors[1].GetBorders()[0], neighbors[0].GetBorders()[2]);
        }
        if (neighbors[1] != null && neighbors[2] == null)
        {
            edges[6] = neighbors[1].GetBorders()[2];
        }
        if (neighbors[1] == null && neighbors[2] != null)
        {
            edges[6] = neighbors[2].GetBorders()[0];
        }
        if (neighbors[1] != null && neighbors[2] != null)
        {
            edges[6] = ResolveBorder(neighbors[1].GetBorders()[2], neighbors[2].GetBorders()[0]);
        }
        if (neighbors[3] != null && neighbors[2] == null)
        {
            edges[7] = neighbors[3].GetBorders()[1];
        }
        if (neighbors[3] == null && neighbors[2] != null)
        {
            edges[7] = neighbors[2].GetBorders()[3];
        }
        if (neighbors[3] != null && neighbors[2] != null)
        {
            edges[7] = ResolveBorder(neighbors[3].GetBorders()[1], neighbors[2].GetBorders()[3]);
        }
        if (neighbors[3] != null && neighbors[4] == null)
        {
            edges[8] = neighbors[3].GetBorders()[3];
        }
        if (neighbors[3] == null && neighbors[4] != null)
        {
            edges[8] = neighbors[4].GetBorders()[1];
        }
        if (neighbors[3] != null && neighbors[4] != null)
        {
            edges[8] = ResolveBorder(neighbors[3].GetBorders()[3], neighbors[4].GetBorders()[1]);
        }
        if (neighbors[5] != null && neighbors[4] == null)
        {
            edges[9] = neighbors[5].GetBorders()[2];
        }
        if (neighbors[5] == null && neighbors[4] != null)
        {
            edges[9] = neighbors[4].GetBorders()[0];
        }
        if (neighbors[5] != null && neighbors[4] != null)
        {
            edges[9] = ResolveBorder(neighbors[5].GetBorders()[2], neighbors[4].GetBorders()[0]);
        }
        if (neighbors[5] != null && neighbors[6] == null)
        {
            edges[10] = neighbors[5].GetBorders()[0];
        }
        if (neighbors[5] == null && neighbors[6] != null)
        {
            edges[10] = neighbors[6].GetBorders()[2];
        }
        if (neighbors[5] != null && neighbors[6] != null)
        {
            edges[10] = ResolveBorder(neighbors[5].GetBorders()[0], neighbors[6].GetBorders()[2]);
        }
        if (neighbors[7] != null && neighbors[6] == null)
        {
            edges[11] = neighbors[7].GetBorders()[3];
        }
        if (neighbors[7] == null && neighbors[6] != null)
        {
            edges[11] = neighbors[6].GetBorders()[1];
        }
        if (neighbors[7] != null && neighbors[6] != null)
        {
            edges[11] = ResolveBorder(neighbors[7].GetBorders()[3], neighbors[6].GetBorders()[1]);
        }
        return edges;
    }

    private void FillFlags(List<bool[]> flags, Border2[] edges)
    {
    }

    public override Margins GetDefaultSize()
    {
        return style;
    }

    public int GetDepth()
    {
        return depth;
    }

    public TableCell GetPartner()
    {
        return partnerCell;
    }

    public void SetPartner(TableCell cell)
    {
        partnerCell = cell;
    }

    public int GetCellCount()
    {
        return cellCount;
    }

    public void SetCellCount(int count)
    {
        cellCount = count;
    }

    public GroupLayout2 GetContent()
    {
        return contentBlock;
    }

    public void SetContent(GroupLayout2 content)
    {
        contentBlock = content;
    }

    public NullableSettingsSet GetColumnInfo()
    {
        return columnInfo;
    }

    public Border2[] GetBorders()
    {
        return borders;
    }

    /// <summary>
    /// Follows the rows after the owner while each has a cell sharing this content block, and
    /// returns the last such cell. The summed value starts with the owner row's b() and adds each
    /// later cell's b(): row 20 plus cells 15 and 15 gives 50. The extent keeps this cell's first
    /// three bounds values and uses that sum as the fourth.
    /// </summary>
    public TableCell GetExtent(out Bounds extent)
    {
        TableCell last = this;
        GroupLayout row = GetOwner() as GroupLayout;
        Bounds bounds = ((LinkedNode)row).GetBounds();
        double height = bounds.b();
        while (true)
        {
            row = row.GetNextSibling() as GroupLayout;
            if (row == null)
            {
                break;
            }
            TableCell next = row.Children().FirstOrDefault(SharesContent) as TableCell;
            if (next == null)
            {
                break;
            }
            last = next;
            height += ((LinkedNode)next).GetBounds().b();
        }
        bounds = ((LinkedNode)this).GetBounds();
        extent = new Bounds(bounds.Z(), bounds.C(), bounds.U(), height);
        return last;
    }

    public void UpdateBounds()
    {
        GroupLayout row = (GroupLayout)GetOwner();
        // Sets the fourth bounds value to the row's GetBounds2 C() plus y() plus the content's
        // b(), and keeps the first three.
        double height = row.GetBounds2().C() + row.GetBounds2().y();
        height += ((LinkedNode)GetContent()).GetBounds().b();
        Bounds bounds = ((LinkedNode)this).GetBounds();
        SetBounds(new Bounds(bounds.Z(), bounds.C(), bounds.U(), height));
    }

    public override LayoutResult ComputeLayout(DocumentState state)
    {
        // Works on a duplicate of the state so that the per-cell annotations and outlines set here
        // stay out of the caller's state.
        DocumentState cellState = state.Duplicate();
        cellState.annotations = new SnapLayoutMap(this, false);
        cellState.outlines = this;
        LayoutResult result;
        // Lays out the content again for as long as it answers Restart, and refreshes the bounds
        // on every pass.
        do
        {
            result = GetContent().ComputeLayout(cellState);
            // In read-only state, the third bounds value becomes the largest U() among content
            // children plus Mode's Z() + u() when Mode has a value. With no content bounds the
            // base is 0. The fourth value is zeroed here and then recomputed by UpdateBounds.
            if (state.isReadOnly)
            {
                double width = 0d;
                if (((LayoutNode2)GetContent()).GetBounds() != null)
                {
                    width = GetContent().Children().Max(child => child.GetBounds().U());
                }
                Bounds bounds = ((LinkedNode)this).GetBounds();
                SetBounds(new Bounds(bounds.Z(), bounds.C(), width + (columnInfo.Mode.HasValue ? columnInfo.Mode.Value.Z() + columnInfo.Mode.Value.u() : 0d), 0d));
            }
            UpdateBounds();
        } while (result == LayoutResult.Restart);
        return result;
    }

    public static void DrawBorderSegment(RenderContext context, AffineMatrix transform, Point2D[] points, Border2 border, bool[] startFlags, bool[] endFlags, double startWidth, double endWidth)
    {
    }

    public override void RenderChildren(RenderContext context, PaintState paint, AffineMatrix transform)
    {
        // Draws with paint.Z() and a clone of the transform, translated by the first two bounds
        // values, so the caller's transform stays unchanged.
        paint = paint.Z();
        paint.y = this;
        transform = transform.Clone();
        Bounds bounds = ((LinkedNode)this).GetBounds();
        transform.Translate(bounds.Z(), bounds.C());
        Color fill;
        if (GetPartner() != null)
        {
            // A partnered cell fills only when it owns the content. The fill height sums b() over
            // consecutive rows whose first cell with the same partner shares this content. The
            // walk stops after a row where FindPrevious is non-null or that has no next row.
            if (GetContent().GetOwner() == this)
            {
                fill = GetPartner().columnInfo.Kind.Value;
                double height = 0d;
                // A fill colour for which mao() is true is not painted.
                if (!fill.mao())
                {
                    for (GroupLayout row = GetOwner() as GroupLayout; row != null; row = row.GetNextSibling() as GroupLayout)
                    {
                        LinkedNode cell = row.Children().FirstOrDefault(SharesPartner);
                        if (cell == null || (cell as TableCell).GetContent() != GetContent())
                        {
                            break;
                        }
                        height += cell.GetBounds().b();
                        if (row.FindPrevious() != null || row.GetNextSibling() == null)
                        {
                            break;
                        }
                    }
                    bounds = ((LinkedNode)this).GetBounds();
                    Point2D[] area = new Point2D[4];
                    area[0] = new Point2D(0d, 0d);
                    area[1] = new Point2D(bounds.U(), 0d);
                    area[2] = new Point2D(bounds.U(), height);
                    area[3] = new Point2D(0d, height);
                    Color color = fill.map() ? Color.N : fill;
                    context.aWFgZ(area, (DocumentSettings)null, (ChainBuilder)new ChainBuilder().ForkWith(color), transform);
                }
            }
        }
        else
        {
            // Without a partner, the fill is inset by half of each side edge's width, resolved
            // against row neighbours when they exist. It starts at the width of the resolved edge
            // from GetPreviousSiblingInOwner. Side widths 2 and 4 on a width of 100 give x from 1
            // to 98.
            fill = columnInfo.Kind.Value;
            if (!fill.mao() && !fill.map())
            {
                double leftWidth = GetBorders()[0].u();
                double rightWidth = GetBorders()[2].u();
                Border2 border = GetPreviousSiblingInOwner();
                double top = border.u();
                if (GetPreviousSibling() != null)
                {
                    border = ResolveBorder((GetPreviousSibling() as TableCell).GetBorders()[2], GetBorders()[0]);
                    leftWidth = border.u();
                }
                if (base.GetNextSibling() != null)
                {
                    border = ResolveBorder((base.GetNextSibling() as TableCell).GetBorders()[0], GetBorders()[2]);
                    rightWidth = border.u();
                }
                bounds = ((LinkedNode)this).GetBounds();
                Point2D[] area = new Point2D[4];
                area[0] = new Point2D(0d + leftWidth * 0.5, top);
                area[1] = new Point2D(bounds.U() - rightWidth * 0.5, top);
                area[2] = new Point2D(bounds.U() - rightWidth * 0.5, bounds.b());
                area[3] = new Point2D(0d + leftWidth * 0.5, bounds.b());
                Color color = fill.map() ? Color.N : fill;
                context.aWFgZ(area, (DocumentSettings)null, (ChainBuilder)new ChainBuilder().ForkWith(color), transform);
            }
        }
        // Only the owning cell draws the shared content. It clips to its own bounds, or with a
        // partner to the full GetExtent area. The clip call is paired with the no-argument aWFgZ
        // after rendering.
        if (GetContent().GetOwner() == this)
        {
            bounds = ((LinkedNode)this).GetBounds();
            Point2D[] clip = new Point2D[4];
            clip[0] = new Point2D(0d, 0d);
            clip[1] = new Point2D(bounds.U(), 0d);
            clip[2] = new Point2D(bounds.U(), bounds.b());
            clip[3] = new Point2D(0d, bounds.b());
            if (GetPartner() != null)
            {
                Bounds extent;
                GetExtent(out extent);
                clip = new Point2D[] { new Point2D(0d, 0d), new Point2D(extent.U(), 0d), new Point2D(extent.U(), extent.b()), new Point2D(0d, extent.b()) };
            }
            context.aWFgZ(clip, transform);
            GetContent().RenderChildren(context, paint, transform);
            context.aWFgZ();
        }
        // Each side is drawn from the resolved edge set. The width at each segment end is the
        // larger of the two edges meeting there; for example, edge 0 starts with the larger of
        // edges 1 and 4.
        Border2[] edges = BuildBorderSet(this, 0, 0);
        List<bool[]> flags = new List<bool[]>() { new bool[4], new bool[4], new bool[4], new bool[4] };
        FillFlags(flags, edges);
        double startWidth = Math.Max(edges[1].u(), edges[4].u());
        double endWidth = Math.Max(edges[3].u(), edges[11].u());
        bounds = ((LinkedNode)this).GetBounds();
        DrawBorderSegment(context, transform, new Point2D[] { new Point2D(0d, 0d), new Point2D(0d, bounds.b() + edges[3].u() * 0d) }, edges[0], flags[0], flags[3], startWidth, endWidth);
        startWidth = Math.Max(edges[1].u(), edges[7].u());
        endWidth = Math.Max(edges[3].u(), edges[8].u());
        bounds = ((LinkedNode)this).GetBounds();
        DrawBorderSegment(context, transform, new Point2D[] { new Point2D(bounds.U(), 0d), new Point2D(bounds.U(), bounds.b() + edges[3].u() * 0d) }, edges[2], flags[1], flags[2], startWidth, endWidth);
        // Only the content owner draws edge 1, so the other cells in a shared span do not repeat
        // it inside the span.
        if (GetContent().GetOwner() == this)
        {
            startWidth = Math.Max(edges[0].u(), edges[5].u());
            endWidth = Math.Max(edges[2].u(), edges[6].u());
            bounds = ((LinkedNode)this).GetBounds();
            DrawBorderSegment(context, transform, new Point2D[] { new Point2D(-edges[0].u() / 2d * 0d, edges[1].u() / 2d * 0d), new Point2D(bounds.U() + edges[2].u() / 2d * 0d, edges[1].u() / 2d * 0d) }, edges[1], flags[0], flags[1], startWidth, endWidth);
        }
        // Edge 3 is drawn when the count is one, when FindPrevious is non-null, or when the owner
        // has no next sibling in its owner.
        if (GetCellCount() == 1 || FindPrevious() != null || GetOwner().GetNextSiblingInOwner() == null)
        {
            startWidth = Math.Max(edges[0].u(), edges[10].u());
            endWidth = Math.Max(edges[2].u(), edges[9].u());
            bounds = ((LinkedNode)this).GetBounds();
            DrawBorderSegment(context, transform, new Point2D[] { new Point2D(-edges[0].u() / 2d * 0d, bounds.b() + edges[3].u() / 2d * 0d), new Point2D(bounds.U() + edges[2].u() / 2d * 0d, bounds.b() + edges[3].u() / 2d * 0d) }, edges[3], flags[3], flags[2], startWidth, endWidth);
        }
    }

    /// <summary>
    /// Depth predicates for neighbour lookups: at-or-before for previous-row matches, exact for
    /// next-row matches. Each one casts the node to TableCell.
    /// </summary>
    private bool IsAtOrAboveLevel(LinkedNode node)
    {
        return (node as TableCell).GetDepth() <= GetDepth();
    }

    private bool IsAtLevel(LinkedNode node)
    {
        return (node as TableCell).GetDepth() == GetDepth();
    }

    private bool IsAtOrAboveLevelForEnd(LinkedNode node)
    {
        return (node as TableCell).GetDepth() <= GetDepth();
    }

    private bool IsAtLevelForEnd(LinkedNode node)
    {
        return (node as TableCell).GetDepth() == GetDepth();
    }

    /// <summary>
    /// SharesContent and SharesPartner pick cells of the same span, by the same content block or by
    /// the same partner.
    /// </summary>
    private bool SharesContent(LinkedNode node)
    {
        return (node as TableCell).GetContent() == GetContent();
    }

    private bool SharesPartner(LinkedNode node)
    {
        return (node as TableCell).GetPartner() == GetPartner();
    }
}
