/*
 * Abstract layout node that owns an ElementProperties set and a PathAppearance accessor built for
 * itself. SetStyle copies another object's appearance into this one. Node-valued parts (dash
 * array, per-side borders, fill and stroke colours) are re-keyed to this object's document through
 * NodeKeyExtensions, and plain values are copied as they are. The copying is wrapped in an action
 * handed to ApplyStyleAction, which refreshes the node first when asked and then runs the action
 * on this object's own properties. SetFormat follows the same refresh-then-change order for the
 * transform.
 */
using System;

internal abstract class StyledObject2 : LayoutNode3
{
    private ElementProperties pageInfo;

    private readonly PathAppearance _pageSettings;

    public abstract Rectangle ReadStyle();

    internal abstract void WriteStyle(IDrawingVisitor visitor, Matrix2D transform);

    private protected StyledObject2(Document4 g, ElementProperties pageInfo = null)
        : base(g) {
        // The accessor receives this object before its properties are assigned on the next line.
        _pageSettings = new PathAppearance(this);
        // A null argument is replaced by a fresh ElementProperties, so Key() returns an instance
        // after construction.
        State(pageInfo ?? new ElementProperties());
    }

    internal new ElementProperties Key()
    {
        return this.pageInfo;
    }

    internal void State(ElementProperties value)
    {
        this.pageInfo = value;
    }

    public PathAppearance GetStyleAccessor()
    {
        return this._pageSettings;
    }

    public void SetStyle(PathAppearance value)
    {
        // The source properties are read through the accessor's owner, not from the accessor
        // itself.
        ElementProperties source = value.Owner().Key();
        // base.Key() reaches the hidden base member that returns the Document4, while this class's
        // Key() returns the properties.
        Document4 document = base.Key();
        // Nodes and colours are converted once here, outside the action, so every run of the
        // action assigns the same converted objects. Null nodes and colours without a value stay
        // null.
        NodeList2 dashArray = source.Border.DashArray == null ? null : (NodeList2)NodeKeyExtensions.AssignKeyToNode((ClonableNode)source.Border.DashArray, document);
        VisitableNode leftBorder = source.Border.LeftBorder == null ? null : NodeKeyExtensions.AssignKey(source.Border.LeftBorder, document);
        VisitableNode rightBorder = source.Border.RightBorder == null ? null : NodeKeyExtensions.AssignKey(source.Border.RightBorder, document);
        VisitableNode topBorder = source.Border.TopBorder == null ? null : NodeKeyExtensions.AssignKey(source.Border.TopBorder, document);
        VisitableNode bottomBorder = source.Border.BottomBorder == null ? null : NodeKeyExtensions.AssignKey(source.Border.BottomBorder, document);
        VisitableNode diagonalBorder = source.Border.DiagonalBorder == null ? null : NodeKeyExtensions.AssignKey(source.Border.DiagonalBorder, document);
        VisitableNode startBorder = source.Border.StartBorder == null ? null : NodeKeyExtensions.AssignKey(source.Border.StartBorder, document);
        VisitableNode endBorder = source.Border.EndBorder == null ? null : NodeKeyExtensions.AssignKey(source.Border.EndBorder, document);
        VisitableNode horizontalBorder = source.Border.HorizontalBorder == null ? null : NodeKeyExtensions.AssignKey(source.Border.HorizontalBorder, document);
        VisitableNode verticalBorder = source.Border.VerticalBorder == null ? null : NodeKeyExtensions.AssignKey(source.Border.VerticalBorder, document);
        ColorValue? fillColor = source.FillColor.HasValue ? NodeKeyExtensions.AssignKeyToPair(source.FillColor.Value, document) : (ColorValue?)null;
        ColorValue? strokeColor = source.StrokeColor.HasValue ? NodeKeyExtensions.AssignKeyToPair(source.StrokeColor.Value, document) : (ColorValue?)null;

        // Writes every copied value into jH; the page parameter is not used.
        void UpdatePage(StyledObject2 page, ElementProperties jH)
        {
            jH.Border.Width = source.Border.Width;
            jH.Border.Style = source.Border.Style;
            jH.Border.LineCap = source.Border.LineCap;
            jH.Border.LineJoin = source.Border.LineJoin;
            jH.Border.DashArray = dashArray;
            jH.Border.DashOffset = source.Border.DashOffset;
            jH.Border.MiterLimit = source.Border.MiterLimit;
            jH.Border.Opacity = source.Border.Opacity;
            jH.Border.Radius = source.Border.Radius;
            jH.Border.LeftBorder = leftBorder;
            jH.Border.RightBorder = rightBorder;
            jH.Border.TopBorder = topBorder;
            jH.Border.BottomBorder = bottomBorder;
            jH.Border.DiagonalBorder = diagonalBorder;
            jH.Border.StartBorder = startBorder;
            jH.Border.EndBorder = endBorder;
            jH.Border.Inset = source.Border.Inset;
            jH.Border.Spacing = source.Border.Spacing;
            jH.Border.Shadow = source.Border.Shadow;
            jH.Border.HorizontalBorder = horizontalBorder;
            jH.Border.VerticalBorder = verticalBorder;
            jH.Border.IsVisible = source.Border.IsVisible;
            jH.Border.IsCollapsed = source.Border.IsCollapsed;
            jH.Border.Padding = source.Border.Padding;
            jH.Border.Mode = source.Border.Mode;
            jH.FillColor = fillColor;
            jH.StrokeColor = strokeColor;
            jH.FillRule = source.FillRule;
            jH.FillOpacity = source.FillOpacity;
            jH.StrokeOpacity = source.StrokeOpacity;
            jH.Visibility = source.Visibility;
            jH.ClipPath = source.ClipPath;
            jH.Mask = source.Mask;
            jH.Filter = source.Filter;
            jH.ZIndex = source.ZIndex;
            jH.Cursor = source.Cursor;
            jH.Overflow = source.Overflow;
        }

        ApplyStyleAction(UpdatePage, true);
    }

    /// <summary>
    /// The method is virtual, so a subclass can decide how the action is applied. Here it calls
    /// Refresh only when cfq is true, then runs the action on this object and its own properties.
    /// </summary>
    internal virtual void ApplyStyleAction(Action<StyledObject2, ElementProperties> pqb, bool cfq)
    {
        if (cfq)
        {
            ((LayoutNode3)this).Refresh();
        }
        pqb(this, Key());
    }

    public Matrix2D GetFormat()
    {
        return Key().Transform;
    }

    /// <summary>
    /// Refresh runs before the new transform is stored.
    /// </summary>
    public void SetFormat(Matrix2D value)
    {
        ((LayoutNode3)this).Refresh();
        Key().Transform = value;
    }
}
