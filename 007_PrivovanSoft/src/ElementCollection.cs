/// <summary>
/// Holds ElementNode items of kind 1. When empty, it takes an ElementNode directly, wraps the four
/// container and element types in a new ElementNode and places them through its ebm, and hands
/// anything else to the owner.
/// </summary>
internal sealed class ElementCollection : TypedNodeCollection<ElementNode>
{
    internal ElementCollection(TreeNode owner) : base(owner, new ElementKind[]
							{
								(ElementKind)1
							})
    {
    }

    internal override InsertResult BuildQuery(TreeNode node, AxisSelector axis)
    {
        if (base.Count > 0)
        {
            return base.BuildQuery(node, axis);
        }

        if (node is ElementNode)
        {
            this.Add((ElementNode)node);
            return node.ebj();
        }

        if (node is ContainerNode2 || node is ElementBase || node is AimElement || node is CicElement)
        {
            ElementNode element = new ElementNode(node.ebk());
            this.Add(element);
            return element.ebm(node, element.ebj().xah());
        }

        return this.Owner().ebm(node, axis);
    }
}
