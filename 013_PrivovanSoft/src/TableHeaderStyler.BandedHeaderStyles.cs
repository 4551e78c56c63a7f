/*
 * Styles a single row of a worksheet with banded fills, one static method per colour scheme, all
 * sharing the signature (range, rowIndex, option). Each method gets the sheet from the range, then
 * walks the columns of the range's first row only, from FirstColumnIndex to LastColumnIndex
 * inclusive. The rowIndex argument, not the range, picks the colour: 1 may get a header treatment,
 * even values one band colour and odd values another. Fills and borders are written only where the
 * cell still has none, so formatting already on a cell is kept.
 */
using SkiaSharp;
using PrivovanSoft.Excel;

internal sealed partial class TableHeaderStyler
{
	/// <summary>
	/// The only method here without a rowIndex 1 case, so 1 is treated as odd. It is also the only
	/// one that draws borders: after the fill, every cell in the row gets a thin line on each side
	/// that has none.
	/// </summary>
	private static void ApplyGreenBandedHeader(CellRange range, int rowIndex, bool option)
	{
		// GetSheet is called on the range viewed as ExcelRange. Every cell below is addressed
		// through this sheet using the range's FirstRowIndex and a column index, so only the first
		// row of a multi-row range is touched.
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		// Example: rowIndex 4 gives 4 % 2 == 0 and the (198,224,180) fill, while rowIndex 3 gives
		// 1 and the (226,239,218) fill. A negative odd rowIndex gives -1 in C#, so neither branch
		// fills the row.
		if (rowIndex % 2 == 0)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				// Only cells with no fill are painted, so a fill set elsewhere survives, and a
				// repeat call skips cells whose FillStyle no longer reads None.
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					// The three-byte SKColor constructor yields an opaque colour (alpha 255).
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(198, 224, 180));
				}
			}
		}
		// This test is made independently of the even test, but the two are exclusive, so at most
		// one band colour is written per call.
		if (rowIndex % 2 == 1)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(226, 239, 218));
				}
			}
		}
		// Borders run for every rowIndex, including negative ones that got no fill. Each side is
		// checked on its own, so a cell that already has only a bottom border keeps that border
		// and its colour, and gains thin (169,208,142) lines on the other three sides.
		for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
		{
			if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
			{
				excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
				excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(169, 208, 142);
			}
			if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
			{
				excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
				excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Top].LineColor = new SKColor(169, 208, 142);
			}
			if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
			{
				excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
				excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Left].LineColor = new SKColor(169, 208, 142);
			}
			if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
			{
				excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
				excelWorksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Right].LineColor = new SKColor(169, 208, 142);
			}
		}
	}

	/// <summary>
	/// Header-plus-banding pattern shared by the methods below. For rowIndex 1, an empty cell gets
	/// a (0,0,0) fill and an empty bottom border becomes a thick (255,255,255) line. Then even and
	/// odd rowIndex values get the two band fills, here (64,64,64) and (117,113,113).
	/// </summary>
	private static void ApplyBlackHeaderStyle(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		// This block must stay ahead of the odd-row block: 1 is also odd, and the odd fill below
		// is written only where FillStyle still reads None after the header fill here.
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				// Only the bottom border is touched, and only for rowIndex 1; banded rows get no
				// borders from this method.
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}
		// Example: rowIndex 2 gets (64,64,64) and rowIndex 5 gets (117,113,113). rowIndex 0 also
		// counts as even, while rowIndex 1 enters the odd block, which paints only cells still
		// reading FillStyle.None.
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(64, 64, 64));
				}
			}
		}
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(117, 113, 113));
				}
			}
		}
	}

	/// <summary>
	/// Same steps as ApplyBlackHeaderStyle, including the (0,0,0) header fill and thick
	/// (255,255,255) bottom border for rowIndex 1. Only the band fills differ: (48,84,150) for even
	/// and (68,114,196) for odd rowIndex.
	/// </summary>
	private static void ApplyBlueHeaderStyle3(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				// An existing bottom border of any style, even a thin one, is left as is, so the
				// thick header line appears only where that side was empty.
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(48, 84, 150));
				}
			}
		}
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(68, 114, 196));
				}
			}
		}
	}

	/// <summary>
	/// Same structure as ApplyBlackHeaderStyle, with bands (198,89,17) for even and (237,125,49)
	/// for odd rowIndex.
	/// </summary>
	private static void ApplyOrangeHeaderStyle2(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(198, 89, 17));
				}
			}
		}
		// Example: rowIndex 7 gives 7 % 2 == 1, so (237,125,49) goes on each column whose fill is
		// still empty.
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(237, 125, 49));
				}
			}
		}
	}

	/// <summary>
	/// Same structure as ApplyBlackHeaderStyle, with bands (123,123,123) for even and (165,165,165)
	/// for odd rowIndex.
	/// </summary>
	private static void ApplyGrayHeaderStyle2(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(123, 123, 123));
				}
			}
		}
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(165, 165, 165));
				}
			}
		}
	}

	/// <summary>
	/// Same structure as ApplyBlackHeaderStyle, with bands (191,143,0) for even and (255,192,0) for
	/// odd rowIndex; byte.MaxValue is 255.
	/// </summary>
	private static void ApplyGoldHeaderStyle3(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(191, 143, 0));
				}
			}
		}
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(byte.MaxValue, 192, 0));
				}
			}
		}
	}

	/// <summary>
	/// Same structure as ApplyBlackHeaderStyle, with bands (47,117,181) for even and (91,155,213)
	/// for odd rowIndex.
	/// </summary>
	private static void ApplyDarkBlueHeaderStyle(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(47, 117, 181));
				}
			}
		}
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(91, 155, 213));
				}
			}
		}
	}

	/// <summary>
	/// Same structure as ApplyBlackHeaderStyle, with bands (84,130,53) for even and (112,173,71)
	/// for odd rowIndex.
	/// </summary>
	private static void ApplyDarkGreenHeaderStyle(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(84, 130, 53));
				}
			}
		}
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(112, 173, 71));
				}
			}
		}
	}

	/// <summary>
	/// rowIndex 1 gets the (0,0,0) fill as in the methods above but no bottom border. The bands are
	/// (166,166,166) for even and (217,217,217) for odd rowIndex.
	/// </summary>
	private static void ApplySilverHeaderStyle(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
			}
		}
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(166, 166, 166));
				}
			}
		}
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(217, 217, 217));
				}
			}
		}
	}

	/// <summary>
	/// Like ApplySilverHeaderStyle, with a fill only and no border, but the rowIndex 1 fill is
	/// (237,125,49) rather than (0,0,0). The bands are (180,198,231) for even and (217,225,242) for
	/// odd rowIndex.
	/// </summary>
	private static void ApplyLightBlueHeaderStyle(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		// Runs before the odd block so rowIndex 1 cells take the header fill; the odd fill
		// afterwards touches only cells still without one.
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(237, 125, 49));
				}
			}
		}
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(180, 198, 231));
				}
			}
		}
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(217, 225, 242));
				}
			}
		}
	}

	/// <summary>
	/// Fill-only header pattern as in ApplySilverHeaderStyle, with rowIndex 1 filled (255,192,0).
	/// The bands are (219,219,219) for even and (237,237,237) for odd rowIndex.
	/// </summary>
	private static void ApplyYellowHeaderStyle(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(byte.MaxValue, 192, 0));
				}
			}
		}
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(219, 219, 219));
				}
			}
		}
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(237, 237, 237));
				}
			}
		}
	}

	/// <summary>
	/// Fill-only header pattern as in ApplySilverHeaderStyle, with rowIndex 1 filled (112,173,71).
	/// The bands are (189,215,238) for even and (221,235,247) for odd rowIndex.
	/// </summary>
	private static void ApplyLightGreenHeaderStyle(CellRange range, int rowIndex, bool option)
	{
		ExcelWorksheet excelWorksheet = ((ExcelRange)range).GetSheet();
		if (rowIndex == 1)
		{
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(112, 173, 71));
				}
			}
		}
		if (rowIndex % 2 == 0)
		{
			for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SKColor(189, 215, 238));
				}
			}
		}
		// If FirstColumnIndex exceeds LastColumnIndex, every loop in these methods runs zero times
		// and the row is left unchanged.
		if (rowIndex % 2 == 1)
		{
			for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
			{
				if (excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, k].Style.Fill.SetSolid(new SKColor(221, 235, 247));
				}
			}
		}
	}
}
