/// <summary>
/// Mutable record of a start/end pair, index, count, step and parent ByteCursor.
/// </summary>
internal sealed class SourceRange
{
    public uint Start;

    public uint End;

    public int Index;

    public int Count;

    public int Step;

    public ByteCursor Parent;
}
