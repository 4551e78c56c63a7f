/*
 * Lays out one group of table cells, with one TableCell child for each entry of
 * tbl_Cell.Context2(). ComputeLayout places the group below its previous sibling, or below
 * repeated header groups, and then builds its cells. The cells are built fresh from column
 * offsets, copied from a layout returned by FindNext, or given their own widths in read-only
 * state. It then lays out each cell whose span ends in this group and sizes the group with
 * GetAncestors(false), which must run after the cells are laid out. Cells that span several groups
 * are chained through GetPartner and a count that drops by one per group, and cachedMargins holds
 * the margins worked out from every entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class GroupLayout : LayoutNode2
{
    /// <summary>
    /// Node whose Context2() entries each become one TableCell; tbl_MemberOf returns it.
    /// </summary>
    private ContainerNode tbl_Cell;
    /// <summary>
    /// Built from the node's child list through the quadro.markers cache; its mode gives the height
    /// rule and its count gives the column where this group's first entry starts.
    /// </summary>
    private StyleOptions PdfRectangle;
    /// <summary>
    /// Filled by the first GetBounds2 call and returned unchanged afterwards, because nothing shown
    /// here clears it.
    /// </summary>
    private Margins? cachedMargins;

    #region Public

    public GroupLayout(LayoutNode2 parentInline, ContainerNode _Tcell, DocumentState quadro)
        : base(parentInline)
    {
        this.tbl_Cell = _Tcell;
        this.PdfRectangle = CacheExtensions.GetOrCreate<StyleOptions>((BoundNode)_Tcell.GetChildList(), quadro.markers);
    }

    public new StyleOptions GetBounds()
    {
        return this.PdfRectangle;
    }

    public override TreeNode2 tbl_MemberOf
    {
        get
        {
            return this.tbl_Cell;
        }
    }

    public bool ContainsEntries()
    {
        // True when any child's GetBounds() is true; every child is cast to TableCell.
        return this.Children().Cast<TableCell>().Any(x => x.GetBounds());
    }

    public override bool GetDefaultSize()
    {
        // With no entries the result is false without asking the children.
        if (this.tbl_Cell.Context2().Count == 0)
            return false;
        return this.Children().Any(x => x.GetDefaultSize());
    }

    // Border of the cell in the previous row that covers the given row's column.
    public Border2 GetSpacingFor(GroupNode2 row, Border2 fallback)
    {
        // Column index of the given entry: the child list's index plus the column counts of the
        // entries before it, so an index of 2 with earlier entries spanning 1 and 3 columns gives
        // 6.
        int maxIndex = this.tbl_Cell.GetChildList().GetIndex();
        maxIndex += ((IEnumerable<GroupNode2>)this.tbl_Cell.Context2())
            .TakeWhile(x => !object.ReferenceEquals(x, row))
            .Sum(x => x.GetColumnCount());

        TableCell cellAbove = null;
        // The previous group's last cell whose depth is no greater than that column is taken as
        // the cell above; without a previous sibling the fallback is returned.
        if (this.GetPreviousSibling() != null)
            cellAbove = (this.GetPreviousSibling() as GroupLayout).Children()
                .LastOrDefault(x => (x as TableCell).GetDepth() <= maxIndex) as TableCell;

        if (cellAbove != null)
            return TableCell.ResolveBorder(cellAbove.GetBorders()[3], fallback);

        return fallback;
    }

    public Border2 DefaultSpacing()
    {
        return Border2.Empty;
    }

    public Margins GetBounds2()
    {
        if (!this.cachedMargins.HasValue)
        {
            // Each value is a maximum over all entries, so the widest border or margin of any
            // entry decides it for the whole group.
            double topWithBorder = 0d;
            double bottomMargin = 0d;
            double bottomWithBorder = 0d;
            double bottomBorder = 0d;
            foreach (GroupNode2 row in this.tbl_Cell.Context2())
            {
                NullableSettingsSet settings = (NullableSettingsSet)((BoundNode)row.GetAppearance()).ClearBinding();
                Border2[] borders = row.GetAppearance().GetBorderSet().GetItems();
                // Border width counts only when its style is not the default, and spacing is
                // always added: a styled width of 1 with spacing 0.5 gives 1.5, and an unstyled
                // one with the same spacing gives 0.5.
                double bottomBorderWidth = (borders[3].GetStyle() == default ? 0d : borders[3].GetWidth()) + borders[3].GetSpacing();

                bottomBorder = Math.Max(bottomBorder, bottomBorderWidth);
                bottomWithBorder = Math.Max(bottomWithBorder, settings.Mode.Value.Bottom() + bottomBorderWidth);
                bottomMargin = Math.Max(bottomMargin, settings.Mode.Value.Bottom());
                // The top value uses GetSpacingFor, so the top border is resolved against the cell
                // above it in the previous group.
                topWithBorder = Math.Max(topWithBorder, row.GetAppearance().GetPadding().Top()
                    + (this.GetSpacingFor(row, borders[1]).GetWidth() + borders[1].GetSpacing()));
            }
            this.cachedMargins = new Margins(bottomBorder, topWithBorder, bottomWithBorder, bottomMargin);
        }
        return this.cachedMargins.Value;
    }

    /// <summary>
    /// Sets the group's height and then stretches every cell to it; force also measures cells that
    /// still span into later groups.
    /// </summary>
    public new void GetAncestors(bool force)
    {
        Bounds bounds;
        MeasureValue rowHeight = this.GetBounds().mode.Value;
        // An exact height is used as given, whatever the cells measure.
        if (rowHeight.GetKind() == CellKind.Exact)
        {
            bounds = ((LinkedNode)this).GetBounds();
            this.SetBounds(new Bounds(bounds.Left(), bounds.Top(), bounds.Width(), rowHeight.GetAmount()));
        }
        else
        {
            double height = 0d;
            if (rowHeight.GetKind() == CellKind.AtLeast)
            {
                Margins margins = this.GetBounds2();
                // An at-least height starts from the amount plus the top and bottom margins, and
                // any taller cell still raises it.
                height = rowHeight.GetAmount() + margins.Top() + margins.Bottom();
            }

            foreach (TableCell cell in this.Children())
            {
                // Cells still spanning into later groups are skipped unless forced, so a tall span
                // does not inflate the groups it starts in.
                if (cell.GetCellCount() > 1 && !force)
                    continue;

                if ((cell.GetCellCount() == 1 && cell.GetPartner() != null) || (cell.GetPartner() != null && force))
                {
                    if (force)
                        cell.UpdateBounds();

                    // When the starting cell shares this cell's owner's owner, only the part below
                    // the start counts: starting group top 0, this group top 30 and cell height 50
                    // contribute 20.
                    if (object.ReferenceEquals(cell.GetPartner().GetOwner().GetOwner(), cell.GetOwner().GetOwner()))
                    {
                        // A cell spanning rows is measured from the row where it starts.
                        double rowShift = ((LinkedNode)cell.GetOwner()).GetBounds().Top()
                            - ((LinkedNode)cell.GetPartner().GetOwner()).GetBounds().Top();
                        height = Math.Max(height, ((LinkedNode)cell).GetBounds().Height() - rowShift);
                    }
                    else
                    {
                        height = Math.Max(height, ((LinkedNode)cell).GetBounds().Height());
                    }
                }
                else
                {
                    height = Math.Max(height, ((LinkedNode)cell).GetBounds().Height());
                }
            }

            bounds = ((LinkedNode)this).GetBounds();
            this.SetBounds(new Bounds(bounds.Left(), bounds.Top(), bounds.Width(), height));
        }

        // Every cell gets top 0 and the group's final height, so all cells in a group are equally
        // tall.
        foreach (TableCell cell in this.Children())
        {
            Bounds cellBounds = ((LinkedNode)cell).GetBounds();
            cell.SetBounds(new Bounds(cellBounds.Left(), 0d, cellBounds.Width(), ((LinkedNode)this).GetBounds().Height()));
        }
    }

    public override LayoutResult ComputeLayout(DocumentState state)
    {
        // On a second pass over an existing group, only cells ending a span (partner set, count 1)
        // are laid out again, and only when the partner's Priority is the default; position and
        // height are left unchanged.
        if (this.HasChildren())
        {
            foreach (TableCell cell in this.Children().Where(x => (x as TableCell).GetPartner() != null && (x as TableCell).GetCellCount() == 1))
            {
                if (cell.GetPartner().GetColumnInfo().Priority.Value != default)
                    continue;

                // The state is duplicated so that setting outlines to the partner does not change
                // the caller's state.
                DocumentState partnerState = state.Duplicate();
                partnerState.outlines = cell.GetPartner();
                TableCell partner = cell.GetPartner();
                LayoutNode anchor = (LayoutNode)((LinkedNode)this).GetAncestors(false).First(x => x is LayoutNode);
                Bounds partnerBounds = partner.GetRelativeBounds(x => object.ReferenceEquals(x, anchor));
                Bounds cellBounds = cell.GetRelativeBounds(x => object.ReferenceEquals(x, anchor));
                Margins partnerRowMargins = ((GroupLayout)partner.GetOwner()).GetBounds2();

                // The content runs from the partner's top to this cell's bottom, measured from the
                // first LayoutNode ancestor: bottom 120, partner top 40, margins 3 and 2 give 75,
                // and the result never goes below 0.
                double contentHeight = Math.Max(0d, cellBounds.Bottom() - partnerBounds.Top() - partnerRowMargins.Top() - this.GetBounds2().Bottom());
                Border2[] borders = partner.GetBorders();
                // Inset is 0.02 plus the larger of the column's mode value and half a styled
                // border: mode 1.5 and border 2 give 1.52.
                double leftInset = 0.02 + Math.Max(partner.GetColumnInfo().Mode.Value.Left(), borders[0].GetStyle() == default ? 0d : borders[0].GetWidth() * 0.5);
                double rightInset = 0.02 + Math.Max(partner.GetColumnInfo().Mode.Value.Right(), borders[2].GetStyle() == default ? 0d : borders[2].GetWidth() * 0.5);

                cell.GetContent().SetBounds(new Bounds(leftInset, partnerRowMargins.Top(),
                    ((LinkedNode)partner).GetBounds().Width() - leftInset - rightInset, contentHeight));
                cell.GetContent().ComputeLayout(partnerState);
            }
            return LayoutResult.Complete;
        }

        // The height starts at 0 here and is set later by GetAncestors.
        if (((LinkedNode)this).GetPreviousSiblingInOwner() == null)
        {
            SequenceNode ownerSequence = this.GetOwner().tbl_MemberOf as SequenceNode;
            // Header offset applies only when the owner's first sequence item is a header and the
            // owner's next layout already has children.
            if (ownerSequence.Items().Count > 0 && ownerSequence.Items()[0].GetChildList().IsHeader()
                && this.GetOwner().FindNext() != null && (this.GetOwner().FindNext() as LayoutNode).HasChildren())
            {
                // Repeated header rows: start below the header rows already placed.
                LayoutNode repeated = this.GetOwner().FindNext().GetSiblingsBefore(true).FirstOrDefault(x => x.IsContinued()) as LayoutNode;
                GroupLayout headerGroup = repeated != null ? (GroupLayout)((LayoutNode2)repeated).GetBounds() : null;
                double offset = 0d;
                int span = 1;
                // Heights of consecutive header groups are summed while item i is a header or lies
                // inside a span started by one: an entry with Range 2 in item 0 makes span 2, so
                // item 1 counts as well.
                for (int i = 0; headerGroup != null && (i < span || ownerSequence.Items()[i].GetChildList().IsHeader()); i++)
                {
                    ContainerNode headerRow = ownerSequence.Items()[i];
                    span = Math.Max(span, i + ((IEnumerable<GroupNode2>)headerRow.Context2()).Max(x => x.Range()));
                    offset += ((LinkedNode)headerGroup).GetBounds().Height();
                    headerGroup = headerGroup.GetNextSiblingInOwner() as GroupLayout;
                    if (headerGroup == null)
                        break;
                }
                this.SetBounds(new Bounds(0d, offset, ((LinkedNode)this.GetOwner()).GetBounds().Width(), 0d));
            }
            else
            {
                this.SetBounds(new Bounds(0d, 0d, ((LinkedNode)this.GetOwner()).GetBounds().Width(), 0d));
            }
        }
        else
        {
            this.SetBounds(new Bounds(0d, ((LinkedNode)this).GetPreviousSiblingInOwner().GetBounds().Bottom(),
                ((LinkedNode)this.GetOwner()).GetBounds().Width(), 0d));
        }

        // Read-only state gives each entry its own width from its appearance, places it at x 0 and
        // sets the group width from the sum of cell widths further on.
        if (state.isReadOnly)
        {
            foreach (GroupNode2 row in this.tbl_Cell.Context2())
            {
                TableCell cell = new TableCell(this, row, state);
                cell.SetCellCount(1);
                this.AppendChild(cell);
                cell.SetBounds(new Bounds(0d, 0d, row.GetAppearance().GetWidth().ToPoints(), ((LinkedNode)this).GetBounds().Height()));
            }
        }
        else if (this.FindNext() == null)
        {
            double position = 0d;
            double[] columnWidths = null;
            SequenceNode sequence = (this.GetOwner() as LayoutNode).tbl_MemberOf as SequenceNode;
            // Without offsets every column width stays 0.
            if (sequence.offsets != null)
                columnWidths = sequence.offsets;

            int column = 0;
            // Skips the columns before this group's start: offsets [50, 80, 60] and count 1 give
            // position 50 and column 1.
            for (; column < this.GetBounds().count.Value; column++)
            {
                if (columnWidths != null)
                    position += columnWidths[column];
            }

            NodeWrapper container = (NodeWrapper)((LinkedNode)this).GetAncestors(false).First(x => x is NodeWrapper);
            Bounds relative = this.GetRelativeBounds(x => object.ReferenceEquals(x, container));

            foreach (GroupNode2 row in this.tbl_Cell.Context2())
            {
                double width = 0d;
                // Each entry uses GetColumnCount columns from the current one, so two columns
                // starting at column 1 give 80 + 60 = 140.
                for (int span = 0; span < row.GetColumnCount(); span++, column++)
                {
                    if (columnWidths != null)
                        width += columnWidths[column];
                }

                TableCell cell = new TableCell(this, row, state);
                cell.SetCellCount(1);
                this.AppendChild(cell);
                cell.SetBounds(new Bounds(position, 0d, width, 0d));
                position += width;
                cell.SetCellCount(row.Range());
                // A cell spanning more than one group becomes its own partner, which marks where
                // the span starts.
                if (row.Range() != 1)
                    cell.SetPartner(cell);

                // The content height is the room left in the NodeWrapper container below this
                // group, less the top and bottom margins, and never goes below 0.
                double contentHeight = Math.Max(0d, ((LinkedNode)container).GetBounds().Height() - relative.Top()
                    - this.GetBounds2().Top() - this.GetBounds2().Bottom());
                Border2[] borders = cell.GetBorders();
                double leftInset = Math.Max(cell.GetColumnInfo().Mode.Value.Left(), borders[0].GetStyle() == default ? 0d : borders[0].GetWidth() * 0.5);
                double rightInset = -0.01 + Math.Max(cell.GetColumnInfo().Mode.Value.Right(), borders[2].GetStyle() == default ? 0d : borders[2].GetWidth() * 0.5);
                cell.GetContent().SetBounds(new Bounds(leftInset, this.GetBounds2().Top(), width - leftInset - rightInset, contentHeight));

                // If the cell at the same depth in the previous group still spans further, this
                // cell continues it.
                if (this.GetPreviousSibling() != null)
                {
                    // Continue a cell that spans down from the previous row.
                    TableCell above = (this.GetPreviousSibling() as GroupLayout).Children()
                        .FirstOrDefault(x => (x as TableCell).GetDepth() == cell.GetDepth()) as TableCell;
                    if (above != null && above.GetPartner() != null && above.GetCellCount() > 1)
                    {
                        // The content object is shared when both cells have the same owner's
                        // owner, and is linked with ConnectTo otherwise.
                        if (object.ReferenceEquals(cell.GetOwner().GetOwner(), above.GetOwner().GetOwner()))
                            cell.SetContent(above.GetContent());
                        else
                            above.GetContent().ConnectTo(cell.GetContent());
                        cell.SetPartner(above.GetPartner());
                        // The count drops by one per group, so a span of 3 reaches 1 in its last
                        // group, where the cell is laid out and measured.
                        cell.SetCellCount(above.GetCellCount() - 1);
                    }
                }
            }
        }
        else
        {
            // Continuation of the layout returned by FindNext: each cell keeps its entry, x,
            // width, partner and count, and its content is linked from the original's.
            GroupLayout source = (GroupLayout)this.FindNext();
            NodeWrapper container = (NodeWrapper)((LinkedNode)this).GetAncestors(false).First(x => x is NodeWrapper);
            Bounds relative = this.GetRelativeBounds(x => object.ReferenceEquals(x, container));

            foreach (TableCell original in source.Children())
            {
                TableCell cell = new TableCell(this, (GroupNode2)original.tbl_MemberOf, state);
                cell.SetCellCount(1);
                this.AppendChild(cell);
                original.GetContent().ConnectTo(cell.GetContent());
                Bounds originalBounds = ((LinkedNode)original).GetBounds();
                cell.SetBounds(new Bounds(originalBounds.Left(), 0d, originalBounds.Width(), 0d));
                cell.SetPartner(original.GetPartner());
                cell.SetCellCount(original.GetCellCount());

                double contentHeight = Math.Max(0d, ((LinkedNode)container).GetBounds().Height() - relative.Top()
                    - this.GetBounds2().Top() - this.GetBounds2().Bottom());
                Border2[] borders = original.GetBorders();
                double leftInset = 0.02 + Math.Max(original.GetColumnInfo().Mode.Value.Left(), borders[0].GetStyle() == default ? 0d : borders[0].GetWidth() * 0.5);
                // The content width is copied from the original content rather than worked out
                // again from insets.
                cell.GetContent().SetBounds(new Bounds(leftInset, this.GetBounds2().Top(),
                    ((LinkedNode)original.GetContent()).GetBounds().Width(), contentHeight));
            }
        }

        LayoutResult result = LayoutResult.Complete;
        foreach (TableCell cell in this.Children())
        {
            // Cells still spanning (count not 1) and cells with a non-default Priority on
            // themselves or their partner are not laid out here.
            if (cell.GetColumnInfo().Priority.Value != default && cell.GetPartner() == null)
                continue;
            if (cell.GetCellCount() != 1)
                continue;
            if (cell.GetPartner() != null && cell.GetPartner().GetColumnInfo().Priority.Value != default)
                continue;

            LayoutResult cellResult = cell.ComputeLayout(state);
            // Failed and Overflow stop the loop at once; Partial is kept as the result while the
            // other cells go on.
            if (cellResult == LayoutResult.Failed)
                return LayoutResult.Failed;
            if (cellResult == LayoutResult.Partial)
            {
                if (cell.GetCellCount() <= 1)
                    result = cellResult;
            }
            else if (cellResult == LayoutResult.Overflow)
            {
                return LayoutResult.Overflow;
            }
        }

        if (state.isReadOnly)
        {
            Bounds bounds = ((LinkedNode)this).GetBounds();
            this.SetBounds(new Bounds(bounds.Left(), bounds.Top(),
                this.Children().Cast<TableCell>().Sum(x => ((LinkedNode)x).GetBounds().Width()), 0d));
        }

        // Height is set only after the cells are laid out, because it depends on their heights;
        // the overflow check is skipped when the state is encrypted or compressed.
        this.GetAncestors(false);
        if (!state.isEncrypted && !state.isCompressed && this.ExceedsContainer(state))
            return LayoutResult.Overflow;

        if (this.GetPreviousSiblingInOwner() != null)
        {
            // A later group takes the previous group's right edge as its width.
            double width = this.GetPreviousSiblingInOwner().GetBounds().Right();
            Bounds bounds = ((LinkedNode)this).GetBounds();
            this.SetBounds(new Bounds(bounds.Left(), bounds.Top(), width, bounds.Height()));
        }
        return result;
    }

    public override double GetDefaultValue()
    {
        double rightBorder = 0d;
        if (this.Children().Last() is TableCell)
        {
            rightBorder = ((TableCell)this.Children().Last()).GetBorders()[2].GetWidth();
        }
        // Right edge plus the right border (index 2) of the last child when that child is a
        // TableCell.
        return ((LinkedNode)this).GetBounds().Right() + rightBorder;
    }
    #endregion Public

    #region Private
    private bool ExceedsContainer(DocumentState state)
    {
        NodeWrapper container = (NodeWrapper)((LinkedNode)this).GetAncestors(false).First(x => x is NodeWrapper);
        // True when the group's bottom, measured from the nearest NodeWrapper ancestor, is below
        // that container's height, for example 810 against 800.
        Bounds bounds = this.GetRelativeBounds(x => x is NodeWrapper);
        return bounds.Bottom() > ((LinkedNode)container).GetBounds().Height();
    }
    #endregion Private

    #region Inherited
    public override void RenderChildren(RenderContext context, PaintState paint, AffineMatrix transform)
    {
        // The matrix is cloned so that translating by the group's left and top does not change the
        // caller's matrix; children then draw in group coordinates.
        transform = transform.Clone();
        transform.Translate(((LinkedNode)this).GetBounds().Left(), ((LinkedNode)this).GetBounds().Top());
        base.RenderChildren(context, paint, transform);
    }
    #endregion Inherited
}
