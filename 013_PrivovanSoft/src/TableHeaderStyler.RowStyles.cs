/*
 * Each method in this part of the partial class styles one row of a table on an Excel worksheet,
 * and each one handles a different colour scheme. A method takes the row's range, its 1-based
 * position in the table (rowNumber) and whether it is the final row. Each method reads the
 * worksheet from the range and walks the columns from FirstColumnIndex to LastColumnIndex on the
 * row at FirstRowIndex. Every fill and border write is guarded, so it happens only where that
 * property is still None. As a result, formatting that is already on a cell always wins, and
 * calling a method twice changes nothing the second time. The first six methods share one layout
 * and differ only in their colours, while the last two draw a different border pattern.
 */
using PrivovanSoft.Excel;

internal sealed partial class TableHeaderStyler
{
    /// <summary>
    /// Applies the light blue scheme to the row at range.FirstRowIndex. Even rows get a solid band
    /// fill of (217,225,242). The first row gets a top and a bottom border, and the last row gets a
    /// bottom border. Every row gets left and right borders on every cell, all thin and in
    /// (68,114,196). Rows below FirstRowIndex in a multi-row range are not touched, so callers pass
    /// one row per call. If FirstColumnIndex is greater than LastColumnIndex, every loop is skipped
    /// and nothing changes.
    /// </summary>
    private static void ApplyLightBlueRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        // The worksheet comes from the range, and every later read and write goes through
        // worksheet.Cells indexed as [row, column].
        ExcelWorksheet worksheet = range.Z();
        // Alternate banding keys off rowNumber, not off the sheet row. With rowNumber 1, 2, 3, 4,
        // only 2 and 4 are filled. A rowNumber of 0 also counts as even and gets the band.
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                // Only a cell with no fill gets the band colour, so a fill set earlier by the
                // caller or by another method is kept.
                if (worksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(217, 225, 242));
                }
            }
        }
        // The first table row is framed above and below. Because rowNumber 1 is odd, this row
        // never receives the band fill.
        if (rowNumber == 1)
        {
            for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
            {
                // Each side is checked on its own, so a cell that already has a bottom border but
                // no top border still gets its top line.
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(68, 114, 196);
                }
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(68, 114, 196);
                }
            }
        }
        // Only the bottom edge closes the table here. If the table has a single row, rowNumber is
        // 1 and isLastRow is true. The bottom border was already set in the first-row block, so
        // the None check here skips it.
        if (isLastRow)
        {
            for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
            {
                if (worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(68, 114, 196);
                }
            }
        }
        // This loop runs for every row whatever its position. Both the left and right sides are
        // set on every cell, so the row shows vertical lines between every pair of columns as well
        // as on the outer edges.
        for (int l = range.FirstColumnIndex; l <= range.LastColumnIndex; l++)
        {
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(68, 114, 196);
            }
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(68, 114, 196);
            }
        }
    }

    /// <summary>
    /// Applies the orange scheme to one row, with the same steps as the light blue method. The band
    /// fill is (252,228,214) and all borders are thin (237,125,49). Only the row at
    /// range.FirstRowIndex is changed.
    /// </summary>
    private static void ApplyOrangeRowStyle2(CellRange range, int rowNumber, bool isLastRow)
    {
        ExcelWorksheet worksheet = range.Z();
        // Even rowNumber values get the band. Odd values, including the first row, keep whatever
        // fill they already have.
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (worksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(252, 228, 214));
                }
            }
        }
        // The first row gets orange lines on both its top and bottom edges, and only on sides that
        // are still blank.
        if (rowNumber == 1)
        {
            for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
            {
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(237, 125, 49);
                }
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(237, 125, 49);
                }
            }
        }
        // This bottom line marks the end of the table. It is skipped wherever a bottom border
        // already exists, including one set just above for a one-row table.
        if (isLastRow)
        {
            for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
            {
                if (worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(237, 125, 49);
                }
            }
        }
        // Left and right borders go on every cell of every row, giving vertical lines at each
        // column boundary.
        for (int l = range.FirstColumnIndex; l <= range.LastColumnIndex; l++)
        {
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(237, 125, 49);
            }
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(237, 125, 49);
            }
        }
    }

    /// <summary>
    /// Applies the gray scheme to one row, with the same layout as the light blue method. The band
    /// fill is (237,237,237) and all borders are thin (165,165,165). Existing fills and borders on
    /// the row are never replaced.
    /// </summary>
    private static void ApplyGrayRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        ExcelWorksheet worksheet = range.Z();
        // Banding depends only on rowNumber being even. For example, rows 2, 4 and 6 of the table
        // get the gray fill.
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (worksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(237, 237, 237));
                }
            }
        }
        // The header row's top and bottom edges are drawn. Rows after the first get no top or
        // bottom border here unless they are the last row.
        if (rowNumber == 1)
        {
            for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
            {
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(165, 165, 165);
                }
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(165, 165, 165);
                }
            }
        }
        // For the final row, only the bottom edge is added, which closes the table's outline.
        if (isLastRow)
        {
            for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
            {
                if (worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(165, 165, 165);
                }
            }
        }
        // Every cell gets its left and right sides set, so interior column lines appear on all
        // rows, not only on the edges.
        for (int l = range.FirstColumnIndex; l <= range.LastColumnIndex; l++)
        {
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(165, 165, 165);
            }
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(165, 165, 165);
            }
        }
    }

    /// <summary>
    /// Applies the gold scheme to one row, with the same steps as the other banded methods. The
    /// band fill is (255,242,204) and all borders are thin (255,192,0). Only blank fill and border
    /// properties on the row at FirstRowIndex are written.
    /// </summary>
    private static void ApplyGoldRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        ExcelWorksheet worksheet = range.Z();
        // Even table rows get the pale band. rowNumber is taken as given, so a caller counting
        // from 0 would shift which rows are banded.
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (worksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(255, 242, 204));
                }
            }
        }
        // The header row is bounded above and below by a line in the border colour.
        if (rowNumber == 1)
        {
            for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
            {
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 192, 0);
                }
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(255, 192, 0);
                }
            }
        }
        // The last row gets a closing bottom border unless one is already present.
        if (isLastRow)
        {
            for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
            {
                if (worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 192, 0);
                }
            }
        }
        // Vertical lines are added on both sides of every cell in every row.
        for (int l = range.FirstColumnIndex; l <= range.LastColumnIndex; l++)
        {
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(255, 192, 0);
            }
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(255, 192, 0);
            }
        }
    }

    /// <summary>
    /// Applies the pale blue scheme to one row. The band fill is (221,235,247) and all borders are
    /// thin (91,155,213). The order of steps and the rules match the light blue method: band even
    /// rows, frame the first row above and below, close the last row at the bottom, and line every
    /// column.
    /// </summary>
    private static void ApplyPaleBlueRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        ExcelWorksheet worksheet = range.Z();
        // Only even rowNumber values are filled, and only in cells that have no fill yet.
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (worksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(221, 235, 247));
                }
            }
        }
        // The first row gets top and bottom lines, and each side is checked separately.
        if (rowNumber == 1)
        {
            for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
            {
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(91, 155, 213);
                }
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(91, 155, 213);
                }
            }
        }
        // The final row's bottom edge is added. A bottom edge set by the first-row block for a
        // one-row table is left as it is.
        if (isLastRow)
        {
            for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
            {
                if (worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(91, 155, 213);
                }
            }
        }
        // Left and right borders are placed on each cell, which draws all the interior column
        // boundaries.
        for (int l = range.FirstColumnIndex; l <= range.LastColumnIndex; l++)
        {
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(91, 155, 213);
            }
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(91, 155, 213);
            }
        }
    }

    /// <summary>
    /// Applies the green scheme to one row, with the same structure as the other banded methods.
    /// The band fill is (226,239,218) and all borders are thin (112,173,71). Cells that already
    /// carry a fill or border on a given side keep it.
    /// </summary>
    private static void ApplyGreenRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        ExcelWorksheet worksheet = range.Z();
        // The green band goes only on even table rows.
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (worksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(226, 239, 218));
                }
            }
        }
        // The header row is closed on top and bottom in green.
        if (rowNumber == 1)
        {
            for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
            {
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(112, 173, 71);
                }
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, j].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(112, 173, 71);
                }
            }
        }
        // The last row gets its bottom line here, which completes the outer frame with the first
        // row's top.
        if (isLastRow)
        {
            for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
            {
                if (worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(112, 173, 71);
                }
            }
        }
        // Every cell of every row gets left and right borders, so the grid shows all column lines.
        for (int l = range.FirstColumnIndex; l <= range.LastColumnIndex; l++)
        {
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(112, 173, 71);
            }
            if (worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, l].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(112, 173, 71);
            }
        }
    }

    /// <summary>
    /// Applies the black scheme, which follows a different pattern from the banded methods. The
    /// first row gets a solid black fill and even rows get a (217,217,217) band. On every row, each
    /// cell gets top and bottom borders, while left and right borders go only on the outermost
    /// columns. All borders are thin black, and as elsewhere only properties still set to None are
    /// written.
    /// </summary>
    private static void ApplyBlackRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        ExcelWorksheet worksheet = range.Z();
        // The header fill is written before the banding block. Since 1 is odd, the two fills never
        // compete for the same row. If a header cell already had a fill, it is kept rather than
        // turned black.
        if (rowNumber == 1)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (worksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(0, 0, 0));
                }
            }
        }
        // Even rows get the light gray band in cells that still have no fill.
        if (rowNumber % 2 == 0)
        {
            for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
            {
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(217, 217, 217));
                }
            }
        }
        // Unlike the banded methods, every row gets top and bottom lines on every cell, so there
        // is a horizontal line between each pair of rows.
        for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
        {
            if (worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(0, 0, 0);
            }
            if (worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(0, 0, 0);
            }
            // The left side is set only on the first column. For columns 2 to 4, only column 2
            // gets a left line, so the interior columns have no vertical dividers.
            if (k == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(0, 0, 0);
            }
            // The right side is set only on the last column. When the range has a single column,
            // that cell matches both tests and gets both side lines.
            if (k == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Applies a blue header scheme with the same layout as the black method. The first row gets a
    /// solid (68,114,196) fill and even rows get a (217,225,242) band. Every cell gets
    /// (142,169,219) top and bottom lines, and only the outermost columns get left and right lines.
    /// The header fill uses the same colour as the light blue method's borders, and the band uses
    /// the same colour as that method's fill.
    /// </summary>
    private static void ApplyBlueHeaderStyle2(CellRange range, int rowNumber, bool isLastRow)
    {
        ExcelWorksheet worksheet = range.Z();
        // The header colour goes only on the first table row and only into cells without a fill.
        if (rowNumber == 1)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (worksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SkiaSharp.SKColor(68, 114, 196));
                }
            }
        }
        // This runs after the header block. Because rowNumber 1 is odd, the header never gets the
        // band colour, and the None check would keep the header fill in any case.
        if (rowNumber % 2 == 0)
        {
            for (int j = range.FirstColumnIndex; j <= range.LastColumnIndex; j++)
            {
                if (worksheet.Cells[range.FirstRowIndex, j].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, j].Style.Fill.SetSolid(new SkiaSharp.SKColor(217, 225, 242));
                }
            }
        }
        // Horizontal lines are drawn above and below every cell of every row, each one only if
        // that side is still blank.
        for (int k = range.FirstColumnIndex; k <= range.LastColumnIndex; k++)
        {
            if (worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(142, 169, 219);
            }
            if (worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(142, 169, 219);
            }
            // Only the leftmost cell gets a left border, which gives the outer vertical edge on
            // that side.
            if (k == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(142, 169, 219);
            }
            // Only the rightmost cell gets a right border. A one-column range gets both side lines
            // on its single cell.
            if (k == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, k].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(142, 169, 219);
            }
        }
    }
}
