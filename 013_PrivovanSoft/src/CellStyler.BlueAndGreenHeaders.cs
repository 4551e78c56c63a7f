using PrivovanSoft.Excel;
using SkiaSharp;

internal sealed partial class CellStyler
{
    /// <summary>
    /// Styles only the first row of the range, across every column. rowCount only decides the
    /// last-column fill and the bottom border. A fill or border is set only while it is None, so
    /// existing formatting is kept and a repeated call changes nothing.
    /// </summary>
    private static void ApplyBlueHeader2(CellRange range, int rowCount, bool drawTopBorder)
    {
        // The cast requires range to be an ExcelRange; any other CellRange throws
        // InvalidCastException.
        var worksheet = ((ExcelRange)range).GetWorksheet();

        const byte headerFillR = 48;
        const byte headerFillG = 84;
        const byte headerFillB = 150;

        const byte borderColorR = 255;
        const byte borderColorG = 255;
        const byte borderColorB = 255;

        // Bounds are inclusive. In a single-column range that column is the last one: it gets the
        // last-column fill when rowCount != 1, and never a right border.
        int lastColumnIndex = range.LastColumnIndex;
        int firstRowIndex = range.FirstRowIndex;

        for (int i = range.FirstColumnIndex; i <= lastColumnIndex; i++)
        {
            var cell = worksheet.Cells[firstRowIndex, i];
            var style = cell.Style;

            // Apply default fill if no fill is specified.
            if (style.Fill.FillStyle == FillStyle.None)
            {
                // When rowCount is 1 every column, the last included, gets RGB 48,84,150, and each
                // cell gets a thick white bottom border.
                if (i == lastColumnIndex && rowCount != 1)
                {
                    // Different default color for the last column (but not for 'rowCount == 1').
                    style.Fill.SetSolid(new SKColor(68, 114, 196));
                }
                else
                {
                    // Default fill color for other cells.
                    style.Fill.SetSolid(new SKColor(headerFillR, headerFillG, headerFillB));
                }
            }

            var borders = style.Borders;

            // Bottom border, only when rowCount == 1 and if border is not set.
            if (rowCount == 1)
            {
                var bottomBorder = borders[SingleBorder.Bottom];
                if (bottomBorder.LineStyle == LineStyle.None)
                {
                    bottomBorder.LineStyle = LineStyle.Thick;
                    bottomBorder.LineColor = new SKColor(borderColorR, borderColorG, borderColorB);
                }
            }

            // Top border under condition drawTopBorder, if border is not set.
            if (drawTopBorder)
            {
                var topBorder = borders[SingleBorder.Top];
                if (topBorder.LineStyle == LineStyle.None)
                {
                    topBorder.LineStyle = LineStyle.Thick;
                    topBorder.LineColor = new SKColor(borderColorR, borderColorG, borderColorB);
                }
            }

            // Right border only for non-last columns, if border is not set.
            if (i != lastColumnIndex)
            {
                var rightBorder = borders[SingleBorder.Right];
                if (rightBorder.LineStyle == LineStyle.None)
                {
                    // The thin white right border separates adjacent header cells. The last column
                    // gets none, so the range's outer edge stays unset.
                    rightBorder.LineStyle = LineStyle.Thin;
                    rightBorder.LineColor = new SKColor(borderColorR, borderColorG, borderColorB);
                }
            }
        }
    }

    /// <summary>
    /// Same rules as ApplyBlueHeader2; only the fills differ (84,130,53 and 112,173,71 for the last
    /// column). Keep the two in step when changing either.
    /// </summary>
    private static void ApplyGreenHeader2(CellRange range, int rowCount, bool drawTopBorder)
    {
        var worksheet = ((ExcelRange)range).GetWorksheet();

        const byte headerFillR = 84;
        const byte headerFillG = 130;
        const byte headerFillB = 53;

        const byte borderColorR = 255;
        const byte borderColorG = 255;
        const byte borderColorB = 255;

        int lastColumnIndex = range.LastColumnIndex;
        int firstRowIndex = range.FirstRowIndex;

        for (int i = range.FirstColumnIndex; i <= lastColumnIndex; i++)
        {
            var cell = worksheet.Cells[firstRowIndex, i];
            var style = cell.Style;

            // Apply default fill if no fill is specified.
            if (style.Fill.FillStyle == FillStyle.None)
            {
                if (i == lastColumnIndex && rowCount != 1)
                {
                    // Different color for the last cell (except rowCount == 1).
                    style.Fill.SetSolid(new SKColor(112, 173, 71));
                }
                else
                {
                    // Default fill color.
                    style.Fill.SetSolid(new SKColor(headerFillR, headerFillG, headerFillB));
                }
            }

            var borders = style.Borders;

            // Bottom border only when rowCount == 1 (if not already set).
            if (rowCount == 1)
            {
                var bottomBorder = borders[SingleBorder.Bottom];
                if (bottomBorder.LineStyle == LineStyle.None)
                {
                    bottomBorder.LineStyle = LineStyle.Thick;
                    bottomBorder.LineColor = new SKColor(borderColorR, borderColorG, borderColorB);
                }
            }

            // Top border under condition drawTopBorder (if not already set).
            if (drawTopBorder)
            {
                var topBorder = borders[SingleBorder.Top];
                if (topBorder.LineStyle == LineStyle.None)
                {
                    topBorder.LineStyle = LineStyle.Thick;
                    topBorder.LineColor = new SKColor(borderColorR, borderColorG, borderColorB);
                }
            }

            // Right border only for non-last columns (if not already set).
            if (i != lastColumnIndex)
            {
                var rightBorder = borders[SingleBorder.Right];
                if (rightBorder.LineStyle == LineStyle.None)
                {
                    rightBorder.LineStyle = LineStyle.Thin;
                    rightBorder.LineColor = new SKColor(borderColorR, borderColorG, borderColorB);
                }
            }
        }
    }
}
