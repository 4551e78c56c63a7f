/*
 * Styles one row of a cell range with a colour scheme: it sets cell fills and thin borders, and
 * writes only to fills whose pattern and borders whose line style still equal their default, so
 * formatting that is already set survives. Each method takes the worksheet from the range, then
 * walks the columns of the range's first row and reaches each cell's style through the sheet's
 * selection. Row number 1 and total rows get a dark fill, and body rows get two band shades that
 * set the first column apart from the rest. Blue and Green draw only inner rules, while the other
 * schemes also outline the row.
 */
using SkiaSharp;

internal sealed partial class CellBorderStyler
{
    /// <summary>
    /// Styles a single row. Row number 1 and total rows go through one branch that returns early,
    /// and every other row goes through the body loop below. If a row is both row 1 and a total
    /// row, the row 1 borders are applied, because rowNumber is tested first.
    /// </summary>
    private static void ApplyBlueStyle(CellRange range, int rowNumber, bool isTotalRow)
    {
        // The range and each fetched cell are cast to Renderer to reach Context() and Font(), so
        // the cast throws if the objects are not of that type.
        Worksheet sheet = ((Renderer)range).Context();
        // Only the first row of the range is touched, so a taller range still has just one row
        // styled.
        int row = range.FirstRow();
        // If LastColumn is below FirstColumn, neither loop runs and the call does nothing.
        if (rowNumber == 1 || isTotalRow)
        {
            for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
            {
                var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
                // A fill pattern that is already set is left alone, so this dark fill only lands
                // on cells that have no pattern yet.
                if (style.Fill().Pattern() == default)
                    style.Fill().SetColor(new SKColor(32, 55, 100));

                // Row 1 gets a thin bottom rule: the first column uses the lighter tint
                // (142,169,219) and every other column uses (68,114,196).
                if (rowNumber == 1)
                {
                    var bottom = style.Borders()[BorderSide2.Bottom];
                    if (bottom.LineStyle() == default)
                    {
                        bottom.SetLineStyle(BorderStyle3.Thin);
                        bottom.SetColor(column == range.FirstColumn() ? new SKColor(142, 169, 219) : new SKColor(68, 114, 196));
                    }
                }
                else if (column == range.FirstColumn())
                {
                    // A total row gets no bottom border here, only a top rule on its first column.
                    // Every other total-row cell keeps its borders as they were.
                    var top = style.Borders()[BorderSide2.Top];
                    if (top.LineStyle() == default)
                    {
                        top.SetLineStyle(BorderStyle3.Thin);
                        top.SetColor(new SKColor(142, 169, 219));
                    }
                }
            }
            // Returning here keeps the body shading below from overwriting the dark fill in the
            // same call.
            return;
        }

        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
            // In body rows the first column takes the lighter shade (217,225,242) and the rest
            // take the deeper (180,198,231). For a range spanning columns 2 to 4, column 2 is
            // light and columns 3 and 4 are deeper.
            if (style.Fill().Pattern() == default)
                style.Fill().SetColor(column == range.FirstColumn() ? new SKColor(217, 225, 242) : new SKColor(180, 198, 231));

            // The first column gets no bottom rule. The other columns get a thin bottom line in
            // the light shade, so the line matches the first column's fill.
            if (column != range.FirstColumn())
            {
                var bottom = style.Borders()[BorderSide2.Bottom];
                if (bottom.LineStyle() == default)
                {
                    bottom.SetLineStyle(BorderStyle3.Thin);
                    bottom.SetColor(new SKColor(217, 225, 242));
                }
            }
        }
    }

    /// <summary>
    /// Follows the same flow as ApplyBlueStyle with green values: dark fill (55,86,35), rules
    /// (169,208,142) and (112,173,71), and body shades (226,239,218) and (198,224,180).
    /// </summary>
    private static void ApplyGreenStyle(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        int row = range.FirstRow();
        if (rowNumber == 1 || isTotalRow)
        {
            for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
            {
                var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
                if (style.Fill().Pattern() == default)
                    style.Fill().SetColor(new SKColor(55, 86, 35));

                if (rowNumber == 1)
                {
                    var bottom = style.Borders()[BorderSide2.Bottom];
                    if (bottom.LineStyle() == default)
                    {
                        bottom.SetLineStyle(BorderStyle3.Thin);
                        // As in the blue scheme, the first column's bottom rule uses the lighter
                        // tint and the others use the stronger green.
                        bottom.SetColor(column == range.FirstColumn() ? new SKColor(169, 208, 142) : new SKColor(112, 173, 71));
                    }
                }
                else if (column == range.FirstColumn())
                {
                    var top = style.Borders()[BorderSide2.Top];
                    if (top.LineStyle() == default)
                    {
                        top.SetLineStyle(BorderStyle3.Thin);
                        top.SetColor(new SKColor(169, 208, 142));
                    }
                }
            }
            return;
        }

        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
            if (style.Fill().Pattern() == default)
                style.Fill().SetColor(column == range.FirstColumn() ? new SKColor(226, 239, 218) : new SKColor(198, 224, 180));

            if (column != range.FirstColumn())
            {
                var bottom = style.Borders()[BorderSide2.Bottom];
                if (bottom.LineStyle() == default)
                {
                    bottom.SetLineStyle(BorderStyle3.Thin);
                    bottom.SetColor(new SKColor(226, 239, 218));
                }
            }
        }
    }

    /// <summary>
    /// Outlines the row instead of using the Blue and Green layout: gray left and right edges, a
    /// gray top on row 1, and a gray bottom plus a light first-column top on total rows. The fill
    /// is chosen last. The border checks run in a fixed order, and each check skips a side that
    /// already has a line style.
    /// </summary>
    private static void ApplyGrayStyle(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        int row = range.FirstRow();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
            var borders = style.Borders();

            // Total rows get a gray bottom on every column.
            if (isTotalRow && borders[BorderSide2.Bottom].LineStyle() == default)
            {
                borders[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Bottom].SetColor(new SKColor(128, 128, 128));
            }
            // Because this runs before the row 1 check, a row that is both row 1 and a total row
            // gets the light (217,217,217) top on its first column. Row 1's gray top then sees a
            // non-default style there and skips it, so only columns after the first get the gray
            // top.
            if (isTotalRow && column == range.FirstColumn() && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(217, 217, 217));
            }
            if (rowNumber == 1 && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(128, 128, 128));
            }
            // When the range has one column, FirstColumn equals LastColumn, so that cell gets both
            // the left edge and, just below, the right edge.
            if (column == range.FirstColumn() && borders[BorderSide2.Left].LineStyle() == default)
            {
                borders[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Left].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.LastColumn() && borders[BorderSide2.Right].LineStyle() == default)
            {
                borders[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Right].SetColor(new SKColor(128, 128, 128));
            }

            // The fill is read after the border work. Borders and fill are independent, so a cell
            // with a preset pattern still gets its missing borders.
            var fill = style.Fill();
            // Fill order matters. A cell that already has a fill pattern keeps it. Otherwise row 1
            // and the total row get the dark fill, a body first-column cell gets the darker band
            // shade, and every remaining body cell gets the light shade.
            if (fill.Pattern() != default)
                continue;
            if (rowNumber == 1 || isTotalRow)
                fill.SetColor(new SKColor(64, 64, 64));
            else if (column == range.FirstColumn())
                fill.SetColor(new SKColor(191, 191, 191));
            else
                fill.SetColor(new SKColor(217, 217, 217));
        }
    }

    /// <summary>
    /// Same border layout as ApplyGrayStyle. Only the first-column top on total rows uses this
    /// scheme's light shade (221,235,247).
    /// </summary>
    private static void ApplyLightBlueStyle(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        int row = range.FirstRow();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
            var borders = style.Borders();

            if (isTotalRow && borders[BorderSide2.Bottom].LineStyle() == default)
            {
                borders[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Bottom].SetColor(new SKColor(128, 128, 128));
            }
            if (isTotalRow && column == range.FirstColumn() && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(221, 235, 247));
            }
            if (rowNumber == 1 && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.FirstColumn() && borders[BorderSide2.Left].LineStyle() == default)
            {
                borders[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Left].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.LastColumn() && borders[BorderSide2.Right].LineStyle() == default)
            {
                borders[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Right].SetColor(new SKColor(128, 128, 128));
            }

            var fill = style.Fill();
            // Repeating the pattern test in each branch gives the same result as the early
            // continue in ApplyGrayStyle. For a row 1 cell that already has a pattern, every
            // branch fails and nothing is written, so the body shades are never applied to it.
            if ((rowNumber == 1 || isTotalRow) && fill.Pattern() == default)
                fill.SetColor(new SKColor(64, 64, 64));
            else if (column == range.FirstColumn() && fill.Pattern() == default)
                fill.SetColor(new SKColor(189, 215, 238));
            else if (fill.Pattern() == default)
                fill.SetColor(new SKColor(221, 235, 247));
        }
    }

    /// <summary>
    /// Outline layout as in ApplyGrayStyle, with orange band shades (248,203,173) for the first
    /// column and (252,228,214) for the rest.
    /// </summary>
    private static void ApplyOrangeStyle(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        int row = range.FirstRow();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
            var borders = style.Borders();

            if (isTotalRow && borders[BorderSide2.Bottom].LineStyle() == default)
            {
                borders[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Bottom].SetColor(new SKColor(128, 128, 128));
            }
            if (isTotalRow && column == range.FirstColumn() && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                // The total row's first-column top uses the same colour as the light body fill.
                borders[BorderSide2.Top].SetColor(new SKColor(252, 228, 214));
            }
            if (rowNumber == 1 && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.FirstColumn() && borders[BorderSide2.Left].LineStyle() == default)
            {
                borders[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Left].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.LastColumn() && borders[BorderSide2.Right].LineStyle() == default)
            {
                borders[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Right].SetColor(new SKColor(128, 128, 128));
            }

            var fill = style.Fill();
            // Row 1 and total rows share the dark (64,64,64) fill. Only body rows show the orange
            // bands.
            if ((rowNumber == 1 || isTotalRow) && fill.Pattern() == default)
                fill.SetColor(new SKColor(64, 64, 64));
            else if (column == range.FirstColumn() && fill.Pattern() == default)
                fill.SetColor(new SKColor(248, 203, 173));
            else if (fill.Pattern() == default)
                fill.SetColor(new SKColor(252, 228, 214));
        }
    }

    /// <summary>
    /// Outline layout as in ApplyGrayStyle, with gray band shades (219,219,219) for the first
    /// column and (237,237,237) for the others.
    /// </summary>
    private static void ApplyLightGrayStyle(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        int row = range.FirstRow();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
            var borders = style.Borders();

            if (isTotalRow && borders[BorderSide2.Bottom].LineStyle() == default)
            {
                borders[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Bottom].SetColor(new SKColor(128, 128, 128));
            }
            if (isTotalRow && column == range.FirstColumn() && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                // This top rule matches the light body fill, so it blends into the lighter shade.
                borders[BorderSide2.Top].SetColor(new SKColor(237, 237, 237));
            }
            if (rowNumber == 1 && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.FirstColumn() && borders[BorderSide2.Left].LineStyle() == default)
            {
                borders[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Left].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.LastColumn() && borders[BorderSide2.Right].LineStyle() == default)
            {
                borders[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Right].SetColor(new SKColor(128, 128, 128));
            }

            var fill = style.Fill();
            // The first column is the darker band here, the reverse of the Blue and Green body
            // rows.
            if ((rowNumber == 1 || isTotalRow) && fill.Pattern() == default)
                fill.SetColor(new SKColor(64, 64, 64));
            else if (column == range.FirstColumn() && fill.Pattern() == default)
                fill.SetColor(new SKColor(219, 219, 219));
            else if (fill.Pattern() == default)
                fill.SetColor(new SKColor(237, 237, 237));
        }
    }

    /// <summary>
    /// Outline layout as in ApplyGrayStyle, with yellow band shades (255,230,153) for the first
    /// column and (255,242,204) for the rest.
    /// </summary>
    private static void ApplyYellowStyle(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        int row = range.FirstRow();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
            var borders = style.Borders();

            if (isTotalRow && borders[BorderSide2.Bottom].LineStyle() == default)
            {
                borders[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Bottom].SetColor(new SKColor(128, 128, 128));
            }
            if (isTotalRow && column == range.FirstColumn() && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(255, 242, 204));
            }
            if (rowNumber == 1 && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.FirstColumn() && borders[BorderSide2.Left].LineStyle() == default)
            {
                borders[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Left].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.LastColumn() && borders[BorderSide2.Right].LineStyle() == default)
            {
                borders[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Right].SetColor(new SKColor(128, 128, 128));
            }

            var fill = style.Fill();
            // In a three-column body row with no preset patterns, the first cell takes
            // (255,230,153) and the second and third take (255,242,204).
            if ((rowNumber == 1 || isTotalRow) && fill.Pattern() == default)
                fill.SetColor(new SKColor(64, 64, 64));
            else if (column == range.FirstColumn() && fill.Pattern() == default)
                fill.SetColor(new SKColor(255, 230, 153));
            else if (fill.Pattern() == default)
                fill.SetColor(new SKColor(255, 242, 204));
        }
    }

    /// <summary>
    /// Outline layout with the same two blue shades as the body rows of ApplyBlueStyle, but
    /// swapped: here the first column gets the deeper (180,198,231).
    /// </summary>
    private static void ApplyPaleBlueStyle(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        int row = range.FirstRow();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
            var borders = style.Borders();

            if (isTotalRow && borders[BorderSide2.Bottom].LineStyle() == default)
            {
                borders[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Bottom].SetColor(new SKColor(128, 128, 128));
            }
            if (isTotalRow && column == range.FirstColumn() && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                // The total row's first-column top reuses the light blue (217,225,242), as
                // ApplyBlueStyle does for its body-row bottom rules.
                borders[BorderSide2.Top].SetColor(new SKColor(217, 225, 242));
            }
            if (rowNumber == 1 && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.FirstColumn() && borders[BorderSide2.Left].LineStyle() == default)
            {
                borders[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Left].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.LastColumn() && borders[BorderSide2.Right].LineStyle() == default)
            {
                borders[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Right].SetColor(new SKColor(128, 128, 128));
            }

            var fill = style.Fill();
            // A total row that is not row 1 still gets the dark fill, because either flag selects
            // the first branch.
            if ((rowNumber == 1 || isTotalRow) && fill.Pattern() == default)
                fill.SetColor(new SKColor(64, 64, 64));
            else if (column == range.FirstColumn() && fill.Pattern() == default)
                fill.SetColor(new SKColor(180, 198, 231));
            else if (fill.Pattern() == default)
                fill.SetColor(new SKColor(217, 225, 242));
        }
    }

    /// <summary>
    /// Outline layout with the two green shades from ApplyGreenStyle's body rows, again with the
    /// deeper (198,224,180) on the first column.
    /// </summary>
    private static void ApplyPaleGreenStyle(CellRange range, int rowNumber, bool isTotalRow)
    {
        Worksheet sheet = ((Renderer)range).Context();
        int row = range.FirstRow();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            var style = ((Renderer)sheet.GetSelection().GetCell(row, column)).Font();
            var borders = style.Borders();

            if (isTotalRow && borders[BorderSide2.Bottom].LineStyle() == default)
            {
                borders[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Bottom].SetColor(new SKColor(128, 128, 128));
            }
            if (isTotalRow && column == range.FirstColumn() && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(226, 239, 218));
            }
            if (rowNumber == 1 && borders[BorderSide2.Top].LineStyle() == default)
            {
                borders[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Top].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.FirstColumn() && borders[BorderSide2.Left].LineStyle() == default)
            {
                borders[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Left].SetColor(new SKColor(128, 128, 128));
            }
            if (column == range.LastColumn() && borders[BorderSide2.Right].LineStyle() == default)
            {
                borders[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                borders[BorderSide2.Right].SetColor(new SKColor(128, 128, 128));
            }

            var fill = style.Fill();
            // As in the other outline schemes, a cell with a non-default pattern passes all three
            // branches untouched, while its borders may still have been added above.
            if ((rowNumber == 1 || isTotalRow) && fill.Pattern() == default)
                fill.SetColor(new SKColor(64, 64, 64));
            else if (column == range.FirstColumn() && fill.Pattern() == default)
                fill.SetColor(new SKColor(198, 224, 180));
            else if (fill.Pattern() == default)
                fill.SetColor(new SKColor(226, 239, 218));
        }
    }
}
