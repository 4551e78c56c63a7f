/*
 * Draws borders on the first row of a cell range, using preset pairs of a strong color and a light
 * color. Each preset method passes its pair to one of two painters, a thin one and a thick one.
 * Both painters write each side through SetBorderIfNone, which keeps any border already on a cell.
 * Level 1 or the highlight flag selects the strong treatment; any other level gets the light one.
 */
using PrivovanSoft.Excel;
using SkiaSharp;

internal sealed partial class CellStyler {
	private static void ApplyWarmGrayBorders(CellRange range, int level, bool highlight) {
		ApplyRowBorders(range, level, highlight, new SKColor(117, 113, 113), new SKColor(208, 206, 206));
	}

	private static void ApplyLightBlueBorders(CellRange range, int level, bool highlight) {
		ApplyRowBorders(range, level, highlight, new SKColor(91, 155, 213), new SKColor(221, 235, 247));
	}

	private static void ApplyOrangeBorders(CellRange range, int level, bool highlight) {
		ApplyRowBorders(range, level, highlight, new SKColor(237, 125, 49), new SKColor(252, 228, 214));
	}

	private static void ApplyNeutralGrayBorders(CellRange range, int level, bool highlight) {
		ApplyRowBorders(range, level, highlight, new SKColor(165, 165, 165), new SKColor(237, 237, 237));
	}

	private static void ApplyGoldBorders(CellRange range, int level, bool highlight) {
		ApplyRowBorders(range, level, highlight, new SKColor(255, 192, 0), new SKColor(255, 242, 204));
	}

	private static void ApplyDarkBlueBorders(CellRange range, int level, bool highlight) {
		ApplyRowBorders(range, level, highlight, new SKColor(68, 114, 196), new SKColor(217, 225, 242));
	}

	private static void ApplyGreenBorders(CellRange range, int level, bool highlight) {
		ApplyRowBorders(range, level, highlight, new SKColor(112, 173, 71), new SKColor(226, 239, 218));
	}

	private static void ApplyThickGrayBorders(CellRange range, int level, bool highlight) {
		ApplyThickRowBorders(range, level, highlight, new SKColor(128, 128, 128), new SKColor(217, 217, 217));
	}

	private static void ApplyThickBlueBorders(CellRange range, int level, bool highlight) {
		ApplyThickRowBorders(range, level, highlight, new SKColor(91, 155, 213), new SKColor(221, 235, 247));
	}

	/// <summary>
	/// Only the row at FirstRowIndex is touched. For example, level 2 without highlight draws thin
	/// top and bottom lines in lightColor on every column.
	/// </summary>
	private static void ApplyRowBorders(CellRange range, int level, bool highlight, SKColor strongColor, SKColor lightColor) {
		// The cast requires the range to be an ExcelRange at runtime, because borders are written
		// cell by cell through the worksheet.
		ExcelWorksheet sheet = ((ExcelRange)range).GetSheet();
		int row = range.FirstRowIndex;
		SKColor color = (level == 1 || highlight) ? strongColor : lightColor;
		for (int col = range.FirstColumnIndex; col <= range.LastColumnIndex; col++) {
			SetBorderIfNone(sheet, row, col, SingleBorder.Bottom, LineStyle.Thin, color);
			SetBorderIfNone(sheet, row, col, SingleBorder.Top, LineStyle.Thin, color);
		}
	}

	/// <summary>
	/// With level 1 or highlight, the row gets thick top and bottom lines, a thick left edge on the
	/// first column and a thick right edge on the last column, all in lineColor.
	/// </summary>
	private static void ApplyThickRowBorders(CellRange range, int level, bool highlight, SKColor lineColor, SKColor lightColor) {
		ExcelWorksheet sheet = ((ExcelRange)range).GetSheet();
		int row = range.FirstRowIndex;
		if (level == 1 || highlight) {
			for (int col = range.FirstColumnIndex; col <= range.LastColumnIndex; col++) {
				// In a one-column range, the first and last column are the same cell. The thick
				// left line is written first, so the thin left call that follows is skipped.
				if (col == range.FirstColumnIndex)
					SetBorderIfNone(sheet, row, col, SingleBorder.Left, LineStyle.Thick, lineColor);
				if (col == range.LastColumnIndex)
					SetBorderIfNone(sheet, row, col, SingleBorder.Left, LineStyle.Thin, lineColor);
				if (col == range.LastColumnIndex)
					SetBorderIfNone(sheet, row, col, SingleBorder.Right, LineStyle.Thick, lineColor);
				SetBorderIfNone(sheet, row, col, SingleBorder.Bottom, LineStyle.Thick, lineColor);
				SetBorderIfNone(sheet, row, col, SingleBorder.Top, LineStyle.Thick, lineColor);
			}
			return;
		}
		// Without level 1 or highlight, top and bottom lines are thin and use lightColor, while
		// the thin left line on the last column uses lineColor.
		for (int col = range.FirstColumnIndex; col <= range.LastColumnIndex; col++) {
			// The first cell is filled only while its fill style is still the default, so an
			// existing fill is kept.
			if (col == range.FirstColumnIndex && sheet.Cells[row, col].Style.Fill.FillStyle == default)
				sheet.Cells[row, col].Style.Fill.SetSolid(lightColor);
			if (col == range.LastColumnIndex)
				SetBorderIfNone(sheet, row, col, SingleBorder.Left, LineStyle.Thin, lineColor);
			SetBorderIfNone(sheet, row, col, SingleBorder.Bottom, LineStyle.Thin, lightColor);
			SetBorderIfNone(sheet, row, col, SingleBorder.Top, LineStyle.Thin, lightColor);
		}
	}

	/// <summary>
	/// Writes one side only when its LineStyle is None. Calling it again for the same side changes
	/// nothing.
	/// </summary>
	private static void SetBorderIfNone(ExcelWorksheet sheet, int row, int col, SingleBorder side, LineStyle lineStyle, SKColor color) {
		var border = sheet.Cells[row, col].Style.Borders[side];
		if (border.LineStyle != LineStyle.None)
			return;
		sheet.Cells[row, col].Style.Borders[side].LineStyle = lineStyle;
		sheet.Cells[row, col].Style.Borders[side].LineColor = color;
	}
}
