/*
 * A read-only list of xj items whose length is fixed at construction, plus three settable values:
 * enabled (default true), locked (default false) and spacing. Clone builds a new collection of the
 * same length and copies those settings and each item's Z() and u() values.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal sealed class ItemCollection : ReadOnlyCollection<xj>
{

	private bool enabled;
	private bool locked;

	private double spacing;

	public ItemCollection(int count) : base(ItemCollection.CreateItems(count))
	{
		this.spacing = 35.400001525878906;
		this.enabled = true;
		this.locked = false;
	}

	public bool GetEnabled()

	{
		return this.enabled;
	}

	public void SetEnabled(bool value)

	{
		this.enabled = value;
	}

	public bool GetLocked()

	{
		return this.locked;
	}

	public void SetLocked(bool value)

	{
		this.locked = value;
	}

	public double GetSpacing()

	{
		return this.spacing;
	}

	public void SetSpacing(double value)

	{
		this.spacing = value;
	}

	private static IList<xj> CreateItems(int count)
	{
		// Counts below one become one: 0 or -3 give a single item, while 3 gives three.
		if (count < 1)
		{
			count = 1;
		}
		List<xj> list = new List<xj>(count);
		while (count-- > 0)
		{
			list.Add(new xj());
		}
		return list;
	}

	internal ItemCollection Clone()

	{
		ItemCollection copy = new ItemCollection(base.Count);
		copy.SetEnabled(this.GetEnabled());
		copy.SetLocked(this.GetLocked());
		copy.SetSpacing(this.GetSpacing());
		// Both collections have the same length, because Count is at least one and goes back
		// through the same clamp.
		for (int i = 0; i < base.Count; i++)
		{
			copy[i].Z(base[i].Z());
			copy[i].u(base[i].u());
		}
		return copy;
	}
}
