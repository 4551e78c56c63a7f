/*
 * Models a paragraph node that owns a list of inline children and three format objects that use it
 * as their resolution context. Format lookups go through the Context.Resolve methods. These try
 * the paragraph's own formats, then a paragraph style, then the enclosing table cell's binding,
 * then a document-wide fallback. Descendants and Siblings walk the block tree backward and forward
 * to the adjacent paragraph, entering and leaving tables cell by cell. Copies are made either in
 * the same document (CreateCopy) or into another one through a ReferenceResolver (CreateFragment).
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ControlNode : ElementNode2, ContainerNode4, Context, CacheKey2
{
	/// <summary>
	/// Stateless holder for the text predicate that HasMatchingChild passes to Any.
	/// </summary>
	[Serializable]
	private sealed class PredicateCache
	{
		public static readonly PredicateCache Instance = new PredicateCache();

		internal bool HasText(NodeAxis node)
		{
			return node.HasText();
		}
	}

	/// <summary>
	/// Inline children; this is the only collection that GetChildCollections reports.
	/// </summary>
	private LinkCollection children;

	/// <summary>
	/// Primary, secondary and tertiary format objects are non-null after construction, and each
	/// gets this node as its context through its setter.
	/// </summary>
	private ObjectStyle primaryLink;

	private CacheSettings secondaryLink;

	private IndexedSlot tertiaryLink;

	private CellStyleBuilder extra;

	private RenderSettings2 metadata;

	/// <summary>
	/// Optional attachment whose kind drives IsModeOne, Range, Next and IsModeThree; while it is
	/// null all four return false.
	/// </summary>
	private BookmarkInfo attachment;

	public ControlNode(DocumentModel document)
		: base(document)
	{
		// Starts with no child kinds and an empty settings object; extra and attachment stay null.
		children = new LinkCollection(this, Array.Empty<NodeKind>());
		metadata = new RenderSettings2();
		// The setters are used instead of direct assignment so each new format object is given
		// this node as its context.
		SetPrimaryLink(new ObjectStyle());
		SetSecondaryLink(new CacheSettings());
		SetTertiaryLink(new IndexedSlot());
		extra = null;
		SetAttachment(null);
	}

	public ControlNode(DocumentModel document, params NodeAxis[] nodes)
		: this(document)
	{
		// Adds each node in the given order after the empty-state constructor has run.
		foreach (NodeAxis node in nodes)
		{
			Context2().Add(node);
		}
	}

	public ControlNode(DocumentModel document, IEnumerable<NodeAxis> nodes)
		: this(document)
	{
		foreach (NodeAxis node in nodes)
		{
			Context2().Add(node);
		}
	}

	public ControlNode(DocumentModel document, string text)
		: this(document)
	{
		// Wraps the text in a single run that belongs to the given document.
		Context2().Add(new TextRun5(document, text));
	}

	public override NodeKind CreateRange
	{
		get
		{
			return NodeKind.Paragraph;
		}
	}

	public LinkCollection Context2()
	{
		return children;
	}

	public ObjectStyle PrimaryLink()
	{
		return primaryLink;
	}

	/// <summary>
	/// Throws on null, and passing the current object does nothing. Otherwise the old object's
	/// context is cleared before the new one is attached, so the replaced object no longer resolves
	/// through this paragraph.
	/// </summary>
	public void SetPrimaryLink(ObjectStyle style)
	{
		if (style == null)
		{
			throw new ArgumentNullException();
		}
		if ((object)style != primaryLink)
		{
			if (primaryLink != null)
			{
				((BoundNode)primaryLink).SetContext((Context)null);
			}
			((BoundNode)style).SetContext((Context)this);
			primaryLink = style;
		}
	}

	public CacheSettings SecondaryLink()
	{
		return secondaryLink;
	}

	/// <summary>
	/// Same rules as SetPrimaryLink: null throws, the current instance is a no-op, and the old
	/// object is detached first.
	/// </summary>
	public void SetSecondaryLink(CacheSettings settings)
	{
		if (settings == null)
		{
			throw new ArgumentNullException();
		}
		if ((object)settings != secondaryLink)
		{
			if (secondaryLink != null)
			{
				((BoundNode)secondaryLink).SetContext((Context)null);
			}
			((BoundNode)settings).SetContext((Context)this);
			secondaryLink = settings;
		}
	}

	public IndexedSlot TertiaryLink()
	{
		return tertiaryLink;
	}

	/// <summary>
	/// Same rules as SetPrimaryLink: null throws, the current instance is a no-op, and the old
	/// object is detached first.
	/// </summary>
	public void SetTertiaryLink(IndexedSlot slot)
	{
		if (slot == null)
		{
			throw new ArgumentNullException();
		}
		if ((object)slot != tertiaryLink)
		{
			if (tertiaryLink != null)
			{
				((BoundNode)tertiaryLink).SetContext((Context)null);
			}
			((BoundNode)slot).SetContext((Context)this);
			tertiaryLink = slot;
		}
	}

	public CellStyleBuilder Extra()
	{
		return extra;
	}

	internal void SetExtra(CellStyleBuilder value)
	{
		extra = value;
	}

	public RenderSettings2 Metadata()
	{
		return metadata;
	}

	internal void SetMetadata(RenderSettings2 value)
	{
		metadata = value;
	}

	internal BookmarkInfo Attachment()
	{
		return attachment;
	}

	/// <summary>
	/// A non-null value gets this node as its owner. Passing null clears the owner of the current
	/// attachment before the field is cleared.
	/// </summary>
	internal void SetAttachment(BookmarkInfo value)
	{
		if (value != null)
		{
			value.SetOwner(this);
		}
		else if (attachment != null)
		{
			attachment.SetOwner(null);
		}
		attachment = value;
	}

	/// <summary>
	/// Each of these four checks returns false when there is no attachment; otherwise it compares
	/// the attachment's kind with one ListKind value.
	/// </summary>
	public bool IsModeOne()
	{
		if (Attachment() != null)
		{
			return Attachment().GetKind() == ListKind.ModeOne;
		}
		return false;
	}

	public bool Range()
	{
		if (Attachment() != null)
		{
			return Attachment().GetKind() == ListKind.ModeZero;
		}
		return false;
	}

	public bool Next()
	{
		if (Attachment() != null)
		{
			return Attachment().GetKind() == ListKind.ModeTwo;
		}
		return false;
	}

	public bool IsModeThree()
	{
		if (Attachment() != null)
		{
			return Attachment().GetKind() == ListKind.ModeThree;
		}
		return false;
	}

	internal override TextSelection InsertChild(TreeNode2 child, NodePosition position)
	{
		// Inline nodes are placed through the children collection; every other child type is left
		// to the base class.
		if (child is NodeAxis)
		{
			return Context2().GetAdjacentRange(child, position);
		}
		return base.InsertChild(child, position);
	}

	IEnumerable<ChildCollection2> ContainerNode4.GetChildCollections()
	{
		return new ChildCollection2[1] { children };
	}

	Margins CacheKey2.ContentMargins
	{
		get
		{
			// Margins come from the render settings, while clip and alignment always report their
			// default values.
			return Metadata().GetAlignment();
		}
	}

	ClipMode CacheKey2.Clip
	{
		get
		{
			return default(ClipMode);
		}
	}

	Alignment5 CacheKey2.Alignment
	{
		get
		{
			return default(Alignment5);
		}
	}

	/// <summary>
	/// Builds an empty paragraph in the same document, then clones the settings and all three
	/// format objects; extra and attachment are not carried over. With deep set, each child is
	/// copied with Ancestors(true) and appended in order.
	/// </summary>
	protected override TreeNode2 CreateCopy(bool deep)
	{
		ControlNode copy = new ControlNode(((TreeNode2)this).Context2());
		copy.metadata = metadata.Clone();
		copy.SetPrimaryLink(PrimaryLink().Clone());
		copy.SetSecondaryLink(SecondaryLink().Clone());
		copy.SetTertiaryLink(TertiaryLink().Clone());
		if (deep)
		{
			foreach (NodeAxis item in Context2())
			{
				copy.Context2().Add(item.Ancestors(true));
			}
		}
		return copy;
	}

	public ControlNode Ancestors(bool deep)
	{
		// Typed wrapper over CreateCopy.
		return (ControlNode)CreateCopy(deep);
	}

	/// <summary>
	/// Same shape as CreateCopy, but the new paragraph belongs to the resolver's target document.
	/// Format objects and children go through Bind or CreateFragment so the resolver maps their
	/// references.
	/// </summary>
	internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
	{
		ControlNode copy = new ControlNode(resolver.GetTarget());
		copy.metadata = metadata.Clone();
		copy.SetPrimaryLink((ObjectStyle)PrimaryLink().Bind(resolver));
		copy.SetSecondaryLink((CacheSettings)SecondaryLink().Bind(resolver));
		copy.SetTertiaryLink((IndexedSlot)TertiaryLink().Bind(resolver));
		if (deep)
		{
			foreach (NodeAxis item in Context2())
			{
				copy.Context2().Add((NodeAxis)item.CreateFragment(resolver, true));
			}
		}
		return copy;
	}

	/// <summary>
	/// Returns false for an empty paragraph. Otherwise it enumerates backward from the first child,
	/// including that child, and reports whether any visited node has text.
	/// </summary>
	internal bool HasMatchingChild(bool deep)
	{
		if (children.Count > 0)
		{
			return children.First().EnumerateBackward(true, deep).Any(PredicateCache.Instance.HasText);
		}
		return false;
	}

	/// <summary>
	/// Finds the nearest preceding paragraph, or returns null when there is none. A table is
	/// entered from the last block of its last row's last cell. When a cell runs out of blocks the
	/// walk moves to the previous cell, then the previous row. Past the first row it leaves the
	/// table through its owner block and resumes in the outer cell, if there is one.
	/// </summary>
	internal ControlNode Descendants(bool deep)
	{
		// When this paragraph sits in a cell, the cell and its row are remembered so the walk can
		// move on to earlier cells once the current cell is exhausted.
		ContainerNode row = null;
		TreeNode2 cell = ParentOwner();
		if (cell is GroupNode2)
		{
			row = (ContainerNode)cell.ParentOwner();
		}
		ElementNode2 current = base.Descendants(deep);
		while (true)
		{
			if (current is ControlNode)
			{
				return (ControlNode)current;
			}
			if (current is SequenceNode)
			{
				SequenceNode table = (SequenceNode)current;
				// An empty table holds no paragraphs, so it is stepped over as a whole.
				if (table.Items().Count == 0)
				{
					current = current.Descendants(deep);
				}
				else
				{
					// Descends into the table's last row and starts from the last block of its
					// last cell. A row without cells leaves current null, so the null branch below
					// moves on.
					row = table.Items().Last();
					cell = (TreeNode2)row.Context2().LastOrDefault();
					current = null;
					if (cell != null)
					{
						current = (ElementNode2)(cell as GroupNode2).GetChildren().LastOrDefault();
					}
				}
			}
			else if (current == null)
			{
				// Current has run off the start of a cell, so the previous cell in the same row is
				// tried before any row change.
				if (cell is GroupNode2)
				{
					if (cell.Previous() != null)
					{
						cell = (GroupNode2)cell.Previous();
						current = (ElementNode2)(cell as GroupNode2).GetChildren().LastOrDefault();
						continue;
					}
					cell = null;
				}
				// Outside any table there is nothing left to search.
				if (row == null)
				{
					break;
				}
				if (row.Previous() != null)
				{
					row = (ContainerNode)row.Previous();
					cell = (TreeNode2)row.Context2().LastOrDefault();
					if (cell != null)
					{
						current = (ElementNode2)(cell as GroupNode2).GetChildren().LastOrDefault();
					}
				}
				else
				{
					// The first row has been passed, so the walk continues before the table
					// itself. If the table is nested in a cell, that outer cell and its row become
					// the new position.
					cell = row.GetOwnerBlock().ParentOwner();
					current = row.GetOwnerBlock().Descendants(deep);
					row = ((cell is GroupNode2) ? ((ContainerNode)cell.ParentOwner()) : null);
				}
			}
			else
			{
				// Blocks that are neither paragraphs nor tables are skipped.
				current = current.Descendants(deep);
			}
		}
		return null;
	}

	/// <summary>
	/// Mirror of Descendants that finds the next paragraph. A table is entered at the first block
	/// of its first row's first cell, the walk advances through Next cells and rows, and it leaves
	/// the table after the last row.
	/// </summary>
	internal ControlNode Siblings(bool deep)
	{
		ContainerNode row = null;
		TreeNode2 cell = ParentOwner();
		if (cell is GroupNode2)
		{
			row = (ContainerNode)cell.ParentOwner();
		}
		ElementNode2 current = base.Siblings(deep);
		while (true)
		{
			if (current is ControlNode)
			{
				return (ControlNode)current;
			}
			if (current is SequenceNode)
			{
				SequenceNode table = (SequenceNode)current;
				if (table.Items().Count == 0)
				{
					current = current.Siblings(deep);
				}
				else
				{
					row = table.Items().First();
					cell = (TreeNode2)row.Context2().FirstOrDefault();
					current = null;
					if (cell != null)
					{
						current = (ElementNode2)(cell as GroupNode2).GetChildren().FirstOrDefault();
					}
				}
			}
			else if (current == null)
			{
				if (cell is GroupNode2)
				{
					if (cell.Next() != null)
					{
						cell = (GroupNode2)cell.Next();
						current = (ElementNode2)(cell as GroupNode2).GetChildren().FirstOrDefault();
						continue;
					}
					cell = null;
				}
				if (row == null)
				{
					break;
				}
				if (row.Next() != null)
				{
					row = (ContainerNode)row.Next();
					cell = (TreeNode2)row.Context2().FirstOrDefault();
					if (cell != null)
					{
						current = (ElementNode2)(cell as GroupNode2).GetChildren().FirstOrDefault();
					}
				}
				else
				{
					cell = row.GetOwnerBlock().ParentOwner();
					current = row.GetOwnerBlock().Siblings(deep);
					row = ((cell is GroupNode2) ? ((ContainerNode)cell.ParentOwner()) : null);
				}
			}
			else
			{
				current = current.Siblings(deep);
			}
		}
		return null;
	}

	internal IEnumerable<ControlNode> EnumerateForward(bool includeSelf, bool deep)
	{
		// The returned enumerable carries this node, includeSelf and deep; no traversal happens
		// until it is enumerated.
		return new ForwardNodeEnumerator(-2)
		{
			owner = this,
			includeSelf = includeSelf,
			deep = deep
		};
	}

	internal IEnumerable<ControlNode> EnumerateBackward(bool includeSelf, bool deep)
	{
		// Backward counterpart of EnumerateForward, which HasMatchingChild relies on.
		return new BackwardNodeEnumerator(-2)
		{
			owner = this,
			includeSelf = includeSelf,
			deep = deep
		};
	}

	/// <summary>
	/// Resolution order: first the tertiary formats, but only for ObjectStyle nodes and only when
	/// they are not empty. Next the primary format's owner, or the document paragraph style when
	/// there is no owner. Then the binding of the nearest enclosing cell, and finally the
	/// document-wide fallback. The first lookup that succeeds wins.
	/// </summary>
	T Context.Resolve<T>(BoundNode node, CacheGetter<T> getter, object[] args)
	{
		if (node is ObjectStyle && !TertiaryLink().IsEmpty() && TertiaryLink().TryGet(node, getter, out var result, args))
		{
			return result;
		}
		if (PrimaryLink().GetOwner() != null)
		{
			if (PrimaryLink().GetOwner().TryInvokeSlot(node, getter, out result, args))
			{
				return result;
			}
		}
		else
		{
			ChartElement style = ((TreeNode2)this).Context2().GetExtension<ChartElement>(AcKind.ParagraphStyle);
			if (style != null && style.TryInvokeSlot(node, getter, out result, args))
			{
				return result;
			}
		}
		// Climbs past intermediate containers to the nearest enclosing cell; parent ends up null
		// when the paragraph is not inside a table.
		TreeNode2 parent = ParentOwner();
		while (parent != null && !(parent is GroupNode2))
		{
			parent = parent.ParentOwner();
		}
		if (parent is GroupNode2 && (parent as GroupNode2).GetBinding() != null)
		{
			GroupNode2 cell = (GroupNode2)parent;
			if (cell.GetBinding().TryResolveItem(node, getter, cell.Context2(), cell, out result, args))
			{
				return result;
			}
		}
		return ((TreeNode2)this).Context2().InvokeOnComponent(node, getter, args);
	}

	/// <summary>
	/// ObjectStyle nodes consult the document paragraph format and other nodes the character
	/// format. Only an explicit true there returns early; false or no value falls through to
	/// EvaluateBoolean.
	/// </summary>
	bool? Context.Resolve(BoundNode node, CacheGetter<bool?> getter, object[] args)
	{
		BoundNode format;
		if (!(node is ObjectStyle))
		{
			format = ((TreeNode2)this).Context2().GetCharacterFormat();
		}
		else
		{
			format = ((TreeNode2)this).Context2().GetParagraphFormat();
		}
		BoundNode source = format;
		if (getter(source, out var value, args) && value == true)
		{
			return true;
		}
		return EvaluateBoolean(node, getter, args);
	}

	/// <summary>
	/// Gets the paragraph's own value (tertiary, then owner or paragraph style, as in Resolve) and
	/// the enclosing cell binding's value separately. It combines them with exclusive or, treating
	/// null as false. Own true with table true gives false, own true with table null gives true,
	/// and both null gives false.
	/// </summary>
	internal bool EvaluateBoolean(BoundNode node, CacheGetter<bool?> getter, object[] args)
	{
		bool? ownValue = null;
		if (node is ObjectStyle && !TertiaryLink().IsEmpty())
		{
			TertiaryLink().TryGet(node, getter, out ownValue, args);
		}
		if (!ownValue.HasValue)
		{
			if (PrimaryLink().GetOwner() != null)
			{
				PrimaryLink().GetOwner().TryInvokeSlot(node, getter, out ownValue, args);
			}
			else
			{
				ChartElement style = ((TreeNode2)this).Context2().GetExtension<ChartElement>(AcKind.ParagraphStyle);
				if (style != null)
				{
					style.TryInvokeSlot(node, getter, out ownValue, args);
				}
			}
		}
		bool? tableValue = null;
		TreeNode2 parent = ParentOwner();
		while (parent != null && !(parent is GroupNode2))
		{
			parent = parent.ParentOwner();
		}
		if (parent is GroupNode2 && (parent as GroupNode2).GetBinding() != null)
		{
			GroupNode2 cell = (GroupNode2)parent;
			cell.GetBinding().TryResolveItem(node, getter, cell.Context2(), cell, out tableValue, args);
		}
		return (ownValue == true) ^ (tableValue == true);
	}
}
