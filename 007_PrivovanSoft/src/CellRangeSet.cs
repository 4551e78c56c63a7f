using System;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Holds a list of cell ranges and a set of values.
/// </summary>
internal sealed class CellRangeSet
{
	internal int[] Values;

	private CellRangeList cells;

	public CellRangeSet()
	{
		Values = null;
		SetCells(new CellRangeList());
	}

	public void SetCells(CellRangeList list)
	{
		cells = list;
	}

	public CellRangeList GetCells()
	{
		return cells;
	}

	/// <summary>
	/// Clears the values.
	/// </summary>
	public void Reset()
	{
		// After this, Values is null. Readers must treat null as distinct from the MarkNone and
		// MarkAll markers.
		Values = null;
	}

	public void MarkNone()
	{
		// -2 and -1 are sentinel markers, kept apart from real values by being negative.
		Values = new int[] { -2 };
	}

	public void MarkAll()
	{
		Values = new int[] { -1 };
	}

	public void SetValues(int[] values)
	{
		this.Values = values;
	}

	/// <summary>
	/// List of cell ranges.
	/// </summary>
	public sealed class CellRangeList
	{
		
		internal List<CellRange> entries;

		public CellRangeList()
		{
			entries = new List<CellRange>();
		}

		/// <summary>
		/// Adds ranges between two cell references such as "A1", one for each value.
		/// </summary>
		public void AddFromReferences(string first, string last, int[] values)
		{
			
			// A null value list still adds one range, with value 0.
			if (values == null)
				values = new int[1];

			// Any parse failure is swallowed here, so a bad reference adds no ranges and raises
			// nothing.
			try
			{
				int[] colorMapBegin = ParseReference(first);

				int[] colorMapEnd = ParseReference(last);

				// Parsed numbers are 1-based, so "A1" becomes 0, 0 here.
				AddEntries(colorMapBegin[0] - 1, colorMapBegin[1] - 1, colorMapEnd[0] - 1, colorMapEnd[1] - 1, values);

			}
			catch
			{ }
		}

		/// <summary>
		/// Adds one range for each value.
		/// </summary>
		public void AddEntries(int beginCharNum, int beginNum, int endCharNum, int endNum, int[] CO)
		{
			// A null CO adds exactly one range whose value is 0. An empty array adds none.
			if (CO == null)
			{
				CO = new int[1];
			}

			// One range is added per value. All of them share the same bounds.
			for (int i = 0; i < CO.Length; i++)
			{
				CellRange colormap = new CellRange()
				{
					FirstColumn = beginNum,
					FirstRow = beginCharNum,
					LastColumn = endNum,
					LastRow = endCharNum,
					Value = CO[i],
				};
				entries.Add(colormap);
			}
		}

		private int[] ParseReference(string str)
		{
			// ToUpper makes lowercase references parse the same as uppercase ones.
			str = str.ToUpper();
			int charNum, num;

			// column letters and row number
			int[] ColorMap = new int[2];
			int intRep = 1;
			charNum = 0;
			num = 0;
			int i = 0;
			int charIndex = 0;
			var encoding = new ASCIIEncoding();
			// Column letters are read as a 1-based base-26 number, with 'A' as 1. Example: "AB1"
			// gives 1 * 26 + 2 = 28.
			for (; char.IsLetter(str[i]); i++)
			{
				if (i > 0)
				{
					// Each further letter shifts the value by one base-26 place, so long letter runs
					// can exceed int.
					charNum = charNum * 26 + (Convert.ToByte(str[i]) - 64);
				}
				else
				{
					charNum += encoding.GetBytes(str)[i] - 64; // convert ascii to int "64 = Ascii("A")"
				}
				charIndex++;
			}

			// Row digits are read from the end backwards, so trailing digits always form the row.
			// Example: "B3" yields { 2, 3 }.
			i = str.Length - 1;
			// A reference without trailing digits, or without leading letters, can index outside
			// the string. The caller's catch absorbs that.
			for (; char.IsDigit(str[i]); i--)
			{
				num += (encoding.GetBytes(str)[i] - 48) * intRep;
				intRep *= 10;
			}
			ColorMap[0] = charNum;
			ColorMap[1] = num;
			return ColorMap;
		}

		/// <summary>
		/// Removes all ranges.
		/// </summary>
		public void Clear()
		{
			entries.Clear();
		}

		#region inner class

		internal sealed class CellRange
		{
			public int FirstColumn;

			public int FirstRow;

			public int LastColumn;

			public int LastRow;

			public int Value;

			/// <summary>
			/// These defaults are the bounds a range has when no fields are assigned.
			/// </summary>
			public CellRange()
			{
				FirstColumn = 0;

				FirstRow = 0;

				LastColumn = 65535;

				LastRow = 255;
			}
		}

		#endregion
	}
}
