/*
 * A node whose caption, display name and label fall back on each other. Label prefers the caption,
 * then the display name, then the base label. DisplayName prefers its own value, then Label. A
 * change notifier over the stored JA property is made on first request and writes fired values
 * back to that property.
 */
using System;


internal sealed class LabelledNode : Node, Fd, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed, IFormValidity
{
	private string displayName;

	private string caption;

	private ValueNotifier notifier;

	public LabelledNode(DocumentContext context, string text = null)
		: base(context, KeyNames.Qh, text, (ElementFlags2)0)
	{
	}

	public string DisplayName()
	{
		return displayName ?? Label();
	}

	public void DisplayName(string value)
	{
		displayName = value;
	}

	public override string Label()
	{
		return caption ?? displayName ?? base.Label();
	}

	public override void Label(string value)
	{
		base.Label(value);
	}

	public string Caption()
	{
		// With no caption set, this yields the display name or else the base label, because it
		// simply returns Label.
		return Label();
	}

	public void Caption(string value)
	{
		caption = value;
	}

	public IValueNotifier ChangeNotifier()
	{
		if (notifier == null)
		{
			// Created only on first request; until then Notify does nothing because of its null
			// check.
			notifier = new ValueNotifier(PropertyStore.Z((NodeBase)this, PropertyKeys.JA));
			notifier.eAFgZ(new Action<string>(StoreValue));
		}
		return notifier;
	}

	public string Category()
	{
		return KeyNames.Qh;
	}

	internal override void ClearCaption()
	{
		caption = null;
	}

	internal void Notify(string value)
	{
		notifier?.eAFgZ(value);
	}

	protected override bool ShowsLabel()
	{
		return true;
	}

	private void StoreValue(string value)
	{
		((NodeBase)this).SetProperty(PropertyKeys.JA, value);
	}
}
