/*
 * Keeps typed tree nodes in a private Collection<T0> that the base class reaches through g8FgZ.
 * Reads and searches go straight to that list, while Add, Insert, Remove and the indexer setter go
 * through base-class members.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal abstract class NodeCollection3<T0> : ChildCollection2, IList<T0>, ICollection<T0>, IEnumerable<T0>, IEnumerable where T0 : TreeNode2
{
	private readonly Collection<T0> items;

	internal NodeCollection3(TreeNode2 owner, params NodeKind[] kinds)
		: base(owner, kinds)
	{
		this.items = new Collection<T0>();
	}

    protected override IList g8FgZ()
        => items;

    public T0 this[int index] {
        get => this.items[index];
        // Assignment goes through the non-generic IList indexer rather than writing the private
        // list directly.
        set => ((IList)this)[index] = value;
    }

    bool ICollection<T0>.IsReadOnly => false;

    public bool Remove(T0 item)
	{
		// Only the first equal item is removed, and an item that is not present leaves the list
		// unchanged and returns false.
		int num = IndexOf(item);
		if (num > -1)
		{
			base.RemoveItem(num);
			return true;
		}
		return false;
	}

	public void Insert(int index, T0 item)
		=> InsertItem(index, item);

	public int IndexOf(T0 item)
		=> this.items.IndexOf(item);

	public void CopyTo(T0[] array, int arrayIndex)
		=> this.items.CopyTo(array, arrayIndex);

	public bool Contains(T0 item)
		=> IndexOf(item) > -1;

	public void Add(T0 item)
		=> InsertItem(Count, item);

	public IEnumerator<T0> GetEnumerator()
        => this.items.GetEnumerator();
}
