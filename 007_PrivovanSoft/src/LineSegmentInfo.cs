/// <summary>
/// Cloneable pair of points reported under ColorSpaceTag.D. Only the constructor sets the fields,
/// so an instance never changes after it is created.
/// </summary>
internal sealed class LineSegmentInfo : CloneableBase
{
    private double startX;

    private double endY;

    private double startY;

    private double endX;

    internal LineSegmentInfo(double startX, double startY, double endX, double endY)
    {
        this.startX = startX;
        this.startY = startY;
        this.endX = endX;
        this.endY = endY;
    }

    public double GetStartX()
    {
        return this.startX;
    }

    public double GetEndY()
    {
        return this.endY;
    }

    public double GetStartY()
    {
        return this.startY;
    }

    public double GetEndX()
    {
        return this.endX;
    }

    public override ColorSpaceTag GetKind()
    {
        return ColorSpaceTag.D;
    }

    internal override CloneableBase Clone()
    {
        // Arguments follow the constructor order (start X, start Y, end X, end Y), not the order
        // the fields are declared in.
        return new LineSegmentInfo(GetStartX(), GetStartY(), GetEndX(), GetEndY());
    }
}
