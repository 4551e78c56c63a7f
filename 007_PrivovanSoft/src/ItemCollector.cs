/*
 * Keeps the GroupNode2 sections under an owner node and decides where an inserted node goes: into
 * the existing groups, in as a new group, wrapped in a fresh group, or straight into the owner.
 */
using System;

internal sealed class ItemCollector : NodeCollection3<GroupNode2>
{
    internal ItemCollector(TreeNode2 owner) : base(owner, new NodeKind[]
    {
        NodeKind.Section
    })
    {
    }

    internal override TextSelection ResolveItem(TreeNode2 node, NodePosition position)
    {
        // Once any group exists, the base collection decides where the node goes.
        if (base.Count > 0)
        {
            return base.ResolveItem(node, position);
        }
        if (node is GroupNode2)
        {
            node.SetParent(null);
            base.Add((GroupNode2)node);
            return node.Range();
        }
        // These kinds are wrapped in a new group and inserted at its start.
        if (node is NodeAxis || node is ElementNode2 || node is ContainerNode)
        {
            GroupNode2 group = new GroupNode2(node.Context2());
            base.Add(group);
            return group.InsertChild(node, ((TreeNode2)group).Range().Start());
        }
        return base.GetOwner().InsertChild(node, position);
    }
}
