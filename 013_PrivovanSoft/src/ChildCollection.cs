/*
 * Keeps an ordered list of xc children and, in an Nc observer created with the collection, a count
 * for each mhf() value those children carry. AddItem and RemoveItem keep three things in step: the
 * list, each child's hov back-link and those counts. DetachAll and ClearAll empty the list by
 * calling a method on the first child again and again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed class ChildCollection : IEnumerable<xc>, IEnumerable
{
	private Collection<xc> items;

	private Nc observer;

	internal ChildCollection()

	{
		this.items = new Collection<xc>();
		this.observer = new Nc(this);
	}

	public int GetCount()

	{
		return this.items.Count;
	}

	public xc this[int index]

	{
		get
		{
			return this.items[index];
		}
	}

	public Nc GetObserver()

	{
		return this.observer;
	}

	public IEnumerator<xc> GetEnumerator()

	{
		return this.items.GetEnumerator();
	}

	IEnumerator IEnumerable.GetEnumerator()

	{
		return this.items.GetEnumerator();
	}

	public void DetachAll()

	{
		// This loop ends only if each mhg() call takes items[0] out of this list, for instance
		// through RemoveItem; otherwise it repeats forever.
		while (this.items.Count > 0)
		{
			this.items[0].mhg();
		}
	}

	public void ClearAll()

	{
		// Same rule as DetachAll: each u() call on items[0] must remove that item, or the loop
		// never ends.
		while (this.items.Count > 0)
		{
			this.items[0].u();
		}
	}

	internal void AddItem(xc item)

	{
		this.items.Add(item);
		item.hov = this;
		if (item.mhf() == null)
		{
			return;
		}
		if (!this.GetObserver().Contains(item.mhf()))
		{
			this.GetObserver().Z(item.mhf());
		}
		// Every add raises y, even for a value that was just registered; two children sharing one
		// value leave its y two higher than before.
		item.mhf().y++;
	}

	internal void RemoveItem(xc item)

	{
		this.items.Remove(item);
		item.hov = null;
		if (item.mhf() == null)
		{
			return;
		}
		if (this.GetObserver().Contains(item.mhf()))
		{
			// Clamped so y never goes below zero; when it reaches zero, the value is removed from
			// the observer.
			item.mhf().y = Math.Max(0, item.mhf().y - 1);
			if (item.mhf().y == 0)
			{
				this.GetObserver().u(item.mhf());
			}
		}
	}
}
