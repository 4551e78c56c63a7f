/// <summary>
/// Collection of INode items that passes its optional array straight to the Ly base.
/// </summary>
internal sealed class SequenceCollection : Ly<INode>
{
    public SequenceCollection(INode[] items = null) : base(items)
    {
    }
}
