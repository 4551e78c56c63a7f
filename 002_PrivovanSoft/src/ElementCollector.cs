/// <summary>
/// A child list for Paragraph-kind nodes. Once it has items, ResolveElement defers to the base.
/// While it is empty, it adopts an ElementNode2 after clearing its parent, wraps an ElementNode,
/// ChainNode or ElementTypeMarker in a new ElementNode2, and passes anything else to the owner.
/// </summary>
internal sealed class ElementCollector : ChildList<ElementNode2>
{
	internal ElementCollector(Node owner) : base(owner,new NodeKind[]
	{
		NodeKind.Paragraph
	})
	{
	}

	internal override Result ResolveElement(Node node,Scope scope)
	{
		if(Count>0)
		{
			return base.ResolveElement(node,scope);
		}

		if(node is ElementNode2)
		{
			node.SetParent((Parent)null);
			Add((ElementNode2)node);
			return node.GetResult();
		}

		if(node is ElementNode||node is ChainNode||node is ElementTypeMarker)
		{
			ElementNode2 element=new ElementNode2(node.GetParent());
			Add(element);
			return element.AppendNode(node,element.GetResult().GetScope());
		}

		return GetOwner().AppendNode(node,scope);
	}
}
