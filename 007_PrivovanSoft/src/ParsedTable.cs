/*
 * Builds a grid of byte entries from a textual argument and answers minimum and maximum queries
 * over it. If the key is missing from the arguments, the parent's value is parsed as one number
 * and becomes the tag. Otherwise the text is tokenized: tokens starting with c or t select columns
 * or rows, and the next number is stored for the selected columns, rows, their intersections, or
 * as the tag when nothing is selected. The queries scan cells through ResolveCell.
 */
using System;

#nullable disable

internal sealed class ParsedTable : CellGrid
{
	public ParsedTable(int rowCount, int columnCount, byte defaultValue) : base(rowCount, columnCount, defaultValue)
	{
	}

	public ParsedTable(int rowCount, int columnCount, byte defaultValue, ArgumentCollection arguments, string key) : base(rowCount, columnCount, defaultValue)
	{
		string text = arguments.GetBoolean(key);
		if (text == null)
		{
			text = arguments.Parent().GetBoolean(key);
			try
			{
				this.SetTag(int.Parse(text));
			}
			catch (FormatException)
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1352133780) + key + EmbeddedStrings.GetString(-1352013325) + text);
			}
			return;
		}
		byte mode = 0;
		bool[] rowMask = null;
		bool[] columnMask = null;
		ByteHelper.CharTokenizer tokenizer = new ByteHelper.CharTokenizer(text);
		// The mode records which selectors came before the next number: 0 none, 1 columns, 2 rows,
		// 3 both. For example, tokens c…, t…, 5 move the mode to 1 and then 3, so 5 goes to every
		// selected row and column pair.
		while (tokenizer.HasMoreTokens())
		{
			string token = tokenizer.NextToken();
			char c = token[0];
			if (c == 'c')
			{
				columnMask = CellGrid.ParseRange(token, this.columns);
				if (mode == 2)
				{
					mode = 3;
					continue;
				}
				mode = 1;
				continue;
			}
			if (c == 't')
			{
				rowMask = CellGrid.ParseRange(token, this.rows);
				if (mode == 1)
				{
					mode = 3;
					continue;
				}
				mode = 2;
				continue;
			}
			int number;
			try
			{
				// A token that is neither a selector nor an integer aborts with an
				// ArgumentException naming the key and the token.
				number = int.Parse(token);
			}
			catch (FormatException)
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1352133780) + key + EmbeddedStrings.GetString(-1352013325) + token);
			}
			if (mode == 0)
			{
				this.SetTag(number);
			}
			else if (mode == 2)
			{
				for (int i = rowMask.Length - 1; i >= 0; i--)
				{
					if (rowMask[i])
					{
						this.SetRowData(i, number);
					}
				}
			}
			else if (mode == 1)
			{
				for (int j = columnMask.Length - 1; j >= 0; j--)
				{
					if (columnMask[j])
					{
						this.SetValue(j, number);
					}
				}
			}
			else
			{
				for (int k = rowMask.Length - 1; k >= 0; k--)
				{
					for (int l = columnMask.Length - 1; l >= 0; l--)
					{
						if (rowMask[k] && columnMask[l])
						{
							this.SetNamedCell(k, l, number);
						}
					}
				}
			}
			// A selection applies to one number only and is cleared after it.
			mode = 0;
			rowMask = null;
			columnMask = null;
		}
		// When the base Clone returns null a post-pass runs. If any entry is still 0, the parent's
		// value becomes the tag and construction ends.
		if (base.Clone() == null)
		{
			int emptyCount = 0;
			for (int m = rowCount - 1; m >= 0; m--)
			{
				for (int n = columnCount - 1; n >= 0; n--)
				{
					if (this.cells[m][n] == 0)
					{
						emptyCount++;
					}
				}
			}
			if (emptyCount != 0)
			{
				text = arguments.Parent().GetBoolean(key);
				try
				{
					this.SetTag(int.Parse(text));
					return;
				}
				catch (FormatException)
				{
					throw new ArgumentException(EmbeddedStrings.GetString(-1352133780) + key + EmbeddedStrings.GetString(-1352013325) + text);
				}
			}
			// Otherwise the tag is taken from CellType at (0,0), and the entry kind there decides
			// what is cleared. Kind 1 clears entries equal to 1 in column 0 and values[0]. Kind 2
			// clears entries equal to 2 in row 0 and rowData[0]. Kind 3 clears entry (0,0) and one
			// named-cell slot.
			this.SetTag(base.CellType(0, 0));
			int kind = (int)this.cells[0][0];
			switch (kind)
			{
			case 1:
				for (int row = rowCount - 1; row >= 0; row--)
				{
					if (this.cells[row][0] == 1)
					{
						this.cells[row][0] = 0;
					}
				}
				this.values[0] = null;
				return;
			case 2:
				for (int column = columnCount - 1; column >= 0; column--)
				{
					if (this.cells[0][column] == 2)
					{
						this.cells[0][column] = 0;
					}
				}
				this.rowData[0] = null;
				return;
			case 3:
				break;
			default:
				return;
			}
			this.cells[0][0] = 0;
			this.namedCells[EmbeddedStrings.GetString(-1352133756)] = null;
		}
	}

	public int GetMaximum()
	{
		// The tag seeds both overall extremes, so GetMaximum never falls below it and GetMinimum
		// never rises above it.
		int result = (int)this.tag;
		for (int row = 0; row < this.rows; row++)
		{
			for (int column = 0; column < this.columns; column++)
			{
				int value = (int)this.ResolveCell(row, column);
				if (result < value)
				{
					result = value;
				}
			}
		}
		return result;
	}

	public int GetMinimum()
	{
		int result = (int)this.tag;
		for (int row = 0; row < this.rows; row++)
		{
			for (int column = 0; column < this.columns; column++)
			{
				int value = (int)this.ResolveCell(row, column);
				if (result > value)
				{
					result = value;
				}
			}
		}
		return result;
	}

	public int GetColumnMaximum(int column)
	{
		// Row and column maxima start at 0, so a column that is all negative reports 0.
		int result = 0;
		for (int row = 0; row < this.rows; row++)
		{
			int value = (int)this.ResolveCell(row, column);
			if (result < value)
			{
				result = value;
			}
		}
		return result;
	}

	public int GetColumnMinimum(int column)
	{
		// Minima start at Unbounded (int.MaxValue) and return it unchanged when there are no rows
		// to scan.
		int result = ParsedTable.Unbounded;
		for (int row = 0; row < this.rows; row++)
		{
			int value = (int)this.ResolveCell(row, column);
			if (result > value)
			{
				result = value;
			}
		}
		return result;
	}

	public int GetRowMaximum(int row)
	{
		int result = 0;
		for (int column = 0; column < this.columns; column++)
		{
			int value = (int)this.ResolveCell(row, column);
			if (result < value)
			{
				result = value;
			}
		}
		return result;
	}

	public int GetRowMinimum(int row)
	{
		int result = ParsedTable.Unbounded;
		for (int column = 0; column < this.columns; column++)
		{
			int value = (int)this.ResolveCell(row, column);
			if (result > value)
			{
				result = value;
			}
		}
		return result;
	}

	protected internal static int Unbounded = 2147483647;
}
