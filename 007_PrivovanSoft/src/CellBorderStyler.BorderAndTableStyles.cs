/*
 * Applies colour presets to one row of a worksheet, the first row of a CellRange, column by
 * column. Each method gets the worksheet from range.Context() and fetches every cell through
 * worksheet.GetSelection().GetCell(row, column), using the range only for its first row and its
 * column bounds. The Border methods draw thin borders in a single colour, with left and right
 * always drawn and top and bottom depending on flag and special. The TableStyle methods choose one
 * of three layouts: flag == 1 gives a shaded row, special gives a double top rule, and the
 * remaining case gives shading that alternates between columns. Each write runs only while the
 * targeted border side or shading still equals default(SKColor), so formatting already set on a
 * cell is kept and calling a method twice changes nothing more.
 */
using SkiaSharp;
using System;

/// <summary>
/// Allows applying predefined styles to a table ranges.
/// </summary>
internal sealed partial class CellBorderStyler
{
    /// <summary>
    /// Draws thin grey (165, 165, 165) borders around each cell of the range's first row. Left and
    /// right borders are always drawn. Top and bottom are drawn only when flag == 1 or special is
    /// true. For example, flag 0 with special false gives vertical lines only, and flag 1 or
    /// special true gives full boxes. Other rows of the range are never touched.
    /// </summary>
    private static void ApplyGrayBorders2(CellRange range, int flag, bool special)
    {
        // The range supplies only the worksheet and the coordinates. Every cell is then looked up
        // again through the worksheet's selection.
        Worksheet worksheet = range.Context();
        // The column bounds are inclusive. If FirstColumn() is greater than LastColumn(), the loop
        // does not run and nothing is styled.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom and top use the same condition, so they are always drawn or skipped as a
            // pair. This keeps each cell either boxed or open at top and bottom, never half of
            // each.
            if (flag == 1 || special)
            {
                // Only a side whose colour still equals default(SKColor) is written. A border with
                // any other colour keeps both its style and its colour.
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color() == default)
                {
                    // The style is set before the colour. Because the guard reads only the colour,
                    // a side counts as styled once its colour has been assigned.
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color(new SKColor(165, 165, 165));
                }

            }
            if (flag == 1 || special)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(165, 165, 165));
                }

            }
            // Left and right have no flag check. Adjacent cells in the row therefore always get
            // the vertical separators between columns.
            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Color() == default)
            {
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Style(BorderStyle3.Thin);
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Color(new SKColor(165, 165, 165));
            }

            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Color() == default)
            {
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Style(BorderStyle3.Thin);
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Color(new SKColor(165, 165, 165));
            }
        }
    }

    /// <summary>
    /// Works exactly like ApplyGrayBorders2, with the colour (255, 192, 0) in place of grey. Left
    /// and right are always drawn, top and bottom only when flag == 1 or special, and each side is
    /// written only while its colour is still the default.
    /// </summary>
    private static void ApplyGoldBorders2(CellRange range, int flag, bool special)
    {
        Worksheet worksheet = range.Context();
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // As in the grey version, flag == 1 and special have the same effect here. Either one
            // adds top and bottom borders.
            if (flag == 1 || special)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color(new SKColor(255, 192, 0));
                }
            }
            if (flag == 1 || special)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(255, 192, 0));
                }
            }
            // Vertical borders are drawn whatever the flag and special values are.
            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Color() == default)
            {
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Style(BorderStyle3.Thin);
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Color(new SKColor(255, 192, 0));
            }

            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Color() == default)
            {
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Style(BorderStyle3.Thin);
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Color(new SKColor(255, 192, 0));
            }
        }
    }

    /// <summary>
    /// Works like the other Border methods, with the colour (68, 114, 196). Every column from
    /// FirstColumn() to LastColumn() of the first row gets left and right lines, and top and bottom
    /// lines are added when flag == 1 or special is true.
    /// </summary>
    private static void ApplyBlueBorders(CellRange range, int flag, bool special)
    {
        Worksheet worksheet = range.Context();
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Top and bottom are skipped only when flag is not 1 and special is false.
            if (flag == 1 || special)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color(new SKColor(68, 114, 196));
                }
            }
            if (flag == 1 || special)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(68, 114, 196));
                }
            }
            // Vertical borders are not affected by flag or special.
            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Color() == default)
            {
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Style(BorderStyle3.Thin);
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Color(new SKColor(68, 114, 196));
            }
            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Color() == default)
            {
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Style(BorderStyle3.Thin);
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Color(new SKColor(68, 114, 196));
            }
        }
    }

    /// <summary>
    /// Works like the other Border methods, with the colour (112, 173, 71). Sides are drawn thin
    /// and only while unset. Top and bottom need flag == 1 or special, and left and right are
    /// always drawn.
    /// </summary>
    private static void ApplyGreenBorders2(CellRange range, int flag, bool special)
    {
        Worksheet worksheet = range.Context();
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // flag == 1 takes precedence, so special has no further effect when flag is already 1.
            if (flag == 1 || special)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color(new SKColor(112, 173, 71));
                }
            }
            if (flag == 1 || special)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(112, 173, 71));
                }
            }

            // Left and right are written on every column, so neighbouring cells share coloured
            // dividers.
            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Color() == default)
            {
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Style(BorderStyle3.Thin);
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].Color(new SKColor(112, 173, 71));
            }
            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Color() == default)
            {
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Style(BorderStyle3.Thin);
                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].Color(new SKColor(112, 173, 71));
            }
        }
    }

    /// <summary>
    /// Chooses one of three layouts for the first row. flag == 1 fills every cell with (128, 128,
    /// 128) and draws no borders. Any other flag with special set draws a double top border in the
    /// same grey. Otherwise every cell gets a thin light top border, the first column gets a
    /// mid-grey fill, and the other columns at even indexes get a light fill. Unlike the coloured
    /// table styles, this one puts the top border on every column, first column included, and gives
    /// odd columns no fill.
    /// </summary>
    private static void ApplyNeutralTableStyle(CellRange range, int flag, bool special)
    {
        Worksheet worksheet = range.Context();
        // Only the exact value 1 selects the shaded layout. Every other flag value, including 0 or
        // negative values, goes to the special check.
        if (flag == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // An existing fill is kept. Only cells whose shading still equals default(SKColor)
                // are filled.
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(128, 128, 128));
                }
            }
        }
        else
        {
            // special is consulted only when flag is not 1. A call with flag 1 and special true
            // therefore still takes the shaded branch.
            if (special)
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                    {
                        // The double style applies only to the top side, and only when that side
                        // has no colour yet.
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Double);
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(128, 128, 128));
                    }
                }
            }
            else
            {
                // The alternating layout. Each column first gets its thin top border, then the
                // fill is chosen by its position in the row.
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    // The top border is drawn on every column before the first-column test, so the
                    // first column gets the line too.
                    if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                    {
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(217, 217, 217));

                    }

                    // The first-column test comes before the parity test. An even first column
                    // therefore gets the darker (166, 166, 166) fill, not the even-column fill.
                    if (i == range.FirstColumn())
                    {
                        if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                        {
                            worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(166, 166, 166));
                        }
                    }
                    else
                    {
                        // Parity uses the absolute column index i, not its offset from
                        // FirstColumn(). For example, with columns 3 to 6, column 3 is the first
                        // column, 4 and 6 get the light fill, and 5 stays unfilled. With columns 4
                        // to 7, column 6 is the only other column filled.
                        if (i % 2 == 0)
                        {
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(217, 217, 217));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same three-way choice as ApplyNeutralTableStyle, in blue. flag == 1 fills each cell
    /// with (47, 117, 181) and draws a thin (221, 235, 247) bottom border. special with any other
    /// flag draws a double (47, 117, 181) top border. Otherwise the first column is filled (155,
    /// 194, 230) with no border, even columns get a (221, 235, 247) fill with a thin (155, 194,
    /// 230) top border, and odd columns get only a thin (221, 235, 247) top border.
    /// </summary>
    private static void ApplyBlueTableStyle(CellRange range, int flag, bool special)
    {
        Worksheet worksheet = range.Context();
        // With flag == 1, the fill and the bottom border are checked separately. A cell that
        // already has one of them still receives the other.
        if (flag == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(47, 117, 181));
                }
                // The bottom border uses the light tone, the same value as the even-column fill in
                // the alternating layout.
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color(new SKColor(221, 235, 247));
                }
            }
        }
        else
        {
            // Reached only when flag is not 1. special then replaces the alternating layout
            // completely, so no fill is applied.
            if (special)
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                    {
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Double);
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(47, 117, 181));
                    }
                }
            }
            else
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    // In the alternating layout the first column only gets a fill. Unlike the
                    // Neutral style, no top border is drawn on it.
                    if (i == range.FirstColumn())
                    {
                        if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                        {
                            worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(155, 194, 230));
                        }
                    }
                    else
                    {
                        // Parity is taken from the absolute column number. For example, with
                        // columns 1 to 4, column 1 is the first column, columns 2 and 4 get the
                        // fill plus a darker top line, and column 3 gets only a lighter top line.
                        if (i % 2 == 0)
                        {
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(221, 235, 247));
                            }
                            // On even columns, the top border uses the first-column fill colour
                            // (155, 194, 230), which is darker than the light fill set just above
                            // it.
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(155, 194, 230));

                            }
                        }
                        else
                        {
                            // Odd columns, other than the first, get no fill. Only a thin top
                            // border in the light tone is drawn, and only if that side is still
                            // unset.
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(221, 235, 247));

                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same layout as ApplyBlueTableStyle, in orange tones. flag == 1 fills with (198, 89, 17) and
    /// draws a thin (252, 228, 214) bottom border. special draws a double (198, 89, 17) top border.
    /// The alternating case fills the first column (244, 176, 132), gives even columns a (252, 228,
    /// 214) fill with a (244, 176, 132) top border, and gives odd columns a (252, 228, 214) top
    /// border only.
    /// </summary>
    private static void ApplyOrangeTableStyle(CellRange range, int flag, bool special)
    {
        Worksheet worksheet = range.Context();
        // flag == 1 wins over special. The special argument is read only in the else branch.
        if (flag == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(198, 89, 17));
                }
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color(new SKColor(252, 228, 214));
                }
            }
        }
        else
        {
            // Only top borders are written in this branch. Cells keep whatever fill they already
            // have.
            if (special)
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                    {
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Double);
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(198, 89, 17));
                    }
                }
            }
            else
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    // The first column is tested before parity, so it never gets a top border in
                    // the alternating layout, whether its index is odd or even.
                    if (i == range.FirstColumn())
                    {
                        if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                        {
                            worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(244, 176, 132));
                        }
                    }
                    else
                    {
                        // An even index gets both a fill and a top border. The two are guarded
                        // separately, so an existing fill does not stop the border from being
                        // drawn.
                        if (i % 2 == 0)
                        {
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(252, 228, 214));
                            }
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(244, 176, 132));

                            }
                        }
                        else
                        {
                            // On odd columns, only the top border is considered.
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(252, 228, 214));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same layout as ApplyBlueTableStyle, in grey tones. flag == 1 fills with (123, 123, 123) and
    /// draws a thin (237, 237, 237) bottom border. special draws a double (123, 123, 123) top
    /// border. The alternating case uses (201, 201, 201) for the first-column fill and for
    /// even-column top borders, and (237, 237, 237) for even-column fills and odd-column top
    /// borders.
    /// </summary>
    private static void ApplyGreyTableStyle(CellRange range, int flag, bool special)
    {
        Worksheet worksheet = range.Context();
        // As in the other table styles, only flag == 1 selects the shaded layout.
        if (flag == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(123, 123, 123));
                }
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color(new SKColor(237, 237, 237));
                }
            }
        }
        else
        {
            // The double top border uses the same colour as the flag == 1 fill.
            if (special)
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                    {
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Double);
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(123, 123, 123));
                    }
                }
            }
            else
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    // With a range of one column, only this branch runs. The single cell gets the
                    // first-column fill and no border.
                    if (i == range.FirstColumn())
                    {
                        if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                        {
                            worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(201, 201, 201));
                        }
                    }
                    else
                    {
                        // Even and odd are judged on the worksheet column index i. Shifting the
                        // range by one column swaps which columns get filled.
                        if (i % 2 == 0)
                        {
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(237, 237, 237));
                            }
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(201, 201, 201));

                            }
                        }
                        else
                        {
                            // Odd columns other than the first get a light top border and no fill.
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(237, 237, 237));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same layout as ApplyBlueTableStyle, in gold tones. flag == 1 fills with (191, 143, 0) and
    /// draws a thin (255, 242, 204) bottom border. special draws a double (191, 143, 0) top border.
    /// The alternating case fills the first column (255, 217, 102), gives even columns a (255, 242,
    /// 204) fill with a (255, 217, 102) top border, and gives odd columns a (255, 242, 204) top
    /// border.
    /// </summary>
    private static void ApplyGoldTableStyle(CellRange range, int flag, bool special)
    {
        Worksheet worksheet = range.Context();
        // The shaded branch writes the fill and the bottom border. The top, left and right sides
        // are left as they are.
        if (flag == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(191, 143, 0));
                }
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color(new SKColor(255, 242, 204));
                }
            }
        }
        else
        {
            // In the special case, the double top border is drawn on every column from
            // FirstColumn() to LastColumn() whose top side is still unset.
            if (special)
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                    {
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Double);
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(191, 143, 0));
                    }
                }
            }
            else
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    // The first-column check is repeated on every pass but is true only when i
                    // equals FirstColumn().
                    if (i == range.FirstColumn())
                    {
                        if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                        {
                            worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(255, 217, 102));
                        }
                    }
                    else
                    {
                        // For example, with columns 5 to 8, column 5 gets the first-column fill,
                        // columns 6 and 8 get the light fill and a darker top line, and column 7
                        // gets only a light top line.
                        if (i % 2 == 0)
                        {
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(255, 242, 204));
                            }
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(255, 217, 102));

                            }
                        }
                        else
                        {
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(255, 242, 204));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same layout as ApplyBlueTableStyle, in navy tones. flag == 1 fills with (48, 84, 150) and
    /// draws a thin (217, 225, 242) bottom border. special draws a double (48, 84, 150) top border.
    /// The alternating case fills the first column (142, 169, 219), gives even columns a (217, 225,
    /// 242) fill with a (142, 169, 219) top border, and gives odd columns a (217, 225, 242) top
    /// border.
    /// </summary>
    private static void ApplyNavyTableStyle(CellRange range, int flag, bool special)
    {
        Worksheet worksheet = range.Context();
        // Any flag other than exactly 1 moves on to the special test.
        if (flag == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(48, 84, 150));
                }
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color(new SKColor(217, 225, 242));
                }
            }
        }
        else
        {
            // special draws only the double top rule, with no fill and no other sides.
            if (special)
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                    {
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Double);
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(48, 84, 150));
                    }
                }
            }
            else
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    // The first column gets a fill only, in the middle tone of the three navy
                    // colours.
                    if (i == range.FirstColumn())
                    {
                        if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                        {
                            worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(142, 169, 219));
                        }
                    }
                    else
                    {
                        // Even columns get the lightest fill, edged above by the middle tone. Each
                        // of the two is written only if it is still at its default.
                        if (i % 2 == 0)
                        {
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(217, 225, 242));
                            }
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(142, 169, 219));

                            }
                        }
                        else
                        {
                            // Odd columns get a top line in the same light tone that even columns
                            // use for their fill.
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(217, 225, 242));
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same layout as ApplyBlueTableStyle, in green tones. flag == 1 fills with (84, 130, 53) and
    /// draws a thin (226, 239, 218) bottom border. special draws a double (84, 130, 53) top border.
    /// The alternating case fills the first column (169, 208, 142), gives even columns a (226, 239,
    /// 218) fill with a (169, 208, 142) top border, and gives odd columns a (226, 239, 218) top
    /// border.
    /// </summary>
    private static void ApplyGreenTableStyle(CellRange range, int flag, bool special)
    {
        Worksheet worksheet = range.Context();
        // flag == 1 styles every column of the first row the same way, with no alternation.
        if (flag == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(84, 130, 53));
                }
                if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color() == default)
                {
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Style(BorderStyle3.Thin);
                    worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].Color(new SKColor(226, 239, 218));
                }
            }
        }
        else
        {
            // The double top border, like every other write here, is skipped on a side that
            // already has a non-default colour.
            if (special)
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                    {
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Double);
                        worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(84, 130, 53));
                    }
                }
            }
            else
            {
                for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
                {
                    // The first column is handled before the parity check, so its fill does not
                    // depend on whether its index is even.
                    if (i == range.FirstColumn())
                    {
                        if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                        {
                            worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(169, 208, 142));
                        }
                    }
                    else
                    {
                        // Parity uses i itself. Column 0, if it is not the first column of the
                        // range, counts as even.
                        if (i % 2 == 0)
                        {
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Shading().Color(new SKColor(226, 239, 218));
                            }
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(169, 208, 142));

                            }
                        }
                        else
                        {
                            // Odd non-first columns get a light top border only, and are left
                            // unfilled.
                            if (worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color() == default)
                            {
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Style(BorderStyle3.Thin);
                                worksheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].Color(new SKColor(226, 239, 218));
                            }
                        }
                    }
                }
            }
        }
    }
}
