/// <summary>
/// Element node, created self-closing and special under the KeyNames.Zh name, whose title and
/// subtitle are kept as properties through PropertyStore. ApplyEntries runs the base step first;
/// then, if a value is present under the title key, it passes that value to NotifyChanged.
/// NotifyChanged builds a ParsedUri from mvw().oax() and the text, with null turned into an empty
/// string, and hands it to mvw() cast to ContainerNode3.
/// </summary>
internal sealed class TitledElement2 : NodeBase3, aw, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	public string Title()
	{
		return PropertyStore.Z(this, PropertyKeys.e);
	}

	public void SetTitle2(string value)
	{
		PropertyStore.Z(this, PropertyKeys.e, value, false);
	}

	public string Subtitle()
	{
		return PropertyStore.Z(this, PropertyKeys.c);
	}

	public void SetSubtitle(string value)
	{
		PropertyStore.Z(this, PropertyKeys.c, value, false);
	}

	internal override void ApplyEntries()
	{
		base.ApplyEntries();
		string text = PropertyStore.Z(this, PropertyKeys.e);
		if (text != null)
		{
			NotifyChanged(text);
		}
	}

	internal void NotifyChanged(string value)
	{
		((ContainerNode3)mvw()).Z(new ParsedUri(mvw().oax(), value ?? string.Empty));
	}

	public TitledElement2(DocumentContext owner, string prefix = null)
		: base(owner, KeyNames.Zh, prefix, ElementFlags2.SelfClosing | ElementFlags2.Special)
	{
	}
}
