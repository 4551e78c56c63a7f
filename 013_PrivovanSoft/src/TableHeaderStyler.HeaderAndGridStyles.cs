/*
 * Formats one table row at a time on an Excel worksheet. Each method takes a CellRange, a row
 * index and a bottom-border flag, and styles every column of the range's first row. Three header
 * styles give row index 1 a solid colored fill with thick black top and bottom borders, shade even
 * rows gray, and can add a thick bottom edge. Five grid styles band rows in two tints chosen by
 * index parity and draw thin borders on all four sides of each cell. Every write is guarded by a
 * check that the fill or border is still None, so existing formatting is kept and the first call
 * to reach a cell decides its look.
 */
using PrivovanSoft.Excel;
using SkiaSharp;

using Color = SkiaSharp.SKColor;

internal sealed partial class TableHeaderStyler
{
    /**
     * Header row style with a gold accent.
     * ===================================
     * The header row (index 1) gets a solid FFC000 fill with thick black top and bottom borders;
     * even rows get a light gray fill.
     *
     * @param range is a subrange of the document (one row of a table) to be formatted
     * @param rowIndex is the number associated with this row, used for the banded rows logic
     * @param addBottomBorder indicates whether a thick bottom border should be applied
     */
    private static void ApplyGoldHeaderStyle2(CellRange range, int rowIndex, bool addBottomBorder)
    {
        // All reads and writes below index worksheet.Cells at row range.FirstRowIndex, so only the
        // range's first row is styled and any further rows in the range keep their formatting.
        ExcelWorksheet worksheet = range.Z();
        // The row index has no other link to the worksheet row, which is always
        // range.FirstRowIndex. Index 1 is odd, so the header never also gets the even-row gray
        // band. The three blocks are separate ifs, so row 1 still reaches the addBottomBorder
        // block.
        if (rowIndex == 1)
        {
            // The loop includes LastColumnIndex. If LastColumnIndex is below FirstColumnIndex, the
            // body never runs and the row is left untouched.
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                // The fill is set only when the cell has no fill pattern yet, so a fill placed
                // earlier survives. A second call on the same row changes nothing.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(byte.MaxValue, 192, 0));
                }
                // Bottom and top are checked separately. A cell that already has a thin bottom
                // border keeps it and still gets the thick black top border.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    // Style and color are written together inside the guard. A border that already
                    // has a style also keeps its own color, because the color is only set in this
                    // branch.
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(0, 0, 0);
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new Color(0, 0, 0);
                }
            }
        }
        // Only parity matters here. Indexes 2, 4 and 6 get RGB 217,217,217 where no fill exists,
        // while 3, 5 and 7 get no fill from this method. A negative even index such as -2 also
        // gives 0 and is shaded.
        if (rowIndex % 2 == 0)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(217, 217, 217));
                }
            }
        }

        // On row 1 the header block has already given every cell lacking one a thick black bottom
        // border, so this loop changes nothing there. On any other row it adds that same thick
        // black bottom edge to cells that have none.
        if (addBottomBorder)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(0, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Follows the same steps and guards as the gold header style, and only the header fill
    /// differs: RGB 91,155,213. Row 1 gets that fill plus thick black top and bottom borders, even
    /// rows get 217 gray, and the flag adds a thick black bottom to any cell whose bottom is still
    /// None.
    /// </summary>
    private static void ApplyBlueHeaderStyle4(CellRange range, int rowIndex, bool addBottomBorder)
    {
        ExcelWorksheet worksheet = range.Z();
        // As in the gold style, 1 is odd, so the header row skips the gray band below and keeps
        // the blue fill even when no fill existed before.
        if (rowIndex == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                // The guard keeps any fill that is already present. The header color is applied
                // only to cells whose FillStyle is still None.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(91, 155, 213));
                }
                // Each border side has its own check, so an existing top or bottom border is left
                // as it is while the missing side is still added.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(0, 0, 0);
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new Color(0, 0, 0);
                }
            }
        }
        // The banding fill is RGB 217,217,217, as in the gold and green styles. With rowIndex 4,
        // each unfilled cell of the row is shaded; with rowIndex 5, nothing happens here.
        if (rowIndex % 2 == 0)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(217, 217, 217));
                }
            }
        }
        // For odd rows other than 1, this is the only styling the method can apply, and only when
        // addBottomBorder is true.
        if (addBottomBorder)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(0, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Again the same structure, with a header fill of RGB 112,173,71. The gray even-row band and
    /// thick black borders match the gold and blue header styles exactly.
    /// </summary>
    private static void ApplyGreenHeaderStyle2(CellRange range, int rowIndex, bool addBottomBorder)
    {
        ExcelWorksheet worksheet = range.Z();
        // Index 1 is the only header trigger; a row passed with index 0 is treated as an even data
        // row and gets the gray band instead.
        if (rowIndex == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                // Unfilled header cells take the green fill; any cell that already has a fill
                // pattern is skipped entirely.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(112, 173, 71));
                }
                // Thick black bottom and top borders are added per side, only where that side is
                // still None.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(0, 0, 0);
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new Color(0, 0, 0);
                }
            }
        }
        // Even indexes get the shared 217 gray band; odd indexes above 1 get no fill from this
        // method.
        if (rowIndex % 2 == 0)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(217, 217, 217));
                }
            }
        }
        // After row 1 has its header borders, this loop only matters for other rows, where it adds
        // a thick black bottom to cells with no bottom border yet.
        if (addBottomBorder)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(0, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Banded grid with no special header row: parity alone picks the fill, 166 gray on even
    /// indexes and 217 gray on odd ones, so index 1 gets the lighter tint like any other odd row.
    /// Every cell gets thin black borders on all four sides, and the bottom is thin whatever the
    /// flag says.
    /// </summary>
    private static void ApplyGrayGridStyle(CellRange range, int rowIndex, bool addBottomBorder)
    {
        ExcelWorksheet worksheet = range.Z();
        // For rowIndex 2 the darker RGB 166,166,166 is applied to unfilled cells; for rowIndex 3
        // the next block applies RGB 217,217,217.
        if (rowIndex % 2 == 0)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(166, 166, 166));
                }
            }
        }
        // The two parity tests are separate ifs. In C#, -3 % 2 is -1, so a negative odd index
        // matches neither test and the row gets no fill, though the borders below are still drawn.
        if (rowIndex % 2 == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(217, 217, 217));
                }
            }
        }
        // This loop runs for every row index. Each side is checked independently, so a cell with
        // an existing left border keeps it and still receives the other three.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                // Thin black is used on every side. Thick borders set earlier by a header style
                // are kept, because this side's LineStyle is no longer None.
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(0, 0, 0);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new Color(0, 0, 0);
            }
            // Because every cell gets its own left and right border, neighboring cells in the row
            // both draw the shared edge with the same thin black line.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new Color(0, 0, 0);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new Color(0, 0, 0);
            }
        }
    }

    /// <summary>
    /// Same banding and border pattern as the gray grid but in blue tones. Even indexes get RGB
    /// 180,198,231, odd indexes 217,225,242, and all four borders are thin in 142,169,219.
    /// </summary>
    private static void ApplyPaleBlueGridStyle(CellRange range, int rowIndex, bool addBottomBorder)
    {
        ExcelWorksheet worksheet = range.Z();
        // The even branch uses the deeper blue; row index 1, being odd, takes the paler tint from
        // the next block.
        if (rowIndex % 2 == 0)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(180, 198, 231));
                }
            }
        }
        // As in the other grids, a negative odd index yields -1 and skips both fill branches.
        if (rowIndex % 2 == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(217, 225, 242));
                }
            }
        }
        // Borders use RGB 142,169,219 rather than black. Style and color are set together, so a
        // cell that keeps an existing border also keeps that border's color.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(142, 169, 219);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new Color(142, 169, 219);
            }
            // Left and right are added only where missing. A cell that already has a left border
            // from earlier formatting keeps that border with its own style and color.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new Color(142, 169, 219);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new Color(142, 169, 219);
            }
        }
    }

    /// <summary>
    /// Orange-toned banded grid: even indexes RGB 248,203,173, odd indexes 252,228,214, with thin
    /// borders in 244,176,132 on all four sides of each cell.
    /// </summary>
    private static void ApplyOrangeGridStyle(CellRange range, int rowIndex, bool addBottomBorder)
    {
        ExcelWorksheet worksheet = range.Z();
        // Even rows get the deeper tint; the test uses only the remainder, so row indexes 0 and 2
        // are styled alike.
        if (rowIndex % 2 == 0)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(248, 203, 173));
                }
            }
        }
        // The odd branch covers index 1 too, so the first row gets the lighter tint like every
        // other odd row.
        if (rowIndex % 2 == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(252, 228, 214));
                }
            }
        }
        // Border color 244,176,132 applies to all four sides, with each side added only where its
        // LineStyle is still None.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(244, 176, 132);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new Color(244, 176, 132);
            }
            // Existing left and right edges are left as they are, and only the missing sides are
            // added.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new Color(244, 176, 132);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new Color(244, 176, 132);
            }
        }
    }

    /// <summary>
    /// Gray banded grid with lighter tones than ApplyGrayGridStyle: even indexes RGB 219,219,219,
    /// odd 237,237,237, and thin borders in 201,201,201.
    /// </summary>
    private static void ApplyNeutralGridStyle(CellRange range, int rowIndex, bool addBottomBorder)
    {
        ExcelWorksheet worksheet = range.Z();
        // Parity decides the tint: for rowIndex 6, unfilled cells become 219 gray, and for
        // rowIndex 7 the next block makes them 237 gray.
        if (rowIndex % 2 == 0)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(219, 219, 219));
                }
            }
        }
        // Any cell that already carries a fill, for example from an earlier style call, is skipped
        // by both branches.
        if (rowIndex % 2 == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(237, 237, 237));
                }
            }
        }
        // The borders are a gray of 201 instead of black, so they sit close to the fill tones. As
        // everywhere in this class, a side is written only if it has no line yet.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(201, 201, 201);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new Color(201, 201, 201);
            }
            // Left and right sides follow the same rule and color as top and bottom.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new Color(201, 201, 201);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new Color(201, 201, 201);
            }
        }
    }

    /// <summary>
    /// Yellow banded grid: even indexes RGB 255,230,153, odd 255,242,204, and thin borders in
    /// 255,217,102.
    /// </summary>
    private static void ApplyYellowGridStyle(CellRange range, int rowIndex, bool addBottomBorder)
    {
        ExcelWorksheet worksheet = range.Z();
        // The deeper yellow goes to even indexes and only to cells whose FillStyle is None.
        if (rowIndex % 2 == 0)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(255, 230, 153));
                }
            }
        }
        // Odd indexes, including 1, get the lighter yellow.
        if (rowIndex % 2 == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(255, 242, 204));
                }
            }
        }
        // byte.MaxValue is 255, so each border below uses RGB 255,217,102, matching the red
        // channel of both fills.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(byte.MaxValue, 217, 102);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new Color(byte.MaxValue, 217, 102);
            }
            // The same color is applied to the left and right edges, each only where that side is
            // still None.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new Color(byte.MaxValue, 217, 102);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new Color(byte.MaxValue, 217, 102);
            }
        }
    }

    /// <summary>
    /// Sky-blue banded grid: even indexes RGB 189,215,238, odd 221,235,247, and thin borders in
    /// 155,194,230. Its structure and guards are the same as the other four grid styles, so only
    /// the color values set it apart.
    /// </summary>
    private static void ApplySkyBlueGridStyle(CellRange range, int rowIndex, bool addBottomBorder)
    {
        ExcelWorksheet worksheet = range.Z();
        // Even rows get the deeper blue where no fill exists.
        if (rowIndex % 2 == 0)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(189, 215, 238));
                }
            }
        }
        // Odd rows get the paler blue, and a negative odd index gets neither tint.
        if (rowIndex % 2 == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new Color(221, 235, 247));
                }
            }
        }
        // Every cell in the row gets its missing sides drawn thin in 155,194,230, whatever the row
        // index.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new Color(155, 194, 230);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new Color(155, 194, 230);
            }
            // Left and right edges are handled the same way, with existing lines left in place.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new Color(155, 194, 230);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new Color(155, 194, 230);
            }
        }
    }
}
