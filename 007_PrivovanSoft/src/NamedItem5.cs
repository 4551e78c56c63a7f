/// <summary>
/// Named node whose hidden flag lives in the PropertyStore under PropertyKeys.Hidden, while its
/// label is a plain field.
/// </summary>
internal sealed class NamedItem5 : NodeBase3, IHideable, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	private string label;

	public NamedItem5(DocumentContext context, string name = null) : base(context, KeyNames.NamedItem, name, ElementFlags2.None)
	{
	}
	public bool IsHidden
	{
		get
		{
			return PropertyStore.GetBoolean((NodeBase)this, PropertyKeys.Hidden);
		}
		set
		{
			PropertyStore.SetBoolean((NodeBase)this, PropertyKeys.Hidden, value);
		}
	}
	public string Label
	{
		get
		{
			return this.label;
		}
		set
		{
			this.label = value;
		}
	}
	/// <summary>
	/// Hide and Conceal both ignore target and only set the hidden flag. ShowAs clears the flag and
	/// replaces Label, so calling it with no argument sets Label to null.
	/// </summary>
	public void Hide(IMeasurable target = null)
	{
		IsHidden = true;
	}
	public void Conceal(IMeasurable target = null)
	{
		IsHidden = true;
	}
	public void ShowAs(string label = null)
	{
		IsHidden = false;
		Label = label;
	}
}
