/*
 * Styles the first row of a cell range in one of several named table looks, each pairing a strong
 * accent color for header rows with a pale color for other rows. The per-look methods only choose
 * colors and hand off to ApplyTopBottomBorders or ApplyOutline. Those walk the columns and write
 * through SetBorderIfEmpty, so any side that already has a line style is left alone and the first
 * write to a side wins.
 */
using SkiaSharp;

internal sealed partial class CellBorderStyler
{
    private static void ApplyOrangeBorders(CellRange range, int rowNumber, bool isHeaderRow)
    {
        // Row 1 counts as a header even when isHeaderRow is false; the non-short-circuit |
        // evaluates both operands, which are plain values here.
        ApplyTopBottomBorders(range, rowNumber == 1 | isHeaderRow
            ? new SKColor(237, 125, 49)
            : new SKColor(252, 228, 214));
    }

    private static void ApplySilverBorders(CellRange range, int rowNumber, bool isHeaderRow)
    {
        ApplyTopBottomBorders(range, rowNumber == 1 | isHeaderRow
            ? new SKColor(165, 165, 165)
            : new SKColor(237, 237, 237));
    }

    private static void ApplyGoldBorders3(CellRange range, int rowNumber, bool isHeaderRow)
    {
        ApplyTopBottomBorders(range, rowNumber == 1 | isHeaderRow
            ? new SKColor(255, 192, 0)
            : new SKColor(255, 242, 204));
    }

    private static void ApplyBlueBorders3(CellRange range, int rowNumber, bool isHeaderRow)
    {
        ApplyTopBottomBorders(range, rowNumber == 1 | isHeaderRow
            ? new SKColor(68, 114, 196)
            : new SKColor(217, 225, 242));
    }

    private static void ApplyGreenBorders(CellRange range, int rowNumber, bool isHeaderRow)
    {
        ApplyTopBottomBorders(range, rowNumber == 1 | isHeaderRow
            ? new SKColor(112, 173, 71)
            : new SKColor(226, 239, 218));
    }

    private static void ApplyGreyOutline(CellRange range, int rowNumber, bool isHeaderRow)
    {
        ApplyOutline(range, rowNumber == 1 | isHeaderRow,
            new SKColor(128, 128, 128),
            new SKColor(217, 217, 217));
    }

    private static void ApplyLightBlueOutline(CellRange range, int rowNumber, bool isHeaderRow)
    {
        ApplyOutline(range, rowNumber == 1 | isHeaderRow,
            new SKColor(91, 155, 213),
            new SKColor(221, 235, 247));
    }

    private static void ApplyOrangeOutline(CellRange range, int rowNumber, bool isHeaderRow)
    {
        ApplyOutline(range, rowNumber == 1 | isHeaderRow,
            new SKColor(237, 125, 49),
            new SKColor(252, 228, 214));
    }

    private static void ApplySilverOutline(CellRange range, int rowNumber, bool isHeaderRow)
    {
        ApplyOutline(range, rowNumber == 1 | isHeaderRow,
            new SKColor(165, 165, 165),
            new SKColor(237, 237, 237));
    }

    private static void ApplyTopBottomBorders(CellRange range, SKColor color)
    {
        // The range is cast to Renderer to reach its worksheet, which CellAt needs to address
        // single cells.
        Worksheet sheet = ((Renderer)range).Context();
        // Column bounds are inclusive, so a range spanning columns 3 to 5 styles three cells.
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            CellRange cell = CellAt(sheet, range, column);
            SetBorderIfEmpty(cell, BorderSide2.Bottom, BorderStyle3.Thin, color);
            SetBorderIfEmpty(cell, BorderSide2.Top, BorderStyle3.Thin, color);
        }
    }

    private static void ApplyOutline(CellRange range, bool isHeaderRow, SKColor accentColor, SKColor lightColor)
    {
        Worksheet sheet = ((Renderer)range).Context();
        for (int column = range.FirstColumn(); column <= range.LastColumn(); column++)
        {
            CellRange cell = CellAt(sheet, range, column);
            if (isHeaderRow)
            {
                // In a one-column header this thick left is written first, so the thin left in the
                // next branch is skipped because that side is no longer empty.
                if (column == range.FirstColumn())
                {
                    SetBorderIfEmpty(cell, BorderSide2.Left, BorderStyle3.Thick, accentColor);
                }
                if (column == range.LastColumn())
                {
                    // The left side is written before the right; it only takes effect when nothing
                    // earlier, such as the first-column branch, has drawn that side.
                    SetBorderIfEmpty(cell, BorderSide2.Left, BorderStyle3.Thin, accentColor);
                    SetBorderIfEmpty(cell, BorderSide2.Right, BorderStyle3.Thick, accentColor);
                }
                SetBorderIfEmpty(cell, BorderSide2.Bottom, BorderStyle3.Thick, accentColor);
                SetBorderIfEmpty(cell, BorderSide2.Top, BorderStyle3.Thick, accentColor);
            }
            else
            {
                if (column == range.FirstColumn())
                {
                    // The background is filled only on the first column and only when the cell has
                    // no fill pattern, so a fill set earlier is kept.
                    var fill = ((Renderer)cell).Font().Fill();
                    if (fill.PatternStyle() == FillPatternStyle.None)
                    {
                        fill.SetBackground(lightColor);
                    }
                }
                if (column == range.LastColumn())
                {
                    SetBorderIfEmpty(cell, BorderSide2.Left, BorderStyle3.Thin, accentColor);
                }
                // Non-header rows use the pale color for top and bottom, while the last column's
                // left edge still uses the accent color.
                SetBorderIfEmpty(cell, BorderSide2.Bottom, BorderStyle3.Thin, lightColor);
                SetBorderIfEmpty(cell, BorderSide2.Top, BorderStyle3.Thin, lightColor);
            }
        }
    }

    private static CellRange CellAt(Worksheet sheet, CellRange range, int column)
    {
        // Only the range's FirstRow is used, so for a multi-row range every call addresses cells
        // in its top row alone.
        return sheet.GetSelection().GetCell(range.FirstRow(), column);
    }

    private static void SetBorderIfEmpty(CellRange cell, BorderSide2 side, BorderStyle3 style, SKColor color)
    {
        // A side counts as empty only when its line style is None.
        var border = ((Renderer)cell).Font().Borders()[side];
        if (border.LineStyle() == BorderStyle3.None)
        {
            // Style and color are written together or not at all, so an existing line keeps its
            // own color.
            border.SetLineStyle(style);
            border.SetColor(color);
        }
    }
}
