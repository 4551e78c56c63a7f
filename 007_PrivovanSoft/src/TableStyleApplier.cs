/*
 * Applies one of sixty named table looks to a rectangle of worksheet cells, one row at a time.
 * ApplyTableStyle turns the DefinedName's Description into a TableStyle through
 * ConvertValuesToEnum, then walks the rows given by parts.Configuration. For each row it hands a
 * one-row slice, the row's 1-based position and a last-row flag to the routine for that style.
 * Each routine reaches the worksheet through the slice and, column by column, sets fill colors and
 * border line styles and colors. Which attributes it sets depends on the row's position: header,
 * even or odd band, last row, and first or last column. Every write is guarded by a zero check, so
 * a cell attribute that already reads nonzero is kept and only zero-valued attributes are filled
 * in.
 */
using System;
using System.Text;
using SkiaSharp;

/// <summary>
/// Sealed class with only static members and no fields. Each call therefore depends only on its
/// arguments and on the worksheet it reaches through them, and nothing carries over from one call
/// to the next.
/// </summary>
internal sealed class TableStyleApplier
{
    /// <summary>
    /// Maps a Description string to a TableStyle, or returns null when the text does not start with
    /// the required prefix or the rest is not a style name. Example: with a prefix P, "PMedium9"
    /// becomes TableStyle.Medium9, and "pmedium9" only works if the prefix itself matches, since
    /// only the parse ignores case. A bare "Medium9" without the prefix yields null.
    /// </summary>
    private static TableStyle? ConvertValuesToEnum(string value)
    {
        // Receives the parsed value from Enum.TryParse. It is read only when TryParse returns
        // true, so its value after a failed parse never matters.
        TableStyle thisEnum;

        // StartsWith is an instance call on value, so a null Description throws
        // NullReferenceException here rather than returning null. The one-argument string overload
        // compares using the current culture.
        if (value.StartsWith(EmbeddedStrings.GetString(-1351796837)))
        {
            // Replace removes every occurrence of the prefix, not only the leading one, before
            // parsing with ignoreCase set to true. Enum.TryParse also accepts numeric text, so a
            // prefix followed by digits parses to that number even when no named TableStyle has
            // it. Such a value then matches no case in ApplyTableStyle.
            if (Enum.TryParse(value.Replace(EmbeddedStrings.GetString(-1351796837), string.Empty), true, out thisEnum))
            {
                return thisEnum;
            }
        }

        // Reached both when the prefix is missing and when the remainder fails to parse. The
        // caller cannot tell these two cases apart.
        return null;
    }

    /// <summary>
    /// Entry point. It resolves the style from parts.Description and, when one is found, formats
    /// every row from parts.Configuration.FirstRow() to LastRow() inclusive. Each row is passed as
    /// a slice spanning FirstColumn() to LastColumn(). Nothing is returned; the only effect is the
    /// fill and border data written into the worksheet reached through each slice.
    /// </summary>
    public static void ApplyTableStyle(DefinedName parts)
    {
        // A null result covers both a missing prefix and an unrecognized name, so neither case
        // leaves a mark on the sheet.
        TableStyle? style = ConvertValuesToEnum(parts.Description);

        // The early return happens before any row is visited, so an unparsable Description leaves
        // every cell exactly as it was.
        if (!style.HasValue) return;

        // Both bounds are inclusive and are re-read from Configuration on every pass. If
        // FirstRow() is greater than LastRow(), the body never runs and nothing is formatted. A
        // one-row table runs once, with rowIndex 1 and lastRow true together.
        for (int i = parts.Configuration.FirstRow(); i <= parts.Configuration.LastRow(); i++)
        {
            // The switch is inside the loop, so the same style is chosen again for each row. A
            // TableStyle value with no case below falls out of the switch and leaves that row
            // untouched.
            switch (style)
            {
                // The twenty-one Light cases occupy the first block of the switch. Each builds the
                // same one-row slice and passes the same arguments; only the routine differs.
                case TableStyle.Light1:
                    // Arguments traced for a table on rows 4 to 7 and columns 2 to 6. At i = 5 the
                    // slice is row 5, columns 2 to 6; rowIndex is 5 - 4 + 1 = 2, an even banded
                    // row; lastRow is false. At i = 7 rowIndex is 4 and lastRow is true. The slice
                    // is taken from the source's selection, so the column bounds come from
                    // Configuration and not from the selection.
                    LightStyle1(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light2:
                    LightStyle2(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light3:
                    LightStyle3(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light4:
                    LightStyle4(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light5:
                    LightStyle5(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light6:
                    LightStyle6(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light7:
                    LightStyle7(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light8:
                    LightStyle8(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light9:
                    LightStyle9(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light10:
                    LightStyle10(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light11:
                    LightStyle11(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light12:
                    LightStyle12(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light13:
                    LightStyle13(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light14:
                    LightStyle14(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light15:
                    LightStyle15(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light16:
                    LightStyle16(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light17:
                    LightStyle17(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light18:
                    LightStyle18(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light19:
                    LightStyle19(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light20:
                    LightStyle20(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Light21:
                    LightStyle21(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                // The twenty-eight Medium cases use the same argument pattern as the Light cases
                // above.
                case TableStyle.Medium1:
                    // MediumStyle1 through MediumStyle7 draw a filled header and thin outer side
                    // lines. Later Medium routines differ in banding and line weight, as described
                    // at each routine.
                    MediumStyle1(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium2:
                    MediumStyle2(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium3:
                    MediumStyle3(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium4:
                    MediumStyle4(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium5:
                    MediumStyle5(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium6:
                    MediumStyle6(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium7:
                    MediumStyle7(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium8:
                    MediumStyle8(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium9:
                    MediumStyle9(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium10:
                    MediumStyle10(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium11:
                    MediumStyle11(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium12:
                    MediumStyle12(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium13:
                    MediumStyle13(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium14:
                    MediumStyle14(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium15:
                    MediumStyle15(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium16:
                    MediumStyle16(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium17:
                    MediumStyle17(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium18:
                    MediumStyle18(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium19:
                    MediumStyle19(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium20:
                    MediumStyle20(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium21:
                    MediumStyle21(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium22:
                    MediumStyle22(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium23:
                    MediumStyle23(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium24:
                    MediumStyle24(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium25:
                    MediumStyle25(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium26:
                    MediumStyle26(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium27:
                    MediumStyle27(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Medium28:
                    MediumStyle28(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                // The eleven Dark cases fill rows with two alternating shades and, for Dark1 to
                // Dark7, draw a thick white line under the header.
                case TableStyle.Dark1:
                    // Each row of a Dark table reaches DarkStyle1 separately, so the header
                    // treatment inside it fires only on the call where rowIndex is 1.
                    DarkStyle1(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Dark2:
                    DarkStyle2(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Dark3:
                    DarkStyle3(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Dark4:
                    DarkStyle4(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Dark5:
                    DarkStyle5(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Dark6:
                    DarkStyle6(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Dark7:
                    DarkStyle7(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Dark8:
                    DarkStyle8(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Dark9:
                    DarkStyle9(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Dark10:
                    DarkStyle10(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
                case TableStyle.Dark11:
                    DarkStyle11(parts.GetSource().GetSelection().GetSubRange(i, parts.Configuration.FirstColumn(), i, parts.Configuration.LastColumn()), i - parts.Configuration.FirstRow() + 1, i == parts.Configuration.LastRow());
                    break;
            }
        }
    }

    /// <summary>
    /// Gray-and-black light look. Even data rows get a light gray fill (219,219,219), and the first
    /// row gets thin black top and bottom edges. The last row gets a thin black bottom edge, and no
    /// side lines are drawn. For rows 10 to 13, rowIndex runs 1 to 4, so rows 11 and 13 are shaded
    /// and row 13 is also closed at the bottom.
    /// </summary>
    static void LightStyle1(CellRange range, int rowIndex, bool lastRow)
    {
        // The slice is cast to Renderer to reach its worksheet; the cast throws
        // InvalidCastException for a CellRange that is not a Renderer. All reads and writes then
        // go through the sheet's selection, and the slice supplies only the row and column bounds.
        Worksheet sheet = ((Renderer)range).Context();

        // rowIndex is 1-based, so this test picks the second, fourth and later rows. The first row
        // is odd and is never banded by this block.
        if (rowIndex % 2 == 0)
        {
            // The column loop is inclusive at both ends. The slice holds one row, so
            // range.FirstRow() below always names that single row.
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // The fill is written only when the current fill color converts to integer 0. A
                // cell that already has a nonzero fill keeps it, so the style only fills gaps.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(219, 219, 219));
            }
        }

        // Header edges are applied only on the call for the table's first row. The check uses
        // rowIndex, not the sheet row number, so a table starting on any sheet row works the same
        // way.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Bottom and top are tested separately. A cell that already has a bottom line
                // keeps it and can still gain a top line if that edge reads 0.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    // The line style and its color are written together inside the guard, so an
                    // existing line keeps both its style and its own color.
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }

                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
                }
            }
        }

        // In a one-row table, rowIndex is 1 and lastRow is true on the same call. The header block
        // has already set this bottom edge, so the guard skips it here as long as Thin does not
        // read back as 0.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
    }

    /// <summary>
    /// Blue light look, laid out like LightStyle1. Even rows get a pale blue fill (217,225,242).
    /// The first row's top and bottom and the last row's bottom get thin mid-blue lines
    /// (68,114,196), and no vertical lines are drawn.
    /// </summary>
    static void LightStyle2(CellRange range, int rowIndex, bool lastRow)
    {
        // As in every routine here, the worksheet is reached through the Renderer cast of the
        // slice, and cells are addressed by the slice's single row and each column index.
        Worksheet sheet = ((Renderer)range).Context();

        // The banded fill falls on rowIndex 2, 4, 6 and so on. It is checked before the header
        // edges, but the two never touch the same attribute, so their order does not matter here.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // A nonzero fill already on the cell wins over the band color.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 225, 242));
            }
        }

        // Only the top row of the table gets a line above it, which is what gives the table its
        // upper edge.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // The bottom line under the header separates it from the first banded row.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(68, 114, 196));
                }

                // The top line is set on the first row only; body rows have no top line in this
                // style.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(68, 114, 196));
                }
            }
        }

        // The closing bottom line is drawn on the final row of the table. Body rows between header
        // and last row get no horizontal lines.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // For a one-row table this bottom edge was already set by the header pass, and
                // this guard leaves it unchanged when Thin reads back nonzero.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(68, 114, 196));
                }
            }
        }
    }

    /// <summary>
    /// Orange light look with the LightStyle1 layout. Even rows get a pale orange fill
    /// (252,228,214), and the thin lines on the first and last rows use orange (237,125,49).
    /// </summary>
    static void LightStyle3(CellRange range, int rowIndex, bool lastRow)
    {
        // The worksheet comes from the slice through the Renderer cast, as in the other routines.
        Worksheet sheet = ((Renderer)range).Context();

        // With rows 1 to 5, rows 2 and 4 are filled and rows 1, 3 and 5 keep whatever fill they
        // have.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // The read and the write call GetCell separately. The guard decides from the color
                // present before this routine touches the cell.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(252, 228, 214));
            }
        }

        // The header treatment is lines only; this style gives the first row no fill of its own.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Bottom of the first row, set only if empty.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(237, 125, 49));
                }

                // Top of the first row, set only if empty.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(237, 125, 49));
                }
            }
        }

        // lastRow comes from the caller comparing the sheet row with Configuration.LastRow(). It
        // is true on exactly one call per table.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // The last row's bottom line uses the same orange as the header lines.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(237, 125, 49));
                }
            }
        }
    }

    /// <summary>
    /// Gray light look with the LightStyle1 layout. Even rows get a very light gray fill
    /// (237,237,237), and the thin lines on the first and last rows are mid gray (165,165,165).
    /// </summary>
    static void LightStyle4(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet access goes through the Renderer cast of the one-row slice.
        Worksheet sheet = ((Renderer)range).Context();

        // Banding by parity of rowIndex makes the pattern start from the table's first row,
        // whatever sheet row that is.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Only zero-valued fills change.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 237, 237));
            }
        }

        // Header edges only; the fill of the first row is left to existing formatting.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded bottom edge of each header cell.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(165, 165, 165));
                }

                // Guarded top edge of each header cell.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(165, 165, 165));
                }
            }
        }

        // Closing line under the final row.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Same guard as elsewhere, so a bottom edge already present on the last row keeps
                // its style and color.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(165, 165, 165));
                }
            }
        }
    }

    /// <summary>
    /// Gold light look with the LightStyle1 layout. Even rows get a pale yellow fill (255,242,204),
    /// and the thin header and last-row lines are gold (255,192,0).
    /// </summary>
    static void LightStyle5(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rowIndex values mark the shaded band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Existing nonzero fills are kept.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 242, 204));
            }
        }

        // First-row edges.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Bottom edge under the header, gold and thin.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 192, 0));
                }

                // Top edge over the header, gold and thin.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 192, 0));
                }
            }
        }

        // Bottom edge under the final row.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Skipped when the edge already reads nonzero, including the one-row case where
                // the header pass set it.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 192, 0));
                }
            }
        }
    }

    /// <summary>
    /// Light-blue look with the LightStyle1 layout. Even rows get a pale blue fill (221,235,247),
    /// and the thin header and last-row lines are blue (91,155,213).
    /// </summary>
    static void LightStyle6(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rowIndex values are shaded.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Fill applied only where it reads 0.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(221, 235, 247));
            }
        }

        // Header gets top and bottom lines and no fill.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Bottom edge of header cells.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(91, 155, 213));
                }

                // Top edge of header cells.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(91, 155, 213));
                }
            }
        }

        // Bottom edge of the final row.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded so an existing bottom line survives.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(91, 155, 213));
                }
            }
        }
    }

    /// <summary>
    /// Green light look with the LightStyle1 layout. Even rows get a pale green fill (226,239,218),
    /// and the thin header and last-row lines are green (112,173,71).
    /// </summary>
    static void LightStyle7(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rowIndex values are shaded.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Only zero-valued fills are replaced.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(226, 239, 218));
            }
        }

        // First-row edges.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Header bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(112, 173, 71));
                }

                // Header top edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(112, 173, 71));
                }
            }
        }

        // Closing edge of the table.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded bottom edge on the last row.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(112, 173, 71));
                }
            }
        }
    }

    /// <summary>
    /// Ruled black look. The first row is filled black (0,0,0), and every cell of every row gets
    /// thin black top and bottom lines. Only the outermost cells get side lines, so the table is
    /// boxed at the sides but has no inner vertical lines. With columns 2 to 5, cell 2 gets a left
    /// line and cell 5 a right line; cells 3 and 4 get neither.
    /// </summary>
    static void LightStyle8(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();
        // One pass per row handles the fill and all four edges of each cell, instead of one loop
        // per feature as in the banded routines.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // The rowIndex test is the left operand of &&, so the fill is not even read for rows
            // after the first.
            if (rowIndex == 1 && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));

            // Every row sets both its own top and bottom, so two adjacent rows each draw their
            // side of the shared edge.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
            }

            // The top edge is written on every row, not just the header, giving horizontal rules
            // throughout.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
            }

            // The column test limits the left line to the first cell. In a one-column table this
            // test and the right-edge test both match the same cell, which then gets both sides.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(0, 0, 0));
            }

            // The right line goes only on the cell at range.LastColumn(), closing the box on that
            // side.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(0, 0, 0));
            }
        }
    }

    /// <summary>
    /// Ruled blue look with the LightStyle8 layout. The first row is filled with (68,114,196), and
    /// every row gets thin lines of the same color above and below each cell, plus outer side
    /// lines.
    /// </summary>
    static void LightStyle9(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();
        // Single pass per cell covering fill and edges.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Header fill only; body rows keep their existing fill.
            if (rowIndex == 1 && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(68, 114, 196));

            // Bottom line on every cell of every row.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(68, 114, 196));
            }

            // Top line on every cell of every row.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(68, 114, 196));
            }

            // Left line only on the first column.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(68, 114, 196));
            }

            // Right line only on the last column.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(68, 114, 196));
            }
        }
    }

    /// <summary>
    /// Ruled orange look with the LightStyle8 layout, using (237,125,49) for the header fill and
    /// all lines.
    /// </summary>
    static void LightStyle10(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();
        // Each column of the row is visited once.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // The fill is read only when rowIndex is 1, because && short-circuits.
            if (rowIndex == 1 && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 125, 49));

            // Horizontal rule below each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(237, 125, 49));
            }

            // Horizontal rule above each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(237, 125, 49));
            }

            // Outer left edge of the table.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(237, 125, 49));
            }

            // Outer right edge of the table.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(237, 125, 49));
            }
        }
    }

    /// <summary>
    /// Ruled gray look with the LightStyle8 layout, using (165,165,165) for the header fill and all
    /// lines.
    /// </summary>
    static void LightStyle11(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();
        // Single pass per column.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Header fill, guarded by the zero check.
            if (rowIndex == 1 && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(165, 165, 165));

            // Bottom rule, guarded.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(165, 165, 165));
            }

            // Top rule, guarded.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(165, 165, 165));
            }

            // Left edge at the first column only.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(165, 165, 165));
            }

            // Right edge at the last column only.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(165, 165, 165));
            }
        }
    }

    /// <summary>
    /// Ruled gold look with the LightStyle8 layout, using (255,192,0) for the header fill and all
    /// lines.
    /// </summary>
    static void LightStyle12(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();
        // Single pass per column.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Header fill when the cell's fill reads 0.
            if (rowIndex == 1 && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 192, 0));

            // Bottom rule on every row.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 192, 0));
            }

            // Top rule on every row.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 192, 0));
            }

            // Left line for the leftmost cell.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 192, 0));
            }

            // Right line for the rightmost cell.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 192, 0));
            }
        }
    }

    /// <summary>
    /// Ruled light-blue look with the LightStyle8 layout, using (91,155,213) for the header fill
    /// and all lines.
    /// </summary>
    static void LightStyle13(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();
        // Single pass per column.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Header fill, guarded.
            if (rowIndex == 1 && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(91, 155, 213));

            // Bottom rule, guarded.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(91, 155, 213));
            }

            // Top rule, guarded.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(91, 155, 213));
            }

            // Outer left line.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(91, 155, 213));
            }

            // Outer right line.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(91, 155, 213));
            }
        }
    }

    /// <summary>
    /// Ruled green look with the LightStyle8 layout, using (112,173,71) for the header fill and all
    /// lines.
    /// </summary>
    static void LightStyle14(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();
        // Single pass per column.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Header fill, guarded.
            if (rowIndex == 1 && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(112, 173, 71));

            // Bottom rule, guarded.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(112, 173, 71));
            }

            // Top rule, guarded.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(112, 173, 71));
            }

            // Outer left line.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(112, 173, 71));
            }

            // Outer right line.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(112, 173, 71));
            }
        }
    }

    /// <summary>
    /// Gridded gray-and-black look. It is LightStyle1 plus thin black left and right lines on every
    /// cell of every row, so vertical lines appear between all columns as well as at the outer
    /// edges. Even rows get the light gray fill (219,219,219).
    /// </summary>
    static void LightStyle15(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rowIndex values are shaded.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Zero-valued fills only.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(219, 219, 219));
            }
        }

        // Header top and bottom edges.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Header bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }

                // Header top edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
                }
            }
        }

        // Closing bottom edge on the final row.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Skipped when already set, such as in a one-row table.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }
            }
        }

        // The side-line loop runs for every row, after the position-dependent horizontal edges.
        // Unlike LightStyle8, it does not test for the first or last column.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Left line on every cell, so inner column boundaries are drawn from both neighbouring
            // cells.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(0, 0, 0));
            }

            // Right line on every cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(0, 0, 0));
            }
        }
    }

    /// <summary>
    /// Gridded blue look. It is LightStyle2 plus thin blue (68,114,196) left and right lines on
    /// every cell, with even rows in pale blue (217,225,242).
    /// </summary>
    static void LightStyle16(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rowIndex values are shaded.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Zero-valued fills only.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 225, 242));
            }
        }

        // Header edges.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Header bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(68, 114, 196));
                }

                // Header top edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(68, 114, 196));
                }
            }
        }

        // Final-row bottom edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded as elsewhere.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(68, 114, 196));
                }
            }
        }

        // Side lines for every row and every column.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Left line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(68, 114, 196));
            }

            // Right line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(68, 114, 196));
            }
        }
    }

    /// <summary>
    /// Gridded orange look. It is LightStyle3 plus thin orange (237,125,49) left and right lines on
    /// every cell, with even rows in (252,228,214).
    /// </summary>
    static void LightStyle17(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rowIndex values are shaded.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Zero-valued fills only.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(252, 228, 214));
            }
        }

        // Header edges.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Header bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(237, 125, 49));
                }

                // Header top edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(237, 125, 49));
                }
            }
        }

        // Final-row bottom edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(237, 125, 49));
                }
            }
        }

        // Side lines for every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Left line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(237, 125, 49));
            }

            // Right line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(237, 125, 49));
            }
        }
    }

    /// <summary>
    /// Gridded gray look. It is LightStyle4 plus thin gray (165,165,165) left and right lines on
    /// every cell, with even rows in (237,237,237).
    /// </summary>
    static void LightStyle18(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rowIndex values are shaded.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Zero-valued fills only.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 237, 237));
            }
        }

        // Header edges.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Header bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(165, 165, 165));
                }

                // Header top edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(165, 165, 165));
                }
            }
        }

        // Final-row bottom edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(165, 165, 165));
                }
            }
        }

        // Side lines for every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Left line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(165, 165, 165));
            }

            // Right line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(165, 165, 165));
            }
        }
    }

    /// <summary>
    /// Gridded gold look. It is LightStyle5 plus thin gold (255,192,0) left and right lines on
    /// every cell, with even rows in (255,242,204).
    /// </summary>
    static void LightStyle19(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rowIndex values are shaded.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Zero-valued fills only.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 242, 204));
            }
        }

        // Header edges.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Header bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 192, 0));
                }

                // Header top edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 192, 0));
                }
            }
        }

        // Final-row bottom edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 192, 0));
                }
            }
        }

        // Side lines for every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Left line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 192, 0));
            }

            // Right line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 192, 0));
            }
        }
    }

    /// <summary>
    /// Gridded light-blue look. It is LightStyle6 plus thin (91,155,213) left and right lines on
    /// every cell, with even rows in (221,235,247).
    /// </summary>
    static void LightStyle20(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rowIndex values are shaded.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Zero-valued fills only.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(221, 235, 247));
            }
        }

        // Header edges.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Header bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(91, 155, 213));
                }

                // Header top edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(91, 155, 213));
                }
            }
        }

        // Final-row bottom edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(91, 155, 213));
                }
            }
        }

        // Side lines for every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Left line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(91, 155, 213));
            }

            // Right line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(91, 155, 213));
            }
        }
    }

    /// <summary>
    /// Gridded green look. It is LightStyle7 plus thin green (112,173,71) left and right lines on
    /// every cell, with even rows in (226,239,218).
    /// </summary>
    static void LightStyle21(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rowIndex values are shaded.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Zero-valued fills only.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(226, 239, 218));
            }
        }

        // Header edges.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Header bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(112, 173, 71));
                }

                // Header top edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(112, 173, 71));
                }
            }
        }

        // Final-row bottom edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded bottom edge.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(112, 173, 71));
                }
            }
        }

        // Side lines for every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Left line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(112, 173, 71));
            }

            // Right line on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(112, 173, 71));
            }
        }
    }

    /// <summary>
    /// Medium black look. The header row is filled black (0,0,0) and even rows light gray
    /// (217,217,217). Every row gets thin black top and bottom lines, with left and right lines
    /// only at the outer columns. Rows 3, 5 and later odd rows keep their existing fill.
    /// </summary>
    static void MediumStyle1(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // The header fill comes first. rowIndex 1 is odd, so the banding block below never
        // competes with it for the same row.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Header cells with a nonzero fill keep it.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));
            }
        }
        // Even rows only; for rows 1 to 4 this shades rows 2 and 4.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Zero-valued fills only.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }

        // The border pass runs on every row, header included, whatever the row's position.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom rule on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
            }

            // Top rule on each cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
            }

            // Left edge only where i equals the first column.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(0, 0, 0));
            }

            // Right edge only where i equals the last column. Both edges land on the same cell in
            // a one-column table.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(0, 0, 0));
            }
        }
    }

    /// <summary>
    /// Medium blue look with the MediumStyle1 layout. The header is filled (68,114,196) and even
    /// rows (217,225,242). All lines are a lighter blue (142,169,219): horizontal rules on every
    /// row and sides at the outer columns.
    /// </summary>
    static void MediumStyle2(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header fill, applied before the banding.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(68, 114, 196));
            }
        }
        // Even rows get the pale band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 225, 242));
            }
        }

        // Border pass on every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(142, 169, 219));
            }

            // Top rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(142, 169, 219));
            }

            // Outer left edge.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(142, 169, 219));
            }

            // Outer right edge.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(142, 169, 219));
            }
        }
    }

    /// <summary>
    /// Medium orange look with the MediumStyle1 layout. The header is filled (237,125,49), even
    /// rows (252,228,214), and lines are (244,176,132).
    /// </summary>
    static void MediumStyle3(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header fill first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 125, 49));
            }
        }
        // Even-row band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(252, 228, 214));
            }
        }

        // Border pass on every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(244, 176, 132));
            }

            // Top rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(244, 176, 132));
            }

            // Outer left edge.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(244, 176, 132));
            }

            // Outer right edge.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(244, 176, 132));
            }
        }
    }

    /// <summary>
    /// Medium gray look with the MediumStyle1 layout. The header is filled (165,165,165), even rows
    /// (237,237,237), and lines are (201,201,201).
    /// </summary>
    static void MediumStyle4(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header fill first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(165, 165, 165));
            }
        }
        // Even-row band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 237, 237));
            }
        }

        // Border pass on every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(201, 201, 201));
            }

            // Top rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(201, 201, 201));
            }

            // Outer left edge.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(201, 201, 201));
            }

            // Outer right edge.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(201, 201, 201));
            }
        }
    }

    /// <summary>
    /// Medium gold look with the MediumStyle1 layout. The header is filled (255,192,0), even rows
    /// (255,242,204), and lines are (255,217,102).
    /// </summary>
    static void MediumStyle5(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header fill first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 192, 0));
            }
        }
        // Even-row band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 242, 204));
            }
        }

        // Border pass on every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 217, 102));
            }

            // Top rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 217, 102));
            }

            // Outer left edge.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 217, 102));
            }

            // Outer right edge.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 217, 102));
            }
        }
    }

    /// <summary>
    /// Medium light-blue look with the MediumStyle1 layout. The header is filled (91,155,213), even
    /// rows (221,235,247), and lines are (155,194,230).
    /// </summary>
    static void MediumStyle6(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header fill first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(91, 155, 213));
            }
        }
        // Even-row band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(221, 235, 247));
            }
        }

        // Border pass on every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(155, 194, 230));
            }

            // Top rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(155, 194, 230));
            }

            // Outer left edge.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(155, 194, 230));
            }

            // Outer right edge.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(155, 194, 230));
            }
        }
    }

    /// <summary>
    /// Medium green look with the MediumStyle1 layout. The header is filled (112,173,71), even rows
    /// (226,239,218), and lines are (169,208,142).
    /// </summary>
    static void MediumStyle7(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header fill first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(112, 173, 71));
            }
        }
        // Even-row band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(226, 239, 218));
            }
        }

        // Border pass on every row.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(169, 208, 142));
            }

            // Top rule.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(169, 208, 142));
            }

            // Outer left edge.
            if (i == range.FirstColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(169, 208, 142));
            }

            // Outer right edge.
            if (i == range.LastColumn() && (int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(169, 208, 142));
            }
        }
    }

    /// <summary>
    /// White-gridded black look. The header is filled black (0,0,0) with a thick white bottom line.
    /// Even rows are filled darker gray (166,166,166) and odd rows lighter gray (217,217,217).
    /// Every cell then gets thin white lines on all four sides, so white gridlines show over the
    /// shaded body.
    /// </summary>
    static void MediumStyle8(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // The header pass runs before both band passes and before the thin-line pass, and that
        // order is what protects its fill and thick line.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Header fill, guarded.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));

                // The thick bottom line is set here, ahead of the thin pass below. That later
                // guard then finds a nonzero style and keeps the thick line, as long as Thick does
                // not read back as 0.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }
        // Exactly one of this block and the next runs for a given row, since rowIndex is either
        // even or odd.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Darker band on even rows, guarded.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(166, 166, 166));
            }
        }
        // rowIndex 1 is odd, so the header reaches this block too. Because the header fill was
        // written first, the zero check leaves it black as long as that color reads back nonzero.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Lighter band on odd rows, guarded.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }

        // Thin white lines on all four sides of every cell in every row, with no first- or
        // last-column test.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line. On the header it is skipped when the thick line is already there.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 255, 255));
            }

            // Left line on every cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
            }

            // Right line on every cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 255, 255));
            }
        }
    }

    /// <summary>
    /// White-gridded blue look with the MediumStyle8 layout. The header is filled (68,114,196) with
    /// a thick white bottom line, even rows are (180,198,231) and odd rows (217,225,242). White
    /// thin lines go round every cell.
    /// </summary>
    static void MediumStyle9(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(68, 114, 196));

                // Thick white bottom under the header, set before the thin pass.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }
        // Even rows get the darker band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(180, 198, 231));
            }
        }
        // Odd rows, header included, get the lighter band where their fill still reads 0.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 225, 242));
            }
        }

        // Thin white lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line, kept thick on the header.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 255, 255));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 255, 255));
            }
        }
    }

    /// <summary>
    /// White-gridded orange look with the MediumStyle8 layout. The header is filled (237,125,49)
    /// with a thick white bottom, even rows are (248,203,173) and odd rows (252,228,214).
    /// </summary>
    static void MediumStyle10(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 125, 49));

                // Thick white header bottom, set before the thin pass.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }
        // Even-row band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(248, 203, 173));
            }
        }
        // Odd-row band, including the header row if its fill still reads 0.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(252, 228, 214));
            }
        }

        // Thin white lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 255, 255));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 255, 255));
            }
        }
    }

    /// <summary>
    /// White-gridded gray look with the MediumStyle8 layout. The header is filled (165,165,165)
    /// with a thick white bottom, even rows are (219,219,219) and odd rows (237,237,237).
    /// </summary>
    static void MediumStyle11(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(165, 165, 165));

                // Thick white header bottom, set before the thin pass.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }
        // Even-row band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(219, 219, 219));
            }
        }
        // Odd-row band.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 237, 237));
            }
        }

        // Thin white lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 255, 255));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 255, 255));
            }
        }
    }

    /// <summary>
    /// White-gridded gold look with the MediumStyle8 layout. The header is filled (255,192,0) with
    /// a thick white bottom, even rows are (255,230,153) and odd rows (255,242,204).
    /// </summary>
    static void MediumStyle12(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 192, 0));

                // Thick white header bottom, set before the thin pass.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }
        // Even-row band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 230, 153));
            }
        }
        // Odd-row band.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 242, 204));
            }
        }

        // Thin white lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 255, 255));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 255, 255));
            }
        }
    }

    /// <summary>
    /// White-gridded light-blue look with the MediumStyle8 layout. The header is filled
    /// (91,155,213) with a thick white bottom, even rows are (189,215,238) and odd rows
    /// (221,235,247).
    /// </summary>
    static void MediumStyle13(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(91, 155, 213));

                // Thick white header bottom, set before the thin pass.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }
        // Even-row band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(189, 215, 238));
            }
        }
        // Odd-row band.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(221, 235, 247));
            }
        }

        // Thin white lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 255, 255));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 255, 255));
            }
        }
    }

    /// <summary>
    /// White-gridded green look with the MediumStyle8 layout. The header is filled (112,173,71)
    /// with a thick white bottom, even rows are (198,224,180) and odd rows (226,239,218).
    /// </summary>
    static void MediumStyle14(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass first.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(112, 173, 71));

                // Thick white header bottom, set before the thin pass.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }
        // Even-row band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(198, 224, 180));
            }
        }
        // Odd-row band.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(226, 239, 218));
            }
        }

        // Thin white lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 255, 255));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 255, 255));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 255, 255));
            }
        }
    }

    /// <summary>
    /// Black-framed look with thin black gridlines. The header is filled black (0,0,0) with a thick
    /// black bottom line, and even rows are light gray (217,217,217). The final row gets a thick
    /// black bottom line, and every cell then gets thin black lines on any side still reading 0. In
    /// a four-row table, row 1 and row 4 end with thick bottoms, while rows 2 and 3 get thin ones.
    /// </summary>
    static void MediumStyle15(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header fill and thick bottom come before the thin pass.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));

                // Thick header bottom, so the thin pass further down leaves it alone when Thick
                // reads back nonzero.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
        // Even rows shaded; odd body rows keep their fill.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }
        // The last-row thick bottom must come before the thin pass. Reversing the order would
        // leave a thin line there, since the thick write is also guarded by the zero check.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // In a one-row table the header pass already set this edge, so the guard skips it.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }
            }
        }

        // The thin pass runs last and only fills edges still reading 0. The thick lines above
        // therefore survive, and every other edge of every cell becomes thin black.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line for body rows.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
            }

            // Top line for every row, header included.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
            }

            // Left line on every cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(0, 0, 0));
            }

            // Right line on every cell.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(0, 0, 0));
            }
        }
    }

    /// <summary>
    /// Thick-framed blue header look without gridlines. The header is filled (68,114,196) with
    /// thick black top and bottom lines. Even rows are gray (217,217,217) regardless of the header
    /// color, and the last row closes with a thick black bottom. Body rows get no other lines.
    /// </summary>
    static void MediumStyle16(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass: fill plus two thick edges.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(68, 114, 196));

                // Thick bottom under the header.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }

                // Thick top over the header; no later pass writes top edges.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
        // Even-row band in neutral gray.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }
        // Closing edge for the final row.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Thick bottom on the last row, skipped in a one-row table where the header pass
                // already set it.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
    }

    /// <summary>
    /// Thick-framed orange header look with the MediumStyle16 layout. The header is filled
    /// (237,125,49) with thick black top and bottom, even rows are gray (217,217,217), and the last
    /// row gets a thick black bottom.
    /// </summary>
    static void MediumStyle17(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 125, 49));

                // Thick header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }

                // Thick header top.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
        // Even-row gray band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }
        // Final-row closing edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded thick bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
    }

    /// <summary>
    /// Thick-framed gray header look with the MediumStyle16 layout. The header is filled
    /// (165,165,165) with thick black top and bottom, even rows are gray (217,217,217), and the
    /// last row gets a thick black bottom.
    /// </summary>
    static void MediumStyle18(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(165, 165, 165));

                // Thick header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }

                // Thick header top.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
        // Even-row gray band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }
        // Final-row closing edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded thick bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
    }

    /// <summary>
    /// Thick-framed gold header look with the MediumStyle16 layout. The header is filled
    /// (255,192,0) with thick black top and bottom, even rows are gray (217,217,217), and the last
    /// row gets a thick black bottom.
    /// </summary>
    static void MediumStyle19(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 192, 0));

                // Thick header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }

                // Thick header top.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
        // Even-row gray band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }
        // Final-row closing edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded thick bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
    }

    /// <summary>
    /// Thick-framed light-blue header look with the MediumStyle16 layout. The header is filled
    /// (91,155,213) with thick black top and bottom, even rows are gray (217,217,217), and the last
    /// row gets a thick black bottom.
    /// </summary>
    static void MediumStyle20(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(91, 155, 213));

                // Thick header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }

                // Thick header top.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
        // Even-row gray band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }
        // Final-row closing edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded thick bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
    }

    /// <summary>
    /// Thick-framed green header look with the MediumStyle16 layout. The header is filled
    /// (112,173,71) with thick black top and bottom, even rows are gray (217,217,217), and the last
    /// row gets a thick black bottom.
    /// </summary>
    static void MediumStyle21(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(112, 173, 71));

                // Thick header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }

                // Thick header top.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
        // Even-row gray band.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded band fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }
        // Final-row closing edge.
        if (lastRow)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded thick bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
                }
            }
        }
    }

    /// <summary>
    /// Headerless black-gridded look. The first row is treated like any other: odd rows, including
    /// rowIndex 1, get light gray (217,217,217) and even rows darker gray (166,166,166). Every cell
    /// gets thin black lines on all four sides, so no row stands out as a header.
    /// </summary>
    static void MediumStyle22(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even rows take the darker shade; with rows 1 to 4, rows 2 and 4 are darker.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(166, 166, 166));
            }
        }
        // Odd rows, starting with the first, take the lighter shade.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }

        // Thin black lines on all sides of every cell, with no column-position test.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(0, 0, 0));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(0, 0, 0));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(0, 0, 0));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(0, 0, 0));
            }
        }
    }

    /// <summary>
    /// Headerless blue-gridded look with the MediumStyle22 layout. Even rows are (180,198,231), odd
    /// rows including the first are (217,225,242), and every cell gets thin (142,169,219) lines on
    /// all sides.
    /// </summary>
    static void MediumStyle23(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(180, 198, 231));
            }
        }
        // Odd-row shade, first row included.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 225, 242));
            }
        }

        // Thin lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(142, 169, 219));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(142, 169, 219));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(142, 169, 219));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(142, 169, 219));
            }
        }
    }

    /// <summary>
    /// Headerless orange-gridded look with the MediumStyle22 layout. Even rows are (248,203,173),
    /// odd rows (252,228,214), and lines are (244,176,132) on all sides of every cell.
    /// </summary>
    static void MediumStyle24(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(248, 203, 173));
            }
        }
        // Odd-row shade, first row included.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(252, 228, 214));
            }
        }

        // Thin lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(244, 176, 132));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(244, 176, 132));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(244, 176, 132));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(244, 176, 132));
            }
        }
    }

    /// <summary>
    /// Headerless gray-gridded look with the MediumStyle22 layout. Even rows are (219,219,219), odd
    /// rows (237,237,237), and lines are (201,201,201) on all sides of every cell.
    /// </summary>
    static void MediumStyle25(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(219, 219, 219));
            }
        }
        // Odd-row shade, first row included.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 237, 237));
            }
        }

        // Thin lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(201, 201, 201));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(201, 201, 201));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(201, 201, 201));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(201, 201, 201));
            }
        }
    }

    /// <summary>
    /// Headerless gold-gridded look with the MediumStyle22 layout. Even rows are (255,230,153), odd
    /// rows (255,242,204), and lines are (255,217,102) on all sides of every cell.
    /// </summary>
    static void MediumStyle26(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 230, 153));
            }
        }
        // Odd-row shade, first row included.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 242, 204));
            }
        }

        // Thin lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 217, 102));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(255, 217, 102));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(255, 217, 102));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(255, 217, 102));
            }
        }
    }

    /// <summary>
    /// Headerless light-blue-gridded look with the MediumStyle22 layout. Even rows are
    /// (189,215,238), odd rows (221,235,247), and lines are (155,194,230) on all sides of every
    /// cell.
    /// </summary>
    static void MediumStyle27(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(189, 215, 238));
            }
        }
        // Odd-row shade, first row included.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(221, 235, 247));
            }
        }

        // Thin lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(155, 194, 230));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(155, 194, 230));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(155, 194, 230));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(155, 194, 230));
            }
        }
    }

    /// <summary>
    /// Headerless green-gridded look with the MediumStyle22 layout. Even rows are (198,224,180),
    /// odd rows (226,239,218), and lines are (169,208,142) on all sides of every cell.
    /// </summary>
    static void MediumStyle28(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(198, 224, 180));
            }
        }
        // Odd-row shade, first row included.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(226, 239, 218));
            }
        }

        // Thin lines on all sides of every cell.
        for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
        {
            // Bottom line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(169, 208, 142));
            }

            // Top line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Top].SetColor(new SKColor(169, 208, 142));
            }

            // Left line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Left].SetColor(new SKColor(169, 208, 142));
            }

            // Right line.
            if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].GetLineStyle() == 0)
            {
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetLineStyle(BorderStyle3.Thin);
                sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Right].SetColor(new SKColor(169, 208, 142));
            }
        }
    }

    /// <summary>
    /// Dark gray look. The header is filled black (0,0,0) with a thick white bottom line. Body rows
    /// alternate between dark gray (64,64,64) on even rows and (117,113,113) on odd rows. No other
    /// lines are drawn, so the table relies on fills alone.
    /// </summary>
    static void DarkStyle1(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // The header pass must run before the odd-row pass, because rowIndex 1 is odd and both
        // would otherwise try to fill the same cells.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));

                // The thick white line is the only border this style writes.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }

        // Even rows take the darker shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(64, 64, 64));
            }
        }

        // Odd rows, header included, are filled here only where the fill still reads 0. A black
        // header that reads back nonzero is therefore kept.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(117, 113, 113));
            }
        }
    }

    /// <summary>
    /// Dark blue look with the DarkStyle1 layout. The header is black with a thick white bottom,
    /// even rows are (48,84,150) and odd rows (68,114,196).
    /// </summary>
    static void DarkStyle2(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass before the banding.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));

                // Thick white header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(48, 84, 150));
            }
        }

        // Odd-row shade, skipped on the header when its fill reads nonzero.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(68, 114, 196));
            }
        }
    }

    /// <summary>
    /// Dark orange look with the DarkStyle1 layout. The header is black with a thick white bottom,
    /// even rows are (198,89,17) and odd rows (237,125,49).
    /// </summary>
    static void DarkStyle3(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass before the banding.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));

                // Thick white header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(198, 89, 17));
            }
        }

        // Odd-row shade.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 125, 49));
            }
        }
    }

    /// <summary>
    /// Dark gray look with the DarkStyle1 layout. The header is black with a thick white bottom,
    /// even rows are (123,123,123) and odd rows (165,165,165).
    /// </summary>
    static void DarkStyle4(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass before the banding.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));

                // Thick white header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(123, 123, 123));
            }
        }

        // Odd-row shade.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(165, 165, 165));
            }
        }
    }

    /// <summary>
    /// Dark gold look with the DarkStyle1 layout. The header is black with a thick white bottom,
    /// even rows are (191,143,0) and odd rows (255,192,0).
    /// </summary>
    static void DarkStyle5(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass before the banding.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));

                // Thick white header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(191, 143, 0));
            }
        }

        // Odd-row shade.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 192, 0));
            }
        }
    }

    /// <summary>
    /// Dark light-blue look with the DarkStyle1 layout. The header is black with a thick white
    /// bottom, even rows are (47,117,181) and odd rows (91,155,213).
    /// </summary>
    static void DarkStyle6(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass before the banding.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));

                // Thick white header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(47, 117, 181));
            }
        }

        // Odd-row shade.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(91, 155, 213));
            }
        }
    }

    /// <summary>
    /// Dark green look with the DarkStyle1 layout. The header is black with a thick white bottom,
    /// even rows are (84,130,53) and odd rows (112,173,71).
    /// </summary>
    static void DarkStyle7(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header pass before the banding.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));

                // Thick white header bottom.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].GetLineStyle() == 0)
                {
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetLineStyle(BorderStyle3.Thick);
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Borders()[BorderSide2.Bottom].SetColor(new SKColor(255, 255, 255));
                }
            }
        }

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(84, 130, 53));
            }
        }

        // Odd-row shade.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(112, 173, 71));
            }
        }
    }

    /// <summary>
    /// Borderless dark look. The header is filled black (0,0,0), even rows (166,166,166) and odd
    /// rows (217,217,217). No line style or border color is written anywhere in this routine.
    /// </summary>
    static void DarkStyle8(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // The header fill is written before the odd-row band, so the band's zero check can leave
        // the header alone.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(0, 0, 0));
            }
        }

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(166, 166, 166));
            }
        }

        // Odd-row shade, first row included where its fill still reads 0.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 217, 217));
            }
        }
    }

    /// <summary>
    /// Borderless look with an orange header. The header is filled (237,125,49), even rows
    /// (180,198,231) and odd rows (217,225,242), and no lines are drawn.
    /// </summary>
    static void DarkStyle9(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header fill before the banding.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 125, 49));
            }
        }

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(180, 198, 231));
            }
        }

        // Odd-row shade.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(217, 225, 242));
            }
        }
    }

    /// <summary>
    /// Borderless look with a gold header. The header is filled (255,192,0), even rows
    /// (219,219,219) and odd rows (237,237,237), and no lines are drawn.
    /// </summary>
    static void DarkStyle10(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header fill before the banding.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(255, 192, 0));
            }
        }

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(219, 219, 219));
            }
        }

        // Odd-row shade.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(237, 237, 237));
            }
        }
    }

    /// <summary>
    /// Borderless look with a green header. The header is filled (112,173,71), even rows
    /// (189,215,238) and odd rows (221,235,247), and no lines are drawn.
    /// </summary>
    static void DarkStyle11(CellRange range, int rowIndex, bool lastRow)
    {
        // Worksheet reached through the Renderer cast.
        Worksheet sheet = ((Renderer)range).Context();

        // Header fill before the banding.
        if (rowIndex == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded header fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(112, 173, 71));
            }
        }

        // Even-row shade.
        if (rowIndex % 2 == 0)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded even fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(189, 215, 238));
            }
        }

        // Odd-row shade.
        if (rowIndex % 2 == 1)
        {
            for (int i = range.FirstColumn(); i <= range.LastColumn(); i++)
            {
                // Guarded odd fill.
                if ((int)sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().GetColor() == 0)
                    sheet.GetSelection().GetCell(range.FirstRow(), i).Font().Fill().SetColor(new SKColor(221, 235, 247));
            }
        }
    }
}
