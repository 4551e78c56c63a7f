/// <summary>
/// Node type created under the DefaultItem key name, with no element flags and an optional name.
/// </summary>
internal sealed class DefaultItem : NodeBase3, INamedNode, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public DefaultItem(DocumentContext context, string name = null)
        : base(context, KeyNames.DefaultItem, name, ElementFlags2.None)
    {
    }
}
