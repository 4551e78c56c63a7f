/// <summary>
/// A NodeBase3 node with the fixed key KeyNames.kh and the flag ElementFlags2.Lj, carrying an
/// optional value.
/// </summary>
internal sealed class TaggedNode: NodeBase3
{
    public TaggedNode(DocumentContext context, string value = null): base(context, KeyNames.kh, value, ElementFlags2.Lj)
    {
    }
}
