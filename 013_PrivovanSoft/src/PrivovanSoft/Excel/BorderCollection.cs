/*
 * Keeps a worksheet's merged cell ranges in a hashtable keyed by the range itself. ApplyBorders
 * registers a range, derives one border per outer edge from the cells along that edge, and
 * attaches every cell to the range. It may also move the first cell's style and the derived
 * borders onto the range. RemoveRange drops the range and detaches its cells, and the copy
 * constructor replays ApplyBorders for each source range.
 */
using System;
using System.Collections;
using SkiaSharp;

namespace PrivovanSoft.Excel;

internal sealed class BorderCollection
{
	private ExcelWorksheet worksheet;

	private Hashtable ranges = new Hashtable();

	internal BorderCollection(ExcelWorksheet worksheet)
	{
		this.worksheet = worksheet;
	}

	/// <summary>
	/// Each source range is rebuilt against the new worksheet before ApplyBorders runs, so cell
	/// attachments and edge borders are recomputed on that sheet.
	/// </summary>
	internal BorderCollection(ExcelWorksheet worksheet, BorderCollection source)
	{
		this.worksheet = worksheet;
		IEnumerator enumerator = source.GetRanges().GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				CellRange2 range = (CellRange2)enumerator.Current;
				ApplyBorders(new CellRange2(this.worksheet, range));
			}
		}
		finally
		{
			if (enumerator is IDisposable disposable)
			{
				disposable.Dispose();
			}
		}
	}

	public ICollection GetRanges()
	{
		return ranges.Values;
	}

	/// <summary>
	/// Walks from (row, column) by (rowStep, columnStep) while still inside the range. The first
	/// cell seeds the edge, and any later cell whose line style or colour differs resets it to
	/// LineStyle.None with the default colour and stops the walk. For example, Bottom on a 3x4
	/// range visits (2,0) through (2,3).
	/// </summary>
	private static void MergeEdge(CellStyle style, CellRange2 range, SingleBorder border, int row, int column, int rowStep, int columnStep)
	{
		CellBorder cellBorder = style.Borders[border];
		bool flag = true;
		for (; row < range.Height && column < range.Width; row += rowStep, column += columnStep)
		{
			CellBorder cellBorder2 = range[row, column].Style.Borders[border];
			if (flag)
			{
				cellBorder.LineStyle = cellBorder2.LineStyle;
				cellBorder.LineColor = cellBorder2.LineColor;
				flag = false;
			}
			else if (cellBorder2.LineStyle != cellBorder.LineStyle || cellBorder2.LineColor != cellBorder.LineColor)
			{
				cellBorder.LineStyle = LineStyle.None;
				cellBorder.LineColor = default(SKColor);
				break;
			}
		}
	}

	internal void AddRange(CellRange2 range)
	{
		// Hashtable.Add throws if an equal key is already present, so the same range cannot be
		// added twice.
		ranges.Add(range, range);
	}

	internal void ApplyBorders(CellRange2 range)
	{
		if (range.jkk())
		{
			throw new ArgumentException(StringTable.Z(401782936));
		}
		AddRange(range);
		CellStyle style = new CellStyle(worksheet.GetWorkbook());
		MergeEdge(style, range, SingleBorder.Top, 0, 0, 0, 1);
		MergeEdge(style, range, SingleBorder.Left, 0, 0, 1, 0);
		MergeEdge(style, range, SingleBorder.Bottom, range.Height - 1, 0, 0, 1);
		MergeEdge(style, range, SingleBorder.Right, 0, range.Width - 1, 1, 0);
		bool flag = false;
		CellStyle firstStyle = null;
		foreach (ExcelCell item in range)
		{
			if (!flag)
			{
				if (!item.IsStyleDefault)
				{
					firstStyle = item.Style;
				}
				flag = true;
			}
			item.AttachMergedRange(range);
		}
		if (range.Value == null && firstStyle != null)
		{
			range.Style = firstStyle;
		}
		CellFormatInfo merged = style.GetStyleData();
		CellFormatInfo defaults = (CellFormatInfo)((WorkbookStyles)worksheet.GetWorkbook().jlf()).GetDefaultRecord();
		// The derived borders are copied onto the range only when CellFormatInfo.Z returns false
		// for the merged and workbook-default border arrays.
		if (!CellFormatInfo.Z(merged.lineColors, merged.lineStyles, merged.borders, defaults.lineColors, defaults.lineStyles, defaults.borders))
		{
			range.Style.Borders = style.Borders;
		}
	}

	internal void RemoveRange(CellRange2 range)
	{
		ranges.Remove(range);
		foreach (object item in range)
		{
			((ExcelCell)item).DetachMergedRange();
		}
	}
}
