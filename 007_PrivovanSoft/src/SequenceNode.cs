/*
 * Models a table node that holds rows of cells, column entries, a string pair, view state and a
 * bound property bag that resolves styles. Rows live in a resolver collection, the only child
 * collection it reports. Style lookups go through Resolve and TryResolveItem, which try the
 * binding's parent first and the document table style otherwise. Copies reproduce the binding,
 * flags, layout and columns, plus the rows when deep.
 */
using System;
using System.Collections.Generic;

internal sealed class SequenceNode : ElementNode2, ContainerNode4, Context, CacheKey2
{
	private ElementCollection2 columns;

	private RenderSettings2 annotation;

	internal double[] offsets;

	private StringPair flags;

	/// <summary>
	/// Row collection; InsertChild sends ContainerNode children here.
	/// </summary>
	private CollectionResolver items;

	/// <summary>
	/// Non-null after construction, and attached to this node as its context through SetBinding.
	/// </summary>
	private PropertyBag2 binding;

	private ViewState layout;

	public SequenceNode(DocumentModel document)
		: base(document)
	{
		flags = new StringPair();
		items = new CollectionResolver(this);
		columns = new ElementCollection2();
		layout = new ViewState();
		SetBinding(new PropertyBag2());
	}

	public SequenceNode(DocumentModel document, params ContainerNode[] rows)
		: this(document)
	{
		foreach (ContainerNode row in rows)
		{
			Items().Add(row);
		}
	}

	public SequenceNode(DocumentModel document, IEnumerable<ContainerNode> rows)
		: this(document)
	{
		foreach (ContainerNode row in rows)
		{
			Items().Add(row);
		}
	}

	/// <summary>
	/// Builds one template row with columnCount empty cells and adds rowCount deep copies of it;
	/// the template itself is never added. A 2 by 3 call gives two rows of three cells. A zero or
	/// negative rowCount gives no rows, and a zero or negative columnCount gives rows without
	/// cells.
	/// </summary>
	public SequenceNode(DocumentModel document, int rowCount, int columnCount)
		: this(document)
	{
		ContainerNode row = new ContainerNode(document);
		while (columnCount-- > 0)
		{
			row.Context2().Add(new GroupNode2(document));
		}
		while (rowCount-- > 0)
		{
			Items().Add(row.Ancestors(true));
		}
	}

	/// <summary>
	/// Cells are requested row by row, as (0,0), (0,1) and so on. Each row is added to the table
	/// before its cells are filled.
	/// </summary>
	public SequenceNode(DocumentModel document, int rowCount, int columnCount, CellResolver cellFactory)
		: this(document)
	{
		for (int i = 0; i < rowCount; i++)
		{
			ContainerNode row = new ContainerNode(document);
			Items().Add(row);
			for (int j = 0; j < columnCount; j++)
			{
				GroupNode2 item = cellFactory(i, j);
				row.Context2().Add(item);
			}
		}
	}

	public ElementCollection2 Context2()
	{
		return columns;
	}

	internal RenderSettings2 Annotation()
	{
		return annotation;
	}

	internal void SetAnnotation(RenderSettings2 value)
	{
		annotation = value;
	}

	public override NodeKind CreateRange
	{
		get
		{
			return NodeKind.Table;
		}
	}

	public StringPair Flags()
	{
		return flags;
	}

	public CollectionResolver Items()
	{
		return items;
	}

	public PropertyBag2 Binding()
	{
		return binding;
	}

	/// <summary>
	/// Null throws and passing the current instance does nothing. Otherwise the old bag is detached
	/// before the new one is attached.
	/// </summary>
	public void SetBinding(PropertyBag2 value)
	{
		if (value == null)
		{
			throw new ArgumentNullException();
		}
		if ((object)value != binding)
		{
			if (binding != null)
			{
				((BoundNode)binding).SetContext((Context)null);
			}
			((BoundNode)value).SetContext((Context)this);
			binding = value;
		}
	}

	public ViewState Layout()
	{
		return layout;
	}

	internal void SetLayout(ViewState value)
	{
		layout = value;
	}

	IEnumerable<ChildCollection2> ContainerNode4.GetChildCollections()
	{
		return new ChildCollection2[1] { items };
	}

	Margins CacheKey2.ContentMargins
	{
		get
		{
			return Layout().GetBounds();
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

	internal override TextSelection InsertChild(TreeNode2 child, NodePosition position)
	{
		if (child is ContainerNode)
		{
			return Items().GetAdjacentRange(child, position);
		}
		return base.InsertChild(child, position);
	}

	/// <summary>
	/// Annotation and offsets are not copied. Column entries are rebuilt from their values, so the
	/// copy never shares ChildItem instances with the original.
	/// </summary>
	protected override TreeNode2 CreateCopy(bool deep)
	{
		SequenceNode copy = new SequenceNode(((TreeNode2)this).Context2());
		copy.SetBinding(Binding().Duplicate());
		copy.Flags().SetFirstText(Flags().GetFirstText());
		copy.Flags().SetSecondText(Flags().GetSecondText());
		copy.layout = layout.CloneState();
		foreach (ChildItem item in Context2())
		{
			copy.Context2().Add(new ChildItem(item.GetValue()));
		}
		if (deep)
		{
			foreach (ContainerNode row in Items())
			{
				copy.Items().Add(row.Ancestors(true));
			}
		}
		return copy;
	}

	public SequenceNode Ancestors(bool deep)
	{
		return (SequenceNode)CreateCopy(deep);
	}

	/// <summary>
	/// Like CreateCopy, but the copy belongs to the resolver's target document, and the binding and
	/// rows are rebound through the resolver.
	/// </summary>
	internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
	{
		SequenceNode copy = new SequenceNode(resolver.GetTarget());
		copy.SetBinding((PropertyBag2)Binding().Bind(resolver));
		copy.Flags().SetFirstText(Flags().GetFirstText());
		copy.Flags().SetSecondText(Flags().GetSecondText());
		copy.layout = layout.CloneState();
		foreach (ChildItem item in Context2())
		{
			copy.Context2().Add(new ChildItem(item.GetValue()));
		}
		if (deep)
		{
			foreach (ContainerNode row in Items())
			{
				copy.Items().Add((ContainerNode)row.CreateFragment(resolver, true));
			}
		}
		return copy;
	}

	/// <summary>
	/// Returns default(T) when neither the binding's parent nor the document table style gives a
	/// value; there is no further fallback.
	/// </summary>
	T Context.Resolve<T>(BoundNode node, CacheGetter<T> getter, object[] args)
	{
		if (Binding().GetParent() != null)
		{
			if (Binding().GetParent().TryInvokeSlot(node, getter, out var result, args))
			{
				return result;
			}
		}
		else
		{
			CompositeElement style = ((TreeNode2)this).Context2().GetExtension<CompositeElement>(AcKind.TableStyle);
			if (style != null && style.TryInvokeSlot(node, getter, out var styleResult, args))
			{
				return styleResult;
			}
		}
		return default(T);
	}

	bool? Context.Resolve(BoundNode node, CacheGetter<bool?> getter, object[] args)
	{
		return ((Context)this).Resolve<bool?>(node, getter, args);
	}

	/// <summary>
	/// Position-aware lookup for a given row and cell. When the binding has a parent and a
	/// non-default binding kind, TryLookup is tried first with table, row and cell, then the plain
	/// slot lookup. Without a parent, only ConfigurationState and ElementStyle nodes consult the
	/// document table style, in the same two steps. In every other case result is default and false
	/// is returned.
	/// </summary>
	internal bool TryResolveItem<T>(BoundNode node, CacheGetter<T> getter, ContainerNode row, GroupNode2 cell, out T result, object[] args)
	{
		if (Binding().GetParent() != null)
		{
			if (Binding().GetKind() != default && Binding().GetParent().TryLookup(node, getter, this, row, cell, out result, args))
			{
				return true;
			}
			if (Binding().GetParent().TryInvokeSlot(node, getter, out result, args))
			{
				return true;
			}
		}
		else if (node is ConfigurationState || node is ElementStyle)
		{
			CompositeElement style = ((TreeNode2)this).Context2().GetExtension<CompositeElement>(AcKind.TableStyle);
			if (style != null)
			{
				if (Binding().GetKind() != default && style.TryLookup(node, getter, this, row, cell, out result, args))
				{
					return true;
				}
				if (style.TryInvokeSlot(node, getter, out result, args))
				{
					return true;
				}
			}
		}
		result = default(T);
		return false;
	}
}
