/// <summary>
/// A container node built with element kind 5 and no flags; CloneNode makes a node with the same
/// name in the target context, then passes it, the context and the deep flag to the inherited Z.
/// </summary>
internal sealed class ContainerNode : ContainerBase
{
	internal ContainerNode(ContainerContext context)
		: this(context, string.Empty)
	{
	}

	internal ContainerNode(ContainerContext context, string name)
		: base(context, name, (ElementKind2)5, (ElementFlags)0u)
	{
	}

	public override ContainerBase CloneNode(ContainerContext context, bool deep)
	{
		ContainerNode clone = new ContainerNode(context, c0Fgu());
		Z(clone, context, deep);
		return clone;
	}
}
