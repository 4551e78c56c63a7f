/// <summary>
/// A child list for Shape, Picture and GroupShape kinds. Before insertion, a ShapeNode whose
/// attachment is not a ShapeDefault gets a new one at (0,0) that keeps the old extent. While the
/// list is empty, ResolveElement adopts a ShapeNode after clearing its parent and sends other nodes
/// to the owner; once it has items, the base handles resolution.
/// </summary>
internal sealed class SelectorHandler : ChildList<ShapeNode>
{
	internal SelectorHandler(Node owner) : base(owner,new NodeKind[]
	{
		NodeKind.Shape,
		NodeKind.Picture,
		NodeKind.GroupShape
	})
	{
	}

	protected override void PrepareElement(int index,Node node)
	{
		if(node is ShapeNode && !(((ShapeNode)node).GetAttachment() is ShapeDefault))
		{
			ShapeNode shape=(ShapeNode)node;
			shape.SetAttachment(new ShapeDefault(new Point(0.0,0.0),shape.GetAttachment().GetExtent()));
		}

		base.PrepareElement(index,node);
	}

	internal override Result ResolveElement(Node node,Scope scope)
	{
		if(Count>0)
		{
			return base.ResolveElement(node,scope);
		}

		if(node is ShapeNode)
		{
			node.SetParent((Parent)null);
			Add((ShapeNode)node);
			return node.GetResult();
		}

		return GetOwner().AppendNode(node,scope);
	}
}
