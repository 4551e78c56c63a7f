/// <summary>
/// Holds per-index arrays of sums, weights, values, child lists and parent indices, together with
/// four identifying integers. The constructor sizes every array to count, leaves each child list
/// null and sets each parent to -1. SetValue stores a value and then recomputes Total as the sum of
/// Values from index 0 through the given index only; e.g. with values 2, 3 and 4, SetValue(1, 3)
/// gives Total 5 and ignores the entry at index 2. ToString writes the identifying numbers, then
/// each index's sum, weight, value, parent and any children, and ends with the total.
/// </summary>
internal sealed class PrefixTable
{
	public int Key;

	public int Level;

	public int Depth;

	public int Span;

	public int Count;

	public int[] Weights;

	public int[] Sums;

	public int[] Values;

	public int Total;

	public int[][] Children;

	public int[] Parents;

	public PrefixTable(int key, int level, int depth, int span, int count)
	{
		Key = key;
		Level = level;
		Depth = depth;
		Span = span;
		Sums = new int[count];
		Weights = new int[count];
		Values = new int[count];
		Children = new int[count][];
		Parents = new int[count];
		for (int i = count - 1; i >= 0; i--)
		{
			Parents[i] = -1;
		}
	}

	public void SetValue(int index, int value)
	{
		Values[index] = value;
		Total = 0;
		for (int i = 0; i <= index; i++)
		{
			Total += Values[i];
		}
	}

	public override string ToString()
	{
		string text = EmbeddedStrings.GetString(-1352136992) + Key + EmbeddedStrings.GetString(-1352019671) + Level + EmbeddedStrings.GetString(-1352019671) + Depth + EmbeddedStrings.GetString(-1352019671) + Span;
		text = text + EmbeddedStrings.GetString(-1352138485) + Count + EmbeddedStrings.GetString(-1352138496);
		if (Weights != null)
		{
			for (int i = 0; i < Weights.Length; i++)
			{
				text = text + EmbeddedStrings.GetString(-1352138457) + i + EmbeddedStrings.GetString(-1352138403) + Sums[i] + EmbeddedStrings.GetString(-1352138420) + Weights[i] + EmbeddedStrings.GetString(-1352138431) + Values[i] + EmbeddedStrings.GetString(-1352138382) + Parents[i];
				if (Children != null && Children[i] != null)
				{
					text += EmbeddedStrings.GetString(-1352138398);
					for (int j = 0; j < Children[i].Length; j++)
					{
						text = text + Children[i][j] + EmbeddedStrings.GetString(-1352011435);
					}
					text += EmbeddedStrings.GetString(-1352019593);
				}
				text += EmbeddedStrings.GetString(-1352016235);
			}
		}
		return text + EmbeddedStrings.GetString(-1352138344) + Total;
	}
}
