/*
 * Keeps a worksheet's ExcelCell objects in a list that grows when it is read: the indexer pads the
 * list with blank cells up to the index asked for, after ExcelColumnCollection.CheckColumnIndex
 * accepts that index. The copy constructor, InsertCells and the padding all create cells bound to
 * this collection's worksheet.
 */
using System;
using PrivovanSoft.Excel;

internal sealed class ExcelCellCollection : ExcelCollectionBase
{
	public ExcelCell this[int index]
	{
		get
		{
			this.EnsureCount(index);
			return (ExcelCell)this.Items[index];
		}
	}

	internal ExcelCellCollection(ExcelWorksheet worksheet)
		: base(worksheet)
	{
	}

	internal ExcelCellCollection(ExcelWorksheet worksheet, ExcelCellCollection source)
		: base(worksheet)
	{
		foreach (ExcelCell cell in source)
		{
			this.Items.Add(new ExcelCell(this.GetWorksheet(), cell));
		}
	}

	private void EnsureCount(int index)
	{
		if (index > this.Items.Count - 1)
		{
			ExcelColumnCollection.CheckColumnIndex(index);
			// Example: with 3 items and index 5, missing = 5 - 2 = 3, so cells are appended at
			// indexes 3, 4 and 5.
			int missing = index - (this.Items.Count - 1);
			for (int i = 0; i < missing; i++)
			{
				this.Items.Add(new ExcelCell(this.GetWorksheet()));
			}
		}
	}

	internal void RemoveCellAt(int index)
	{
		if (base.Count > index)
		{
			ExcelCell excelCell = this[index];
			if (excelCell.HasComment())
			{
				excelCell.Comment = null;
			}
			this.Items.RemoveAt(index);
		}
	}

	internal void InsertCells(int index, int count, ExcelCell template)
	{
		if (template != null)
		{
			// Only a template insert pads the list; without a template, an index at or past the
			// end makes the method return with nothing inserted.
			this.EnsureCount(index);
		}
		if (base.Count <= index)
		{
			return;
		}
		for (int i = 0; i < count; i++)
		{
			ExcelCell value = ((template != null) ? new ExcelCell(this.GetWorksheet(), template) : new ExcelCell(this.GetWorksheet()));
			// Each new cell goes in at the same index, so it pushes the ones inserted before it to
			// the right.
			this.Items.Insert(index, value);
		}
	}
}
