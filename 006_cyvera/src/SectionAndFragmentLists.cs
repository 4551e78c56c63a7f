/// <summary>
/// Provides two typed node lists: one of sections, and one of inline fragments that keeps the
/// document's bookmarks and owner registry in step as items are inserted and removed. While either
/// list is empty, AttachChild decides where an incoming node goes: an accepted item is added
/// directly, and any other node is passed on to the parent node. In the section list, inline
/// content is first wrapped in a new section. Once a list has items, the base class handles
/// attachment.
/// </summary>
internal sealed class ShapeCollectionHandler : ItemList<Section>
{
	internal ShapeCollectionHandler(Node owner) : base(owner, new NodeKind[] { NodeKind.Section })
	{
	}

	internal override Result AttachChild(Node node, Context context)
	{
		if (Count > 0)
		{
			return base.AttachChild(node, context);
		}
		if (node is Section section)
		{
			Add(section);
			return node.GetResult();
		}
		else if (node is Fragment || node is Content || node is Text2 || node is Group)
		{
			Section newSection = new Section(node.GetDocument());
			Add(newSection);
			// The node goes into the new section, using a context built from that section's
			// result, so further insertion continues below the section rather than at this list.
			return newSection.InsertNode(node, newSection.GetResult().ToContext());
		}
		else
		{
			return GetParentNode().InsertNode(node, context);
		}
	}
}

internal sealed class LinkElementCollection : ItemList<Fragment>
{
	/// <summary>
	/// Used when the constructor receives no kinds; it is filled in by the static constructor.
	/// </summary>
	private static readonly NodeKind[] DefaultKinds;

	internal LinkElementCollection(Node owner, params NodeKind[] kinds) : base(owner, kinds.Length == 0 ? DefaultKinds : kinds)
	{
	}

	static LinkElementCollection()
	{
		DefaultKinds = new NodeKind[]
		{
			NodeKind.Text,
			NodeKind.Run,
			NodeKind.Field,
			NodeKind.Break,
			NodeKind.Tab,
			NodeKind.Picture,
			NodeKind.Shape,
			NodeKind.TextBox,
			NodeKind.Symbol,
			NodeKind.BookmarkStart,
			NodeKind.BookmarkEnd,
			NodeKind.Footnote
		};
	}

	protected override void RemoveItemAt(int index)
	{
		Fragment fragment = this[index];
		if (fragment is BookmarkStart start)
		{
			Document document = GetParentNode().GetDocument();
			Bookmark bookmark = document.GetBookmarks().Find(start.GetName());
			if (bookmark != null)
			{
				// The marker is detached, and the bookmark is dropped from the document only if
				// its other marker is also gone, so it disappears once both markers are removed.
				bookmark.Attach((BookmarkStart)null);
				if (bookmark.GetEnd() == null)
				{
					document.GetBookmarks().Remove(bookmark);
				}
			}
		}
		else if (fragment is BookmarkEnd end)
		{
			Document document = GetParentNode().GetDocument();
			Bookmark bookmark = document.GetBookmarks().Find(end.GetName());
			if (bookmark != null)
			{
				bookmark.Attach((BookmarkEnd)null);
				if (bookmark.GetStart() == null)
				{
					document.GetBookmarks().Remove(bookmark);
				}
			}
		}
		// The owner is unregistered and cleared before the base removal.
		if (fragment.GetOwner() != null)
		{
			fragment.GetDocument().GetOwnerRegistry().Unregister(fragment.GetOwner());
			fragment.SetOwner(null);
		}
		base.RemoveItemAt(index);
	}

	protected override void InsertItem(int index, Node node)
	{
		Fragment fragment = (Fragment)node;
		if (fragment is BookmarkStart start)
		{
			Document document = GetParentNode().GetDocument();
			Bookmark bookmark = document.GetBookmarks().Find(start.GetName());
			// The first marker seen for a name creates the bookmark, so a start and an end with
			// the same name share one Bookmark.
			if (bookmark == null)
			{
				bookmark = new Bookmark(start.GetName());
				((System.Collections.Generic.ICollection<Bookmark>)document.GetBookmarks()).Add(bookmark);
			}
			bookmark.Attach(start);
		}
		else if (fragment is BookmarkEnd end)
		{
			Document document = GetParentNode().GetDocument();
			Bookmark bookmark = document.GetBookmarks().Find(end.GetName());
			if (bookmark == null)
			{
				bookmark = new Bookmark(end.GetName());
				((System.Collections.Generic.ICollection<Bookmark>)document.GetBookmarks()).Add(bookmark);
			}
			bookmark.Attach(end);
		}
		else if (fragment is Shape shape && shape.GetLayout() is FloatingLayout)
		{
			// A floating shape placed inline gets an inline layout of the same size, the reverse
			// of what the frame element list does.
			shape.SetLayout(new InlineLayout(shape.GetLayout().GetSize()));
		}
		if (fragment.GetOwner() != null)
		{
			fragment.GetDocument().GetOwnerRegistry().Register(fragment.GetOwner());
		}
		base.InsertItem(index, node);
	}

	internal override Result AttachChild(Node node, Context context)
	{
		if (Count > 0)
		{
			return base.AttachChild(node, context);
		}
		if (node is Fragment fragment)
		{
			node.SetParent((ContainerBase)null);
			Add(fragment);
			return node.GetResult();
		}
		else
		{
			return GetParentNode().InsertNode(node, context);
		}
	}
}
