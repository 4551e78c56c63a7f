/// <summary>
/// Grid whose cells, as returned by ResolveCell, are each cast to two ProcessorBase rows: index 0
/// is the first row and index 1 the second. GetLimit reads Limit from the first element of the
/// first row. IsValid walks both rows from the last index down, using the first row's length for
/// both, and returns false as soon as either entry at an index fails C6FgZ; otherwise it returns
/// true, including for empty rows. Dump writes the table size and then the entries of both rows for
/// each cell in row-major order, writing nothing for null entries.
/// </summary>
internal sealed class PairTable : CellGrid
{
	public PairTable(int rows, int columns, byte tag) : base(rows, columns, tag)
	{
	}

	public int GetLimit(int row, int column)
	{
		ProcessorBase[][] array = (ProcessorBase[][])this.ResolveCell(row, column);
		return array[0][0].Limit();
	}

	public ProcessorBase[] GetFirstRow(int row, int column)
	{
		return ((ProcessorBase[][])this.ResolveCell(row, column))[0];
	}

	public ProcessorBase[] GetSecondRow(int row, int column)
	{
		return ((ProcessorBase[][])this.ResolveCell(row, column))[1];
	}

	public string Dump()
	{
		string text = string.Empty;
		text = text + EmbeddedStrings.GetString(-1351904209) + this.rows.ToString() + EmbeddedStrings.GetString(-1351904223) + this.columns.ToString() + EmbeddedStrings.GetString(-1351904173);
		for (int i = 0; i < this.rows; i++)
		{
			for (int j = 0; j < this.columns; j++)
			{
				ProcessorBase[][] array = (ProcessorBase[][])this.ResolveCell(i, j);
				text = string.Concat(new string[]
				{
					text,
					EmbeddedStrings.GetString(-1351904184),
					i.ToString(),
					EmbeddedStrings.GetString(-1351904130),
					j.ToString(),
					EmbeddedStrings.GetString(-1352137390)
				});
				text += EmbeddedStrings.GetString(-1351904140);
				for (int k = 0; k < array[0].Length; k++)
				{
					text = text + EmbeddedStrings.GetString(-1352011435) + array[0][k]?.ToString();
				}
				text += EmbeddedStrings.GetString(-1351904150);
				for (int k = 0; k < array[1].Length; k++)
				{
					text = text + EmbeddedStrings.GetString(-1352011435) + array[1][k]?.ToString();
				}
				text += EmbeddedStrings.GetString(-1352016235);
			}
		}
		return text;
	}

	public bool IsValid(int row, int column)
	{
		ProcessorBase[] array = this.GetFirstRow(row, column);
		ProcessorBase[] array2 = this.GetSecondRow(row, column);
		for (int i = array.Length - 1; i >= 0; i--)
		{
			if (!array[i].C6FgZ() || !array2[i].C6FgZ())
			{
				return false;
			}
		}
		return true;
	}
}
