/// <summary>
/// Holds two points fixed at construction and reports color space tag 4; Clone builds a new pair
/// from the same two points.
/// </summary>
internal sealed class PairNode : CloneableBase
{
    private PointD first;
    private PointD second;

    internal PairNode(PointD first, PointD second)
    {
        this.first = first;
        this.second = second;
    }

    public PointD GetFirst()
    {
        return first;
    }

    public PointD GetSecond()
    {
        return second;
    }

    public override ColorSpaceTag ColorSpace
    {
        get { return (ColorSpaceTag)4; }
    }

    internal override CloneableBase Clone()
    {
        return new PairNode(GetFirst(), GetSecond());
    }
}
