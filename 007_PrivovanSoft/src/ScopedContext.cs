/// <summary>
/// A LayoutItem holding a ByteChunk fixed at construction and a GlyphRun2 that starts null and can
/// be replaced at any time.
/// </summary>
internal sealed class ScopedContext : LayoutItem
{
    private readonly ByteChunk origin;
    private GlyphRun2 parent;
    public ScopedContext(ByteChunk origin)
    {
        this.origin = origin;
    }

    public ByteChunk Origin()
    {
        return this.origin;
    }

    public GlyphRun2 Parent()
    {
        return this.parent;
    }

    public void Parent(GlyphRun2 value)
    {
        this.parent = value;
    }
}
