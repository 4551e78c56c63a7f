/*
 * Applies fill colours and border lines to one worksheet row at a time, for a set of table looks
 * that all take the same (range, rowKind, isTotalRow) arguments. Each method gets the sheet by
 * casting the range to ExcelRange, then touches only the range's first row, from its first column
 * to its last column inclusive. Every write is guarded by a check that the fill or border side is
 * still None, so formatting already on a cell is kept and the first styling call to reach a cell
 * decides that property. rowKind 1 selects the header treatment, and isTotalRow selects a
 * total-row treatment in the methods that branch on it.
 */
using PrivovanSoft.Excel;

internal sealed partial class CellStyler
{
    /// <summary>
    /// Styles a row in one of three ways, and the order of the checks decides which one wins. If
    /// rowKind is 1, the row gets a mid-gray fill and a thick top edge; this takes precedence even
    /// when isTotalRow is also true. Otherwise, if isTotalRow is true, the row gets borders but no
    /// fill. Any other row gets a light gray fill on its first cell only.
    /// </summary>
    private static void ApplyGrayHeaderStyle(CellRange range, int rowKind, bool isTotalRow)
    {
        // The explicit cast throws InvalidCastException when range is not an ExcelRange. The sheet
        // is needed because cells are then addressed by absolute row and column through
        // worksheet.Cells.
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // The header check comes before the total-row check, so a call with rowKind 1 and
        // isTotalRow true styles the row as a header and returns.
        if (rowKind == 1)
        {
            // Bounds are inclusive: for columns 2 to 4 the loop visits three cells in
            // FirstRowIndex. If LastColumnIndex is below FirstColumnIndex, no cell is touched.
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                // The fill is written only while the cell has no fill, so a colour set earlier by
                // other code or another styler survives.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(165, 165, 165));
                }
                // Line style and colour are set together inside one guard. A cell that already has
                // a top line keeps both its style and its colour, even if the colour differs from
                // this look.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(123, 123, 123);
                }
            }
            return;
        }
        // A total row gets a thick bottom edge and a thin top edge, both in the header's border
        // gray, and keeps whatever fill it already has.
        if (isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                // Each border side is checked on its own, so a cell with an existing top line
                // still receives the bottom line, and the reverse.
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(123, 123, 123);
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(123, 123, 123);
                }
            }
            return;
        }
        // The body branch has no column loop: it reads and fills only the cell at
        // FirstColumnIndex, so the other cells in the row keep their current fill. This cell is
        // read even when the range holds no columns.
        if (worksheet.Cells[range.FirstRowIndex, range.FirstColumnIndex].Style.Fill.FillStyle == FillStyle.None)
        {
            worksheet.Cells[range.FirstRowIndex, range.FirstColumnIndex].Style.Fill.SetSolid(new SkiaSharp.SKColor(237, 237, 237));
        }
    }
    /// <summary>
    /// Same three-branch structure as the gray look, with gold colours. The header fill is a strong
    /// gold, and both the header top edge and the total-row edges use a darker gold. Body rows get
    /// a pale gold fill on the first cell only.
    /// </summary>
    private static void ApplyGoldHeaderStyle2(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // rowKind 1 is tested first, so a header that is also flagged as a total row never reaches
        // the total-row borders.
        if (rowKind == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(255, 192, 0));
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(191, 143, 0);
                }
            }
            return;
        }
        // The total row reuses the header's dark gold for a thick bottom edge and a thin top edge.
        // No fill is added here.
        if (isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(191, 143, 0);
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(191, 143, 0);
                }
            }
            return;
        }
        // Only the first column's cell is filled, and only if it has no fill yet.
        if (worksheet.Cells[range.FirstRowIndex, range.FirstColumnIndex].Style.Fill.FillStyle == FillStyle.None)
        {
            worksheet.Cells[range.FirstRowIndex, range.FirstColumnIndex].Style.Fill.SetSolid(new SkiaSharp.SKColor(255, 242, 204));
        }
    }
    /// <summary>
    /// Same three-branch structure with a blue palette: a medium blue header fill, a darker blue
    /// for every border this method draws, and a pale blue fill on the first cell of body rows.
    /// </summary>
    private static void ApplyBlueHeaderStyle3(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        if (rowKind == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(68, 114, 196));
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(48, 84, 150);
                }
            }
            return;
        }
        // Reached only when rowKind is not 1. Bottom and top borders are guarded separately, so
        // one can be added while the other is left as it was.
        if (isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(48, 84, 150);
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(48, 84, 150);
                }
            }
            return;
        }
        // Body rows get the pale blue only on the cell at FirstColumnIndex.
        if (worksheet.Cells[range.FirstRowIndex, range.FirstColumnIndex].Style.Fill.FillStyle == FillStyle.None)
        {
            worksheet.Cells[range.FirstRowIndex, range.FirstColumnIndex].Style.Fill.SetSolid(new SkiaSharp.SKColor(217, 225, 242));
        }
    }
    /// <summary>
    /// Same three-branch structure with a green palette: a medium green header fill, a darker green
    /// for every border drawn, and a pale green fill on the first cell of body rows.
    /// </summary>
    private static void ApplyGreenHeaderStyle3(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        if (rowKind == 1)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(112, 173, 71));
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(84, 130, 53);
                }
            }
            return;
        }
        // A total row gets a thick dark green bottom edge and a thin top edge of the same colour,
        // and no fill change.
        if (isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(84, 130, 53);
                }
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SkiaSharp.SKColor(84, 130, 53);
                }
            }
            return;
        }
        // Only the first cell of a body row is filled, and only when it has no fill yet.
        if (worksheet.Cells[range.FirstRowIndex, range.FirstColumnIndex].Style.Fill.FillStyle == FillStyle.None)
        {
            worksheet.Cells[range.FirstRowIndex, range.FirstColumnIndex].Style.Fill.SetSolid(new SkiaSharp.SKColor(226, 239, 218));
        }
    }
    /// <summary>
    /// Has two branches instead of three. Header rows and total rows are treated the same, with a
    /// black fill and no borders. Every other row gets a light gray fill on each cell, plus thin
    /// left and right borders in a slightly darker gray.
    /// </summary>
    private static void ApplyBlackHeaderGreyBodyStyle(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // Either condition sends the row down the black-fill path, so the header and total row
        // look identical and neither gets border lines.
        if (rowKind == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(0, 0, 0));
                }
            }
            return;
        }
        // Unlike the coloured header looks above, the body branch loops over every column, so the
        // whole row is filled, not just its first cell.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(242, 242, 242));
            }
            // Each cell gets both a left and a right border. Two neighbouring cells therefore both
            // describe their shared edge, in the same colour, and the first and last cells also
            // get an outer edge.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(217, 217, 217);
            }
            // Guarded on its own, so a cell whose left side was already set still gets its right
            // side.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(217, 217, 217);
            }
        }
    }
    /// <summary>
    /// Same two-branch structure as the grey-body look: header and total rows get a black fill
    /// only, and body rows get a pale blue fill with thin left and right borders in a somewhat
    /// darker blue.
    /// </summary>
    private static void ApplyBlackHeaderLightBlueBodyStyle(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // The header and total rows share this branch; neither gets any border here.
        if (rowKind == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(0, 0, 0));
                }
            }
            return;
        }
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(221, 235, 247));
            }
            // The border colour is darker than the body fill, so each column is outlined in its
            // own tone rather than in gray.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(189, 215, 238);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(189, 215, 238);
            }
        }
    }
    /// <summary>
    /// Same two-branch structure: header and total rows get a black fill, and body rows get a pale
    /// peach fill with thin left and right borders in a deeper peach.
    /// </summary>
    private static void ApplyBlackHeaderPeachBodyStyle(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // The black fill is applied only to cells that have no fill yet, so a header cell coloured
        // earlier keeps its colour.
        if (rowKind == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(0, 0, 0));
                }
            }
            return;
        }
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(252, 228, 214));
            }
            // Left and right borders are independent guards. For columns 1 to 3, all three cells
            // get both sides, giving six border writes if none were set before.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(248, 203, 173);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(248, 203, 173);
            }
        }
    }
    /// <summary>
    /// Same two-branch structure: header and total rows get a black fill, and body rows get a very
    /// light gray fill with thin left and right borders in a light gray.
    /// </summary>
    private static void ApplyBlackHeaderGreyBorderBodyStyle(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // Header and total rows are handled together and get no borders.
        if (rowKind == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(0, 0, 0));
                }
            }
            return;
        }
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(237, 237, 237));
            }
            // Thin side borders are added only where a side has no line yet, so existing border
            // choices on a cell survive.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(219, 219, 219);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(219, 219, 219);
            }
        }
    }
    /// <summary>
    /// Same two-branch structure: header and total rows get a black fill, and body rows get a pale
    /// gold fill with thin left and right borders in a stronger gold.
    /// </summary>
    private static void ApplyBlackHeaderGoldBodyStyle(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // A total row is styled exactly like the header here: a black fill and nothing else.
        if (rowKind == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(0, 0, 0));
                }
            }
            return;
        }
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(255, 242, 204));
            }
            // The side borders use a gold darker than the body fill, outlining every body cell.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(255, 230, 153);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(255, 230, 153);
            }
        }
    }
    /// <summary>
    /// Same two-branch structure: header and total rows get a black fill, and body rows get a pale
    /// blue fill with thin left and right borders in a deeper blue.
    /// </summary>
    private static void ApplyBlackHeaderBlueBodyStyle(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // The header and total rows share this branch and are given a fill only.
        if (rowKind == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(0, 0, 0));
                }
            }
            return;
        }
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(217, 225, 242));
            }
            // Each body cell is outlined on both sides, so inner edges are written twice, once by
            // each neighbour, in the same colour.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(180, 198, 231);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(180, 198, 231);
            }
        }
    }
    /// <summary>
    /// Same two-branch structure: header and total rows get a black fill, and body rows get a pale
    /// green fill with thin left and right borders in a deeper green.
    /// </summary>
    private static void ApplyBlackHeaderGreenBodyStyle(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // Header and total rows get the black fill only, skipping any cell that already has a
        // fill.
        if (rowKind == 1 || isTotalRow)
        {
            for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
            {
                if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
                {
                    worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(0, 0, 0));
                }
            }
            return;
        }
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(226, 239, 218));
            }
            // The side borders use a green darker than the fill, and are added only where the cell
            // has no line on that side.
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(198, 224, 180);
            }
            if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SkiaSharp.SKColor(198, 224, 180);
            }
        }
    }
    /// <summary>
    /// Styles every row the same way apart from one header-only detail. The last column gets a
    /// lighter gray fill than the others, white left borders separate the columns, and a header row
    /// also gets a white bottom border on each cell.
    /// </summary>
    private static void ApplyGreyBandedRowsStyle(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        // One pass per column handles the fill, the separator and the header underline for that
        // cell.
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            // The last column is checked first. If it already has a fill, this test fails and the
            // else-if re-checks for None, which also fails, so nothing is written. The last column
            // therefore never receives the darker fill. For columns 1 to 3, columns 1 and 2 get
            // the darker gray and column 3 gets the lighter gray.
            if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(217, 217, 217));
            }
            else if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(191, 191, 191));
            }
            // Skipping the first column leaves the row's outer left edge untouched, so the thin
            // white lines appear only between columns. In a one-column range the single cell is
            // both first and last: it gets the lighter fill and no left border.
            if (column != range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(255, 255, 255);
            }
            // Only rowKind 1 draws the white bottom line, which divides the header from the rows
            // below it. Other rows have no bottom border added.
            if (rowKind == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 255, 255);
            }
        }
    }
    /// <summary>
    /// Same banded layout as the gray version, in blue: the darker blue fills every column but the
    /// last, the last column gets a paler blue, and white lines separate the columns and underline
    /// the header.
    /// </summary>
    private static void ApplyBlueBandedRowsStyle(CellRange range, int rowKind, bool isTotalRow)
    {
        ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
        for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++)
        {
            // Once the last column already has a fill, neither this test nor the else-if matches,
            // so that cell is left alone rather than given the darker blue.
            if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(221, 235, 247));
            }
            else if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SkiaSharp.SKColor(189, 215, 238));
            }
            // Every column except the first gets a thin white left edge. For columns 1 to 3, only
            // columns 2 and 3 receive one, giving two separators.
            if (column != range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SkiaSharp.SKColor(255, 255, 255);
            }
            // The white bottom border is limited to header rows, and it is skipped on any cell
            // that already has a bottom line.
            if (rowKind == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
            {
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SkiaSharp.SKColor(255, 255, 255);
            }
        }
    }
}
