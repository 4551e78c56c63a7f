/*
 * Shades the first row of a cell range by filling cells and drawing thin borders, with one method
 * per colour scheme in this part of the class. Each method casts the range to ExcelRange to reach
 * its sheet and walks the columns of the range's first row from left to right. It writes only
 * properties that are still empty: a fill only where FillStyle is NoFill and a border only where
 * its LineStyle is None, so earlier formatting is kept and a repeated call changes nothing. The
 * first five methods share one layout with white separators, and the last five switch on level and
 * emphasize between a dark look and a light look.
 */
using PrivovanSoft.Excel;

internal sealed partial class CellStyler
{
	/// <summary>
	/// Light two-tone scheme: every cell of the row except the last gets the darker shade, and the
	/// last column gets the lighter one. For columns 2..4, cells 2 and 3 get (248,203,173) and cell
	/// 4 gets (252,228,214). A one-column range gets only the lighter shade, because its single
	/// cell is also the last. Rows below FirstRowIndex are never touched.
	/// </summary>
	private static void ApplyOrangeStyle(CellRange range, int level, bool emphasize)
	{
		// The cast throws InvalidCastException for any CellRange that is not an ExcelRange, so
		// only ExcelRange instances may be passed to these methods.
		var sheet = ((ExcelRange)range).GetSheet();
		// Both bounds are inclusive; if LastColumnIndex is below FirstColumnIndex the loop runs
		// zero times and nothing is styled.
		for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
		{
			// The last-column test comes first so that cell takes the lighter shade. A cell that
			// already has a fill fails both tests and keeps its fill.
			if (i == range.LastColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(252, 228, 214));
			}
			else if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(248, 203, 173));
			}
			// Skipping the first column puts the thin white line only between neighbouring cells,
			// never on the left edge of the range.
			if (i != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(255, 255, 255);
			}
			// At level 1 every cell, the first one included, also gets a white bottom line; any
			// other level leaves the bottom edges untouched.
			if (level == 1 && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 255, 255);
			}
		}
	}

	/// <summary>
	/// Same layout as ApplyOrangeStyle in grey: (219,219,219) for every column but the last,
	/// (237,237,237) for the last, white left separators after the first column, and white bottom
	/// lines at level 1.
	/// </summary>
	private static void ApplyGreyStyle(CellRange range, int level, bool emphasize)
	{
		var sheet = ((ExcelRange)range).GetSheet();
		for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
		{
			// As in the orange scheme, a prefilled last cell keeps its fill because the else
			// branch also requires NoFill.
			if (i == range.LastColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(237, 237, 237));
			}
			else if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(219, 219, 219));
			}
			if (i != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(255, 255, 255);
			}
			if (level == 1 && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 255, 255);
			}
		}
	}

	/// <summary>
	/// Same layout as ApplyOrangeStyle in yellow: (255,230,153) for all but the last column and
	/// (255,242,204) for the last, with the same white separators and level-1 bottom lines.
	/// </summary>
	private static void ApplyYellowStyle(CellRange range, int level, bool emphasize)
	{
		var sheet = ((ExcelRange)range).GetSheet();
		for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
		{
			if (i == range.LastColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(255, 242, 204));
			}
			else if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(255, 230, 153));
			}
			if (i != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(255, 255, 255);
			}
			if (level == 1 && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 255, 255);
			}
		}
	}

	/// <summary>
	/// Same layout as ApplyOrangeStyle in blue: (180,198,231) for all but the last column and
	/// (217,225,242) for the last.
	/// </summary>
	private static void ApplyBlueStyle(CellRange range, int level, bool emphasize)
	{
		var sheet = ((ExcelRange)range).GetSheet();
		for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
		{
			if (i == range.LastColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(217, 225, 242));
			}
			else if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(180, 198, 231));
			}
			if (i != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(255, 255, 255);
			}
			if (level == 1 && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 255, 255);
			}
		}
	}

	/// <summary>
	/// Same layout as ApplyOrangeStyle in green: (198,224,180) for all but the last column and
	/// (226,239,218) for the last.
	/// </summary>
	private static void ApplyGreenStyle(CellRange range, int level, bool emphasize)
	{
		var sheet = ((ExcelRange)range).GetSheet();
		for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
		{
			if (i == range.LastColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(226, 239, 218));
			}
			else if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(198, 224, 180));
			}
			if (i != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(255, 255, 255);
			}
			if (level == 1 && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 255, 255);
			}
		}
	}

	/// <summary>
	/// Two-mode scheme. When level is 1 or emphasize is set, every unfilled cell gets the dark fill
	/// (128,128,128) and the borders depend on level. Otherwise the row is filled light with a
	/// lighter first column. For level 2 with emphasize false, columns 2..4 get (217,217,217),
	/// (191,191,191) and (191,191,191).
	/// </summary>
	private static void ApplyMidGreyStyle(CellRange range, int level, bool emphasize)
	{
		var sheet = ((ExcelRange)range).GetSheet();
		// The non-short-circuit | gives the same result as || here, because both operands are
		// plain bools with no side effects.
		if (level == 1 | emphasize)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				// In this mode all columns get the same fill; only the borders differ by position.
				if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(128, 128, 128));
				}
				// Level 1 draws a bottom line under every cell. The first column's line is the
				// fill colour, and the others are white.
				if (level == 1)
				{
					if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(128, 128, 128);
						// The first column is finished at this point, so the loop moves on; the
						// check below handles only the later columns.
						continue;
					}
					if (sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 255, 255);
					}
				}
				else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					// Reached only when emphasize is set and level is not 1. The first cell gets a
					// top line in the fill colour, and the other cells get fill only.
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(128, 128, 128);
				}
			}
			// The early return keeps the light-mode loop below for calls where level is not 1 and
			// emphasize is false.
			return;
		}
		// Light mode reverses the five light schemes above: here the first column, not the last,
		// takes the lighter shade.
		for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
		{
			if (j == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(217, 217, 217));
			}
			else if (sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(191, 191, 191));
			}
			// Bottom lines go under every cell except the first, in the same colour as the first
			// cell's fill.
			if (j != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(217, 217, 217);
			}
		}
	}

	/// <summary>
	/// Same two-mode layout as ApplyMidGreyStyle with the dark fill (31,78,120). The first column's
	/// bottom or top line uses (155,194,230), and the other columns' level-1 bottom lines use
	/// (91,155,213).
	/// </summary>
	private static void ApplyNavyStyle(CellRange range, int level, bool emphasize)
	{
		var sheet = ((ExcelRange)range).GetSheet();
		if (level == 1 | emphasize)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(31, 78, 120));
				}
				if (level == 1)
				{
					// At level 1 the first cell's bottom line is the lighter blue, while later
					// cells get (91,155,213) below.
					if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(155, 194, 230);
						continue;
					}
					if (sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(91, 155, 213);
					}
				}
				else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					// For emphasize without level 1, only a top line on the first cell is added,
					// in the same lighter blue as its level-1 bottom line.
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(155, 194, 230);
				}
			}
			return;
		}
		// Light mode: the first column gets (221,235,247), the rest get (189,215,238), and bottom
		// lines in the first column's shade go under the later cells.
		for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
		{
			if (j == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(221, 235, 247));
			}
			else if (sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(189, 215, 238));
			}
			if (j != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(221, 235, 247);
			}
		}
	}

	/// <summary>
	/// Same two-mode layout with the dark fill (131,60,12). The first column's line is
	/// (244,176,132), and the other level-1 bottom lines are (237,125,49).
	/// </summary>
	private static void ApplyRustStyle(CellRange range, int level, bool emphasize)
	{
		var sheet = ((ExcelRange)range).GetSheet();
		if (level == 1 | emphasize)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(131, 60, 12));
				}
				if (level == 1)
				{
					if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(244, 176, 132);
						continue;
					}
					if (sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(237, 125, 49);
					}
				}
				else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(244, 176, 132);
				}
			}
			return;
		}
		for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
		{
			// Light mode reuses the two fills of ApplyOrangeStyle, but puts the lighter one on the
			// first column instead of the last.
			if (j == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(252, 228, 214));
			}
			else if (sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(248, 203, 173));
			}
			// The bottom-line colour matches the first column's fill, so under the first cell's
			// shade no line would be visible even if one were drawn.
			if (j != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(252, 228, 214);
			}
		}
	}

	/// <summary>
	/// Same two-mode layout with the dark fill (82,82,82). The first column's line is
	/// (201,201,201), and the other level-1 bottom lines are (165,165,165).
	/// </summary>
	private static void ApplyDarkGreyStyle(CellRange range, int level, bool emphasize)
	{
		var sheet = ((ExcelRange)range).GetSheet();
		if (level == 1 | emphasize)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(82, 82, 82));
				}
				if (level == 1)
				{
					if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(201, 201, 201);
						continue;
					}
					if (sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(165, 165, 165);
					}
				}
				else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(201, 201, 201);
				}
			}
			return;
		}
		for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
		{
			// Light mode reuses the grey pair from ApplyGreyStyle with the lighter (237,237,237)
			// on the first column; for columns 1..3 the cells get 237, 219 and 219.
			if (j == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(237, 237, 237));
			}
			else if (sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(219, 219, 219));
			}
			// Bottom lines in (237,237,237) go under the second and later cells only, and only
			// where no bottom border exists yet.
			if (j != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(237, 237, 237);
			}
		}
	}

	/// <summary>
	/// Same two-mode layout with the dark fill (128,96,0). The first column's line is
	/// (255,217,102), and the other level-1 bottom lines are (255,192,0).
	/// </summary>
	private static void ApplyGoldStyle(CellRange range, int level, bool emphasize)
	{
		var sheet = ((ExcelRange)range).GetSheet();
		if (level == 1 | emphasize)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (sheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.NoFill)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(128, 96, 0));
				}
				if (level == 1)
				{
					// A first cell that already has a bottom border skips this branch and also
					// fails the None test below, so its existing line is kept.
					if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 217, 102);
						continue;
					}
					if (sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
						sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 192, 0);
					}
				}
				else if (i == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					sheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(255, 217, 102);
				}
			}
			return;
		}
		for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
		{
			// Light mode reuses the yellow pair from ApplyYellowStyle with the lighter
			// (255,242,204) on the first column.
			if (j == range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(255, 242, 204));
			}
			else if (sheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.NoFill)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(255, 230, 153));
			}
			// Bottom lines for the later cells use the first column's fill colour, matching the
			// other light-mode schemes.
			if (j != range.FirstColumnIndex && sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				sheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 242, 204);
			}
		}
	}
}
