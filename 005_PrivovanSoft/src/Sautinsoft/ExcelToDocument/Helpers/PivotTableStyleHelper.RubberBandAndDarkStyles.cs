/*
 * Applies pivot-table row styling through EPPlus by adding borders and solid fills to the cells of
 * a range's first row, one column at a time. Each private static method takes the range, a row
 * number and a header flag. The row number is only compared with 1, and together with the flag it
 * decides whether header styling is used; the row actually written is always range.Start.Row.
 * Every edge and fill is set only where the cell currently has none, so earlier formatting is kept
 * and a repeated call with the same arguments changes nothing. The methods differ in which edges
 * they set, the line weights and the RGB values passed to Color.FromArgb.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Drawing;
namespace Sautinsoft.ExcelToDocument.Helpers;

internal partial class PivotTableStyleHelper
{
		/// <summary>
		/// Styles the first row of the range in one of two layouts, boxed header or banded body,
		/// using 255,192,0 for lines and 255,242,204 for the body fill. Only range.Start.Row is
		/// written, so passing a multi-row range styles just its top row; for example, a range
		/// A5:D9 touches only A5 through D5.
		/// </summary>
		private static void DarkYellowAccent5RubberBand(ExcelRange range, int row, bool isheader_bool)
		{
			// The worksheet is taken from the range so that single cells can be addressed by row
			// and column; styling range itself would format every cell at once and lose the
			// per-column edge rules below.
			ExcelWorksheet worksheet = range.Worksheet;
			// Header layout is chosen when the caller marks the row as a header or passes row 1;
			// any other row number with the flag false falls to the body layout in the else
			// branch.
			if (row == 1 || isheader_bool)
			{
				for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
				{
					// Only the first column gets the thick left edge, which closes the left side
					// of the header box.
					if (ColumnIndex == range.Start.Column && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 192, 0));
					}
					// On the last column the left edge is set thin, as a separator from the column
					// before it. When the range is one column wide, start and end are the same
					// column, so the check above has already made Left thick and this test sees a
					// style other than None and skips; the single cell keeps a thick left edge.
					if (ColumnIndex == range.End.Column && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 192, 0));
					}
					// The thick right edge on the last column closes the header box on the right;
					// inner columns get no right edge from this method.
					if (ColumnIndex == range.End.Column && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Color.SetColor(Color.FromArgb(255, 192, 0));
					}
					// Top and bottom are applied to every column, so the whole header row is
					// framed by thick lines above and below.
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 192, 0));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 192, 0));
					}
				}
			}
			else
			{
				// Body layout: the same column walk on range.Start.Row, with lighter thin lines
				// instead of the thick frame.
				for (int ColumnIndex2 = range.Start.Column; ColumnIndex2 <= range.End.Column; ColumnIndex2++)
				{
					// The solid fill is gated on ColumnIndex2 == range.Start.Column, so only the
					// first cell of the row is shaded; later columns keep whatever fill they
					// already have or none.
					if (ColumnIndex2 == range.Start.Column && worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Fill.SetBackground(Color.FromArgb(255, 242, 204), ExcelFillStyle.Solid);
					}
					// Last column gets a thin left edge in the line color, matching the header's
					// separator so the column line continues down through the body rows.
					if (ColumnIndex2 == range.End.Column && worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 192, 0));
					}
					// Top and bottom lines use the fill color rather than the line color. Because
					// a set edge is never replaced, a header border written earlier on the same
					// cell stays visible.
					if (worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 242, 204));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 242, 204));
					}
				}
			}
		}

		/// <summary>
		/// Same two layouts and edge rules as DarkYellowAccent5RubberBand, with 68,114,196 for
		/// lines and 217,225,242 for the body fill and horizontal body lines. As there, only
		/// range.Start.Row is written.
		/// </summary>
		private static void BlueAccent1RubberBand(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			// A row number of 1 forces header styling even when isheader_bool is false.
			if (row == 1 || isheader_bool)
			{
				for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
				{
					if (ColumnIndex == range.Start.Column && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(68, 114, 196));
					}
					// For a one-column range this thin left edge is skipped, since the thick left
					// from the first-column check is already there.
					if (ColumnIndex == range.End.Column && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(68, 114, 196));
					}
					if (ColumnIndex == range.End.Column && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Color.SetColor(Color.FromArgb(68, 114, 196));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(68, 114, 196));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(68, 114, 196));
					}
				}
			}
			else
			{
				// Body rows: fill goes only on the first column, a thin left separator on the last
				// column, and thin top and bottom on all columns.
				for (int ColumnIndex2 = range.Start.Column; ColumnIndex2 <= range.End.Column; ColumnIndex2++)
				{
					if (ColumnIndex2 == range.Start.Column && worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Fill.SetBackground(Color.FromArgb(217, 225, 242), ExcelFillStyle.Solid);
					}
					if (ColumnIndex2 == range.End.Column && worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Left.Color.SetColor(Color.FromArgb(68, 114, 196));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Bottom.Color.SetColor(Color.FromArgb(217, 225, 242));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Top.Color.SetColor(Color.FromArgb(217, 225, 242));
					}
				}
			}
		}

		/// <summary>
		/// Same layout as the two methods above with 112,173,71 for lines and 226,239,218 for the
		/// body fill; the header branch ends in an early return instead of an else, which gives the
		/// same control flow.
		/// </summary>
		private static void GreenAccent6RubberBand(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			if (row == 1 || isheader_bool)
			{
				for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
				{
					if (ColumnIndex == range.Start.Column && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(112, 173, 71));
					}
					if (ColumnIndex == range.End.Column && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(112, 173, 71));
					}
					if (ColumnIndex == range.End.Column && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Color.SetColor(Color.FromArgb(112, 173, 71));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(112, 173, 71));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thick;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(112, 173, 71));
					}
				}
				// Returning here keeps the body loop below from also running on a header row,
				// which would otherwise add the body fill to the first cell.
				return;
			}
			// Reached only for non-header rows other than row 1.
			for (int ColumnIndex2 = range.Start.Column; ColumnIndex2 <= range.End.Column; ColumnIndex2++)
			{
				if (ColumnIndex2 == range.Start.Column && worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Fill.PatternType == ExcelFillStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Fill.SetBackground(Color.FromArgb(226, 239, 218), ExcelFillStyle.Solid);
				}
				if (ColumnIndex2 == range.End.Column && worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Left.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Left.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Left.Color.SetColor(Color.FromArgb(112, 173, 71));
				}
				if (worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Bottom.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Bottom.Color.SetColor(Color.FromArgb(226, 239, 218));
				}
				if (worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Top.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Top.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex2].Style.Border.Top.Color.SetColor(Color.FromArgb(226, 239, 218));
				}
			}
		}

		/// <summary>
		/// Header-only variant: it styles range.Start.Row only when row is 1 or isheader_bool is
		/// true, using thin 166,166,166 lines and a 217,217,217 fill on every column. Any other row
		/// returns without changes, so body rows carry no banding from this method.
		/// </summary>
		private static void WhiteAccent4RubberBand(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			// No else branch, so body rows are left exactly as they were.
			if (row == 1 || isheader_bool)
			{
				for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
				{
					// The bottom line depends only on row == 1 and the top line only on the flag.
					// A call with row 1 and the flag true gets both; row 1 alone gets just a
					// bottom line, and a flagged row other than 1 gets just a top line.
					if (row == 1 && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(166, 166, 166));
					}
					if (isheader_bool && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(166, 166, 166));
					}
					// Unlike the boxed styles, the fill covers every column of the header row,
					// still only where no fill pattern is set.
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.SetBackground(Color.FromArgb(217, 217, 217), ExcelFillStyle.Solid);
					}
				}
			}
		}

		/// <summary>
		/// Same header-only rules as WhiteAccent4RubberBand, with 155,194,230 lines and a
		/// 221,235,247 fill; body rows are untouched.
		/// </summary>
		private static void BlueAccent5RubberBand(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			if (row == 1 || isheader_bool)
			{
				for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
				{
					// Bottom edge for row 1 only; a flagged row other than 1 skips it and gets
					// only the top edge below.
					if (row == 1 && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(155, 194, 230));
					}
					if (isheader_bool && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(155, 194, 230));
					}
					// Fill is applied to all columns of the header row when the cell has no
					// pattern yet.
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.SetBackground(Color.FromArgb(221, 235, 247), ExcelFillStyle.Solid);
					}
				}
			}
		}

		/// <summary>
		/// Header-only variant with 244,176,132 lines and a 252,228,214 fill, following the same
		/// row-1 bottom and flagged top rule.
		/// </summary>
		private static void OrangeAccent2RubberBand(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			if (row == 1 || isheader_bool)
			{
				for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
				{
					// With row 1 and the flag false, only the bottom line and fill are added.
					if (row == 1 && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(244, 176, 132));
					}
					if (isheader_bool && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(244, 176, 132));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.SetBackground(Color.FromArgb(252, 228, 214), ExcelFillStyle.Solid);
					}
				}
			}
		}

		/// <summary>
		/// Header-only variant with 201,201,201 lines and a 237,237,237 fill, following the same
		/// edge rules.
		/// </summary>
		private static void GrayAccent3RubberBand(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			if (row == 1 || isheader_bool)
			{
				for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
				{
					if (row == 1 && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(201, 201, 201));
					}
					if (isheader_bool && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(201, 201, 201));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.SetBackground(Color.FromArgb(237, 237, 237), ExcelFillStyle.Solid);
					}
				}
			}
		}

		/// <summary>
		/// Header-only variant with 255,217,102 lines and a 255,242,204 fill. The fill value equals
		/// the body fill of DarkYellowAccent5RubberBand, but the line value differs.
		/// </summary>
		private static void DarkYellowAccent4RubberBand(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			if (row == 1 || isheader_bool)
			{
				for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
				{
					if (row == 1 && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 217, 102));
					}
					if (isheader_bool && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 217, 102));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.SetBackground(Color.FromArgb(255, 242, 204), ExcelFillStyle.Solid);
					}
				}
			}
		}

		/// <summary>
		/// Header-only variant with 142,169,219 lines and a 217,225,242 fill. The fill matches
		/// BlueAccent1RubberBand's body fill, but this method leaves body rows alone.
		/// </summary>
		private static void BlueAccent1RubberBand2(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			if (row == 1 || isheader_bool)
			{
				for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
				{
					if (row == 1 && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(142, 169, 219));
					}
					if (isheader_bool && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(142, 169, 219));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.SetBackground(Color.FromArgb(217, 225, 242), ExcelFillStyle.Solid);
					}
				}
			}
		}

		/// <summary>
		/// Header-only variant with 169,208,142 lines and a 226,239,218 fill; the fill matches
		/// GreenAccent6RubberBand's body fill.
		/// </summary>
		private static void GreenAccent6RubberBand2(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			if (row == 1 || isheader_bool)
			{
				for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
				{
					if (row == 1 && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(169, 208, 142));
					}
					// A flagged header row gets a top edge whether or not row is 1.
					if (isheader_bool && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(169, 208, 142));
					}
					if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.PatternType == ExcelFillStyle.None)
					{
						worksheet.Cells[range.Start.Row, ColumnIndex].Style.Fill.SetBackground(Color.FromArgb(226, 239, 218), ExcelFillStyle.Solid);
					}
				}
			}
		}

		/// <summary>
		/// Draws a thin 128,128,128 grid with no fill: every row gets left and right edges on all
		/// columns, and header rows, meaning row 1 or flagged, also get top and bottom edges. Only
		/// range.Start.Row is written.
		/// </summary>
		private static void PTStyleDarkNoneBolderOnColumnsRows(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			// No header branch here; the loop runs for every row, and the header test sits inside
			// each edge condition.
			for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
			{
				// Top and bottom are limited to header rows, so body rows keep only vertical
				// lines. Adjacent body rows therefore show column lines with no horizontal lines
				// between them, unless the cells already have some.
				if ((row == 1 || isheader_bool) && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(128, 128, 128));
				}
				if ((row == 1 || isheader_bool) && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(128, 128, 128));
				}
				// Left and right are set on every column, so neighbouring cells each draw their
				// own edge on the shared boundary, in the same color and weight.
				if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(128, 128, 128));
				}
				if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Color.SetColor(Color.FromArgb(128, 128, 128));
				}
			}
		}

		/// <summary>
		/// Same grid rules as PTStyleDarkNoneBolderOnColumnsRows with 91,155,213 as the line color;
		/// only the local variable name differs.
		/// </summary>
		private static void PTStyleDarkNoneBolderOnColumnsRows2(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet excelWorksheet = range.Worksheet;
			for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
			{
				// Header test as in the other grid methods: row 1 or the flag adds the horizontal
				// edges.
				if ((row == 1 || isheader_bool) && excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
				{
					excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
					excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(91, 155, 213));
				}
				if ((row == 1 || isheader_bool) && excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
				{
					excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
					excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(91, 155, 213));
				}
				// Vertical edges for every row and column, kept where the cell already has a left
				// or right style.
				if (excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
				{
					excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thin;
					excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(91, 155, 213));
				}
				if (excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style == ExcelBorderStyle.None)
				{
					excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style = ExcelBorderStyle.Thin;
					excelWorksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Color.SetColor(Color.FromArgb(91, 155, 213));
				}
			}
		}

		/// <summary>
		/// Same grid rules with 237,125,49 as the line color.
		/// </summary>
		private static void PTStyleDarkNoneBolderOnColumnsRows3(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
			{
				// Horizontal edges appear only on header rows; body rows get vertical edges only.
				if ((row == 1 || isheader_bool) && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(237, 125, 49));
				}
				if ((row == 1 || isheader_bool) && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(237, 125, 49));
				}
				if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(237, 125, 49));
				}
				if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Color.SetColor(Color.FromArgb(237, 125, 49));
				}
			}
		}

		/// <summary>
		/// Same grid rules with 165,165,165 as the line color.
		/// </summary>
		private static void PTStyleDarkNoneBolderOnColumnsRows4(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
			{
				// The top and bottom pair is added together on header rows, each edge only where
				// that side is still unstyled.
				if ((row == 1 || isheader_bool) && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(165, 165, 165));
				}
				if ((row == 1 || isheader_bool) && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(165, 165, 165));
				}
				if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(165, 165, 165));
				}
				if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Color.SetColor(Color.FromArgb(165, 165, 165));
				}
			}
		}

		/// <summary>
		/// Same grid rules with 255,192,0 as the line color, the same value used for lines in
		/// DarkYellowAccent5RubberBand, but here all lines are thin and no fill is applied.
		/// </summary>
		private static void PTStyleDarkNoneBolderOnColumnsRows5(ExcelRange range, int row, bool isheader_bool)
		{
			ExcelWorksheet worksheet = range.Worksheet;
			for (int ColumnIndex = range.Start.Column; ColumnIndex <= range.End.Column; ColumnIndex++)
			{
				if ((row == 1 || isheader_bool) && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 192, 0));
				}
				if ((row == 1 || isheader_bool) && worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 192, 0));
				}
				// Left and right are set for every row. A body row styled by this method therefore
				// ends up with vertical lines only, for example A5:D5 gets left and right edges on
				// all four cells and no top or bottom.
				if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 192, 0));
				}
				if (worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style == ExcelBorderStyle.None)
				{
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Style = ExcelBorderStyle.Thin;
					worksheet.Cells[range.Start.Row, ColumnIndex].Style.Border.Right.Color.SetColor(Color.FromArgb(255, 192, 0));
				}
			}
		}
}
