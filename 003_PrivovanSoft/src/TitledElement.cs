/// <summary>
/// Control element created with fixed flags 49234 and an optional id; its title is kept in
/// PropertyStore under FieldKey.Lh rather than in a field.
/// </summary>
internal sealed class TitledElement : ControlBase, SU, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
	[System.Runtime.CompilerServices.SpecialName]
	public string GetTitle()
	{
		return PropertyStore.Z(this, FieldKey.Lh);
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetTitle(string title)
	{
		PropertyStore.Z(this, FieldKey.Lh, title, false);
	}

	public TitledElement(ContainerContext context, string id = null)
		: base(context, CurveDefaults.u, id, (ElementFlags)49234u)
	{
	}
}
