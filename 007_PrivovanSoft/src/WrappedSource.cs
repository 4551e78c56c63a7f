/// <summary>
/// Carries a single PointD tagged ColorSpaceTag.Point; CreateCopy returns a new wrapper holding the
/// same point value.
/// </summary>
internal sealed class WrappedSource : CloneableBase
{
    private PointD point;

    internal WrappedSource(PointD value)
    {
        this.point = value;
    }

    public PointD GetSource()
    {
        return this.point;
    }

    public override ColorSpaceTag GetTag()
    {
        return ColorSpaceTag.Point;
    }

    internal override CloneableBase CreateCopy()
    {
        return new WrappedSource(this.GetSource());
    }
}
