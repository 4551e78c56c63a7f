/*
 * Builds a CellGrid from a spec string taken from the arguments. Tokens starting with 'c' or 't'
 * select columns or rows through ParseRange, and each positive number token applies to what was
 * selected before it: the grid tag, rows, columns or their crossings. A final pass, run only when
 * Clone() returns null, resets the tag and may clear parts of the first row, first column or
 * corner cell.
 */
using System;

internal sealed class PuzzleBoard : CellGrid
{
	public PuzzleBoard(int rowCount, int columnCount, byte kind) : base(rowCount, columnCount, kind)
	{
	}

	public PuzzleBoard(int rowCount, int columnCount, byte kind, ArgumentCollection arguments) : base(rowCount, columnCount, kind)
	{
		string spec = arguments.GetBoolean(EmbeddedStrings.GetString(-1351893234));
		if (spec == null)
		{
			// A missing spec throws ArgumentException.
			throw new ArgumentException(EmbeddedStrings.GetString(-1351893188));
		}
		// target records the selection: 0 none, 1 columns, 2 rows, 3 both.
		byte target = 0;
		bool[] rowMask = null;
		bool[] columnMask = null;
		ByteHelper.CharTokenizer tokenizer = new ByteHelper.CharTokenizer(spec);
		while (tokenizer.HasMoreTokens())
		{
			// Tokens are lowercased, so 'C' and 'T' select too.
			string token = tokenizer.NextToken().ToLower();
			char first = token[0];
			if (first == 'c')
			{
				columnMask = ParseRange(token, columns);
				target = target == 2 ? (byte)3 : (byte)1;
				continue;
			}
			if (first == 't')
			{
				rowMask = ParseRange(token, rows);
				target = target == 1 ? (byte)3 : (byte)2;
				continue;
			}
			int value;
			try
			{
				value = int.Parse(token);
			}
			catch (FormatException)
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351893161) + token);
			}
			// Non-numeric tokens and numbers of 0 or below throw ArgumentException naming the
			// token or value.
			if (value <= 0)
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1351893146) + value.ToString());
			}
			// Example: a 't' token, a 'c' token, then 5 sends 5 to SetNamedCell for each selected
			// pair; a lone 7 calls SetTag(7).
			if (target == 0)
			{
				SetTag(value);
			}
			else if (target == 2)
			{
				for (int row = rowMask.Length - 1; row >= 0; row--)
				{
					if (rowMask[row])
					{
						SetRowData(row, value);
					}
				}
			}
			else if (target == 1)
			{
				for (int column = columnMask.Length - 1; column >= 0; column--)
				{
					if (columnMask[column])
					{
						SetValue(column, (object)value);
					}
				}
			}
			else
			{
				for (int row = rowMask.Length - 1; row >= 0; row--)
				{
					for (int column = columnMask.Length - 1; column >= 0; column--)
					{
						if (rowMask[row] && columnMask[column])
						{
							SetNamedCell(row, column, value);
						}
					}
				}
			}
			// Selections reset after each number, so every number uses only the selectors just
			// before it.
			target = 0;
			rowMask = null;
			columnMask = null;
		}
		if (Clone() == null)
		{
			int emptyCells = 0;
			for (int row = rowCount - 1; row >= 0; row--)
			{
				for (int column = columnCount - 1; column >= 0; column--)
				{
					if (cells[row][column] == 0)
					{
						emptyCells++;
					}
				}
			}
			// If any cell is 0, the tag comes from the parent arguments under the same key and
			// nothing else changes.
			if (emptyCells != 0)
			{
				SetTag(int.Parse(arguments.Parent().GetBoolean(EmbeddedStrings.GetString(-1351893234))));
				return;
			}
			// With no zero cells, the tag takes CellType(0, 0) and the corner cell's code picks
			// what is cleared.
			SetTag(CellType(0, 0));
			switch (cells[0][0])
			{
				// Code 2 clears row 0's cells equal to 2 and its row data; 1 clears column 0's
				// cells equal to 1 and values[0]; 3 clears only the corner and one named entry.
				case 2:
					for (int column = columnCount - 1; column >= 0; column--)
					{
						if (cells[0][column] == 2)
						{
							cells[0][column] = 0;
						}
					}
					rowData[0] = null;
					return;
				case 1:
					for (int row = rowCount - 1; row >= 0; row--)
					{
						if (cells[row][0] == 1)
						{
							cells[row][0] = 0;
						}
					}
					values[0] = null;
					return;
				case 3:
					cells[0][0] = 0;
					namedCells[EmbeddedStrings.GetString(-1352133756)] = null;
					return;
			}
		}
	}
}
