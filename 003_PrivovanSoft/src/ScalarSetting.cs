/// <summary>
/// Element that stores one AlignmentKind under FieldKey.ScalarValue in PropertyStore as the enum's
/// name string.
/// </summary>
internal sealed class ScalarSetting : ControlBase, IScalarElement, IElementContainer, CallOptions, IElement, IBorderable, IContainer, IExportable, IChildCollection, IFieldBuilder, IDocumentNode
{
	public ScalarSetting(ContainerContext context, string name = null)
		: base(context, CurveDefaults.ScalarSettingName, name, (ElementFlags)50u)
	{
	}

	public AlignmentKind GetValue()
	{
		// LoadOverrideHome is passed as the conversion's fallback.
		return Convert2.ToEnum(PropertyStore.Get(this, FieldKey.ScalarValue), AlignmentKind.LoadOverrideHome);
	}

	public void SetValue(AlignmentKind value)
	{
		PropertyStore.Set(this, FieldKey.ScalarValue, value.ToString(), false);
	}
}
