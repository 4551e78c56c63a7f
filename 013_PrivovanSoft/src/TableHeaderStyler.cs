/*
 * Applies row fills and borders to the cells of a pivot table, chosen by the style text the table
 * carries. ApplyPivotStyle reads that text from the table's u member and turns it into a
 * PivotStyle with ParseStyle. It then walks the table's range one row at a time. For each row it
 * passes a one-row subrange, the row's 1-based position and a last-row flag to the method the
 * switch picks for that style. The five row-style methods shown work the same way: even rows get a
 * pale solid fill, row 1 gets thin top and bottom borders, and the last row gets a thin bottom
 * border, each only where the cell has none yet. No state is kept between calls; every change is
 * written straight into the worksheet's cell styles.
 */
using System;
using SkiaSharp;
using PrivovanSoft.Excel;

internal sealed partial class TableHeaderStyler
{
    /// <summary>
    /// The constructor sets no state. Every method shown is static and is called through the class
    /// name, so no instance is needed to style a table.
    /// </summary>
    public TableHeaderStyler()
    {
    }


    /// <summary>
    /// Turns the style text into a PivotStyle, or returns null when the text cannot be mapped. Text
    /// that does not start with the prefix from StringTable.Z returns null at once. Otherwise the
    /// prefix is removed and the rest is matched against the enum names, ignoring case. So the
    /// prefix followed by "medium3" or "MEDIUM3" yields Medium3, while the prefix followed by an
    /// unknown word yields null. A null cs throws at StartsWith rather than returning null.
    /// </summary>
    private static PivotStyle? ParseStyle(string cs)
    {
        PivotStyle value;
        // Replace removes every occurrence of the prefix, not only the leading one, before
        // TryParse sees the text. Enum.TryParse also accepts a plain number, which gives an enum
        // value even if no member has that number. Such a value reaches the default case in
        // ApplyPivotStyle, so its rows are left unstyled.
        if (cs.StartsWith(StringTable.Z(401975613)) && Enum.TryParse(cs.Replace(StringTable.Z(401975613), string.Empty), true, out value))
        {
            // value is only read when both conditions hold, because && skips TryParse when the
            // prefix test fails.
            return value;
        }

        // Null is the single signal for "no known style"; ApplyPivotStyle returns as soon as it
        // sees it, without touching any cell.
        return null;
    }

    /// <summary>
    /// Formats every row of the pivot table's range, top to bottom, using the method tied to the
    /// table's parsed style. Each row is handled on its own, so a style method only knows a row's
    /// position and whether it is the last. Banding and edge borders come from those two values
    /// alone. The cells are reached through pivotTable.Parent.Cells, so the changes land in the
    /// worksheet that holds the table.
    /// </summary>
    public static void ApplyPivotStyle(PivotTable pivotTable)
    {
        // u holds the style text; ParseStyle gives null when it has the wrong prefix or an unknown
        // name.
        var style = TableHeaderStyler.ParseStyle(pivotTable.u);
        // With no known style the method ends here, and the worksheet is left exactly as it was.
        if (!style.HasValue)
            return;

        // The range is read once and its row and column bounds are reused for every row. The loop
        // includes both FirstRowIndex and LastRowIndex.
        var range = pivotTable.Range;
        // Example: a range on rows 4 to 8 gives row numbers 1 to 5. Row 4 gets row number 1, rows
        // 5 and 7 get the even numbers 2 and 4, and row 8 is passed with the last-row flag true.
        for (int i = range.FirstRowIndex; i <= range.LastRowIndex; i++)
        {
            if (style.HasValue)
            {
                // The early return above has already ruled out null, so GetValueOrDefault yields
                // the parsed member and never the enum's default.
                var value = style.GetValueOrDefault();
                // Every named case except Dark11 calls its method and then uses continue, which
                // skips the call placed after the switch and moves on to the next row. Dark11 uses
                // break, so it is the only path to that call. Any value not named in a case goes
                // to default and leaves the row unstyled.
                switch (value)
                {
                    // GetSubrange(i, FirstColumnIndex, i, LastColumnIndex) is row i across all of
                    // the table's columns. i - FirstRowIndex + 1 makes the row number 1-based. i
                    // == LastRowIndex marks the final row, which is the only one that gets a
                    // closing bottom border.
                    case PivotStyle.Light1:
                        {
                            TableHeaderStyler.ApplyGrayBandedRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            // Without this continue, control would fall out of the switch and the
                            // row would also get the ApplyLightGreenHeaderStyle formatting.
                            continue;
                        }

                    // Light2 gives even rows a (217, 225, 242) fill and draws the row-1 and
                    // last-row borders in (68, 114, 196).
                    case PivotStyle.Light2:
                        {
                            TableHeaderStyler.ApplyBlueRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    // Light3 gives even rows a (252, 228, 214) fill and draws its borders in (237,
                    // 125, 49).
                    case PivotStyle.Light3:
                        {
                            TableHeaderStyler.ApplyOrangeRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    // Light4 gives even rows a (237, 237, 237) fill and draws its borders in (165,
                    // 165, 165).
                    case PivotStyle.Light4:
                        {
                            TableHeaderStyler.ApplyLightGrayRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    // Light5 gives even rows a (255, 242, 204) fill and draws its borders in (255,
                    // 192, 0).
                    case PivotStyle.Light5:
                        {
                            TableHeaderStyler.ApplyYellowRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    // From here on each case passes the same three arguments to a different
                    // method, one per style member. A new PivotStyle member needs its own case
                    // here; without one it reaches default and its rows are not formatted.
                    case PivotStyle.Light6:
                        {
                            TableHeaderStyler.ApplyBlueLightHeader(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light7:
                        {
                            TableHeaderStyler.ApplyGreenLightHeader(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light8:
                        {
                            TableHeaderStyler.ApplyBlackGridHeader(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light9:
                        {
                            TableHeaderStyler.ApplyAccent1Header(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light10:
                        {
                            TableHeaderStyler.ApplyAccent2Header(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light11:
                        {
                            TableHeaderStyler.ApplyAccent3Header(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light12:
                        {
                            TableHeaderStyler.ApplyAccent4Header(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light13:
                        {
                            TableHeaderStyler.ApplyAccent5Header(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light14:
                        {
                            TableHeaderStyler.ApplyAccent6Header(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light15:
                        {
                            TableHeaderStyler.ApplyPlainGridHeader(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light16:
                        {
                            TableHeaderStyler.ApplyLightBlueRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light17:
                        {
                            TableHeaderStyler.ApplyOrangeRowStyle2(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light18:
                        {
                            TableHeaderStyler.ApplyGrayRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light19:
                        {
                            TableHeaderStyler.ApplyGoldRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light20:
                        {
                            TableHeaderStyler.ApplyPaleBlueRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Light21:
                        {
                            TableHeaderStyler.ApplyGreenRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    // The Medium members use the same dispatch pattern, one method per member, and
                    // each ends with continue.
                    case PivotStyle.Medium1:
                        {
                            TableHeaderStyler.ApplyBlackRowStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium2:
                        {
                            TableHeaderStyler.ApplyBlueHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium3:
                        {
                            TableHeaderStyler.ApplyOrangeHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium4:
                        {
                            TableHeaderStyler.ApplyGrayHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium5:
                        {
                            TableHeaderStyler.ApplyGoldHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium6:
                        {
                            TableHeaderStyler.ApplyBlueHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium7:
                        {
                            TableHeaderStyler.ApplyGreenHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium8:
                        {
                            TableHeaderStyler.ApplyBlackHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium9:
                        {
                            TableHeaderStyler.ApplyDarkBlueHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium10:
                        {
                            TableHeaderStyler.ApplyOrangeBandedHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium11:
                        {
                            TableHeaderStyler.ApplyGrayTableStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium12:
                        {
                            TableHeaderStyler.ApplyGoldTableStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium13:
                        {
                            TableHeaderStyler.ApplyBlueTableStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium14:
                        {
                            TableHeaderStyler.ApplyGreenTableStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium15:
                        {
                            TableHeaderStyler.ApplyBlackTableStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium16:
                        {
                            TableHeaderStyler.ApplyDarkBlueTableStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium17:
                        {
                            TableHeaderStyler.ApplyOrangeTableStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium18:
                        {
                            TableHeaderStyler.ApplyGrayBoxedTableStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium19:
                        {
                            TableHeaderStyler.ApplyGoldHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium20:
                        {
                            TableHeaderStyler.ApplyBlueHeaderStyle4(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium21:
                        {
                            TableHeaderStyler.ApplyGreenHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium22:
                        {
                            TableHeaderStyler.ApplyGrayGridStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium23:
                        {
                            TableHeaderStyler.ApplyPaleBlueGridStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium24:
                        {
                            TableHeaderStyler.ApplyOrangeGridStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium25:
                        {
                            TableHeaderStyler.ApplyNeutralGridStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium26:
                        {
                            TableHeaderStyler.ApplyYellowGridStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium27:
                        {
                            TableHeaderStyler.ApplySkyBlueGridStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Medium28:
                        {
                            TableHeaderStyler.ApplyGreenBandedHeader(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    // The Dark members use the same pattern up to Dark10. Dark11 is handled
                    // differently below.
                    case PivotStyle.Dark1:
                        {
                            TableHeaderStyler.ApplyBlackHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Dark2:
                        {
                            TableHeaderStyler.ApplyBlueHeaderStyle3(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Dark3:
                        {
                            TableHeaderStyler.ApplyOrangeHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Dark4:
                        {
                            TableHeaderStyler.ApplyGrayHeaderStyle2(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Dark5:
                        {
                            TableHeaderStyler.ApplyGoldHeaderStyle3(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Dark6:
                        {
                            TableHeaderStyler.ApplyDarkBlueHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Dark7:
                        {
                            TableHeaderStyler.ApplyDarkGreenHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Dark8:
                        {
                            TableHeaderStyler.ApplySilverHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Dark9:
                        {
                            TableHeaderStyler.ApplyLightBlueHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    case PivotStyle.Dark10:
                        {
                            TableHeaderStyler.ApplyYellowHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
                            continue;
                        }

                    // break leaves the switch instead of starting the next row, so Dark11 rows are
                    // formatted by the call after the switch.
                    case PivotStyle.Dark11:
                        {
                            break;
                        }

                    // Values with no case, such as numbers parsed from the style text, skip the
                    // row without any formatting.
                    default:
                        {
                            continue;
                        }
                }
                // Only Dark11 reaches this line, because every other named case and default use
                // continue. It receives the same one-row subrange, row number and last-row flag as
                // the cases above.
                TableHeaderStyler.ApplyLightGreenHeaderStyle(pivotTable.Parent.Cells.GetSubrange(i, range.FirstColumnIndex, i, range.LastColumnIndex), i - range.FirstRowIndex + 1, i == range.LastRowIndex);
            }
        }
    }

    /// <summary>
    /// Formats one table row for Light1: a (219, 219, 219) fill on even rows and thin black borders
    /// at the table's top and bottom. The range is expected to be a single row, since every cell
    /// access uses range.FirstRowIndex. Each change is made only where the cell has no fill or no
    /// border on that side, so formatting already on a cell is kept. For a one-row table, rowNumber
    /// is 1 and isLastRow is true in the same call.
    /// </summary>
    private static void ApplyGrayBandedRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        // The cast needs the range to be an ExcelRange, or it throws InvalidCastException. The
        // sheet gives direct cell access by row and column index.
        var currentWorksheet = ((ExcelRange)range).GetSheet();
        // Banding counts from the table's first row, not from the sheet. Row numbers 2, 4, 6 and
        // so on are filled, whatever their absolute row index.
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                // A cell that already has any fill pattern keeps it, so banding never paints over
                // a fill set earlier.
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillPattern.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(219, 219, 219));
                }
            }
        }
        // Row 1 is the table's first row. It gets a border above and below, which separates it
        // from the rows that follow.
        if (rowNumber == 1)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                // Bottom and top are checked on their own, so a cell with only one side already
                // set gets just the missing side.
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                }
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(0, 0, 0);
                }
            }
        }
        // The closing border under the table. In a one-row table, the row-1 block has already set
        // the bottom border, so this check finds it set and changes nothing.
        if (isLastRow)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                // Only the bottom side is added here; the last row gets no top border unless it is
                // also row 1.
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(0, 0, 0);
                }
            }
        }
    }

    /// <summary>
    /// Same steps as ApplyGrayBandedRowStyle, used for Light2. Even rows get a (217, 225, 242)
    /// fill, and all borders are thin and drawn in (68, 114, 196).
    /// </summary>
    private static void ApplyBlueRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        // Like the other row-style methods, this expects range to be an ExcelRange holding a
        // single row.
        var currentWorksheet = ((ExcelRange)range).GetSheet();
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                // Only cells with no fill pattern are filled, so existing fills survive.
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillPattern.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(217, 225, 242));
                }
            }
        }
        // Row 1 gets both its top and bottom borders in the same border colour as the last row, so
        // the table is outlined in one colour.
        if (rowNumber == 1)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(68, 114, 196);
                }
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(68, 114, 196);
                }
            }
        }
        // For the table's final row, a bottom border is added only where that side has no line
        // yet.
        if (isLastRow)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(68, 114, 196);
                }
            }
        }
    }

    /// <summary>
    /// Same steps as ApplyGrayBandedRowStyle, used for Light3. Even rows get a (252, 228, 214)
    /// fill, and the thin borders are drawn in (237, 125, 49).
    /// </summary>
    private static void ApplyOrangeRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        var currentWorksheet = ((ExcelRange)range).GetSheet();
        // With rows 10 to 13 as the table, row numbers 2 and 4 fall on rows 11 and 13, and only
        // those rows are filled.
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillPattern.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(252, 228, 214));
                }
            }
        }
        if (rowNumber == 1)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                // The border colour is set only together with a new line style. A cell that
                // already has a bottom border keeps both its style and its colour.
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(237, 125, 49);
                }
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(237, 125, 49);
                }
            }
        }
        // When the table has a single row, the bottom border from the row-1 block is already there
        // and this block adds nothing.
        if (isLastRow)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(237, 125, 49);
                }
            }
        }
    }

    /// <summary>
    /// Same steps as ApplyGrayBandedRowStyle, used for Light4. Even rows get a (237, 237, 237)
    /// fill, and the thin borders are drawn in (165, 165, 165).
    /// </summary>
    private static void ApplyLightGrayRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        var currentWorksheet = ((ExcelRange)range).GetSheet();
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                // Only an empty fill pattern counts as unset; any existing pattern, whatever its
                // colour, blocks the band fill.
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillPattern.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(237, 237, 237));
                }
            }
        }
        // The top and bottom borders on row 1 are drawn in the same (165, 165, 165) colour as the
        // closing border.
        if (rowNumber == 1)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(165, 165, 165);
                }
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(165, 165, 165);
                }
            }
        }
        // The closing bottom border uses the same colour as the row-1 borders.
        if (isLastRow)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(165, 165, 165);
                }
            }
        }
    }

    /// <summary>
    /// Same steps as ApplyGrayBandedRowStyle, used for Light5. Even rows get a (255, 242, 204)
    /// fill, and the thin borders are drawn in (255, 192, 0).
    /// </summary>
    private static void ApplyYellowRowStyle(CellRange range, int rowNumber, bool isLastRow)
    {
        var currentWorksheet = ((ExcelRange)range).GetSheet();
        // Odd rows, including row 1, get no fill from this method.
        if (rowNumber % 2 == 0)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.FillStyle == FillPattern.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Fill.SetSolid(new SKColor(255, 242, 204));
                }
            }
        }
        if (rowNumber == 1)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                // Each side's line style and colour are set together, and only when that side had
                // no line, so a border added by earlier code is kept.
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 192, 0);
                }
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Top].LineColor = new SKColor(255, 192, 0);
                }
            }
        }
        // The final row gets only a bottom border, and only where it has no line yet.
        if (isLastRow)
        {
            for (int i = range.FirstColumnIndex; i <= range.LastColumnIndex; i++)
            {
                if (currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                {
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                    currentWorksheet.Cells[range.FirstRowIndex, i].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 192, 0);
                }
            }
        }
    }
}
