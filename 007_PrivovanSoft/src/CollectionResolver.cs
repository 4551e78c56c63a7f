/// <summary>
/// Collection of container nodes with its own insertion rule while empty. An incoming container is
/// detached from its parent and adopted. An axis, element or group node is wrapped in a new
/// container. Anything else is inserted by the owner. Once the collection is non-empty, the base
/// behaviour applies.
/// </summary>
internal sealed class CollectionResolver : NodeCollection3<ContainerNode> {
	internal CollectionResolver(TreeNode2 owner) : base(owner, new NodeKind[] { NodeKind.Container }) {
	}
	internal override TextSelection GetAdjacentRange(TreeNode2 node, NodePosition position) {
		if (Count > 0) {
			return base.GetAdjacentRange(node, position);
		}
		if ((object?)node is ContainerNode) {
			node.SetParent(null);
			Add((ContainerNode)node);
			return node.Range();
		}
		if ((object?)node is NodeAxis || (object?)node is ElementNode2 || (object?)node is GroupNode2) {
			ContainerNode container = new ContainerNode(node.Context2());
			Add(container);
			return container.InsertChild(node, container.Range().Start());
		}
		return GetOwner().InsertChild(node, position);
	}
}
