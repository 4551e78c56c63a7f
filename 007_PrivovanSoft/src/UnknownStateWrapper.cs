/// <summary>
/// Shape builder wrapping one ImageSource. It is top level only when source.Z() returns
/// ImageFormat3.Unknown, and CreateChild returns that same source. Create builds a new wrapper
/// under the given parent from source.jsy().
/// </summary>
internal sealed class UnknownStateWrapper : ShapeBuilder
{
    private ImageSource source;

    internal UnknownStateWrapper(ParentNode parent, ImageSource source)
        : base(parent)
    {
        this.source = source;
    }

    public override bool IsTopLevel
    {
        get
        {
            return this.source.Z() == ImageFormat3.Unknown;
        }
    }

    public ImageSource CreateChild()
    {
        return this.source;
    }

    internal override ShapeBuilder Create(ParentNode parent)
    {
        return new UnknownStateWrapper(parent, this.CreateChild().jsy());
    }
}
