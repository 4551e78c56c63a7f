/*
 * Builds a path as a list of figures, each with a start point, a closed flag and a list of
 * segments. A segment is either a line to one point or a curve built from three points. The start
 * methods append a new figure, while LineTo, CurveTo, ArcTo and CloseSubpath act on the last
 * figure, so a start or shape method must run first. AddRectangle and AddEllipse each append a
 * complete closed figure. Every builder method returns this for chaining, and the same figure list
 * feeds bounds, copying and drawing.
 */
using System;
using System.Linq;

internal sealed class PathBuilder4 : StyledObject2
{
    private readonly ItemCollection5 figures;

    internal PathBuilder4(Document4 document)
        : base(document, null)
    {
        figures = new ItemCollection5(this);
    }

    public ItemCollection5 Key()
    {
        return figures;
    }

    public override StateKind Refresh()
    {
        return StateKind.Path;
    }

    public override Rectangle ReadStyle()
    {
        // Bounds are computed over the figures under this object's format matrix. If that yields
        // no value, the result is a default Rectangle.
        Rectangle? bounds = GraphTraversal.Z(GraphTraversal.Z(Key(), GetFormat()));
        return bounds.GetValueOrDefault();
    }

    public PathBuilder4 StartSubpath(PageSize start)
    {
        ItemCollection5 items = Key();
        Edge item = new Edge();
        item.SetStyleValue(start);
        items.Add(item);
        return this;
    }

    public PathBuilder4 StartSubpathAt(double x, double y)
    {
        ItemCollection5 items = Key();
        Edge item = new Edge();
        item.SetStyleValue(new PageSize(x, y));
        items.Add(item);
        return this;
    }

    public PathBuilder4 StartSubpathFlagged(PageSize start, bool closed)
    {
        ItemCollection5 items = Key();
        Edge item = new Edge();
        item.SetStyleValue(start);
        item.SetEnabled(closed);
        items.Add(item);
        return this;
    }

    public PathBuilder4 StartSubpathFlaggedAt(double x, double y, bool closed)
    {
        ItemCollection5 items = Key();
        Edge item = new Edge();
        item.SetStyleValue(new PageSize(x, y));
        item.SetEnabled(closed);
        items.Add(item);
        return this;
    }

    private Edge CurrentFigure()
    {
        // Throws when no figure exists yet, which is why a start or shape method has to come
        // before any segment call.
        Edge figure = Key().LastOrDefault();
        if (figure == null)
        {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351746039));
        }
        return figure;
    }

    public PathBuilder4 LineTo(PageSize point)
    {
        CurrentFigure().GetChildren().Add(new PathSegment(point));
        return this;
    }

    public PathBuilder4 LineToAt(double x, double y)
    {
        CurrentFigure().GetChildren().Add(new PathSegment(new PageSize(x, y)));
        return this;
    }

    public PathBuilder4 CurveTo(PageSize control1, PageSize control2, PageSize end)
    {
        CurrentFigure().GetChildren().Add(new PathSegment(control1, control2, end));
        return this;
    }

    public PathBuilder4 CurveToAt(double x1, double y1, double x2, double y2, double x3, double y3)
    {
        CurrentFigure().GetChildren().Add(new PathSegment(new PageSize(x1, y1), new PageSize(x2, y2), new PageSize(x3, y3)));
        return this;
    }

    public PathBuilder4 ArcTo(Size2D2 radius, PageSize end, bool largeArc, bool sweep, double rotation)
    {
        Edge figure = CurrentFigure();
        // A zero radius on either axis degenerates to a straight line to the end point.
        if (radius.Width() == 0.0 || radius.Height() == 0.0)
        {
            figure.GetChildren().Add(new PathSegment(end));
        }
        else
        {
            // The arc starts at the current point: the figure's start if it has no segments yet,
            // otherwise the point the last segment reports through Z().
            PageSize[] points = GraphTraversal.Z(figure.GetChildren().Count == 0 ? figure.GetStyleValue() : figure.GetChildren().Last().Z(), end, radius, rotation, largeArc, sweep);
            if (points.Length == 0)
            {
                figure.GetChildren().Add(new PathSegment(end));
            }
            else
            {
                // Point 0 is the current point and each following triple becomes one curve. For
                // seven points, i takes 1 and 4, giving two curves. An empty result falls back to
                // a line.
                for (int i = 1; i < points.Length; i += 3)
                {
                    figure.GetChildren().Add(new PathSegment(points[i], points[i + 1], points[i + 2]));
                }
            }
        }
        return this;
    }

    public PathBuilder4 ArcToAt(double radiusX, double radiusY, double x, double y, bool largeArc, bool sweep, double rotation)
    {
        return ArcTo(new Size2D2(radiusX, radiusY), new PageSize(x, y), largeArc, sweep, rotation);
    }

    public PathBuilder4 CloseSubpath()
    {
        // Only sets the closed flag; no segment back to the start is added.
        CurrentFigure().SetEnabled(true);
        return this;
    }

    public PathBuilder4 AddRectangle(PageSize origin, Size2D2 size)
    {
        Edge figure = new Edge();
        figure.SetStyleValue(origin);
        figure.SetEnabled(true);
        // The figure is the start corner plus three line segments, and the closed flag supplies
        // the fourth side. Origin (10, 20) with size 5 by 8 gives (15, 20), (15, 28) and (10, 28).
        figure.GetChildren().Add(new PathSegment(new PageSize(origin.GetWidth() + size.Width(), origin.GetHeight())));
        figure.GetChildren().Add(new PathSegment(new PageSize(origin.GetWidth() + size.Width(), origin.GetHeight() + size.Height())));
        figure.GetChildren().Add(new PathSegment(new PageSize(origin.GetWidth(), origin.GetHeight() + size.Height())));
        Key().Add(figure);
        return this;
    }

    public PathBuilder4 AddRectangleAt(double x, double y, double width, double height)
    {
        return AddRectangle(new PageSize(x, y), new Size2D2(width, height));
    }

    public PathBuilder4 AddEllipse(PageSize center, Size2D2 radius)
    {
        Edge figure = new Edge();
        // The figure starts at the center's x plus the x radius, on the center's y.
        figure.SetStyleValue(new PageSize(center.GetWidth() + radius.Width(), center.GetHeight()));
        figure.SetEnabled(true);
        // The points are generated from the radii and the angles 0 to 360 alone, so this pure
        // translation moves each of them by the center.
        Matrix2D transform = new Matrix2D(1.0, 0.0, 0.0, 1.0, center.GetWidth(), center.GetHeight());
        PageSize[] points = GraphTraversal.Z(radius.Width(), radius.Height(), 0.0, 360.0).Select(point => transform.TransformPoint(point)).ToArray();
        // As in ArcTo, index 0 is skipped because the start point is already set, and each triple
        // after it is one curve.
        for (int i = 1; i < points.Length; i += 3)
        {
            figure.GetChildren().Add(new PathSegment(points[i], points[i + 1], points[i + 2]));
        }
        Key().Add(figure);
        return this;
    }

    public PathBuilder4 AddEllipseAt(double x, double y, double radiusX, double radiusY)
    {
        return AddEllipse(new PageSize(x, y), new Size2D2(radiusX, radiusY));
    }

    internal override LayoutNode3 CreateChild(Document4 document)
    {
        PathBuilder4 copy = new PathBuilder4(document);
        // The copy takes this object's style and format and gets item.Clone() of each figure in
        // order.
        copy.SetStyle(GetStyleAccessor());
        copy.SetFormat(GetFormat());
        foreach (Edge item in Key())
        {
            copy.Key().Add(item.Clone());
        }
        return copy;
    }

    internal override void WriteStyle(IDrawingVisitor visitor, Matrix2D transform)
    {
        // This object's format matrix comes first in the product with the incoming transform, and
        // the visitor receives the combined matrix.
        transform = Matrix2D.Multiply(GetFormat(), transform);
        visitor.PFFgZ(this, transform);
    }
}
