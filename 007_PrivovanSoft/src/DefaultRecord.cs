/*
 * Node type whose constructor fixes the KeyNames.eh name and both the Primary and Secondary flags,
 * passing the context and optional id through.
 */
#pragma warning disable 1591

internal sealed class DefaultRecord : NodeBase3, yU, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public DefaultRecord(DocumentContext context, string id = null) : base(context, KeyNames.eh, id, ElementFlags2.Primary | ElementFlags2.Secondary)
    {
    }
}
