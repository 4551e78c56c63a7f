using System;
using System.Collections;
using PrivovanSoft.Excel;

/// <summary>
/// Names and entries are parallel lists, so index i in one always matches index i in the other.
/// AddEntry and RemoveAt change both together.
/// </summary>
internal sealed class NamedRangeCollection : IEnumerable
{
	private ExcelWorksheet ws;

	// A string array containing the name of each NamedRange
	private ArrayList names = new ArrayList();
	private ArrayList entries = new ArrayList(); // Used to store NamedRange

	#region Constructors
	internal NamedRangeCollection( ExcelWorksheet ws )
	{
		this.ws = ws;
	}

	/// <summary>
	/// Used to make a copy from the source "source" and set it to the destination "ws".
	/// </summary>
	internal NamedRangeCollection (ExcelWorksheet ws, NamedRangeCollection source)
	{
		this.ws = ws;

		for (int i = 0; i < source.GetEntries().Count; i++)
		{
			NamedRange current = (NamedRange) source.GetEntries()[i];
			// The range is rebuilt on the target worksheet with the same row and column bounds, so
			// the copy refers to the new sheet.
			CellRange range =
				new CellRange(ws,
							  current.GetRange().FirstRowIndex,
							  current.GetRange().FirstColumnIndex,
							  current.GetRange().LastRowIndex,
							  current.GetRange().LastColumnIndex);
			// A copy is marked only when the target sheet is in a different workbook and the
			// source entry is flagged. Copies within one workbook are never marked.
			bool is_copy =
				ws.GetWorkbook() != source.ws.GetWorkbook() && current.IsFlagged();	// Workbooks are different
																// and the source entry is flagged.

			this.AddEntry(current.GetValues(), current.GetName(), range, is_copy);
		}
	}
	#endregion

	/// <summary>
	/// Used to get a string array consisting of the names of NamedRange elements.
	/// </summary>
	internal string[] GetNames()
	{
		return (string[])this.names.ToArray(typeof(string));
	}

	public int GetCount()
	{
		return this.entries.Count;
	}

	/// <summary>
	/// Returns the entries collection.
	/// </summary>
	internal ArrayList GetEntries()
	{
		return this.entries;
	}

	/// <summary>
	/// Adding a new NamedRange by name and CellRange
	/// </summary>
	public void Add (string Name, CellRange Range)
	{
		this.AddEntry(new object[0], Name, Range, false);
	}

	/// <summary>
	/// Adding a new NamedRange by name, CellRange and flag
	/// </summary>
	public void AddFlagged (string Name, CellRange Range, bool IsFlagged)
	{
		this.AddEntry(new object[0], Name, Range, IsFlagged);
	}

	/// <summary>
	/// The indexer which returns NamedRange by index.
	/// </summary>
	public NamedRange this[int index]
	{
		get
		{
			return this.entries[index] as NamedRange;
		}
	}

	/// <summary>
	/// Returns a NamedRange by name.
	/// </summary>
	public NamedRange FindByName (string Name)
	{
		for (int i = 0; i < this.entries.Count; i++)
			{
			NamedRange current = this.entries[i] as NamedRange;
			// Returns the first match by exact string equality. Duplicate names can be added, but
			// later ones are never found here. Returns null when nothing matches.
			if (current.GetName() == Name)
				{
				return current;
				}
			}
		return null;
	}

	// GetEnumerator method implementation
	public IEnumerator GetEnumerator()
	{
		return this.entries.GetEnumerator();
	}

	/// <summary>
	/// Adding a new NamedRange to the collection
	/// </summary>
	internal void AddEntry (object[] values, string name, CellRange Range, bool IsFlagged)
	{
		// The new entry's number is its position, taken before the add. With three entries, the
		// new one gets 3.
		this.entries.Add(new NamedRange(this, this.entries.Count, values, name, Range, IsFlagged));
		this.names.Add(name);
	}

	/// <summary>
	/// Remove a NamedRange from the collection.
	/// </summary>
	internal void RemoveAt (int index)
	{
		this.entries.RemoveAt(index);
		this.names.RemoveAt(index);

		// Entries after the removed one shift down by one, so their numbers are reset to match
		// their positions. Removing index 1 of 4 renumbers the old 2 and 3 as 1 and 2.
		this.ReindexFrom(index);
	}

	/// <summary>
	/// Updating indexes of NamedRange. Used inside the RemoveAt method.
	/// </summary>
	internal void ReindexFrom (int index)
	{
		for (int i = index; i < this.GetEntries().Count; i++)
			((this.GetEntries()[i]) as NamedRange).UniqueNumber = i;
	}
}
