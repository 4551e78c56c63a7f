/// <summary>
/// Plain mutable holder of position, size, spec, flags and depth values.
/// </summary>
internal sealed class LayoutState2
{
    public int x;

    public int y2;

    public LayoutSpec spec;

    public int width;

    public int height;

    public uint flags;

    public int depth;
}
