/*
 * Keeps an ordered list of TreeNode2 children that also stay linked to each other through previous
 * and next sibling links. Every child in the list points back to this collection as its parent.
 * Every IList path that adds, replaces or removes a child goes through InsertItem, the indexer
 * setter or RemoveItem, which keep the list, the sibling links and the parent link in step. Nodes
 * are only accepted when their CreateRange() kind is one of the kinds given to the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal abstract partial class ChildCollection2 : System.Collections.IList	{
	/// <summary>
	/// The owner and the array of allowed kinds are stored as given; the array is kept by
	/// reference, not copied.
	/// </summary>
	protected ChildCollection2(TreeNode2 owner, NodeKind[] kinds) {
		ownerNode = owner;
		itemKinds = kinds;
	}
	
	internal TreeNode2 GetOwner() {
		return ownerNode;
	}
	
	public TreeNode2 this[int index]
	{
		get
		{
			return (TreeNode2) this.GetInnerList()[index];
		}
	}
	
	object System.Collections.IList.this[int index]
	{
		get
		{
			return this.GetInnerList()[index];
		}
		set
		{
			TreeNode2 node = (TreeNode2) value;
			// A value that is not a TreeNode2 fails at the cast above, and a disallowed kind
			// throws before any link is touched.
			if(!this.ContainsItem(node.CreateRange())) {
				throw new System.NotSupportedException(EmbeddedStrings.GetString(-1351944174));
			}
			// The replaced child is detached, and the new node takes over its parent and sibling links.
			TreeNode2 replaced = this[index];
			if(null != replaced) {
				node.SetPrevious(replaced.Previous());
				node.SetNext(replaced.Next());
				if(null != replaced.Previous()) {
					replaced.Previous().SetNext(node);
				}
				if(null != replaced.Next()) {
					replaced.Next().SetPrevious(node);
				}
				replaced.SetParent(null);
				replaced.SetPrevious(null);
				replaced.SetNext(null);
			}
			node.SetParent(this);
			// The slot is overwritten in place, so Count does not change.
			this.GetInnerList()[index] = node;
		}
	}
	
	/// <summary>
	/// A linear search over the allowed kinds, using LINQ Contains.
	/// </summary>
	internal bool ContainsItem(NodeKind kind)
	{
		return Items().Contains(kind);
	}
	
	public System.Collections.Generic.IEnumerable<NodeKind> Items() {
		return itemKinds;
	}
	
	bool System.Collections.ICollection.IsSynchronized
	{
		get
		{
			return this.GetInnerList().IsSynchronized;
		}
	}
	
	bool System.Collections.IList.IsFixedSize
	{
		get
		{
			return false;
		}
	}
	
	bool System.Collections.IList.IsReadOnly
	{
		get
		{
			return false;
		}
	}
	
	object System.Collections.ICollection.SyncRoot
	{
		get
		{
			return this.GetInnerList().SyncRoot;
		}
	}
	
	public int Count
	{
		get
		{
			return GetInnerList().Count;
		}
	}
	
	/// <summary>
	/// The selection runs from the collection's Start placement to its End placement.
	/// </summary>
	public TextSelection GetNodeRange() {
		return new TextSelection(new NodePosition(this, CursorPosition.Start), new NodePosition(this, CursorPosition.End));
	}
	
	public void RemoveAt(int index)
	{
		RemoveItem(index);
	}
	
	void System.Collections.IList.RemoveAt(int index)
	{
		this.RemoveItem(index);
	}
	
	/// <summary>
	/// A value not in the list is ignored silently; a value that is not a TreeNode2 still fails at
	/// the cast.
	/// </summary>
	void System.Collections.IList.Remove(object value)
	{
		int index = this.GetInnerList().IndexOf((TreeNode2) value);
		if(index > -1 ) {
			this.RemoveItem(index);
		}
	}
	
	void System.Collections.IList.Insert(int index, object value)
	{
		InsertItem(index, (TreeNode2) value);
	}
	
	/// <summary>
	/// Appends at the end and returns the new last index; with three children the node goes to
	/// index 3 and 3 is returned.
	/// </summary>
	int System.Collections.IList.Add(object value)
	{
		InsertItem(Count, (TreeNode2) value);
		return Count - 1;
	}
	
	/// <summary>
	/// Joins the neighbours across the removed item: removing B from A-B-C leaves A.next = C and
	/// C.previous = A. The item's parent and sibling links are then cleared, which InsertItem
	/// requires before the item can be added anywhere again.
	/// </summary>
	protected virtual void RemoveItem(int index)
	{
		TreeNode2 item = this[index];
		if(item.Previous() != null) {
			item.Previous().SetNext(item.Next());
		}
		if(item.Next() != null) {
			item.Next().SetPrevious(item.Previous());
		}
		item.SetParent(null);
		item.SetPrevious(null);
		item.SetNext(null);
		GetInnerList().RemoveAt(index);
	}
	
	/// <summary>
	/// The checks run in this order: the node has no parent, it shares Context2 with the owner
	/// (skipped when there is no owner), and its kind is allowed. Only after all three pass are
	/// links changed.
	/// </summary>
	protected virtual void InsertItem(int index, TreeNode2 node)
	{
		if(node.Parent() != null)
		{
			throw new System.ArgumentException(EmbeddedStrings.GetString(-1351944097));
		}
		if(null != this.GetOwner() && !object.ReferenceEquals(node.Context2(), this.GetOwner().Context2()))
		{
			throw new System.ArgumentException(EmbeddedStrings.GetString(-1351944077));
		}
		if (!this.ContainsItem(node.CreateRange()))
		{
			throw new System.NotSupportedException(EmbeddedStrings.GetString(-1351944061));
		}
		// In an empty list no sibling links are set. An index below Count puts the node in front
		// of the current occupant, and an index equal to Count appends it after the last child.
		if (this.Count > 0) {
			if (index < this.Count) {
				TreeNode2 next = this[index];
				node.SetPrevious(next.Previous());
				node.SetNext(next);
				if(null != next.Previous()) {
					next.Previous().SetNext(node);
				}
				next.SetPrevious(node);
			}
			else if (index == this.Count) {
				TreeNode2 last = this.GetLast();
				last.SetNext(node);
				node.SetPrevious(last);
			}
		}
		node.SetParent(this);
		GetInnerList().Insert(index, node);
	}
	
	/// <summary>
	/// Requires at least one child, because GetFirst or GetLast returns null on an empty list. A
	/// Start placement inserts into the first child at its range start; any other placement inserts
	/// into the last child at its range end.
	/// </summary>
	internal virtual TextSelection GetAdjacentRange(TreeNode2 node, NodePosition position)
	{
		TextSelection result;
		if (position.GetPlacement() == CursorPosition.Start)
		{
			TreeNode2 first = this.GetFirst();
			result = first.InsertChild(node, first.Range().Start());
		}
		else
		{
			TreeNode2 last = this.GetLast();
			result = last.InsertChild(node, last.Range().End());
		}
		return result;
	}
	
	internal TreeNode2 GetFirst()
	{
		return (Count > 0) ? (TreeNode2) this.GetInnerList()[0] : null;
	}
	
	internal TreeNode2 GetLast()
	{
		return (Count > 0) ? (TreeNode2) this.GetInnerList()[Count - 1] : null;
	}
	
	/// <summary>
	/// Runs lazily in pre-order: each child is yielded, followed by its Leaves(deep) when deep is
	/// true.
	/// </summary>
	internal System.Collections.Generic.IEnumerable<TreeNode2> GetDescendants(bool deep) {
		foreach(TreeNode2 child in this)  {
			yield return child;
			if(deep)
			{
				foreach(TreeNode2 leaf in child.Leaves(deep))  {
					yield return leaf;
				}
			}
		}
	}
	
	/// <summary>
	/// A child is yielded only when its kind is in kinds, but deep descent into it happens whether
	/// it matched or not.
	/// </summary>
	internal System.Collections.Generic.IEnumerable<TreeNode2> GetFilteredDescendants(bool deep, NodeKind[] kinds) {
		foreach(TreeNode2 child in this)  {
			if(kinds.Contains(child.CreateRange()))
			{
				yield return child;
			}
			if(deep)
			{
				foreach(TreeNode2 descendant in child.Select(deep, kinds))  {
					yield return descendant;
				}
			}
		}
	}
	
	int System.Collections.IList.IndexOf(object value)
	{
		return this.GetInnerList().IndexOf((TreeNode2) value);
	}
	
	bool System.Collections.IList.Contains(object value)
	{
		return this.GetInnerList().Contains((TreeNode2) value);
	}
	
	/// <summary>
	/// Removes children from the front one at a time, so each one has its links cleared.
	/// </summary>
	public void Clear()
	{
		while (Count > 0)
		{
			RemoveItem(0);
		}
	}
	
	/// <summary>
	/// Throws InvalidCastException unless the array is a TreeNode2[].
	/// </summary>
	void System.Collections.ICollection.CopyTo(System.Array array, int index)
	{
		GetInnerList().CopyTo((TreeNode2[]) array, index);
	}
	
	public void CopyItemsTo(TreeNode2[] array, int index)
	{
		GetInnerList().CopyTo(array, index);
	}
	
	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return GetInnerList().GetEnumerator();
	}
	
	public System.Collections.Generic.IEnumerator<TreeNode2> GetNodeEnumerator() {
		return (System.Collections.Generic.IEnumerator<TreeNode2>)GetInnerList().GetEnumerator();
	}
}
