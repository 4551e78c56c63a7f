/// <summary>
/// Control element whose property text lives in PropertyStore under FieldKey.Value; it is built
/// with CurveDefaults.TagName and no flags.
/// </summary>
internal sealed class PropertyElement : ControlBase, IPropertyElement, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
	public PropertyElement(ContainerContext context, string name = null)
		: base(context, CurveDefaults.TagName, name, ElementFlags.None)
	{
	}

	public string GetPropertyText()
	{
		return PropertyStore.GetValue(this, FieldKey.Value);
	}

	public void SetPropertyText(string value)
	{
		PropertyStore.SetValue(this, FieldKey.Value, value, false);
	}
}
