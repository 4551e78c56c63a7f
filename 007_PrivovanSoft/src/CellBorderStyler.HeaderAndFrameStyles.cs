/*
 * Applies colored header and frame schemes to a single row of a cell range by writing SkiaSharp
 * SKColor values and BorderStyle3 values into the Font() of cells taken from the worksheet's
 * selection. All fourteen static methods take the same arguments: a CellRange, a row count and a
 * first-row flag. Each one changes only cells in m.FirstRow(), and its loops run from
 * FirstColumn() to LastColumn() inclusive. Header methods choose among three cases: a one-row
 * range, a first row, or any other row. Frame methods choose between a middle-row case and a case
 * that covers single rows and first rows. Every write sits inside a test that the current value
 * casts to 0, so any value that already reads nonzero is left as it is.
 */
using SkiaSharp;

internal sealed partial class CellBorderStyler
{
	/// <summary>
	/// Gray scheme. The order of the tests matters: numberOfRows == 1 is checked before bFirstRow,
	/// so a one-row range whose bFirstRow is true still takes the first case. Example: numberOfRows
	/// 1 with columns 0 to 2 gives three cells an lpv() of RGB 128,128,128 and a Thick Top in the
	/// same gray.
	/// </summary>
	private static void StyleGrayHeader(CellRange m, int numberOfRows, bool bFirstRow)
	{
		// The range is cast to Renderer to reach its worksheet. If the range object is not a
		// Renderer, this throws InvalidCastException before any cell is changed.
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows == 1)
		{
			// The bounds are inclusive: FirstColumn 2 and LastColumn 4 visit columns 2, 3 and 4.
			// If LastColumn is below FirstColumn, nothing is written.
			for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
			{
				// This is the zero test. A cell whose lpv() already reads nonzero keeps its value,
				// and only cells that read zero take the darker gray.
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(128, 128, 128));
				}
				// The Top entry is tested on mvo() alone, but a style and a color are both passed
				// when it reads zero. A side whose mvo() is nonzero therefore keeps its color as
				// well.
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(new SKColor(128, 128, 128));
				}
			}
		}
		else if (bFirstRow)
		{
			// First row of a multi-row range: a Thick gray Bottom separates it from the rows
			// below, and a Thin Top is added. lpv() is not touched in this case.
			for (int k = m.FirstColumn(); k <= m.LastColumn(); k++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(128, 128, 128));
				}
				// Unlike the other header schemes, this Top line takes RGB 0,0,0 instead of the
				// scheme's own border color.
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(new SKColor(0, 0, 0));
				}
			}
		}
		else
		{
			// Any other row: only the cell at FirstRow, FirstColumn gets the light tint
			// 217,217,217, and the other columns of the row are not visited.
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z(new SKColor(217, 217, 217));
			}
		}
	}

	/// <summary>
	/// Blue scheme, with the same three cases as StyleGrayHeader. A one-row range gets lpv()
	/// 91,155,213 and a Thick Top in 47,117,181. A first row gets a Thick Bottom and a Thin Top,
	/// both in 47,117,181. Any other row tints only its first cell 221,235,247.
	/// </summary>
	private static void StyleBlueHeader(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows == 1)
		{
			for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(91, 155, 213));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(new SKColor(47, 117, 181));
				}
			}
		}
		else if (bFirstRow)
		{
			// Both sides of the first row share one color here, so only the weight tells them
			// apart: Thick below and Thin above.
			for (int k = m.FirstColumn(); k <= m.LastColumn(); k++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(47, 117, 181));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(new SKColor(47, 117, 181));
				}
			}
		}
		else
		{
			// The tint goes to one cell only, and the other columns of the row keep whatever they
			// held.
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z(new SKColor(221, 235, 247));
			}
		}
	}

	/// <summary>
	/// Orange scheme. A one-row range gets lpv() 237,125,49 and a Thick Top in 198,89,17. A first
	/// row gets a Thick Bottom and a Thin Top in 198,89,17. Other rows tint their first cell
	/// 252,228,214.
	/// </summary>
	private static void StyleOrangeHeader(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows == 1)
		{
			for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(237, 125, 49));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(new SKColor(198, 89, 17));
				}
			}
		}
		else if (bFirstRow)
		{
			// Bottom is tested and written before Top, but the two sides have separate zero tests,
			// so one can be set while the other is kept.
			for (int k = m.FirstColumn(); k <= m.LastColumn(); k++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(198, 89, 17));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(new SKColor(198, 89, 17));
				}
			}
		}
		else
		{
			// Only the first column of a later row is tinted. The same 252,228,214 is what
			// StyleOrangeFrame gives every cell of a middle row.
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z(new SKColor(252, 228, 214));
			}
		}
	}

	/// <summary>
	/// Silver scheme. A one-row range gets lpv() 165,165,165 and a Thick Top in 123,123,123. A
	/// first row gets Thick Bottom and Thin Top lines in 123,123,123. Other rows tint their first
	/// cell 237,237,237.
	/// </summary>
	private static void StyleSilverHeader(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows == 1)
		{
			for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(165, 165, 165));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(new SKColor(123, 123, 123));
				}
			}
		}
		else if (bFirstRow)
		{
			// This loop changes borders only, so first-row cells keep their current lpv() values.
			for (int k = m.FirstColumn(); k <= m.LastColumn(); k++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(123, 123, 123));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(new SKColor(123, 123, 123));
				}
			}
		}
		else
		{
			// 237,237,237 matches the middle-row color that StyleGrayFrame uses.
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z(new SKColor(237, 237, 237));
			}
		}
	}

	/// <summary>
	/// Gold scheme. byte.MaxValue is 255, so a one-row range gets lpv() 255,192,0 and a Thick Top
	/// in 191,143,0. A first row gets Thick Bottom and Thin Top lines in 191,143,0. Other rows tint
	/// their first cell 255,242,204.
	/// </summary>
	private static void StyleGoldHeader(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows == 1)
		{
			for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(byte.MaxValue, 192, 0));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(new SKColor(191, 143, 0));
				}
			}
		}
		else if (bFirstRow)
		{
			// The first-row case runs only when numberOfRows is not 1, because the one-row test
			// comes first.
			for (int k = m.FirstColumn(); k <= m.LastColumn(); k++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(191, 143, 0));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(new SKColor(191, 143, 0));
				}
			}
		}
		else
		{
			// The tint 255,242,204 equals the middle-row color of StyleGoldFrame.
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z(new SKColor(byte.MaxValue, 242, 204));
			}
		}
	}

	/// <summary>
	/// Dark blue scheme. A one-row range gets lpv() 68,114,196 and a Thick Top in 48,84,150. A
	/// first row gets Thick Bottom and Thin Top lines in 48,84,150. Other rows tint their first
	/// cell 217,225,242.
	/// </summary>
	private static void StyleDarkBlueHeader(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows == 1)
		{
			for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(68, 114, 196));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(new SKColor(48, 84, 150));
				}
			}
		}
		else if (bFirstRow)
		{
			// Each cell is fetched again through GetSelection().GetCell for every test and write,
			// so every access reads the current worksheet state.
			for (int k = m.FirstColumn(); k <= m.LastColumn(); k++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(48, 84, 150));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(new SKColor(48, 84, 150));
				}
			}
		}
		else
		{
			// The tint 217,225,242 equals the middle-row color of StyleBlueGreyFrame.
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z(new SKColor(217, 225, 242));
			}
		}
	}

	/// <summary>
	/// Green scheme. A one-row range gets lpv() 112,173,71 and a Thick Top in 84,130,53. A first
	/// row gets Thick Bottom and Thin Top lines in 84,130,53. Other rows tint their first cell
	/// 226,239,218.
	/// </summary>
	private static void StyleGreenHeader(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows == 1)
		{
			for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(112, 173, 71));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpz()[BorderSide2.Top].Z(new SKColor(84, 130, 53));
				}
			}
		}
		else if (bFirstRow)
		{
			// Example: numberOfRows 5 with bFirstRow true reaches this loop and sets the first
			// row's Bottom and Top lines.
			for (int k = m.FirstColumn(); k <= m.LastColumn(); k++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(BorderStyle3.Thick);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Bottom].Z(new SKColor(84, 130, 53));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), k)).Font().lpz()[BorderSide2.Top].Z(new SKColor(84, 130, 53));
				}
			}
		}
		else
		{
			// The tint 226,239,218 equals the middle-row color of StyleGreenFrame2.
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), m.FirstColumn())).Font().lpv().Z(new SKColor(226, 239, 218));
			}
		}
	}

	/// <summary>
	/// Frame schemes reverse the header test: only a middle row, where numberOfRows is not 1 and
	/// bFirstRow is false, gets the light lpv() 242,242,242 and Thin Left and Right sides in
	/// 217,217,217. Example: numberOfRows 3 with bFirstRow false takes that case, while
	/// numberOfRows 1 or bFirstRow true falls through to the black loop.
	/// </summary>
	private static void StyleLightGrayFrame(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows != 1 && !bFirstRow)
		{
			for (int i = m.FirstColumn(); i <= m.LastColumn(); i++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z(new SKColor(242, 242, 242));
				}
				// Left and Right are set on every cell, so neighbouring cells in the row each
				// carry a Thin side where they meet. Top and Bottom are never touched by frame
				// methods.
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(new SKColor(217, 217, 217));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(new SKColor(217, 217, 217));
				}
			}
			// Returning here keeps the black loop below from also running on a middle row.
			return;
		}
		// For a single row or a first row, every lpv() in the row that reads zero gets SKColor
		// 0,0,0. In SkiaSharp this is opaque black with alpha 255. No border is set in this case.
		for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
		{
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(0, 0, 0));
			}
		}
	}

	/// <summary>
	/// Blue frame: middle rows get lpv() 221,235,247 with Thin Left and Right sides in 189,215,238,
	/// and other rows get black through the same fallback loop as StyleLightGrayFrame.
	/// </summary>
	private static void StyleBlueFrame(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows != 1 && !bFirstRow)
		{
			for (int i = m.FirstColumn(); i <= m.LastColumn(); i++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z(new SKColor(221, 235, 247));
				}
				// The Left side is tested on mvo() only, and when it reads zero it receives both
				// Thin and the border color.
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(new SKColor(189, 215, 238));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(new SKColor(189, 215, 238));
				}
			}
			return;
		}
		// This is reached when numberOfRows is 1 or bFirstRow is true.
		for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
		{
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(0, 0, 0));
			}
		}
	}

	/// <summary>
	/// Orange frame: middle rows get lpv() 252,228,214 with Thin Left and Right sides in
	/// 248,203,173. Single rows and first rows fall back to black.
	/// </summary>
	private static void StyleOrangeFrame(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows != 1 && !bFirstRow)
		{
			for (int i = m.FirstColumn(); i <= m.LastColumn(); i++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z(new SKColor(252, 228, 214));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(new SKColor(248, 203, 173));
				}
				// The Right side has its own zero test, so a cell whose Left is already set can
				// still receive a Right line.
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(new SKColor(248, 203, 173));
				}
			}
			return;
		}
		// The fallback loop changes only lpv() and leaves the Left and Right sides as they are.
		for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
		{
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(0, 0, 0));
			}
		}
	}

	/// <summary>
	/// Gray frame: middle rows get lpv() 237,237,237 with Thin Left and Right sides in 219,219,219.
	/// Single rows and first rows fall back to black.
	/// </summary>
	private static void StyleGrayFrame(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows != 1 && !bFirstRow)
		{
			for (int i = m.FirstColumn(); i <= m.LastColumn(); i++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z(new SKColor(237, 237, 237));
				}
				// Example: in a middle row spanning columns 1 to 3, each of the three cells whose
				// Left mvo() reads zero gets a Thin 219,219,219 Left side.
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(new SKColor(219, 219, 219));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(new SKColor(219, 219, 219));
				}
			}
			return;
		}
		// Inclusive loop: columns FirstColumn to LastColumn, and none if the range is inverted.
		for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
		{
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(0, 0, 0));
			}
		}
	}

	/// <summary>
	/// Gold frame: middle rows get lpv() 255,242,204 with Thin Left and Right sides in 255,230,153,
	/// where byte.MaxValue supplies the 255. Single rows and first rows fall back to black.
	/// </summary>
	private static void StyleGoldFrame(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows != 1 && !bFirstRow)
		{
			for (int i = m.FirstColumn(); i <= m.LastColumn(); i++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z(new SKColor(byte.MaxValue, 242, 204));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(new SKColor(byte.MaxValue, 230, 153));
				}
				// Left and Right take the same color here, so the frame looks the same on both
				// sides of each cell.
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(new SKColor(byte.MaxValue, 230, 153));
				}
			}
			return;
		}
		// The same black fallback is used for every frame scheme, whatever the palette.
		for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
		{
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(0, 0, 0));
			}
		}
	}

	/// <summary>
	/// Blue-grey frame: middle rows get lpv() 217,225,242 with Thin Left and Right sides in
	/// 180,198,231. Single rows and first rows fall back to black.
	/// </summary>
	private static void StyleBlueGreyFrame(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows != 1 && !bFirstRow)
		{
			for (int i = m.FirstColumn(); i <= m.LastColumn(); i++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z(new SKColor(217, 225, 242));
				}
				// Each border write is skipped when mvo() for that side already reads nonzero.
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(new SKColor(180, 198, 231));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(new SKColor(180, 198, 231));
				}
			}
			return;
		}
		// A cell whose lpv() already reads nonzero is left unchanged by this loop.
		for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
		{
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(0, 0, 0));
			}
		}
	}

	/// <summary>
	/// Green frame: middle rows get lpv() 226,239,218 with Thin Left and Right sides in
	/// 198,224,180. Single rows and first rows fall back to black.
	/// </summary>
	private static void StyleGreenFrame2(CellRange m, int numberOfRows, bool bFirstRow)
	{
		Worksheet sheet = ((Renderer)m).Context();
		if (numberOfRows != 1 && !bFirstRow)
		{
			for (int i = m.FirstColumn(); i <= m.LastColumn(); i++)
			{
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpv().Z(new SKColor(226, 239, 218));
				}
				// Like the other frames, only Left and Right are set, and the row's Top and Bottom
				// are left to the header methods or to other code.
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Left].Z(new SKColor(198, 224, 180));
				}
				if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].mvo() == 0)
				{
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(BorderStyle3.Thin);
					((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), i)).Font().lpz()[BorderSide2.Right].Z(new SKColor(198, 224, 180));
				}
			}
			// Early exit after the middle-row case, so the black loop runs only for single rows or
			// first rows.
			return;
		}
		// Example: numberOfRows 1 skips the branch above, and each zero-reading cell in the row
		// gets SKColor 0,0,0.
		for (int j = m.FirstColumn(); j <= m.LastColumn(); j++)
		{
			if ((int)((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z() == 0)
			{
				((Renderer)sheet.GetSelection().GetCell(m.FirstRow(), j)).Font().lpv().Z(new SKColor(0, 0, 0));
			}
		}
	}
}
