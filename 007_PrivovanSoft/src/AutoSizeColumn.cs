/*
 * Measures and sets the width of one column, and inserts or removes that column across every row
 * of its collection. The width field holds an explicit value, with -1 meaning none is set; in that
 * case GetWidth falls back to base.GetLayout().Z().naq(). Measure walks the column's cells, keeps
 * the widest text it finds and stores the result as the width. AutoFit and the two FitToWidth
 * variants differ only in the scale and flags they pass to it.
 */
using System;

internal sealed class AutoSizeColumn : ScopedValue
{
	internal AutoSizeColumn(ColumnCollection columns, int index) : base(columns, index)
	{
	}

	internal AutoSizeColumn(ColumnCollection columns, AutoSizeColumn source) : base(columns, source)
	{
		this.width = source.width;
	}

	internal CellRange GetLayout()
	{
		// Built on first use and cached in D; later calls return the same range.
		if (this.D == null)
		{
			this.D = new CellRange(base.GetLayout().Z(), 0, this.khm(), 1048575, this.khm());
		}
		return this.D;
	}

	internal override CellRange GetLayoutCore()
	{
		return this.GetLayout();
	}

	public int GetWidth()
	{
		if (this.width != -1)
		{
			return this.width;
		}
		return base.GetLayout().Z().naq();
	}

	public void SetExplicitWidth(int value)
	{
		this.width = value;
	}

	public void AutoFit()
	{
		this.Measure(0f, null, null, false, false);
	}

	internal void FitToWidth(float scale)
	{
		this.Measure(scale, null, null, true, false);
	}

	internal void FitToWidthBounded(float scale, NodeEntry firstRow, NodeEntry lastRow)
	{
		this.Measure(scale, firstRow, lastRow, true, true);
	}

	/// <summary>
	/// The width starts at a floor of 2, and cells whose merged range spans more than one column
	/// are skipped. When bounded is set, rows before firstRow are ignored and the loop stops at the
	/// first row after lastRow.
	/// </summary>
	private void Measure(float scale, NodeEntry firstRow, NodeEntry lastRow, bool useFont, bool bounded)
	{
		int num = 2;
		ColumnRangeEnumerator rk = this.GetLayout().GetCellEnumerator();
		while (rk.MoveNext())
		{
			CellRange cellRange = rk.CurrentValue().jwb();
			if (cellRange == null || cellRange.ColumnCount() <= 1)
			{
				if (bounded)
				{
					int num2 = rk.RowIndex();
					if (num2 < firstRow.khm())
					{
						continue;
					}
					if (num2 > lastRow.khm())
					{
						break;
					}
				}
				object obj = ((Renderer)rk.CurrentValue()).Font();
				if (obj != null)
				{
					if (useFont)
					{
						string text = obj.ToString();
						if (text != null)
						{
							int num3 = DataConvert.MeasureTextWidth(text, ((Renderer)rk.CurrentValue()).Font().lpy().Z(), 8f, ((Renderer)rk.CurrentValue()).Font().lpy().oad() == 700);
							if (num3 > num)
							{
								num = num3;
							}
						}
					}
					else
					{
						// Without font measurement the width is the character count of the longest
						// line, so "ab\nhello" counts as 5.
						string[] array = obj.ToString().Split('\n', StringSplitOptions.None);
						for (int i = 0; i < array.Length; i++)
						{
							string text2 = array[i];
							if (text2.Length > num)
							{
								num = text2.Length;
							}
						}
					}
				}
			}
		}
		// Font-measured widths are multiplied by 45 and by scale, and character counts by 340. A
		// 5-character line gives 1700, and a column with no text keeps the floor of 2, giving 680.
		if (useFont)
		{
			this.SetExplicitWidth((int)((float)(num * 45) * scale));
			return;
		}
		this.width = num * 340;
	}

	public void ApplyLayout()
	{
		foreach (NodeEntry entry in base.GetLayout().Z().mzw())
		{
			entry.GetLayoutTree().RemoveAt4(this.khm());
		}
		((IndexedList)base.GetLayout()).RemoveAt3(this.khm());
	}

	public void ApplyLayoutAt(int count)
	{
		foreach (NodeEntry entry in base.GetLayout().Z().mzw())
		{
			entry.GetLayoutTree().InsertCopies(this.khm(), count, null);
		}
		((ColumnCollection)base.GetLayout()).InsertColumns(this.khm(), count, null);
	}

	public void ApplyFrom(int count, AutoSizeColumn source)
	{
		// Rows of the source and target are paired by position. A source row too short to hold the
		// source column supplies a null cell, so the copies for that row are inserted from null.
		RowCollection rows = ((ScopedValue)source).GetLayout().Z().mzw();
		int num = 0;
		foreach (NodeEntry entry in base.GetLayout().Z().mzw())
		{
			GroupList groupList = rows[num].GetLayoutTree();
			Cell cell = null;
			if (groupList.kks() > source.khm())
			{
				cell = groupList[source.khm()];
			}
			entry.GetLayoutTree().InsertCopies(this.khm(), count, cell);
			num++;
		}
		((ColumnCollection)base.GetLayout()).InsertColumns(this.khm(), count, source);
	}

	internal override int GetWidthCore()
	{
		return this.GetWidth();
	}

	internal override void SetWidthCore(int value)
	{
		this.SetExplicitWidth(value);
	}

	private int width = -1;
}
