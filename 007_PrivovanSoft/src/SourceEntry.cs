/// <summary>
/// Fixed record tying a TextRun3 to an owning Rectangle with an index and a depth, all set once at
/// construction. ToString delegates to the source run, so the entry prints as that run.
/// </summary>
internal sealed class SourceEntry
{
    private readonly Rectangle owner;
    private readonly int index;
    private readonly int depth;
    private readonly TextRun3 source;

    internal SourceEntry(TextRun3 source, Rectangle owner, int index, int depth)
    {
        this.source = source;
        this.owner = owner;
        this.index = index;
        this.depth = depth;
    }

    public Rectangle GetOwner()
    {
        return owner;
    }

    public int GetIndex()
    {
        return index;
    }

    public int GetDepth()
    {
        return depth;
    }

    public TextRun3 GetSource()
    {
        return source;
    }

    public override string ToString()
    {
        return GetSource().ToString();
    }
}
