/// <summary>
/// Node whose constructor falls back to KeyNames.BA when name is null. It passes
/// ElementFlags2.Special when StringUtil.Z holds for the original name and KeyNames.lA. Its label
/// is read and written through PropertyStore under PropertyKeys.Jh.
/// </summary>
internal sealed class TextNode5 : NodeBase3, ILabeled, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public TextNode5(DocumentContext context, string name = null, string prefix = null)
		: base(context, name ?? KeyNames.BA, prefix, StringUtil.Z(name, KeyNames.lA) ? ElementFlags2.Special : default(ElementFlags2))
	{
	}

	public string GetLabel()
	{
		return PropertyStore.Z(this, PropertyKeys.Jh);
	}

	public void SetLabel(string label)
	{
		PropertyStore.Z(this, PropertyKeys.Jh, label, false);
	}
}
