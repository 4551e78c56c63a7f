/*
 * Sets border and fill colours on one row of a cell range, using fixed SkiaSharp RGB colours. Each
 * method takes the range, a row number and a total-row flag, gets the worksheet from the range,
 * then walks the columns of the range's first row. For each column it changes a border side only
 * while that side's line style is still the zero enum value, and a fill colour only while the fill
 * pattern is zero, so styling already on a cell is left in place. The frame methods style the row
 * numbered 1 or a total row differently from other rows. The rule methods change only those two
 * kinds of row. The grid methods put side lines on every row and add top and bottom lines only on
 * those two kinds.
 */
using SkiaSharp;

internal sealed partial class CellBorderStyler
{
	/// <summary>
	/// Frame layout with border colour (255,192,0). A row numbered 1 or a total row gets a thick
	/// outer frame. Any other row gets a fill in its first cell and thin top and bottom lines in
	/// the pale colour (255,242,204). Only the cell at range.FirstRow() in each column is changed,
	/// so a range spanning several rows has only its first row styled.
	/// </summary>
	private static void StyleGoldHighlight(CellRange range, int rowNumber, bool isTotalRow)
	{
		// The range is cast to Renderer to reach Context(). Each cell below is then looked up
		// again through the worksheet's selection by the range's first row and the column index,
		// so those indices must be valid for that selection.
		Worksheet sheet = ((Renderer)range).Context();
		// Row number 1 and a total row share the heavy branch. For example, rowNumber 1 with
		// isTotalRow false and rowNumber 7 with isTotalRow true both take it, and the branch
		// returns before the body-row loop runs.
		if (rowNumber == 1 || isTotalRow)
		{
			// The loop over columns is inclusive. For columns 3 to 5, column 3 gets a thick left
			// side. Column 5 gets a thin left side and a thick right side. All three get thick top
			// and bottom lines, each only where that side's style is still zero.
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				// Only the first column gets a thick left side. Inner columns keep whatever left
				// side they already had, so this draws only the outer left edge of the frame.
				if (i == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor(byte.MaxValue, (byte)192, 0));
				}
				// On the last column the left side is set thin, not thick. In a one-column range
				// the first-column check above has already looked at this same side, so what it
				// left there decides whether this test still passes.
				if (i == range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor(byte.MaxValue, (byte)192, 0));
				}
				// The right side is set only on the last column. The edges between inner cells get
				// no right line from this branch.
				if (i == range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetColor(new SKColor(byte.MaxValue, (byte)192, 0));
				}
				// Top and bottom are set on every column of the row. With the edge sides above,
				// this closes the row on its outer boundary.
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor(byte.MaxValue, (byte)192, 0));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor(byte.MaxValue, (byte)192, 0));
				}
			}
			// Returning here keeps the row numbered 1 or a total row from also receiving the
			// body-row fill and the thin lines below.
			return;
		}
		// A body row is any row with rowNumber other than 1 and isTotalRow false. Only such rows
		// reach this loop.
		for (int num = range.FirstColumn(); num <= range.LastColumn(); num++)
		{
			// Only the first column's fill colour is set, and only while its fill pattern is zero.
			// The pattern itself is not changed here.
			if (num == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetFill().GetPattern() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetFill().SetColor(new SKColor(byte.MaxValue, (byte)242, (byte)204));
			}
			// The last column gets a thin left side in the frame colour (255,192,0). The top and
			// bottom lines below use the paler fill colour instead.
			if (num == range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor(byte.MaxValue, (byte)192, 0));
			}
			// The bottom and top lines on body rows are thin and use (255,242,204), the same value
			// as the first-cell fill. StyleYellowRules uses this value as its fill too.
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor(byte.MaxValue, (byte)242, (byte)204));
			}
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor(byte.MaxValue, (byte)242, (byte)204));
			}
		}
	}

	/// <summary>
	/// Same layout and steps as StyleGoldHighlight, with frame colour (68,114,196) and body colour
	/// (217,225,242). The three frame methods share no code, so a change to the layout has to be
	/// repeated in each of them.
	/// </summary>
	private static void StyleBlueFrame2(CellRange range, int rowNumber, bool isTotalRow)
	{
		// The worksheet is reached and cells are addressed as in StyleGoldHighlight. Only the
		// range's first row is touched.
		Worksheet sheet = ((Renderer)range).Context();
		// A row numbered 1 or a total row gets the thick frame in (68,114,196) and returns before
		// the body branch.
		if (rowNumber == 1 || isTotalRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				if (i == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor((byte)68, (byte)114, (byte)196));
				}
				// On the last column the left side is thin and the right side, checked next, is
				// thick. So the outer right edge is heavier than the line inside that cell.
				if (i == range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor((byte)68, (byte)114, (byte)196));
				}
				if (i == range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetColor(new SKColor((byte)68, (byte)114, (byte)196));
				}
				// Thick top and bottom lines go on every column, in the same frame colour as the
				// edges.
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)68, (byte)114, (byte)196));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)68, (byte)114, (byte)196));
				}
			}
			// The early return keeps the heavy frame and the body styling from both being applied
			// to one call.
			return;
		}
		// Body rows get the first-cell fill, a thin left line on the last column, and thin top and
		// bottom lines.
		for (int num = range.FirstColumn(); num <= range.LastColumn(); num++)
		{
			// (217,225,242) is also the fill colour used by StyleBlueRules, so body rows here
			// match the rule-style fill.
			if (num == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetFill().GetPattern() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetFill().SetColor(new SKColor((byte)217, (byte)225, (byte)242));
			}
			// The thin left line on the last column keeps the frame colour (68,114,196), unlike
			// the top and bottom lines below.
			if (num == range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor((byte)68, (byte)114, (byte)196));
			}
			// The top and bottom lines reuse the body fill value (217,225,242), not the frame
			// colour.
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)217, (byte)225, (byte)242));
			}
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)217, (byte)225, (byte)242));
			}
		}
	}

	/// <summary>
	/// Third frame layout, with frame colour (112,173,71) and body colour (226,239,218). It follows
	/// the same steps as StyleGoldHighlight.
	/// </summary>
	private static void StyleGreenFrame(CellRange range, int rowNumber, bool isTotalRow)
	{
		// The worksheet comes from the range through the Renderer cast. Every cell lookup uses the
		// range's first row.
		Worksheet sheet = ((Renderer)range).Context();
		// A row numbered 1 or a total row gets the thick frame. All other rows fall through to the
		// body loop.
		if (rowNumber == 1 || isTotalRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				// Only the first column gets the thick left edge, as in the other frame methods.
				if (i == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor((byte)112, (byte)173, (byte)71));
				}
				if (i == range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor((byte)112, (byte)173, (byte)71));
				}
				// The thick right side appears only on the last column. For a range of columns 2
				// to 6, only column 6 receives it.
				if (i == range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetColor(new SKColor((byte)112, (byte)173, (byte)71));
				}
				// Top and bottom are thick on every column, which makes this row's horizontal
				// lines heavier than the thin ones body rows get.
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)112, (byte)173, (byte)71));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)112, (byte)173, (byte)71));
				}
			}
			// Ends the method for a row numbered 1 or a total row, so none of the body-row styling
			// below applies to it.
			return;
		}
		// Body-row loop. It applies a fill to the first column only and thin lines to every
		// column.
		for (int num = range.FirstColumn(); num <= range.LastColumn(); num++)
		{
			// The fill (226,239,218) is the same value StyleGreenRules uses. It is set only while
			// the first cell's fill pattern is zero.
			if (num == range.FirstColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetFill().GetPattern() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetFill().SetColor(new SKColor((byte)226, (byte)239, (byte)218));
			}
			// The last column's left side is set thin in the frame colour (112,173,71).
			if (num == range.LastColumn() && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor((byte)112, (byte)173, (byte)71));
			}
			// The thin top and bottom lines use the body colour (226,239,218), not the frame
			// colour.
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)226, (byte)239, (byte)218));
			}
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), num)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)226, (byte)239, (byte)218));
			}
		}
	}

	/// <summary>
	/// Rule layout with line colour (166,166,166) and fill (217,217,217). Only a row numbered 1 or
	/// a total row is changed. Any other row leaves the method with no cell touched.
	/// </summary>
	private static void StyleGrayRules(CellRange range, int rowNumber, bool isTotalRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		// When neither condition holds, the whole body is skipped and the call does nothing.
		if (rowNumber == 1 || isTotalRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				// Row number 1 gets a bottom line on every column and no top line.
				if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)166, (byte)166, (byte)166));
				}
				// A total row gets a top line on every column. If rowNumber is 1 and isTotalRow is
				// also true, the same cells get both this top line and the bottom line above.
				if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)166, (byte)166, (byte)166));
				}
				// Every column of a matching row gets the fill colour while its pattern is zero.
				// The pattern itself is left unchanged.
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().GetPattern() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().SetColor(new SKColor((byte)217, (byte)217, (byte)217));
				}
			}
		}
	}

	/// <summary>
	/// Rule layout like StyleGrayRules, with line colour (155,194,230) and fill (221,235,247). Rows
	/// other than number 1 or a total row are not changed.
	/// </summary>
	private static void StyleLightBlueRules(CellRange range, int rowNumber, bool isTotalRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		if (rowNumber == 1 || isTotalRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				// Only rowNumber 1 triggers the bottom line. isTotalRow alone does not.
				if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)155, (byte)194, (byte)230));
				}
				// Only isTotalRow triggers the top line, so a total row that is not row 1 gets a
				// top line but no bottom line.
				if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)155, (byte)194, (byte)230));
				}
				// The fill goes on every column of the matching row, not just the first, unlike
				// the body rows of the frame methods.
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().GetPattern() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().SetColor(new SKColor((byte)221, (byte)235, (byte)247));
				}
			}
		}
	}

	/// <summary>
	/// Rule layout with line colour (244,176,132) and fill (252,228,214). Its steps match
	/// StyleGrayRules.
	/// </summary>
	private static void StyleOrangeRules(CellRange range, int rowNumber, bool isTotalRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		// With a row number other than 1 and isTotalRow false, nothing is changed.
		if (rowNumber == 1 || isTotalRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				// Bottom line for row number 1, set only where the bottom style is still zero.
				if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)244, (byte)176, (byte)132));
				}
				// Top line for a total row, set only where the top style is still zero.
				if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)244, (byte)176, (byte)132));
				}
				// Fill for every column of a matching row, guarded by a zero fill pattern.
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().GetPattern() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().SetColor(new SKColor((byte)252, (byte)228, (byte)214));
				}
			}
		}
	}

	/// <summary>
	/// Rule layout with line colour (201,201,201) and fill (237,237,237). Its steps match
	/// StyleGrayRules.
	/// </summary>
	private static void StyleLightGrayRules(CellRange range, int rowNumber, bool isTotalRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		// Only a row numbered 1 or a total row passes this check. No other row is changed.
		if (rowNumber == 1 || isTotalRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				// Thin bottom line on each column of row number 1.
				if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)201, (byte)201, (byte)201));
				}
				// Thin top line on each column of a total row.
				if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)201, (byte)201, (byte)201));
				}
				// The fill is set per column while the pattern is zero, so a cell that already has
				// a pattern keeps its own look.
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().GetPattern() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().SetColor(new SKColor((byte)237, (byte)237, (byte)237));
				}
			}
		}
	}

	/// <summary>
	/// Rule layout with line colour (255,217,102) and fill (255,242,204). The fill is the same
	/// value that StyleGoldHighlight uses for its body rows.
	/// </summary>
	private static void StyleYellowRules(CellRange range, int rowNumber, bool isTotalRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		// Rows other than number 1 or a total row return unchanged.
		if (rowNumber == 1 || isTotalRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				// Row number 1 gets a thin bottom line in the line colour.
				if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor(byte.MaxValue, (byte)217, (byte)102));
				}
				// A total row gets a thin top line in the line colour.
				if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor(byte.MaxValue, (byte)217, (byte)102));
				}
				// The fill is applied to every column of the matching row while its pattern is
				// zero.
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().GetPattern() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().SetColor(new SKColor(byte.MaxValue, (byte)242, (byte)204));
				}
			}
		}
	}

	/// <summary>
	/// Rule layout with line colour (142,169,219) and fill (217,225,242). The fill matches the body
	/// colour of StyleBlueFrame2.
	/// </summary>
	private static void StyleBlueRules(CellRange range, int rowNumber, bool isTotalRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		// Only a row numbered 1 or a total row is changed.
		if (rowNumber == 1 || isTotalRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				// Thin bottom line for row number 1.
				if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)142, (byte)169, (byte)219));
				}
				// Thin top line for a total row.
				if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)142, (byte)169, (byte)219));
				}
				// The fill goes on each column while its pattern is zero.
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().GetPattern() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().SetColor(new SKColor((byte)217, (byte)225, (byte)242));
				}
			}
		}
	}

	/// <summary>
	/// Rule layout with line colour (169,208,142) and fill (226,239,218). The fill matches the body
	/// colour of StyleGreenFrame.
	/// </summary>
	private static void StyleGreenRules(CellRange range, int rowNumber, bool isTotalRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		// Other rows leave the method without any change.
		if (rowNumber == 1 || isTotalRow)
		{
			for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
			{
				// Thin bottom line for row number 1.
				if (rowNumber == 1 && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)169, (byte)208, (byte)142));
				}
				// Thin top line for a total row.
				if (isTotalRow && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)169, (byte)208, (byte)142));
				}
				// The fill goes on each column while its pattern is zero.
				if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().GetPattern() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetFill().SetColor(new SKColor((byte)226, (byte)239, (byte)218));
				}
			}
		}
	}

	/// <summary>
	/// Grid layout in (128,128,128) with no fill. Unlike the other layouts, it changes every row. A
	/// row numbered 1 or a total row gets all four sides, and other rows get only left and right
	/// sides.
	/// </summary>
	private static void StyleGrayGrid(CellRange range, int rowNumber, bool isTotalRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		// Each column sets both its own left and right side, so adjacent cells each carry a line
		// on the edge they share.
		for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
		{
			// The row test sits inside the loop, not in one branch around it, so a body row still
			// runs the loop and skips only these two checks.
			if ((rowNumber == 1 || isTotalRow) && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)128, (byte)128, (byte)128));
			}
			// Top line under the same row test as the bottom line. A row that is both number 1 and
			// a total row is handled the same as either one alone.
			if ((rowNumber == 1 || isTotalRow) && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)128, (byte)128, (byte)128));
			}
			// Left and right lines are set on every column of every row. For example, body row 4
			// over columns 1 to 3 gets six vertical sides and no horizontal ones.
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor((byte)128, (byte)128, (byte)128));
			}
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetColor(new SKColor((byte)128, (byte)128, (byte)128));
			}
		}
	}

	/// <summary>
	/// Grid layout like StyleGrayGrid, with colour (91,155,213) on every side it sets.
	/// </summary>
	private static void StyleBlueGrid(CellRange range, int rowNumber, bool isTotalRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		// Runs for every row, since there is no early return.
		for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
		{
			// Top and bottom lines only for a row numbered 1 or a total row.
			if ((rowNumber == 1 || isTotalRow) && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)91, (byte)155, (byte)213));
			}
			if ((rowNumber == 1 || isTotalRow) && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)91, (byte)155, (byte)213));
			}
			// Left and right lines on every column, whatever the row.
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor((byte)91, (byte)155, (byte)213));
			}
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetColor(new SKColor((byte)91, (byte)155, (byte)213));
			}
		}
	}

	/// <summary>
	/// Grid layout like StyleGrayGrid, with colour (237,125,49) on every side it sets.
	/// </summary>
	private static void StyleOrangeGrid(CellRange range, int rowNumber, bool isTotalRow)
	{
		Worksheet sheet = ((Renderer)range).Context();
		// Runs for every row. Only the top and bottom checks depend on the row.
		for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
		{
			// Bottom line only for a row numbered 1 or a total row, and only where the bottom
			// style is still zero.
			if ((rowNumber == 1 || isTotalRow) && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Bottom].SetColor(new SKColor((byte)237, (byte)125, (byte)49));
			}
			if ((rowNumber == 1 || isTotalRow) && (int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Top].SetColor(new SKColor((byte)237, (byte)125, (byte)49));
			}
			// Left and right lines are set on every column of every row while their styles are
			// zero.
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Left].SetColor(new SKColor((byte)237, (byte)125, (byte)49));
			}
			if ((int)((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].GetLineStyle() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
				((Renderer)sheet.GetSelection().GetCell(range.FirstRow(), i)).Font().GetBorders()[BorderSide2.Right].SetColor(new SKColor((byte)237, (byte)125, (byte)49));
			}
		}
	}
}
