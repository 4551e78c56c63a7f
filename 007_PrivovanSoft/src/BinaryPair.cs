/// <summary>
/// Holds two Point2D values fixed at construction with no setters, reports ScopeKind.C as its kind,
/// and clones itself by passing the same two points to a new pair.
/// </summary>
internal sealed class BinaryPair : ModelBase
{
    #region Fields

    private Point2D left;

    private Point2D right;
    #endregion Fields

    #region Constructors

    internal BinaryPair(Point2D left, Point2D right)
    {
        this.left = left;
        this.right = right;
    }
    #endregion Constructors

    #region Public Methods

    public Point2D Left() => this.left;

    public Point2D Right() => this.right;

    public override ScopeKind Kind => ScopeKind.C;

    internal override ModelBase Clone() => new BinaryPair(this.Left(), this.Right());

    #endregion Public Methods
}
