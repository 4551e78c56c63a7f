/// <summary>
/// Plain mutable holder of ten public fields with no behaviour; callers read and write them
/// directly.
/// </summary>
internal sealed class LayoutRecord
{
    public int offset;

    public uint length;

    public uint flags;

    public int count;

    public int mark;

    public int extra;

    public bool enabled;

    public int spacing;

    public byte weight;

    public ImageBuffer link;
}
