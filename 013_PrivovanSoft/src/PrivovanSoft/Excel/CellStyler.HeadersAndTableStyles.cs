/*
 * Styles the first row of a cell range as a header band, one column at a time, using a fixed set
 * of RGB colour schemes for fills and borders. Every method has the same (range, level, highlight)
 * shape. Each takes the worksheet from range.Z(), walks FirstColumnIndex to LastColumnIndex
 * inclusive, and reads and writes only cells in FirstRowIndex, so lower rows are left untouched.
 * Most writes happen only while the border side or fill is still None, so formatting set earlier
 * wins over later steps, whether it came from a previous call or an earlier step in the same loop
 * pass. A level of 1 or a true highlight flag adds top or bottom edges or changes the fills; any
 * other level gives the plain scheme.
 */
using SkiaSharp;

namespace PrivovanSoft.Excel
{
	internal sealed partial class CellStyler
	{
		/// <summary>
		/// Draws a light blue band with a grey outline: a grey left edge on the first column, a
		/// grey right edge on the last, and, with highlight, a grey bottom edge on each column. For
		/// columns 2..4 at level 2, with no highlight and no prior formatting, column 2 gets the
		/// left edge and fill (180,198,231), column 3 gets fill (217,225,242), and column 4 gets
		/// the right edge and (217,225,242). A single-column range takes both the left and the
		/// right edge, because i is then both first and last.
		/// </summary>
		private static void ApplyLightBlueHeader(CellRange range, int level, bool highlight)
		{
			// All reads and writes below go through this worksheet's Cells indexer at row
			// FirstRowIndex.
			ExcelWorksheet excelWorksheet = range.Z();
			// Bounds are inclusive; if LastColumnIndex is below FirstColumnIndex, the loop body
			// never runs and nothing is styled.
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				// A side is set only while its LineStyle is still None, so a border already on the
				// cell is kept.
				if (highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(128, 128, 128);
				}
				// This step runs before the level 1 rule below. With highlight, the first column's
				// top edge therefore takes this pale colour, and the grey level 1 top edge is
				// skipped for that cell because the side is no longer None.
				if (highlight && i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(217, 225, 242);
				}
				if (level == 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(128, 128, 128);
				}
				// The left and right edges close the outline at the two ends only; inner columns
				// get no side borders from this method.
				if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SKColor(128, 128, 128);
				}
				if (i == range.LastColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor(128, 128, 128);
				}
				// `|` binds tighter than `&&`, so this reads (level == 1 | highlight) && fill is
				// None. With level 1 or highlight, every unfilled cell turns dark grey (64,64,64),
				// so the columns 2..4 example becomes three dark cells under grey top edges.
				if (level == 1 | highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(64, 64, 64));
				}
				else if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(180, 198, 231));
				}
				else
				{
					// This branch has no None check. It is reached by every column the two
					// branches above skip, including cells that already carry a fill, and it
					// writes the pale body colour.
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(217, 225, 242));
				}
			}
		}

		/// <summary>
		/// Follows the same steps, in the same order, as ApplyLightBlueHeader, with a green scheme.
		/// It uses a pale top edge (226,239,218) on the highlighted first column, fill
		/// (198,224,180) on the first column and (226,239,218) on the others, plus the same grey
		/// (128,128,128) outline and dark (64,64,64) fill for level 1 or highlight.
		/// </summary>
		private static void ApplyLightGreenHeader(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(128, 128, 128);
				}
				// This step precedes the level 1 check for the same reason as in the light blue
				// variant: the highlighted first cell keeps the pale top edge.
				if (highlight && i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(226, 239, 218);
				}
				if (level == 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(128, 128, 128);
				}
				if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Left].LineColor = new SKColor(128, 128, 128);
				}
				if (i == range.LastColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor(128, 128, 128);
				}
				if (level == 1 | highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(64, 64, 64));
				}
				else if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(198, 224, 180));
				}
				else
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(226, 239, 218));
				}
			}
		}

		/// <summary>
		/// Darker variant with no side outline. Highlight adds only a white top edge on the first
		/// column. The fill is black for level 1 or highlight, mid grey (128,128,128) on the first
		/// column, and lighter grey (140,140,140) elsewhere.
		/// </summary>
		private static void ApplyDarkGreyHeader(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (highlight && i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				if (level == 1 | highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				else if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(128, 128, 128));
				}
				else
				{
					// Like the other header variants, this last branch writes without a fill
					// check, so any column that skipped the first two branches ends up
					// (140,140,140).
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(140, 140, 140));
				}
			}
		}

		/// <summary>
		/// Fill-only scheme with no borders: black for level 1 or highlight, (47,117,181) on the
		/// first column, and (91,155,213) on the rest. The Orange, Grey, Gold, DarkBlue and Green
		/// methods below repeat this exact three-branch shape and differ only in their two colours,
		/// so a change to the branching has to be made in each of them.
		/// </summary>
		private static void ApplyBlueHeader(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				// For a level 2 call over columns 5..7 with no prior fills, column 5 gets
				// (47,117,181) and columns 6 and 7 get (91,155,213); the highlight flag alone
				// turns all three black.
				if (level == 1 | highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				else if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(47, 117, 181));
				}
				else
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(91, 155, 213));
				}
			}
		}

		/// <summary>
		/// Orange pair: (198,89,17) for the first column and (237,125,49) for the rest, with black
		/// for level 1 or highlight.
		/// </summary>
		private static void ApplyOrangeHeader(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (level == 1 | highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				else if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(198, 89, 17));
				}
				else
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(237, 125, 49));
				}
			}
		}

		/// <summary>
		/// Grey pair: (123,123,123) for the first column and (165,165,165) for the rest, with black
		/// for level 1 or highlight.
		/// </summary>
		private static void ApplyGreyHeader(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (level == 1 | highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				else if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(123, 123, 123));
				}
				else
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(165, 165, 165));
				}
			}
		}

		/// <summary>
		/// Gold pair: (191,143,0) for the first column and (255,192,0) for the rest, since
		/// byte.MaxValue is 255; black for level 1 or highlight.
		/// </summary>
		private static void ApplyGoldHeader(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (level == 1 | highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				else if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(191, 143, 0));
				}
				else
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(byte.MaxValue, 192, 0));
				}
			}
		}

		/// <summary>
		/// Dark blue pair: (48,84,150) for the first column and (68,114,196) for the rest, with
		/// black for level 1 or highlight.
		/// </summary>
		private static void ApplyDarkBlueHeader(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (level == 1 | highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				else if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(48, 84, 150));
				}
				else
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(68, 114, 196));
				}
			}
		}

		/// <summary>
		/// Green pair: (84,130,53) for the first column and (112,173,71) for the rest, with black
		/// for level 1 or highlight.
		/// </summary>
		private static void ApplyGreenHeader(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				if (level == 1 | highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(0, 0, 0));
				}
				else if (i == range.FirstColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(84, 130, 53));
				}
				else
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(112, 173, 71));
				}
			}
		}

		/// <summary>
		/// Fills unfilled cells mid grey and separates them with white lines. It adds a thick white
		/// bottom edge at level 1, a thick white top edge with highlight, and a thin white right
		/// edge on each column except the last, so the outer right side of the band stays as it
		/// was.
		/// </summary>
		private static void ApplyWhiteBorderStyle(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				// Unlike the header variants, this fill is guarded by None alone and does not
				// depend on level or highlight.
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(128, 128, 128));
				}
				// The thick white bottom edge appears only at level 1; other levels leave the
				// bottom side unchanged.
				if (level == 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				if (highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				// Skipping the last column keeps the white separators strictly between columns;
				// for columns 1..3, only columns 1 and 2 get a right edge.
				if (i != range.LastColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}

		/// <summary>
		/// Table-style header: dark blue (47,117,181) on every column, except that below level 1
		/// the last column gets the lighter (91,155,213). White thick and thin lines are added as
		/// in ApplyWhiteBorderStyle. This reuses the Blue header pair with the roles swapped: here
		/// the darker colour is the body and the lighter one marks the last column. Highlight only
		/// adds the top edge and never changes the fill.
		/// </summary>
		private static void ApplyBlueTableStyle(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				// This must run before the general fill below: once the last column is filled
				// here, the next check sees a fill and leaves it alone. For columns 1..3 at level
				// 2 with no fills, columns 1 and 2 become (47,117,181) and column 3 becomes
				// (91,155,213); at level 1 this step is skipped and column 3 is dark too.
				if (i == range.LastColumnIndex && level != 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(91, 155, 213));
				}
				// Fills every cell that is still unfilled, which covers all columns at level 1 and
				// all but the last column otherwise.
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(47, 117, 181));
				}
				if (level == 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				if (highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				// Right edges are thin, while the level 1 bottom edge and the highlight top edge
				// are thick; all of them are white.
				if (i != range.LastColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}

		/// <summary>
		/// Same steps as ApplyBlueTableStyle with the orange pair: (198,89,17) for the body and
		/// (237,125,49) for the last column below level 1.
		/// </summary>
		private static void ApplyOrangeTableStyle(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				// As in the blue table style, this must precede the general fill so the last
				// column keeps the lighter orange.
				if (i == range.LastColumnIndex && level != 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(237, 125, 49));
				}
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(198, 89, 17));
				}
				if (level == 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				if (highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				if (i != range.LastColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}

		/// <summary>
		/// Same steps as ApplyBlueTableStyle with the grey pair: (123,123,123) for the body and
		/// (165,165,165) for the last column below level 1.
		/// </summary>
		private static void ApplyGreyTableStyle(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				// If this step ran after the general fill, the last column would already be filled
				// and would stay (123,123,123).
				if (i == range.LastColumnIndex && level != 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(165, 165, 165));
				}
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(123, 123, 123));
				}
				if (level == 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				if (highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				if (i != range.LastColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}

		/// <summary>
		/// Same steps as ApplyBlueTableStyle with the gold pair: (191,143,0) for the body and
		/// (255,192,0) for the last column below level 1.
		/// </summary>
		private static void ApplyGoldTableStyle(CellRange range, int level, bool highlight)
		{
			ExcelWorksheet excelWorksheet = range.Z();
			for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
			{
				// This runs first so the last column keeps the brighter gold; at level 1 the
				// condition fails and the column takes the body colour below.
				if (i == range.LastColumnIndex && level != 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(byte.MaxValue, 192, 0));
				}
				if (excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(191, 143, 0));
				}
				if (level == 1 && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				if (highlight && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
				if (i != range.LastColumnIndex && excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
				{
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
					excelWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Right].LineColor = new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue);
				}
			}
		}
	}
}
