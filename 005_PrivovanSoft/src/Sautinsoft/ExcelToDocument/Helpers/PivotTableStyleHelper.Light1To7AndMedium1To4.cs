/*
 * Applies pivot-table style borders and fills to a single row of cells, for the Light1 to Light7
 * and Medium1 to Medium4 styles, using EPPlus cell styles. Each method reads the worksheet from
 * the given range and styles only the range's first row, walking its columns from left to right.
 * Each method picks between two layouts: one when ColumnsCount is 1 or rows is true, and a lighter
 * one otherwise. Every write is guarded by a check that the border side or fill is still unset, so
 * styling a cell that already has its own border or fill keeps that formatting. A second call on
 * the same cells therefore changes nothing.
 */
using Sautinsoft.ExcelToDocument.Structures;
using System.Drawing;
using OfficeOpenXml.Style;
using OfficeOpenXml;
using OfficeOpenXml.Table;
using OfficeOpenXml.Table.PivotTable;

namespace Sautinsoft.ExcelToDocument.Helpers
{
    internal partial class PivotTableStyleHelper
    {
		/// <summary>
		/// Puts thin top and bottom borders on each cell in the first row of range. The colour
		/// depends on which branch runs. Rows below range.Start.Row are left as they are. For
		/// example, B5:E8 styles only B5 through E5.
		/// </summary>
		private static void SetLight1Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;

			// ColumnsCount is read only here and only compared with 1. When the comparison is true
			// or rows is set, the first colour is used; otherwise the loop in the else branch uses
			// the second colour.
			if (ColumnsCount == 1 || rows)
			{
				// Although named row, this variable holds a column index; the row stays fixed at
				// range.Start.Row. For B5:E5, Start.Column is 2 and End.Column is 5, so columns 2,
				// 3, 4 and 5 are visited.
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					// A side is only written while its style is None, so a border already set on
					// the cell keeps both its style and its colour. The colour is set only
					// together with the style, inside this guard.
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(117, 113, 113));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(117, 113, 113));
					}
				}
			}
			else
			{
				// Same walk over the first row as the branch above. Only the border colour
				// differs, so the two layouts can be told apart by colour alone.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(208, 206, 206));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(208, 206, 206));
					}
				}
			}
		}
		/// <summary>
		/// Same shape as SetLight1Style: thin top and bottom borders along the range's first row,
		/// skipping any side that already has a border. Only the two colour values differ from the
		/// other Light methods.
		/// </summary>
		private static void SetLight2Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;

			// The first colour is used when ColumnsCount is 1 or rows is true. Any other count
			// with rows false uses the second colour in the else branch.
			if (ColumnsCount == 1 || rows)
			{
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(91, 155, 213));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(91, 155, 213));
					}
				}
			}
			else
			{
				// Top and bottom sides are checked separately. A cell with an existing bottom
				// border but no top border still gets the new top border here.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(221, 235, 247));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(221, 235, 247));
					}
				}
			}
		}
		/// <summary>
		/// Thin top and bottom borders along the range's first row, in this method's own pair of
		/// colours. Cells outside that row, and sides that already carry a border, are not touched.
		/// </summary>
		private static void SetLight3Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;

			if (ColumnsCount == 1 || rows)
			{
				// The loop bound is inclusive, so a one-cell range such as C3:C3 still styles that
				// cell once.
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(237, 125, 49));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(237, 125, 49));
					}
				}
			}
			else
			{
				// Same loop as the first branch; only the colour passed to SetColor changes.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(252, 228, 214));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(252, 228, 214));
					}
				}
			}
		}
		/// <summary>
		/// Thin top and bottom borders on the first row of the range, one colour for each branch.
		/// The structure is identical to the other Light methods, so a change to one of them
		/// usually needs repeating in all seven.
		/// </summary>
		private static void SetLight4Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;

			if (ColumnsCount == 1 || rows)
			{
				// The range's rows beyond the first are never visited.
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(165, 165, 165));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(165, 165, 165));
					}
				}
			}
			else
			{
				// If a cell already has a bottom or top border, that side is skipped.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(237, 237, 237));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(237, 237, 237));
					}
				}
			}
		}
		/// <summary>
		/// Thin top and bottom borders along the first row of the range, using this method's two
		/// colour values. Unset sides get a border; set sides are left alone.
		/// </summary>
		private static void SetLight5Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;

			if (ColumnsCount == 1 || rows)
			{
				// Walks columns Start.Column through End.Column of range.Start.Row.
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 192, 0));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 192, 0));
					}
				}
			}
			else
			{
				// Second layout: same sides and thickness, different colour.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 242, 204));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 242, 204));
					}
				}
			}
		}
		/// <summary>
		/// Thin top and bottom borders across the range's first row in this method's colours.
		/// Existing borders on those sides are preserved.
		/// </summary>
		private static void SetLight6Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;

			if (ColumnsCount == 1 || rows)
			{
				// Each cell is addressed through worksheet.Cells, using the fixed start row and
				// the current column.
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(68, 114, 196));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(68, 114, 196));
					}
				}
			}
			else
			{
				// The else layout differs from the first only in colour.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(217, 225, 242));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(217, 225, 242));
					}
				}
			}
		}
		/// <summary>
		/// Thin top and bottom borders along the range's first row, in the last pair of Light
		/// colours in this file. Like the other Light methods, it only fills in sides whose style
		/// is None.
		/// </summary>
		private static void SetLight7Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;

			if (ColumnsCount == 1 || rows)
			{
				// Column walk over the first row only.
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(112, 173, 71));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(112, 173, 71));
					}
				}
			}
			else
			{
				// Runs when ColumnsCount is not 1 and rows is false.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(226, 239, 218));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(226, 239, 218));
					}
				}
			}
		}
		/// <summary>
		/// Draws a frame on the range's first row. In the first branch the frame is thick, with a
		/// thick left edge on the first column, a thick right edge and a thin left edge on the last
		/// column, and thick top and bottom edges on every cell. The else branch instead fills the
		/// first cell, adds a thin left edge on the last cell, and adds thin top and bottom edges.
		/// As in the Light methods, only unset sides and fills are written.
		/// </summary>
		private static void SetMedium1Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;

			// Same branch rule as the Light methods: ColumnsCount equal to 1, or rows true,
			// selects the thick layout.
			if (ColumnsCount == 1 || rows)
			{
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					// The order of these checks matters for a one-column range. For C3:C3,
					// Start.Column and End.Column are both 3. This check sets a thick left border
					// first. The next check then sees Left is Thick, not None, so the thin left
					// border is skipped and the cell keeps its thick left edge.
					if (row == range.Start.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Color.SetColor(Color.FromArgb(128, 128, 128));
					}
					// On a range wider than one column this gives the last cell a thin left edge.
					// For B5:E5, that is E5.
					if (row == range.End.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Color.SetColor(Color.FromArgb(128, 128, 128));
					}
					// Only the last column gets a right border. The other columns have their right
					// side left unset.
					if (row == range.End.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Right.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Right.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Right.Color.SetColor(Color.FromArgb(128, 128, 128));
					}
					// Unlike the Light styles, the top and bottom edges here are Thick on every
					// cell of the row.
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(128, 128, 128));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(128, 128, 128));
					}
				}
			}
			else
			{
				// The lighter layout: no thick edges and no right border.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					// Only the first cell of the row gets the solid fill, and only if it has no
					// fill pattern yet. SetBackground with Solid sets the pattern type, so a later
					// call sees Solid and skips the cell.
					if (i == range.Start.Column && worksheet.Cells[range.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb(217, 217, 217), ExcelFillStyle.Solid);
					}
					// This thin left edge on the last cell uses the first branch's colour, while
					// the top and bottom edges below use the fill colour.
					if (i == range.End.Column && worksheet.Cells[range.Start.Row, i].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Left.Color.SetColor(Color.FromArgb(128, 128, 128));
					}
					// Thin top and bottom edges on every cell of the row, in the same colour as
					// the fill.
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(217, 217, 217));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(217, 217, 217));
					}
				}
			}
		}
		/// <summary>
		/// Same layout as SetMedium1Style with a different colour pair. The first branch uses one
		/// colour for all thick and thin edges. The else branch uses that colour only for the last
		/// cell's left edge; the fill and the top and bottom edges use the second colour.
		/// </summary>
		private static void SetMedium2Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;

			if (ColumnsCount == 1 || rows)
			{
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					// Checked before the thin-left test on the last column, so a single-column
					// range ends up with a thick left edge rather than a thin one.
					if (row == range.Start.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Color.SetColor(Color.FromArgb(91, 155, 213));
					}
					if (row == range.End.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Color.SetColor(Color.FromArgb(91, 155, 213));
					}
					// The right edge is added only on End.Column, which closes the frame on the
					// right.
					if (row == range.End.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Right.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Right.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Right.Color.SetColor(Color.FromArgb(91, 155, 213));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(91, 155, 213));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(91, 155, 213));
					}
				}
			}
			else
			{
				// The else branch writes no right border and no thick sides.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					// The fill is applied to Start.Column only. Cells that already have any fill
					// pattern keep it.
					if (i == range.Start.Column && worksheet.Cells[range.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb(221, 235, 247), ExcelFillStyle.Solid);
					}
					// The last cell's thin left edge uses the first colour.
					if (i == range.End.Column && worksheet.Cells[range.Start.Row, i].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Left.Color.SetColor(Color.FromArgb(91, 155, 213));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(221, 235, 247));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(221, 235, 247));
					}
				}
			}
		}
		/// <summary>
		/// Medium frame in this method's colour pair: thick edges around the row in the first
		/// branch, and a fill on the first cell with thin edges in the else branch. Sides and fills
		/// that are already set are not overwritten.
		/// </summary>
		private static void SetMedium3Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;

			if (ColumnsCount == 1 || rows)
			{
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					// Runs only on the first column. For B5:E5 that is B5, which gets the thick
					// left edge.
					if (row == range.Start.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Color.SetColor(Color.FromArgb(237, 125, 49));
					}
					if (row == range.End.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Color.SetColor(Color.FromArgb(237, 125, 49));
					}
					// For a single-column range the same cell gets both the thick left edge and
					// this thick right edge, so that cell is framed on all four sides.
					if (row == range.End.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Right.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Right.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Right.Color.SetColor(Color.FromArgb(237, 125, 49));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(237, 125, 49));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(237, 125, 49));
					}
				}
			}
			else
			{
				// Lighter layout for this colour pair.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					// Only the first cell in the row can receive this solid fill.
					if (i == range.Start.Column && worksheet.Cells[range.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb(252, 228, 214), ExcelFillStyle.Solid);
					}
					if (i == range.End.Column && worksheet.Cells[range.Start.Row, i].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Left.Color.SetColor(Color.FromArgb(237, 125, 49));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(252, 228, 214));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(252, 228, 214));
					}
				}
			}
		}
		/// <summary>
		/// Last Medium variant in this file, with the same layout as SetMedium1Style to
		/// SetMedium3Style and its own two colours. The first branch frames the row with thick
		/// edges. The else branch fills the first cell and draws thin edges.
		/// </summary>
		private static void SetMedium4Style(ExcelRange range, int ColumnsCount, bool rows)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			// ColumnsCount equal to 1, or rows true, picks the thick frame.
			if (ColumnsCount == 1 || rows)
			{
				for (int row = range.Start.Column; row <= range.End.Column; row++)
				{
					if (row == range.Start.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Color.SetColor(Color.FromArgb(165, 165, 165));
					}
					// Reached for the last column. If the first-column check on the same cell
					// already set a thick left edge, this thin edge is skipped.
					if (row == range.End.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, row].Style.Border.Left.Color.SetColor(Color.FromArgb(165, 165, 165));
					}
					if (row == range.End.Column && worksheet.Cells[range.Start.Row, row].Style.Border.Right.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Right.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Right.Color.SetColor(Color.FromArgb(165, 165, 165));
					}
					// Thick bottom and top edges are applied to every column in the row, from
					// Start.Column to End.Column.
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Bottom.Color.SetColor(Color.FromArgb(165, 165, 165));
					}
					if (worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, row].Style.Border.Top.Color.SetColor(Color.FromArgb(165, 165, 165));
					}
				}
			}
			else
			{
				// Runs for multi-column ranges when rows is false.
				for (int i = range.Start.Column; i <= range.End.Column; i++)
				{
					// The fill uses the same colour as the thin top and bottom edges below.
					if (i == range.Start.Column && worksheet.Cells[range.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb(237, 237, 237), ExcelFillStyle.Solid);
					}
					// The left edge of the last cell uses the same colour as the thick frame in
					// the first branch.
					if (i == range.End.Column && worksheet.Cells[range.Start.Row, i].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Left.Color.SetColor(Color.FromArgb(165, 165, 165));
					}
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(237, 237, 237));
					}
					// After this call, every cell in the row has a top border. A repeat call finds
					// no unset sides and leaves the cells unchanged.
					if (worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(237, 237, 237));
					}
				}
			}
		}
	}
}
