/*
 * Converts between A1-style cell text and zero-based row and column indexes, for a grid of 256
 * columns and 65536 rows. ParseCellAddress reads an optional '$' before the column letters and
 * before the row digits. Its defMode argument decides whether a missing column or row fails or
 * defaults to the first or last one. ColIndexToAddress, CellAddress and RangeAddress go the other
 * way, building text from t.ani format strings and absolute markers. RangeAddress picks a
 * whole-column form, a whole-row form or a cell-to-cell form.
 */
using cyvera;
using t=PdfFocus.CommonUtilities;

using System;

namespace cyvera.Formula
{
	internal class RangeUtils
	{
		/// <summary>
		/// Zero-based bounds. The methods below compare against matching literals rather than these
		/// constants, so a change to the grid size must update both.
		/// </summary>
		public const int MinRowIndex = 0;

		public const int MaxRowIndex = 65535;

		public const int MinColIndex = 0;

		public const int MaxColIndex = 255;

		public RangeUtils()
		{
		}

		/// <summary>
		/// Returns false instead of throwing on malformed text. On success row and col are
		/// zero-based.
		/// </summary>
		public static bool ParseCellAddress(string address, int defMode, out int row, out int col, out bool rowAbs, out bool colAbs)
		{
			rowAbs = false;
			address = address.ToUpper();
			int length = address.Length;
			int num = 0;
			colAbs = (address[num] == '$');
			col = 0;
			row = 0;
			if (colAbs)
			{
				num++;
			}
			if (num >= length)
			{
				return false;
			}
			char c = address[num];
			// Letters give a one-based column: a first letter 'A' through 'Z' gives 1 through 26.
			if (c >= 'A' && c <= 'Z')
			{
				col = c - 65 + 1;
				num++;
				if (num < length)
				{
					c = address[num];
					if (c >= 'A' && c <= 'Z')
					{
						// A second letter gives col * 26 + value. Example "AB" gives 1 * 26 + 2 =
						// 28, which becomes index 27 after the decrement. "IV" gives 256, the
						// largest accepted column.
						col = col * 26 + c - 65 + 1;
						num++;
					}
				}
				if (num < length)
				{
					// A '$' after the letters makes the row absolute, but it must be followed by
					// something or parsing fails.
					rowAbs = (address[num] == '$');
					if (rowAbs)
					{
						num++;
						if (num >= length)
						{
							return false;
						}
					}
				}
			}
			else if (defMode == 1)
			{
				// No column letters: defMode 1 uses the first column, defMode 2 uses column 256,
				// and any other mode fails. A leading '$' then counts as the row's marker, so "$5"
				// in mode 1 gives row 4, column 0, both absolute.
				col = 1;
				rowAbs = colAbs;
			}
			else if (defMode == 2)
			{
				col = 256;
				rowAbs = colAbs;
			}
			else
			{
				return false;
			}
			if (num >= length)
			{
				// With nothing left for the row, mode 1 uses row 1 and mode 2 uses row 65536. The
				// row's absoluteness follows the column's.
				if (defMode == 1)
				{
					row = 1;
					rowAbs = colAbs;
				}
				else
				{
					if (defMode != 2)
					{
						return false;
					}
					row = 65536;
					rowAbs = colAbs;
				}
			}
			else
			{
				address = address.Substring(num, address.Length - num);
				try
				{
					// Any conversion failure, such as a third letter or an overflowing number,
					// ends in false through the catch.
					row = Convert.ToInt32(address);
				}
				catch
				{
					return false;
				}
			}
			// These limits are checked one-based, before the conversion to zero-based indexes
			// below.
			if (row < 1 || row > 65536)
			{
				return false;
			}
			if (col < 1 || col > 256)
			{
				return false;
			}
			col--;
			row--;
			return true;
		}

		/// <summary>
		/// Throws outside 0 to 255. Example 27 is above 25, so the characters are (27 / 26 - 1 +
		/// 65) = 'A' and (27 % 26 + 65) = 'B', the reverse of the parse example above.
		/// </summary>
		public static string ColIndexToAddress(int index)
		{
			if (index < 0 || index > 255)
			{
				throw new Exception(t.ani(-1437717022));
			}
			if (index > 25)
			{
				return string.Format(t.ani(-1437905869), (char)(index / 26 - 1 + 65), (char)(index % 26 + 65));
			}
			return string.Format(t.ani(-1438069717), (char)(index + 65));
		}

		/// <summary>
		/// The column range is checked inside ColIndexToAddress. The t.ani marker string is
		/// inserted only when a flag is set, and the row is written as row + 1.
		/// </summary>
		public static string CellAddress(int row, int col, bool rowAbs, bool colAbs)
		{
			if (row < 0 || row > 65535)
			{
				throw new Exception(t.ani(-1437717105));
			}
			string text = string.Format(t.ani(-1437905869), colAbs ? t.ani(-1438019302) : string.Empty, ColIndexToAddress(col));
			return string.Format(t.ani(-1437720055), text, rowAbs ? t.ani(-1438019302) : string.Empty, row + 1);
		}

		/// <summary>
		/// A range spanning every row takes the column-only form and ignores the row flags. This
		/// test comes first, so a range covering the whole grid also uses the column form.
		/// </summary>
		public static string RangeAddress(int firstRow, int firstCol, int lastRow, int lastCol, bool firstRowAbs, bool firstColAbs, bool lastRowAbs, bool lastColAbs)
		{
			if (firstRow == 0 && lastRow == 65535)
			{
				string arg = string.Format(t.ani(-1437905869), firstColAbs ? t.ani(-1438019302) : string.Empty, ColIndexToAddress(firstCol));
				string arg2 = string.Format(t.ani(-1437905869), lastColAbs ? t.ani(-1438019302) : string.Empty, ColIndexToAddress(lastCol));
				return string.Format(t.ani(-1437961084), arg, arg2);
			}
			// A range spanning every column takes the row-only form. The rows are validated here
			// because CellAddress is not called.
			if (firstCol == 0 && lastCol == 255)
			{
				if (firstRow < 0 || firstRow > 65535 || lastRow < 0 || lastRow > 65535)
				{
					throw new Exception(t.ani(-1437717105));
				}
				return string.Format(t.ani(-1437954799), firstRowAbs ? t.ani(-1438019302) : string.Empty, firstRow + 1, lastRowAbs ? t.ani(-1438019302) : string.Empty, lastRow + 1);
			}
			// For all other ranges, each corner is formatted by CellAddress, which throws on an
			// out-of-range row or column.
			return string.Format(t.ani(-1437961084), CellAddress(firstRow, firstCol, firstRowAbs, firstColAbs), CellAddress(lastRow, lastCol, lastRowAbs, lastColAbs));
		}
	}
}
