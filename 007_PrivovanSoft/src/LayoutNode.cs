/*
 * Sizes, positions, lays out and paints a table held by a SequenceNode. The SequenceNode's Items
 * are the rows, Context2 holds the grid column widths and offsets caches the final column widths.
 * ComputeLayout fills offsets once through ComputeColumnWidths, which combines CollectColumnWidths
 * (cell-requested widths), MeasureColumns (measured content widths) and ComputeColumnRatios. It
 * then places the table, builds one GroupLayout per row until a row returns Deferred, NextPage or
 * Partial, and finishes with LayoutRotatedCells followed by AlignCellContents. Floating tables
 * take two passes through state.annotations: the first stores the computed box in a LayoutBlock
 * and returns Deferred, and a later pass copies it into SavedBounds. RenderChildren paints rows,
 * including repeated header rows, before DrawBorders, which rebuilds the border grid with
 * CollectBorders and the corner flags with ComputeJoins and strokes each edge through
 * DrawBorderSegment.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Three same-named lookups mean different things inside this class. Unqualified GetBounds()
/// returns the RenderOptions4 options, ((LinkedNode)this).GetBounds() gives the node's geometric
/// Bounds, and base.GetBounds() reaches the inherited member. Likewise, unqualified
/// GetPreviousSiblingInOwner() is the bool row check declared here, while the base. and
/// ((LinkedNode)this). forms return nodes. Reading a call without its qualifier therefore picks the
/// wrong meaning.
/// </summary>
internal sealed class LayoutNode : LayoutNode2
{
    /// <summary>
    /// The table element being laid out. Its Items are the rows, Context2 the grid column
    /// definitions read by FillGridColumnWidths, Layout the floating settings, and offsets the
    /// column widths that every later pass reuses once ComputeLayout has set them.
    /// </summary>
    private SequenceNode sequence;

    /// <summary>
    /// Box of a floating table, copied from the annotations entry's Footer on the pass that finds
    /// an entry. ComputeLayout and RenderChildren put it back into the node's bounds because that
    /// same pass first leaves the node at zero size.
    /// </summary>
    public Bounds SavedBounds;

    /// <summary>
    /// Table options resolved in the constructor and read through the hiding GetBounds(). Direction
    /// is the preferred width with its unit. Scale is subtracted from available space and serves as
    /// the default left position. Unit.Left() + Unit.Right() is the default column width. IsVisible
    /// selects the column algorithm, and Alignment places the finished table.
    /// </summary>
    private RenderOptions4 options;

    /// <summary>
    /// Border grid indexed [row, column, slot], with repeated header rows counted first. Slots 0 to
    /// 3 are the left, top, right and bottom edges as DrawBorders draws them, slots 6 and 7 are the
    /// two diagonals, and slots 4 and 5 are copied from the cell but not drawn here.
    /// </summary>
    private Border2[,,] borders;

    /// <summary>
    /// Corner flags, one entry larger than the border grid in each direction. Each bool[4] comes
    /// from ResolveJoin and says whether the left, top, right and bottom arm meeting at that corner
    /// carries the winning border. DrawBorderSegment uses these flags to extend or trim line ends.
    /// </summary>
    private bool[,][] borderJoins;

    public LayoutNode(LayoutNode2 owner, SequenceNode table, DocumentState state) : base(owner)
    {
        sequence = table;
        // Options are resolved once from the table's binding through state.gradients, and the
        // field is never reassigned afterwards, so this node keeps the options it was created with
        // across all later passes.
        options = CacheExtensions.GetOrCreate<RenderOptions4>((BoundNode)table.Binding(), state.gradients);
    }

    /// <summary>
    /// Exposes the table element to base-class code, so ((LinkedNode)this).Element in the methods
    /// below is this SequenceNode.
    /// </summary>
    public override TreeNode2 Element
    {
        get { return sequence; }
    }

    /// <summary>
    /// Hides the base GetBounds by returning the options object instead of geometry. Every
    /// unqualified GetBounds() in the class therefore reads settings, and base.GetBounds() must be
    /// written explicitly to reach the inherited member.
    /// </summary>
    public new RenderOptions4 GetBounds()
    {
        return options;
    }

    /// <summary>
    /// Plain accessors for the border grid and the corner flags. DrawBorders replaces both arrays
    /// on every call before CollectBorders and ComputeJoins write into them, so their contents last
    /// only until the next render.
    /// </summary>
    internal void SetBorders(Border2[,,] value)
    {
        this.borders = value;
    }

    internal Border2[,,] GetBorders()
    {
        return this.borders;
    }

    internal void SetJoins(bool[,][] value)
    {
        this.borderJoins = value;
    }

    internal bool[,][] GetJoins()
    {
        return this.borderJoins;
    }

    /// <summary>
    /// A compatibility level below 15 switches on older width rules used throughout the class:
    /// percent widths without the Scale correction, an available width widened by the first and
    /// last cell side Mode values, an extra left shift by the first cell's Mode, and the
    /// right-aligned float offset by the smallest row right margin.
    /// </summary>
    internal bool IsLegacyLayout()
    {
        return ((LinkedNode)this).Element.Context2().GetDocument().GetCompatibilityLevel() < 15;
    }

    /// <summary>
    /// Returns false for a table with no rows. Otherwise it is true when
    /// base.GetPreviousSiblingInOwner() gives no node, when that node's element has a Next, or when
    /// that node's own GetDefaultSize is true. It is false only when the node exists, its element
    /// has no Next, and it reports false itself.
    /// </summary>
    public override bool GetDefaultSize()
    {
        if (sequence.Items().Count == 0)
        {
            return false;
        }
        // The node's Element must be a ContainerNode, because it is cast before Next() is read.
        if (base.GetPreviousSiblingInOwner() == null || ((ContainerNode)base.GetPreviousSiblingInOwner().Element).Next() != null || base.GetPreviousSiblingInOwner().GetDefaultSize())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Starts from Margins(3.0, 0.0, 3.0, 0.0). Only for a table under a NodeWrapper whose owner is
    /// null does the first component grow by the first cell's left Mode value, read through
    /// ClearBinding. With a Mode left of 2 the result is (5, 0, 3, 0). Without a GroupNode2 leaf
    /// the default is returned unchanged.
    /// </summary>
    public override Margins GetDefaultValue()
    {
        Margins margins = new Margins(3.0, 0.0, 3.0, 0.0);
        if (GetAncestors(false).Any(node => node is NodeWrapper && ((NodeWrapper)node).GetOwner() == null))
        {
            GroupNode2 firstCell = ((LinkedNode)this).Element.Leaves(true).FirstOrDefault(node => node is GroupNode2) as GroupNode2;
            if (firstCell != null)
            {
                margins = new Margins(margins.Left() + ((NullableSettingsSet)((BoundNode)firstCell.GetAppearance()).ClearBinding()).Mode.Value.Left(), 0.0, margins.Right(), 0.0);
            }
        }
        return margins;
    }

    /// <summary>
    /// Turns column weights into fractions of the table width, and reports through scale how far
    /// the weight total must grow to honour the percent columns and preferredWidth. A column counts
    /// as percent when percents[i] is non-zero, as fixed when fixedWidths[i] is non-zero, and as
    /// free otherwise. ComputeColumnWidths multiplies the weight total by scale and the fractions
    /// by that product. When the fractions fall short of 1, the gap is handed out in proportion to
    /// each column's maximum minus minimum width.
    /// </summary>
    private List<double> ComputeColumnRatios(double[] widths, List<double> percents, List<double> fixedWidths, double[] minWidths, double[] maxWidths, out double scale, double preferredWidth)
    {
        scale = 1.0;
        List<double> shares = new List<double>();
        List<double> ratios = new List<double>();
        double total = widths.Sum();
        double requiredTotal = 0.0;
        double remainingPercent = 1.0;
        double autoTotal = 0.0;
        double freeTotal = 0.0;
        // First pass over the columns. Each percent is subtracted from remainingPercent.
        // Non-percent weights are totalled in autoTotal, and the non-percent columns without a
        // fixed width in freeTotal. requiredTotal becomes the smallest table total at which every
        // percent column's weight equals its percent.
        for (int i = 0; i < widths.Length; i++)
        {
            shares.Add(widths[i] / total);
            if (percents[i] != 0.0)
            {
                remainingPercent -= percents[i];
                if (percents[i] < shares[i])
                {
                    // Example: weights [100, 100] with percents [0.25, 0]. Column 0's share of 0.5
                    // exceeds 0.25, so requiredTotal becomes 100 / 0.25 = 400, a total at which
                    // that column's 100 is exactly 25%.
                    requiredTotal = Math.Max(requiredTotal, widths[i] / percents[i]);
                }
            }
            else
            {
                if (fixedWidths[i] == 0.0)
                {
                    freeTotal += widths[i];
                }
                autoTotal += widths[i];
            }
        }
        // Zero totals are replaced by 1 here, so the later divisions by autoTotal and total never
        // divide by zero.
        if (autoTotal == 0.0)
        {
            autoTotal = 1.0;
        }
        if (total == 0.0)
        {
            total = 1.0;
        }
        // When the non-percent columns would need more than the share left over by the percents,
        // the total is raised until they fit, to autoTotal / remainingPercent. Example: weights
        // [100, 300] with percents [0.5, 0]. remainingPercent is 0.5, which is at most 300/400, so
        // requiredTotal becomes 600. At that total column 1 is 300 and column 0 gets 300, which is
        // 50%.
        if (remainingPercent <= autoTotal / widths.Sum() + 0.0000001 && autoTotal != 0.0 && remainingPercent != 0.0)
        {
            requiredTotal = Math.Max(requiredTotal, autoTotal / remainingPercent);
        }
        // freeExtra is the width that free columns receive when preferredWidth exceeds the
        // required total, reduced by the percent share. Example: preferredWidth 500, requiredTotal
        // 400 and percents summing to 0.2 give freeExtra = 100 × 0.8 = 80.
        double freeExtra = 0.0;
        if (freeTotal != 0.0 && requiredTotal < preferredWidth)
        {
            freeExtra = (preferredWidth - requiredTotal) * (1.0 - percents.Sum());
        }
        // From here on the total is never below preferredWidth. A preferredWidth of 0 leaves
        // requiredTotal as computed above.
        requiredTotal = Math.Max(requiredTotal, preferredWidth);
        // Second pass assigns the fractions. Percent columns keep their percent. When freeExtra is
        // positive, free columns get (freeExtra + weight) / preferredWidth scaled by weight /
        // freeTotal, and fixed columns get what remains after freeExtra, split by weight. Without
        // freeExtra every non-percent column takes remainingPercent in proportion to its weight
        // over autoTotal.
        for (int i = 0; i < widths.Length; i++)
        {
            if (percents[i] != 0.0)
            {
                ratios.Add(percents[i]);
            }
            else if (fixedWidths[i] == 0.0 && freeExtra > 0.0)
            {
                ratios.Add((freeExtra + widths[i]) / preferredWidth * (widths[i] / freeTotal));
            }
            else if (fixedWidths[i] != 0.0 && freeExtra > 0.0)
            {
                ratios.Add((remainingPercent - freeExtra / preferredWidth) * (widths[i] / autoTotal));
            }
            else
            {
                ratios.Add(remainingPercent * (widths[i] / autoTotal));
            }
        }
        // scale relates the chosen total to the raw weight total. In the 25% example above it is
        // 400 / 200 = 2, so the weights double when they are applied.
        scale = requiredTotal / total;
        // A tolerance of 0.99999 absorbs rounding error. Past it, the missing fraction is spread
        // by room, which is max minus min plus 1e-8, so a column whose minimum equals its maximum
        // still receives a tiny share instead of being skipped. Example: missing 0.2 with rooms
        // [50, 150] adds 0.05 and 0.15.
        if (ratios.Sum() < 0.99999)
        {
            double missing = 1.0 - ratios.Sum();
            List<double> room = new List<double>(widths);
            // Percent columns receive room only when no column is auto. In tables that mix both,
            // the missing fraction therefore goes to the auto columns alone.
            bool hasAuto = percents.Contains(0.0);
            for (int i = 0; i < widths.Length; i++)
            {
                if (percents[i] == 0.0)
                {
                    room[i] = maxWidths[i] - minWidths[i] + 0.00000001;
                }
                else if (!hasAuto)
                {
                    room[i] = maxWidths[i] - minWidths[i] + 0.00000001;
                }
                else
                {
                    room[i] = 0.0;
                }
            }
            double roomTotal = room.Sum();
            for (int i = 0; i < widths.Length; i++)
            {
                if (room[i] != 0.0)
                {
                    ratios[i] += room[i] / roomTotal * missing;
                }
            }
        }
        return ratios;
    }

    /// <summary>
    /// True when the available width is smaller than the preferred width, but only for the Points
    /// and Percent units; every other unit, Auto included, gives false. ComputeColumnWidths uses
    /// this flag to decide whether minimum widths are returned as they are even when they exceed
    /// the available width.
    /// </summary>
    private bool IsNarrowerThanPreferred(DocumentState state)
    {
        double available = this.GetAvailableWidth(state);
        double preferred = this.GetPreferredWidth(state);
        switch (GetBounds().Direction.Value.GetUnit())
        {
            case LengthUnit.Points:
                if (!(available < preferred))
                {
                    break;
                }
                return true;
            case LengthUnit.Percent:
                if (!(available < preferred))
                {
                    break;
                }
                return true;
        }
        return false;
    }

    /// <summary>
    /// Converts the Direction option into a width. A point value is used directly. A percent is
    /// taken of GetAvailableWidth, less Scale outside legacy layout. Any other unit returns 0, to
    /// which ComputeColumnWidths responds by using the natural width. Example: 50% of 400 with
    /// Scale 5 gives 195, or 200 in legacy layout.
    /// </summary>
    private double GetPreferredWidth(DocumentState state)
    {
        double available = this.GetAvailableWidth(state);
        double result = 0.0;
        switch (GetBounds().Direction.Value.GetUnit())
        {
            case LengthUnit.Points:
                result = GetBounds().Direction.Value.GetValue();
                // A point width of 0 becomes 0.0001. The IsVisible branch of ComputeColumnWidths
                // tests preferred == 0.0 and so treats it as a set width, while the other branch
                // tests preferred < 0.001 and still treats it as unset.
                if (result == 0.0)
                {
                    result = 0.0001;
                }
                break;
            case LengthUnit.Percent:
                if (IsLegacyLayout())
                {
                    result = GetBounds().Direction.Value.GetValue() / 100.0 * available;
                    break;
                }
                result = GetBounds().Direction.Value.GetValue() / 100.0 * available - GetBounds().Scale.Value;
                break;
        }
        return result;
    }

    /// <summary>
    /// Width the table may occupy, taken from the nearest NodeWrapper ancestor. A NodeWrapper
    /// ancestor must exist, since Enumerable.First throws when none matches. A LayoutGroup owner
    /// yields the narrowest of its children, a BlockLayout owner or any other owner yields the
    /// wrapper's own width, and a TableCell owner is handled on the branch below.
    /// </summary>
    private double GetAvailableWidth(DocumentState state)
    {
        NodeWrapper wrapper = (NodeWrapper)GetAncestors(false).First(node => node is NodeWrapper);
        double width = 0.0;
        if (wrapper.GetOwner() is LayoutGroup)
        {
            width = wrapper.GetOwner().Children().Min(node => node.GetBounds().Width());
        }
        else if (wrapper.GetOwner() is BlockLayout)
        {
            width = ((LinkedNode)wrapper).GetBounds().Width();
        }
        else if (wrapper.GetOwner() != null && wrapper.GetOwner() is TableCell)
        {
            // Inside a table cell, the cell's width minus its left and right margins is used.
            // Example: a 200-wide cell with margins of 5 each leaves 190.
            Margins cellMargins = ((GroupNode2)((LinkedNode)(wrapper.GetOwner() as TableCell)).Element).GetAppearance().GetMargins();
            width = ((LinkedNode)wrapper.GetOwner()).GetBounds().Width() - (cellMargins.Left() + cellMargins.Right());
        }
        else
        {
            width = ((LinkedNode)wrapper).GetBounds().Width();
        }
        // Legacy layout widens the space by the first cell's left Mode and by the right Mode of
        // the last GroupNode2 in the first row. lastCell is read whenever firstCell exists, so
        // such a table is expected to have that last cell as well.
        if (IsLegacyLayout())
        {
            GroupNode2 firstCell = ((LinkedNode)this).Element.Leaves(true).FirstOrDefault(node => node is GroupNode2) as GroupNode2;
            GroupNode2 lastCell = (((LinkedNode)this).Element.Leaves(true).FirstOrDefault(node => node is ContainerNode) as ContainerNode)?.Leaves(true).LastOrDefault(node => node is GroupNode2) as GroupNode2;
            if (firstCell != null)
            {
                width += CacheExtensions.GetOrCreate<NullableSettingsSet>((BoundNode)firstCell.GetAppearance(), state.layers).Mode.Value.Left();
                width += CacheExtensions.GetOrCreate<NullableSettingsSet>((BoundNode)lastCell.GetAppearance(), state.layers).Mode.Value.Right();
            }
        }
        return width;
    }

    /// <summary>
    /// Fixes column widths and percents from the cells' own preferred widths. It works in passes.
    /// Cells covering at most spanLimit free columns are applied first, so single-column cells
    /// settle widths before spanning cells divide the remainder. When a pass changes nothing and
    /// some columns are still free, spanLimit grows by one. The loop ends once a pass changes
    /// nothing with every column fixed, or spanLimit exceeds the column count.
    /// </summary>
    private void CollectColumnWidths(List<double> widths, List<double> percents, List<bool> isFixed, DocumentState state)
    {
        // useDefault marks columns that no cell has given a point or percent width, and minimums
        // collects padding-based minimums. Both lists grow alongside widths, percents and isFixed,
        // so all five share one column index.
        List<bool> useDefault = new List<bool>();
        List<double> minimums = new List<double>();
        // The default column width is the sum of the table's Unit left and right values. It is
        // used for columns left at their defaults when the table is not IsVisible.
        double defaultWidth = GetBounds().Unit.Value.Left() + GetBounds().Unit.Value.Right();
        int spanLimit = 1;
        List<int> freeColumns = new List<int>();
        bool changed = true;
        while (changed)
        {
            changed = false;
            for (int rowIndex = 0; rowIndex < sequence.Items().Count; rowIndex++)
            {
                ContainerNode row = sequence.Items()[rowIndex];
                // Cells start after the row's grid-before columns. column is the first grid column
                // of the current cell and is moved past the cell's span at the end of each
                // iteration.
                int column = row.GetChildList().GetGridBefore();
                for (int cellIndex = 0; cellIndex < row.Context2().Count; cellIndex++, column++)
                {
                    GroupNode2 cell = row.Context2()[cellIndex];
                    NullableSettingsSet cellSettings = CacheExtensions.GetOrCreate<NullableSettingsSet>((BoundNode)cell.GetAppearance(), state.layers);
                    Border2[] cellBorders = CacheExtensions.GetCachedWcArray(cell.GetAppearance().GetBorders(), state.patterns);
                    // The lists grow to cover this cell's span plus the row's grid-after columns,
                    // with new columns unfixed, zero and on defaults. Example: grid-before 1, a
                    // two-column cell at column 1 and grid-after 1 need four entries.
                    while (widths.Count < column + cell.GetColumnCount() + row.GetChildList().GetGridAfter())
                    {
                        widths.Add(0.0);
                        percents.Add(0.0);
                        minimums.Add(0.0);
                        isFixed.Add(false);
                        useDefault.Add(true);
                    }
                    double minimumSum = 0.0;
                    double widthSum = 0.0;
                    double percentSum = 0.0;
                    // lastEmpty starts at the cell's last column and ends as the last spanned
                    // column still at width 0. It is the fallback target when every spanned column
                    // is already fixed.
                    int lastEmpty = column + cell.GetColumnCount() - 1;
                    freeColumns.Clear();
                    for (int k = 0; k < cell.GetColumnCount(); k++)
                    {
                        // widthSum counts only non-zero widths, while percentSum and minimumSum
                        // include every spanned column. The cell's own value is reduced by these
                        // sums before the remainder is shared among the free columns.
                        if (widths[column + k] == 0.0)
                        {
                            lastEmpty = column + k;
                        }
                        else
                        {
                            widthSum += widths[column + k];
                        }
                        percentSum += percents[column + k];
                        minimumSum += minimums[column + k];
                        if (!isFixed[column + k])
                        {
                            freeColumns.Add(column + k);
                        }
                    }
                    // Jumps to the cell's last column; the for statement's column++ then reaches
                    // the next cell's first column. Example: a three-column cell at column 2
                    // leaves column at 5 for the next cell.
                    column += cell.GetColumnCount() - 1;
                    // A cell is applied only when its number of unfixed columns is within
                    // spanLimit. A cell whose columns are all fixed still qualifies and then
                    // updates only the lastEmpty column.
                    if (spanLimit >= freeColumns.Count)
                    {
                        if (freeColumns.Count == 0)
                        {
                            freeColumns.Add(lastEmpty);
                        }
                        // Padding on each side is the larger of half the border width (zero for a
                        // None border) and the cell's Mode value; cellBorders[2] pairs with the
                        // right Mode and cellBorders[0] with the left. Example: a right border of
                        // 2 with right Mode 5 gives 5, and a left border of 12 with left Mode 5
                        // gives 6, so padding is 11.
                        double rightPadding = Math.Max(cellBorders[2].GetStyle() == EdgeKind.None ? 0.0 : cellBorders[2].GetWidth() * 0.5, cellSettings.Mode.Value.Right());
                        double padding = rightPadding + Math.Max(cellBorders[0].GetStyle() == EdgeKind.None ? 0.0 : cellBorders[0].GetWidth() * 0.5, cellSettings.Mode.Value.Left());
                        for (int k = 0; k < freeColumns.Count; k++)
                        {
                            // Each free column's minimum rises to its share of the padding not yet
                            // covered by the spanned minimums. Example: padding 11, minimumSum 0
                            // and two free columns give each column 5.5. When the table is not
                            // IsVisible, 1 is added before sharing.
                            if (GetBounds().IsVisible.Value)
                            {
                                minimums[freeColumns[k]] = Math.Max(minimums[freeColumns[k]], (padding - minimumSum + minimums[freeColumns[k]]) / freeColumns.Count);
                            }
                            else
                            {
                                minimums[freeColumns[k]] = Math.Max(minimums[freeColumns[k]], (1.0 + padding - minimumSum + minimums[freeColumns[k]]) / freeColumns.Count);
                            }
                        }
                        // A point width is divided among the free columns after subtracting the
                        // widths already set on the span. Example: a 300-wide cell over one column
                        // of 100 and two empty columns gives each empty column (300 − 100) / 2 =
                        // 100. The result never drops below the column minimum, and the column
                        // becomes fixed.
                        if (cellSettings.Source.Value.GetUnit() == LengthUnit.Points)
                        {
                            for (int k = 0; k < freeColumns.Count; k++)
                            {
                                widths[freeColumns[k]] = Math.Max(widths[freeColumns[k]], (cellSettings.Source.Value.GetValue() - widthSum + widths[freeColumns[k]]) / freeColumns.Count);
                                widths[freeColumns[k]] = Math.Max(widths[freeColumns[k]], minimums[freeColumns[k]]);
                                useDefault[freeColumns[k]] = false;
                                if (!isFixed[freeColumns[k]])
                                {
                                    isFixed[freeColumns[k]] = true;
                                    changed = true;
                                }
                            }
                        }
                        // A percent cell raises each free column to at least the cell's fraction
                        // minus the percents already on the span, without dividing by the number
                        // of free columns. Example: a 60% cell over a fixed column at 0.2 and one
                        // free column sets the free column to 0.4.
                        if (cellSettings.Source.Value.GetUnit() == LengthUnit.Percent)
                        {
                            for (int k = 0; k < freeColumns.Count; k++)
                            {
                                percents[freeColumns[k]] = Math.Max(percents[freeColumns[k]], cellSettings.Source.Value.GetValue() / 100.0 - percentSum);
                                useDefault[freeColumns[k]] = false;
                                if (!isFixed[freeColumns[k]])
                                {
                                    isFixed[freeColumns[k]] = true;
                                    changed = true;
                                }
                            }
                        }
                    }
                }
            }
            // With no rows, isFixed is empty and All returns true, so the first idle pass ends the
            // loop.
            if (!isFixed.All(flag => flag) && !changed)
            {
                spanLimit++;
                changed = true;
            }
            if (spanLimit > isFixed.Count)
            {
                break;
            }
        }
        // After the passes, columns that no cell sized fall back, when the table is not IsVisible,
        // to the larger of the grid column width and the default width. Grid indices beyond
        // Context2 count as 0.
        for (int i = 0; i < widths.Count; i++)
        {
            if (!GetBounds().IsVisible.Value && useDefault[i])
            {
                widths[i] = Math.Max(sequence.Context2().Count > i ? sequence.Context2()[i].GetWidth() : 0.0, defaultWidth);
            }
        }
    }

    /// <summary>
    /// Fills minWidths, maxWidths and weights per grid column from measured content. Each row is
    /// laid out once with a separate measuring state, and every cell's minimum and maximum content
    /// widths are split over its columns in proportion to the column weights, which start from the
    /// grid widths. The caller owns the three arrays, and they need at least widths.Count entries.
    /// </summary>
    private void MeasureColumns(double[] minWidths, double[] maxWidths, double[] weights, List<double> widths, DocumentState state)
    {
        double[] gridWidths = new double[widths.Count];
        FillGridColumnWidths(gridWidths);
        // The grid counts as empty when there are no columns or the first grid width is 0. In that
        // case the widths from CollectColumnWidths stand in for the grid widths.
        bool gridEmpty = true;
        if (gridWidths.Length > 0 && gridWidths[0] != 0.0)
        {
            gridEmpty = false;
        }
        if (gridEmpty)
        {
            for (int i = 0; i < gridWidths.Length; i++)
            {
                gridWidths[i] = widths[i];
            }
        }
        double defaultWidth = GetBounds().Unit.Value.Left() + GetBounds().Unit.Value.Right();
        for (int i = 0; i < gridWidths.Length; i++)
        {
            // Weights are never below the default width or below 1, so the proportional splits
            // below never divide by zero. Example: a 0-wide grid column with a default width of 7
            // weighs 7.
            weights[i] = Math.Max(Math.Max(gridWidths[i], defaultWidth), 1.0);
        }
        // The measuring state is a Duplicate with isReadOnly, isTagged and isEncrypted set and
        // hinting and smoothing off. In ComputeLayout, isReadOnly skips computing column widths
        // and skips the floating placement steps.
        DocumentState measureState = state.Duplicate();
        measureState.isReadOnly = true;
        measureState.isTagged = true;
        measureState.isEncrypted = true;
        measureState.useHinting = false;
        measureState.useSmoothing = false;
        measureState.markers = sequence.Items();
        // Rows are walked by Next starting from the first item. Each row is laid out in a new
        // GroupLayout, which is never passed to AppendChild here.
        for (ContainerNode row = sequence.Items().FirstOrDefault(); row != null; row = (ContainerNode)row.Next())
        {
            GroupLayout rowLayout = new GroupLayout(this, row, measureState);
            rowLayout.ComputeLayout(measureState);
            // column starts after the row's grid-before columns and advances by each cell's span
            // inside the inner loop.
            int column = ((ContainerNode)((LinkedNode)rowLayout).Element).GetChildList().GetGridBefore();
            foreach (LinkedNode child in rowLayout.Children())
            {
                // Every row child is expected to be a TableCell, since its Element is cast to
                // GroupNode2 without a null check.
                TableCell cellLayout = child as TableCell;
                GroupNode2 cell = (GroupNode2)((LinkedNode)cellLayout).Element;
                NullableSettingsSet cellSettings = CacheExtensions.GetOrCreate<NullableSettingsSet>((BoundNode)cell.GetAppearance(), state.layers);
                // padding is both Mode sides plus half of each side border width. The minimum
                // below adds only the Mode sides, while the maximum adds the full padding.
                double padding = cellSettings.Mode.Value.Left() + cellSettings.Mode.Value.Right() + cell.GetAppearance().GetBorders()[BorderSide.Left].GetWidth() * 0.5 + cell.GetAppearance().GetBorders()[BorderSide.Right].GetWidth() * 0.5;
                double maxWidth = 0.0;
                double minWidth = 0.0;
                // Cells without content children contribute 0 to both widths, which leaves their
                // columns to the grid-based weights.
                if (cellLayout.GetContent().Children().Any())
                {
                    minWidth = MeasureMinWidth(cellLayout.GetContent(), state) + cellSettings.Mode.Value.Left() + cellSettings.Mode.Value.Right();
                    maxWidth = padding + MeasureMaxWidth(cellLayout.GetContent(), state);
                }
                // weightSum covers the cell's columns, so each column receives width × its weight
                // / weightSum. Example: a maximum of 300 over columns weighing 100 and 200 gives
                // 100 and 200.
                double weightSum = 0.0;
                for (int k = 0; k < cell.GetColumnCount(); k++)
                {
                    weightSum += weights[column + k];
                }
                for (int k = 0; k < cell.GetColumnCount(); k++, column++)
                {
                    // Minimums come only from single-column cells. A spanning cell's minimum is
                    // not recorded, while its maximum is spread over every spanned column.
                    if (cell.GetColumnCount() == 1)
                    {
                        minWidths[column] = Math.Max(minWidths[column], minWidth * weights[column] / weightSum);
                    }
                    maxWidths[column] = Math.Max(maxWidths[column], maxWidth * weights[column] / weightSum);
                }
            }
        }
        // Final pass: each weight rises to the measured minimum, and each maximum rises to at
        // least the collected width and the grid width. A column's maximum is therefore never
        // below what the grid or the cells asked for.
        for (int i = 0; i < weights.Length; i++)
        {
            weights[i] = Math.Max(weights[i], minWidths[i]);
            maxWidths[i] = Math.Max(widths[i], maxWidths[i]);
            maxWidths[i] = Math.Max(gridWidths[i], maxWidths[i]);
        }
    }

    /// <summary>
    /// Copies the grid column widths from sequence.Context2() into the array and fills positions
    /// beyond the grid with the default width (Unit left + right). The array's length, not the
    /// grid's size, decides how many entries are written.
    /// </summary>
    private void FillGridColumnWidths(double[] widths)
    {
        double defaultWidth = GetBounds().Unit.Value.Left() + GetBounds().Unit.Value.Right();
        for (int i = 0; i < widths.Length; i++)
        {
            if (sequence.Context2().Count > i)
            {
                widths[i] = sequence.Context2()[i].GetWidth();
            }
            else
            {
                widths[i] = defaultWidth;
            }
        }
    }

    /// <summary>
    /// Produces the final width of every grid column; ComputeLayout stores the result in
    /// sequence.offsets. CollectColumnWidths first supplies cell-requested widths and percents. An
    /// IsVisible table measures its content and fits it between the minimum widths and a preferred
    /// width chosen by the Direction unit. Any other table scales grid-based widths by the ratios
    /// to the preferred or natural width.
    /// </summary>
    internal double[] ComputeColumnWidths(DocumentState state)
    {
        List<double> widths = new List<double>();
        List<double> percents = new List<double>();
        List<bool> isFixed = new List<bool>();
        double defaultWidth = GetBounds().Unit.Value.Left() + GetBounds().Unit.Value.Right();
        // This call must come first. It decides the column count that sizes every array below and
        // marks which columns are fixed.
        CollectColumnWidths(widths, percents, isFixed, state);
        double available = GetAvailableWidth(state);
        double preferred = GetPreferredWidth(state);
        // narrower can be true only for Points and Percent widths.
        bool narrower = IsNarrowerThanPreferred(state);
        double[] gridWidths = new double[widths.Count];
        FillGridColumnWidths(gridWidths);
        double[] minWidths = new double[widths.Count];
        double[] maxWidths = new double[widths.Count];
        // IsVisible branch. Columns with a non-zero collected width are passed to
        // ComputeColumnRatios as fixed, through its fixedWidths parameter.
        if (GetBounds().IsVisible.Value)
        {
            double[] weights = new double[widths.Count];
            MeasureColumns(minWidths, maxWidths, weights, widths, state);
            double scale;
            // scale is derived from the weights as measured. The auto-fit below changes weights
            // but keeps this scale.
            List<double> ratios = ComputeColumnRatios(weights, percents, widths, minWidths, maxWidths, out scale, preferred);
            // With no preferred width and room to spare, the columns grow toward their maximum
            // content widths.
            if (preferred == 0.0 && weights.Sum() < available)
            {
                // If all maximums fit, each column takes at least its maximum and the ratios
                // become plain weight shares. If the weights then reach the available width, the
                // ratios from ComputeColumnRatios stay as they are.
                if (maxWidths.Sum() < available)
                {
                    for (int i = 0; i < weights.Length; i++)
                    {
                        weights[i] = Math.Max(weights[i], maxWidths[i]);
                    }
                    if (weights.Sum() < available)
                    {
                        for (int i = 0; i < weights.Length; i++)
                        {
                            ratios[i] = weights[i] / weights.Sum();
                        }
                    }
                }
                else
                {
                    // Otherwise the space left, available minus the weight total, goes to unfixed
                    // columns in proportion to their maximums. Example: available 500, weights
                    // [100, 100] and maximums [300, 300], both unfixed. extra is 300, each column
                    // gets +150, weights become [250, 250], and the ratios are 0.5 each.
                    double extra = available - weights.Sum();
                    double freeMax = 0.0;
                    for (int i = 0; i < weights.Length; i++)
                    {
                        if (!isFixed[i])
                        {
                            freeMax += maxWidths[i];
                        }
                    }
                    for (int i = 0; i < weights.Length; i++)
                    {
                        if (!isFixed[i])
                        {
                            weights[i] += extra / freeMax * maxWidths[i];
                        }
                    }
                    double weightTotal = weights.Sum();
                    for (int i = 0; i < weights.Length; i++)
                    {
                        ratios[i] = weights[i] / weightTotal;
                    }
                }
            }
            // natural is the width the scaled weights produce. With no preferred width it becomes
            // the preferred width. Otherwise scale is raised so the scaled weights reach at least
            // the preferred width.
            double natural = weights.Sum() * scale;
            if (preferred == 0.0)
            {
                preferred = natural;
            }
            else if (scale < preferred / weights.Sum())
            {
                scale = preferred / weights.Sum();
            }
            switch (GetBounds().Direction.Value.GetUnit())
            {
                // Auto: the natural width is used when it fits inside available − Scale, otherwise
                // the width is clamped to available − Scale. narrower is always false for Auto, so
                // the clamp always applies.
                case LengthUnit.Auto:
                    if (natural <= available - GetBounds().Scale.Value)
                    {
                        preferred = natural;
                    }
                    else if (!narrower)
                    {
                        preferred = available - GetBounds().Scale.Value;
                    }
                    break;
                case LengthUnit.Points:
                    // Points: when the minimums alone reach the preferred width, a narrower
                    // container keeps the minimum total, and a wider one uses available − Scale if
                    // that is larger.
                    if (narrower && minWidths.Sum() >= preferred)
                    {
                        preferred = minWidths.Sum();
                    }
                    else if (!narrower && minWidths.Sum() >= preferred)
                    {
                        if (preferred < available - GetBounds().Scale.Value)
                        {
                            preferred = available - GetBounds().Scale.Value;
                        }
                    }
                    else
                    {
                        // Otherwise the point value is used, unless the minimums already cover the
                        // natural width and the point value is at least natural, in which case the
                        // minimum total is used.
                        if (minWidths.Sum() >= natural && GetBounds().Direction.Value.GetValue() >= natural)
                        {
                            preferred = minWidths.Sum();
                            break;
                        }
                        preferred = GetBounds().Direction.Value.GetValue();
                    }
                    break;
                case LengthUnit.Percent:
                    // Percent: the base is the available width, less Scale outside legacy layout.
                    // Minimums that reach the base win in a narrower container. Otherwise the
                    // percent is applied to the base (legacy) or to base + Scale and then reduced
                    // by Scale. Example: 50% with available 410 and Scale 10 gives base 400 and
                    // preferred 0.5 × 410 − 10 = 195.
                    if (IsLegacyLayout())
                    {
                        preferred = available;
                    }
                    else
                    {
                        preferred = available - GetBounds().Scale.Value;
                    }
                    if (narrower && minWidths.Sum() >= preferred)
                    {
                        preferred = minWidths.Sum();
                    }
                    else if (narrower || !(minWidths.Sum() >= preferred))
                    {
                        // When the container is not narrower and the minimums already reach the
                        // base, neither branch runs and preferred stays at the base.
                        if (minWidths.Sum() >= natural)
                        {
                            // target uses the nullable Scale directly, so it is null when Scale
                            // has no value, and the comparison with natural is then false.
                            double? target = GetBounds().Direction.Value.GetValue() / 100.0 * (preferred + GetBounds().Scale) - GetBounds().Scale;
                            if (target >= natural)
                            {
                                preferred = minWidths.Sum();
                                break;
                            }
                        }
                        if (IsLegacyLayout())
                        {
                            preferred = GetBounds().Direction.Value.GetValue() / 100.0 * preferred;
                        }
                        else
                        {
                            preferred = GetBounds().Direction.Value.GetValue() / 100.0 * (preferred + GetBounds().Scale.Value) - GetBounds().Scale.Value;
                        }
                    }
                    break;
            }
            // Minimum widths are returned unchanged when they reach the preferred width in a
            // narrower container, or when they reach it but still fit the available width.
            if ((narrower && minWidths.Sum() >= preferred) || (!narrower && minWidths.Sum() >= preferred && minWidths.Sum() <= available))
            {
                return minWidths.ToArray();
            }
            // This is the remaining case of large minimums: they reach the preferred width and
            // exceed the available width, so they are scaled down to the preferred width. Example:
            // minimums [300, 300], preferred 400 and available 500 give factor 2/3 and widths
            // [200, 200].
            if (!narrower && minWidths.Sum() >= preferred)
            {
                double shrink = preferred / minWidths.Sum();
                for (int i = 0; i < minWidths.Length; i++)
                {
                    minWidths[i] = minWidths[i] * shrink;
                }
                return minWidths.ToArray();
            }
            // growth is how far each column's target width (ratio × scaled total) lies above its
            // minimum. It is negative for a column whose minimum exceeds its share.
            List<double> growth = new List<double>();
            double target2 = weights.Sum() * scale;
            for (int i = 0; i < weights.Length; i++)
            {
                growth.Add(ratios[i] * target2 - minWidths[i]);
            }
            // If the scaled total fits the preferred width, columns take their ratio share of that
            // total directly.
            if (target2 <= preferred)
            {
                for (int i = 0; i < weights.Length; i++)
                {
                    minWidths[i] = ratios[i] * target2;
                }
                return minWidths.ToArray();
            }
            // Otherwise columns start at their minimums and share the room above the minimums in
            // proportion to their growth. Example: ratios [0.5, 0.5], target2 600, preferred 400
            // and minimums [100, 150] give growth [200, 150]. The factor is 150/350, so the widths
            // are about [185.7, 214.3], totalling 400.
            if (target2 > preferred)
            {
                double factor = (preferred - minWidths.Sum()) / growth.Sum();
                for (int i = 0; i < weights.Length; i++)
                {
                    minWidths[i] = minWidths[i] + growth[i] * factor;
                }
                return minWidths.ToArray();
            }
        }
        else
        {
            // Branch for tables that are not IsVisible. Unfixed columns take the grid width or the
            // default width, whichever is larger, and weights are those widths with a floor of 1.
            // No content is measured, so the minWidths and maxWidths passed to ComputeColumnRatios
            // are all zero.
            double[] weights = new double[widths.Count];
            for (int i = 0; i < widths.Count; i++)
            {
                if (!isFixed[i])
                {
                    widths[i] = Math.Max(gridWidths[i], defaultWidth);
                }
                weights[i] = Math.Max(widths[i], 1.0);
            }
            double scale;
            List<double> ratios = ComputeColumnRatios(weights, percents, widths, minWidths, maxWidths, out scale, preferred);
            // A preferred width below 0.001, which includes 0 and the 0.0001 substitute from
            // GetPreferredWidth, means the natural width is used. If that overflows the available
            // width, the table takes the available width, or the raw weight total when even that
            // exceeds available.
            if (preferred < 0.001)
            {
                preferred = weights.Sum() * scale;
                if (preferred > available)
                {
                    if (weights.Sum() > available)
                    {
                        preferred = weights.Sum();
                    }
                    else
                    {
                        preferred = available;
                    }
                }
            }
            // Final widths are the ratios times the preferred width, so they add up to the
            // preferred width whenever the ratios sum to 1.
            for (int i = 0; i < weights.Length; i++)
            {
                minWidths[i] = ratios[i] * preferred;
            }
            return minWidths.ToArray();
        }
        // Reached only when neither target2 comparison above held, which happens when target2 or
        // preferred is NaN. Any NaN width is then replaced by 0.
        for (int i = 0; i < minWidths.Length; i++)
        {
            if (double.IsNaN(minWidths[i]))
            {
                minWidths[i] = 0.0;
            }
        }
        return minWidths.ToArray();
    }

    /// <summary>
    /// Returns the smallest width a layout subtree needs, found recursively. A TableCell adds its
    /// Mode sides and half of each side border to its content's minimum. Row layouts (GroupLayout)
    /// sum their cells, flow nodes give their widest item, and other nodes give the largest child
    /// result.
    /// </summary>
    private double MeasureMinWidth(LayoutNode2 node, DocumentState state)
    {
        double width = 0.0;
        if (node is TableCell)
        {
            NullableSettingsSet settings = CacheExtensions.GetOrCreate<NullableSettingsSet>((BoundNode)((GroupNode2)((LinkedNode)node).Element).GetAppearance(), state.layers);
            GroupNode2 cell = (GroupNode2)((LinkedNode)node).Element;
            width = settings.Mode.Value.Left() + settings.Mode.Value.Right() + cell.GetAppearance().GetBorders()[BorderSide.Left].GetWidth() * 0.5 + cell.GetAppearance().GetBorders()[BorderSide.Right].GetWidth() * 0.5 + MeasureMinWidth(((TableCell)node).GetContent(), state);
            return width;
        }
        foreach (LinkedNode child in node.Children())
        {
            if (child is GroupLayout)
            {
                width = Math.Max(width, ((GroupLayout)child).Children().Sum(item => MeasureMinWidth(item as LayoutNode2, state)));
            }
            else if (child is FlowLayoutNode)
            {
                // Flow nodes without children are skipped; otherwise their widest item counts.
                if (((FlowLayoutNode)child).HasChildren())
                {
                    width = Math.Max(width, ((FlowLayoutNode)child).Children().Max(item => item.GetBounds().Width()));
                }
            }
            else if (child is LayoutNode2)
            {
                // A nested LayoutNode with a point Direction returns that point value at once.
                // This ends the walk over the remaining children instead of taking a maximum.
                if (child is LayoutNode && ((LayoutNode)child).GetBounds().Direction.HasValue)
                {
                    if (((LayoutNode)child).GetBounds().Direction.Value.GetUnit() == LengthUnit.Points)
                    {
                        return ((LayoutNode)child).GetBounds().Direction.Value.GetValue();
                    }
                }
                width = Math.Max(width, MeasureMinWidth((LayoutNode2)child, state));
            }
            else
            {
                // Children of any other kind contribute the width of the node being measured, not
                // the child's own width.
                width = Math.Max(width, ((LinkedNode)node).GetBounds().Width());
            }
        }
        return width;
    }

    /// <summary>
    /// Returns the widest useful width of a subtree, walked like MeasureMinWidth. Here flow nodes
    /// contribute all their items side by side, and a TableCell with a point preferred width
    /// returns that value alone, without adding padding.
    /// </summary>
    private double MeasureMaxWidth(LayoutNode2 node, DocumentState state)
    {
        double width = 0.0;
        if (node is TableCell)
        {
            GroupNode2 cell = (GroupNode2)((LinkedNode)node).Element;
            if (cell.GetAppearance().GetPreferredWidth().GetUnit() == LengthUnit.Points)
            {
                return cell.GetAppearance().GetPreferredWidth().GetValue();
            }
            NullableSettingsSet settings = CacheExtensions.GetOrCreate<NullableSettingsSet>((BoundNode)cell.GetAppearance(), state.layers);
            width = settings.Mode.Value.Left() + settings.Mode.Value.Right() + cell.GetAppearance().GetBorders()[BorderSide.Left].GetWidth() * 0.5 + cell.GetAppearance().GetBorders()[BorderSide.Right].GetWidth() * 0.5 + MeasureMaxWidth(((TableCell)node).GetContent(), state);
            return width;
        }
        foreach (LinkedNode child in node.Children())
        {
            if (child is GroupLayout)
            {
                width = Math.Max(width, ((GroupLayout)child).Children().Sum(item => MeasureMaxWidth(item as LayoutNode2, state)));
            }
            else if (child is FlowLayoutNode)
            {
                // Each flow item of non-zero width adds its width plus its height divided by 5.4;
                // items of zero width add nothing.
                width = Math.Max(width, ((FlowLayoutNode)child).Children().Sum(item => item.GetBounds().Width() != 0.0 ? item.GetBounds().Width() + item.GetBounds().Height() / 5.4 : 0.0));
            }
            else if (child is LayoutNode2)
            {
                width = Math.Max(width, MeasureMaxWidth((LayoutNode2)child, state));
            }
            else
            {
                // As in MeasureMinWidth, children of any other kind contribute the measured node's
                // own width.
                width = Math.Max(width, ((LinkedNode)node).GetBounds().Width());
            }
        }
        return width;
    }

    /// <summary>
    /// Moves each cell's content down inside the cell for bottom or center vertical alignment, once
    /// rows are laid out; Top-aligned cells are left alone. Horizontal-priority cells align by
    /// height. For other Priority values the cell width stands in for the height. Merged cells are
    /// handled once, by the cell that is its own partner.
    /// </summary>
    public void AlignCellContents()
    {
        // There is nothing to align when base.GetPreviousSiblingInOwner() gives no node.
        if (base.GetPreviousSiblingInOwner() == null)
        {
            return;
        }
        foreach (LinkedNode rowNode in Children())
        {
            foreach (TableCell cell in ((GroupLayout)rowNode).Children())
            {
                if (cell.GetColumnInfo().Level.Value == BreakKind2.Top)
                {
                    continue;
                }

                // Cells whose partner is another cell are skipped, so a merged group is aligned
                // only through the cell that is its own partner.
                if (cell.GetPartner() != null && cell.GetPartner() != cell)
                {
                    continue;
                }

                Bounds contentBounds;
                // Horizontal cells align by height. A merged cell measures its space from the
                // extent that GetExtent returns, less the extent owner's bottom margin, and takes
                // its alignment from the partner's Level.
                if (cell.GetColumnInfo().Priority.Value == FontWeight2.Horizontal)
                {
                    if (cell.GetPartner() != null)
                    {
                        Bounds mergedExtent;
                        Margins extentMargins = ((GroupLayout)cell.GetExtent(out mergedExtent).GetOwner()).GetBounds2();
                        GroupLayout2 content = cell.GetContent();
                        contentBounds = ((LinkedNode)content).GetBounds();
                        double space = mergedExtent.Height() - extentMargins.Bottom();
                        double offset;
                        // Bottom alignment places content at space minus content height, and
                        // center alignment at half that. A negative result is clamped to 0, so
                        // content never rises above the cell top. Example: space 90 and content 40
                        // give 50 or 25.
                        if (cell.GetPartner().GetColumnInfo().Level.Value != BreakKind2.Center)
                        {
                            offset = space - contentBounds.Height();
                        }
                        else
                        {
                            offset = (space - contentBounds.Height()) / 2.0;
                        }
                        ((LinkedNode)content).SetBounds(new Bounds(contentBounds.Left(), Math.Max(0.0, offset), contentBounds.Width(), contentBounds.Height()));
                    }
                    else
                    {
                        // A single cell records its content's top, so the elements found below can
                        // be moved by the same distance afterwards.
                        double shift = ((LinkedNode)cell.GetContent()).GetBounds().Top();
                        // First, each non-anchored ContainerElement with bounds that overlaps the
                        // nearest BlockLayout area cuts the content height. The new height is the
                        // smaller of the cell height and the distance from the area top to the
                        // element's bottom.
                        foreach (ContainerElement anchored in cell.GetContent().GetAncestors(true).Where(node => node is ContainerElement))
                        {
                            if (anchored.HasAnchor())
                            {
                                continue;
                            }

                            Bounds? anchoredBounds = ((BoundsSlot)anchored).GetBounds();
                            if (!anchoredBounds.HasValue)
                            {
                                continue;
                            }

                            Bounds area = cell.GetAncestorBounds(node => node is BlockLayout);
                            Bounds value = anchoredBounds.Value;
                            // The overlap test uses closed intervals on both axes, so edges that
                            // merely touch count as overlapping.
                            if (value.Right() >= area.Left() && value.Left() <= area.Right() && value.Top() <= area.Bottom() && value.Bottom() >= area.Top())
                            {
                                double height = Math.Min(((LinkedNode)cell).GetBounds().Height(), value.Bottom() - area.Top());
                                contentBounds = ((LinkedNode)cell.GetContent()).GetBounds();
                                ((LinkedNode)cell.GetContent()).SetBounds(new Bounds(contentBounds.Left(), contentBounds.Top(), contentBounds.Width(), height));
                            }
                        }

                        Margins rowMargins = ((GroupLayout)cell.GetOwner()).GetBounds2();
                        double cellHeight = ((LinkedNode)cell).GetBounds().Height();
                        contentBounds = ((LinkedNode)cell.GetContent()).GetBounds();
                        double offset;
                        // Bottom: cell height minus the row's bottom margin minus content height.
                        // Center: the top margin plus half the free space between the margins.
                        // Example: cell 100, margins 5 and 5 and content 40 give 55 for bottom and
                        // 30 for center.
                        if (cell.GetColumnInfo().Level.Value != BreakKind2.Center)
                        {
                            offset = cellHeight - rowMargins.Bottom() - contentBounds.Height();
                        }
                        else
                        {
                            offset = rowMargins.Top() + (cellHeight - rowMargins.Bottom() - rowMargins.Top() - contentBounds.Height()) / 2.0;
                        }
                        ((LinkedNode)cell.GetContent()).SetBounds(new Bounds(contentBounds.Left(), Math.Max(0.0, offset), contentBounds.Width(), contentBounds.Height()));
                        // shift is the distance the content top moved. The loop below moves each
                        // non-anchored element with bounds by the same amount, keeping its
                        // position relative to the content.
                        shift = ((LinkedNode)cell.GetContent()).GetBounds().Top() - shift;
                        foreach (ContainerElement anchored in cell.GetContent().GetAncestors(true).Where(node => node is ContainerElement))
                        {
                            if (anchored.HasAnchor())
                            {
                                continue;
                            }

                            Bounds? anchoredBounds = ((BoundsSlot)anchored).GetBounds();
                            if (!anchoredBounds.HasValue)
                            {
                                continue;
                            }

                            Bounds value = anchoredBounds.Value;
                            anchored.SetBounds(new Bounds?(new Bounds(value.Left(), value.Top() + shift, value.Width(), value.Height())));
                        }
                    }
                }
                else if (cell.GetPartner() != null && cell.GetPartner() == cell.GetOwner())
                {
                    // For these Priority values the cell width serves as the height, less padding
                    // on one side. The right side is used (the larger of half the right border and
                    // the right Mode) unless Priority is Vertical, which uses the left side. This
                    // branch aligns by the partner's Level.
                    double padding = cell.GetColumnInfo().Priority.Value != FontWeight2.Vertical
                        ? Math.Max(cell.GetBorders()[2].GetWidth() * 0.5, cell.GetColumnInfo().Mode.Value.Right())
                        : Math.Max(cell.GetBorders()[0].GetWidth() * 0.5, cell.GetColumnInfo().Mode.Value.Left());
                    contentBounds = ((LinkedNode)cell.GetContent()).GetBounds();
                    double offset;
                    if (cell.GetPartner().GetColumnInfo().Level.Value != BreakKind2.Center)
                    {
                        offset = ((LinkedNode)cell).GetBounds().Width() - padding - contentBounds.Height();
                    }
                    else
                    {
                        offset = (((LinkedNode)cell).GetBounds().Width() - padding - contentBounds.Height()) / 2.0;
                    }
                    ((LinkedNode)cell.GetContent()).SetBounds(new Bounds(contentBounds.Left(), Math.Max(0.0, offset), contentBounds.Width(), contentBounds.Height()));
                }
                else
                {
                    // Remaining non-Horizontal cells use the same width-based offset with their
                    // own Level. Example: width 60, padding 5 and content height 30 give 25 for
                    // bottom and 12.5 for center.
                    double padding = cell.GetColumnInfo().Priority.Value != FontWeight2.Vertical
                        ? Math.Max(cell.GetBorders()[2].GetWidth() * 0.5, cell.GetColumnInfo().Mode.Value.Right())
                        : Math.Max(cell.GetBorders()[0].GetWidth() * 0.5, cell.GetColumnInfo().Mode.Value.Left());
                    contentBounds = ((LinkedNode)cell.GetContent()).GetBounds();
                    double offset;
                    if (cell.GetColumnInfo().Level.Value != BreakKind2.Center)
                    {
                        offset = ((LinkedNode)cell).GetBounds().Width() - padding - contentBounds.Height();
                    }
                    else
                    {
                        offset = (((LinkedNode)cell).GetBounds().Width() - padding - contentBounds.Height()) / 2.0;
                    }
                    ((LinkedNode)cell.GetContent()).SetBounds(new Bounds(contentBounds.Left(), Math.Max(0.0, offset), contentBounds.Width(), contentBounds.Height()));
                }
            }
        }
    }

    /// <summary>
    /// Re-lays out the content of every cell whose Priority is not Horizontal after giving the
    /// content box the cell's inner height. It must run before AlignCellContents, which reads the
    /// content heights produced here; ComputeLayout calls the two in that order.
    /// </summary>
    public void LayoutRotatedCells(DocumentState state)
    {
        if (base.GetPreviousSiblingInOwner() == null)
        {
            return;
        }
        foreach (LinkedNode rowNode in Children())
        {
            // The Where clause casts every row child to TableCell.
            foreach (TableCell cell in ((GroupLayout)rowNode).Children().Where(node => ((TableCell)node).GetColumnInfo().Priority.Value != FontWeight2.Horizontal))
            {
                // A merged group is laid out once, through the cell that is its own partner.
                if (cell.GetPartner() != null && cell != cell.GetPartner())
                {
                    continue;
                }

                // Each cell lays out with its own Duplicate of the state, with hinting turned off
                // and outlines set to that cell.
                DocumentState cellState = state.Duplicate();
                cellState.useHinting = false;
                cellState.outlines = cell;
                Bounds contentBounds = ((LinkedNode)cell.GetContent()).GetBounds();
                // A merged cell gets the extent height minus this row's top margin and the extent
                // owner's bottom margin. A single cell gets its own height minus both row margins.
                // Example: a cell 80 high with margins 4 and 6 gives 70.
                if (cell.GetPartner() != null && cell == cell.GetPartner())
                {
                    Bounds extent;
                    Margins extentMargins = ((GroupLayout)cell.GetExtent(out extent).GetOwner()).GetBounds2();
                    Margins rowMargins = ((GroupLayout)cell.GetOwner()).GetBounds2();
                    ((LinkedNode)cell.GetContent()).SetBounds(new Bounds(contentBounds.Left(), contentBounds.Top(), contentBounds.Width(), extent.Height() - rowMargins.Top() - extentMargins.Bottom()));
                }
                else
                {
                    Margins rowMargins = ((GroupLayout)cell.GetOwner()).GetBounds2();
                    ((LinkedNode)cell.GetContent()).SetBounds(new Bounds(contentBounds.Left(), contentBounds.Top(), contentBounds.Width(), ((LinkedNode)cell).GetBounds().Height() - rowMargins.Top() - rowMargins.Bottom()));
                }

                cell.GetContent().ComputeLayout(cellState);
            }
        }
    }

    /// <summary>
    /// True when any row reports ContainsEntries. When this is false although rows were added,
    /// ComputeLayout removes the whole table node. The Cast requires every child to be a
    /// GroupLayout.
    /// </summary>
    public new bool GetPreviousSiblingInOwner()
    {
        return Children().Cast<GroupLayout>().Any(row => row.ContainsEntries());
    }

    /// <summary>
    /// Lays out the table for the current page: column widths are fixed once, the node is placed
    /// (with anchor rules for floating tables), and row layouts are added from the resume point
    /// that Unlink gives. It returns Deferred for a deferred row or for the first pass of a
    /// floating table, NextPage when nothing fits, Partial when only some rows were placed, and
    /// otherwise the last row's result.
    /// </summary>
    public override LayoutResult ComputeLayout(DocumentState state)
    {
        // layoutState is the Duplicate handed to the rows. The row loop changes its markers,
        // isLinearized and isCompressed, while no field of state itself is assigned in this
        // method.
        DocumentState layoutState = state.Duplicate();
        LayoutBlock entry = null;
        // Column widths are computed once per SequenceNode. A read-only state never computes them,
        // and while offsets stays null the table takes the width of its widest row after the loop.
        if (sequence.offsets == null && !layoutState.isReadOnly)
        {
            sequence.offsets = ComputeColumnWidths(layoutState);
        }
        // Default position: directly below the preceding sibling, or at 0 when there is none, with
        // left taken from the Scale option.
        double top = ((LinkedNode)this).GetPreviousSiblingInOwner() == null ? 0.0 : ((LinkedNode)this).GetPreviousSiblingInOwner().GetBounds().Bottom();
        double left = GetBounds().Scale.Value;
        LayoutResult result;
        // Floating tables use state.annotations, keyed by the SequenceNode, to remember where they
        // were placed between passes.
        if (sequence.Layout().IsFloating())
        {
            // An entry marked Done means the table was already placed, so this pass returns
            // NextPage without laying out any rows.
            if (state.annotations != null && state.annotations.TryGetValue((CacheKey2)sequence, out entry) && entry.Header == EntryState.Done)
            {
                return LayoutResult.NextPage;
            }

            // An existing entry is marked Visited, and its saved position is applied further down.
            if (entry != null)
            {
                entry.Header = EntryState.Visited;
            }

            // While rows are laid out, the wrapper is made 5000 taller in multi-column sections,
            // or taller by the page's bottom padding on a first visit in other sections. The same
            // amounts are subtracted after the row loop under the same conditions, so both places
            // must change together.
            if (state.pages.GetSection().GetColumns().Count > 1)
            {
                NodeWrapper wrapper = (NodeWrapper)GetAncestors(false).First(node => node is NodeWrapper);
                Bounds wrapperBounds = ((LinkedNode)wrapper).GetBounds();
                ((LinkedNode)wrapper).SetBounds(new Bounds(wrapperBounds.Left(), wrapperBounds.Top(), wrapperBounds.Width(), wrapperBounds.Height() + 5000.0));
            }
            else if (entry == null)
            {
                NodeWrapper wrapper = (NodeWrapper)GetAncestors(false).First(node => node is NodeWrapper);
                Bounds wrapperBounds = ((LinkedNode)wrapper).GetBounds();
                Margins pageMargins = ((LinkedNode)state.navigation).GetPadding();
                ((LinkedNode)wrapper).SetBounds(new Bounds(wrapperBounds.Left(), wrapperBounds.Top(), wrapperBounds.Width(), wrapperBounds.Height() + pageMargins.Bottom()));
            }

            // First visit: the anchor position is computed here. Horizontal placement is skipped
            // for read-only states, which leaves left at Scale.
            if (entry == null)
            {
                double areaWidth = 0.0;
                if (!state.isReadOnly)
                {
                    Matrix horizontal = sequence.Layout().GetHorizontalPosition();
                    AlignmentKind relativeTo = horizontal.GetRelativeTo();
                    double pageWidth = ((LinkedNode)state.navigation).GetBounds().Width();
                    // left is measured in the owner's coordinates. For positions relative to the
                    // Page it starts from minus the owner's left, so that the page edge becomes 0.
                    switch (horizontal.GetAlign())
                    {
                        // Absolute: the offset is measured from the page edge when relative to the
                        // Page, otherwise from the owner's origin. Example: owner left 72 and
                        // offset 36 relative to the Page give left = −72 + 36 = −36.
                        case AlignKind.Absolute:
                            if (GetOwner() is GroupLayout2)
                            {
                                left = relativeTo != AlignmentKind.Page ? 0.0 : -((LinkedNode)GetOwner()).GetBounds().Left();
                                left += horizontal.GetOffset();
                            }
                            else
                            {
                                left = relativeTo != AlignmentKind.Page ? 0.0 : -GetOwner().GetAncestorBounds(node => node is BlockLayout).Left();
                                left += horizontal.GetOffset();
                            }

                            break;

                        // Left and Inside: for a GroupLayout2 owner the page edge or 0; otherwise
                        // the page edge, the BlockLayout ancestor's left for Margin, or 0.
                        case AlignKind.Left:
                        case AlignKind.Inside:
                            if (GetOwner() is GroupLayout2)
                            {
                                left = relativeTo != AlignmentKind.Page ? 0.0 : 0.0 - ((LinkedNode)GetOwner()).GetBounds().Left();
                            }
                            else if (relativeTo == AlignmentKind.Page)
                            {
                                left = 0.0 - GetOwner().GetAncestorBounds(node => node is BlockLayout).Left();
                            }
                            else if (relativeTo == AlignmentKind.Margin)
                            {
                                left = GetOwner().GetAncestorBounds(node => node is BlockLayout).Left();
                            }
                            else
                            {
                                left = 0.0;
                            }

                            break;

                        // Center: the area is the page width for Page, otherwise the owner width,
                        // and the table is centered inside it. Example: area 600 and columns
                        // totalling 400 add 100 to left.
                        case AlignKind.Center:
                            if (GetOwner() is GroupLayout2)
                            {
                                left = relativeTo == AlignmentKind.Page ? 0.0 : base.GetAncestorBounds(node => node is GroupLayout2).Left();
                            }
                            else
                            {
                                left = relativeTo == AlignmentKind.Page ? 0.0 - GetOwner().GetAncestorBounds(node => node is BlockLayout).Left() : 0.0;
                            }

                            areaWidth = relativeTo == AlignmentKind.Page ? pageWidth : ((LinkedNode)GetOwner()).GetBounds().Width();
                            left += (areaWidth - sequence.offsets.Sum()) / 2.0;
                            break;

                        // Right and Outside: the table's right edge is aligned with the area's
                        // right edge. For Page, the area is the page width minus the left of the
                        // nearest BlockLayout or TableCell ancestor.
                        case AlignKind.Right:
                        case AlignKind.Outside:
                            if (GetOwner() is GroupLayout2)
                            {
                                left = relativeTo == AlignmentKind.Page ? 0.0 : base.GetAncestorBounds(node => node is GroupLayout2).Left();
                                areaWidth = relativeTo == AlignmentKind.Page
                                    ? pageWidth - GetOwner().GetAncestorBounds(node => node is BlockLayout || node is TableCell).Left()
                                    : ((LinkedNode)GetOwner()).GetBounds().Width();
                                left = left + areaWidth - sequence.offsets.Sum();
                            }
                            else
                            {
                                left = relativeTo == AlignmentKind.Page ? 0.0 - GetOwner().GetAncestorBounds(node => node is BlockLayout).Left() : 0.0;
                                areaWidth = relativeTo == AlignmentKind.Page
                                    ? pageWidth - GetOwner().GetAncestorBounds(node => node is BlockLayout || node is TableCell).Left()
                                    : ((LinkedNode)GetOwner()).GetBounds().Width();
                                left = left + areaWidth - sequence.offsets.Sum();
                                // Legacy layout not relative to the Page moves the table right by
                                // the smallest right margin among each row's last cell. If reading
                                // those cells throws, left stays without this shift.
                                try
                                {
                                    if (IsLegacyLayout())
                                    {
                                        if (relativeTo != AlignmentKind.Page)
                                        {
                                            double minMargin = double.MaxValue;
                                            foreach (ContainerNode row in sequence.Items())
                                            {
                                                minMargin = Math.Min(minMargin, ((GroupNode2)row.Context2().GetLast()).GetAppearance().GetMargins().Right());
                                            }

                                            left += minMargin;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }

                            break;
                    }
                }

                // Vertical placement from the anchor. Absolute adds the offset to the previous
                // sibling's bottom for Paragraph or uses the offset as is, clamped at 0 inside a
                // GroupLayout2. Top uses the offset for Page, the paragraph block's top, or the
                // block top minus the bottom page margin for Margin.
                AxisSpec vertical = sequence.Layout().GetVerticalPosition();
                switch (vertical.GetAlign())
                {
                    case AxisAlign.Absolute:
                        if (vertical.GetRelativeTo() == Fill.Paragraph)
                        {
                            top = (((LinkedNode)this).GetPreviousSiblingInOwner() == null ? 0.0 : ((LinkedNode)this).GetPreviousSiblingInOwner().GetBounds().Bottom()) + vertical.GetOffset();
                        }
                        else
                        {
                            top = vertical.GetOffset();
                        }

                        if (GetOwner() is GroupLayout2)
                        {
                            top = top < 0.0 ? 0.0 : top;
                        }

                        break;

                    case AxisAlign.Top:
                        if (vertical.GetRelativeTo() == Fill.Page)
                        {
                            top = vertical.GetOffset();
                        }
                        else if (vertical.GetRelativeTo() == Fill.Paragraph)
                        {
                            top = base.GetAncestorBounds(node => node is BlockLayout).Top();
                        }
                        else if (vertical.GetRelativeTo() == Fill.Margin)
                        {
                            top = GetOwner().GetAncestorBounds(node => node is BlockLayout).Top() - state.navigation.GetMetrics().GetMargins().Bottom();
                        }
                        else
                        {
                            top = 0.0;
                        }

                        break;

                    // Center and Bottom start just below the previous sibling plus the top page
                    // margin. Their final position is set after the rows are known, near the end
                    // of the method.
                    case AxisAlign.Center:
                    case AxisAlign.Bottom:
                        top = ((LinkedNode)this).GetPreviousSiblingInOwner() != null
                            ? ((LinkedNode)this).GetPreviousSiblingInOwner().GetBounds().Bottom() + state.navigation.GetMetrics().GetMargins().Top()
                            : 0.0;

                        break;

                    // Inside and Outside keep the top computed from the preceding sibling.
                    case AxisAlign.Inside:
                        break;

                    case AxisAlign.Outside:
                        break;
                }

                // A table with no preceding sibling but with a following node (FindNext) starts at
                // 0.
                if (((LinkedNode)this).GetPreviousSiblingInOwner() == null && FindNext() != null)
                {
                    top = 0.0;
                }
            }
            else
            {
                // Later visit: the stored Footer becomes SavedBounds, Body is reset to its
                // default, and the node sits at the Footer's corner with zero size while its rows
                // are laid out.
                SavedBounds = entry.Footer;
                entry.Body = default(Bounds);
                ((LinkedNode)this).SetBounds(new Bounds(entry.Footer.Left(), entry.Footer.Top(), 0.0, 0.0));
            }
        }

        // Non-floating tables and first visits adjust left and publish the starting box.
        if (entry == null)
        {
            // Legacy layout outside a GroupLayout2 pulls the table left by the first cell's left
            // Mode. A table under an ownerless NodeWrapper is pulled left by the same amount
            // again, and both conditions can apply. Example: a Mode of 5 in both cases moves the
            // table left by 10.
            if (IsLegacyLayout() && !(GetOwner() is GroupLayout2))
            {
                GroupNode2 firstCell = ((LinkedNode)this).Element.Leaves(true).FirstOrDefault(node => node is GroupNode2) as GroupNode2;
                if (firstCell != null)
                {
                    left -= CacheExtensions.GetOrCreate<NullableSettingsSet>((BoundNode)firstCell.GetAppearance(), state.layers).Mode.Value.Left();
                }
            }

            if (GetAncestors(false).Any(node => node is NodeWrapper && ((NodeWrapper)node).GetOwner() == null))
            {
                GroupNode2 firstCell = ((LinkedNode)this).Element.Leaves(true).FirstOrDefault(node => node is GroupNode2) as GroupNode2;
                if (firstCell != null)
                {
                    left -= CacheExtensions.GetOrCreate<NullableSettingsSet>((BoundNode)firstCell.GetAppearance(), state.layers).Mode.Value.Left();
                }
            }

            ((LinkedNode)this).SetBounds(new Bounds(left, top, 0.0, 0.0));
            // Bounds are first set to the bare corner. They are then set 0.01 lower with the table
            // width (the column total, or the owner width when column widths are unknown) and a
            // height of 0 until the rows are measured.
            if (sequence.offsets != null)
            {
                ((LinkedNode)this).SetBounds(new Bounds(left, top + 0.01, sequence.offsets.Sum(), 0.0));
            }
            else
            {
                ((LinkedNode)this).SetBounds(new Bounds(left, top + 0.01, ((LinkedNode)GetOwner()).GetBounds().Width(), 0.0));
            }

            // The node is registered with annotations before the rows are laid out; the Register
            // result is not used here.
            if (state.annotations != null)
            {
                state.annotations.Register(this);
            }
        }

        // hasColumns ends false only when offsets is still null after the rows. That selects the
        // fallback width from the widest row.
        bool hasColumns = true;
        // The row loop usually runs once. It repeats only when the annotations check at its end
        // removes base.GetBounds() and asks for the rows again.
        while (true)
        {
            // Resume point: when Unlink gives a row node, layout continues from that row if its
            // GetDefaultSize is true, or from the next row otherwise, with markers set to that
            // row's parent. Without such a node, layout starts at the first item.
            LinkedNode lastRow = Unlink();
            TreeNode2 row;
            if (lastRow != null)
            {
                layoutState.markers = lastRow.Element.Parent();
                row = lastRow.GetDefaultSize() ? lastRow.Element : lastRow.Element.Next();
            }
            else
            {
                layoutState.markers = sequence.Items();
                row = Enumerable.FirstOrDefault<ContainerNode>((CollectionResolver)layoutState.markers);
            }

            // result starts as Complete, so a table with no remaining rows finishes at once.
            result = LayoutResult.Complete;
            for (; row != null; row = row.Next())
            {
                // Each row layout is appended before its ComputeLayout runs, so a row that does
                // not fit can be removed again below.
                GroupLayout rowLayout = new GroupLayout(this, (ContainerNode)row, layoutState);
                AppendChild(rowLayout);
                result = rowLayout.ComputeLayout(layoutState);
                // A deferred row makes the whole table return Deferred at once, before any code
                // after this loop runs.
                if (result == LayoutResult.Deferred)
                {
                    return LayoutResult.Deferred;
                }

                // A row that must move to the next page, or that split partly although its row may
                // not split and the state is not linearized, is removed. The node from
                // base.GetPreviousSiblingInOwner() is then laid out again and the loop stops.
                if (result == LayoutResult.NextPage || (result == LayoutResult.Partial && !((ContainerNode)((LinkedNode)rowLayout).Element).GetChildList().CanSplit() && !layoutState.isLinearized))
                {
                    rowLayout.Remove();
                    if (base.GetPreviousSiblingInOwner() == null)
                    {
                        break;
                    }

                    row = base.GetPreviousSiblingInOwner().Element;
                    base.GetPreviousSiblingInOwner().ComputeLayout(layoutState);
                    break;
                }

                // Both flags are cleared once a row has been placed, so they affect only the first
                // row of this pass.
                layoutState.isLinearized = false;
                layoutState.isCompressed = false;
                // A partial row stays in place; the node from base.GetPreviousSiblingInOwner() is
                // laid out again, and the loop stops.
                if (result == LayoutResult.Partial)
                {
                    if (base.GetPreviousSiblingInOwner() == null)
                    {
                        break;
                    }

                    base.GetPreviousSiblingInOwner().ComputeLayout(layoutState);
                    break;
                }
            }

            // Undoes the wrapper growth made before the rows, using the same amounts and the same
            // conditions.
            if (sequence.Layout().IsFloating())
            {
                if (state.pages.GetSection().GetColumns().Count > 1)
                {
                    NodeWrapper wrapper = (NodeWrapper)GetAncestors(false).First(node => node is NodeWrapper);
                    Bounds wrapperBounds = ((LinkedNode)wrapper).GetBounds();
                    ((LinkedNode)wrapper).SetBounds(new Bounds(wrapperBounds.Left(), wrapperBounds.Top(), wrapperBounds.Width(), wrapperBounds.Height() - 5000.0));
                }
                else if (entry == null)
                {
                    NodeWrapper wrapper = (NodeWrapper)GetAncestors(false).First(node => node is NodeWrapper);
                    Bounds wrapperBounds = ((LinkedNode)wrapper).GetBounds();
                    Margins pageMargins = ((LinkedNode)state.navigation).GetPadding();
                    ((LinkedNode)wrapper).SetBounds(new Bounds(wrapperBounds.Left(), wrapperBounds.Top(), wrapperBounds.Width(), wrapperBounds.Height() - pageMargins.Bottom()));
                }
            }

            // rowOffset is the Left() of GetBounds2 on the node from
            // base.GetPreviousSiblingInOwner(), and it is added to the table height below.
            double rowOffset = 0.0;
            if (base.GetPreviousSiblingInOwner() != null)
            {
                Margins lastRowMargins = ((GroupLayout)base.GetPreviousSiblingInOwner()).GetBounds2();
                rowOffset = lastRowMargins.Left();
            }

            // extent covers the laid-out rows. Its Width and Bottom become the table's size.
            Bounds extent = ComputeExtent();
            // Without column widths the loop stops here, and the width is set after the loop from
            // the widest row.
            if (sequence.offsets == null)
            {
                hasColumns = false;
                break;
            }

            // A non-Left alignment moves the table within the width available at the wrapper.
            // Right puts the whole difference on the left side, and any other non-Left alignment
            // puts half of it there. Example: area 500 and columns totalling 300 give 200 for
            // Right and 100 for Center.
            if (GetBounds().Alignment.Value != HorizontalAlign.Left)
            {
                NodeWrapper wrapper = (NodeWrapper)GetAncestors(false).First(node => node is NodeWrapper);
                double areaWidth;
                if (wrapper.GetOwner() is LayoutGroup)
                {
                    areaWidth = wrapper.GetOwner().Children().Min(node => node.GetBounds().Width());
                }
                else if (wrapper.GetOwner() is BlockLayout)
                {
                    areaWidth = ((BlockLayout)wrapper.GetOwner()).ComputeContentBounds().Width();
                }
                else if (wrapper.GetOwner() == null)
                {
                    // An ownerless wrapper uses the table's own width, so the offset is 0. The
                    // exception is a table belonging to a DrawableShape, where the shape owner's
                    // Source height is used, less the left and right margins of a RenderSettings
                    // owner.
                    areaWidth = sequence.offsets.Sum();
                    if (((LinkedNode)this).Element.ParentOwner() is DrawableShape)
                    {
                        DrawableShape shape = (DrawableShape)((LinkedNode)this).Element.ParentOwner();
                        areaWidth = shape.GetOwner().Source().Height();
                        if (shape.GetOwner() is RenderSettings)
                        {
                            Margins shapeMargins = ((RenderSettings)shape.GetOwner()).Maximum();
                            areaWidth = areaWidth - shapeMargins.Left() - shapeMargins.Right();
                        }
                    }
                }
                else
                {
                    areaWidth = ((LinkedNode)wrapper).GetBounds().Width();
                }

                double offset = areaWidth - sequence.offsets.Sum();
                if (GetBounds().Alignment.Value != HorizontalAlign.Right)
                {
                    offset /= 2.0;
                }

                ((LinkedNode)this).SetBounds(new Bounds(offset, ((LinkedNode)this).GetBounds().Top(), extent.Width(), extent.Bottom() + rowOffset));
            }
            else
            {
                // A left-aligned table keeps its left and top and takes the extent's size.
                Bounds current = ((LinkedNode)this).GetBounds();
                ((LinkedNode)this).SetBounds(new Bounds(current.Left(), current.Top(), extent.Width(), extent.Bottom() + rowOffset));
            }

            // The loop ends unless annotations accept this node again, base.GetBounds() is set and
            // the owner has more than one child. When all three hold, the base.GetBounds() node is
            // removed and the rows are laid out again.
            if (state.annotations == null || !state.annotations.Register(this) || base.GetBounds() == null || GetOwner().Children().Count() <= 1)
            {
                break;
            }

            base.GetBounds().Remove();
        }

        // Rotated content is re-laid out before vertical alignment, so AlignCellContents sees the
        // final content heights.
        if (hasColumns)
        {
            LayoutRotatedCells(layoutState);
            AlignCellContents();
        }
        else
        {
            // Without column widths the table is as wide as its widest child, or keeps its current
            // width when it has no children.
            Bounds current = ((LinkedNode)this).GetBounds();
            double width = Children().Any() ? Children().Max(node => node.GetBounds().Width()) : current.Width();
            ((LinkedNode)this).SetBounds(new Bounds(current.Left(), current.Top(), width, current.Height()));
        }

        // When rows were added but none ContainsEntries, the table node clears its bounds, removes
        // itself and reports Complete, unless the result was NextPage.
        if (!GetPreviousSiblingInOwner() && HasChildren() && result != LayoutResult.NextPage)
        {
            ((LinkedNode)this).SetBounds(default(Bounds));
            ((LinkedNode)this).Remove();
            return LayoutResult.Complete;
        }

        // Some rows fit before the page break, so the table as a whole reports Partial.
        if (result == LayoutResult.NextPage && HasChildren())
        {
            result = LayoutResult.Partial;
        }

        // Floating finish for states that are not read-only: a first visit stores the box and
        // defers, and a later visit restores it.
        if (sequence.Layout().IsFloating() && !state.isReadOnly)
        {
            if (state.annotations != null && entry == null)
            {
                // In multi-column sections, a table whose bottom passes the page height minus the
                // top padding is moved up to end at that limit, but never above minus the top
                // padding. Example: limit 700, top 650 and height 100 give a new top of 600.
                if (state.pages.GetSection().GetColumns().Count > 1)
                {
                    double limit = state.navigation.GetMetrics().GetPageHeight() - ((LinkedNode)state.navigation).GetPadding().Top();
                    Bounds current = ((LinkedNode)this).GetBounds();
                    if (current.Top() + current.Height() > limit)
                    {
                        double movedTop = Math.Max(-((LinkedNode)state.navigation).GetPadding().Top(), limit - current.Height());
                        ((LinkedNode)this).SetBounds(new Bounds(current.Left(), movedTop, current.Width(), current.Height()));
                    }
                    else
                    {
                        ((LinkedNode)this).SetBounds(new Bounds(current.Left(), current.Top(), current.Width(), current.Height()));
                    }
                }

                // Bottom and Center alignment are resolved only when there is no following node.
                if (FindNext() == null)
                {
                    AxisSpec vertical = sequence.Layout().GetVerticalPosition();
                    if (vertical.GetAlign() == AxisAlign.Bottom || vertical.GetAlign() == AxisAlign.Center)
                    {
                        Bounds area = base.GetAncestorBounds(node => node is BlockLayout);
                        double movedTop = area.Top();
                        double pageHeight = state.navigation.GetMetrics().GetPageHeight();
                        // Page: the page height minus the block's height minus the bottom margin.
                        // Margin: the height between the top and bottom margins minus the table
                        // height. Other anchors keep the block's top.
                        if (vertical.GetRelativeTo() == Fill.Page)
                        {
                            movedTop = pageHeight - area.Height() - state.navigation.GetMetrics().GetMargins().Bottom();
                        }

                        if (vertical.GetRelativeTo() == Fill.Margin)
                        {
                            double usable = state.navigation.GetMetrics().GetPageHeight() - state.navigation.GetMetrics().GetMargins().Top() - state.navigation.GetMetrics().GetMargins().Bottom();
                            movedTop = usable - ((LinkedNode)this).GetBounds().Height();
                        }

                        // Center halves the position after removing the bottom margin. A Partial
                        // centered table returns NextPage at this point, before any annotation is
                        // stored.
                        if (vertical.GetAlign() == AxisAlign.Center)
                        {
                            movedTop = (movedTop - state.navigation.GetMetrics().GetMargins().Bottom()) / 2.0;
                            if (result == LayoutResult.Partial)
                            {
                                return LayoutResult.NextPage;
                            }
                        }

                        Bounds current = ((LinkedNode)this).GetBounds();
                        ((LinkedNode)this).SetBounds(new Bounds(current.Left(), movedTop, current.Width(), current.Height()));
                    }
                }

                // The box and the enclosing block are stored under the SequenceNode, and Deferred
                // is returned. A later pass finds this entry and takes the SavedBounds branch.
                LayoutBlock block = new LayoutBlock();
                block.Footer = ((LinkedNode)this).GetBounds();
                block.Body = base.GetAncestorBounds(node => node is BlockLayout);
                state.annotations.Add((CacheKey2)sequence, block);
                return LayoutResult.Deferred;
            }

            // Later visit: the saved box is restored and the entry records the enclosing block or
            // group shape. Outside a GroupShape the node then collapses to a zero-size box at the
            // previous sibling's bottom, and RenderChildren restores SavedBounds before painting.
            if (state.annotations != null && entry != null)
            {
                ((LinkedNode)this).SetBounds(SavedBounds);
                entry.Body = base.GetAncestorBounds(node => node is BlockLayout || node is GroupShape);
                if (!(GetOwner() is GroupShape))
                {
                    double previousBottom = ((LinkedNode)this).GetPreviousSiblingInOwner() == null ? 0.0 : ((LinkedNode)this).GetPreviousSiblingInOwner().GetBounds().Bottom();
                    ((LinkedNode)this).SetBounds(new Bounds(0.0, previousBottom, 0.0, 0.0));
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Paints the table. It translates to the node's position, repeats the header rows when the
    /// conditions below hold, paints the rows, and then draws the borders over them.
    /// </summary>
    public override void RenderChildren(RenderContext context, PaintState paint, AffineMatrix transform)
    {
        // A floating table gets SavedBounds back and is then given the bounds of its GroupLayout2
        // ancestor, or otherwise of the nearest ChildNode2 or GroupShape ancestor. The last
        // SetBounds is what the translation below uses.
        if (sequence.Layout().IsFloating())
        {
            ((LinkedNode)this).SetBounds(SavedBounds);
            if (GetOwner() is GroupLayout2)
            {
                ((LinkedNode)this).SetBounds(base.GetAncestorBounds(node => node is GroupLayout2));
            }
            else
            {
                ((LinkedNode)this).SetBounds(base.GetAncestorBounds(node => node is ChildNode2 || node is GroupShape));
            }
        }

        // The translation is applied to the result of transform.Clone(), not to the matrix passed
        // in.
        transform = transform.Clone();
        transform.Translate(((LinkedNode)this).GetBounds().Left(), ((LinkedNode)this).GetBounds().Top());
        // Headers repeat only for non-floating tables whose first row is a header and whose
        // FindNext() is a LayoutNode with children.
        if (!sequence.Layout().IsFloating() && sequence.Items().Count > 0 && sequence.Items()[0].GetChildList().IsHeader() && FindNext() != null && (FindNext() as LayoutNode).HasChildren())
        {
            // Header rows come from the first earlier LayoutNode sibling, starting at the
            // GroupLayout its base GetBounds returns, and are painted in this table's coordinate
            // frame.
            GroupLayout headerRow = ((LayoutNode2)(GetSiblingsBefore(true).FirstOrDefault(node => node is LayoutNode) as LayoutNode)).GetBounds() as GroupLayout;
            int headerSpan = 1;
            // headerSpan grows so that rows merged down from a header row are repeated too.
            // Example: a header row at index 0 with a cell whose Range is 2 makes headerSpan 2, so
            // row 1 is painted even if it is not a header.
            for (int rowIndex = 0; rowIndex < headerSpan || sequence.Items()[rowIndex].GetChildList().IsHeader(); rowIndex++)
            {
                ContainerNode row = sequence.Items()[rowIndex];
                headerSpan = Math.Max(headerSpan, rowIndex + row.Context2().Max(cell => cell.Range()));
                headerRow.RenderChildren(context, paint, transform);
                headerRow = headerRow.GetNextSiblingInOwner() as GroupLayout;
                if (headerRow == null)
                {
                    break;
                }
            }
        }

        // Borders are drawn after the row content, so they are painted on top of it.
        base.RenderChildren(context, paint, transform);
        this.DrawBorders(context, transform);
    }

    /// <summary>
    /// Builds the border and corner grids for the rows on this page, repeated header rows included,
    /// and strokes every cell edge once. Each cell draws its left and top edges and its diagonals;
    /// right edges are drawn in the last column and bottom edges in the last row.
    /// </summary>
    private void DrawBorders(RenderContext context, AffineMatrix transform)
    {
        // headerSpan counts repeated header rows with the same test and span rule as
        // RenderChildren, so the grid rows line up with what was painted; 0 means no repetition.
        int headerSpan = 0;
        if (!sequence.Layout().IsFloating() && sequence.Items().Count > 0 && sequence.Items()[0].GetChildList().IsHeader() && FindNext() != null && (FindNext() as LayoutNode).HasChildren())
        {
            GroupLayout headerRow = ((LayoutNode2)(GetSiblingsBefore(true).FirstOrDefault(node => node is LayoutNode) as LayoutNode)).GetBounds() as GroupLayout;
            headerSpan = 1;
            for (int rowIndex = 0; rowIndex < headerSpan || sequence.Items()[rowIndex].GetChildList().IsHeader(); rowIndex++)
            {
                ContainerNode headerSource = sequence.Items()[rowIndex];
                headerSpan = Math.Max(headerSpan, rowIndex + headerSource.Context2().Max(cell => cell.Range()));
                headerRow = headerRow.GetNextSiblingInOwner() as GroupLayout;
                if (headerRow == null)
                {
                    break;
                }
            }
        }

        List<double> columnEdges = new List<double>();
        int rowCount = Children().Count();
        // A table without row children draws no borders.
        if (rowCount == 0)
        {
            return;
        }

        // columnEdges holds the right x of each column with a non-zero width. Example: offsets
        // [100, 0, 50] give [100, 150], so zero-width columns are dropped.
        double edge = 0.0;
        foreach (double width in sequence.offsets)
        {
            if (width != 0.0)
            {
                edge += width;
                columnEdges.Add(edge);
            }
        }

        // If every width is 0, a single edge at 0 keeps the grid at least one column wide.
        if (columnEdges.Count == 0)
        {
            columnEdges.Add(0.0);
        }

        // Both grids are rebuilt on every call. borders has one row per painted row and eight
        // slots per cell, and joins has one extra row and column for the outer corners.
        this.SetBorders(new Border2[rowCount + headerSpan, columnEdges.Count, 8]);
        CollectBorders();
        this.SetJoins(new bool[rowCount + headerSpan + 1, columnEdges.Count + 1][]);
        this.ComputeJoins(GetBorders());
        // Drawing starts at the first repeated header row when there is one, otherwise at the
        // first body row.
        GroupLayout row;
        if (headerSpan != 0)
        {
            row = ((LayoutNode2)(GetSiblingsBefore(true).FirstOrDefault(node => node is LayoutNode) as LayoutNode)).GetBounds() as GroupLayout;
        }
        else
        {
            row = Children().FirstOrDefault() as GroupLayout;
        }

        double x = 0.0;
        // GetUpperBound gives the last valid index, so both loops include it.
        int lastRow = GetBorders().GetUpperBound(0);
        int lastColumn = GetBorders().GetUpperBound(1);
        for (int i = 0; i <= lastRow; i++)
        {
            x = 0.0;
            for (int j = 0; j <= lastColumn; j++)
            {
                Bounds rowBounds = ((LinkedNode)row).GetBounds();
                // Left edge: its top cap is the wider of the top borders of this cell and the cell
                // to the left. When the corner flags say only one of those arms joins, that arm's
                // width is used instead.
                double startWidth = Math.Max(GetBorders()[i, j, 1].GetWidth(), (j > 0) ? GetBorders()[i, j - 1, 1].GetWidth() : 0.0);
                if (GetJoins()[i, j][0] && j > 0)
                {
                    startWidth = GetBorders()[i, j - 1, 1].GetWidth();
                }

                if (GetJoins()[i, j][2])
                {
                    startWidth = GetBorders()[i, j, 1].GetWidth();
                }

                // The bottom cap uses the bottom borders of this cell and the left neighbour, with
                // the flags of the corner below.
                double endWidth = Math.Max(GetBorders()[i, j, 3].GetWidth(), (j > 0) ? GetBorders()[i, j - 1, 3].GetWidth() : 0.0);
                if (GetJoins()[i + 1, j][0] && j > 0)
                {
                    endWidth = GetBorders()[i, j - 1, 3].GetWidth();
                }

                if (GetJoins()[i + 1, j][2])
                {
                    endWidth = GetBorders()[i, j, 3].GetWidth();
                }

                // The left edge runs from the row top to the row bottom, with each end moved down
                // by half its cap width.
                Point2D start = new Point2D(x, rowBounds.Top() + startWidth * 0.5);
                Point2D end = new Point2D(x, rowBounds.Bottom() + endWidth * 0.5);
                LayoutNode.DrawBorderSegment(context, transform, new Point2D[2] { start, end }, GetBorders()[i, j, 0], GetJoins()[i, j], GetJoins()[i + 1, j], startWidth, endWidth);
                // Top edge: its caps come from the left borders of this cell and the cell above,
                // chosen by the corner's top and bottom flags.
                startWidth = Math.Max(GetBorders()[i, j, 0].GetWidth(), (i > 0) ? GetBorders()[i - 1, j, 0].GetWidth() : 0.0);
                if (GetJoins()[i, j][1] && i > 0)
                {
                    startWidth = GetBorders()[i - 1, j, 0].GetWidth();
                }

                if (GetJoins()[i, j][3])
                {
                    startWidth = GetBorders()[i, j, 0].GetWidth();
                }

                // The right cap uses the right borders of this cell and the cell above, with the
                // next corner's flags.
                endWidth = Math.Max(GetBorders()[i, j, 2].GetWidth(), (i > 0) ? GetBorders()[i - 1, j, 2].GetWidth() : 0.0);
                if (GetJoins()[i, j + 1][1] && i > 0)
                {
                    endWidth = GetBorders()[i - 1, j, 2].GetWidth();
                }

                if (GetJoins()[i, j + 1][3])
                {
                    endWidth = GetBorders()[i, j, 2].GetWidth();
                }

                // The top edge sits half its own width below the row top and spans from x to this
                // column's right edge.
                start = new Point2D(x, rowBounds.Top() + GetBorders()[i, j, 1].GetWidth() * 0.5);
                end = new Point2D(columnEdges[j], rowBounds.Top() + GetBorders()[i, j, 1].GetWidth() * 0.5);
                LayoutNode.DrawBorderSegment(context, transform, new Point2D[2] { start, end }, GetBorders()[i, j, 1], GetJoins()[i, j], GetJoins()[i, j + 1], startWidth, endWidth);
                // Slot 6 runs from the top-left corner to the bottom-right one, and slot 7 from
                // the top-right to the bottom-left; both are drawn with zero caps.
                if (GetBorders()[i, j, 6].GetWidth() != 0.0)
                {
                    startWidth = 0.0;
                    endWidth = 0.0;
                    start = new Point2D(x, rowBounds.Top() + GetBorders()[i, j, 1].GetWidth() * 0.5);
                    end = new Point2D(columnEdges[j], rowBounds.Bottom() + endWidth * 0.5);
                    LayoutNode.DrawBorderSegment(context, transform, new Point2D[2] { start, end }, GetBorders()[i, j, 6], GetJoins()[i, j], GetJoins()[i + 1, j + 1], startWidth, endWidth);
                }

                if (GetBorders()[i, j, 7].GetWidth() != 0.0)
                {
                    startWidth = 0.0;
                    endWidth = 0.0;
                    start = new Point2D(columnEdges[j], rowBounds.Top() + GetBorders()[i, j, 1].GetWidth() * 0.5);
                    end = new Point2D(x, rowBounds.Bottom() + endWidth * 0.5);
                    LayoutNode.DrawBorderSegment(context, transform, new Point2D[2] { start, end }, GetBorders()[i, j, 7], GetJoins()[i, j], GetJoins()[i + 1, j + 1], startWidth, endWidth);
                }

                // The right edge is drawn only for the last grid column or at the row's last child
                // index. Inner right edges are covered by the neighbour's left edge.
                if (j == lastColumn || j == row.Children().Count() - 1)
                {
                    startWidth = GetBorders()[i, j, 1].GetWidth();
                    endWidth = GetBorders()[i, j, 3].GetWidth();
                    start = new Point2D(columnEdges[j], rowBounds.Top() + startWidth * 0.5);
                    end = new Point2D(columnEdges[j], rowBounds.Bottom() + endWidth * 0.5);
                    LayoutNode.DrawBorderSegment(context, transform, new Point2D[2] { start, end }, GetBorders()[i, j, 2], GetJoins()[i, j + 1], GetJoins()[i + 1, j + 1], startWidth, endWidth);
                }

                // The bottom edge is drawn only on the last grid row. Inner bottoms are covered by
                // the next row's top, which CollectBorders copied from them.
                if (i == lastRow)
                {
                    startWidth = GetBorders()[i, j, 0].GetWidth();
                    endWidth = GetBorders()[i, j, 2].GetWidth();
                    start = new Point2D(x, rowBounds.Bottom() + GetBorders()[i, j, 3].GetWidth() * 0.5);
                    end = new Point2D(columnEdges[j], rowBounds.Bottom() + GetBorders()[i, j, 3].GetWidth() * 0.5);
                    LayoutNode.DrawBorderSegment(context, transform, new Point2D[2] { start, end }, GetBorders()[i, j, 3], GetJoins()[i + 1, j], GetJoins()[i + 1, j + 1], startWidth, endWidth);
                }

                x = columnEdges[j];
            }

            // After the last header row the walk jumps to the first body row; otherwise it follows
            // the next sibling.
            if (i == headerSpan - 1)
            {
                row = Children().FirstOrDefault() as GroupLayout;
            }
            else
            {
                row = row.GetNextSibling() as GroupLayout;
            }
        }
    }

    /// <summary>
    /// Fills the corner flags. Corner [i, j] is the top-left corner of cell (i, j), and its four
    /// arms are the left neighbour's top border, the above cell's left border, this cell's top and
    /// this cell's left. Extra passes cover the bottom row of corners, the right column and the
    /// bottom-right corner, with missing arms passed as Border2.None.
    /// </summary>
    private void ComputeJoins(Border2[,,] grid)
    {
        int lastRow = grid.GetUpperBound(0);
        int lastColumn = grid.GetUpperBound(1);
        for (int i = 0; i <= lastRow; i++)
        {
            for (int j = 0; j <= lastColumn; j++)
            {
                GetJoins()[i, j] = this.ResolveJoin((j > 0) ? grid[i, j - 1, 1] : Border2.None, (i > 0) ? grid[i - 1, j, 0] : Border2.None, grid[i, j, 1], grid[i, j, 0]);
            }
        }

        for (int j = 0; j <= lastColumn; j++)
        {
            GetJoins()[lastRow + 1, j] = this.ResolveJoin((j > 0) ? grid[lastRow, j - 1, 3] : Border2.None, grid[lastRow, j, 0], grid[lastRow, j, 3], Border2.None);
        }

        for (int i = 0; i <= lastRow; i++)
        {
            GetJoins()[i, lastColumn + 1] = this.ResolveJoin(grid[i, lastColumn, 1], (i > 0) ? grid[i - 1, lastColumn, 2] : Border2.None, Border2.None, grid[i, lastColumn, 2]);
        }

        GetJoins()[lastRow + 1, lastColumn + 1] = this.ResolveJoin(grid[lastRow, lastColumn, 3], grid[lastRow, lastColumn, 2], Border2.None, Border2.None);
    }

    /// <summary>
    /// Treats two borders as the same when their style and spacing match; width and colour are not
    /// compared.
    /// </summary>
    public bool IsSameBorder(Border2 first, Border2 second)
    {
        if (first.GetStyle() == second.GetStyle() && first.GetSpacing() == second.GetSpacing())
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Decides which arms at a corner form one continuous line. The four arms are sorted by
    /// Border2's own ordering, and the highest-ranked border that matches at least one other arm
    /// through Border2.IsSameBorder wins. Each flag says whether that arm matches the winner.
    /// Example: equal left and right arms ranked highest give {true, false, true, false}.
    /// </summary>
    private bool[] ResolveJoin(Border2 left, Border2 top, Border2 right, Border2 bottom)
    {
        List<Border2> list = new List<Border2> { left, top, right, bottom };
        // Sorting relies on Border2 being comparable; after the sort, list[3] is the
        // highest-ranked arm.
        list.Sort();
        if (list[3].IsSameBorder(list[2]) || list[3].IsSameBorder(list[1]) || list[3].IsSameBorder(list[0]))
        {
            return new bool[4]
            {
                list[3].IsSameBorder(left),
                list[3].IsSameBorder(top),
                list[3].IsSameBorder(right),
                list[3].IsSameBorder(bottom)
            };
        }
        if (list[2].IsSameBorder(list[1]) || list[2].IsSameBorder(list[0]))
        {
            return new bool[4]
            {
                list[2].IsSameBorder(left),
                list[2].IsSameBorder(top),
                list[2].IsSameBorder(right),
                list[2].IsSameBorder(bottom)
            };
        }
        if (list[1].IsSameBorder(list[0]))
        {
            return new bool[4]
            {
                list[1].IsSameBorder(left),
                list[1].IsSameBorder(top),
                list[1].IsSameBorder(right),
                list[1].IsSameBorder(bottom)
            };
        }
        // When no two arms match, the highest-ranked arm wins, and the flags are computed against
        // it.
        return new bool[4]
        {
            list[3].IsSameBorder(left),
            list[3].IsSameBorder(top),
            list[3].IsSameBorder(right),
            list[3].IsSameBorder(bottom)
        };
    }

    /// <summary>
    /// Fills the border grid cell by cell. Each row is walked together with the rows above and
    /// below, keeping pointers to the cells covering the current grid column there (above, below)
    /// and beside it (left, right). Every shared edge is resolved with TableCell.ResolveBorder from
    /// the cell's own border and the neighbour's facing border, and blank outer edges fall back to
    /// the table's default borders.
    /// </summary>
    private void CollectBorders()
    {
        // There is nothing to collect without rows.
        GroupLayout row = Children().FirstOrDefault() as GroupLayout;
        if (row == null)
        {
            return;
        }
        // Uses the same header detection as DrawBorders. When headers repeat, the walk starts at
        // the first header row taken from the earlier LayoutNode.
        int headerSpan = 0;
        if (!sequence.Layout().IsFloating() && sequence.Items().Count > 0 && sequence.Items()[0].GetChildList().IsHeader() && FindNext() != null && (FindNext() as LayoutNode).HasChildren())
        {
            GroupLayout headerRow = ((LayoutNode2)(GetSiblingsBefore(true).FirstOrDefault(node => node is LayoutNode) as LayoutNode)).GetBounds() as GroupLayout;
            row = headerRow;
            headerSpan = 1;
            for (int rowIndex = 0; rowIndex < headerSpan || sequence.Items()[rowIndex].GetChildList().IsHeader(); rowIndex++)
            {
                ContainerNode headerSource = sequence.Items()[rowIndex];
                headerSpan = Math.Max(headerSpan, rowIndex + headerSource.Context2().Max(cell => cell.Range()));
                headerRow = headerRow.GetNextSiblingInOwner() as GroupLayout;
                if (headerRow == null)
                {
                    break;
                }
            }
        }
        TableCell cell = null;
        TableCell left = null;
        TableCell above = null;
        TableCell right = null;
        TableCell below = null;
        // previousRow and nextRow track the neighbours of row. After the last header row, nextRow
        // jumps to this table's first body row.
        GroupLayout previousRow = row.GetPreviousSibling() as GroupLayout;
        GroupLayout nextRow = row.GetNextSiblingInOwner() as GroupLayout;
        for (int i = 0; i <= GetBorders().GetUpperBound(0); i++)
        {
            if (row == null)
            {
                break;
            }
            if (i == headerSpan - 1)
            {
                nextRow = Children().FirstOrDefault() as GroupLayout;
            }

            // column starts at row.GetBounds().Level, and the cells' GetDepth values are compared
            // against it as grid column indices.
            int column = row.GetBounds().Level.Value;
            cell = row.Children().FirstOrDefault() as TableCell;
            for (; column <= GetBorders().GetUpperBound(1); column++)
            {
                if (cell == null)
                {
                    break;
                }

                if (previousRow != null && above == null)
                {
                    above = previousRow.Children().FirstOrDefault() as TableCell;
                }

                // above becomes null when the previous row's current cell starts further right.
                // Otherwise it advances while cells end at or before column, that is, while
                // GetDepth plus column count is at most column.
                if (above != null && above.GetDepth() > column)
                {
                    above = null;
                }
                else
                {
                    while (above != null && above.GetDepth() + ((GroupNode2)((LinkedNode)above).Element).GetColumnCount() <= column)
                    {
                        above = above.GetNextSibling() as TableCell;
                    }
                }

                if (nextRow != null && below == null)
                {
                    below = nextRow.Children().FirstOrDefault() as TableCell;
                }

                // below follows the same rule in the next row.
                if (below != null && below.GetDepth() > column)
                {
                    below = null;
                }
                else
                {
                    while (below != null && below.GetDepth() + ((GroupNode2)((LinkedNode)below).Element).GetColumnCount() <= column)
                    {
                        below = below.GetNextSibling() as TableCell;
                    }
                }

                // right is the cell across the right edge of this column: the next cell when it
                // starts at column + 1, null when this is the last cell and ends here, and
                // otherwise the cell itself, meaning an inner column of a span.
                right = cell;
                if (cell.GetNextSiblingInOwner() != null && (cell.GetNextSiblingInOwner() as TableCell).GetDepth() == column + 1)
                {
                    right = cell.GetNextSibling() as TableCell;
                }
                else if (cell.GetNextSiblingInOwner() == null && cell.GetDepth() + ((GroupNode2)((LinkedNode)cell).Element).GetColumnCount() <= column + 1)
                {
                    // A last cell ending at this column has no right neighbour, so its right edge
                    // falls back to the default border when it is blank.
                    right = null;
                }

                // left follows the same idea: the previous cell when this cell starts at column,
                // and null for a first cell starting here.
                if (cell.GetPreviousSibling() != null && cell.GetDepth() == column)
                {
                    left = cell.GetPreviousSibling() as TableCell;
                }
                else if (cell.GetDepth() != column)
                {
                    // Inside a span the cell is its own left neighbour, so the left-edge step
                    // below is skipped for that column.
                    left = cell;
                }
                else
                {
                    left = null;
                }

                // The top edge is resolved only when the cell's content is owned by the cell. A
                // cell with nothing above and a blank top (None style, no spacing, empty colour)
                // meets the table's default top border. Otherwise the above cell's bottom border,
                // or None, is the neighbour.
                if (cell.GetContent().GetOwner() == cell)
                {
                    Border2 neighbour;
                    if (above == null && cell.GetBorders()[1].GetStyle() == EdgeKind.None && cell.GetBorders()[1].GetSpacing() == 0.0 && cell.GetBorders()[1].GetColor().IsEmpty())
                    {
                        neighbour = sequence.Binding().GetDefaultBorders()[BorderSide.Top];
                    }
                    else
                    {
                        neighbour = (above == null) ? Border2.None : above.GetBorders()[3];
                    }
                    GetBorders()[i, column, 1] = TableCell.ResolveBorder(cell.GetBorders()[1], neighbour);
                }

                // Left and right edges are resolved only on real cell boundaries, with the same
                // default-border fallback for blank outer edges.
                if (cell != left)
                {
                    Border2 neighbour;
                    if (left == null && cell.GetBorders()[0].GetStyle() == EdgeKind.None && cell.GetBorders()[0].GetSpacing() == 0.0 && cell.GetBorders()[0].GetColor().IsEmpty())
                    {
                        neighbour = sequence.Binding().GetDefaultBorders()[BorderSide.Left];
                    }
                    else
                    {
                        neighbour = (left == null) ? Border2.None : left.GetBorders()[2];
                    }
                    GetBorders()[i, column, 0] = TableCell.ResolveBorder(cell.GetBorders()[0], neighbour);
                }

                if (cell != right)
                {
                    Border2 neighbour;
                    if (right == null && cell.GetBorders()[2].GetStyle() == EdgeKind.None && cell.GetBorders()[2].GetSpacing() == 0.0 && cell.GetBorders()[2].GetColor().IsEmpty())
                    {
                        neighbour = sequence.Binding().GetDefaultBorders()[BorderSide.Right];
                    }
                    else
                    {
                        neighbour = (right == null) ? Border2.None : right.GetBorders()[0];
                    }
                    GetBorders()[i, column, 2] = TableCell.ResolveBorder(cell.GetBorders()[2], neighbour);
                }

                // The bottom edge is resolved for cells whose GetCellCount() is 1, cells with a
                // FindPrevious, and cells in a row without a following sibling.
                if (cell.GetCellCount() == 1 || cell.FindPrevious() != null || cell.GetOwner().GetNextSiblingInOwner() == null)
                {
                    Border2 neighbour;
                    if (below == null && cell.GetBorders()[3].GetStyle() == EdgeKind.None && cell.GetBorders()[3].GetSpacing() == 0.0 && cell.GetBorders()[3].GetColor().IsEmpty())
                    {
                        neighbour = sequence.Binding().GetDefaultBorders()[BorderSide.Bottom];
                    }
                    else
                    {
                        neighbour = (below == null) ? Border2.None : below.GetBorders()[1];
                    }
                    GetBorders()[i, column, 3] = TableCell.ResolveBorder(cell.GetBorders()[3], neighbour);
                    // The resolved bottom is also written as the next row's top, which lets
                    // DrawBorders draw bottoms only on the last row.
                    if (nextRow != null)
                    {
                        GetBorders()[i + 1, column, 1] = GetBorders()[i, column, 3];
                    }
                }

                // Slots 4 to 7 are copied without resolution; slots 6 and 7 are the diagonals that
                // DrawBorders draws.
                GetBorders()[i, column, 4] = cell.GetBorders()[4];
                GetBorders()[i, column, 5] = cell.GetBorders()[5];
                GetBorders()[i, column, 6] = cell.GetBorders()[6];
                GetBorders()[i, column, 7] = cell.GetBorders()[7];
                // Each pointer advances once its cell ends at column + 1, ready for the next
                // column.
                if (above != null && above.GetDepth() + ((GroupNode2)((LinkedNode)above).Element).GetColumnCount() <= column + 1)
                {
                    above = above.GetNextSibling() as TableCell;
                }

                if (below != null && below.GetDepth() + ((GroupNode2)((LinkedNode)below).Element).GetColumnCount() <= column + 1)
                {
                    below = below.GetNextSibling() as TableCell;
                }

                if (cell != null && cell.GetDepth() + ((GroupNode2)((LinkedNode)cell).Element).GetColumnCount() <= column + 1)
                {
                    cell = cell.GetNextSibling() as TableCell;
                }
            }

            // The three-row window shifts down by one row.
            previousRow = row;
            row = nextRow;
            if (nextRow != null)
            {
                nextRow = nextRow.GetNextSiblingInOwner() as GroupLayout;
            }
        }
    }

    /// <summary>
    /// Strokes one straight border edge between two points in the border's style. startWidth and
    /// endWidth are the widths of the crossing borders at each end, and startJoins and endJoins are
    /// the corner flags there. Together they decide whether line ends are pulled back by part of
    /// the crossing width or pushed past it, so lines meet at corners. Compound styles draw two or
    /// three parallel lines whose scales and offsets are fractions of the border width.
    /// </summary>
    public static void DrawBorderSegment(RenderContext context, AffineMatrix transform, Point2D[] points, Border2 border, bool[] startJoins, bool[] endJoins, double startWidth, double endWidth)
    {
        // Unset, None and zero-width borders draw nothing.
        if (border.GetStyle() == EdgeKind.Unset || border.GetStyle() == EdgeKind.None || border.GetWidth() == 0.0)
        {
            return;
        }

        DocumentSettings pen = null;
        // Automatic or empty colours are drawn in black.
        if (border.GetColor().IsAutomatic() || border.GetColor().IsEmpty())
        {
            pen = new DocumentSettings(Color.Black);
        }
        else
        {
            pen = new DocumentSettings(border.GetColor());
        }

        // dx and dy are start minus end. A zero dx marks a vertical segment and a zero dy a
        // horizontal one. When both are non-zero the segment is diagonal: Double, Triple and
        // ThinThickThinMedium offset their lines along a computed normal, while the other compound
        // styles draw a single line.
        double dx = points[0].X() - points[1].X();
        double dy = points[0].Y() - points[1].Y();
        EdgeKind style = border.GetStyle();
        // Dashed and dotted styles: a vertical segment starts half the start width lower, or half
        // higher when its own arm joins at the start corner (startJoins[3]). Its end is likewise
        // pulled back unless endJoins[1] is set. Horizontal segments use startJoins[2] and
        // endJoins[0]. Example: a startWidth of 2 moves the start by +1 or −1.
        if (style == EdgeKind.Dotted || style == EdgeKind.Dashed || style == EdgeKind.DashSmall || style == EdgeKind.DashDotStroked || style == EdgeKind.DotDash || style == EdgeKind.DotDotDash)
        {
            if (dx == 0.0 && dy != 0.0)
            {
                double startShift = startWidth / -2.0;
                double endShift = endWidth / -2.0;
                if (startJoins[3])
                {
                    startShift = startWidth * 0.5;
                }
                if (endJoins[1])
                {
                    endShift = endWidth * 0.5;
                }
                points = new Point2D[2]
                {
                    new Point2D(points[0].X(), points[0].Y() - startShift),
                    new Point2D(points[1].X(), points[1].Y() + endShift)
                };
            }
            else if (dx != 0.0 && dy == 0.0)
            {
                double startShift = startWidth * -0.5;
                double endShift = endWidth * -0.5;
                if (startJoins[2])
                {
                    startShift = startWidth * 0.5;
                }
                if (endJoins[0])
                {
                    endShift = endWidth * 0.5;
                }
                points = new Point2D[2]
                {
                    new Point2D(points[0].X() - startShift, points[0].Y()),
                    new Point2D(points[1].X() + endShift, points[1].Y())
                };
            }
        }

        // The pen scale defaults to the full border width, and compound styles overwrite it for
        // each line.
        pen.SetScale(border.GetWidth());
        double gap = border.GetWidth();
        switch (style)
        {
            case EdgeKind.Dotted:
                pen.SetHeaderStyle(DashStyle.Dot);
                break;

            case EdgeKind.Dashed:
                pen.SetHeaderStyle(DashStyle.Dash);
                break;

            case EdgeKind.DashSmall:
                pen.SetHeaderStyle(DashStyle.ShortDash);
                break;

            case EdgeKind.DotDash:
            case EdgeKind.DashDotStroked:
                pen.SetHeaderStyle(DashStyle.DashDot);
                break;

            case EdgeKind.DotDotDash:
                pen.SetHeaderStyle(DashStyle.DashDotDot);
                break;

            // Wave: a single zigzag drawn with pen scale 0.5. It steps 3 units along the segment
            // and swings ±1.5 across it with a period of 6. Example: a vertical segment from y 0
            // to 9 gets vertices at x offsets −1.5, +1.5 and −1.5 for y 0, 3 and 6, then ends at
            // −1.5 at y 9.
            case EdgeKind.Wave:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    gap = border.GetWidth();
                    pen.SetScale(0.5);
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double y = points[0].Y();
                        double x = points[0].X();
                        // The phase at each point comes from the coordinate modulo 6, so the
                        // pattern follows absolute position rather than the segment's start.
                        x += ((points[0].Y() + 66.0) % 6.0 > 3.0) ? (1.5 - points[0].Y() % 3.0) : (points[0].Y() % 3.0 - 1.5);
                        Point2D previous = new Point2D(x, y);
                        y = points[0].Y() - points[0].Y() % 3.0 + 3.0;
                        x = points[0].X() + y % 6.0 - 1.5;
                        Point2D next;
                        // Interior vertices sit on multiples of 3 strictly before the end, and a
                        // last stroke joins the final vertex to the end point at that point's own
                        // phase.
                        while (y < points[1].Y())
                        {
                            next = new Point2D(x, y);
                            context.DrawLine(new Point2D[2] { previous, next }, pen, null, transform);
                            previous = next;
                            y += 3.0;
                            x = points[0].X() + y % 6.0 - 1.5;
                        }

                        x = points[0].X();
                        x += (points[1].Y() % 6.0 > 3.0) ? (1.5 - points[1].Y() % 3.0) : (points[1].Y() % 3.0 - 1.5);
                        next = new Point2D(x, points[1].Y());
                        context.DrawLine(new Point2D[2] { previous, next }, pen, null, transform);
                        return;
                    }

                    // Horizontal waves mirror the vertical ones along x and add 1.5 to every y.
                    if (dx != 0.0 && dy == 0.0)
                    {
                        double y = points[0].Y();
                        double x = points[0].X();
                        y += ((points[0].X() + 666.0) % 6.0 >= 3.0) ? (1.5 - (points[0].X() + 333.0) % 3.0) : ((points[0].X() + 333.0) % 3.0 - 1.5);
                        Point2D previous = new Point2D(x, y + 1.5);
                        x = points[0].X() - (points[0].X() + 33.0) % 3.0 + 3.0;
                        y = points[0].Y() + (x + 666.0) % 6.0 - 1.5;
                        Point2D next;
                        while (x < points[1].X())
                        {
                            next = new Point2D(x, y + 1.5);
                            context.DrawLine(new Point2D[2] { previous, next }, pen, null, transform);
                            previous = next;
                            x += 3.0;
                            y = points[0].Y() + (x + 666.0) % 6.0 - 1.5;
                        }

                        y = points[0].Y();
                        y += ((points[1].X() + 666.0) % 6.0 >= 3.0) ? (1.5 - (points[1].X() + 333.0) % 3.0) : ((points[1].X() + 333.0) % 3.0 - 1.5);
                        next = new Point2D(points[1].X(), y + 1.5);
                        context.DrawLine(new Point2D[2] { previous, next }, pen, null, transform);
                    }

                    return;
                }

                break;

            // DoubleWave: two zigzags like Wave, drawn 0.75 to either side for vertical segments.
            // Ends are pulled back by half the crossing width, or left in place at corners where
            // this arm joins.
            case EdgeKind.DoubleWave:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    gap = border.GetWidth();
                    pen.SetScale(0.5);
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startShift = startWidth / -2.0;
                        double endShift = endWidth / -2.0;
                        if (startJoins[3])
                        {
                            startShift = startWidth * 0.0;
                        }

                        if (endJoins[1])
                        {
                            endShift = endWidth * 0.0;
                        }

                        points = new Point2D[2]
                        {
                            new Point2D(points[0].X(), points[0].Y() - startShift),
                            new Point2D(points[1].X(), points[1].Y() + endShift)
                        };
                        double y = points[0].Y();
                        double x = points[0].X();
                        x += (points[0].Y() % 6.0 >= 3.0) ? (1.5 - points[0].Y() % 3.0) : (points[0].Y() % 3.0 - 1.5);
                        Point2D previous = new Point2D(x, y);
                        y = points[0].Y() - points[0].Y() % 3.0 + 3.0;
                        x = points[0].X() + y % 6.0 - 1.5;
                        Point2D next;
                        // Unlike Wave, this loop also places a vertex exactly at the end
                        // coordinate.
                        while (y <= points[1].Y())
                        {
                            next = new Point2D(x, y);
                            context.DrawLine(new Point2D[2]
                            {
                                new Point2D(previous.X() + 0.75, previous.Y()),
                                new Point2D(next.X() + 0.75, next.Y())
                            }, pen, null, transform);
                            context.DrawLine(new Point2D[2]
                            {
                                new Point2D(previous.X() - 0.75, previous.Y()),
                                new Point2D(next.X() - 0.75, next.Y())
                            }, pen, null, transform);
                            previous = next;
                            y += 3.0;
                            x = points[0].X() + y % 6.0 - 1.5;
                        }

                        x = points[0].X();
                        x += (points[1].Y() % 6.0 >= 3.0) ? (1.5 - points[1].Y() % 3.0) : (points[1].Y() % 3.0 - 1.5);
                        next = new Point2D(x, points[1].Y());
                        context.DrawLine(new Point2D[2]
                        {
                            new Point2D(previous.X() + 0.75, previous.Y()),
                            new Point2D(next.X() + 0.75, next.Y())
                        }, pen, null, transform);
                        context.DrawLine(new Point2D[2]
                        {
                            new Point2D(previous.X() - 0.75, previous.Y()),
                            new Point2D(next.X() - 0.75, next.Y())
                        }, pen, null, transform);
                        return;
                    }

                    // The horizontal pair is offset by +0.75 and +2.25 from the zigzag, which
                    // itself sits 1.5 below the line.
                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startShift = startWidth * -0.5;
                        double endShift = endWidth * -0.5;
                        if (startJoins[2])
                        {
                            startShift = startWidth * 0.0;
                        }

                        if (endJoins[0])
                        {
                            endShift = endWidth * 0.0;
                        }

                        points = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startShift, points[0].Y()),
                            new Point2D(points[1].X() + endShift, points[1].Y())
                        };
                        double y = points[0].Y();
                        double x = points[0].X();
                        y += ((points[0].X() + 666.0) % 6.0 >= 3.0) ? (1.5 - points[0].X() % 3.0) : (points[0].X() % 3.0 - 1.5);
                        Point2D previous = new Point2D(x, y + 1.5);
                        x = points[0].X() - (points[0].X() + 333.0) % 3.0 + 3.0;
                        y = points[0].Y() + (x + 666.0) % 6.0 - 1.5;
                        Point2D next;
                        while (x <= points[1].X())
                        {
                            next = new Point2D(x, y + 1.5);
                            context.DrawLine(new Point2D[2]
                            {
                                new Point2D(previous.X(), previous.Y() + 0.75),
                                new Point2D(next.X(), next.Y() + 0.75)
                            }, pen, null, transform);
                            context.DrawLine(new Point2D[2]
                            {
                                new Point2D(previous.X(), previous.Y() + 2.25),
                                new Point2D(next.X(), next.Y() + 2.25)
                            }, pen, null, transform);
                            previous = next;
                            x += 3.0;
                            y = points[0].Y() + (x + 666.0) % 6.0 - 1.5;
                        }

                        y = points[0].Y();
                        y += ((points[1].X() + 666.0) % 6.0 >= 3.0) ? (1.5 - (points[1].X() + 333.0) % 3.0) : ((points[1].X() + 333.0) % 3.0 - 1.5);
                        next = new Point2D(points[1].X(), y + 1.5);
                        context.DrawLine(new Point2D[2]
                        {
                            new Point2D(previous.X(), previous.Y() + 0.75),
                            new Point2D(next.X(), next.Y() + 0.75)
                        }, pen, null, transform);
                        context.DrawLine(new Point2D[2]
                        {
                            new Point2D(previous.X(), previous.Y() + 2.25),
                            new Point2D(next.X(), next.Y() + 2.25)
                        }, pen, null, transform);
                    }

                    return;
                }

                break;

            // ThinThickSmall: gap is a sixth of the width. A line at four-sixths scale sits one
            // gap before the edge, and a one-sixth line sits 2.5 gaps after it. Example: width 6
            // gives gap 1, a 4-scale line at −1 and a 1-scale line at +2.5.
            case EdgeKind.ThinThickSmall:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    gap = border.GetWidth() / 6.0;
                    pen.SetScale(border.GetWidth() / 6.0 * 4.0);
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        // Vertical ends: each line extends by half the crossing width when the
                        // vertical arm joins but the horizontal arm on that line's side does not
                        // (left arm for the first line, right arm for the second). Otherwise it is
                        // pulled back by half.
                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - gap, points[1].Y() + endA)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() + 2.5 * gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + 2.5 * gap, points[1].Y() + endB)
                        };
                        // Both lines share one pen, so the scale must change between the two
                        // DrawLine calls.
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 6.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        // Horizontal ends: where this arm and the perpendicular arm on a line's
                        // side both join, the end is set to a fixed fraction of the crossing width
                        // (−2/6 at the start, +1/6 at the end). Where only this arm joins, it
                        // extends by half.
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -0.1666666 * 2.0;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -0.1666666 * 2.0;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * 0.1666666;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * 0.1666666;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - gap)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + 2.5 * gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + 2.5 * gap)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 6.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    // Diagonal segments fall back to one line drawn with the scale set for the
                    // first line.
                    context.DrawLine(points, pen, null, transform);
                    return;
                }

                break;

            // ThickThinSmall mirrors ThinThickSmall: the one-sixth line sits 2.5 gaps before the
            // edge and the four-sixths line one gap after it, with the same end rules.
            case EdgeKind.ThickThinSmall:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    gap = border.GetWidth() / 6.0;
                    pen.SetScale(border.GetWidth() / 6.0);
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - 2.5 * gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - 2.5 * gap, points[1].Y() + endA)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() + gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + gap, points[1].Y() + endB)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 6.0 * 4.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -0.1666666 * 2.0;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -0.1666666 * 2.0;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * 0.1666666;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * 0.1666666;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - 2.5 * gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - 2.5 * gap)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + gap)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 6.0 * 4.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    context.DrawLine(points, pen, null, transform);
                    return;
                }

                break;

            // ThinThickMedium: gap is a quarter of the width, with a half-width line at −gap and a
            // quarter-width line at +1.5 gaps. Example: width 4 gives gap 1, a 2-scale line at −1
            // and a 1-scale line at +1.5.
            case EdgeKind.ThinThickMedium:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    gap = border.GetWidth() / 4.0;
                    pen.SetScale(border.GetWidth() / 2.0);
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - gap, points[1].Y() + endA)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() + 1.5 * gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + 1.5 * gap, points[1].Y() + endB)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 4.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        // For this style, horizontal ends where both arms join use −0.25 of the
                        // crossing width at the start and 0 at the end.
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -0.25;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -0.25;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * 0.0;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * 0.0;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - gap)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + 1.5 * gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + 1.5 * gap)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 4.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    context.DrawLine(points, pen, null, transform);
                    return;
                }

                break;

            // ThickThinMedium reverses the pair: a quarter-width line at −1.5 gaps and a
            // half-width line at +gap. Where both arms join, starts use 0 and ends −0.25 of the
            // crossing width.
            case EdgeKind.ThickThinMedium:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    gap = border.GetWidth() / 4.0;
                    pen.SetScale(border.GetWidth() / 4.0);
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - 1.5 * gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - 1.5 * gap, points[1].Y() + endA)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() + gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + gap, points[1].Y() + endB)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 2.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -0.0;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -0.0;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * -0.25;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * -0.25;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - 1.5 * gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - 1.5 * gap)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + gap)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 2.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    context.DrawLine(points, pen, null, transform);
                    return;
                }

                break;

            // ThinThickLarge: gap is a seventh of the width, with a two-sevenths line at −2.5 gaps
            // and a one-seventh line at +3 gaps. Joined horizontal ends use −2.5/7 at the start
            // and −1.5/7 at the end.
            case EdgeKind.ThinThickLarge:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    gap = border.GetWidth() / 7.0;
                    pen.SetScale(border.GetWidth() / 7.0 * 2.0);
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - 2.5 * gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - 2.5 * gap, points[1].Y() + endA)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() + 3.0 * gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + 3.0 * gap, points[1].Y() + endB)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 7.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -2.5 / 7.0;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -2.5 / 7.0;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * -1.5 / 7.0;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * -1.5 / 7.0;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - 2.5 * gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - 2.5 * gap)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + 3.0 * gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + 3.0 * gap)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 7.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    context.DrawLine(points, pen, null, transform);
                    return;
                }

                break;

            // ThickThinLarge: a one-seventh line at −3 gaps and a two-sevenths line at +2.5 gaps.
            // Joined horizontal ends use −1.5/7 at the start and −2.5/7 at the end.
            case EdgeKind.ThickThinLarge:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    gap = border.GetWidth() / 7.0;
                    pen.SetScale(border.GetWidth() / 7.0);
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - 3.0 * gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - 3.0 * gap, points[1].Y() + endA)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() + 2.5 * gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + 2.5 * gap, points[1].Y() + endB)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 7.0 * 2.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -1.5 / 7.0;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -1.5 / 7.0;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * -2.5 / 7.0;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * -2.5 / 7.0;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - 3.0 * gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - 3.0 * gap)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + 2.5 * gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + 2.5 * gap)
                        };
                        context.DrawLine(first, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 7.0 * 2.0);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    context.DrawLine(points, pen, null, transform);
                    return;
                }

                break;

            // Double: two lines at a third of the width, one gap (a third) to either side of the
            // edge. Example: width 3 gives two 1-scale lines at −1 and +1.
            case EdgeKind.Double:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    gap = border.GetWidth() / 3.0;
                    pen.SetScale(border.GetWidth() / 3.0);
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        // Vertical ends are set back by a sixth of the crossing width where both
                        // arms join, pushed on by a sixth where only the vertical arm joins, and
                        // pulled back by half otherwise.
                        if (startJoins[3] && startJoins[0])
                        {
                            startA = startWidth * -0.1666666;
                        }

                        if (startJoins[3] && startJoins[2])
                        {
                            startB = startWidth * -0.1666666;
                        }

                        if (endJoins[1] && endJoins[0])
                        {
                            endA = endWidth * -0.1666666;
                        }

                        if (endJoins[1] && endJoins[2])
                        {
                            endB = endWidth * -0.1666666;
                        }

                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.1666666;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.1666666;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.1666666;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.1666666;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - gap, points[1].Y() + endA)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() + gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + gap, points[1].Y() + endB)
                        };
                        context.DrawLine(first, pen, null, transform);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    // Horizontal ends follow the same pattern, with −0.1666 where both arms join
                    // and a full half-width extension where only this arm joins.
                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endB = endA;
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -0.1666;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -0.1666;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * -0.1666;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * -0.1666;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - gap)
                        };
                        Point2D[] second = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + gap)
                        };
                        context.DrawLine(first, pen, null, transform);
                        context.DrawLine(second, pen, null, transform);
                        return;
                    }

                    // Diagonals are offset along (dy, dx) / (dx + dy). Example: dx = dy = −10
                    // gives 0.5, so each line moves half a gap in both x and y.
                    double normalX = dy / (dx + dy);
                    double normalY = dx / (dx + dy);
                    Point2D[] upper = new Point2D[2]
                    {
                        new Point2D(points[0].X() + gap * normalX, points[0].Y() + gap * normalY),
                        new Point2D(points[1].X() + gap * normalX, points[1].Y() + gap * normalY)
                    };
                    Point2D[] lower = new Point2D[2]
                    {
                        new Point2D(points[0].X() - gap * normalX, points[0].Y() - gap * normalY),
                        new Point2D(points[1].X() - gap * normalX, points[1].Y() - gap * normalY)
                    };
                    context.DrawLine(upper, pen, null, transform);
                    context.DrawLine(lower, pen, null, transform);
                    return;
                }

                break;

            // Triple: three lines at a fifth of the width each, placed at −gap, 0 and +gap, where
            // gap is two-fifths of the width. Example: width 5 gives three 1-scale lines at −2, 0
            // and +2. Outer ends use −0.3 where both arms join and +0.5 where only this arm joins.
            case EdgeKind.Triple:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    pen.SetScale(border.GetWidth() / 5.0);
                    gap = border.GetWidth() / 5.0 * 2.0;
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startMid = startA;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endMid = endA;
                        double endB = endA;
                        if (startJoins[3] && startJoins[0])
                        {
                            startA = startWidth * -0.3;
                        }

                        if (startJoins[3] && startJoins[2])
                        {
                            startB = startWidth * -0.3;
                        }

                        if (endJoins[1] && endJoins[0])
                        {
                            endA = endWidth * -0.3;
                        }

                        if (endJoins[1] && endJoins[2])
                        {
                            endB = endWidth * -0.3;
                        }

                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        // The middle line's end depends only on whether this arm joins; it then
                        // moves a tenth of the crossing width past the corner.
                        if (startJoins[3])
                        {
                            startMid = startWidth * 0.1;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1])
                        {
                            endMid = endWidth * 0.1;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - gap, points[1].Y() + endA)
                        };
                        Point2D[] middle = new Point2D[2]
                        {
                            new Point2D(points[0].X(), points[0].Y() - startMid),
                            new Point2D(points[1].X(), points[1].Y() + endMid)
                        };
                        Point2D[] last = new Point2D[2]
                        {
                            new Point2D(points[0].X() + gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + gap, points[1].Y() + endB)
                        };
                        context.DrawLine(first, pen, null, transform);
                        context.DrawLine(middle, pen, null, transform);
                        context.DrawLine(last, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startMid = startA;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endMid = endA;
                        double endB = endA;
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -0.3;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -0.3;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * -0.3;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * -0.3;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2])
                        {
                            startMid = startWidth * 0.1;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0])
                        {
                            endMid = endWidth * 0.1;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - gap)
                        };
                        Point2D[] middle = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startMid, points[0].Y()),
                            new Point2D(points[1].X() + endMid, points[1].Y())
                        };
                        Point2D[] last = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + gap)
                        };
                        context.DrawLine(first, pen, null, transform);
                        context.DrawLine(middle, pen, null, transform);
                        context.DrawLine(last, pen, null, transform);
                        return;
                    }

                    // Diagonal triples use the same normal as Double, with the middle line left on
                    // the edge.
                    double normalX = dy / (dx + dy);
                    double normalY = dx / (dx + dy);
                    Point2D[] upper = new Point2D[2]
                    {
                        new Point2D(points[0].X() + gap * normalX, points[0].Y() + gap * normalY),
                        new Point2D(points[1].X() + gap * normalX, points[1].Y() + gap * normalY)
                    };
                    Point2D[] center = new Point2D[2]
                    {
                        new Point2D(points[0].X(), points[0].Y()),
                        new Point2D(points[1].X(), points[1].Y())
                    };
                    Point2D[] lower = new Point2D[2]
                    {
                        new Point2D(points[0].X() - gap * normalX, points[0].Y() - gap * normalY),
                        new Point2D(points[1].X() - gap * normalX, points[1].Y() - gap * normalY)
                    };
                    context.DrawLine(upper, pen, null, transform);
                    context.DrawLine(center, pen, null, transform);
                    context.DrawLine(lower, pen, null, transform);
                    return;
                }

                break;

            // ThinThickThinMedium: outer lines at a sixth of the width sit ±0.41666 of the width
            // from the edge, and the middle line is a third wide. Joined ends use −1/3 and +1/2
            // for the outer lines and +1/6 for the middle.
            case EdgeKind.ThinThickThinMedium:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    pen.SetScale(border.GetWidth() / 6.0);
                    gap = border.GetWidth() * 0.41666666666;
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startMid = startA;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endMid = endA;
                        double endB = endA;
                        if (startJoins[3] && startJoins[0])
                        {
                            startA = startWidth * -0.33333333333;
                        }

                        if (startJoins[3] && startJoins[2])
                        {
                            startB = startWidth * -0.33333333333;
                        }

                        if (endJoins[1] && endJoins[0])
                        {
                            endA = endWidth * -0.33333333333;
                        }

                        if (endJoins[1] && endJoins[2])
                        {
                            endB = endWidth * -0.33333333333;
                        }

                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[3])
                        {
                            startMid = startWidth * 0.16666666666;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1])
                        {
                            endMid = endWidth * 0.16666666666;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - gap, points[1].Y() + endA)
                        };
                        Point2D[] middle = new Point2D[2]
                        {
                            new Point2D(points[0].X(), points[0].Y() - startMid),
                            new Point2D(points[1].X(), points[1].Y() + endMid)
                        };
                        Point2D[] last = new Point2D[2]
                        {
                            new Point2D(points[0].X() + gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + gap, points[1].Y() + endB)
                        };
                        // The outer lines are drawn before the shared pen's scale is raised for
                        // the middle line, so the order of these calls matters.
                        context.DrawLine(first, pen, null, transform);
                        context.DrawLine(last, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 3.0);
                        context.DrawLine(middle, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startMid = startA;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endMid = endA;
                        double endB = endA;
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -0.33333333333;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -0.33333333333;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * -0.33333333333;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * -0.33333333333;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2])
                        {
                            startMid = startWidth * 0.16666666666;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0])
                        {
                            endMid = endWidth * 0.16666666666;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - gap)
                        };
                        Point2D[] middle = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startMid, points[0].Y()),
                            new Point2D(points[1].X() + endMid, points[1].Y())
                        };
                        Point2D[] last = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + gap)
                        };
                        context.DrawLine(first, pen, null, transform);
                        context.DrawLine(last, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 3.0);
                        context.DrawLine(middle, pen, null, transform);
                        return;
                    }

                    double normalX = dy / (dx + dy);
                    double normalY = dx / (dx + dy);
                    Point2D[] upper = new Point2D[2]
                    {
                        new Point2D(points[0].X() + gap * normalX, points[0].Y() + gap * normalY),
                        new Point2D(points[1].X() + gap * normalX, points[1].Y() + gap * normalY)
                    };
                    Point2D[] center = new Point2D[2]
                    {
                        new Point2D(points[0].X(), points[0].Y()),
                        new Point2D(points[1].X(), points[1].Y())
                    };
                    Point2D[] lower = new Point2D[2]
                    {
                        new Point2D(points[0].X() - gap * normalX, points[0].Y() - gap * normalY),
                        new Point2D(points[1].X() - gap * normalX, points[1].Y() - gap * normalY)
                    };
                    context.DrawLine(upper, pen, null, transform);
                    context.DrawLine(lower, pen, null, transform);
                    pen.SetScale(border.GetWidth() / 3.0);
                    context.DrawLine(center, pen, null, transform);
                    return;
                }

                break;

            // ThinThickThinLarge: outer lines at a twelfth of the width sit ±5.5 twelfths from the
            // edge, and the middle line is a sixth wide. Joined ends use −5/12, +1/2 and +1/12,
            // and diagonals fall back to one line at the twelfth-width scale.
            case EdgeKind.ThinThickThinLarge:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    pen.SetScale(border.GetWidth() / 12.0);
                    gap = border.GetWidth() / 12.0;
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startMid = startA;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endMid = endA;
                        double endB = endA;
                        if (startJoins[3] && startJoins[0])
                        {
                            startA = startWidth * -5.0 / 12.0;
                        }

                        if (startJoins[3] && startJoins[2])
                        {
                            startB = startWidth * -5.0 / 12.0;
                        }

                        if (endJoins[1] && endJoins[0])
                        {
                            endA = endWidth * -5.0 / 12.0;
                        }

                        if (endJoins[1] && endJoins[2])
                        {
                            endB = endWidth * -5.0 / 12.0;
                        }

                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[3])
                        {
                            startMid = startWidth / 12.0;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1])
                        {
                            endMid = endWidth / 12.0;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - 5.5 * gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - 5.5 * gap, points[1].Y() + endA)
                        };
                        Point2D[] middle = new Point2D[2]
                        {
                            new Point2D(points[0].X(), points[0].Y() - startMid),
                            new Point2D(points[1].X(), points[1].Y() + endMid)
                        };
                        Point2D[] last = new Point2D[2]
                        {
                            new Point2D(points[0].X() + 5.5 * gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + 5.5 * gap, points[1].Y() + endB)
                        };
                        context.DrawLine(first, pen, null, transform);
                        context.DrawLine(last, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 6.0);
                        context.DrawLine(middle, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startMid = startA;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endMid = endA;
                        double endB = endA;
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -5.0 / 12.0;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -5.0 / 12.0;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * -5.0 / 12.0;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * -5.0 / 12.0;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2])
                        {
                            startMid = startWidth / 12.0;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0])
                        {
                            endMid = endWidth / 12.0;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - 5.5 * gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - 5.5 * gap)
                        };
                        Point2D[] middle = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startMid, points[0].Y()),
                            new Point2D(points[1].X() + endMid, points[1].Y())
                        };
                        Point2D[] last = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + 5.5 * gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + 5.5 * gap)
                        };
                        context.DrawLine(first, pen, null, transform);
                        context.DrawLine(last, pen, null, transform);
                        pen.SetScale(border.GetWidth() / 6.0);
                        context.DrawLine(middle, pen, null, transform);
                        return;
                    }

                    context.DrawLine(points, pen, null, transform);
                    return;
                }

                break;

            // Emboss3D: three lines at −gap, 0 and +gap (gap is 1.5 quarters of the width), scaled
            // a quarter, a half and a quarter of the width. The first line uses the border colour,
            // the middle 0.66 of its RGB values and the last 0.33. Automatic or empty colours use
            // Color(170,170,170), Color(85,85,85) and black.
            case EdgeKind.Emboss3D:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    pen.SetScale(border.GetWidth() / 4.0);
                    gap = border.GetWidth() / 4.0 * 1.5;
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startMid = startA;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endMid = endA;
                        double endB = endA;
                        if (startJoins[3] && startJoins[0])
                        {
                            startA = startWidth * -0.25;
                        }

                        if (startJoins[3] && startJoins[2])
                        {
                            startB = startWidth * -0.25;
                        }

                        if (endJoins[1] && endJoins[0])
                        {
                            endA = endWidth * -0.25;
                        }

                        if (endJoins[1] && endJoins[2])
                        {
                            endB = endWidth * -0.25;
                        }

                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[3])
                        {
                            startMid = startWidth * 0.0;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1])
                        {
                            endMid = endWidth * 0.0;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - gap, points[1].Y() + endA)
                        };
                        Point2D[] middle = new Point2D[2]
                        {
                            new Point2D(points[0].X(), points[0].Y() - startMid),
                            new Point2D(points[1].X(), points[1].Y() + endMid)
                        };
                        Point2D[] last = new Point2D[2]
                        {
                            new Point2D(points[0].X() + gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + gap, points[1].Y() + endB)
                        };
                        // A new pen replaces the shared one for each line, built from the colour's
                        // RGB components only.
                        Color color = border.GetColor();
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(new Color(170, 170, 170));
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color(color.R(), color.G(), color.B()));
                        }

                        pen.SetScale(border.GetWidth() / 4.0);
                        context.DrawLine(first, pen, null, transform);
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(new Color(85, 85, 85));
                        }
                        else
                        {
                            // The (byte) cast truncates the scaled components. Example: a red
                            // component of 200 becomes 132 at 0.66.
                            pen = new DocumentSettings(new Color((byte)(color.R() * 0.66), (byte)(color.G() * 0.66), (byte)(color.B() * 0.66)));
                        }

                        pen.SetScale(border.GetWidth() / 2.0);
                        context.DrawLine(middle, pen, null, transform);
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(Color.Black);
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color((byte)(color.R() * 0.33), (byte)(color.G() * 0.33), (byte)(color.B() * 0.33)));
                        }

                        pen.SetScale(border.GetWidth() / 4.0);
                        context.DrawLine(last, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startMid = startA;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endMid = endA;
                        double endB = endA;
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -0.25;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -0.25;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * -0.25;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * -0.25;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2])
                        {
                            startMid = startWidth * 0.0;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0])
                        {
                            endMid = endWidth * 0.0;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - gap)
                        };
                        Point2D[] middle = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startMid, points[0].Y()),
                            new Point2D(points[1].X() + endMid, points[1].Y())
                        };
                        Point2D[] last = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + gap)
                        };
                        Color color = border.GetColor();
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(new Color(170, 170, 170));
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color(color.R(), color.G(), color.B()));
                        }

                        pen.SetScale(border.GetWidth() / 4.0);
                        context.DrawLine(first, pen, null, transform);
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(new Color(85, 85, 85));
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color((byte)(color.R() * 0.66), (byte)(color.G() * 0.66), (byte)(color.B() * 0.66)));
                        }

                        pen.SetScale(border.GetWidth() / 2.0);
                        context.DrawLine(middle, pen, null, transform);
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(Color.Black);
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color((byte)(color.R() * 0.33), (byte)(color.G() * 0.33), (byte)(color.B() * 0.33)));
                        }

                        pen.SetScale(border.GetWidth() / 4.0);
                        context.DrawLine(last, pen, null, transform);
                        return;
                    }

                    // Diagonals are drawn as one line with the quarter-width pen created at the
                    // top of the method, in the border colour, or black when that colour is
                    // automatic or empty.
                    context.DrawLine(points, pen, null, transform);
                    return;
                }

                break;

            // Engrave3D uses the same geometry as Emboss3D with the colour order reversed: the
            // 0.33 (or black) line first and the full colour (or Color(170,170,170)) line last.
            case EdgeKind.Engrave3D:
                pen.SetHeaderStyle(DashStyle.Solid);
                if (points.Length == 2)
                {
                    pen.SetScale(border.GetWidth() / 4.0);
                    gap = border.GetWidth() / 4.0 * 1.5;
                    if (dx == 0.0 && dy != 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startMid = startA;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endMid = endA;
                        double endB = endA;
                        if (startJoins[3] && startJoins[0])
                        {
                            startA = startWidth * -0.25;
                        }

                        if (startJoins[3] && startJoins[2])
                        {
                            startB = startWidth * -0.25;
                        }

                        if (endJoins[1] && endJoins[0])
                        {
                            endA = endWidth * -0.25;
                        }

                        if (endJoins[1] && endJoins[2])
                        {
                            endB = endWidth * -0.25;
                        }

                        if (startJoins[3] && !startJoins[0])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[3])
                        {
                            startMid = startWidth * 0.0;
                        }

                        if (startJoins[3] && !startJoins[2])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[1] && !endJoins[0])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[1])
                        {
                            endMid = endWidth * 0.0;
                        }

                        if (endJoins[1] && !endJoins[2])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - gap, points[0].Y() - startA),
                            new Point2D(points[1].X() - gap, points[1].Y() + endA)
                        };
                        Point2D[] middle = new Point2D[2]
                        {
                            new Point2D(points[0].X(), points[0].Y() - startMid),
                            new Point2D(points[1].X(), points[1].Y() + endMid)
                        };
                        Point2D[] last = new Point2D[2]
                        {
                            new Point2D(points[0].X() + gap, points[0].Y() - startB),
                            new Point2D(points[1].X() + gap, points[1].Y() + endB)
                        };
                        Color color = border.GetColor();
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(Color.Black);
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color((byte)(color.R() * 0.33), (byte)(color.G() * 0.33), (byte)(color.B() * 0.33)));
                        }

                        pen.SetScale(border.GetWidth() / 4.0);
                        context.DrawLine(first, pen, null, transform);
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(new Color(85, 85, 85));
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color((byte)(color.R() * 0.66), (byte)(color.G() * 0.66), (byte)(color.B() * 0.66)));
                        }

                        pen.SetScale(border.GetWidth() / 2.0);
                        context.DrawLine(middle, pen, null, transform);
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(new Color(170, 170, 170));
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color(color.R(), color.G(), color.B()));
                        }

                        pen.SetScale(border.GetWidth() / 4.0);
                        context.DrawLine(last, pen, null, transform);
                        return;
                    }

                    if (dx != 0.0 && dy == 0.0)
                    {
                        double startA = startWidth * -0.5;
                        double startMid = startA;
                        double startB = startA;
                        double endA = endWidth * -0.5;
                        double endMid = endA;
                        double endB = endA;
                        if (startJoins[2] && startJoins[1])
                        {
                            startA = startWidth * -0.25;
                        }

                        if (startJoins[2] && startJoins[3])
                        {
                            startB = startWidth * -0.25;
                        }

                        if (endJoins[0] && endJoins[1])
                        {
                            endA = endWidth * -0.25;
                        }

                        if (endJoins[0] && endJoins[3])
                        {
                            endB = endWidth * -0.25;
                        }

                        if (startJoins[2] && !startJoins[1])
                        {
                            startA = startWidth * 0.5;
                        }

                        if (startJoins[2])
                        {
                            startMid = startWidth * 0.0;
                        }

                        if (startJoins[2] && !startJoins[3])
                        {
                            startB = startWidth * 0.5;
                        }

                        if (endJoins[0] && !endJoins[1])
                        {
                            endA = endWidth * 0.5;
                        }

                        if (endJoins[0])
                        {
                            endMid = endWidth * 0.0;
                        }

                        if (endJoins[0] && !endJoins[3])
                        {
                            endB = endWidth * 0.5;
                        }

                        Point2D[] first = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startA, points[0].Y() - gap),
                            new Point2D(points[1].X() + endA, points[1].Y() - gap)
                        };
                        Point2D[] middle = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startMid, points[0].Y()),
                            new Point2D(points[1].X() + endMid, points[1].Y())
                        };
                        Point2D[] last = new Point2D[2]
                        {
                            new Point2D(points[0].X() - startB, points[0].Y() + gap),
                            new Point2D(points[1].X() + endB, points[1].Y() + gap)
                        };
                        Color color = border.GetColor();
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(Color.Black);
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color((byte)(color.R() * 0.33), (byte)(color.G() * 0.33), (byte)(color.B() * 0.33)));
                        }

                        pen.SetScale(border.GetWidth() / 4.0);
                        context.DrawLine(first, pen, null, transform);
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(new Color(85, 85, 85));
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color((byte)(color.R() * 0.66), (byte)(color.G() * 0.66), (byte)(color.B() * 0.66)));
                        }

                        pen.SetScale(border.GetWidth() / 2.0);
                        context.DrawLine(middle, pen, null, transform);
                        if (color.IsAutomatic() || color.IsEmpty())
                        {
                            pen = new DocumentSettings(new Color(170, 170, 170));
                        }
                        else
                        {
                            pen = new DocumentSettings(new Color(color.R(), color.G(), color.B()));
                        }

                        pen.SetScale(border.GetWidth() / 4.0);
                        context.DrawLine(last, pen, null, transform);
                        return;
                    }

                    context.DrawLine(points, pen, null, transform);
                    return;
                }

                break;

            // Any other style is drawn as a solid line at the full border width.
            default:
                pen.SetHeaderStyle(DashStyle.Solid);
                break;
        }

        // Reached by the default style, by the dashed and dotted styles, and by styles that break
        // out of their case when points does not hold exactly two points.
        context.DrawLine(points, pen, null, transform);
    }
}
