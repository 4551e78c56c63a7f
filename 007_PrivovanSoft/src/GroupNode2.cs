/*
 * Implements a container tree node that keeps its child elements in one ScopeList, together with a
 * style and column and row counts that are each kept at 1 or more. The constructors seed these
 * defaults and may add children. CreateCopy rebuilds the node in the same document, and
 * CreateFragment rebuilds it in a resolver's target, each optionally copying children recursively.
 * Value lookups made through Context go to the owner block of the parent container and yield
 * default when none exists.
 */
using System;
using System.Collections.Generic;

sealed class GroupNode2 : TreeNode2, ContainerNode4, Context
{
	
	ElementStyle appearance;
	
	int columnCount;

	int rowCount;


	
	public GroupNode2(DocumentModel document) : base(document)
	{
		// The child list is created first and accepts the paragraph, table, section and shape
		// kinds listed here. The overloaded constructors fill it after this one returns.
		fpg = new ScopeList(this, new NodeKind[] { NodeKind.Paragraph, NodeKind.Table, NodeKind.Section, NodeKind.Shape });
		SetAppearance(new ElementStyle());
		SetColumnCount(1);
		SetRowCount(1);
	}

	
	public GroupNode2(DocumentModel document, params ElementNode2[] children) : this(document)
	{
		foreach (ElementNode2 child in children)
		{
			GetChildren().Add(child);
		}
	}

	
	public GroupNode2(DocumentModel document, IEnumerable<ElementNode2> children) : this(document)
	{
		foreach (ElementNode2 child in children)
		{
			GetChildren().Add(child);
		}
	}

	
	/// <summary>
	/// Returns NodeKind.Cell for every instance.
	/// </summary>
	public override NodeKind CreateRange()
	{
		return NodeKind.Cell;
	}

	
	public ContainerNode Context2()
	{
		return ParentOwner() as ContainerNode;
	}

	
	/// <summary>
	/// Returns null when the parent is not a ContainerNode or has no owner block.
	/// </summary>
	internal SequenceNode GetBinding()
	{
		if (Context2() != null && Context2().GetOwnerBlock() != null)
		{
			return Context2().GetOwnerBlock();
		}
		return null;
	}

	
	public Dj GetSource()
	{
		return (Dj)dne;
	}

	
	public ScopeList GetChildren()
	{
		return fpg;
	}

	
	public ElementStyle GetAppearance()
	{
		return appearance;
	}

	
	/// <summary>
	/// Null throws, and passing the current instance does nothing. Otherwise the old style is
	/// detached with SetContext(null) before the new one is attached to this node.
	/// </summary>
	public void SetAppearance(ElementStyle value)
	{
		if (value == null)
		{
			throw new ArgumentNullException();
		}
		if (value == appearance)
		{
			return;
		}
		if (appearance != null)
		{
			appearance.SetContext(null);
		}
		value.SetContext(this);
		appearance = value;
	}

	
	public int GetColumnCount()
	{
		return columnCount;
	}

	
	/// <summary>
	/// Values below 1 throw ArgumentOutOfRangeException. SetRowCount applies the same lower bound,
	/// and the constructor starts both counts at 1.
	/// </summary>
	public void SetColumnCount(int value)
	{
		if (value < 1)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351967604));
		}
		columnCount = value;
	}

	
	/// <summary>
	/// Returns the row count stored by SetRowCount.
	/// </summary>
	public int Range()
	{
		return rowCount;
	}

	
	public void SetRowCount(int value)
	{
		if (value < 1)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351967570));
		}
		rowCount = value;
	}

	
	IEnumerable<ChildCollection2> ContainerNode4.GetCollections()
	{
		return new ChildCollection2[] { fpg };
	}

	
	/// <summary>
	/// A nested group uses the base insertion. NodeAxis, ElementNode2 and ContainerNode nodes are
	/// placed against the child list through GetAdjacentRange, and any other node goes through
	/// MoveChild.
	/// </summary>
	internal override TextSelection InsertChild(TreeNode2 node, NodePosition position)
	{
		if (node is GroupNode2)
		{
			return base.InsertChild(node, position);
		}
		if (node is NodeAxis || node is ElementNode2 || node is ContainerNode)
		{
			return GetChildren().GetAdjacentRange(node, position);
		}
		return MoveChild(node, position);
	}

	
	/// <summary>
	/// Copies the duplicated style and both counts. With deep true each child is copied by its own
	/// Ancestors(true); with false the copy starts with no children.
	/// </summary>
	protected override TreeNode2 CreateCopy(bool deep)
	{
		GroupNode2 copy = new GroupNode2(base.Context2());
		copy.SetAppearance(GetAppearance().Duplicate());
		copy.SetColumnCount(GetColumnCount());
		copy.SetRowCount(Range());
		if (deep)
		{
			foreach (ElementNode2 child in GetChildren())
			{
				copy.GetChildren().Add(child.Ancestors(true));
			}
		}
		return copy;
	}

	
	public GroupNode2 Ancestors(bool deep)
	{
		return (GroupNode2)CreateCopy(deep);
	}

	
	/// <summary>
	/// Follows the same shape as CreateCopy, but the node is created in resolver.GetTarget(), the
	/// style is bound through the resolver, and each child is fragmented with it.
	/// </summary>
	internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
	{
		GroupNode2 copy = new GroupNode2(resolver.GetTarget());
		copy.SetAppearance((ElementStyle)GetAppearance().Bind(resolver));
		copy.SetColumnCount(GetColumnCount());
		copy.SetRowCount(Range());
		if (deep)
		{
			foreach (ElementNode2 child in GetChildren())
			{
				copy.GetChildren().Add((ElementNode2)child.CreateFragment(resolver, true));
			}
		}
		return copy;
	}

	
	/// <summary>
	/// Returns the owner block's value only when TryResolveItem succeeds. Otherwise it returns
	/// default(T1), which is null for the bool? overload below.
	/// </summary>
	T1 Context.ResolveValue<T1>(BoundNode node, CacheGetter<T1> getter, object[] args)
	{
		T1 value;
		if (GetBinding() != null && GetBinding().TryResolveItem<T1>(node, getter, Context2(), this, out value, args))
		{
			return value;
		}
		return default(T1);
	}

	
	bool? Context.ResolveValue(BoundNode node, CacheGetter<bool?> getter, object[] args)
	{
		return ((Context)this).ResolveValue<bool?>(node, getter, args);
	}
}
