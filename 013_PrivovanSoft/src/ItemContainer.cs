/*
 * Wraps a fixed array of IKey items under a name; null arguments give an empty array and a default
 * name. Items can be read by index, by count and by enumeration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal class ItemContainer<T> : INodeList, IKey, IEnumerable<IKey>, IEnumerable
	where T : IKey
{

	private readonly T[] items;

	private readonly string name;

	public ItemContainer(T[] items = null, string name = null)

	{
		this.items = (items ?? Array.Empty<T>());
		this.name = (name ?? StringTable.Z(401677321));
	}

	public IKey this[int index]

	{
		get
		{
			return this.items[index];
		}
	}

	public T[] GetItems()

	{
		// Returns the stored array itself, so changes made to its elements show in the container.
		return this.items;
	}

	public string GetName()

	{
		return this.name;
	}

	public string Value()

	{
		// Only items that are not wy are passed to WA.u, together with the name.
		return WA.u<T>(from item in (IEnumerable<T>)this.items
		where !((object)item is wy)
		select item, this.name);
	}

	public int GetCount()

	{
		return this.items.Length;
	}

	IEnumerator<IKey> IEnumerable<IKey>.GetEnumerator()
	{
		// OfType<IKey>() skips null entries, while the non-generic enumerator below yields them,
		// so the two can differ in count.
		return this.items.OfType<IKey>().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.items.GetEnumerator();
	}
}
