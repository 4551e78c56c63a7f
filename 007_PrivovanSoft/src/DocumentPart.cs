/*
 * A named document node whose display text is stored under the Name property. It builds two
 * collections on first use and reuses them afterwards: its own areas, and the images anywhere
 * under the document element whose UseMap reference matches that name.
 */
using System;

internal sealed class DocumentPart : NodeBase3, IDocumentPart, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	private NodeCollection<ILabeled> areas;
	private NodeCollection<ILayoutItem> images;

	public DocumentPart(DocumentContext owner, string prefix = null)
		: base(owner, KeyNames.DocumentPartName, prefix, ElementFlags2.None)
	{
	}

	public string DisplayText
	{
		get
		{
			return PropertyStore.GetValue(this, PropertyKeys.Name);
		}
		set
		{
			PropertyStore.SetValue(this, PropertyKeys.Name, value, false);
		}
	}

	public IHtmlCollection<ILabeled> Areas
	{
		get
		{
			return areas ?? (areas = new NodeCollection<ILabeled>((CompletionOption)this, false, (Func<ILabeled, bool>)null));
		}
	}

	public IHtmlCollection<ILayoutItem> Images
	{
		get
		{
			return images ?? (images = new NodeCollection<ILayoutItem>((CompletionOption)GetOwnerDocument().DocumentElement, true, IsLinked));
		}
	}

	private bool IsLinked(ILayoutItem item)
	{
		string reference = item.UseMap;
		if (!string.IsNullOrEmpty(reference))
		{
			// A reference starting with '#' is compared with a fixed prefix joined to the name;
			// any other reference is compared with the name itself, ordinally. An empty or null
			// reference never matches.
			string expected = StringUtil.IsCharAt(reference, '#', 0) ? string.Concat(EmbeddedStrings.GetString(-1352013653), DisplayText) : DisplayText;
			return StringUtil.EqualsOrdinal(reference, expected);
		}
		return false;
	}
}
