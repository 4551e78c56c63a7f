/*
 * Child list of a node that accepts shapes, group shapes and pictures, and gives each inserted
 * shape a ReferencePair owner at the origin.
 */
using System;

internal sealed class ShapeCollection : NodeCollection3<SceneNode2>
{
    internal ShapeCollection(TreeNode2 owner)
        : base(owner, [NodeKind.Shape, NodeKind.GroupShape, NodeKind.Picture])
    {
    }

    protected override void InsertItem(int index, TreeNode2 node)
    {
        if (node is SceneNode2 && (node as SceneNode2).GetOwner() is not ReferencePair)
        {
            var shape = (SceneNode2)node;
            shape.SetOwner(new ReferencePair(new Point2D(0.0, 0.0), shape.GetOwner().Source()));
        }

        base.InsertItem(index, node);
    }

    internal override TextSelection GetAdjacentRange(TreeNode2 node, NodePosition position)
    {
        // When the collection is empty, a shape is detached from its parent and added directly,
        // and any other node goes to the owner's InsertChild.
        if (Count > 0)
        {
            return base.GetAdjacentRange(node, position);
        }

        if (node is SceneNode2)
        {
            node.SetParent(null);
            Add((SceneNode2)node);
            return node.Range();
        }

        return this.GetOwner().InsertChild(node, position);
    }
}
