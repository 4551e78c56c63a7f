/*
 * Row list of a worksheet that creates rows on demand when indexed. Row names are 1-based strings
 * mapped to 0-based indices. Inserting rows also updates named styles and print ranges, and copies
 * a template row's single-row merges onto the new rows.
 */
using System;
using System.Collections;

internal sealed class RowCollection : IndexedList
{
	internal RowCollection(Worksheet sheet)
		: base(sheet)
	{
	}

	internal RowCollection(Worksheet sheet, RowCollection source)
		: base(sheet)
	{
		// The copy takes extraCount and a new NodeEntry per source row, bound to this collection.
		extraCount = source.extraCount;
		foreach (NodeEntry row in source)
		{
			kkr().Add(new NodeEntry(this, row));
		}
	}

	private void EnsureRow(int index)
	{
		if (index > kkr().Count - 1)
		{
			ValidateIndex(index);
			// Rows are appended up to and including index. Example: Count 3 and index 5 give 3
			// missing rows, created with indices 3, 4 and 5.
			int missing = index - (kkr().Count - 1);
			for (int i = 0; i < missing; i++)
			{
				kkr().Add(new NodeEntry(this, kkr().Count));
			}
		}
	}

	public NodeEntry this[int index]
	{
		get
		{
			EnsureRow(index);
			return (NodeEntry)kkr()[index];
		}
	}

	public NodeEntry FindByName(string name)
	{
		return this[ParseIndex(name)];
	}

	internal override ScopedValue GetItem(int index)
	{
		return this[index];
	}

	internal static void ValidateIndex(int index)
	{
		if (index < 0)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351981251), index, EmbeddedStrings.GetString(-1351978485));
		}
		// Indices run from 0 to 1048575, which is 1,048,576 rows.
		int maxIndex = 1048575;
		if (index > maxIndex)
		{
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351981264), index, EmbeddedStrings.GetString(-1351981273) + maxIndex.ToString() + EmbeddedStrings.GetString(-1351943175));
		}
	}

	internal static int ParseIndex(string name)
	{
		// Example: "1" maps to 0. int.Parse throws on text that is not a number.
		return int.Parse(name) - 1;
	}

	internal static string FormatIndex(int index)
	{
		return (index + 1).ToString();
	}

	internal override void OnItemsInserted(int index, int count)
	{
		CellList cells = Z().GetNamedStyles();
		CellList kept = new CellList(Z());
		foreach (BorderedCell cell in cells.Z())
		{
			cell.ExpandRows(index, count);
			// A named-style cell is kept only if b() is still at least 1 after ExpandRows.
			if (cell.b() >= 1)
			{
				kept.Z(cell);
			}
		}
		Z().SetNamedStyles(kept);
	}

	internal override void OnItemsChanged(int index, int count)
	{
		RangeCollection ranges = Z().PrintSetup;
		RangeCollection kept = new RangeCollection();
		foreach (BoundedCounter range in ranges)
		{
			// A print range is kept only when TryAdvance returns true.
			if (range.TryAdvance(index, count))
			{
				kept.Z((IntTriple)range);
			}
		}
		Z().PrintSetup = kept;
	}

	internal void InsertRows(int index, int count, NodeEntry template)
	{
		// The template's merges are collected before Reindex shifts the rows.
		Hashtable mergedRanges = CollectMergedRanges(template);
		Reindex(index, count);
		ArrayList inserted = new ArrayList();
		// Inserting backwards at the same index leaves the rows in ascending order. Example: with
		// count 3, index+2 goes in first, then index+1 before it, then index.
		for (int i = count - 1; i >= 0; i--)
		{
			NodeEntry row;
			if (template != null)
			{
				row = new NodeEntry(this, template);
				row.b = index + i;
			}
			else
			{
				row = new NodeEntry(this, index + i);
			}
			kkr().Insert(index, row);
			inserted.Add(row);
		}
		ApplyMergedRanges(mergedRanges, inserted);
	}

	private static Hashtable CollectMergedRanges(NodeEntry row)
	{
		// The Hashtable is used as a set, so a merge shared by several cells is stored once.
		Hashtable ranges = new Hashtable();
		if (row != null)
		{
			foreach (object item in row.GetLayoutTree())
			{
				CellRange range = ((Cell)item).jwb();
				// Only merges confined to the template's own row are copied.
				if (range != null && range.FirstRow() == row.khm() && range.LastRow() == row.khm())
				{
					ranges[range] = null;
				}
			}
		}
		return ranges;
	}

	private static void ApplyMergedRanges(Hashtable ranges, ArrayList rows)
	{
		foreach (NodeEntry row in rows)
		{
			foreach (DictionaryEntry entry in ranges)
			{
				CellRange range = (CellRange)entry.Key;
				// Each new row gets a merge over the same columns, on its own row.
				row.GetLayout().GetSubRange(row.khm(), range.FirstColumn(), row.khm(), range.LastColumn()).SetMerged(true);
			}
		}
	}
}
