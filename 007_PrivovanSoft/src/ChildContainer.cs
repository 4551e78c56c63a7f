/*
 * Abstract node that holds an ordered child list and keeps each child's parent link in step with
 * it. Adding a child sets its link to this container, and removing it sets the link to null.
 * AttachNode copies the children of another group node.
 */
using System.Collections.Generic;

internal abstract class ChildContainer : ObjectNode, GroupNode, ElementState, IWritable
{
    private readonly EditList children;

    internal ChildContainer(Context2 context, ElementKind4 kind) : base(context, kind)
    {
        children = new EditList();
    }

    public ICssRuleList Children => children;

    protected override void AttachNode(ElementState node)
    {
        GroupNode group = (GroupNode)node;
        AddRange((IEnumerable<ElementState>)group.Children);
    }

    protected void AddRange(IEnumerable<ElementState> nodes)
    {
        // Clearing first makes the copied children replace the current ones instead of being
        // appended to them.
        children.Clear();
        foreach (ElementState node in nodes)
        {
            SetLinkedNode(node);
        }
    }

    public int InsertNewChild(string name, int index)
    {
        ElementState node = GetDocument().CreateNode(((ObjectNode)this).GetNamespaceUri(), name);
        children.Insert(index, node);
        node.AssignLink(this);
        return index;
    }

    public void RemoveAt(int index)
    {
        // Out-of-range indexes are ignored instead of throwing.
        if (index >= 0 && index < children.Count)
        {
            ElementState node = children[index];
            Remove(node);
        }
    }

    public void SetLinkedNode(ElementState node)
    {
        children.Add(node);
        node.AssignLink(this);
    }

    public void Remove(ElementState node)
    {
        children.Remove(node);
        node.AssignLink(null);
    }
}
