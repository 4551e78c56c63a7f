/// <summary>
/// Element created with a table-looked-up name, kind 8 and data defaulting to empty; Clone carries
/// the VRFgZ data into a new instance, then passes it with context and deep to Z.
/// </summary>
internal sealed class SharedElement : fR, HtmlAttribute, HtmlText, IElement, IBorderable, IContainer, IChildCollection, IFieldBuilder
{
	internal SharedElement(ContainerContext context)
		: this(context, string.Empty)
	{
	}

	internal SharedElement(ContainerContext context, string data)
		: base(context, StringTable.Z(-1806742843), (ElementKind2)8, data)
	{
	}

	public override ContainerBase Clone(ContainerContext context, bool deep)
	{
		SharedElement clone = new SharedElement(context, VRFgZ());
		Z(clone, context, deep);
		return clone;
	}
}
