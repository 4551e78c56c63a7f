/*
 * Keeps a read-only view of the given list. ToString reports the item count and the largest inner
 * count; on an empty list, Max throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class PathCollection
{
	private readonly IList<ReadOnlyItems> items;
	internal PathCollection(List<ReadOnlyItems> items)
	{
		this.items = items.AsReadOnly();
	}
	public IList<ReadOnlyItems> GetItems()
	{
		return this.items;
	}
	public override string ToString()
	{
		return string.Format("(set: QuadPointSet (count:{0}) (line widths:{1}))", this.GetItems().Count, this.GetItems().Select((ReadOnlyItems x) => x.GetItems().Count).Max());
	}
}
