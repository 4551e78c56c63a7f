/// <summary>
/// Builds a list of 164 string slots, numbered 0 to 163, from the sparse entries table of
/// number/string pairs. The constructor walks the numbers with one cursor into the table: on a
/// match, that row's string goes to u when alternate is true, or to Z otherwise, and the cursor
/// advances; every other number sends an empty string to u. The cursor only moves forward, so rows
/// must stay ascending or later rows are never reached. SetAt assigns through the indexer below
/// Count; at or past Count it calls u with an empty string per gap position, then with value.
/// </summary>
internal sealed class NameTable : ObjectList
{
	private static object[,] entries = new object[,]
	{
		{1, EmbeddedStrings.GetString(-1352016283)},
		{2, EmbeddedStrings.GetString(-1351954089)},
		{3, EmbeddedStrings.GetString(-1351985447)},
		{4, EmbeddedStrings.GetString(-1351985459)},
		{5, EmbeddedStrings.GetString(-1351985412)},
		{6, EmbeddedStrings.GetString(-1351985436)},
		{7, EmbeddedStrings.GetString(-1351986935)},
		{8, EmbeddedStrings.GetString(-1351986901)},
		{9, EmbeddedStrings.GetString(-1351986874)},
		{10, EmbeddedStrings.GetString(-1351986817)},
		{11, EmbeddedStrings.GetString(-1351986829)},
		{12, EmbeddedStrings.GetString(-1351986846)},
		{13, EmbeddedStrings.GetString(-1351986794)},
		{14, EmbeddedStrings.GetString(-1351986808)},
		{15, EmbeddedStrings.GetString(-1351986759)},
		{16, EmbeddedStrings.GetString(-1351986776)},
		{17, EmbeddedStrings.GetString(-1351986724)},
		{18, EmbeddedStrings.GetString(-1351986735)},
		{19, EmbeddedStrings.GetString(-1351986690)},
		{20, EmbeddedStrings.GetString(-1351986710)},
		{21, EmbeddedStrings.GetString(-1351986719)},
		{22, EmbeddedStrings.GetString(-1351987181)},
		{37, EmbeddedStrings.GetString(-1351987199)},
		{38, EmbeddedStrings.GetString(-1351987159)},
		{39, EmbeddedStrings.GetString(-1351987126)},
		{40, EmbeddedStrings.GetString(-1351987092)},
		{41, EmbeddedStrings.GetString(-1351987061)},
		{42, EmbeddedStrings.GetString(-1351986984)},
		{43, EmbeddedStrings.GetString(-1351986966)},
		{44, EmbeddedStrings.GetString(-1351986381)},
		{45, EmbeddedStrings.GetString(-1351986307)},
		{46, EmbeddedStrings.GetString(-1351986319)},
		{47, EmbeddedStrings.GetString(-1351986335)},
		{48, EmbeddedStrings.GetString(-1351986285)},
		{49, EmbeddedStrings.GetString(-1351929765)}
	};

	public NameTable(bool alternate)
	{
		int index = 0;
		int position = 0;
		for (; index < 164; index++)
		{
			if (position < entries.GetLength(0) && (int)entries[position, 0] == index)
			{
				if (alternate)
				{
					u(entries[position, 1]);
				}
				else
				{
					Z(entries[position, 1]);
				}
				position++;
			}
			else
			{
				u(string.Empty);
			}
		}
	}

	public void SetAt(int index, string value)
	{
		if (index >= Count)
		{
			for (int j = Count; j < index; j++)
			{
				u(string.Empty);
			}
			u(value);
		}
		else
		{
			this[index] = value;
		}
	}
}
