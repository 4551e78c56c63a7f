/// <summary>
/// Node whose constructor only forwards the context and optional name to NodeBase3, with key
/// KeyNames.mA and flags value 10.
/// </summary>
internal sealed class DefaultDocumentItem : NodeBase3, ld, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public DefaultDocumentItem(DocumentContext context, string name = null)
        : base(context, KeyNames.mA, name, (ElementFlags2)10u)
    {
    }
}
