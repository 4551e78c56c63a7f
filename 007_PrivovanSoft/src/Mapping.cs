/*
 * A CellGrid that stores pairs of ArrayLists of power-of-two numbers for single cells, whole rows,
 * whole columns or the entire grid, read from a text argument. The constructor first sets the
 * grid-wide default to one 65535 in each list, then walks the tokens: tokens starting with 'c' or
 * 't' choose columns or rows through ParseRange, and following numbers, taken two at a time, form
 * one entry applied to that scope. GetFirstValue and GetSecondValue find the entry at the same
 * scope here and an integer at that scope in table, then index the first or second list by that
 * integer minus a level.
 */
using System;
using System.Collections;

internal sealed class Mapping : CellGrid
{
	private ParsedTable table;

	public Mapping(int rowCount, int columnCount, byte type, ParsedTable table)
		: base(rowCount, columnCount, type)
	{
		this.table = table;
	}

	public Mapping(int rowCount, int columnCount, byte type, ICellTransform transform, ParsedTable table, ArgumentCollection arguments)
		: base(rowCount, columnCount, type)
	{
		this.table = table;
		string text = arguments.GetBoolean(EmbeddedStrings.GetString(-1351884218));
		ArrayList[] value = new ArrayList[2]
		{
			ArrayList.Synchronized(new ArrayList(10)),
			ArrayList.Synchronized(new ArrayList(10))
		};
		value[0].Add(65535);
		value[1].Add(65535);
		SetTag(value);
		// Without the argument only the default entry exists.
		if (text == null)
		{
			return;
		}
		ByteHelper.CharTokenizer tokenizer = new ByteHelper.CharTokenizer(text);
		int num = 0;
		bool[] array = null;
		bool[] array2 = null;
		bool flag = false;
		string text2 = null;
		// The loop goes on while a token remains or one is already held back in text2 by flag.
		while (tokenizer.HasMoreTokens() || flag)
		{
			ArrayList[] entry = new ArrayList[2];
			if (!flag)
			{
				text2 = tokenizer.NextToken();
			}
			flag = false;
			// num records the chosen scope: 0 none, 1 columns only, 2 rows only, 3 both.
			switch (text2[0])
			{
			case 'c':
				array2 = CellGrid.ParseRange(text2, columns);
				if (num == 2)
				{
					num = 3;
					continue;
				}
				num = 1;
				continue;
			case 't':
				array = CellGrid.ParseRange(text2, rows);
				if (num == 1)
				{
					num = 3;
					continue;
				}
				num = 2;
				continue;
			}
			// A token that starts with neither 'c', 't' nor a digit is rejected.
			if (!char.IsDigit(text2[0]))
			{
				throw new ArgumentException(EmbeddedStrings.GetString(-1352131228) + text2);
			}
			entry[0] = ArrayList.Synchronized(new ArrayList(10));
			entry[1] = ArrayList.Synchronized(new ArrayList(10));
			bool exhausted = false;
			do
			{
				try
				{
					int num2 = int.Parse(text2);
					try
					{
						// A second number that is missing, signalled by NextToken's
						// ArgumentOutOfRangeException, becomes an ArgumentException.
						text2 = tokenizer.NextToken();
					}
					catch (ArgumentOutOfRangeException)
					{
						throw new ArgumentException(EmbeddedStrings.GetString(-1351884164));
					}
					int num3 = int.Parse(text2);
					// Both numbers must be powers of two: 8 passes, while 6 fails since no shift
					// of 1 gives 6.
					if (num2 != 1 << IntegerMath.Log2(num2) || num3 != 1 << IntegerMath.Log2(num3))
					{
						throw new ArgumentException(EmbeddedStrings.GetString(-1351884158));
					}
					entry[0].Add(num2);
					entry[1].Add(num3);
				}
				catch (FormatException)
				{
					throw new ArgumentException(EmbeddedStrings.GetString(-1351884076) + text2 + EmbeddedStrings.GetString(-1351884048), null);
				}
				// Reaching the end inside a number group applies the entry and then ends parsing.
				if (!tokenizer.HasMoreTokens())
				{
					exhausted = true;
					break;
				}
				text2 = tokenizer.NextToken();
			}
			while (char.IsDigit(text2[0]));
			// For example "t… 4 8 2 2" picks rows, builds the lists [4, 2] and [8, 2], and stores
			// them for each chosen row through SetRowData.
			switch (num)
			{
			case 0:
				SetTag(entry);
				break;
			case 2:
			{
				for (int i = array.Length - 1; i >= 0; i--)
				{
					if (array[i])
					{
						SetRowData(i, entry);
					}
				}
				break;
			}
			case 1:
			{
				for (int j = array2.Length - 1; j >= 0; j--)
				{
					if (array2[j])
					{
						SetValue(j, entry);
					}
				}
				break;
			}
			default:
			{
				for (int i = array.Length - 1; i >= 0; i--)
				{
					for (int j = array2.Length - 1; j >= 0; j--)
					{
						if (array[i] && array2[j])
						{
							SetNamedCell(i, j, entry);
						}
					}
				}
				break;
			}
			}
			if (exhausted)
			{
				break;
			}
			// The token that ended the number group is held so the next pass reads it as a new
			// scope, which starts again from none.
			flag = true;
			num = 0;
			array = null;
			array2 = null;
		}
	}

	/// <summary>
	/// With lists [4, 2], an integer of 3 from table and level 2 give index 1 and return 2; level 0
	/// gives index 3, past the end, so the last item, 2, is returned.
	/// </summary>
	public int GetFirstValue(int row, int column, int level)
	{
		ArrayList[] array = null;
		int num;
		// A row or column of -1 means not given, choosing row, column or grid-wide scope.
		bool flag = row != -1;
		bool flag2 = column != -1;
		if (flag && flag2)
		{
			num = (int)((CellGrid)table).CellType(row, column);
			array = (ArrayList[])CellType(row, column);
		}
		else if (flag && !flag2)
		{
			num = (int)((CellGrid)table).GetRowData(row);
			array = (ArrayList[])GetRowData(row);
		}
		else if (!flag && flag2)
		{
			num = (int)((CellGrid)table).GetValue(column);
			array = (ArrayList[])GetValue(column);
		}
		else
		{
			num = (int)((CellGrid)table).Clone();
			array = (ArrayList[])Clone();
		}
		int num2 = num - level;
		if (array[0].Count > num2)
		{
			return (int)array[0][num2];
		}
		return (int)array[0][array[0].Count - 1];
	}

	/// <summary>
	/// Same lookup as GetFirstValue, read from the second list.
	/// </summary>
	public int GetSecondValue(int row, int column, int level)
	{
		ArrayList[] array = null;
		int num;
		bool flag = row != -1;
		bool flag2 = column != -1;
		if (flag && flag2)
		{
			num = (int)((CellGrid)table).CellType(row, column);
			array = (ArrayList[])CellType(row, column);
		}
		else if (flag && !flag2)
		{
			num = (int)((CellGrid)table).GetRowData(row);
			array = (ArrayList[])GetRowData(row);
		}
		else if (!flag && flag2)
		{
			num = (int)((CellGrid)table).GetValue(column);
			array = (ArrayList[])GetValue(column);
		}
		else
		{
			num = (int)((CellGrid)table).Clone();
			array = (ArrayList[])Clone();
		}
		int num2 = num - level;
		if (array[1].Count > num2)
		{
			return (int)array[1][num2];
		}
		return (int)array[1][array[1].Count - 1];
	}
}
