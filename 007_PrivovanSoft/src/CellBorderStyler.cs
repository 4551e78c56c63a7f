/*
 * Applies a defined name's table style one row at a time. For each row of the name's range, the
 * style name is compared against a chain of embedded strings to choose a handler delegate. The
 * handler receives a one-row sub-range, the row's 1-based position in the range, and whether it is
 * the range's last row. The two handlers defined here draw thin top and bottom borders on every
 * cell of that row. The first and last rows get a darker shade and inner rows a lighter one. Only
 * sides that have no line yet are touched, so existing borders survive.
 */
using System;
using SkiaSharp;

internal sealed partial class CellBorderStyler
{
	/// <summary>
	/// Walks the range's rows inclusively from FirstRow to LastRow, calling the chosen handler once
	/// per row. For example, rows 5 to 7 produce calls with positions 1, 2 and 3, and the last-row
	/// flag is true only for row 7. If FirstRow exceeds LastRow, nothing runs.
	/// </summary>
	public static void ApplyRowStyles(DefinedName definedName)
	{
		for (int row = definedName.Range.FirstRow(); row <= definedName.Range.LastRow(); row++)
		{
			// The style name is read again on every row, but it comes from the same defined name
			// each time. A null style therefore skips every row and leaves the worksheet
			// unchanged.
			string style = definedName.StyleName;
			if (style == null)
			{
				continue;
			}

			// Every handler takes the one-row sub-range, the row's 1-based position within the
			// defined range, and whether this is the range's last row.
			Action<CellRange, int, bool> apply = null;

			// Names are matched with string equality, which is ordinal and case-sensitive. The
			// first matching branch wins. A new style needs its own branch here, or its rows fall
			// through to the null check below.
			if (style == EmbeddedStrings.GetString(-1351790650)) apply = DrawGreyBorders;
			else if (style == EmbeddedStrings.GetString(-1351790607)) apply = ApplyLightGrayStyle;
			else if (style == EmbeddedStrings.GetString(-1351791080)) apply = ApplyGreenFill;
			else if (style == EmbeddedStrings.GetString(-1351791101)) apply = DrawBlueBorders;
			else if (style == EmbeddedStrings.GetString(-1351791062)) apply = ApplyYellowStyle;
			else if (style == EmbeddedStrings.GetString(-1351791019)) apply = ApplyNeutralBorders;
			else if (style == EmbeddedStrings.GetString(-1351790980)) apply = ApplyOrangeBorders;
			else if (style == EmbeddedStrings.GetString(-1351791001)) apply = ApplyPaleBlueStyle;
			else if (style == EmbeddedStrings.GetString(-1351790962)) apply = ApplyBlueBorders2;
			else if (style == EmbeddedStrings.GetString(-1351790919)) apply = ApplySilverBorders;
			else if (style == EmbeddedStrings.GetString(-1351790944)) apply = ApplyPaleGreenStyle;
			else if (style == EmbeddedStrings.GetString(-1351790901)) apply = ApplyOrangeBorders2;
			else if (style == EmbeddedStrings.GetString(-1351790862)) apply = ApplyGoldBorders3;
			else if (style == EmbeddedStrings.GetString(-1351792355)) apply = ApplyDefaultFrame;
			else if (style == EmbeddedStrings.GetString(-1351792380)) apply = ApplyGrayBorders;
			else if (style == EmbeddedStrings.GetString(-1351792337)) apply = ApplyBlueBorders3;
			else if (style == EmbeddedStrings.GetString(-1351792298)) apply = ApplyBlueFill;
			else if (style == EmbeddedStrings.GetString(-1351792319)) apply = ApplyGoldBorders;
			else if (style == EmbeddedStrings.GetString(-1351792280)) apply = ApplyGreenBorders;
			else if (style == EmbeddedStrings.GetString(-1351792237)) apply = ApplyOrangeFill;
			else if (style == EmbeddedStrings.GetString(-1351792198)) apply = ApplyDarkBlueBorders;
			else if (style == EmbeddedStrings.GetString(-1351792219)) apply = ApplyGreyOutline;
			else if (style == EmbeddedStrings.GetString(-1351792180)) apply = ApplyGrayFill;
			else if (style == EmbeddedStrings.GetString(-1351792137)) apply = ApplyGreenBorders3;
			else if (style == EmbeddedStrings.GetString(-1351792610)) apply = ApplyLightBlueOutline;
			else if (style == EmbeddedStrings.GetString(-1351792631)) apply = ApplyGoldFill;
			else if (style == EmbeddedStrings.GetString(-1351792592)) apply = ApplyOrangeStyle;
			else if (style == EmbeddedStrings.GetString(-1351792549)) apply = ApplyDarkBlueFill;
			else if (style == EmbeddedStrings.GetString(-1351792574)) apply = ApplyOrangeOutline;
			else if (style == EmbeddedStrings.GetString(-1351792534)) apply = StyleBlueRules;
			else if (style == EmbeddedStrings.GetString(-1351792494)) apply = ApplySilverOutline;
			else if (style == EmbeddedStrings.GetString(-1351792454)) apply = StyleGreenRules;
			else if (style == EmbeddedStrings.GetString(-1351792478)) apply = ApplyNeutralTableStyle;
			else if (style == EmbeddedStrings.GetString(-1351792438)) apply = StyleGoldHighlight;
			else if (style == EmbeddedStrings.GetString(-1351792398)) apply = StyleGrayGrid;
			else if (style == EmbeddedStrings.GetString(-1351791846)) apply = ApplyBlueTableStyle;
			else if (style == EmbeddedStrings.GetString(-1351791870)) apply = StyleBlueFrame2;
			else if (style == EmbeddedStrings.GetString(-1351791830)) apply = StyleBlueGrid;
			else if (style == EmbeddedStrings.GetString(-1351791790)) apply = ApplyOrangeTableStyle;
			else if (style == EmbeddedStrings.GetString(-1351791750)) apply = StyleGreenFrame;
			else if (style == EmbeddedStrings.GetString(-1351791774)) apply = StyleOrangeGrid;
			else if (style == EmbeddedStrings.GetString(-1351791734)) apply = ApplyGreyTableStyle;
			else if (style == EmbeddedStrings.GetString(-1351791694)) apply = StyleGrayRules;
			else if (style == EmbeddedStrings.GetString(-1351791654)) apply = ApplyGrayBorders2;
			else if (style == EmbeddedStrings.GetString(-1351791678)) apply = ApplyGoldTableStyle;
			else if (style == EmbeddedStrings.GetString(-1352002323)) apply = StyleLightBlueRules;
			else if (style == EmbeddedStrings.GetString(-1351791638)) apply = ApplyGoldBorders2;
			else if (style == EmbeddedStrings.GetString(-1351792110)) apply = ApplyNavyTableStyle;
			else if (style == EmbeddedStrings.GetString(-1351792070)) apply = StyleOrangeRules;
			else if (style == EmbeddedStrings.GetString(-1351792094)) apply = ApplyBlueBorders;
			else if (style == EmbeddedStrings.GetString(-1351792054)) apply = ApplyGreenTableStyle;
			else if (style == EmbeddedStrings.GetString(-1351792014)) apply = StyleLightGrayRules;
			else if (style == EmbeddedStrings.GetString(-1351791974)) apply = ApplyGreenBorders2;
			else if (style == EmbeddedStrings.GetString(-1351791998)) apply = StyleGrayHeader;
			else if (style == EmbeddedStrings.GetString(-1351791958)) apply = StyleYellowRules;
			else if (style == EmbeddedStrings.GetString(-1351791918)) apply = StyleBlueHeader;
			else if (style == EmbeddedStrings.GetString(-1351791878)) apply = StyleOrangeHeader;
			else if (style == EmbeddedStrings.GetString(-1351791901)) apply = StyleBlueGreyFrame;
			else if (style == EmbeddedStrings.GetString(-1351797496)) apply = StyleSilverHeader;
			else if (style == EmbeddedStrings.GetString(-1351797455)) apply = StyleGreenFrame2;
			else if (style == EmbeddedStrings.GetString(-1351797418)) apply = StyleGoldHeader;
			else if (style == EmbeddedStrings.GetString(-1351797377)) apply = ApplyNeutralGreyFill;
			else if (style == EmbeddedStrings.GetString(-1351797404)) apply = StyleDarkBlueHeader;
			else if (style == EmbeddedStrings.GetString(-1351797363)) apply = ApplyBlueLightFill;
			else if (style == EmbeddedStrings.GetString(-1351797326)) apply = StyleGreenHeader;
			else if (style == EmbeddedStrings.GetString(-1351797285)) apply = ApplyPeachLightFill;
			else if (style == EmbeddedStrings.GetString(-1351797312)) apply = StyleLightGrayFrame;
			else if (style == EmbeddedStrings.GetString(-1351797271)) apply = ApplyGreyLightFill;
			else if (style == EmbeddedStrings.GetString(-1351797746)) apply = StyleBlueFrame;
			else if (style == EmbeddedStrings.GetString(-1351797705)) apply = ApplyGoldLightFill;
			else if (style == EmbeddedStrings.GetString(-1351797668)) apply = StyleOrangeFrame;
			else if (style == EmbeddedStrings.GetString(-1351797691)) apply = ApplyBlueGreyLightFill;
			else if (style == EmbeddedStrings.GetString(-1351797654)) apply = StyleGrayFrame;
			else if (style == EmbeddedStrings.GetString(-1351797613)) apply = ApplyGreenLightFill;
			else if (style == EmbeddedStrings.GetString(-1351797576)) apply = StyleGoldFrame;
			else if (style == EmbeddedStrings.GetString(-1351797599)) apply = ApplyDarkGreyHeaderFill;
			else if (style == EmbeddedStrings.GetString(-1351797557)) apply = ApplyDarkBlueHeaderFill;
			else if (style == EmbeddedStrings.GetString(-1351797515)) apply = ApplyDarkOrangeHeaderFill;
			else if (style == EmbeddedStrings.GetString(-1351796961)) apply = ApplyDarkNeutralHeaderFill;
			else if (style == EmbeddedStrings.GetString(-1351796983)) apply = ApplyGoldHeaderFill;
			else if (style == EmbeddedStrings.GetString(-1351796941)) apply = ApplyBlueStyle;
			else if (style == EmbeddedStrings.GetString(-1351796899)) apply = ApplyGreenStyle;
			else if (style == EmbeddedStrings.GetString(-1351796921)) apply = ApplyGrayStyle;
			else if (style == EmbeddedStrings.GetString(-1351796879)) apply = ApplyLightBlueStyle;

			// A style name matching none of the branches leaves the row untouched instead of
			// raising an error.
			if (apply == null)
			{
				continue;
			}

			// The sub-range comes from the worksheet's selection and spans this single row from
			// the range's first column to its last. The position is row minus FirstRow plus one,
			// so row 12 in a range starting at row 10 gives 3. In a one-row range the handler gets
			// position 1 with the last-row flag true.
			apply(definedName.GetWorksheet().GetSelection().GetSubRange(row, definedName.Range.FirstColumn(), row, definedName.Range.LastColumn()), row - definedName.Range.FirstRow() + 1, row == definedName.Range.LastRow());
		}
	}

	/// <summary>
	/// Gives one row thin top and bottom borders. The first and last rows use a darker grey (117,
	/// 113, 113), and inner rows a lighter grey (208, 206, 206). Each cell side is changed only
	/// while its line style is None, so repeated calls or earlier styling are not overwritten.
	/// </summary>
	private static void DrawGreyBorders(CellRange range, int col, bool last_col)
	{
		// Cells are fetched through the worksheet's selection using the sub-range's first row.
		// Because ApplyRowStyles passes one-row sub-ranges, this is the only row handled.
		Worksheet ws = range.Context();

		// Position 1 is the first row and last_col marks the final one. A single-row range meets
		// both conditions and is handled once by this branch.
		if (col == 1 || last_col)
		{
			for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
			{
				// The colour is set only together with a new Thin line. A side that already has a
				// line style keeps both its style and its colour. Adjacent rows each set their own
				// top and bottom sides, so the bottom of one row and the top of the next are
				// separate cell borders.
				if (ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].LineStyle() == BorderStyle3.None)
				{
					ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
					ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(117, 113, 113));
				}
				if (ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].LineStyle() == BorderStyle3.None)
				{
					ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(117, 113, 113));
				}

			}
			// Returning here keeps edge rows to the darker grey alone; inner-row handling below is
			// never reached for them.
			return;
		}
		// Inner rows get the lighter grey on the same two sides, again only where no border exists
		// yet.
		for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
		{
			if (ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].LineStyle() == BorderStyle3.None)
			{
				ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(208, 206, 206));
			}
			if (ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].LineStyle() == BorderStyle3.None)
			{
				ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
				ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(208, 206, 206));
			}
		}
	}
	/// <summary>
	/// Follows the same structure as DrawGreyBorders with blue shades. The first and last rows get
	/// a medium blue (91, 155, 213) and inner rows a pale blue (221, 235, 247). Only sides without
	/// an existing line style are changed.
	/// </summary>
	private static void DrawBlueBorders(CellRange range, int col, bool last_col)
	{
		Worksheet ws = range.Context();

		// Edge rows, including both ends of a single-row range, take the stronger blue.
		if (col == 1 || last_col)
		{
			for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
			{
				// Checking for None first leaves borders drawn by earlier styling or by the user
				// in place. Applying the style twice therefore changes nothing the second time.
				if (ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].LineStyle() == BorderStyle3.None)
				{
					ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
					ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(91, 155, 213));
				}
				if (ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].LineStyle() == BorderStyle3.None)
				{
					ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
					ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(91, 155, 213));
				}

			}
			// Edge rows are finished here and never receive the pale inner-row colour.
			return;
		}
		// Inner rows, those with position greater than 1 that are not last, get the pale blue top
		// and bottom lines.
		for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
		{
			if (ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].LineStyle() == BorderStyle3.None)
			{
				ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
				ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(221, 235, 247));
			}
			if (ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].LineStyle() == BorderStyle3.None)
			{
				ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
				ws.GetSelection().GetCell(range.FirstRow(), column).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(221, 235, 247));
			}
		}
	}
}
