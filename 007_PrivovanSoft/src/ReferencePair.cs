/// <summary>
/// Pairs a Point2D reference with a SizeD kept in the base class's source field; both can be read
/// and replaced, and Create returns a new ReferencePair holding the same two values.
/// </summary>
internal sealed class ReferencePair : ElementFactory3
{
    private Point2D reference;

    public ReferencePair(Point2D xRef, SizeD dicInfo) : base(dicInfo)
    {
        this.reference = xRef;
    }
    public Point2D Cache()
    {
        return this.reference;
    }

    public void SetReference(Point2D xRef)
    {
        this.reference = xRef;
    }
    public SizeD GetSecondary()
    {
        return this.source;
    }

    public void Source(SizeD dicInfo)
    {
        this.source = dicInfo;
    }


    internal override ElementFactory3 Create()
    {
        return new ReferencePair(this.reference, this.source);
    }
}
