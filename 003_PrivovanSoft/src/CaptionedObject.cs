/// <summary>
/// A control element whose Title and Description live in the shared property store under their
/// field keys, not in fields. The constructor passes its context and name, with fixed flags, to the
/// base.
/// </summary>
internal sealed class CaptionedObject : ControlBase, Hd, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
	public string Title
	{
		get
		{
			return PropertyStore.Z(this, FieldKey.x);
		}
		set
		{
			PropertyStore.Z(this, FieldKey.x, value, false);
		}
	}

	public string Description
	{
		get
		{
			return PropertyStore.Z(this, FieldKey.D);
		}
		set
		{
			PropertyStore.Z(this, FieldKey.D, value, false);
		}
	}

	public CaptionedObject(ContainerContext context, string name = null)
		: base(context, CurveDefaults.O, name, (ElementFlags)2)
	{
	}
}
