/// <summary>
/// Node created with key KeyNames.E, an optional name and zero flags.
/// </summary>
internal sealed class KeyedElementNode : NodeBase3
{
    public KeyedElementNode(DocumentContext context, string name = null)
        : base(context, KeyNames.E, name, (ElementFlags2)0u)
    {
    }
}
