/*
 * A list of ListItem2 values kept in an inner List, where every member that changes the list first
 * calls owner.jax() and only then changes it. Members that only read (indexer get, Contains,
 * IndexOf, CopyTo and enumeration) pass straight to the inner list. Index and range errors come
 * from List<T> itself.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class ChangeTrackedList : IList<ListItem2>, ICollection<ListItem2>, IEnumerable<ListItem2>, IEnumerable
{
	private readonly ListOwner owner;

	private readonly List<ListItem2> items = new List<ListItem2>();

	public int Count => items.Count;

	bool ICollection<ListItem2>.IsReadOnly
	{
		get
		{
			// The list reports read-only only when owner.Z() returns a collection that is
			// read-only; a null result counts as writable.
			ICollection<ListOwner> collection = owner.Z();
			if (collection == null)
			{
				return false;
			}
			return collection.IsReadOnly;
		}
	}

	public ListItem2 this[int index]
	{
		get
		{
			return items[index];
		}
		set
		{
			owner.jax();
			items[index] = value;
		}
	}

	internal ChangeTrackedList(ListOwner owner)
	{
		this.owner = owner;
	}

	public void Add(ListItem2 item)
	{
		owner.jax();
		items.Add(item);
	}

	public void Insert(int index, ListItem2 item)
	{
		owner.jax();
		items.Insert(index, item);
	}

	public void RemoveAt(int index)
	{
		owner.jax();
		items.RemoveAt(index);
	}

	/// <summary>
	/// owner.jax() runs even when the item is absent and nothing is removed, in which case the
	/// method returns false.
	/// </summary>
	public bool Remove(ListItem2 item)
	{
		owner.jax();
		return items.Remove(item);
	}

	public void Clear()
	{
		owner.jax();
		items.Clear();
	}

	public bool Contains(ListItem2 item)
	{
		return items.Contains(item);
	}

	public int IndexOf(ListItem2 item)
	{
		return items.IndexOf(item);
	}

	public void CopyTo(ListItem2[] array, int arrayIndex)
	{
		items.CopyTo(array, arrayIndex);
	}

	public IEnumerator<ListItem2> GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return ((IEnumerable)items).GetEnumerator();
	}
}
