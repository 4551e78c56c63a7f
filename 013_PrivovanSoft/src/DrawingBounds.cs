/*
 * Computes a drawing's box from its top-left anchor cell. Helpers rescale a length, sum dictionary
 * values over a key range, and find the key of the cell that matches a row and column.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Excel;

internal sealed class DrawingBounds
{
    public static BoundingBox2 GetBounds(ExcelDrawing drawing, SheetLayout layout, out int row, out int column)
    {
        // For a drawing whose parent has a non-null C, the bounding rectangle is rebuilt from M's
        // position and size before width and height are read below.
        var group = drawing.Parent.C;
        if (group != null)
        {
            drawing.BoundingRectangle =
                new PrivovanSoft.Excel.Drawing.Rectangle(
                    drawing.M.Position.Value.X,
                    drawing.M.Position.Value.Y,
                    drawing.M.Size.Value.Width,
                    drawing.M.Size.Value.Height
                 );
        }
        ExcelWorksheet worksheet = drawing.Parent.Z();

        // Anchor offsets are divided by 12700, and column widths and row heights are then added on
        // top of these starting values.
        double x = drawing.TopLeftCell.ColumnOffset / 12700d;
        double y = drawing.TopLeftCell.RowOffset / 12700d;
        double width = drawing.BoundingRectangle.Width;
        double height = drawing.BoundingRectangle.Height;

        row = drawing.TopLeftCell.Row.Index;
        column = drawing.TopLeftCell.Column.Index;

        // Adds the GetColumnWidthPixels width of every non-hidden column left of the anchor
        // column, so x is measured from the sheet's first column.
        for (int i = 0; i < drawing.TopLeftCell.Column.Index; i++)
        {
            if (!worksheet.Columns[i].Hidden)
            {
                x += SheetMetrics.GetColumnWidthPixels(worksheet.Columns[i], 1.0);
            }
        }
        // Rows are summed only when the anchor cell lies in a merged range, and then only from
        // that range's first row. Otherwise y is just the row offset and row stays the anchor row.
        if (worksheet.Cells[drawing.TopLeftCell.Row.Index, drawing.TopLeftCell.Column.Index].MergedRange != null)
        {
            row = worksheet.Cells[drawing.TopLeftCell.Row.Index, drawing.TopLeftCell.Column.Index].MergedRange.FirstRowIndex;
            for (int i = row; i < drawing.TopLeftCell.Row.Index; i++)
            {
                if (!worksheet.Rows[i].Hidden)
                {
                    // A height of -1 or 255 uses the sheet-wide value from jlu(). Any other height
                    // is scaled; for example, 300 gives 1.33 × 300 / 20 = 19.95.
                    if (worksheet.Rows[i].Height != -1 && worksheet.Rows[i].Height != 255)
                    {
                        y += 1.33 *
                            worksheet.Rows[i].Height /
                            20;
                    }
                    else
                    {
                        y += 1.33 * worksheet.jlu();
                    }
                }
            }
        }
        return new BoundingBox2(x, y, width, height);
    }
    public static double ToPoints(double value)
    {
        // The value is divided by 360000, and the result is passed to NumberRounder.Z with flags 4
        // and 0.
        return NumberRounder.Z(value / 360000d, (PageSetupFlag)4, (PageSetupFlag)0);
    }
    public static double SumRange(Dictionary<int, double> values, int from, int to)
    {
        // from and to are one-based and inclusive, while the keys are zero-based: from 2 and to 3
        // sum keys 1 and 2. An empty dictionary or an empty range gives 0.
        return values.Sum((KeyValuePair<int, double> x) => (x.Key >= from - 1 && x.Key <= to - 1) ? x.Value : 0.0);
    }
    /// <summary>
    /// Returns the first key, in dictionary enumeration order, whose CellBounds passes
    /// CellFormatter.Z for the row and column, or -1 when none does.
    /// </summary>
    public static int FindKey(Dictionary<int, CellBounds> cells, int row, int column)
    {
        using (Dictionary<int, CellBounds>.Enumerator enumerator = cells.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, CellBounds> current = enumerator.Current;
                if (CellFormatter.Z(current.Value, row, column))
                    return current.Key;
            }
        }
        return -1;
    }
}
