/// <summary>
/// Keeps a node's cic children. An empty list takes a cic directly, wraps a container, element-base
/// or aim node in a new cic, and passes anything else to the owner.
/// </summary>
internal sealed class CicList : TypedNodeCollection<CicElement>
{
    internal CicList(TreeNode owner) : base(owner, new ElementKind[] { ElementKind.Cic })
    {
    }

    internal override InsertResult BuildQuery(TreeNode node, AxisSelector axis)
    {
        if (Count > 0)
        {
            return base.BuildQuery(node, axis);
        }
        if (node is CicElement)
        {
            node.SetCollection(null);
            Add((CicElement)node);
            return node.Range();
        }
        if (node is ContainerNode2 || node is ElementBase || node is AimElement)
        {
            CicElement wrapper = new CicElement(node.Document());
            Add(wrapper);
            // The node goes in at the end of the new wrapper's range.
            return wrapper.InsertContent(node, wrapper.Range().End());
        }
        return Owner().InsertContent(node, axis);
    }
}
