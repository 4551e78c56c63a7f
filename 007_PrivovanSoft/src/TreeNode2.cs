/*
 * Base of the document tree. Each node keeps its DocumentModel, the child collection that holds it
 * and links to its neighbours, and a document node is its own context. Range() spans a node from
 * its Before to its After position. InsertChild puts a node beside this one in the parent
 * collection; for a position inside this node, it splits the node around the new child using a
 * shallow clone. MoveChild first lifts an edge position of a first or last child to the parent's
 * edge.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

internal abstract partial class TreeNode2 : Context
{
	private readonly DocumentModel context;

	private ChildCollection2 parent;

	private TreeNode2 previous;

	private TreeNode2 next;

	protected TreeNode2(DocumentModel context)
	{
		// A document cannot be handed its own context, so it uses itself; every other node needs a
		// non-null context.
		if (NodeType == NodeKind.Document)
		{
			context = this as DocumentModel;
		}
		else if (context == null)
		{
			throw new ArgumentNullException();
		}
		this.context = context;
		parent = null;
	}

	protected virtual TextSelection CreateRange()
	{
		return new TextSelection(new NodePosition(this, CursorPosition.Before), new NodePosition(this, CursorPosition.After));
	}

	public TextSelection Range()
	{
		return CreateRange();
	}

	public DocumentModel Context2()
	{
		return context;
	}

	public TreeNode2 ParentOwner()
	{
		if (parent != null)
		{
			return parent.GetOwner();
		}
		return null;
	}

	public ChildCollection2 Parent()
	{
		return parent;
	}

	internal void SetParent(ChildCollection2 value)
	{
		parent = value;
	}

	public TreeNode2 Previous()
	{
		return previous;
	}

	internal void SetPrevious(TreeNode2 value)
	{
		previous = value;
	}

	public TreeNode2 Next()
	{
		return next;
	}

	internal void SetNext(TreeNode2 value)
	{
		next = value;
	}

	public IEnumerable<TreeNode2> Ancestors(bool includeSelf)
	{
		return new DescendantIterator(-2)
		{
			source = this,
			includeSelf = includeSelf
		};
	}

	internal IEnumerable<TreeNode2> Descendants(bool includeSelf)
	{
		return new SiblingIterator(-2)
		{
			source = this,
			includeSelf = includeSelf
		};
	}

	internal IEnumerable<TreeNode2> Siblings(bool includeSelf)
	{
		return new PrecedingSiblingIterator(-2)
		{
			source = this,
			includeSelf = includeSelf
		};
	}

	protected TextSelection MoveChild(TreeNode2 child, NodePosition position)
	{
		// Both insert methods need the node to sit in a parent collection; otherwise they throw
		// InvalidOperationException.
		if (parent == null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351943743));
		}
		NodePosition right = position;
		if (position.GetNode() == this)
		{
			// For example, Before on the first child becomes the parent's start, so the child is
			// placed before the parent itself. Before on any later child is kept as given.
			switch (position.GetPlacement())
			{
			case CursorPosition.Before:
				if (parent.GetFirst() != this)
				{
					break;
				}
				right = ParentOwner().Range().Start();
				break;
			case CursorPosition.After:
				if (parent.GetLast() != this)
				{
					break;
				}
				right = ParentOwner().Range().End();
				break;
			}
		}
		return ParentOwner().InsertChild(child, right);
	}

	internal virtual TextSelection InsertChild(TreeNode2 child, NodePosition position)
	{
		if (parent == null)
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351943743));
		}
		IList list = parent;
		// A position that is Inside, or on another node, splits this node. The child goes after
		// this node. Any nodes from the position to this node's end are passed to ResolvePath at
		// the start of a shallow clone, which is inserted after the child.
		if (position.GetPlacement() == CursorPosition.Inside || position.GetNode() != this)
		{
			TextSelection inserted = InsertChild(child, this.Range().End());
			TextSelection tail = new TextSelection(position, this.Range().End());
			IEnumerable<TreeNode2> enumerable = tail.CopyNodes();
			if (Enumerable.Count(enumerable) > 0)
			{
				TreeNode2 copy = Clone(false);
				// A text-run clone is given this node's parent and an emptied text buffer before
				// it is inserted.
				if (copy is TextRun5)
				{
					copy.SetParent(Parent());
					(copy as TextRun5).TextBuffer().Clear();
				}
				child.InsertChild(copy, inserted.End());
				copy.Range().Start().ResolvePath(enumerable);
				tail.Normalize();
			}
			return inserted;
		}
		child.SetParent((ChildCollection2)null);
		if (position.GetPlacement() == CursorPosition.Before)
		{
			int index = list.IndexOf(this);
			list.Insert(index, (object)child);
		}
		else
		{
			int num = list.IndexOf(this) + 1;
			if (num < list.Count)
			{
				list.Insert(num, (object)child);
			}
			else
			{
				list.Add((object)child);
			}
		}
		return child.Range();
	}

	DocumentModel Context.GetDocument()
	{
		return context;
	}

	T Context.Invoke<T>(BoundNode node, CacheGetter<T> getter, params object[] args)
	{
		return context.InvokeOnComponent<T>(node, getter, args);
	}

	bool? Context.Invoke(BoundNode node, CacheGetter<bool?> getter, params object[] args)
	{
		return context.InvokeOnComponent<bool?>(node, getter, args);
	}

	protected virtual TreeNode2 CreateCopy(bool deep)
	{
		// Clone and the splitting path of InsertChild throw NotSupportedException unless a
		// subclass overrides this method.
		throw new NotSupportedException();
	}

	public TreeNode2 Clone(bool deep)
	{
		return CreateCopy(deep);
	}

	internal virtual TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
	{
		throw new NotSupportedException();
	}

	public IEnumerable<TreeNode2> Leaves(bool includeSelf)
	{
		return new GroupedNodeIterator(-2)
		{
			source = this,
			includeSelf = includeSelf
		};
	}

	public IEnumerable<TreeNode2> Select(bool includeSelf, params NodeKind[] kinds)
	{
		return new GroupedChildIterator(-2)
		{
			source = this,
			includeSelf = includeSelf,
			kinds = kinds
		};
	}
}
