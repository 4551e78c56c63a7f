/*
 * Applies header-row styling to the top row of a cell range in one of several colour schemes,
 * using the level and emphasized flags to choose between a dark fill and lighter tints. Every
 * method resolves the worksheet from the range and then walks the columns of the range's first row
 * only, so the other rows of the range are never touched. Borders are added only to sides whose
 * line style is still None, so earlier formatting on those sides is kept. The order of the checks
 * inside each loop decides which colour wins when two rules target the same side. The methods
 * share no state beyond the worksheet they write to, so a later call sees any borders and fills
 * that an earlier call set.
 */
using PrivovanSoft.Excel;
using SkiaSharp;

internal sealed partial class CellStyler
{
	/// <summary>
	/// Styles the first row of range in the blue scheme using two branches: level 1 or emphasized
	/// gives a dark fill, and anything else gives light tints. The cast to ExcelRange throws
	/// InvalidCastException for any other CellRange type. If FirstColumnIndex exceeds
	/// LastColumnIndex, both loops are empty and nothing changes.
	/// </summary>
	private static void FormatBlueHeaderRow(CellRange range, int level, bool emphasized)
	{
		ExcelWorksheet sheet = ((ExcelRange)range).GetSheet();
		// Only the exact value 1 is tested, so any other level counts as not level 1. When
		// emphasized is true with, say, level 2, the dark fill is still applied, but the border
		// rule below switches to a top border on the first column.
		if (level == 1 || emphasized)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				// The fill is written only when FillStyle is 0, so a cell that already carries a
				// fill keeps it.
				if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)32, (byte)55, (byte)100));
				}
				// With level 1, every column gets a thin bottom border: the first column in the
				// lighter colour and the rest in the stronger one. The else-if tests None again,
				// so a first-column cell whose bottom border is already set is left alone instead
				// of falling through to the second colour.
				if (level == 1)
				{
					if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)142, (byte)169, (byte)219);
					}
					else if (sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)68, (byte)114, (byte)196);
					}
				}
				else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)142, (byte)169, (byte)219);
				}
			}
			// The return keeps the light-tint loop below from running over the cells just styled.
			return;
		}
		// This is the path for neither level 1 nor emphasized: the first column gets a lighter
		// fill than the other columns, and only the other columns get a bottom border, drawn in
		// the same colour as the first-column fill. For a range spanning columns 3 to 5, column 3
		// gets only the lighter fill, while columns 4 and 5 get the other fill plus the bottom
		// border.
		for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
		{
			if (j == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor((byte)217, (byte)225, (byte)242));
			}
			else if (sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor((byte)180, (byte)198, (byte)231));
			}
			// This check is independent of the fill check above, so a column that already had a
			// fill still receives the bottom border if it had none.
			if (j != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)217, (byte)225, (byte)242);
			}
		}
	}

	/// <summary>
	/// Uses the same two-branch structure as FormatBlueHeaderRow with a green palette. Level 1 or
	/// emphasized takes the dark-fill loop and returns; otherwise the first column gets the palest
	/// tint and the rest get a mid tint.
	/// </summary>
	private static void FormatGreenHeaderRow(CellRange range, int level, bool emphasized)
	{
		ExcelWorksheet sheet = ((ExcelRange)range).GetSheet();
		if (level == 1 || emphasized)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)55, (byte)86, (byte)35));
				}
				if (level == 1)
				{
					// For level 1, the first column's bottom border takes the lighter green and
					// every other column takes the stronger green. Bottom borders that are already
					// set are skipped in both cases.
					if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)169, (byte)208, (byte)142);
					}
					else if (sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)112, (byte)173, (byte)71);
					}
				}
				else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)169, (byte)208, (byte)142);
				}
			}
			return;
		}
		// Only columns after the first get a bottom border here, coloured like the first column's
		// fill, so a one-column range ends up with a fill and no border.
		for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
		{
			if (j == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor((byte)226, (byte)239, (byte)218));
			}
			else if (sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor((byte)198, (byte)224, (byte)180));
			}
			if (j != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)226, (byte)239, (byte)218);
			}
		}
	}

	/// <summary>
	/// Styles the first row of range as a bordered grid in grey. Unlike the blue and green methods,
	/// there is a single loop, and each check runs on its own for every column, so the flags
	/// combine rather than selecting a branch. A single-column range, where FirstColumnIndex equals
	/// LastColumnIndex, gets both the left and right outer borders on its one cell.
	/// </summary>
	private static void FormatGreyGridHeaderRow(CellRange range, int level, bool emphasized)
	{
		ExcelWorksheet sheet = ((ExcelRange)range).GetSheet();
		for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
		{
			// Emphasized adds a grey bottom border to every column that has none.
			if (emphasized && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// This first-column top border is checked before the level-1 top border. When both
			// emphasized and level 1 are set, the first column keeps the light top colour, because
			// the level-1 check then sees a line style other than None and skips it. Columns after
			// the first get the grey top instead.
			if (emphasized && i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)217, (byte)217, (byte)217);
			}
			// Level 1 draws a grey top border on every column that still has none.
			if (level == 1 && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// The left and right borders close the row's outer edges whatever level and emphasized
			// are: the left on the first column and the right on the last.
			if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			if (i == range.LastColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// Level 1 or emphasized gives the darkest fill, but only to a cell whose FillStyle is
			// 0. A first-column cell with FillStyle 0 that fails the first test gets the darker of
			// the two tints.
			if ((level == 1 || emphasized) && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)64, (byte)64, (byte)64));
			}
			else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)191, (byte)191, (byte)191));
			}
			else
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)217, (byte)217, (byte)217));
			}
		}
	}

	/// <summary>
	/// Follows the same single-loop grid rules as FormatGreyGridHeaderRow. Light-blue tints are
	/// used for the emphasized first-column top border and the fills, while the bottom, level-1
	/// top, left and right borders stay grey.
	/// </summary>
	private static void FormatLightBlueHeaderRow(CellRange range, int level, bool emphasized)
	{
		ExcelWorksheet sheet = ((ExcelRange)range).GetSheet();
		for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
		{
			if (emphasized && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// The emphasized first-column top border uses the same colour as the lighter fill
			// below. Because it is checked before the level-1 rule, it wins on the first column
			// when both flags are set.
			if (emphasized && i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)221, (byte)235, (byte)247);
			}
			if (level == 1 && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// The outer left and right edges are applied regardless of level and emphasized.
			if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			if (i == range.LastColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// Level 1 or emphasized gives the dark fill when FillStyle is 0. A first-column cell
			// that fails that test gets the mid light-blue tint only if its FillStyle is also 0.
			if ((level == 1 || emphasized) && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)64, (byte)64, (byte)64));
			}
			else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)189, (byte)215, (byte)238));
			}
			else
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)221, (byte)235, (byte)247));
			}
		}
	}

	/// <summary>
	/// Orange variant of the grid rules in FormatGreyGridHeaderRow. The bottom, level-1 top, left
	/// and right borders are grey, and orange tints are used for the emphasized first-column top
	/// border and the fills.
	/// </summary>
	private static void FormatOrangeHeaderRow(CellRange range, int level, bool emphasized)
	{
		ExcelWorksheet sheet = ((ExcelRange)range).GetSheet();
		for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
		{
			if (emphasized && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// This check comes before the level-1 check, so with both flags set the first column's
			// top border is pale orange rather than grey.
			if (emphasized && i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)252, (byte)228, (byte)214);
			}
			if (level == 1 && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			if (i == range.LastColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// The dark fill is shared with the other grid variants; only the tints that follow are
			// orange.
			if ((level == 1 || emphasized) && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)64, (byte)64, (byte)64));
			}
			else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)248, (byte)203, (byte)173));
			}
			else
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)252, (byte)228, (byte)214));
			}
		}
	}

	/// <summary>
	/// Light-grey variant of the grid rules, identical in structure to FormatGreyGridHeaderRow but
	/// with paler tints for the emphasized first-column top border and the fills.
	/// </summary>
	private static void FormatLightGreyHeaderRow(CellRange range, int level, bool emphasized)
	{
		ExcelWorksheet sheet = ((ExcelRange)range).GetSheet();
		for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
		{
			if (emphasized && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// With emphasized and level 1 both set, this rule claims the first column's top border
			// before the grey level-1 rule can.
			if (emphasized && i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)237, (byte)237, (byte)237);
			}
			if (level == 1 && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// The right border goes only on the last column. For a range of columns 2 to 4, only
			// column 4 gets it, and only column 2 gets the left border above.
			if (i == range.LastColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// Level 1 or emphasized gives the same dark fill as the other variants, for cells
			// whose FillStyle is 0.
			if ((level == 1 || emphasized) && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)64, (byte)64, (byte)64));
			}
			else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)219, (byte)219, (byte)219));
			}
			else
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)237, (byte)237, (byte)237));
			}
		}
	}

	/// <summary>
	/// Yellow variant of the grid rules, matching FormatGreyGridHeaderRow step for step with yellow
	/// tints for the emphasized first-column top border and the fills.
	/// </summary>
	private static void FormatYellowHeaderRow(CellRange range, int level, bool emphasized)
	{
		ExcelWorksheet sheet = ((ExcelRange)range).GetSheet();
		for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
		{
			if (emphasized && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// This check comes ahead of the level-1 top border, so the pale yellow wins on the
			// first column when both flags are set.
			if (emphasized && i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)255, (byte)242, (byte)204);
			}
			if (level == 1 && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			if (i == range.LastColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
			}
			// The dark fill applies when level is 1 or emphasized and FillStyle is 0. Otherwise, a
			// first-column cell with FillStyle 0 gets the deeper yellow tint.
			if ((level == 1 || emphasized) && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)64, (byte)64, (byte)64));
			}
			else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == 0)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)255, (byte)230, (byte)153));
			}
			else
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor((byte)255, (byte)242, (byte)204));
			}
		}
	}
}
