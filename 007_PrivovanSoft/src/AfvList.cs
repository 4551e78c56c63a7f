/// <summary>
/// Keeps a node's shape, picture and chart children and gives each inserted shape a ShapeGeometry.
/// An empty list takes a shape node directly and passes any other node to its owner.
/// </summary>
internal sealed class AfvList : TypedNodeCollection<ShapeElement>
{
    internal AfvList(TreeNode owner) : base(owner, new ElementKind[] { ElementKind.Shape, ElementKind.Picture, ElementKind.Chart })
    {
    }

    protected override void InsertNode(int index, TreeNode node)
    {
        ShapeElement shape = node as ShapeElement;
        // A shape whose geometry is another type gets a ShapeGeometry at point 0,0 with the same
        // size before it is stored.
        if (shape != null && !(shape.Geometry() is ShapeGeometry))
        {
            shape.SetGeometry(new ShapeGeometry(new PointValue(0d, 0d), shape.Geometry().Size()));
        }
        base.InsertNode(index, node);
    }

    internal override InsertResult BuildQuery(TreeNode node, AxisSelector axis)
    {
        if (Count > 0)
        {
            return base.BuildQuery(node, axis);
        }
        if (node is ShapeElement)
        {
            // The node's collection link is cleared before Add attaches it here.
            node.SetCollection(null);
            Add((ShapeElement)node);
            return node.Range();
        }
        return Owner().InsertContent(node, axis);
    }
}
