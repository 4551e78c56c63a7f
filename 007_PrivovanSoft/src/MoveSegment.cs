/// <summary>
/// Path element that holds one Point2D. Kind reports ScopeKind.Move, and Clone builds a new segment
/// around the point that Source returns.
/// </summary>
internal sealed class MoveSegment : ModelBase
{
    private Point2D point;

    internal MoveSegment(Point2D point)
    {
        this.point = point;
    }

    /// <returns>Never null.</returns>
    public Point2D Source()
    {
        return point;
    }

    public override ScopeKind Kind()
    {
        return ScopeKind.Move;
    }

    internal override ModelBase Clone()
    {
        return new MoveSegment(Source());
    }
}
