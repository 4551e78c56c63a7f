/// <summary>
/// Holds shapes (picture, shape and text box kinds) and switches any inserted shape that isn't
/// already floating to a floating layout at offset (0, 0), keeping its size. While the list is
/// empty, an attached shape is added directly after its parent is cleared, and any other node is
/// passed on to the parent node.
/// </summary>
internal sealed class FrameElementCollection : ItemList<Shape>
{
	internal FrameElementCollection(Node owner) : base(owner, new NodeKind[] { NodeKind.Picture, NodeKind.Shape, NodeKind.TextBox })
	{
	}

	protected override void InsertItem(int index, Node node)
	{
		if (node is Shape shape && !(shape.GetLayout() is FloatingLayout))
		{
			shape.SetLayout(new FloatingLayout(new Offset(0d, 0d), shape.GetLayout().GetSize()));
		}
		base.InsertItem(index, node);
	}

	internal override Result AttachChild(Node node, Context context)
	{
		if (Count > 0)
		{
			return base.AttachChild(node, context);
		}
		if (node is Shape shape)
		{
			node.SetParent((ContainerBase)null);
			Add(shape);
			return node.GetResult();
		}
		return GetParentNode().InsertNode(node, context);
	}
}
