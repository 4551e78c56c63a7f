/*
 * Splits a worksheet's used area into pages. Column widths and row heights are summed until the
 * next track would pass the printable content size, which gives runs of columns and runs of rows,
 * and every pairing of a row run with a column run becomes one page span. Pages are keyed row by
 * row, so all column runs of the first row run come before the second row run. The file also
 * declares an abstract decoder whose Create factory always returns a BlockDecoder.
 */
using System;
using System.Collections.Generic;

internal sealed class TileGridBuilder : DataSourceBase
{
	internal TileGridBuilder(DocumentModel document, PageSetup2 pageSetup) : base(document, pageSetup)
	{
	}
	internal override Dictionary<int, Span2> BuildMap(Worksheet sheet)
	{
		Span2 span;
		int column,
			row;
		// Item1 holds column sizes and Item2 row sizes, both keyed by absolute track index.
		Tuple<Dictionary<int, double>, Dictionary<int, double>> trackSizes = SheetLayout.ComputeTrackSizes(sheet, this.Logger.GetLimit(), 1.0);
		System.Collections.Generic.List<Tuple<int, int>> columnRanges = new System.Collections.Generic.List<Tuple<int, int>>();
		System.Collections.Generic.List<Tuple<int, int>> rowRanges = new System.Collections.Generic.List<Tuple<int, int>>();
		Span2 bounds = SheetLayout.ComputeBounds(sheet, this.Logger.GetLimit());
		Dictionary<int, Span2> pages = new Dictionary<int, Span2>();
		double usedWidth = 0.0;
		double usedHeight = 0.0;
		System.Drawing.Size size = SheetLayout.MeasureRegion(sheet, this.Logger.GetLimit());
		SizeD contentSize = HeaderFooterRenderer.ComputeContentSize(this.Logger, UnitKind.Point);
		// Runs are stored as absolute start and end indices, so the bounds offset is added to each
		// loop counter.
		int rangeStart = bounds.GetStart().GetX();
		// Each step c looks at the size of track c−1; if adding it would pass the content width,
		// the run from rangeStart to c−1 is closed, the next run starts at c and usedWidth
		// restarts from that size.
		for (column = 0; column < size.Width; column++)
		{
			if (column > 0 && usedWidth + trackSizes.Item1[bounds.GetStart().GetX() + column - 1] > contentSize.Width())
			{
				usedWidth = trackSizes.Item1[bounds.GetStart().GetX() + column - 1];
				columnRanges.Add(new Tuple<int, int>(rangeStart, column - 1 + bounds.GetStart().GetX()));
				rangeStart = column + bounds.GetStart().GetX();
			}
			else
			{
				usedWidth += trackSizes.Item1[bounds.GetStart().GetX() + column - 1];
			}
		}
		// Closes the last open run at the final column; e.g. a start of 0 and a width of 10 ends
		// it at column 9.
		if (rangeStart != size.Width + bounds.GetStart().GetX())
		{
			columnRanges.Add(new Tuple<int, int>(rangeStart, size.Width + bounds.GetStart().GetX() - 1));
		}
		// Rows are grouped the same way, using Item2 and the content height.
		rangeStart = bounds.GetStart().GetY();
		for (row = 0; row < size.Height; row++)
		{
			if (row > 0 && usedHeight + trackSizes.Item2[bounds.GetStart().GetY() + row - 1] > contentSize.Height())
			{
				usedHeight = trackSizes.Item2[bounds.GetStart().GetY() + row - 1];
				rowRanges.Add(new Tuple<int, int>(rangeStart, row - 1 + bounds.GetStart().GetY()));
				rangeStart = row + bounds.GetStart().GetY();
			}
			else
			{
				usedHeight += trackSizes.Item2[bounds.GetStart().GetY() + row - 1];
			}
		}
		if (rangeStart != size.Height + bounds.GetStart().GetY())
		{
			rowRanges.Add(new Tuple<int, int>(rangeStart, size.Height + bounds.GetStart().GetY() - 1));
		}
		for (int rowIndex = 0; rowIndex < rowRanges.Count; rowIndex++)
		{
			int columnIndex;
			for (columnIndex = 0; columnIndex < columnRanges.Count; columnIndex++)
			{
				span = new Span2();
				span.SetStart(new CellPosition(columnRanges[columnIndex].Item1, rowRanges[rowIndex].Item1));
				span.SetEnd(new CellPosition(columnRanges[columnIndex].Item2, rowRanges[rowIndex].Item2));
				Span2 page = span;
				// Key is the column run index plus the row run index times the number of column
				// runs, e.g. 3 column runs, row run 1, column run 2 give key 5.
				pages.Add(columnIndex + rowIndex * columnRanges.Count, page);
			}
		}
		return pages;
	}
}
/// <summary>
/// Create always returns a BlockDecoder built from the source and buffers; subclasses supply the
/// index mapping and the forward and inverse sample-format transforms.
/// </summary>
internal abstract class Decoder : SheetLayoutBase, ICellTransform, ICodec2
{
	public Decoder(Layout layout, BufferSet buffers) : base(layout, buffers)
	{
	}
	public static Decoder Create(Source source, BufferSet buffers)
	{
		return new BlockDecoder(source, buffers);
	}
	public abstract int ComputeIndex(int index);
	public abstract SampleFormat Transform(SampleFormat format, int index);
	public abstract SampleFormat InverseTransform(SampleFormat format, int index);
}
