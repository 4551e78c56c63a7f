/*
 * Keeps an owner node's attributes in insertion order in a list, with a dictionary keyed by each
 * item's name for lookup by name. The public mutators set the item's owner and raise the owner's
 * AttributesChanged and StyleChanged flags. Name lookups lowercase the requested name, while
 * stored names are used as GetName() returns them. When several items share a name, the list keeps
 * them all but the dictionary holds only the one added or set last.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal sealed class NamedItemList : IEnumerable, IEnumerable<Attribute2>, IList<Attribute2>, ICollection<Attribute2>
{
	/// <summary>
	/// One entry per name, the last one written wins; the list below is the source of order and
	/// count.
	/// </summary>
	private Dictionary<string, Attribute2> itemsByName;
	private List<Attribute2> items;
	private XNode owner;

	internal NamedItemList(XNode owner)
	{
		itemsByName = new Dictionary<string, Attribute2>();
		items = new List<Attribute2>();
		this.owner = owner;
	}

	public Attribute2 this[string name]
	{
		get
		{
			if (name == null)
			{
				throw new ArgumentNullException(Resources.GetString(766542859));
			}
			// The key is lowercased first, so only items whose GetName() is lowercase can be
			// found; an unknown name yields null rather than throwing.
			if (!itemsByName.ContainsKey(name.ToLower()))
			{
				return null;
			}
			return itemsByName[name.ToLower()];
		}
		set
		{
			// The name argument is ignored: the value is appended under its own name through
			// AddItem.
			AddItem(value);
		}
	}

	public int Count
	{
		get
		{
			return items.Count;
		}
	}

	public bool IsReadOnly
	{
		get
		{
			return false;
		}
	}

	public Attribute2 this[int index]
	{
		get
		{
			return items[index];
		}
		// This setter replaces the list slot and updates the name map, the owner and the owner's
		// change flags.
		set
		{
			// The old name is removed before the new one is written, so replacing an item with a
			// same-named one leaves the map pointing at the new item.
			itemsByName.Remove(items[index].GetName());
			itemsByName[value.GetName()] = value;
			value.OwnerNode = owner;
			items[index] = value;
			owner.AttributesChanged = true;
			owner.StyleChanged = true;
		}
	}

	public void Add(Attribute2 item)
	{
		AddItem(item);
	}

	void ICollection<Attribute2>.Clear()
	{
		items.Clear();
	}

	public bool Contains(Attribute2 item)
	{
		return items.Contains(item);
	}

	public void CopyTo(Attribute2[] array, int arrayIndex)
	{
		items.CopyTo(array, arrayIndex);
	}

	IEnumerator<Attribute2> IEnumerable<Attribute2>.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return items.GetEnumerator();
	}

	public int IndexOf(Attribute2 item)
	{
		return items.IndexOf(item);
	}

	public void Insert(int index, Attribute2 item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(Resources.GetString(766542878));
		}
		// Same bookkeeping as AddItem, but at a position; a duplicate name replaces the map entry
		// while both items stay in the list.
		itemsByName[item.GetName()] = item;
		item.OwnerNode = owner;
		items.Insert(index, item);
		owner.AttributesChanged = true;
		owner.StyleChanged = true;
	}

	bool ICollection<Attribute2>.Remove(Attribute2 item)
	{
		return items.Remove(item);
	}

	public void RemoveAt(int index)
	{
		Attribute2 item = items[index];
		itemsByName.Remove(item.GetName());
		items.RemoveAt(index);
		owner.AttributesChanged = true;
		owner.StyleChanged = true;
	}

	public void AddNamed(string name, string value)
	{
		// Under HTML 3.2 output, one specific attribute name is silently dropped; any other name
		// is built by the owner's factory and appended.
		if (owner.GetOptions().GetOutputFormat() == PrivovanSoft.RtfToHtml.eOutputFormat.HTML_32 && name == Resources.GetString(766917950))
		{
			return;
		}
		CreateAndAdd(name, value);
	}

	public Attribute2 AddItem(Attribute2 item)
	{
		if (item == null)
		{
			// A null item throws before the map, the list or the owner's flags are touched.
			throw new ArgumentNullException(Resources.GetString(766543329));
		}
		itemsByName[item.GetName()] = item;
		item.OwnerNode = owner;
		items.Add(item);
		owner.AttributesChanged = true;
		owner.StyleChanged = true;
		return item;
	}

	public Attribute2 AddFromTemplate(string name)
	{
		Attribute2 item = owner.AttributeFactory.Create(name);
		return AddItem(item);
	}

	public Attribute2 CreateAndAdd(string name, string value)
	{
		Attribute2 item = owner.AttributeFactory.Create(name, value);
		return AddItem(item);
	}

	public bool ContainsName(string name)
	{
		// Scans the list rather than the map; a null name throws on ToLower.
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].GetName().Equals(name.ToLower()))
			{
				return true;
			}
		}
		return false;
	}

	public Attribute2 InsertFirst(Attribute2 item)
	{
		Insert(0, item);
		return item;
	}

	public void RemoveItem(Attribute2 item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(Resources.GetString(766543348));
		}
		// IndexOfItem matches by reference, so an equal but distinct instance counts as missing
		// and leads to IndexOutOfRangeException.
		int index = IndexOfItem(item);
		if (index == -1)
		{
			throw new IndexOutOfRangeException();
		}
		RemoveAt(index);
	}

	public void RemoveByName(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(Resources.GetString(766543359));
		}
		string lowerName = name.ToLower();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].GetName() == lowerName)
			{
				RemoveAt(i);
				// Stepping back re-checks the slot the next item moved into, so every match is
				// removed; for names [a, a, b] removing "a", i=0 removes, i drops to -1, then 0
				// removes again, leaving [b].
				i--;
			}
		}
	}

	public void ClearAll()
	{
		itemsByName.Clear();
		items.Clear();
		owner.AttributesChanged = true;
		owner.StyleChanged = true;
	}

	public IEnumerable<Attribute2> FindByName(string name)
	{
		// As an iterator, this runs only on the first MoveNext, so a null name throws during
		// enumeration, not at the call; changes to the list between yields affect what is
		// returned.
		name = name.ToLower();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].GetName().Equals(name))
			{
				yield return items[i];
			}
		}
	}

	public void NotifyAll()
	{
		foreach (Attribute2 item in items)
		{
			item.Notify();
		}
	}

	internal void ResetInternal()
	{
		// Unlike ClearAll, this empties both stores without raising the owner's change flags.
		itemsByName.Clear();
		items.Clear();
	}

	internal int IndexOfItem(Attribute2 item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(Resources.GetString(766543298));
		}
		for (int i = 0; i < items.Count; i++)
		{
			// The object casts force reference comparison, bypassing any overloaded equality.
			if ((object)items[i] == (object)item)
			{
				return i;
			}
		}
		return -1;
	}

	internal int IndexOfName(string name)
	{
		if (name == null)
		{
			throw new ArgumentNullException(Resources.GetString(766543317));
		}
		string lowerName = name.ToLower();
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].GetName() == lowerName)
			{
				return i;
			}
		}
		return -1;
	}
}
