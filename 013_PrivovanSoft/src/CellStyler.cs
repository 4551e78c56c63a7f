/*
 * Applies a pivot table's visual style to its cells one worksheet row at a time, picking a
 * formatting routine from the table's style name. RenderRows walks the row indexes of the table's
 * Range from top to bottom and, for each one, takes a one-row slice of the parent sheet's cells
 * spanning the table's columns. It passes that slice to the helper mapped to StyleName, together
 * with the row's 1-based position inside the table and a flag marking the table's last row. A
 * style name with no matching case makes no helper call for any row.
 */
using PrivovanSoft.Excel;
using System;

internal sealed partial class CellStyler
{
	/// <summary>
	/// Returns nothing; its only effect is through the helper calls, which receive ranges of
	/// pivotTable.Parent's cells. There are 84 cases: Dark1 to Dark28, Light1 to Light28 and
	/// Medium1 to Medium28. Each calls a different helper with the same three argument expressions,
	/// so supporting another style name means adding one more case built the same way.
	/// </summary>
	public static void RenderRows(PivotTable pivotTable)
	{
		// Both bounds are inclusive, so a Range covering rows 4 to 7 runs four passes (i = 4, 5,
		// 6, 7). If FirstRowIndex is greater than LastRowIndex, the body never runs and no helper
		// is called. Rows are visited strictly from first to last, so a helper call for row i
		// always happens after the calls for all rows above it in the table.
		for (int i = pivotTable.Range.FirstRowIndex; i <= pivotTable.Range.LastRowIndex; i++)
		{
			// A C# switch on a string compares ordinally and is case-sensitive, so
			// "pivotstyledark1" matches nothing. A null StyleName also matches no case and throws
			// nothing here. Because there is no default branch, an unrecognised or null name skips
			// every row silently. The switch sits inside the loop, so StyleName is read and
			// matched again for every row.
			switch (pivotTable.StyleName)
			{
				// Every case builds the same three arguments. First, GetSubrange is given i as
				// both start and end row, with the table's first and last column indexes, which
				// yields one row across the table's full width. Second, i - FirstRowIndex + 1
				// turns the sheet row into a 1-based table row number. Third, i == LastRowIndex
				// marks the last row. For a Range with rows 4 to 7 and columns 2 to 5, i = 4 gives
				// GetSubrange(4, 2, 4, 5), row number 1 and false, while i = 7 gives
				// GetSubrange(7, 2, 7, 5), row number 4 and true. In a one-row table, row number 1
				// and the last-row flag arrive together on the same call.
				case "PivotStyleDark1": CellStyler.ApplyMidGreyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark2": CellStyler.ApplyNavyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Dark1 to Dark5 call the helpers named Apply...Style. ApplyMidGreyStyle (Dark1)
				// and ApplyDarkGreyStyle (Dark4) are separate methods, and both are separate from
				// ApplyGreyStyle, which Medium25 uses.
				case "PivotStyleDark3": CellStyler.ApplyRustStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark4": CellStyler.ApplyDarkGreyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark5": CellStyler.ApplyGoldStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Dark6 to Dark12 switch to helpers named Format...HeaderRow instead of Apply...,
				// but the arguments are built exactly as in the other cases.
				case "PivotStyleDark6": CellStyler.FormatBlueHeaderRow(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark7": CellStyler.FormatGreenHeaderRow(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Dark8's FormatGreyGridHeaderRow is a different method from ApplyGreyGridBorders,
				// which Light22 uses. Check which one a change is meant to reach.
				case "PivotStyleDark8": CellStyler.FormatGreyGridHeaderRow(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark9": CellStyler.FormatLightBlueHeaderRow(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark10": CellStyler.FormatOrangeHeaderRow(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark11": CellStyler.FormatLightGreyHeaderRow(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark12": CellStyler.FormatYellowHeaderRow(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Dark13 to Dark21 use helpers whose names end in Header, with no Style suffix.
				// ApplyOrangeHeader, used here by Dark17, is not the same method as
				// ApplyOrangeHeaderStyle, used by Light10.
				case "PivotStyleDark13": CellStyler.ApplyLightBlueHeader(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark14": CellStyler.ApplyLightGreenHeader(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark15": CellStyler.ApplyDarkGreyHeader(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark16": CellStyler.ApplyBlueHeader(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark17": CellStyler.ApplyOrangeHeader(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark18": CellStyler.ApplyGreyHeader(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark19": CellStyler.ApplyGoldHeader(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark20": CellStyler.ApplyDarkBlueHeader(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark21": CellStyler.ApplyGreenHeader(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Dark22 to Dark26 call ApplyWhiteBorderStyle and then the four Apply...TableStyle
				// helpers. The TableTheme helpers used by the Medium cases are different methods.
				case "PivotStyleDark22": CellStyler.ApplyWhiteBorderStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark23": CellStyler.ApplyBlueTableStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark24": CellStyler.ApplyOrangeTableStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark25": CellStyler.ApplyGreyTableStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark26": CellStyler.ApplyGoldTableStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Dark27 and Dark28 call ApplyBlueHeader2 and ApplyGreenHeader2. These are
				// distinct from ApplyBlueHeader (Dark16) and ApplyGreenHeader (Dark21), so the
				// trailing digit has to be kept when these calls are edited or renamed.
				case "PivotStyleDark27": CellStyler.ApplyBlueHeader2(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleDark28": CellStyler.ApplyGreenHeader2(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// The Light cases begin here. Light1 to Light9 map to helpers named ...Borders.
				// Light8 and Light9 use the Thick variants, which are separate from
				// ApplyNeutralGrayBorders (Light4) and ApplyLightBlueBorders (Light2).
				case "PivotStyleLight1": CellStyler.ApplyWarmGrayBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight2": CellStyler.ApplyLightBlueBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight3": CellStyler.ApplyOrangeBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight4": CellStyler.ApplyNeutralGrayBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight5": CellStyler.ApplyGoldBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight6": CellStyler.ApplyDarkBlueBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight7": CellStyler.ApplyGreenBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight8": CellStyler.ApplyThickGrayBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight9": CellStyler.ApplyThickBlueBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight10": CellStyler.ApplyOrangeHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Light11 calls ApplyGrayHeaderStyle2, while Medium11 calls ApplyGrayHeaderStyle
				// without a suffix. Neighbouring style numbers in different sections therefore
				// reach different methods.
				case "PivotStyleLight11": CellStyler.ApplyGrayHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// The numeric suffixes on the gold header helpers do not follow section or style
				// order. Light12 uses ApplyGoldHeaderStyle, Medium12 uses ApplyGoldHeaderStyle2
				// and Light19 uses ApplyGoldHeaderStyle3.
				case "PivotStyleLight12": CellStyler.ApplyGoldHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// The blue header helpers follow the same uneven numbering. Light20 calls
				// ApplyBlueHeaderStyle, this case (Light13) calls ApplyBlueHeaderStyle2, and
				// Medium13 calls ApplyBlueHeaderStyle3.
				case "PivotStyleLight13": CellStyler.ApplyBlueHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// The green header helpers mirror the blue ones. Light21 uses
				// ApplyGreenHeaderStyle, Light14 uses ApplyGreenHeaderStyle2 and Medium14 uses
				// ApplyGreenHeaderStyle3.
				case "PivotStyleLight14": CellStyler.ApplyGreenHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Light15 and Light16 are the only cases that call helpers named ...RowStyle.
				case "PivotStyleLight15": CellStyler.ApplyLightGrayRowStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight16": CellStyler.ApplyLightBlueRowStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight17": CellStyler.ApplySalmonHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// This helper spells Grey, whereas Light15's ApplyLightGrayRowStyle and Light11's
				// ApplyGrayHeaderStyle2 spell Gray. A text search for either spelling alone misses
				// some of the grey helpers.
				case "PivotStyleLight18": CellStyler.ApplyLightGreyHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight19": CellStyler.ApplyGoldHeaderStyle3(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight20": CellStyler.ApplyBlueHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight21": CellStyler.ApplyGreenHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Light22 to Light28 call the ...GridBorders helpers, one per colour. They are
				// separate from the plain ...Borders helpers used by Light1 to Light9, such as
				// ApplyGoldGridBorders here versus ApplyGoldBorders for Light5.
				case "PivotStyleLight22": CellStyler.ApplyGreyGridBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight23": CellStyler.ApplyBlueGridBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight24": CellStyler.ApplyOrangeGridBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight25": CellStyler.ApplySilverGridBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight26": CellStyler.ApplyGoldGridBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight27": CellStyler.ApplyDarkBlueGridBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleLight28": CellStyler.ApplyGreenGridBorders(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// The Medium cases begin here. Medium1 calls ApplyStripedTableStyle, and Medium2
				// to Medium10 call helpers named ...TableTheme.
				case "PivotStyleMedium1": CellStyler.ApplyStripedTableStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium2": CellStyler.ApplyBlueTableTheme(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium3": CellStyler.ApplyOrangeTableTheme(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium4": CellStyler.ApplyGrayTableTheme(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium5": CellStyler.ApplyGoldTableTheme(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium6": CellStyler.ApplyNavyTableTheme(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium7": CellStyler.ApplyGreenTableTheme(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium8": CellStyler.ApplyGraphiteTableTheme(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium9": CellStyler.ApplySkyTableTheme(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium10": CellStyler.ApplyPeachTableTheme(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Medium11 to Medium14 go back to the ...HeaderStyle naming of the Light cases,
				// with the suffixes described at Light11 to Light14.
				case "PivotStyleMedium11": CellStyler.ApplyGrayHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium12": CellStyler.ApplyGoldHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium13": CellStyler.ApplyBlueHeaderStyle3(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium14": CellStyler.ApplyGreenHeaderStyle3(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Medium15 to Medium21 map to the ApplyBlackHeader...BodyStyle helpers, one per
				// body colour. Medium18's ApplyBlackHeaderGreyBorderBodyStyle and Medium15's
				// ApplyBlackHeaderGreyBodyStyle are two different methods.
				case "PivotStyleMedium15": CellStyler.ApplyBlackHeaderGreyBodyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium16": CellStyler.ApplyBlackHeaderLightBlueBodyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium17": CellStyler.ApplyBlackHeaderPeachBodyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium18": CellStyler.ApplyBlackHeaderGreyBorderBodyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium19": CellStyler.ApplyBlackHeaderGoldBodyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium20": CellStyler.ApplyBlackHeaderBlueBodyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium21": CellStyler.ApplyBlackHeaderGreenBodyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Medium22 and Medium23 are the only cases that call ...BandedRowsStyle helpers.
				// Like every other case, they receive the 1-based table row number, not the sheet
				// row index.
				case "PivotStyleMedium22": CellStyler.ApplyGreyBandedRowsStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium23": CellStyler.ApplyBlueBandedRowsStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// Medium24 to Medium28 use the shortest helper names. ApplyOrangeStyle is distinct
				// from ApplyOrangeHeader, ApplyOrangeHeaderStyle, ApplyOrangeBorders,
				// ApplyOrangeGridBorders, ApplyOrangeTableStyle and ApplyOrangeTableTheme.
				case "PivotStyleMedium24": CellStyler.ApplyOrangeStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium25": CellStyler.ApplyGreyStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium26": CellStyler.ApplyYellowStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				case "PivotStyleMedium27": CellStyler.ApplyBlueStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
				// This is the last case. Any name not listed above, including Medium29 or a name
				// from another family, falls through the switch without a call, and the loop moves
				// on to the next row.
				case "PivotStyleMedium28": CellStyler.ApplyGreenStyle(pivotTable.Parent.Cells.GetSubrange(i, pivotTable.Range.FirstColumnIndex, i, pivotTable.Range.LastColumnIndex), i - pivotTable.Range.FirstRowIndex + 1, i == pivotTable.Range.LastRowIndex);
					break;
			}
		}
	}
}
