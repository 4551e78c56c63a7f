/*
 * Adds borders and solid fills to the first row of a cell range, using one fixed colour scheme per
 * method. Each method gets the worksheet by casting the range to ExcelRange and walks the columns
 * from FirstColumnIndex to LastColumnIndex on FirstRowIndex only. It changes a border side or fill
 * only when that cell has none yet (LineStyle.None or FillPatternStyle.None), so formatting
 * already on a cell is kept. A rowType of 1 and the isTotalRow flag decide which sides and fills
 * are set. The methods share no state, so they can be called in any order, but whichever runs
 * first on a cell decides its look.
 */
using PrivovanSoft.Excel;
using SkiaSharp;

internal sealed partial class CellStyler
{
    /// <summary>
    /// Styles the range's first row with a thin bottom border when rowType is 1, a thin top border
    /// when isTotalRow is set, and a light fill in either case. A row that is neither is left
    /// unchanged. Later rows of a multi-row range are never touched.
    /// </summary>
    private static void ApplySalmonHeaderStyle(CellRange range, int rowType, bool isTotalRow)
    {
        // The cast throws InvalidCastException if the range is some other CellRange type, so
        // callers must pass ranges taken from an ExcelWorksheet. The sheet is needed because the
        // styles are set through worksheet.Cells[row, column], not through the range.
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // Rows with any other rowType and no total flag return with nothing written, not even
        // fill.
        if (rowType == 1 || isTotalRow)
        {
            // Inclusive bounds. A one-column range runs once. If LastColumnIndex is below
            // FirstColumnIndex, the loop body never runs and the method has no effect.
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                // The None check keeps a border set by earlier code. It keeps that border's colour
                // too, because the colour is only written along with the style.
                if (rowType == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)244, (byte)176, (byte)132);
                }
                // This is not an else branch. When rowType is 1 and isTotalRow is also true, the
                // cell gets both a bottom and a top border in the same pass.
                if (isTotalRow && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)244, (byte)176, (byte)132);
                }
                // Fill is checked after the borders and on its own, so a cell that already has a
                // fill can still gain borders. A cell that already has borders can still gain a
                // fill.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor((byte)252, (byte)228, (byte)214));
                }
            }
        }
    }

    /// <summary>
    /// Same structure and rules as the salmon variant, with border colour (201, 201, 201) and fill
    /// colour (237, 237, 237). Only rowType 1 or total rows are styled.
    /// </summary>
    private static void ApplyLightGreyHeaderStyle(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // A rowType of 1 or the total flag is required. Every other row returns with no changes.
        if (rowType == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                // Bottom border only for rowType 1, and only if no bottom border exists yet.
                if (rowType == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)201, (byte)201, (byte)201);
                }
                // Top border only for total rows. It is added alongside the bottom border when
                // both conditions hold.
                if (isTotalRow && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)201, (byte)201, (byte)201);
                }
                // A solid fill is applied only to cells with FillPatternStyle.None. Any existing
                // pattern or colour stays as it is.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor((byte)237, (byte)237, (byte)237));
                }
            }
        }
    }

    /// <summary>
    /// Same header and total-row logic as the other header styles, with borders in (255, 217, 102)
    /// and fill in (255, 242, 204). Only the cell at FirstRowIndex of each column is changed.
    /// </summary>
    private static void ApplyGoldHeaderStyle3(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // This guard makes the method a no-op for ordinary rows. Unlike the grid-border methods,
        // no left or right borders are ever added.
        if (rowType == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                // Repeated calls are idempotent. After the first call the bottom style is Thin, so
                // this condition fails and nothing is rewritten.
                if (rowType == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)255, (byte)217, (byte)102);
                }
                if (isTotalRow && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)255, (byte)217, (byte)102);
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor((byte)255, (byte)242, (byte)204));
                }
            }
        }
    }

    /// <summary>
    /// Header and total-row styling with borders in (142, 169, 219) and fill in (217, 225, 242).
    /// Each condition and the first-row-only rule match the salmon variant.
    /// </summary>
    private static void ApplyBlueHeaderStyle(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        if (rowType == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                // The border side chosen depends on the flags. rowType 1 gets the lower edge and a
                // total row gets the upper edge.
                if (rowType == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)142, (byte)169, (byte)219);
                }
                if (isTotalRow && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)142, (byte)169, (byte)219);
                }
                // Both flagged cases share this fill, so header and total rows look alike apart
                // from which border side is drawn.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor((byte)217, (byte)225, (byte)242));
                }
            }
        }
    }

    /// <summary>
    /// Header and total-row styling with borders in (169, 208, 142) and fill in (226, 239, 218).
    /// Rows that are neither rowType 1 nor total are skipped entirely.
    /// </summary>
    private static void ApplyGreenHeaderStyle(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // Example: rowType 0 with isTotalRow false skips the loop. rowType 0 with isTotalRow true
        // adds only the top border and the fill.
        if (rowType == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (rowType == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)169, (byte)208, (byte)142);
                }
                if (isTotalRow && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)169, (byte)208, (byte)142);
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor((byte)226, (byte)239, (byte)218));
                }
            }
        }
    }

    /// <summary>
    /// Draws thin grey (128, 128, 128) cell borders across the first row. Left and right edges are
    /// added on every row. Top and bottom edges are added only when rowType is 1 or the row is a
    /// total row. No fill is ever set.
    /// </summary>
    private static void ApplyGreyGridBorders(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // There is no outer guard, so this loop runs for every row type, unlike the header
        // methods.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            // Here both the top and bottom conditions test the same combined flag. A header row
            // and a total row therefore get identical full boxes, unlike the header styles, which
            // pick one side per flag.
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
            }
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
            }
            // The left and right edges need no flags, so ordinary rows get vertical separators
            // only. Example: columns 2 to 4 on a plain row gain left and right borders on cells 2,
            // 3 and 4, but no top or bottom.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
            }
            // Each cell gets its own right border even when the next cell also gets a left one.
            // The shared edge is therefore set on both cells.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
            }
        }
    }

    /// <summary>
    /// Same grid rules as the grey variant, in colour (91, 155, 213). Vertical edges go on every
    /// row, and horizontal edges only when rowType is 1 or the row is a total row.
    /// </summary>
    private static void ApplyBlueGridBorders(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // One pass per column of the first row. No fill is set and no existing border side is
        // replaced.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)91, (byte)155, (byte)213);
            }
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)91, (byte)155, (byte)213);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)91, (byte)155, (byte)213);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)91, (byte)155, (byte)213);
            }
        }
    }

    /// <summary>
    /// Same grid rules in colour (237, 125, 49). Each of the four sides is checked for None on its
    /// own, so a cell with only a left border still gains the other missing sides.
    /// </summary>
    private static void ApplyOrangeGridBorders(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            // For a row with rowType 1 and no total flag, this still adds the bottom edge. The
            // flags are combined with OR, not checked one at a time.
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)237, (byte)125, (byte)49);
            }
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)237, (byte)125, (byte)49);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)237, (byte)125, (byte)49);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)237, (byte)125, (byte)49);
            }
        }
    }

    /// <summary>
    /// Same grid rules in colour (165, 165, 165). The range's rows after the first are not visited.
    /// </summary>
    private static void ApplySilverGridBorders(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            // The top and bottom edges both depend on rowType 1 or isTotalRow.
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)165, (byte)165, (byte)165);
            }
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)165, (byte)165, (byte)165);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)165, (byte)165, (byte)165);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)165, (byte)165, (byte)165);
            }
        }
    }

    /// <summary>
    /// Same grid rules in colour (255, 192, 0). When a side is added, its style and colour are
    /// written together, so a newly drawn side always has this colour.
    /// </summary>
    private static void ApplyGoldGridBorders(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)255, (byte)192, (byte)0);
            }
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)255, (byte)192, (byte)0);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)255, (byte)192, (byte)0);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)255, (byte)192, (byte)0);
            }
        }
    }

    /// <summary>
    /// Same grid rules in colour (68, 114, 196). Ordinary rows receive only the left and right
    /// borders.
    /// </summary>
    private static void ApplyDarkBlueGridBorders(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)68, (byte)114, (byte)196);
            }
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)68, (byte)114, (byte)196);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)68, (byte)114, (byte)196);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)68, (byte)114, (byte)196);
            }
        }
    }

    /// <summary>
    /// Same grid rules in colour (112, 173, 71), with each of the four sides filled in only where
    /// it is still None.
    /// </summary>
    private static void ApplyGreenGridBorders(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor((byte)112, (byte)173, (byte)71);
            }
            if ((rowType == 1 || isTotalRow) && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)112, (byte)173, (byte)71);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor((byte)112, (byte)173, (byte)71);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor((byte)112, (byte)173, (byte)71);
            }
        }
    }

    /// <summary>
    /// Has three mutually exclusive branches, checked in order: rowType 1 gets a dark grey fill, a
    /// total row gets a double top border, and any other row gets a thin light top border plus
    /// column stripes. A row that is both rowType 1 and total takes only the first branch.
    /// </summary>
    private static void ApplyStripedTableStyle(CellRange range, int rowType, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // This is checked before isTotalRow, so the rowType 1 case wins when both are set.
        if (rowType == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
                {
                    // This branch sets only a fill, in (128, 128, 128). Header cells gain no
                    // borders here.
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor((byte)128, (byte)128, (byte)128));
                }
            }
            // The early return stops a rowType 1 row from also getting the top borders and stripes
            // below.
            return;
        }
        // Total rows get no fill at all, only the top border.
        if (isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    // A Double line here, not Thin, sets total rows apart from the thin separators
                    // on body rows.
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Double;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)128, (byte)128, (byte)128);
                }
            }
            // Returning here keeps the stripe fills off the total row.
            return;
        }
        // Every remaining row gets a light top separator on each cell and, by column, one of two
        // fills or none.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            // The top-border check runs for every column before the fill choice, so stripe-less
            // columns still get the separator.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor((byte)217, (byte)217, (byte)217);
            }
            // The first column is always tried for the darker (166, 166, 166) fill. Other columns
            // are tried for the light fill by parity of the absolute column index, not the offset
            // into the range. Example: columns 3 to 7 fill 3 dark, 4 and 6 light, and leave 5 and
            // 7 unfilled. If columns 2 to 5 are used, 2 is dark, 4 is light, and 3 and 5 are
            // unfilled.
            if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor((byte)166, (byte)166, (byte)166));
            }
            else if (column % 2 == 0 && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillPatternStyle.None)
            {
                // This is reached for the first column only when it already has a fill. The same
                // None test then fails, so an existing fill on that column is never replaced by
                // the light stripe.
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor((byte)217, (byte)217, (byte)217));
            }
        }
    }
}
