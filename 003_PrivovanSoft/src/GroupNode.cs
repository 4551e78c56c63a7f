/// <summary>
/// Element that groups others, keeping its own ElementList of children beside the items held by its
/// ControlBase base. Clone makes a new group, copies base state with CopyTo, then clones only the
/// children that are ContainerBase and skips the rest. Ungroup moves the base items, first one each
/// time, into the children list until none remain.
/// </summary>
internal sealed class GroupNode : ControlBase, IGroupElement, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
	private readonly ElementList children;

	public GroupNode(ContainerContext context, string name = null)
		: base(context, CurveDefaults.GroupName, name, (ElementFlags)49218u)
	{
		children = new ElementList(context);
	}

	public IElementList Children()
	{
		return children;
	}

	public override ContainerBase Clone(ContainerContext context, bool deep)
	{
		GroupNode obj = new GroupNode(context);
		CopyTo(obj, context, deep);
		ElementList target = obj.children;
		foreach (IElement item in children.Items())
		{
			ContainerBase element;
			if ((element = item as ContainerBase) != null)
			{
				ContainerBase copy = element.Clone(context, deep);
				target.Add(copy);
			}
		}
		return obj;
	}

	public void Ungroup()
	{
		while (((ContainerBase)this).HasElements())
		{
			ContainerBase first = Items()[0];
			RemoveChild(0, first);
			children.Add(first);
		}
	}

	/// <summary>
	/// Keeps the children list on the same context as this node.
	/// </summary>
	protected override void ApplyContext(ContainerContext context)
	{
		children.SetContext(context);
	}
}
