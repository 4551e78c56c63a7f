/*
 * Holds AngleValue items with at most one per Position() and yields them sorted by position.
 * Enumeration and ToArray also add items collected by walking the parent's context, each only
 * while its position is still free, so own items win. HasItems, SortedCopy and CloneList see own
 * items only.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class OrderedItemList : IEnumerable<AngleValue>, IEnumerable
{
	internal OrderedItemList()
	{
		this.items = new List<AngleValue>();
	}

	private bool CollectInherited(BoundNode node, out bool handled, object[] args)
	{
		ObjectStyle style = node as ObjectStyle;
		if (style != null)
		{
			// args[0] is the list OrderedItems passes in; each visited ObjectStyle contributes its
			// own items, not the ones it inherits.
			List<AngleValue> list = (List<AngleValue>)args[0];
			using (List<AngleValue>.Enumerator enumerator = style.GetEntries().items.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					AngleValue item = enumerator.Current;
					if (list.FindIndex((AngleValue existing) => existing.Position() == item.Position()) == -1)
					{
						list.Add(item);
					}
				}
			}
		}
		handled = false;
		return false;
	}

	private IEnumerable<AngleValue> OrderedItems()
	{
		List<AngleValue> list = new List<AngleValue>();
		list.AddRange(this.items);
		// Without a parent or a context, only own items are returned.
		if (this.parent != null && this.parent.GetContext() != null)
		{
			this.parent.GetContext().Walk<bool>(this.parent, new CacheGetter<bool>(this.CollectInherited), new object[] { list });
		}
		return list.OrderBy((AngleValue x) => x.Position());
	}

	public void AddOrReplace(AngleValue value)
	{
		// The old item is removed and the new one appended, so items stays in insertion order
		// until it is sorted on read.
		int index = this.items.FindIndex((AngleValue x) => x.Position() == value.Position());
		if (index != -1)
		{
			this.items.RemoveAt(index);
		}
		this.items.Add(value);
	}

	public void Clear()
	{
		this.items.Clear();
	}

	public AngleValue[] ToArray()
	{
		return this.OrderedItems().ToArray<AngleValue>();
	}

	public IEnumerator<AngleValue> GetEnumerator()
	{
		return this.OrderedItems().GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	internal bool HasItems()
	{
		return this.items.Count > 0;
	}

	internal IEnumerable<AngleValue> SortedCopy()
	{
		return from x in this.items
		orderby x.Position()
		select x;
	}

	internal OrderedItemList CloneList()
	{
		OrderedItemList copy = new OrderedItemList();
		foreach (AngleValue item in this.SortedCopy())
		{
			// These are fresh AngleValue copies, and parent stays unset, so the clone inherits
			// nothing.
			copy.AddOrReplace(new AngleValue(item.Position(), item.Value(), item.Extra()));
		}
		return copy;
	}

	internal ObjectStyle parent;

	private List<AngleValue> items;
}
