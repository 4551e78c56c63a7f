/// <summary>
/// A control node whose Alignment, Depth, Category and Label are not kept in fields: each is read
/// from and written to PropertyStore as a string under its own FieldKey.
/// </summary>
internal sealed class ElementNode : ControlBase, gt, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
	public ElementNode(ContainerContext context, string name = null)
		: base(context, CurveDefaults.w, name, ElementFlags.u)
	{
	}

	public AlignmentKind Alignment()
	{
		// Convert2.Z turns the stored string into the enum, with AlignmentKind.u passed as the
		// fallback value.
		return Convert2.Z(PropertyStore.Z(this, FieldKey.B), AlignmentKind.u);
	}

	public void Alignment(AlignmentKind value)
	{
		// The enum is stored as its name text, and the getter parses that name back.
		PropertyStore.Z(this, FieldKey.B, value.ToString(), false);
	}

	public int Depth()
	{
		// Depth uses 0 as its fallback value.
		return Convert2.Z(PropertyStore.Z(this, FieldKey.QA), 0);
	}

	public void Depth(int value)
	{
		PropertyStore.Z(this, FieldKey.QA, value.ToString(), false);
	}

	public Kind Category()
	{
		return Convert2.Z(PropertyStore.Z(this, FieldKey.nA), Kind.e);
	}

	public void Category(Kind value)
	{
		PropertyStore.Z(this, FieldKey.nA, value.ToString(), false);
	}

	public string Label()
	{
		return PropertyStore.Z(this, FieldKey.V);
	}

	public void Label(string value)
	{
		PropertyStore.Z(this, FieldKey.V, value, false);
	}
}
