/*
 * Styles one row of a worksheet table in one of eight colour schemes. Each method works only on
 * the first row of the CellRange it is given, across the columns from FirstColumnIndex to
 * LastColumnIndex inclusive. The integer i sets the row's role: 1 gets the scheme's header fill
 * and even values get a light band fill. In the last three schemes, other odd values get a second
 * band fill. Every write is guarded, so a fill is set only where FillStyle is 0 and a border edge
 * only where its LineStyle is 0, which leaves earlier formatting in place. The first five schemes
 * outline the row, and the last three draw all four edges of every cell.
 */
using PrivovanSoft.Excel;

internal sealed partial class TableHeaderStyler
{
    /// <summary>
    /// Styles row CR.FirstRowIndex. For i == 1 it fills with ED7D31, for even i (including 0) with
    /// FCE4D6, and for any other odd i it leaves the fill alone. It then adds thin F4B084 edges
    /// around the row. Example: i = 3 changes no fill and only adds borders. i = -1 also changes no
    /// fill, because -1 % 2 is -1 in C# and so matches neither test.
    /// </summary>
    private static void ApplyOrangeHeaderStyle(CellRange CR, int i, bool hilowturn)
    {
        // Every cell below is reached through ws with the row fixed at FirstRowIndex, cast to int
        // for the Cells indexer. No other row of CR is read or written.
        ExcelWorksheet ws = CR.Z();

        // Header case. The loop includes LastColumnIndex, so a one-column range styles one cell. A
        // range whose last column comes before its first changes nothing.
        if (i == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                // Only a FillStyle of 0 gets painted. A cell that already carries any other fill
                // keeps it, so calling this after other formatting does not overwrite that
                // formatting.
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("ED7D31"));
                }
            }
        }

        // Band case for even i. Since 1 is odd, this block and the header block never both run in
        // one call, so at most one fill colour is chosen per call.
        if (i % 2 == 0)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("FCE4D6"));
                }
            }
        }

        // Borders are written for every value of i, including values that got no fill. Top and
        // bottom go on each cell, but left goes only on the first column and right only on the
        // last. The row therefore gets one outline with no vertical lines between inner cells.
        for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
        {
            // Each edge is tested on its own. A cell that already has a bottom edge can still
            // receive a missing top edge. Style and colour are written together, and only when the
            // style was 0, so an existing edge keeps its colour.
            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("F4B084");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = SkiaSharp.SKColor.Parse("F4B084");
            }

            // With a one-column range this test and the last-column test below both pass for the
            // same cell, which then gets both side edges.
            if (column == CR.FirstColumnIndex)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = SkiaSharp.SKColor.Parse("F4B084");
                }
            }

            // Right edge only at the row's last column, closing the outline started by the left
            // edge above.
            if (column == CR.LastColumnIndex)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = SkiaSharp.SKColor.Parse("F4B084");
                }
            }
        }
    }

    /// <summary>
    /// Same steps as ApplyOrangeHeaderStyle with its own palette: A5A5A5 for i == 1, EDEDED for
    /// even i, no fill for other odd i, and C9C9C9 for every thin edge. Each of the five outline
    /// methods repeats the full logic, so a rule change in one must be copied to the others by
    /// hand.
    /// </summary>
    private static void ApplyGrayHeaderStyle(CellRange CR, int i, bool hilowturn)
    {
        ExcelWorksheet ws = CR.Z();

        if (i == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                // Unfilled header cells only. Cells whose FillStyle is non-zero keep their current
                // fill.
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("A5A5A5"));
                }
            }
        }

        // Even i, including 0. For i = 2 or 4 the row gets EDEDED wherever no fill exists yet.
        if (i % 2 == 0)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("EDEDED"));
                }
            }
        }

        // The outline is drawn in C9C9C9 whatever i is. For an odd i other than 1, these borders
        // are the only change.
        for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
        {
            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("C9C9C9");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = SkiaSharp.SKColor.Parse("C9C9C9");
            }

            // The left edge is only added at FirstColumnIndex and the right edge only at
            // LastColumnIndex, so inner cells get no vertical edges.
            if (column == CR.FirstColumnIndex)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = SkiaSharp.SKColor.Parse("C9C9C9");
                }
            }

            if (column == CR.LastColumnIndex)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = SkiaSharp.SKColor.Parse("C9C9C9");
                }
            }
        }
    }

    /// <summary>
    /// Outline method with the palette FFC000 for i == 1, FFF2CC for even i and FFD966 for the
    /// edges. Other odd i get edges but no fill.
    /// </summary>
    private static void ApplyGoldHeaderStyle(CellRange CR, int i, bool hilowturn)
    {
        ExcelWorksheet ws = CR.Z();

        // Header fill for i == 1 only. Every value of i reaches the border loop after the two fill
        // blocks.
        if (i == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("FFC000"));
                }
            }
        }

        // Even rows. i = 0 lands here too, since 0 % 2 == 0.
        if (i % 2 == 0)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("FFF2CC"));
                }
            }
        }

        // Each of the four edge checks reads the cell's current LineStyle before writing, so edges
        // set by earlier styling survive.
        for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
        {
            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("FFD966");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = SkiaSharp.SKColor.Parse("FFD966");
            }

            if (column == CR.FirstColumnIndex)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = SkiaSharp.SKColor.Parse("FFD966");
                }
            }

            if (column == CR.LastColumnIndex)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = SkiaSharp.SKColor.Parse("FFD966");
                }
            }
        }
    }

    /// <summary>
    /// Outline method with the palette 5B9BD5 for i == 1, DDEBF7 for even i and 9BC2E6 for the
    /// edges. It has the same guards and the same left and right rules as the other outline
    /// methods.
    /// </summary>
    private static void ApplyBlueHeaderStyle(CellRange CR, int i, bool hilowturn)
    {
        ExcelWorksheet ws = CR.Z();

        // Header block. Like the band block it checks FillStyle per cell, so a partly filled row
        // gets colour only in its unfilled cells.
        if (i == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("5B9BD5"));
                }
            }
        }

        if (i % 2 == 0)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("DDEBF7"));
                }
            }
        }

        // Top and bottom edges go on every cell. Side edges go only at the two ends of the column
        // span.
        for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
        {
            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("9BC2E6");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = SkiaSharp.SKColor.Parse("9BC2E6");
            }

            if (column == CR.FirstColumnIndex)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = SkiaSharp.SKColor.Parse("9BC2E6");
                }
            }

            if (column == CR.LastColumnIndex)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = SkiaSharp.SKColor.Parse("9BC2E6");
                }
            }
        }
    }

    /// <summary>
    /// Outline method with the palette 70AD47 for i == 1, E2EFDA for even i and A9D08E for the
    /// edges. Odd i other than 1 receive only the edges.
    /// </summary>
    private static void ApplyGreenHeaderStyle(CellRange CR, int i, bool hilowturn)
    {
        ExcelWorksheet ws = CR.Z();

        if (i == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("70AD47"));
                }
            }
        }

        // Band fill for even i. An odd i, positive or negative, skips this block.
        if (i % 2 == 0)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("E2EFDA"));
                }
            }
        }

        // Border pass for every i. The checks against 0 keep any edge already present on a cell.
        for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
        {
            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("A9D08E");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = SkiaSharp.SKColor.Parse("A9D08E");
            }

            if (column == CR.FirstColumnIndex)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = SkiaSharp.SKColor.Parse("A9D08E");
                }
            }

            if (column == CR.LastColumnIndex)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = SkiaSharp.SKColor.Parse("A9D08E");
                }
            }
        }
    }

    /// <summary>
    /// Three-way fill. i == 1 gets 000000 plus a thick FFFFFF bottom edge, even i gets A6A6A6, and
    /// other odd i get D9D9D9. Every cell then gets thin FFFFFF edges on all four sides. Trace for
    /// i = 1: the header block fills with 000000 and the even block is skipped. The odd block also
    /// matches, because 1 % 2 == 1, but it paints only if FillStyle is still 0 after the header
    /// fill.
    /// </summary>
    private static void ApplyBlackHeaderStyle2(CellRange CR, int i, bool hilowturn)
    {
        ExcelWorksheet ws = CR.Z();

        // The header block also sets the bottom edge, and it runs before the thin-border loop at
        // the end. That loop writes only edges whose LineStyle is 0, so it cannot replace an edge
        // that already has a non-zero style.
        if (i == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("000000"));
                }

                // The thick bottom edge is written per column inside the same loop as the header
                // fill. Each cell gets both or whichever of the two is still unset.
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
                }
            }
        }

        // Even band. For i = 2 the row gets A6A6A6 where unfilled, and the odd block below is
        // skipped.
        if (i % 2 == 0)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("A6A6A6"));
                }
            }
        }

        // Odd band. For i == 1 this block follows the header fill and uses the same FillStyle
        // check, so the order of the three blocks decides which colour a header cell ends with. A
        // negative odd i such as -3 gives -1 here and matches neither band.
        if (i % 2 == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("D9D9D9"));
                }
            }
        }

        // Unlike the outline methods, this pass gives every cell all four edges. Lines appear
        // between adjacent cells as well as around the row.
        for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
        {
            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }
        }
    }

    /// <summary>
    /// Same three-way scheme as ApplyBlackHeaderStyle2 with 4472C4 for i == 1, B4C6E7 for even i
    /// and D9E1F2 for other odd i. It uses the same thick FFFFFF header bottom edge and the same
    /// thin FFFFFF grid on every cell.
    /// </summary>
    private static void ApplyDarkBlueHeaderStyle2(CellRange CR, int i, bool hilowturn)
    {
        ExcelWorksheet ws = CR.Z();

        // Header fill and thick bottom edge for i == 1. Both are guarded, so a header cell that
        // already has a fill or bottom edge keeps it.
        if (i == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("4472C4"));
                }

                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
                }
            }
        }

        // Even band. This block and the odd block below are exclusive for non-negative i, so each
        // row gets at most one band colour.
        if (i % 2 == 0)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("B4C6E7"));
                }
            }
        }

        // For i == 1 this block also matches, so whether D9E1F2 lands depends on the FillStyle
        // check after the header fill above.
        if (i % 2 == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("D9E1F2"));
                }
            }
        }

        // Grid pass for every i. All four edges of each cell are checked, not just the outer ones.
        for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
        {
            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
            {

                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == 0)
            {

                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == 0)
            {

                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == 0)
            {

                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }
        }
    }

    /// <summary>
    /// Three-way scheme: ED7D31 and a thick FFFFFF bottom edge for i == 1, F8CBAD for even i and
    /// FCE4D6 for other odd i, then thin FFFFFF edges on every cell. Its header fill and odd band
    /// reuse ApplyOrangeHeaderStyle's header colour and even-band colour.
    /// </summary>
    private static void ApplyOrangeBandedHeaderStyle(CellRange CR, int i, bool hilowturn)
    {
        ExcelWorksheet ws = CR.Z();

        // Header block for i == 1. It runs before the banding and grid passes, whose own checks
        // then see the fill and edge as this block left them.
        if (i == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("ED7D31"));
                }

                // Thick bottom edge, only where the cell had no bottom edge yet.
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
                }
            }
        }

        // Even rows get F8CBAD. Example: i = 4 fills unfilled cells with F8CBAD and then adds the
        // grid.
        if (i % 2 == 0)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("F8CBAD"));
                }
            }
        }

        // Odd rows get FCE4D6, including i == 1 if its cells still have FillStyle 0 after the
        // header block.
        if (i % 2 == 1)
        {
            for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
            {
                if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.FillStyle == 0)
                {
                    ws.Cells[(int)CR.FirstRowIndex, column].Style.Fill.SetSolid(SkiaSharp.SKColor.Parse("FCE4D6"));
                }
            }
        }

        // Thin grid on all four sides of each cell. Every edge that already has a non-zero
        // LineStyle is left as it is.
        for (int column = CR.FirstColumnIndex; column <= CR.LastColumnIndex; column++)
        {
            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }

            // Side edges are set on every column here, not only at the ends, so adjacent cells
            // share drawn vertical lines.
            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }

            if (ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == 0)
            {
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                ws.Cells[(int)CR.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = SkiaSharp.SKColor.Parse("FFFFFF");
            }
        }
    }
}
