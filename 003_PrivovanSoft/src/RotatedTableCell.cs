/// <summary>
/// Lays out a table cell whose text may run top-to-bottom or bottom-to-top. During placement, the
/// cell turns its own rectangle into rotated coordinates and lays out its blocks, taking them from
/// the owning cell when it belongs to a merge. It then stretches its height to the bottom of its
/// content. GetAbsoluteLocation and Render apply matching rotate and translate steps, so reported
/// positions follow the drawn output. ComputeBounds feeds FitHeightToContent, which runs at the end
/// of every placement path except overflow.
/// </summary>
internal sealed class RotatedTableCell : ContentNavigator
{
    public RotatedTableCell(CellLayout2 cell) : base(cell) { }
    
    /// <summary>
    /// When the group cell is part of a merge, the element comes from the merged cell's layout, so
    /// every cell in a merged range reports the same element.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override PrivovanSoft.Document.Element GetPadding() => (Group() as CellLayout2).GetMergedCell() is not null ? ((LayoutNode)(Group() as CellLayout2).GetMergedCell()).GetPadding() : ((LayoutNode)Group()).GetPadding();
    
    /// <summary>
    /// True when there are no children. Otherwise it is false only if every descendant is a
    /// paragraph without lines or a table whose PreviousInGroup() is false. Any other node type
    /// makes it true.
    /// </summary>
    public bool Bounds() => !HasChildren() || System.Linq.Enumerable.Any(Descendants(), node => node switch {
        ParagraphLayout paragraph => paragraph.HasLines(),
        TableLayout table => table.PreviousInGroup(),
        _ => true,
    });
    
    /// <summary>
    /// Builds the union of all descendant rectangles, using FloatingBounds for floating tables
    /// instead of their flow bounds. Example: nodes (0,0,10,5) and (2,8,4,4) give left 0, top 0,
    /// right 10, bottom 12, so the result is (0,0,10,12).
    /// </summary>
    public PrivovanSoft.Document.Drawing.Rectangle ComputeBounds()
    {
        if (!HasChildren())
        {
            return default(PrivovanSoft.Document.Drawing.Rectangle);
        }
        double left = double.MaxValue;
        double top = double.MaxValue;
        double right = double.MinValue;
        double bottom = double.MinValue;
        foreach (LayoutNode node in Descendants())
        {
            if (node is TableLayout table && ((PrivovanSoft.Document.Tables.Table)node.GetPadding()).Positioning.IsFloating)
            {
                left = System.Math.Min(left, table.FloatingBounds.Left);
                top = System.Math.Min(top, table.FloatingBounds.Top);
                right = System.Math.Max(right, table.FloatingBounds.Right);
                bottom = System.Math.Max(bottom, table.FloatingBounds.Bottom);
            }
            else
            {
                PrivovanSoft.Document.Drawing.Rectangle bounds = node.Bounds();
                left = System.Math.Min(left, bounds.Left);
                top = System.Math.Min(top, bounds.Top);
                right = System.Math.Max(right, bounds.Right);
                bottom = System.Math.Max(bottom, bounds.Bottom);
            }
        }
        return new PrivovanSoft.Document.Drawing.Rectangle(left, top, right - left, bottom - top);
    }
    
    private void FitHeightToContent()
    {
        // The height becomes the union's Bottom value rather than its height, so a union bottom of
        // 12 yields height 12 whatever the union's top.
        PrivovanSoft.Document.Drawing.Rectangle content = ComputeBounds();
        ((LayoutNode)this).Bounds(new PrivovanSoft.Document.Drawing.Rectangle(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top, ((LayoutNode)this).Bounds().Width, content.Bottom));
    }
    
    public override Matrix GetAbsoluteLocation(System.Predicate<ElementGroup> filter)
    {
        Matrix matrix;
        // Starts from an identity matrix when there is no group or the filter accepts the group.
        // Otherwise it builds on the group's own absolute matrix.
        if (Group() is null || filter.Invoke(Group()))
        {
            matrix = new Matrix();
        }
        else
        {
            matrix = ((LayoutNode)Group()).GetAbsoluteLocation(filter);
        }
        if (Group() is not null)
        {
            // TopToBottom rotates 90 and shifts by minus the group width, and BottomToTop rotates
            // -90 and shifts by minus the group height. These are the same steps Render applies.
            switch ((GetPadding() as PrivovanSoft.Document.Tables.TableCell).CellFormat.TextDirection)
            {
                case PrivovanSoft.Document.TextDirection.TopToBottom:
                    matrix.Rotate(90d);
                    matrix.Translate(0d, -((LayoutNode)Group()).Bounds().Width);
                    break;
                case PrivovanSoft.Document.TextDirection.BottomToTop:
                    matrix.Rotate(-90d);
                    matrix.Translate(-((LayoutNode)Group()).Bounds().Height, 0d);
                    break;
            }
        }
        matrix.Translate(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top);
        return matrix;
    }
    
    public override LayoutResult GetPlacement(PaginationContext context)
    {
        // The lock and break flags below are set on the cloned object, not on the context the
        // caller passed in.
        PaginationContext cellContext = context.Clone();
        LayoutResult result;
        PrivovanSoft.Document.Tables.TableCell cell = (PrivovanSoft.Document.Tables.TableCell)GetPadding();
        switch (((CellLayout2)Group()).GetFormatting().TextDirection.Value)
        {
            case PrivovanSoft.Document.TextDirection.TopToBottom:
                ((LayoutNode)this).Bounds(new PrivovanSoft.Document.Drawing.Rectangle(((LayoutNode)this).Bounds().Top, ((LayoutNode)Group()).Bounds().Width - ((LayoutNode)this).Bounds().Right, ((LayoutNode)this).Bounds().Height, ((LayoutNode)this).Bounds().Width));
                cellContext.IsLocked = true;
                cellContext.AllowBreak = false;
                break;
            case PrivovanSoft.Document.TextDirection.BottomToTop:
                ((LayoutNode)this).Bounds(new PrivovanSoft.Document.Drawing.Rectangle(((LayoutNode)Group()).Bounds().Height - ((LayoutNode)this).Bounds().Bottom, ((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Height, ((LayoutNode)this).Bounds().Width));
                cellContext.IsLocked = true;
                cellContext.AllowBreak = false;
                break;
        }
        // Partial is what the method returns when the block layout below is skipped.
        result = LayoutResult.Partial;
        // Layout runs only if the cell has blocks and there is either no previous aligned node or
        // that node's GetDefaultPadding() is true.
        if (cell.Blocks.Count > 0 && (PreviousAligned() is null || PreviousAligned().GetDefaultPadding()))
        {
            LayoutFirst();
            cellContext.Blocks = cell.Blocks;
            // Layout goes ahead when continuing from a previous node, when the cell is not merged,
            // or when this cell owns the merge. A non-owning merged cell with no previous node is
            // skipped.
            if (PreviousAligned() is not null || (Group() as CellLayout2).GetMergedCell() is null || (Group() as CellLayout2).GetMergedCell() == (Group() as CellLayout2))
            {
                if ((Group() as CellLayout2).GetMergedCell() is not null && (Group() as CellLayout2).GetMergedCell() != (Group() as CellLayout2))
                {
                    // A non-owning merged cell lays out the owning cell's blocks instead of its
                    // own.
                    cellContext.Blocks = ((((Group() as CellLayout2).GetMergedCell()) as LayoutNode).GetPadding() as PrivovanSoft.Document.Tables.TableCell).Blocks;
                }
                result = base.GetPlacement(cellContext);
                // Overflow returns at once, without fitting the height to content.
                if (result == LayoutResult.Overflow)
                {
                    return result;
                }
                if (!HasChildren())
                {
                    return LayoutResult.Empty;
                }
                // When GetDefaultPadding() is true, the height is fitted and Complete is reported
                // regardless of the base result.
                if (GetDefaultPadding())
                {
                    FitHeightToContent();
                    return LayoutResult.Complete;
                }
            }
        }
        FitHeightToContent();
        return result;
    }
    
    public override void Render(Canvas canvas, RenderOptions options, Matrix transform)
    {
        // Cloning keeps the rotation and translation from changing the matrix the caller passed
        // in.
        transform = transform.Clone();
        switch (((CellLayout2)Group()).GetFormatting().TextDirection.Value)
        {
            case PrivovanSoft.Document.TextDirection.TopToBottom:
                transform.Rotate(90d);
                transform.Translate(0d, -((LayoutNode)Group()).Bounds().Width);
                break;
            case PrivovanSoft.Document.TextDirection.BottomToTop:
                transform.Rotate(-90d);
                transform.Translate(-((LayoutNode)Group()).Bounds().Height, 0d);
                break;
        }
        // The own-offset translation comes after any rotation, matching the order used in
        // GetAbsoluteLocation.
        transform.Translate(((LayoutNode)this).Bounds().Left, ((LayoutNode)this).Bounds().Top);
        base.Render(canvas, options, transform);
    }
}
