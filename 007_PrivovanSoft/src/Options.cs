/*
 * Mutable holder for a workbook context, a map of spans keyed by int, a pair of int-to-double
 * tables and a list of RootGroup items. The constructor starts each collection empty and the
 * context null. The getters return the stored instances themselves, so a caller's changes are seen
 * by every other user of this Options.
 */
using System;
using System.Collections.Generic;

internal sealed class Options
{
	private Workbook context;

	private Dictionary<int, Span2> entries;

	private Tuple<Dictionary<int, double>, Dictionary<int, double>> ratioTables;

	private List<RootGroup> items;

	public Options()
	{
		SetEntries(new Dictionary<int, Span2>());
		SetRatioTables(new Tuple<Dictionary<int, double>, Dictionary<int, double>>(new Dictionary<int, double>(), new Dictionary<int, double>()));
		SetItems(new List<RootGroup>());
		SetContext(null);
	}

	public void SetContext(Workbook value)
	{
		context = value;
	}

	public Workbook GetContext()
	{
		return context;
	}

	public Dictionary<int, Span2> GetEntries()
	{
		return entries;
	}

	public void SetEntries(Dictionary<int, Span2> value)
	{
		entries = value;
	}

	public Tuple<Dictionary<int, double>, Dictionary<int, double>> GetRatioTables()
	{
		return ratioTables;
	}

	public void SetRatioTables(Tuple<Dictionary<int, double>, Dictionary<int, double>> value)
	{
		ratioTables = value;
	}

	public List<RootGroup> GetItems()
	{
		return items;
	}

	public void SetItems(List<RootGroup> value)
	{
		items = value;
	}
}
