/*
 * Static helpers over worksheet cell coordinates. SplitRange clips a CellRange to a rectangle of
 * bounds. GetRowSpan and GetCellSpan scan the worksheet's merged ranges to tell how many rows, or
 * columns and rows, a cell spans, giving 0 for a cell that a merge covers but does not start.
 */
using System.Drawing;
using PrivovanSoft.Excel;

internal sealed class RangeHelper
{
	/// <summary>
	/// On each axis, exactly one of four cases fits: the range covers the bounds, lies strictly
	/// inside them, starts inside and runs to or past the end, or starts at or before the start and
	/// ends inside. Each case keeps the larger start and the smaller end. For example, bounds
	/// columns 2..8 with range 4..10 give 4..8.
	/// </summary>
	public static CellBounds SplitRange(CellBounds bounds, CellRange range)
	{
		CellBounds cellBounds = new CellBounds();
		cellBounds.SetStart(new CellPosition2());
		cellBounds.SetEnd(new CellPosition2());
		CellBounds result = cellBounds;
		if (range.FirstColumnIndex <= bounds.GetStart().GetColumn() && range.LastColumnIndex >= bounds.GetEnd().GetColumn())
		{
			result.GetStart().SetColumn(bounds.GetStart().GetColumn());
			result.GetEnd().SetColumn(bounds.GetEnd().GetColumn());
		}
		if (range.FirstRowIndex <= bounds.GetStart().GetRow() && range.LastRowIndex >= bounds.GetEnd().GetRow())
		{
			result.GetStart().SetRow(bounds.GetStart().GetRow());
			result.GetEnd().SetRow(bounds.GetEnd().GetRow());
		}
		if (range.FirstColumnIndex > bounds.GetStart().GetColumn() && range.LastColumnIndex < bounds.GetEnd().GetColumn())
		{
			result.GetStart().SetColumn(range.FirstColumnIndex);
			result.GetEnd().SetColumn(range.LastColumnIndex);
		}
		if (range.FirstRowIndex > bounds.GetStart().GetRow() && range.LastRowIndex < bounds.GetEnd().GetRow())
		{
			result.GetStart().SetRow(range.FirstRowIndex);
			result.GetEnd().SetRow(range.LastRowIndex);
		}
		if (range.FirstColumnIndex > bounds.GetStart().GetColumn() && range.LastColumnIndex >= bounds.GetEnd().GetColumn())
		{
			result.GetStart().SetColumn(range.FirstColumnIndex);
			result.GetEnd().SetColumn(bounds.GetEnd().GetColumn());
		}
		if (range.FirstRowIndex > bounds.GetStart().GetRow() && range.LastRowIndex >= bounds.GetEnd().GetRow())
		{
			result.GetStart().SetRow(range.FirstRowIndex);
			result.GetEnd().SetRow(bounds.GetEnd().GetRow());
		}
		if (range.FirstColumnIndex <= bounds.GetStart().GetColumn() && range.LastColumnIndex < bounds.GetEnd().GetColumn())
		{
			result.GetStart().SetColumn(bounds.GetStart().GetColumn());
			result.GetEnd().SetColumn(range.LastColumnIndex);
		}
		if (range.FirstRowIndex <= bounds.GetStart().GetRow() && range.LastRowIndex < bounds.GetEnd().GetRow())
		{
			result.GetStart().SetRow(bounds.GetStart().GetRow());
			result.GetEnd().SetRow(range.LastRowIndex);
		}
		// A range wholly outside the bounds leaves start after end on some axis; for example,
		// columns 10..12 against 2..8 give 10..8. In that case every coordinate is reset to 0.
		if (result.GetStart().GetColumn() > result.GetEnd().GetColumn() || result.GetStart().GetRow() > result.GetEnd().GetRow())
		{
			result.GetStart().SetColumn(0);
			result.GetStart().SetRow(0);
			result.GetEnd().SetColumn(0);
			result.GetEnd().SetRow(0);
		}
		return result;
	}

	/// <summary>
	/// Only rows are compared, columns are ignored, and the first matching range in the list
	/// decides. A range starting on the row gives its height, a row strictly inside a range gives
	/// 0, and no match gives 1. For example, merged rows 3..5 give 3 for row 3 and 0 for rows 4 and
	/// 5.
	/// </summary>
	public static int GetRowSpan(ExcelWorksheet worksheet, CellPosition2 position)
	{
		int result = 1;
		foreach (object item in worksheet.GetMergedCells().GetRanges())
		{
			CellRange cellRange = (CellRange)item;
			if (position.GetRow() == cellRange.FirstRowIndex)
			{
				result = cellRange.LastRowIndex - cellRange.FirstRowIndex + 1;
				break;
			}
			if (position.GetRow() > cellRange.FirstRowIndex && position.GetRow() <= cellRange.LastRowIndex)
			{
				result = 0;
				break;
			}
		}
		return result;
	}

	/// <summary>
	/// The top-left cell of a merge gets its full width and height, and any other cell of the merge
	/// gets 0 by 0. mergedRange is left unchanged when no range holds the position.
	/// </summary>
	public static Size GetCellSpan(ExcelWorksheet worksheet, CellPosition2 position, ref CellRange mergedRange)
	{
		// A range containing the position sets mergedRange, and then either the top-left check or
		// the containment check breaks, so the first containing range decides. For example, a
		// merge over columns 1..3 and rows 1..2 gives 3 by 2 at column 1, row 1.
		Size result = new Size(1, 1);
		foreach (CellRange item in worksheet.GetMergedCells().GetRanges())
		{
			if (position.GetColumn() >= item.FirstColumnIndex && position.GetColumn() <= item.LastColumnIndex && position.GetRow() >= item.FirstRowIndex && position.GetRow() <= item.LastRowIndex)
			{
				mergedRange = item;
			}
			if (position.GetColumn() == item.FirstColumnIndex && position.GetRow() == item.FirstRowIndex)
			{
				result.Width = item.LastColumnIndex - item.FirstColumnIndex + 1;
				result.Height = item.LastRowIndex - item.FirstRowIndex + 1;
				break;
			}
			if (position.GetColumn() >= item.FirstColumnIndex && position.GetColumn() <= item.LastColumnIndex && position.GetRow() >= item.FirstRowIndex && position.GetRow() <= item.LastRowIndex)
			{
				result.Width = 0;
				result.Height = 0;
				break;
			}
		}
		return result;
	}
}
