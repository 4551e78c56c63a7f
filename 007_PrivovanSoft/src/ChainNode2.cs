/// <summary>
/// Singly linked node carrying a long Size and the next node.
/// </summary>
internal sealed class ChainNode2
{
    public long Size;
    public ChainNode2 Next;
}
