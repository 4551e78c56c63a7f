/*
 * Nine static variants of one routine paint the first row of a cell range in a fixed palette,
 * chosen per call by a row value and a border flag. Each variant reads cr.Worksheet and works on
 * the cells of cr.FirstRowIndex, walking columns FirstColumnIndex through LastColumnIndex. A row
 * of 1 gives a header style. Any other row gives a border-only style when border_exist is true, or
 * a column-banded or first-cell fill when it is false. Every write is guarded: a fill is set only
 * when FillStyle is NotDefined, and a border side only when its LineStyle is None, so existing
 * cell formatting survives and a repeat call with the same arguments changes nothing more.
 */
using PrivovanSoft.Excel;
using SkiaSharp;

internal sealed partial class CellStyler
{
	/// <summary>
	/// Blue palette. Header fill is 47,117,181, the light tone is 221,235,247 and the mid tone is
	/// 155,194,230. The row argument is only compared with 1 and never used as an index, so
	/// whatever value is passed, the cells written are those on cr.FirstRowIndex.
	/// </summary>
	private static void ApplyBlueTableTheme(CellRange cr, int row, bool border_exist)
	{
		// Cells are addressed through the worksheet with absolute row and column indexes taken
		// from cr, so every index below is a sheet coordinate, not an offset inside the range.
		ExcelWorksheet ws = cr.Worksheet;

		// Header branch: each column gets the header fill and a thin bottom border in the light
		// tone. That light tone is also the fill the banded branch gives to even columns.
		if (row == 1)
		{
			// Both loop bounds are inclusive. A single-column range (First equal to Last) runs
			// once, and a range whose LastColumnIndex is below FirstColumnIndex runs zero times
			// and changes nothing.
			for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
			{
				// The fill check and the border check are independent, so a cell that already has
				// a fill still receives the bottom border if that side is unset, and vice versa.
				if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
						SKColor(47, 117, 181));
				}

				if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineColor = new
						SKColor(221, 235, 247);
				}
			}
		}
		else
		{
			// With border_exist true, no fills are written. Only the top edge is set, as a double
			// line in the header fill colour.
			if (border_exist)
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{

					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Double;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
							SKColor(47, 117, 181);
					}
				}
			}
			else
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{
					// The first column of the range gets only the mid-tone fill and no border,
					// whatever its parity, because this test runs before the parity test.
					if (col == cr.FirstColumnIndex)
					{
						if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
						{
							ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
								SKColor(155, 194, 230));
						}
					}
					else
					{
						// Parity comes from the sheet column index, not from the position inside
						// the range. Example: for columns 3 to 6, column 3 takes the first-column
						// case, 4 and 6 are even and get fill plus border, and 5 is odd and gets a
						// border only. For columns 2 to 5, column 2 is first, 4 is even, and 3 and
						// 5 are odd.
						if (col % 2 == 0)
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
									SKColor(221, 235, 247));
							}

							// The even-column top border uses the mid-tone RGB, the same value as
							// the first-column fill, so the line differs from the light fill
							// beneath it.
							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(155, 194, 230);
							}
						}
						else
						{
							// Odd columns receive no fill from this code; their top border is
							// drawn in the light tone instead.
							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(221, 235, 247);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Orange palette, laid out exactly like the blue variant. Header fill is 198,89,17, the light
	/// tone is 252,228,214 and the mid tone is 244,176,132. The double top border in the border
	/// branch reuses the header fill.
	/// </summary>
	private static void ApplyOrangeTableTheme(CellRange cr, int row, bool border_exist)
	{
		ExcelWorksheet ws = cr.Worksheet;

		// Header: header fill, plus a thin bottom border in the light tone, applied to each column
		// whose own fill or bottom side is still unset.
		if (row == 1)
		{
			for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
			{
				if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
						SKColor(198, 89, 17));
				}

				if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineColor = new
						SKColor(252, 228, 214);
				}
			}
		}
		else
		{
			if (border_exist)
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{

					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Double;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
							SKColor(198, 89, 17);
					}
				}
			}
			else
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{
					// Banded branch: the first column gets the mid-tone fill, even sheet columns
					// get the light fill with a mid-tone top border, and odd columns get only a
					// light-tone top border.
					if (col == cr.FirstColumnIndex)
					{
						if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
						{
							ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
								SKColor(244, 176, 132));
						}
					}
					else
					{
						if (col % 2 == 0)
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
									SKColor(252, 228, 214));
							}

							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(244, 176, 132);
							}
						}
						else
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(252, 228, 214);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Grey palette in the same layout. Header fill is 123,123,123, the light tone is 237,237,237
	/// and the mid tone is 201,201,201. The same structural rules hold: only cr.FirstRowIndex is
	/// written and unset properties alone are filled in.
	/// </summary>
	private static void ApplyGrayTableTheme(CellRange cr, int row, bool border_exist)
	{
		ExcelWorksheet ws = cr.Worksheet;

		if (row == 1)
		{
			for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
			{
				if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
						SKColor(123, 123, 123));
				}

				if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineColor = new
						SKColor(237, 237, 237);
				}
			}
		}
		else
		{
			// Border branch: a double top border in the header fill RGB on each column whose top
			// side has LineStyle None. Fills are left alone.
			if (border_exist)
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{

					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Double;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
							SKColor(123, 123, 123);
					}
				}
			}
			else
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{
					if (col == cr.FirstColumnIndex)
					{
						if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
						{
							ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
								SKColor(201, 201, 201));
						}
					}
					else
					{
						// Even and odd are judged on the absolute column index, so shifting the
						// range by one column swaps which columns carry the light fill.
						if (col % 2 == 0)
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
									SKColor(237, 237, 237));
							}

							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(201, 201, 201);
							}
						}
						else
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(237, 237, 237);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Gold palette in the shared layout. Header fill is 191,143,0, the light tone is 255,242,204
	/// and the mid tone is 255,217,102. The light tone serves both as the header's bottom border
	/// and as the even-column fill.
	/// </summary>
	private static void ApplyGoldTableTheme(CellRange cr, int row, bool border_exist)
	{
		ExcelWorksheet ws = cr.Worksheet;

		if (row == 1)
		{
			for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
			{
				if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
						SKColor(191, 143, 0));
				}

				if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineColor = new
						SKColor(255, 242, 204);
				}
			}
		}
		else
		{
			// Only top borders change here, as a double line in the header fill colour. A cell
			// whose top side already has any style keeps it, including its colour.
			if (border_exist)
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{

					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Double;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
							SKColor(191, 143, 0);
					}
				}
			}
			else
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{
					// The first-column test precedes the parity test. An even first column
					// therefore gets the mid-tone fill and no top border, unlike the even columns
					// after it.
					if (col == cr.FirstColumnIndex)
					{
						if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
						{
							ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
								SKColor(255, 217, 102));
						}
					}
					else
					{
						if (col % 2 == 0)
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
									SKColor(255, 242, 204));
							}

							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(255, 217, 102);
							}
						}
						else
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(255, 242, 204);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Navy palette in the shared layout. Header fill is 48,84,150, the light tone is 217,225,242
	/// and the mid tone is 142,169,219.
	/// </summary>
	private static void ApplyNavyTableTheme(CellRange cr, int row, bool border_exist)
	{
		ExcelWorksheet ws = cr.Worksheet;

		if (row == 1)
		{
			for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
			{
				if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
						SKColor(48, 84, 150));
				}

				if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineColor = new
						SKColor(217, 225, 242);
				}
			}
		}
		else
		{
			// Border branch: a double top line in the header fill RGB, set per column only where
			// the top side is still None.
			if (border_exist)
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{

					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Double;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
							SKColor(48, 84, 150);
					}
				}
			}
			else
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{
					if (col == cr.FirstColumnIndex)
					{
						if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
						{
							ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
								SKColor(142, 169, 219));
						}
					}
					else
					{
						// Even columns get the light fill and a thin mid-tone top line. Because
						// fill and border are checked separately, a pre-filled even cell can still
						// gain the line.
						if (col % 2 == 0)
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
									SKColor(217, 225, 242));
							}

							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(142, 169, 219);
							}
						}
						else
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(217, 225, 242);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Green palette in the shared layout. Header fill is 84,130,53, the light tone is 226,239,218
	/// and the mid tone is 169,208,142.
	/// </summary>
	private static void ApplyGreenTableTheme(CellRange cr, int row, bool border_exist)
	{
		ExcelWorksheet ws = cr.Worksheet;

		if (row == 1)
		{
			for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
			{
				if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
						SKColor(84, 130, 53));
				}

				if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineColor = new
						SKColor(226, 239, 218);
				}
			}
		}
		else
		{
			// With border_exist set, only the top border is written, as a double line in
			// 84,130,53, the header fill RGB.
			if (border_exist)
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{

					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Double;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
							SKColor(84, 130, 53);
					}
				}
			}
			else
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{
					if (col == cr.FirstColumnIndex)
					{
						if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
						{
							ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
								SKColor(169, 208, 142));
						}
					}
					else
					{
						// Even columns: the light fill if no fill is defined, then a thin mid-tone
						// top border if that side is unset. The two steps do not depend on each
						// other.
						if (col % 2 == 0)
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
									SKColor(226, 239, 218));
							}

							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(169, 208, 142);
							}
						}
						else
						{
							if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
							{
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
								ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
									SKColor(226, 239, 218);
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Graphite palette, which departs from the shared layout in three ways. The header takes a
	/// thick top border in its own fill colour, 128,128,128, instead of a thin bottom one. The
	/// border branch sets two sides per cell. The non-border branch fills a single cell rather than
	/// banding the columns.
	/// </summary>
	private static void ApplyGraphiteTableTheme(CellRange cr, int row, bool border_exist)
	{
		ExcelWorksheet ws = cr.Worksheet;

		if (row == 1)
		{
			for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
			{
				if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
						SKColor(128, 128, 128));
				}

				// The header edge is the top side, drawn thick in the same RGB as the header fill.
				// The bottom side is not touched in this branch.
				if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
						SKColor(128, 128, 128);
				}
			}
		}
		else
		{
			if (border_exist)
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{

					// Each column gets a thick bottom line in 128,128,128 and a thin top line. The
					// sides are tested separately, so an existing top border does not stop the
					// bottom one from being added.
					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineColor = new
							SKColor(128, 128, 128);
					}

					// This top line alone uses RGB 0,0,0 rather than the palette grey.
					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
							SKColor(0, 0, 0);
					}
				}
			}
			else
			{
				// There is no loop here: only the cell at cr.FirstRowIndex, cr.FirstColumnIndex is
				// filled. It is written even when LastColumnIndex is below FirstColumnIndex, a
				// case in which the loops touch nothing.
				if (ws.Cells[cr.FirstRowIndex, cr.FirstColumnIndex].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, cr.FirstColumnIndex].Style.Fill.SetSolid(new
						SKColor(217, 217, 217));
				}
			}
		}
	}

	/// <summary>
	/// Sky palette, with the graphite layout. Header fill is 91,155,213 and the header gets a thick
	/// top border in 47,117,181, the header fill of the blue variant. That border RGB is used again
	/// for both sides in the border branch.
	/// </summary>
	private static void ApplySkyTableTheme(CellRange cr, int row, bool border_exist)
	{
		ExcelWorksheet ws = cr.Worksheet;

		if (row == 1)
		{
			for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
			{
				if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
						SKColor(91, 155, 213));
				}

				// Thick top border on each header cell, in a darker RGB than the fill, set only
				// where the top side has LineStyle None.
				if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
						SKColor(47, 117, 181);
				}
			}
		}
		else
		{
			if (border_exist)
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{

					// Bottom thick and top thin, both in 47,117,181, each applied only where that
					// side is still None.
					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineColor = new
							SKColor(47, 117, 181);
					}

					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
							SKColor(47, 117, 181);
					}
				}
			}
			else
			{
				// Only the range's first cell gets a fill, 221,235,247, the blue variant's light
				// tone. Other columns in this row are left unchanged.
				if (ws.Cells[cr.FirstRowIndex, cr.FirstColumnIndex].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, cr.FirstColumnIndex].Style.Fill.SetSolid(new
						SKColor(221, 235, 247));
				}
			}
		}
	}

	/// <summary>
	/// Peach palette, with the graphite layout. Header fill is 237,125,49, and the header gets a
	/// thick top border in 198,89,17, the orange variant's header fill. That RGB also draws both
	/// borders in the border branch, and the first-cell fill 252,228,214 is the orange light tone.
	/// </summary>
	private static void ApplyPeachTableTheme(CellRange cr, int row, bool border_exist)
	{
		ExcelWorksheet ws = cr.Worksheet;

		if (row == 1)
		{
			for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
			{
				if (ws.Cells[cr.FirstRowIndex, col].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Fill.SetSolid(new
						SKColor(237, 125, 49));
				}

				// The header edge is a thick top line, checked and set per column independently of
				// that column's fill.
				if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
					ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
						SKColor(198, 89, 17);
				}
			}
		}
		else
		{
			if (border_exist)
			{
				for (int col = cr.FirstColumnIndex; col <= cr.LastColumnIndex; col++)
				{

					// Thick bottom then thin top, in one colour. Each side is skipped when it
					// already has a style, so mixed pre-existing borders end up partly themed.
					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Bottom].LineColor = new
							SKColor(198, 89, 17);
					}

					if (ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
					{
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
						ws.Cells[cr.FirstRowIndex, col].Style.Borders[SingleBorder.Top].LineColor = new
							SKColor(198, 89, 17);
					}
				}
			}
			else
			{
				// No column loop: only cell cr.FirstRowIndex, cr.FirstColumnIndex can change, and
				// only when its FillStyle is NotDefined.
				if (ws.Cells[cr.FirstRowIndex, cr.FirstColumnIndex].Style.Fill.FillStyle == FillStyle.NotDefined)
				{
					ws.Cells[cr.FirstRowIndex, cr.FirstColumnIndex].Style.Fill.SetSolid(new
						SKColor(252, 228, 214));
				}
			}
		}
	}
}
