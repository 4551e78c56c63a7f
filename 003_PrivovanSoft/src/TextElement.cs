/// <summary>
/// A control whose Text is kept in the property store under FieldKey.B; a null read yields
/// ContentTypes.D, and setting a null Text throws because value.ToString() is called.
/// </summary>
internal sealed class TextElement : ControlBase, Gt, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
	public TextElement(ContainerContext context, string name = null) : base(context, CurveDefaults.Y, name, (ElementFlags)66)
	{
	}

	public string Text
	{
		get
		{
			return PropertyStore.Z((ElementNode2)this, FieldKey.B) ?? ContentTypes.D;
		}
		set
		{
			PropertyStore.Z((ElementNode2)this, FieldKey.B, value.ToString(), false);
		}
	}
}
