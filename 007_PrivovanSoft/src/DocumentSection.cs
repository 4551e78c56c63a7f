/*
 * Exposes a section element whose caption, title, subtitle and title items are found by scanning
 * its child nodes for the first element of the right type and local name. Its attributes are kept
 * as strings in PropertyStore and parsed on each read. The caption goes at index 0, the title and
 * subtitle are appended at the end, and a new title item goes right after the last existing one.
 * The setters for single children clear the current element first, and the Titles and Items
 * collections are built on first use and then reused.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class DocumentSection : NodeBase3, ISectionElement, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
	private NodeCollection<TitleElement> titleList;
	private NodeCollection<ITableRowElement> itemList;

	public DocumentSection(DocumentContext context, string prefix = null)
		: base(context, KeyNames.Section, prefix, ElementFlags2.Table)
	{
	}

	public CaptionElement Caption
	{
		get
		{
			// Returns null when no child is a CaptionElement with the caption local name; only the
			// first match counts.
			return Enumerable.FirstOrDefault(Enumerable.OfType<CaptionElement>((IEnumerable)ChildNodes()), caption => StringUtil.Is(((IMeasurable)caption).LocalName, KeyNames.Caption));
		}
		set
		{
			// ClearCaption runs ClearAll on the current caption, if there is one. The new caption
			// then goes in at index 0, ahead of every other child.
			ClearCaption();
			InsertAt(0, value);
		}
	}

	public TitleElement Title
	{
		get
		{
			return Enumerable.FirstOrDefault(Enumerable.OfType<TitleElement>((IEnumerable)ChildNodes()), title => StringUtil.Is(((IMeasurable)title).LocalName, KeyNames.Title));
		}
		set
		{
			// Unlike Caption, the new title is appended after the existing children.
			ClearTitle();
			((ContainerNode3)this).AppendChild(value);
		}
	}

	public IHtmlCollection<TitleElement> Titles
	{
		get
		{
			NodeCollection<TitleElement> list = titleList;
			if (list == null)
			{
				list = titleList = new NodeCollection<TitleElement>(this, false, title => StringUtil.Is(((IMeasurable)title).LocalName, KeyNames.TitleItem));
			}
			return list;
		}
	}

	public TitleElement Subtitle
	{
		get
		{
			return Enumerable.FirstOrDefault(Enumerable.OfType<TitleElement>((IEnumerable)ChildNodes()), title => StringUtil.Is(((IMeasurable)title).LocalName, KeyNames.Subtitle));
		}
		set
		{
			ClearSubtitle();
			((ContainerNode3)this).AppendChild(value);
		}
	}

	public IHtmlCollection<ITableRowElement> Items
	{
		// Unlike Titles, this collection is built from GetStyleSheet() alone, with no name filter.
		get { return itemList ?? (itemList = new NodeCollection<ITableRowElement>(GetStyleSheet())); }
	}

	public JustifyToken BorderStyle()
	{
		// The stored string is parsed with default(JustifyToken) as the fallback value, and the
		// setter stores the enum's ToString text.
		return StringUtil.Parse<JustifyToken>(PropertyStore.Get(this, PropertyKeys.BorderStyle), default(JustifyToken));
	}

	public void BorderStyle(JustifyToken value)
	{
		PropertyStore.Set(this, PropertyKeys.BorderStyle, value.ToString(), false);
	}

	public string Label()
	{
		return PropertyStore.Get(this, PropertyKeys.Label);
	}

	public void NotifyChanged(string value)
	{
		PropertyStore.Set(this, PropertyKeys.Label, value, false);
	}

	public uint Weight
	{
		get { return StringUtil.Parse(PropertyStore.Get(this, PropertyKeys.Weight), 0u); }
		set { PropertyStore.Set(this, PropertyKeys.Weight, value.ToString(), false); }
	}

	public int Width()
	{
		return StringUtil.Parse(PropertyStore.Get(this, PropertyKeys.Width), 0);
	}

	public void Width(int value)
	{
		PropertyStore.Set(this, PropertyKeys.Width, value.ToString(), false);
	}

	public int Height()
	{
		return StringUtil.Parse(PropertyStore.Get(this, PropertyKeys.Height), 0);
	}

	public void Height(int value)
	{
		PropertyStore.Set(this, PropertyKeys.Height, value.ToString(), false);
	}

	public SectionDirection Direction()
	{
		return StringUtil.Parse<SectionDirection>(PropertyStore.Get(this, PropertyKeys.Direction), default(SectionDirection));
	}

	public void Direction(SectionDirection value)
	{
		PropertyStore.Set(this, PropertyKeys.Direction, value.ToString(), false);
	}

	public SelectionScope Alignment()
	{
		// The fallback here is SelectionScope.Default, not default(SelectionScope).
		return StringUtil.Parse<SelectionScope>(PropertyStore.Get(this, PropertyKeys.Alignment), SelectionScope.Default);
	}

	public void Alignment(SelectionScope value)
	{
		PropertyStore.Set(this, PropertyKeys.Alignment, value.ToString(), false);
	}

	public string Description5()
	{
		return PropertyStore.Get(this, PropertyKeys.Description);
	}

	public void Description(string value)
	{
		PropertyStore.Set(this, PropertyKeys.Description, value, false);
	}

	public string Summary()
	{
		return PropertyStore.Get(this, PropertyKeys.Summary);
	}

	public void Summary(string value)
	{
		PropertyStore.Set(this, PropertyKeys.Summary, value, false);
	}

	/// <summary>
	/// Returns the existing title if there is one. Otherwise it creates one through the owner
	/// document and appends it.
	/// </summary>
	public TitleElement GetOrCreateTitle()
	{
		TitleElement title = Title;
		if (title == null)
		{
			title = OwnerDocument().CreateElement(KeyNames.Title) as TitleElement;
			((ContainerNode3)this).AppendChild(title);
		}
		return title;
	}

	public TitleElement AppendTitle()
	{
		TitleElement last = Enumerable.LastOrDefault((IEnumerable<TitleElement>)Titles);
		TitleElement created = OwnerDocument().CreateElement(KeyNames.TitleItem) as TitleElement;
		int count = ChildNodes().GetCount();
		// With the children caption, item, item, other, the last item is at 2, so the new item
		// goes to 3, before other. With no items, or when the last item is the last child, index
		// equals the count and the new item is appended.
		int index = last != null ? TreeExtensions.IndexOf(last) + 1 : count;
		if (index == count)
		{
			((ContainerNode3)this).AppendChild(created);
		}
		else
		{
			InsertAt(index, created);
		}
		return created;
	}

	/// <summary>
	/// Does nothing when there is no title; otherwise it calls ClearAll on the title.
	/// </summary>
	public void ClearTitle()
	{
		((IVersioned)Title)?.ClearAll();
	}

	public TitleElement GetOrCreateSubtitle()
	{
		TitleElement subtitle = Subtitle;
		if (subtitle == null)
		{
			subtitle = OwnerDocument().CreateElement(KeyNames.Subtitle) as TitleElement;
			((ContainerNode3)this).AppendChild(subtitle);
		}
		return subtitle;
	}

	public void ClearSubtitle()
	{
		((IVersioned)Subtitle)?.ClearAll();
	}

	public CaptionElement GetOrCreateCaption()
	{
		CaptionElement caption = Caption;
		if (caption == null)
		{
			caption = OwnerDocument().CreateElement(KeyNames.Caption) as CaptionElement;
			InsertAt(0, caption);
		}
		return caption;
	}

	public void ClearCaption()
	{
		((IVersioned)Caption)?.ClearAll();
	}
}
