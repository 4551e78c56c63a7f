/*
 * Styles one row of a worksheet range as part of a table look by setting solid fills and thin
 * borders on its cells. Each static method gets the sheet behind the range and walks the range's
 * first row from its first to its last column. The caller passes rowNumber, the row's position in
 * the table, and it decides which pieces are drawn. Some looks fill even rows and draw lines above
 * and below row 1. Others fill only row 1 and draw a box around whatever row they get. A fill or
 * border edge is written only where the cell still has none, so formatting already on a cell is
 * kept.
 */
using PrivovanSoft.Excel;

internal sealed partial class TableHeaderStyler
{
    /// <summary>
    /// Gives a row a banded look. Even rowNumber values get the method's fill, row 1 gets top and
    /// bottom lines, and withBottomBorder adds a bottom line on any row. For example, rowNumber 3
    /// with withBottomBorder false leaves the cells untouched, and rowNumber 4 gets only the fill.
    /// Borders use a different color from the fill.
    /// </summary>
    static void ApplyBlueLightHeader(PrivovanSoft.Excel.CellRange range, int rowNumber, bool withBottomBorder)
    {
        // The cast throws InvalidCastException if the CellRange passed in is not an ExcelRange,
        // because the sheet is reached only through ExcelRange.GetSheet. Cells are then addressed
        // through the sheet by row and column index, not through the range.
        PrivovanSoft.Excel.ExcelWorksheet worksheet = ((PrivovanSoft.Excel.ExcelRange)range).GetSheet();
        // Banding test: 2, 4, 6 pass, and so do 0 and negative even numbers, since -2 % 2 is 0 in
        // C#. Row 1 is odd, so the first row never gets this fill here.
        if (rowNumber % 2 == 0)
        {
            // Only range.FirstRowIndex is styled, across the columns from FirstColumnIndex to
            // LastColumnIndex inclusive. Any further rows of a multi-row range are not touched,
            // and if LastColumnIndex is below FirstColumnIndex the loop does not run.
            for (int column = range.FirstColumnIndex;
                 column <= range.LastColumnIndex;
                 column++)
            {
                // A cell that already has any fill pattern keeps it, so fills set earlier by the
                // caller or by another styler are not overwritten.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle ==
                    FillPattern.None)
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.
                        SetSolid(new SkiaSharp.SKColor(221, 235, 247));
            }
        }
        // Only the row numbered 1 is framed above and below. This check does not depend on the
        // banding test above, so another first-row look would need both conditions changed.
        if (rowNumber == 1)
        {
            for (int column = range.FirstColumnIndex;
                 column <= range.LastColumnIndex;
                 column++)
            {
                // Each border edge is checked on its own. An existing bottom line keeps both its
                // style and its color, and the top edge is still considered.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.
                    Bottom].LineStyle == LineStyle.None)
                {
                    // The style is set before the color, and only inside the None check. A border
                    // that was already present therefore never takes this method's color.
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineStyle =
                            LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineColor =
                            new SkiaSharp.SKColor(91, 155, 213);
                }
                // The top line goes on the same first row as the bottom line, so row 1 ends up
                // with lines above and below it.
                if (worksheet.
                    Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].
                          LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Top].LineStyle =
                            LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Top].LineColor =
                            new SkiaSharp.SKColor(91, 155, 213);
                }
            }
        }
        // This runs after the row-1 block. On row 1 with withBottomBorder true, the bottom edge is
        // already Thin here, so the check skips it and nothing is written twice.
        if (withBottomBorder)
            for (int column = range.FirstColumnIndex;
                 column <= range.LastColumnIndex;
                 column++)
            {
                // The flag can only add a missing bottom line. It never removes or recolors one,
                // so passing false does not clear a border drawn by an earlier call.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.
                    Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineStyle =
                            LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineColor =
                            new SkiaSharp.SKColor(91, 155, 213);
                }
            }
    }
    /// <summary>
    /// Same three steps and the same rowNumber rules as ApplyBlueLightHeader: fill even rows, frame
    /// row 1 above and below, and add a bottom line when withBottomBorder is set. Only the fill and
    /// line colors differ, and the line color here is the same as the fill in ApplyAccent6Header.
    /// </summary>
    static void ApplyGreenLightHeader(PrivovanSoft.Excel.CellRange range, int rowNumber, bool withBottomBorder)
    {
        PrivovanSoft.Excel.ExcelWorksheet worksheet = ((PrivovanSoft.Excel.ExcelRange)range).GetSheet();
        // Even rowNumber values, including 0, get the fill, and odd ones do not.
        if (rowNumber % 2 == 0)
        {
            for (int column = range.FirstColumnIndex;
                 column <= range.LastColumnIndex;
                 column++)
            {
                // The fill is added only to cells with no fill pattern yet.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle ==
                    FillPattern.None)
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.
                        SetSolid(new SkiaSharp.SKColor(226, 239, 218));
            }
        }
        // Row 1 gets top and bottom lines in the border color, one edge at a time and only where
        // that edge is still None.
        if (rowNumber == 1)
        {
            for (int column = range.FirstColumnIndex;
                 column <= range.LastColumnIndex;
                 column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.
                    Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineStyle =
                            LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineColor =
                            new SkiaSharp.SKColor(112, 173, 71);
                }
                if (worksheet.
                    Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].
                          LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Top].LineStyle =
                            LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Top].LineColor =
                            new SkiaSharp.SKColor(112, 173, 71);
                }
            }
        }
        // With row 1 and the flag both set, the bottom edges were already drawn by the block above
        // and are skipped here.
        if (withBottomBorder)
            for (int column = range.FirstColumnIndex;
                 column <= range.LastColumnIndex;
                 column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.
                    Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineStyle =
                            LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineColor =
                            new SkiaSharp.SKColor(112, 173, 71);
                }
            }
    }
    /// <summary>
    /// Draws a box around a single row. Only rowNumber 1 gets the solid fill, but every call draws
    /// top and bottom lines on each cell, a left line on the first column and a right line on the
    /// last. Fill and lines share one color, and there is no banding by even or odd rowNumber. The
    /// withBottomBorder parameter is not read in this method.
    /// </summary>
    static void ApplyBlackGridHeader(PrivovanSoft.Excel.CellRange range, int rowNumber, bool withBottomBorder)
    {
        PrivovanSoft.Excel.ExcelWorksheet worksheet = ((PrivovanSoft.Excel.ExcelRange)range).GetSheet();
        // One pass does everything for each column, so fill and edges are handled cell by cell
        // rather than in separate loops.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            // The fill depends on rowNumber, but the borders below are drawn for any row number,
            // including 0 or negatives.
            if (rowNumber == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle ==
                FillPattern.None)
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.
                    SetSolid(new SkiaSharp.SKColor(0, 0, 0));
            // Top and bottom lines go on every column, so a whole row gets a continuous line above
            // and below it.
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineColor =
                        new SkiaSharp.SKColor(0, 0, 0);
            }
            // The top edge is checked on its own, so a cell with a bottom line already set can
            // still get the top line.
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineColor =
                        new SkiaSharp.SKColor(0, 0, 0);
            }
            // The left line goes only on the first column, so inner columns get no vertical lines
            // from this method. For columns 2..5, cell 2 gets the left edge and cell 5 gets the
            // right edge.
            if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineColor =
                        new SkiaSharp.SKColor(0, 0, 0);
            }
            // With a one-column range the first and last columns are the same cell, so both this
            // block and the left-edge block apply to it and the cell is boxed on all four sides.
            if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Right].LineStyle ==
                LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineColor =
                        new SkiaSharp.SKColor(0, 0, 0);
            }
        }
    }
    /// <summary>
    /// Same boxed-row layout as ApplyBlackGridHeader, with one shared color for fill and lines. For
    /// example, a range over columns 2..5 on rowNumber 1 fills cells 2 to 5, draws top and bottom
    /// lines on all four, a left line on cell 2 and a right line on cell 5.
    /// </summary>
    static void ApplyAccent1Header(PrivovanSoft.Excel.CellRange range, int rowNumber, bool withBottomBorder)
    {
        PrivovanSoft.Excel.ExcelWorksheet worksheet = ((PrivovanSoft.Excel.ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            // Only row 1 is filled. Other rows get the lines but no background.
            if (rowNumber == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle ==
                FillPattern.None)
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.
                    SetSolid(new SkiaSharp.SKColor(68, 114, 196));
            // Lines are drawn for any rowNumber, and each edge is added only where it is still
            // None, so earlier borders keep their style and color.
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineColor =
                        new SkiaSharp.SKColor(68, 114, 196);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineColor =
                        new SkiaSharp.SKColor(68, 114, 196);
            }
            // The left and right blocks outline the row only at its outer ends. They leave the
            // boundaries between columns open.
            if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineColor =
                        new SkiaSharp.SKColor(68, 114, 196);
            }
            if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Right].LineStyle ==
                LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineColor =
                        new SkiaSharp.SKColor(68, 114, 196);
            }
        }
    }
    /// <summary>
    /// Boxed-row look like ApplyAccent1Header, differing only in the single color used for the
    /// row-1 fill and for every line.
    /// </summary>
    static void ApplyAccent2Header(PrivovanSoft.Excel.CellRange range, int rowNumber, bool withBottomBorder)
    {
        PrivovanSoft.Excel.ExcelWorksheet worksheet = ((PrivovanSoft.Excel.ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            // The fill still needs both rowNumber == 1 and a cell with no fill yet, so a
            // pre-filled header cell keeps its own background.
            if (rowNumber == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle ==
                FillPattern.None)
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.
                    SetSolid(new SkiaSharp.SKColor(237, 125, 49));
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineColor =
                        new SkiaSharp.SKColor(237, 125, 49);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineColor =
                        new SkiaSharp.SKColor(237, 125, 49);
            }
            if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineColor =
                        new SkiaSharp.SKColor(237, 125, 49);
            }
            if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Right].LineStyle ==
                LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineColor =
                        new SkiaSharp.SKColor(237, 125, 49);
            }
        }
    }
    /// <summary>
    /// Boxed-row look with its own single color for the row-1 fill and the lines. The rules are
    /// otherwise those of ApplyAccent1Header.
    /// </summary>
    static void ApplyAccent3Header(PrivovanSoft.Excel.CellRange range, int rowNumber, bool withBottomBorder)
    {
        PrivovanSoft.Excel.ExcelWorksheet worksheet = ((PrivovanSoft.Excel.ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            // Rows other than 1 are never filled here. Reusing this method for banding would need
            // the even-row test the banded looks use.
            if (rowNumber == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle ==
                FillPattern.None)
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.
                    SetSolid(new SkiaSharp.SKColor(165, 165, 165));
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineColor =
                        new SkiaSharp.SKColor(165, 165, 165);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineColor =
                        new SkiaSharp.SKColor(165, 165, 165);
            }
            if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineColor =
                        new SkiaSharp.SKColor(165, 165, 165);
            }
            if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Right].LineStyle ==
                LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineColor =
                        new SkiaSharp.SKColor(165, 165, 165);
            }
        }
    }
    /// <summary>
    /// Boxed-row look with its own single color for the row-1 fill and the lines. The other rules
    /// match the rest of the boxed methods.
    /// </summary>
    static void ApplyAccent4Header(PrivovanSoft.Excel.CellRange range, int rowNumber, bool withBottomBorder)
    {
        PrivovanSoft.Excel.ExcelWorksheet worksheet = ((PrivovanSoft.Excel.ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (rowNumber == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle ==
                FillPattern.None)
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.
                    SetSolid(new SkiaSharp.SKColor(255, 192, 0));
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineColor =
                        new SkiaSharp.SKColor(255, 192, 0);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineColor =
                        new SkiaSharp.SKColor(255, 192, 0);
            }
            // The outline edges depend only on the column position within the range, so a later
            // call on an adjacent range draws its own left and right ends.
            if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineColor =
                        new SkiaSharp.SKColor(255, 192, 0);
            }
            if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Right].LineStyle ==
                LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineColor =
                        new SkiaSharp.SKColor(255, 192, 0);
            }
        }
    }
    /// <summary>
    /// Boxed-row look whose single color equals the border color of ApplyBlueLightHeader, so a
    /// row-1 header from here sits with the same line color above rows styled by that method.
    /// </summary>
    static void ApplyAccent5Header(PrivovanSoft.Excel.CellRange range, int rowNumber, bool withBottomBorder)
    {
        PrivovanSoft.Excel.ExcelWorksheet worksheet = ((PrivovanSoft.Excel.ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (rowNumber == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle ==
                FillPattern.None)
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.
                    SetSolid(new SkiaSharp.SKColor(91, 155, 213));
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineColor =
                        new SkiaSharp.SKColor(91, 155, 213);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineColor =
                        new SkiaSharp.SKColor(91, 155, 213);
            }
            if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineColor =
                        new SkiaSharp.SKColor(91, 155, 213);
            }
            if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Right].LineStyle ==
                LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineColor =
                        new SkiaSharp.SKColor(91, 155, 213);
            }
        }
    }
    /// <summary>
    /// Boxed-row look whose single color equals the border color of ApplyGreenLightHeader. Its
    /// rules are otherwise those of ApplyAccent1Header.
    /// </summary>
    static void ApplyAccent6Header(PrivovanSoft.Excel.CellRange range, int rowNumber, bool withBottomBorder)
    {
        PrivovanSoft.Excel.ExcelWorksheet worksheet = ((PrivovanSoft.Excel.ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (rowNumber == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle ==
                FillPattern.None)
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.
                    SetSolid(new SkiaSharp.SKColor(112, 173, 71));
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Bottom].LineColor =
                        new SkiaSharp.SKColor(112, 173, 71);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Top].LineColor =
                        new SkiaSharp.SKColor(112, 173, 71);
            }
            if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineColor =
                        new SkiaSharp.SKColor(112, 173, 71);
            }
            // For the last column of the range, the right edge closes the box after the top,
            // bottom and, when the range has one column, left edges.
            if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].
                Style.Borders[SingleBorder.Right].LineStyle ==
                LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineColor =
                        new SkiaSharp.SKColor(112, 173, 71);
            }
        }
    }
    /// <summary>
    /// Combines the banded rules of ApplyBlueLightHeader with a full grid. Even rows get the fill,
    /// row 1 gets top and bottom lines, withBottomBorder adds a bottom line, and every cell also
    /// gets left and right lines. All lines use one color, which differs from the fill.
    /// </summary>
    static void ApplyPlainGridHeader(PrivovanSoft.Excel.CellRange range, int rowNumber, bool withBottomBorder)
    {
        PrivovanSoft.Excel.ExcelWorksheet worksheet = ((PrivovanSoft.Excel.ExcelRange)range).GetSheet();
        // Even rowNumber values, including 0, get the banding fill, and a cell that already has a
        // fill keeps it.
        if (rowNumber % 2 == 0)
        {
            for (int column = range.FirstColumnIndex;
                 column <= range.LastColumnIndex;
                 column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle ==
                    FillPattern.None)
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.
                        SetSolid(new SkiaSharp.SKColor(219, 219, 219));
            }
        }
        // Row 1 gets top and bottom lines only where those edges are still None.
        if (rowNumber == 1)
        {
            for (int column = range.FirstColumnIndex;
                 column <= range.LastColumnIndex;
                 column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.
                    Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineStyle =
                            LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineColor =
                            new SkiaSharp.SKColor(0, 0, 0);
                }
                if (worksheet.
                    Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].
                          LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Top].LineStyle =
                            LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Top].LineColor =
                            new SkiaSharp.SKColor(0, 0, 0);
                }
            }
        }
        // On row 1 this finds the bottom edges already Thin from the block above and skips them.
        if (withBottomBorder)
            for (int column = range.FirstColumnIndex;
                 column <= range.LastColumnIndex;
                 column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.
                    Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineStyle =
                            LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].
                        Style.Borders[SingleBorder.Bottom].LineColor =
                            new SkiaSharp.SKColor(0, 0, 0);
                }
            }
        // This last loop runs for any rowNumber, so each row gets vertical lines even when it gets
        // no fill or horizontal lines.
        for (int column = range.FirstColumnIndex;
             column <= range.LastColumnIndex;
             column++)
        {
            // Unlike the boxed looks, every column gets a left line, not just the first. Each
            // boundary between two columns therefore has a line on both neighboring cells.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].
                LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Left].LineColor =
                        new SkiaSharp.SKColor(0, 0, 0);
            }
            // The right edge is likewise set on every column. The last column's right line closes
            // the grid on that side, and an edge that already has a style keeps its own color.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].
                LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineStyle =
                        LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].
                    Style.Borders[SingleBorder.Right].LineColor =
                        new SkiaSharp.SKColor(0, 0, 0);
            }
        }
    }
}
