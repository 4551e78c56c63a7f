/*
 * Exposes a list of SourceEntry as a read-only view; changes to the caller's list still show
 * through.
 */
using System.Collections.Generic;

internal sealed class ReadOnlyItems
{
	private readonly IList<SourceEntry> items;

	internal ReadOnlyItems(List<SourceEntry> offsets)
	{
		items = offsets.AsReadOnly();
	}

	public IList<SourceEntry> GetItems()
	{
		return items;
	}
}
