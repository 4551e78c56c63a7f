/*
 * Holds RootGroup children of an owner node. While it is empty, a RootGroup being placed is
 * adopted directly; axis, element, group and container nodes are wrapped in a new RootGroup;
 * anything else goes to the owner. Once it has children, the base class decides placement.
 */
using System;

internal sealed class ChildCollection : NodeCollection3<RootGroup> {
    internal ChildCollection(TreeNode2 owner) : base(owner, new NodeKind[] { NodeKind.Section }) {
    }

    internal override TextSelection GetAdjacentRange(TreeNode2 node, NodePosition position) {
        if (Count > 0) {
            return base.GetAdjacentRange(node, position);
        }
        if (node is RootGroup item) {
            Add(item);
            return node.Range();
        }
        if (node is NodeAxis || node is ElementNode2 || node is GroupNode2 || node is ContainerNode) {
            RootGroup wc = new RootGroup(node.Context2());
            Add(wc);
            return wc.InsertChild(node, ((TreeNode2)wc).Range().Start());
        }
        return GetOwner().InsertChild(node, position);
    }
}
