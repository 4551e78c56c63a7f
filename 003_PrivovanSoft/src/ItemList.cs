/*
 * Keeps ContainerBase items in order, with index access, insertion and removal, and exposes them
 * as IElement. WriteTo writes each item to one writer in list order.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;

internal sealed class ItemList : ElementListBase, IEnumerable<IElement>, IEnumerable, IContainer
{
	private readonly List<ContainerBase> items;

	internal static readonly ItemList Default;

	public ContainerBase this[int index]
	{
		get
		{
			return items[index];
		}
		set
		{
			items[index] = value;
		}
	}

	/// <summary>
	/// Through ElementListBase the indexer is get-only and returns the same item typed as IElement.
	/// </summary>
	IElement ElementListBase.this[int index] => this[index];

	public int GetCount()
	{
		return items.Count;
	}

	internal void Add(ContainerBase item)
	{
		items.Add(item);
	}

	internal void AddRange(ItemList other)
	{
		items.AddRange(other.items);
	}

	internal void InsertAt(int index, ContainerBase item)
	{
		items.Insert(index, item);
	}

	/// <summary>
	/// Removes only the first equal item; with no match the list is unchanged.
	/// </summary>
	internal void Remove(ContainerBase item)
	{
		items.Remove(item);
	}

	internal void RemoveAt(int index)
	{
		items.RemoveAt(index);
	}

	internal bool Contains(ContainerBase item)
	{
		return items.Contains(item);
	}

	public void WriteTo(TextWriter writer, WriteOptions2 options)
	{
		for (int i = 0; i < items.Count; i++)
		{
			items[i].WriteTo(writer, options);
		}
	}

	public IEnumerator<IElement> GetEnumerator()
	{
		// Changing the list while enumerating makes the enumerator throw
		// InvalidOperationException.
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	internal ItemList()
	{
		items = new List<ContainerBase>();
	}

	/// <summary>
	/// Default is one instance shared by every caller of the static field.
	/// </summary>
	static ItemList()
	{
		Default = new ItemList();
	}
}
