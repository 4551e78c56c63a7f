/*
 * Creates a node with the fixed KeyNames.pA name and optional text. Children2 builds a child
 * collection rooted at this node on the first call and returns that same instance afterwards.
 */
using System;

internal sealed class ObservableNode : NodeBase3, dU, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    private NodeCollection<IToggleable> children;

    public ObservableNode(DocumentContext context, string text = null)
        : base(context, KeyNames.pA, text, ElementFlags2.None)
    {
    }

    public IHtmlCollection<IToggleable> Children2()
    {
        return children ?? (children = new NodeCollection<IToggleable>((CompletionOption)this, true, (Func<IToggleable, bool>)null));
    }
}
