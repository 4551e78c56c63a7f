/*
 * Represents a rectangular block of a worksheet's cells by inclusive zero-based row and column
 * bounds, with a default that spans the whole sheet. Cell access, parsing and formatting convert
 * between offsets, absolute indices and addresses made of column letters followed by a row number.
 * The Draw properties and DrawRun first look for a merged region that matches the range exactly
 * and delegate to it. Without one, getters throw, while setters call the style table's Z with the
 * range size and then apply the value to each cell. The class also copies cells and merges between
 * ranges, searches cell values as text and exports the range as XML.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using SkiaSharp;

internal class CellRange : Renderer, IEnumerable
{
	private int firstRow;

	private int firstColumn;

	private int lastRow;

	private int lastColumn;

	internal CellRange(Worksheet worksheet)
		: base(worksheet)
	{
		// firstRow and firstColumn stay 0, so the range runs from the first cell to these maxima,
		// the same ceilings the Adjust methods clamp to.
		lastRow = 1048575;
		lastColumn = 16383;
	}

	internal CellRange(Worksheet worksheet, int firstRow, int firstColumn, int lastRow, int lastColumn)
		: base(worksheet)
	{
		RowCollection.ValidateIndex(firstRow);
		ColumnCollection.ValidateIndex(firstColumn);
		RowCollection.ValidateIndex(lastRow);
		ColumnCollection.ValidateIndex(lastColumn);
		// Each index is validated on its own first and only then is order checked, so a reversed
		// pair fails here even when both indices are valid. A single cell has equal first and last
		// values.
		if (lastRow < firstRow)
		{
			throw new ArgumentOutOfRangeException(string.Empty, lastRow, EmbeddedStrings.GetString(-1351972728));
		}
		if (lastColumn < firstColumn)
		{
			throw new ArgumentOutOfRangeException(string.Empty, lastColumn, EmbeddedStrings.GetString(-1351972653));
		}
		this.firstRow = firstRow;
		this.firstColumn = firstColumn;
		this.lastRow = lastRow;
		this.lastColumn = lastColumn;
	}

	/// <summary>
	/// Returns the merged region only when the top-left cell's merge matches this range's position
	/// and size exactly. A range that merely starts inside a larger merge gets null.
	/// </summary>
	private BorderedCell GetMergedRange()
	{
		BorderedCell merged = (BorderedCell)GetCell(0, 0).jwb();
		if (merged != null && (merged.ColumnCount() != ColumnCount() || merged.RowCount() != RowCount() || merged.firstRow != firstRow || merged.firstColumn != firstColumn))
		{
			merged = null;
		}
		return merged;
	}

	public int FirstRow()
	{
		return firstRow;
	}

	public int FirstColumn()
	{
		return firstColumn;
	}

	public int LastRow()
	{
		return lastRow;
	}

	public int LastColumn()
	{
		return lastColumn;
	}

	public int ColumnCount()
	{
		return lastColumn - firstColumn + 1;
	}

	public int RowCount()
	{
		return lastRow - firstRow + 1;
	}

	public string TopLeftAddress()
	{
		return FormatAddress(firstRow, firstColumn);
	}

	public string BottomRightAddress()
	{
		return FormatAddress(lastRow, lastColumn);
	}

	/// <summary>
	/// True as soon as any cell in the range has a non-null jwb, even if that region extends beyond
	/// the range.
	/// </summary>
	internal bool ContainsMergedCells()
	{
		ColumnRangeEnumerator enumerator = GetCellEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.CurrentValue().jwb() != null)
			{
				return true;
			}
		}
		return false;
	}

	internal Cell this[int index]
	{
		get
		{
			// Rectangular ranges are indexed row by row: with 3 columns, index 7 gives row offset
			// 2 and column offset 1. A one-row range, including a single cell, counts as
			// Horizontal, so there the index is a column offset.
			RangeOrientation orientation = GetRangeOrientation();
			switch (orientation)
			{
			case RangeOrientation.Rectangular:
			{
				int num = ColumnCount();
				int row = index / num;
				int column = index % num;
				return GetCell(row, column);
			}
			case RangeOrientation.Horizontal:
				return GetCell(0, index);
			case RangeOrientation.Vertical:
				return GetCell(index, 0);
			default:
				throw new Exception(EmbeddedStrings.GetString(-1351972076));
			}
		}
	}

	public Cell GetCell(int rowOffset, int columnOffset)
	{
		// Offsets are added to the first row and column, and the resulting absolute position must
		// lie inside the range.
		int num = firstRow + rowOffset;
		int num2 = firstColumn + columnOffset;
		EnsureInBounds(num, num2);
		return Context().GetRows()[num].ooi()[num2];
	}

	public Cell GetCell(string name)
	{
		// What the name must hold depends on the shape. A rectangle needs a full address, one row
		// needs column letters alone, and one column needs a row number alone. The parsed indices
		// are absolute sheet positions, not offsets.
		RangeOrientation orientation = GetRangeOrientation();
		int row;
		int column;
		switch (orientation)
		{
		case RangeOrientation.Rectangular:
			ParseAddress(name, out row, out column);
			break;
		case RangeOrientation.Horizontal:
			row = firstRow;
			column = ColumnCollection.ColumnNameToIndex(name);
			break;
		case RangeOrientation.Vertical:
			row = RowCollection.ParseIndex(name);
			column = firstColumn;
			break;
		default:
			throw new Exception(EmbeddedStrings.GetString(-1351972076));
		}
		EnsureInBounds(row, column);
		return Context().GetRows()[row].ooi()[column];
	}

	public static void ParseAddress(string address, out int row, out int column)
	{
		bool invalid;
		ParseAddressParts(address, out row, out column, out invalid);
		if (invalid)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351972049));
		}
	}

	internal static void ParseAddressParts(string address, out int row, out int column, out bool invalid)
	{
		// The letter prefix is removed from the front, leaving the row text; for example, B12
		// gives letters B and row text 12.
		string text = GetLetterPart(address, out invalid);
		if (invalid)
		{
			row = (column = -1);
			return;
		}
		string arg = address.Remove(0, text.Length);
		row = RowCollection.ParseIndex(arg);
		column = ColumnCollection.ColumnNameToIndex(text);
		invalid = false;
	}

	internal static string GetLetterPart(string address, out bool invalid)
	{
		// Splits once at the first digit from 1 to 9. The address is invalid if it starts with
		// such a digit, which leaves an empty prefix, or contains none, which makes the prefix the
		// whole string. Since 0 is not a split point, A0 is invalid.
		string text = address.Split(new char[9] { '1', '2', '3', '4', '5', '6', '7', '8', '9' }, 2)[0];
		if (text.Length == 0 || text.Length == address.Length)
		{
			invalid = true;
			return null;
		}
		invalid = false;
		return text;
	}

	/// <summary>
	/// Checks only the letter-then-digit split of both addresses; neither row nor column is
	/// actually parsed.
	/// </summary>
	internal static bool AreBothValid(string first, string second)
	{
		bool firstInvalid;
		GetLetterPart(first, out firstInvalid);
		if (firstInvalid)
		{
			return false;
		}
		bool secondInvalid;
		GetLetterPart(second, out secondInvalid);
		if (secondInvalid)
		{
			return false;
		}
		return true;
	}

	public static string FormatAddress(int row, int column)
	{
		return ColumnCollection.IndexToColumnName(column) + RowCollection.FormatIndex(row);
	}

	public virtual bool IsMerged()
	{
		return GetMergedRange() != null;
	}

	public virtual void SetMerged(bool merged)
	{
		// Nothing happens when the state already matches. Both branches call the style table's Z
		// with the range size before changing the merge. Unmerging hands the existing exact merged
		// region to C, while merging wraps this range in a new BorderedCell for u.
		if (IsMerged())
		{
			if (!merged)
			{
				Context().GetStyleTable().Z(RowCount(), ColumnCount());
				Context().GetNamedStyles().C(GetMergedRange());
			}
		}
		else if (merged)
		{
			Context().GetStyleTable().Z(RowCount(), ColumnCount());
			Context().GetNamedStyles().u(new BorderedCell(this));
		}
	}

	/// <summary>
	/// Equality uses only the four bounds, so ranges with the same bounds on different worksheets
	/// compare equal.
	/// </summary>
	public override bool Equals(object obj)
	{
		CellRange other = obj as CellRange;
		if (other == null)
		{
			return false;
		}
		if (firstRow == other.firstRow && firstColumn == other.firstColumn && lastRow == other.lastRow)
		{
			return lastColumn == other.lastColumn;
		}
		return false;
	}

	public override int GetHashCode()
	{
		// XOR of the same four bounds keeps equal ranges at equal hashes.
		return firstRow ^ firstColumn ^ lastRow ^ lastColumn;
	}

	public override string ToString()
	{
		// A single cell prints as one address; anything larger prints the first and last addresses
		// joined by a separator string.
		if (ColumnCount() <= 1 && RowCount() <= 1)
		{
			return ColumnCollection.IndexToColumnName(firstColumn) + RowCollection.FormatIndex(firstRow);
		}
		return ColumnCollection.IndexToColumnName(firstColumn) + RowCollection.FormatIndex(firstRow) + EmbeddedStrings.GetString(-1352013753) + ColumnCollection.IndexToColumnName(lastColumn) + RowCollection.FormatIndex(lastRow);
	}

	public override ShapeAdapter DrawImage
	{
		get
		{
			// Images can be neither read nor set through a range.
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351971974));
		}
		set
		{
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351971974));
		}
	}

	public override string DrawText
	{
		get
		{
			BorderedCell merged = GetMergedRange();
			if (merged != null)
			{
				return merged.DrawText;
			}
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351971954));
		}
		set
		{
			BorderedCell merged = GetMergedRange();
			if (merged != null)
			{
				merged.DrawText = value;
				return;
			}
			// Without an exact merged region, the value goes to every cell the enumerator yields.
			Context().GetStyleTable().Z(RowCount(), ColumnCount());
			foreach (object item in this)
			{
				((Cell)item).DrawText = value;
			}
		}
	}

	public override void DrawRun(BorderEdges edges, SKColor color, BorderStyle3 style)
	{
		BorderedCell merged = GetMergedRange();
		if (merged != null)
		{
			merged.DrawRun(edges, color, style);
			return;
		}
		for (int i = firstRow; i <= lastRow; i++)
		{
			for (int j = firstColumn; j <= lastColumn; j++)
			{
				// Each cell keeps only those requested edges that lie on the range's outer
				// boundary, so inner borders are not drawn. In a 2 by 2 range with all edges, the
				// top-left cell keeps Top and Left and the bottom-right cell keeps Bottom and
				// Right. A single cell keeps all four.
				BorderEdges cellEdges = edges;
				if (i < lastRow)
				{
					cellEdges &= ~BorderEdges.Bottom;
				}
				if (i > firstRow)
				{
					cellEdges &= ~BorderEdges.Top;
				}
				if (j < lastColumn)
				{
					cellEdges &= ~BorderEdges.Right;
				}
				if (j > firstColumn)
				{
					cellEdges &= ~BorderEdges.Left;
				}
				Context().GetRows()[i].ooi()[j].DrawRun(cellEdges, color, style);
			}
		}
	}

	public override object DrawObject
	{
		get
		{
			BorderedCell merged = GetMergedRange();
			if (merged != null)
			{
				return merged.DrawObject;
			}
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351971883));
		}
		set
		{
			BorderedCell merged = GetMergedRange();
			if (merged != null)
			{
				merged.DrawObject = value;
				return;
			}
			Context().GetStyleTable().Z(RowCount(), ColumnCount());
			foreach (object item in this)
			{
				((Cell)item).DrawObject = value;
			}
		}
	}

	public override StyleHandle DrawShape
	{
		get
		{
			BorderedCell merged = GetMergedRange();
			if (merged != null)
			{
				return merged.DrawShape;
			}
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351972326));
		}
		set
		{
			BorderedCell merged = GetMergedRange();
			if (merged != null)
			{
				merged.DrawShape = value;
				return;
			}
			Context().GetStyleTable().Z(RowCount(), ColumnCount());
			foreach (object item in this)
			{
				((Cell)item).DrawShape = value;
			}
		}
	}

	public override bool HasStyle
	{
		get
		{
			BorderedCell merged = GetMergedRange();
			if (merged != null)
			{
				return merged.HasStyle;
			}
			throw new InvalidOperationException(EmbeddedStrings.GetString(-1351972326));
		}
	}

	public IEnumerator GetEnumerator()
	{
		// Both enumerators are a ColumnRangeEnumerator over this range and differ only in the flag
		// passed.
		return new ColumnRangeEnumerator(this, false);
	}

	public ColumnRangeEnumerator GetCellEnumerator()
	{
		return new ColumnRangeEnumerator(this, true);
	}

	internal RangeOrientation GetRangeOrientation()
	{
		// Rows are tested first, so a single cell is Horizontal.
		if (RowCount() == 1)
		{
			return RangeOrientation.Horizontal;
		}
		if (ColumnCount() == 1)
		{
			return RangeOrientation.Vertical;
		}
		return RangeOrientation.Rectangular;
	}

	public CellRange GetSubRange(int firstRow, int firstColumn, int lastRow, int lastColumn)
	{
		// The bounds are absolute sheet indices that must lie inside this range; the constructor
		// then checks their order.
		if (firstRow < this.firstRow || lastRow > this.lastRow || firstColumn < this.firstColumn || lastColumn > this.lastColumn)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351972317));
		}
		return new CellRange(Context(), firstRow, firstColumn, lastRow, lastColumn);
	}

	internal CellRange GetOffsetRange(int rowOffset, int columnOffset, int columnCount, int rowCount)
	{
		// columnCount comes before rowCount. From a range starting at row 2, column 3, offsets 1
		// and 0 with 2 columns and 3 rows give rows 3 to 5 and columns 3 to 4.
		int num = firstRow + rowOffset;
		int num2 = firstColumn + columnOffset;
		return GetSubRange(num, num2, num + rowCount - 1, num2 + columnCount - 1);
	}

	public CellRange GetRangeFromAddresses(string firstAddress, string lastAddress)
	{
		ParseAddress(firstAddress, out var row, out var column);
		ParseAddress(lastAddress, out var row2, out var column2);
		return GetSubRange(row, column, row2, column2);
	}

	public void CopyWithinSheet(int row, int column)
	{
		CopyTo(Context(), row, column);
	}

	public void CopyTo(Worksheet worksheet, int row, int column)
	{
		CellRange target;
		try
		{
			// Any failure building the target, such as a destination that runs past the sheet's
			// selection, becomes one ArgumentException.
			target = worksheet.GetSelection().GetSubRange(row, column, row + RowCount() - 1, column + ColumnCount() - 1);
		}
		catch (Exception)
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351972248));
		}
		// Overlap with the source and merged cells in the target are both rejected before anything
		// is written, so these failures leave the destination unchanged.
		if (Intersects(target))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351972170));
		}
		if (target.ContainsMergedCells())
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351972097));
		}
		// The row and column shifts map each source cell onto the destination; only DrawObject and
		// DrawShape are copied.
		int num = row - firstRow;
		int num2 = column - firstColumn;
		// Each merged region is keyed to itself, so repeated reports of a region collapse to one
		// entry. Each entry is re-merged once at the shifted position, after all values are in
		// place.
		Hashtable hashtable = new Hashtable();
		ColumnRangeEnumerator enumerator = GetCellEnumerator();
		while (enumerator.MoveNext())
		{
			Cell source = enumerator.CurrentValue();
			Cell destination = worksheet.GetRows()[enumerator.RowIndex() + num].ooi()[enumerator.ColumnIndex() + num2];
			destination.DrawObject = ((Renderer)source).DrawObject;
			destination.DrawShape = ((Renderer)source).DrawShape;
			BorderedCell merged = source.jwb();
			if (merged != null)
			{
				hashtable[merged] = merged;
			}
		}
		foreach (BorderedCell value in hashtable.Values)
		{
			worksheet.GetSelection().GetSubRange(value.firstRow + num, value.firstColumn + num2, value.lastRow + num, value.lastColumn + num2).SetMerged(true);
		}
	}

	public void CopyWithinSheet(string address)
	{
		CopyTo(Context(), address);
	}

	public void CopyTo(Worksheet worksheet, string address)
	{
		ParseAddress(address, out int row, out int column);
		CopyTo(worksheet, row, column);
	}

	public bool Intersects(CellRange other)
	{
		// Ranges on different worksheets never intersect. Otherwise, both the column intervals and
		// the row intervals must overlap.
		if (Context() != other.Context())
		{
			return false;
		}
		if (!RangesOverlap(firstColumn, lastColumn, other.firstColumn, other.lastColumn))
		{
			return false;
		}
		if (!RangesOverlap(firstRow, lastRow, other.firstRow, other.lastRow))
		{
			return false;
		}
		return true;
	}

	public bool FindText(string text, bool matchCase, bool wholeCell, out int row, out int column)
	{
		ColumnRangeEnumerator enumerator = GetCellEnumerator();
		// A case-insensitive search lowercases both the search text and each cell's text. The
		// first match in enumerator order sets row and column as absolute indices.
		if (!matchCase)
		{
			text = text.ToLower();
		}
		while (enumerator.MoveNext())
		{
			object obj = ((Renderer)enumerator.CurrentValue()).DrawObject;
			if (obj != null)
			{
				string value = obj.ToString();
				if (value != null)
				{
					if (!matchCase)
					{
						value = value.ToLower();
					}
					// With wholeCell the texts must be equal; otherwise any occurrence inside the
					// cell text counts.
					if (wholeCell)
					{
						if (value == text)
						{
							row = enumerator.RowIndex();
							column = enumerator.ColumnIndex();
							return true;
						}
					}
					else if (value.IndexOf(text) != -1)
					{
						row = enumerator.RowIndex();
						column = enumerator.ColumnIndex();
						return true;
					}
				}
			}
		}
		// When nothing matches, both outputs are -1.
		row = -1;
		column = -1;
		return false;
	}

	internal void WriteXml(string path, XmlTemplateMap options, bool indent)
	{
		WriteXmlFile(this, path, options, indent);
	}

	internal void WriteXml(XmlTextWriter writer, XmlTemplateMap options, bool asDocument)
	{
		WriteXml(this, writer, options, asDocument);
	}

	internal bool IsOutOfBounds(int row, int column)
	{
		// Row and column are absolute indices, checked against the inclusive bounds.
		if (row < firstRow || row > lastRow || column < firstColumn || column > lastColumn)
		{
			return true;
		}
		return false;
	}

	internal void EnsureInBounds(int row, int column)
	{
		if (IsOutOfBounds(row, column))
		{
			throw new ArgumentException(EmbeddedStrings.GetString(-1351977667));
		}
	}

	internal void AdjustFirstRow(int minimum, int delta)
	{
		// Shifts the bound by delta, then clamps it between minimum and the sheet maximum.
		firstRow = Math.Min(Math.Max(firstRow + delta, minimum), 1048575);
	}

	internal void AdjustLastRow(int minimum, int delta)
	{
		// The last bound may fall to minimum - 1, one below the first. With firstRow and lastRow
		// both 5, minimum 5 and delta -1, lastRow becomes 4 and RowCount() returns 0.
		lastRow = Math.Min(Math.Max(lastRow + delta, minimum - 1), 1048575);
	}

	internal void AdjustFirstColumn(int minimum, int delta)
	{
		firstColumn = Math.Min(Math.Max(firstColumn + delta, minimum), 16383);
	}

	internal void AdjustLastColumn(int minimum, int delta)
	{
		lastColumn = Math.Min(Math.Max(lastColumn + delta, minimum - 1), 16383);
	}

	private bool RangesOverlap(int start, int end, int otherStart, int otherEnd)
	{
		// Inclusive intervals overlap when each ends at or after the other starts; 2 to 5 and 5 to
		// 8 share 5.
		if (end >= otherStart)
		{
			return !(otherEnd < start);
		}
		return false;
	}

	internal static void WriteXml(CellRange range, XmlTextWriter writer, XmlTemplateMap options, bool asDocument)
	{
		if (range != null)
		{
			range.Context().GetParentBook().nsd()
				.mur()
				.Z();
		}
		// Without options, a fresh XmlTemplateMap with both flags enabled is used.
		if (options == null)
		{
			options = new XmlTemplateMap();
			options.SetIsEnabledB(true);
			options.SetIsEnabledA(true);
		}
		// asDocument picks the full-document builder over the root-node builder. The writer is
		// flushed but left open for the caller.
		if (asDocument)
		{
			options.GetBuildDocument()(options, range).WriteTo(writer);
		}
		else
		{
			options.GetBuildRootNode()(options, range).WriteTo(writer);
		}
		writer.Flush();
	}

	internal static void WriteXmlFile(CellRange range, string path, XmlTemplateMap options, bool indent)
	{
		// Writes UTF-8 without a byte-order mark. The writer creates the file at path and is
		// closed in finally even when writing fails.
		UTF8Encoding encoding = new UTF8Encoding(false);
		XmlTextWriter xmlTextWriter = new XmlTextWriter(path, encoding);
		try
		{
			if (indent)
			{
				xmlTextWriter.Formatting = Formatting.Indented;
			}
			WriteXml(range, xmlTextWriter, options, true);
		}
		finally
		{
			xmlTextWriter.Close();
		}
	}
}
