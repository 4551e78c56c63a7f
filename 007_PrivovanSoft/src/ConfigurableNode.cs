/// <summary>
/// Element node with no behavior of its own; its constructor passes the context, local name,
/// optional prefix and flags unchanged to NodeBase3.
/// </summary>
internal sealed class ConfigurableNode : NodeBase3, IElementNode, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public ConfigurableNode(DocumentContext context, string localName, string prefix = null, ElementFlags2 flags = ElementFlags2.None)
        : base(context, localName, prefix, flags)
    {
    }
}
