/*
 * Splits a worksheet's used region into pages. It groups columns and rows greedily so that each
 * group's scaled size fits the content area, then pairs every row group with every column group.
 * The scale comes from the page setup at construction.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

internal class DictionaryBase : DataSourceBase
{
	protected double scale = 1.0;

	internal DictionaryBase(DocumentModel document, PageSetup2 pageSetup)
		: base(document, pageSetup)
	{
		scale = pageSetup.GetOffsetY();
	}

	internal override double GetScale()
	{
		return scale;
	}

	internal override Dictionary<int, Span2> BuildMap(Worksheet sheet)
	{
		Dictionary<int, Span2> map = new Dictionary<int, Span2>();
		Span2 bounds = SheetLayout.ComputeBounds(sheet, Logger.GetLimit());
		Size size = SheetLayout.MeasureRegion(sheet, Logger.GetLimit());
		Tuple<Dictionary<int, double>, Dictionary<int, double>> trackSizes = SheetLayout.ComputeTrackSizes(sheet, Logger.GetLimit(), 1.0);
		SizeD contentSize = HeaderFooterRenderer.ComputeContentSize(Logger, UnitKind.pixels);
		double usedWidth = 0.0;
		List<Tuple<int, int>> columnRanges = new List<Tuple<int, int>>();
		int rangeStart = bounds.GetStart().GetX();
		for (int column = 0; column < size.Width; column++)
		{
			// A new column group starts when adding this column would exceed the content width by
			// at least 0.001; the first column always fits. For example, with width 100 and
			// columns of 40, 40 and 40, the third column gives 120 - 100 = 20, so it starts a new
			// group.
			double columnWidth = trackSizes.Item1[SheetLayout.GetOrCreateRegion(sheet, Logger.GetLimit()).u() + column - 1] * scale;
			if (column > 0 && usedWidth + columnWidth - contentSize.u() >= 0.001)
			{
				usedWidth = columnWidth;
				columnRanges.Add(new Tuple<int, int>(rangeStart, column - 1 + bounds.GetStart().GetX()));
				rangeStart = column + bounds.GetStart().GetX();
			}
			else
			{
				usedWidth += columnWidth;
			}
		}
		// Adds the last open group, which the loop never closes.
		if (rangeStart != size.Width + bounds.GetStart().GetX())
		{
			columnRanges.Add(new Tuple<int, int>(rangeStart, size.Width + bounds.GetStart().GetX() - 1));
		}
		List<Tuple<int, int>> rowRanges = new List<Tuple<int, int>>();
		rangeStart = bounds.GetStart().GetY();
		double usedHeight = 0.0;
		for (int row = 0; row < size.Height; row++)
		{
			double rowHeight = trackSizes.Item2[bounds.GetStart().GetY() + row - 1] * scale;
			// Rows close a group when the running total strictly exceeds the content height, with
			// no tolerance.
			if (row > 0 && usedHeight + rowHeight > contentSize.Z())
			{
				usedHeight = rowHeight;
				rowRanges.Add(new Tuple<int, int>(rangeStart, row - 1 + bounds.GetStart().GetY()));
				rangeStart = row + bounds.GetStart().GetY();
			}
			else
			{
				usedHeight += rowHeight;
			}
		}
		if (rangeStart != size.Height + bounds.GetStart().GetY())
		{
			rowRanges.Add(new Tuple<int, int>(rangeStart, size.Height + bounds.GetStart().GetY() - 1));
		}
		for (int rowIndex = 0; rowIndex < rowRanges.Count; rowIndex++)
		{
			for (int columnIndex = 0; columnIndex < columnRanges.Count; columnIndex++)
			{
				Span2 span = new Span2();
				span.SetStart(new CellPosition(columnRanges[columnIndex].Item1, rowRanges[rowIndex].Item1));
				span.SetEnd(new CellPosition(columnRanges[columnIndex].Item2, rowRanges[rowIndex].Item2));
				Span2 page = span;
				// Keys run row-major: with 3 column groups, row group 1 and column group 2 get key
				// 2 + 1*3 = 5.
				map.Add(columnIndex + rowIndex * columnRanges.Count, page);
			}
		}
		return map;
	}
}
