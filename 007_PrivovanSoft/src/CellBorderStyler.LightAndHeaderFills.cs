/*
 * Styles one row of a cell range at a time with SkiaSharp fill colors and thin borders, using two
 * banded families of presets. Each method gets the worksheet from the range and walks the range's
 * first row from its first to its last column inclusive. It writes a fill, left, bottom or top
 * value only while that value still equals default, so earlier settings survive and whichever
 * preset reaches a cell first wins. The light presets shade every column but the last darker and
 * split columns with white left borders. The header presets give row 1 or a header row one dark
 * fill with an accent edge, and give other rows a light first column.
 */
using SkiaSharp;

internal sealed partial class CellBorderStyler
{
	/// <summary>
	/// Banded grey for one row. For example, with columns 3..5 and rowNumber 1, columns 3 and 4 get
	/// fill (191,191,191) and column 5 gets (217,217,217). Columns 4 and 5 get white left borders,
	/// and all three get white bottom borders. isHeaderRow does not change the result.
	/// </summary>
	private static void ApplyNeutralGreyFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		// The cast to Renderer reaches the worksheet. It throws InvalidCastException when the
		// range object is not a Renderer.
		Worksheet sheet = ((Renderer)range).Context();
		for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
		{
			// Only range.FirstRow() is read, so a multi-row range has only its top row styled. The
			// cell is fetched again through the sheet's selection for each column.
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
			// The last column takes the lighter shade and every earlier column the darker one.
			// Both branches leave a cell alone when its fill is no longer default. A one-column
			// range therefore gets only the lighter shade.
			if (i == range.LastColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(217, 217, 217));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(191, 191, 191));
			}
			// White thin left borders act as dividers between neighbouring cells. The first column
			// is skipped so the range's outer left edge is not touched.
			if (i != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Left].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
			}
			// rowNumber is compared only with 1, and is not related to range.FirstRow() here. Only
			// that row also gets a white bottom border under every column.
			if (rowNumber == 1 && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
			}
		}
	}

	/// <summary>
	/// Same steps as the grey preset, in blue. For example, columns 1..2 get (189,215,238) in
	/// column 1, (221,235,247) in column 2, and a white left border on column 2.
	/// </summary>
	private static void ApplyBlueLightFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
		{
			// Each iteration reads one cell of the top row. Styles set on it by any earlier call
			// block the writes below.
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
			// The lighter blue goes to the final column only. A single-column range, where first
			// equals last, gets the lighter shade and no left divider.
			if (i == range.LastColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(221, 235, 247));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(189, 215, 238));
			}
			// Left divider is white and thin, set only while that side's line style is still
			// default.
			if (i != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Left].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
			}
			// Bottom separator is added only when rowNumber is 1, again only if no bottom style
			// exists yet.
			if (rowNumber == 1 && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
			}
		}
	}

	/// <summary>
	/// Peach variant: darker (248,203,173) up to the second-to-last column, lighter (252,228,214)
	/// on the last, with white dividers as in the other light presets.
	/// </summary>
	private static void ApplyPeachLightFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
		{
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
			// The last-column test comes first, so the darker else branch only runs for earlier
			// columns.
			if (i == range.LastColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(252, 228, 214));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(248, 203, 173));
			}
			// The first column keeps its own left border. Every later column gets a white divider
			// if none is set.
			if (i != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Left].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
			}
			if (rowNumber == 1 && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
			}
		}
	}

	/// <summary>
	/// Grey variant with shades (219,219,219) and (237,237,237). Its borders are identical to the
	/// other light presets.
	/// </summary>
	private static void ApplyGreyLightFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
		{
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
			// An existing fill on any cell, including the last, keeps that cell out of both fill
			// branches.
			if (i == range.LastColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(237, 237, 237));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(219, 219, 219));
			}
			if (i != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Left].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
			}
			// For rows other than 1, cells end up with fill and left dividers but no bottom edge
			// from this method.
			if (rowNumber == 1 && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
			}
		}
	}

	/// <summary>
	/// Gold variant: (255,230,153) on all but the last column, (255,242,204) on the last.
	/// </summary>
	private static void ApplyGoldLightFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
		{
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
			if (i == range.LastColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(255, 242, 204));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(255, 230, 153));
			}
			// A divider already set by another preset is kept, because only a default line style
			// is replaced.
			if (i != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Left].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
			}
			if (rowNumber == 1 && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
			}
		}
	}

	/// <summary>
	/// Blue-grey variant: (180,198,231) on all but the last column, (217,225,242) on the last.
	/// </summary>
	private static void ApplyBlueGreyLightFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
		{
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
			// The lighter shade marks the final column of the row.
			if (i == range.LastColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(217, 225, 242));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(180, 198, 231));
			}
			if (i != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Left].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
			}
			if (rowNumber == 1 && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
			}
		}
	}

	/// <summary>
	/// Green variant: (198,224,180) on all but the last column, (226,239,218) on the last.
	/// </summary>
	private static void ApplyGreenLightFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
		{
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
			if (i == range.LastColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(226, 239, 218));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(198, 224, 180));
			}
			if (i != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Left].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
			}
			// A white bottom border is written only while rowNumber is 1.
			if (rowNumber == 1 && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
			}
		}
	}

	/// <summary>
	/// Two layouts chosen per row. When rowNumber is 1 or isHeaderRow is set, every cell gets dark
	/// grey (128,128,128). Row 1 adds bottom borders, and a later header row adds a top border on
	/// its first column only. Any other row gets a light first column and darker remaining columns,
	/// each with a bottom border.
	/// </summary>
	private static void ApplyDarkGreyHeaderFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		// Either condition selects the header layout. A header row below row 1 still gets the dark
		// fill but no bottom borders.
		if (rowNumber == 1 || isHeaderRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
				// The whole header row shares one fill, with no first or last column distinction.
				if (cell.Font().Fill().Color() == default)
				{
					cell.Font().Fill().SetColor(new SKColor(128, 128, 128));
				}
				// Row 1 takes priority over isHeaderRow for the edge: bottom borders here, never
				// the top border.
				if (rowNumber == 1)
				{
					// The first column's bottom border matches the fill colour, and every other
					// column gets a white one. A first column whose bottom border is already set
					// falls to the else test, which also fails, so it is left alone.
					if (i == range.FirstColumn() && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
					{
						cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
						cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(128, 128, 128));
					}
					else if (cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
					{
						cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
						cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
					}
				}
				else if (i == range.FirstColumn() && cell.Font().Borders()[BorderSide2.Top].LineStyle() == default)
				{
					// A header row that is not row 1 gets only a top border on its first column,
					// in the fill colour. The other columns get no border here.
					cell.Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					cell.Font().Borders()[BorderSide2.Top].SetColor(new SKColor(128, 128, 128));
				}
			}
			// Returning here keeps the plain-row loop below from also styling a header row.
			return;
		}
		// Plain rows reverse the light presets' banding: the first column is lighter and the rest
		// darker.
		for (int j = range.FirstColumn(); j <= range.LastColumn(); j++)
		{
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), j);
			// For example, columns 2..4 give column 2 (217,217,217) and columns 3 and 4
			// (191,191,191), unless a fill is already set.
			if (j == range.FirstColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(217, 217, 217));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(191, 191, 191));
			}
			// Columns after the first get a bottom border in the lighter shade. The first column
			// gets none.
			if (j != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(217, 217, 217));
			}
		}
	}

	/// <summary>
	/// Blue header preset. For example, with rowNumber 1 and columns 2..4, all get (31,78,120).
	/// Column 2 gets a bottom border of (155,194,230) and columns 3 and 4 get (91,155,213).
	/// </summary>
	private static void ApplyDarkBlueHeaderFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		if (rowNumber == 1 || isHeaderRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
				if (cell.Font().Fill().Color() == default)
				{
					cell.Font().Fill().SetColor(new SKColor(31, 78, 120));
				}
				if (rowNumber == 1)
				{
					// The first column's accent is the paler blue, and the rest use the mid blue.
					if (i == range.FirstColumn() && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
					{
						cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
						cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(155, 194, 230));
					}
					else if (cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
					{
						cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
						cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(91, 155, 213));
					}
				}
				else if (i == range.FirstColumn() && cell.Font().Borders()[BorderSide2.Top].LineStyle() == default)
				{
					cell.Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					cell.Font().Borders()[BorderSide2.Top].SetColor(new SKColor(155, 194, 230));
				}
			}
			return;
		}
		for (int j = range.FirstColumn(); j <= range.LastColumn(); j++)
		{
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), j);
			// Plain rows: first column (221,235,247), later columns (189,215,238).
			if (j == range.FirstColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(221, 235, 247));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(189, 215, 238));
			}
			// The bottom border colour matches the first column's pale fill.
			if (j != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(221, 235, 247));
			}
		}
	}

	/// <summary>
	/// Orange header preset: fill (131,60,12), with a first-column accent of (244,176,132) and
	/// (237,125,49) on the other columns.
	/// </summary>
	private static void ApplyDarkOrangeHeaderFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		if (rowNumber == 1 || isHeaderRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
				if (cell.Font().Fill().Color() == default)
				{
					cell.Font().Fill().SetColor(new SKColor(131, 60, 12));
				}
				if (rowNumber == 1)
				{
					// The border branches run per column, so only the first column can get the
					// paler accent.
					if (i == range.FirstColumn() && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
					{
						cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
						cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(244, 176, 132));
					}
					else if (cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
					{
						cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
						cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(237, 125, 49));
					}
				}
				else if (i == range.FirstColumn() && cell.Font().Borders()[BorderSide2.Top].LineStyle() == default)
				{
					cell.Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					cell.Font().Borders()[BorderSide2.Top].SetColor(new SKColor(244, 176, 132));
				}
			}
			return;
		}
		for (int j = range.FirstColumn(); j <= range.LastColumn(); j++)
		{
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), j);
			// Plain rows: first column (252,228,214), later columns (248,203,173), with bottom
			// borders in the paler shade.
			if (j == range.FirstColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(252, 228, 214));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(248, 203, 173));
			}
			if (j != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(252, 228, 214));
			}
		}
	}

	/// <summary>
	/// Neutral header preset: fill (82,82,82), with a first-column accent of (201,201,201) and
	/// (165,165,165) on the other columns.
	/// </summary>
	private static void ApplyDarkNeutralHeaderFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		if (rowNumber == 1 || isHeaderRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
				if (cell.Font().Fill().Color() == default)
				{
					cell.Font().Fill().SetColor(new SKColor(82, 82, 82));
				}
				if (rowNumber == 1)
				{
					if (i == range.FirstColumn() && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
					{
						cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
						cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(201, 201, 201));
					}
					else if (cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
					{
						cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
						cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(165, 165, 165));
					}
				}
				else if (i == range.FirstColumn() && cell.Font().Borders()[BorderSide2.Top].LineStyle() == default)
				{
					cell.Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					cell.Font().Borders()[BorderSide2.Top].SetColor(new SKColor(201, 201, 201));
				}
			}
			// Ends the header layout so the plain-row loop does not overwrite anything.
			return;
		}
		for (int j = range.FirstColumn(); j <= range.LastColumn(); j++)
		{
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), j);
			// Plain rows: first column (237,237,237), later columns (219,219,219).
			if (j == range.FirstColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(237, 237, 237));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(219, 219, 219));
			}
			if (j != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(237, 237, 237));
			}
		}
	}

	/// <summary>
	/// Gold header preset: fill (128,96,0), with a first-column accent of (255,217,102) and
	/// (255,192,0) on the other columns. Plain rows use (255,242,204) and (255,230,153).
	/// </summary>
	private static void ApplyGoldHeaderFill(CellRange range, int rowNumber, bool isHeaderRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		if (rowNumber == 1 || isHeaderRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i);
				if (cell.Font().Fill().Color() == default)
				{
					cell.Font().Fill().SetColor(new SKColor(128, 96, 0));
				}
				if (rowNumber == 1)
				{
					// As in the other header presets, only a default bottom style is replaced, so
					// earlier borders win.
					if (i == range.FirstColumn() && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
					{
						cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
						cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 217, 102));
					}
					else if (cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
					{
						cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
						cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 192, 0));
					}
				}
				else if (i == range.FirstColumn() && cell.Font().Borders()[BorderSide2.Top].LineStyle() == default)
				{
					cell.Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					cell.Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 217, 102));
				}
			}
			return;
		}
		for (int j = range.FirstColumn(); j <= range.LastColumn(); j++)
		{
			Renderer cell = (Renderer)sheet.GetSelection().GetCell(range.FirstRow(), j);
			if (j == range.FirstColumn() && cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(255, 242, 204));
			}
			else if (cell.Font().Fill().Color() == default)
			{
				cell.Font().Fill().SetColor(new SKColor(255, 230, 153));
			}
			// Columns after the first get a pale gold bottom border, matching the first column's
			// fill.
			if (j != range.FirstColumn() && cell.Font().Borders()[BorderSide2.Bottom].LineStyle() == default)
			{
				cell.Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				cell.Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 242, 204));
			}
		}
	}
}
