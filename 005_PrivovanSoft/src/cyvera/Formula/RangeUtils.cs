using System;
using System.Runtime.CompilerServices;

namespace cyvera.Formula
{
	/// <summary>
	/// Contains generic methods for dealing with ranges and addresses
	/// </summary>
	public class RangeUtils
	{
		/// <summary>
		/// Minimum Row index in a worksheet
		/// </summary>
		public const int MinRowIndex = 0;
		/// <summary>
		/// Maximum Row index in a worksheet 
		/// </summary>
		public const int MaxRowIndex = 65535;
		/// <summary>
		/// Minimum Column index in a worksheet
		/// </summary>
		public const int MinColIndex = 0;
		/// <summary>
		/// Maximum Column index in a worksheet
		/// </summary>
		public const int MaxColIndex = 255;

		/// <summary>
		/// Parses a Cell Address
		/// </summary>
		/// <param name="Cell">Cell address to parse</param>
		/// <param name="cellpos">cell position in row or clumn address</param>
		/// <param name="row">Row index returned</param>
		/// <param name="col">Column index returned</param>
		/// <param name="rowrel">Was the row address Relative</param>
		/// <param name="colrel">Was the col address Relative</param>
		/// <returns>True when success</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool ParseCellAddress(string Cell, int cellpos, out int row, out int col, out bool rowrel, out bool colrel)
		{
			// Starts false so the early returns never leave the out value unset.
			rowrel = false;
			// Casing is irrelevent
			Cell = Cell.ToUpper();
			int len = Cell.Length;
			int i = 0;
			// A leading '$' marks the column as absolute, so the index starts past it.
			colrel = (Cell[i] == '$');
			col = 0;
			row = 0;
			if (colrel)
				i++;

			// A lone "$" has nothing left to parse and is rejected.
			if (i >= len)
				return false;

			char c = Cell[i];
			if (c >= 'A' && c <= 'Z')
			{	//Col
				// Letters are read one-based, so "A" is 1 and "Z" is 26.
				col = c - 'A' + 1;
				i++;
				if (i < len)
				{
					c = Cell[i];
					if (c >= 'A' && c <= 'Z')
					{
						// Only two letters are read, so "IV" gives 9 * 26 + 22 = 256, the last
						// column.
						col = (col * 26) + (c - 'A' + 1);
						i++;
					}
				}
				if (i < len)
				{
					rowrel = (Cell[i] == '$');
					if (rowrel)
					{
						i++;
						// A trailing '$' with no row digits after it is invalid.
						if (i >= len)
							return false;
					}
				}
			}
			else
			{
				// With no column letters, a range start takes the first column and a range end
				// takes the last, so "1:5" covers whole rows.
				if (cellpos == 1)
				{
					col = 1;
					// Here the leading '$' belonged to the row, not a column.
					rowrel = colrel;
				}
				else
					if (cellpos == 2)
					{
						col = MaxColIndex + 1;
						rowrel = colrel;
					}
					else
						return false;
			}


			if (i >= len)
			{
				// With no row digits, a range start takes row 1 and a range end takes the last
				// row, so "A:C" covers whole columns.
				if (cellpos == 1)
				{
					row = 1;
					rowrel = colrel;
				}
				else
					if (cellpos == 2)
					{
						row = MaxRowIndex + 1;
						rowrel = colrel;
					}
					else
						return false;
			}
			else
			{
				Cell = Cell.Substring(i, Cell.Length - i);
				try
				{
					// Any non-numeric text after the column, such as a third letter, makes this
					// throw and the address fail.
					row = Convert.ToInt32(Cell);
				}
				catch
				{
					return false;
				}
			}

			// Both values are still one-based here, so the upper bound is the maximum index plus
			// one.
			if (row < 1 || row > MaxRowIndex + 1)
				return false;

			if (col < 1 || col > MaxColIndex + 1)
				return false;

			// Converts to zero-based indexes, so "B3" gives row 2 and col 1.
			col -= 1;
			row -= 1;
			return true;
		}

		/// <summary>
		/// Returns the Column Address for a Column Index
		/// </summary>
		/// <param name="col">Column Index</param>
		/// <returns>Column Address</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string ColIndexToAddress(int col)
		{
			if (col < 0 || col > MaxColIndex)
				throw new Exception("Invalid Column index");

			// Two letters for indexes 26 to 255, for example 27 gives "AB" and 255 gives "IV".
			if (col > 25)
				return string.Format(@"{0}{1}", (char)((col / 26 - 1) + 'A'), (char)((col % 26) + 'A'));
			else
				return string.Format(@"{0}", (char)(col + 'A'));
		}

		/// <summary>
		/// Makes a Cell Address based on row/col/rowrel/colrel.
		/// </summary>
		/// <param name="row">Row index for the address</param>
		/// <param name="col">Column index for the address</param>
		/// <param name="rowrel">Is the row address relative</param>
		/// <param name="colrel">Is the col address relative</param>
		/// <returns>The Cell address</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string CellAddress(int row, int col, bool rowrel, bool colrel)
		{
			if (row < 0 || row > MaxRowIndex)
				throw new Exception("Invalid Row index");

			// The column is checked inside ColIndexToAddress, and the row is written one-based.
			string addr = string.Format(@"{0}{1}", colrel ? "$" : "", ColIndexToAddress(col));
			return string.Format(@"{0}{1}{2}", addr, rowrel ? "$" : "", row + 1);
		}

		/// <summary>
		/// Makes a Range Address based on its first and last cells
		/// </summary>
		/// <param name="row1">Row index of the first cell</param>
		/// <param name="col1">Column index of the first cell</param>
		/// <param name="row2">Row index of the last cell</param>
		/// <param name="col2">Column index of the last cell</param>
		/// <param name="row1rel">Is the first row address relative</param>
		/// <param name="col1rel">Is the first col address relative</param>
		/// <param name="row2rel">Is the last row address relative</param>
		/// <param name="col2rel">Is the last col address relative</param>
		/// <returns>The Range address</returns>
		/// <remarks>Entire columns and entire rows are written in their short form</remarks>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static string RangeAddress(int row1, int col1, int row2, int col2,
										  bool row1rel, bool col1rel,
										  bool row2rel, bool col2rel)
		{
			// A range covering all rows is written as "A:C", and the row flags are dropped.
			if (row1 == MinRowIndex && row2 == MaxRowIndex)
			{	//Entire column
				string addr1 = string.Format(@"{0}{1}", col1rel ? "$" : "", ColIndexToAddress(col1));
				string addr2 = string.Format(@"{0}{1}", col2rel ? "$" : "", ColIndexToAddress(col2));
				return string.Format(@"{0}:{1}", addr1, addr2);
			}
			// A range covering all columns is written as "1:5", and the column flags are dropped.
			if (col1 == MinColIndex && col2 == MaxColIndex)
			{	//Entire row
				if (row1 < MinRowIndex || row1 > MaxRowIndex
					|| row2 < MinRowIndex || row2 > MaxRowIndex)
					throw new Exception("Invalid Row index");

				return string.Format(@"{0}{1}:{2}{3}", row1rel ? "$" : "", row1 + 1, row2rel ? "$" : "", row2 + 1);
			}

			return string.Format(@"{0}:{1}",
				CellAddress(row1, col1, row1rel, col1rel),
				CellAddress(row2, col2, row2rel, col2rel));
		}
	}
}
