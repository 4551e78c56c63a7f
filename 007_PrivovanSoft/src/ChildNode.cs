/// <summary>
/// A SegmentLayout whose constructor gives it its own empty ImageCollection, with this node set as
/// that collection's parent, plus a new RenderState host.
/// </summary>
internal sealed class ChildNode : SegmentLayout
{
    #region Fields

    public ImageCollection Root;
    #endregion Fields

    #region Public Methods

    internal ChildNode(ImageCollection owner, int index) : base(owner, index)
    {
        this.Root = new ImageCollection();
        this.Root.parent = this;
        this.host = new RenderState();
    }

    #endregion Public Methods
}
