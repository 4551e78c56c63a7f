/// <summary>
/// A template element that keeps its children in a separate BlockElement instead of its own child
/// list. CloneNode copies the node's own data through CopyTo, then clones each ContainerNode3 found
/// in content into the clone's content, passing deep along. GetStyleSheet moves the current direct
/// children into content, preserving their order. Initialize re-points content at the new owner.
/// </summary>
internal sealed class ContainerNode5 : NodeBase3, ITemplateContent, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    private readonly BlockElement content;

    public ContainerNode5(DocumentContext owner, string prefix = null)
        : base(owner, KeyNames.Template, prefix, ElementFlags2.Special | ElementFlags2.Scoped | ElementFlags2.TableSectionScoped | ElementFlags2.TableScoped)
    {
        content = new BlockElement(owner);
    }

    public DocumentFragment2 Children()
    {
        return content;
    }

    public override ContainerNode3 CloneNode(DocumentContext owner, bool deep)
    {
        ContainerNode5 clone = new ContainerNode5(owner, null);
        this.CopyTo((NodeBase)clone, owner, deep);
        BlockElement target = clone.content;
        foreach (CompletionOption child in content.ChildNodes())
        {
            ContainerNode3 node = child as ContainerNode3;
            if (node != null)
            {
                ContainerNode3 copy = node.CloneNode(owner, deep);
                target.AddChild(copy);
            }
        }
        return clone;
    }

    public void GetStyleSheet()
    {
        while (((ContainerNode3)this).HasChildNodes())
        {
            // The first child is taken on every pass, so children arrive in content in their
            // original order.
            ContainerNode3 child = ChildNodes()[0];
            this.RemoveChildAt(0, child);
            content.AddChild(child);
        }
    }

    protected override void Initialize(DocumentContext owner)
    {
        content.SetOwner(owner);
    }
}
