/*
 * Mutable record of integer layout values, a margin flag and a FlagState. It has accessor methods
 * for the private source and destination fields and a helper that allocates arrays already filled
 * with cells.
 */
using System;

internal sealed class RegionCell
{
	internal int marker,
				 columns,
				 rows,
				 pageWidth,
				 pageHeight;

	internal bool hasMargin;

	internal int gap,
				 scale,
				 offset,
				 extent,
				 stride,
				 count;

	internal FlagState palette;

	private int id, sourceWidth, sourceTop, sourceLeft, destHeight, destWidth, destTop, destLeft;


	/// <summary>
	/// Leaves every field at its default: zero, false or null.
	/// </summary>
	internal RegionCell()
	{
	}

	/// <summary>
	/// Copies all 21 fields one by one, so any field added to the class must also be added here, or
	/// copies will keep their old value for it.
	/// </summary>
	internal void CopyFrom(RegionCell source)
	{
		this.id = source.id;
		this.sourceWidth = source.sourceWidth;
		this.sourceTop = source.sourceTop;
		this.sourceLeft = source.sourceLeft;
		this.destHeight = source.destHeight;
		this.destWidth = source.destWidth;
		this.destTop = source.destTop;
		this.destLeft = source.destLeft;
		this.marker = source.marker;
		this.columns = source.columns;
		this.rows = source.rows;
		this.pageWidth = source.pageWidth;
		this.pageHeight = source.pageHeight;
		this.hasMargin = source.hasMargin;
		this.gap = source.gap;
		this.scale = source.scale;
		this.offset = source.offset;
		this.extent = source.extent;
		this.stride = source.stride;
		this.count = source.count;
		this.palette = source.palette;
	}

	public int Id() => this.id;

	public void Id(int value) => this.id = value;

	public int SourceWidth() => this.sourceWidth;

	public void SourceWidth(int value) => this.sourceWidth = value;

	public int SourceTop() => this.sourceTop;

	public void SourceTop(int value) => this.sourceTop = value;

	public int SourceLeft() => this.sourceLeft;

	public void SourceLeft(int value) => this.sourceLeft = value;

	public int DestHeight() => this.destHeight;

	public void DestHeight(int value) => this.destHeight = value;

	public int DestWidth() => this.destWidth;

	public void DestWidth(int value) => this.destWidth = value;

	public int DestTop() => this.destTop;

	public void DestTop(int value) => this.destTop = value;

	public int DestLeft() => this.destLeft;

	public void DestLeft(int value) => this.destLeft = value;

	/// <summary>
	/// Mode() returns pageWidth, the same value held in that public field.
	/// </summary>
	public int Mode() => this.pageWidth;

	internal static RegionCell[] CreateCells(int length)
	{
		// A negative length throws and zero returns an empty array; for longer arrays each slot
		// holds its own new cell rather than null.
		if (length < 0)
			throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1352093564));
		RegionCell[] cells = new RegionCell[length];
		for (int index = 0; index < cells.Length; ++index)
			cells[index] = new RegionCell();
		return cells;
	}
}
