/// <summary>
/// Keeps a node's aim children. An empty list takes an aim directly, wraps a container,
/// element-base or cic node in a new aim, and passes anything else to the owner.
/// </summary>
internal sealed class AimList : TypedNodeCollection<AimElement>
{
    internal AimList(TreeNode owner) : base(owner, new ElementKind[] { ElementKind.Aim })
    {
    }

    internal override InsertResult BuildQuery(TreeNode node, AxisSelector axis)
    {
        if (Count > 0)
        {
            return base.BuildQuery(node, axis);
        }
        if (node is AimElement)
        {
            node.SetCollection(null);
            Add((AimElement)node);
            return node.Range();
        }
        if (node is ContainerNode2 || node is ElementBase || node is CicElement)
        {
            AimElement wrapper = new AimElement(node.Document());
            Add(wrapper);
            // The node goes in at the end of the new wrapper's range.
            return wrapper.InsertContent(node, wrapper.Range().End());
        }
        return Owner().InsertContent(node, axis);
    }
}
