/*
 * Keeps an ordered list of child nodes for an owner node and maintains the previous and next
 * sibling links between them as the list changes. Each insert path ends in InsertNode, which
 * checks that the node is unowned, shares the owner's document and has an allowed kind, then links
 * it to its neighbours before storing it. Each removal path ends in RemoveNodeAt, which unlinks
 * the node and clears its owner. ChildrenOf and FilteredChildrenOf walk the children and reach
 * nested levels through TreeNode.Descendants, which calls back into these collections.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal abstract partial class NodeCollection : IList, ICollection, IEnumerable
{
	protected NodeCollection(TreeNode owner, ElementKind[] allowedKinds)
	{
		this.owner = owner;
		this.allowedKinds = allowedKinds;
	}

	internal TreeNode Owner()
	{
		return this.owner;
	}

	public IEnumerable<ElementKind> AllowedKinds()
	{
		return this.allowedKinds;
	}

	public TreeNode this[int index]
	{
		get
		{
			return (TreeNode)this.Items()[index];
		}
	}

	object IList.this[int index]
	{
		get
		{
			return this.Items()[index];
		}
		set
		{
			TreeNode node = (TreeNode)value;
			if (!this.AcceptsKind(node.Kind()))
			{
				throw new NotSupportedException("You can't mix elements. Use one container to create one PDF.");
			}
			// Replacing removes the old node and inserts the new one, so the insert checks and
			// sibling links apply.
			TreeNode replaced = this[index];
			this.RemoveNodeAt(index);
			try
			{
				this.InsertNode(index, node);
			}
			catch
			{
				// If inserting the new node fails, the old node is put back at the same index
				// before rethrowing, so the list keeps its length and its links.
				this.InsertNode(index, replaced);
				throw;
			}
		}
	}

	internal bool AcceptsKind(ElementKind kind)
	{
		return this.AllowedKinds().Contains(kind);
	}

	bool ICollection.IsSynchronized
	{
		get
		{
			return this.Items().IsSynchronized;
		}
	}

	bool IList.IsFixedSize
	{
		get
		{
			return false;
		}
	}

	bool IList.IsReadOnly
	{
		get
		{
			return false;
		}
	}

	object ICollection.SyncRoot
	{
		get
		{
			return this.Items().SyncRoot;
		}
	}

	public int Count
	{
		get
		{
			return this.Items().Count;
		}
	}

	public InsertResult ToQuery()
	{
		return new InsertResult(new AxisSelector(this, Axis.Start), new AxisSelector(this, Axis.End));
	}

	public void RemoveAt(int index)
	{
		this.RemoveNodeAt(index);
	}

	void IList.RemoveAt(int index)
	{
		this.RemoveNodeAt(index);
	}

	void IList.Remove(object value)
	{
		int num = this.Items().IndexOf((TreeNode)value);
		if (num > -1)
		{
			this.RemoveNodeAt(num);
		}
	}

	void IList.Insert(int index, object value)
	{
		this.InsertNode(index, (TreeNode)value);
	}

	int IList.Add(object value)
	{
		this.InsertNode(this.Count, (TreeNode)value);
		// Returns the index of the new last item; for example, adding to a list of 3 makes Count 4
		// and returns 3.
		return this.Count - 1;
	}

	protected virtual void RemoveNodeAt(int index)
	{
		// The neighbours are joined to each other before the node's own links and owner are
		// cleared, so the chain skips the removed node.
		TreeNode node = this[index];
		if (node.PreviousSibling() != null)
		{
			node.PreviousSibling().SetNextSibling(node.NextSibling());
		}
		if (node.NextSibling() != null)
		{
			node.NextSibling().SetPreviousSibling(node.PreviousSibling());
		}
		node.SetOwner(null);
		node.SetPreviousSibling(null);
		node.SetNextSibling(null);
		this.Items().RemoveAt(index);
	}

	protected virtual void InsertNode(int index, TreeNode node)
	{
		if (node.OwnerCollection() != null)
		{
			throw new ArgumentException("This element is already added into one context and can't be shared.");
		}
		if (this.Owner() != null && (object)node.Document() != (object)this.Owner().Document())
		{
			throw new ArgumentException("Current element doesn't reside the same context with the parent one");
		}
		if (!this.AcceptsKind(node.Kind()))
		{
			throw new NotSupportedException("You can't mix elements. Use one container to create one PDF.");
		}
		// For an index inside the list, the node is spliced in before the node now at that index.
		// When the index equals Count, it goes after the last node. An empty list needs no links.
		if (this.Count > 0)
		{
			if (index < this.Count)
			{
				TreeNode current = this[index];
				node.SetPreviousSibling(current.PreviousSibling());
				node.SetNextSibling(current);
				if (current.PreviousSibling() != null)
				{
					current.PreviousSibling().SetNextSibling(node);
				}
				current.SetPreviousSibling(node);
			}
			else if (index == this.Count)
			{
				TreeNode last = this.LastNode();
				last.SetNextSibling(node);
				node.SetPreviousSibling(last);
			}
		}
		// The owner is set only after every check has passed, so a rejected node stays unowned and
		// can be added elsewhere.
		node.SetOwner(this);
		this.Items().Insert(index, node);
	}

	internal virtual InsertResult BuildQuery(TreeNode node, AxisSelector selector)
	{
		InsertResult result;
		// Start inserts relative to the first node's start bound; any other direction inserts
		// relative to the last node's end bound.
		if (selector.Direction() == Axis.Start)
		{
			TreeNode first = this.FirstNode();
			result = first.InsertRelative(node, first.Bounds().Start());
		}
		else
		{
			TreeNode last = this.LastNode();
			result = last.InsertRelative(node, last.Bounds().End());
		}
		return result;
	}

	internal TreeNode FirstNode()
	{
		TreeNode result;
		if (this.Count <= 0)
		{
			result = null;
		}
		else
		{
			result = (TreeNode)this.Items()[0];
		}
		return result;
	}

	internal TreeNode LastNode()
	{
		TreeNode result;
		if (this.Count <= 0)
		{
			result = null;
		}
		else
		{
			result = (TreeNode)this.Items()[this.Count - 1];
		}
		return result;
	}

	internal IEnumerable<TreeNode> ChildrenOf(bool recursive)
	{
		// Each child is yielded before all of its descendants, and only then does the walk move to
		// the next child, giving depth-first pre-order.
		foreach (TreeNode node in this)
		{
			yield return node;
			if (recursive)
			{
				foreach (TreeNode descendant in node.Descendants(recursive))
				{
					yield return descendant;
				}
			}
		}
	}

	internal IEnumerable<TreeNode> FilteredChildrenOf(bool recursive, ElementKind[] kinds)
	{
		foreach (TreeNode node in this)
		{
			// A child whose kind is not listed is not yielded itself, but its descendants are
			// still searched when recursive is true.
			if (kinds.Contains(node.Kind()))
			{
				yield return node;
			}
			if (recursive)
			{
				foreach (TreeNode descendant in node.Descendants(recursive, kinds))
				{
					yield return descendant;
				}
			}
		}
	}

	int IList.IndexOf(object value)
	{
		return this.Items().IndexOf((TreeNode)value);
	}

	bool IList.Contains(object value)
	{
		return this.Items().Contains((TreeNode)value);
	}

	public void Clear()
	{
		// Removing at index 0 until the list is empty lets RemoveNodeAt clear each node's owner
		// and links, rather than emptying the list directly.
		while (this.Count > 0)
		{
			this.RemoveNodeAt(0);
		}
	}

	void ICollection.CopyTo(Array array, int index)
	{
		this.Items().CopyTo((TreeNode[])array, index);
	}

	public void CopyTo(TreeNode[] array, int index)
	{
		this.Items().CopyTo(array, index);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.Items().GetEnumerator();
	}

	public IEnumerator<TreeNode> GetEnumerator()
	{
		return (IEnumerator<TreeNode>)this.Items().GetEnumerator();
	}

	private TreeNode owner;

	private ElementKind[] allowedKinds;
}
