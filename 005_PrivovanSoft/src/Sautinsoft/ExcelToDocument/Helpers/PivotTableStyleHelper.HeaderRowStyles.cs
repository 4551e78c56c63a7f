/*
 * Paints the header row of a pivot-table range in one of three colour schemes, acting only on the
 * range's first row and on each cell from its start column to its end column. The three methods
 * run the same steps and differ only in their two fill colours. Each step sets a fill or border
 * only when the cell has none yet, so styling applied earlier to a cell is kept and calling a
 * method again changes nothing.
 */
using System.Drawing;
using OfficeOpenXml;
using OfficeOpenXml.Style;
using OfficeOpenXml.Drawing.Chart;

namespace Sautinsoft.ExcelToDocument.Helpers
{
    internal partial class PivotTableStyleHelper
    {
        /// <summary>
        /// The level argument picks between two layouts: level 1 gets a uniform fill with a thick
        /// white bottom edge, and any other level gets a lighter last cell instead.
        /// </summary>
        static void ApplyGoldHeaderRowStyle(ExcelRange range, int level, bool drawTopBorder)
        {
            var Sheet = range.Worksheet;

            for (var i = range.Start.Column; i <= range.End.Column; i++)
            {
                // Runs before the general fill below, so once this sets the lighter shade
                // (255,192,0) the next check sees a fill and skips the darker one. For columns 3
                // to 5 at level 2, columns 3 and 4 get (191,143,0) and column 5 gets (255,192,0).
                // At level 1, all three get the darker shade.
                if (i == range.End.Column && level != 1 && Sheet.Cells[range.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb(255, 192, 0), ExcelFillStyle.Solid);
                }
                // This is the default fill for every cell that still has no pattern, which at
                // level 1 includes the last cell.
                if (Sheet.Cells[range.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb(191, 143, 0), ExcelFillStyle.Solid);
                }
                // Only level 1 gets the thick white bottom edge, so it marks the outermost header
                // row. A bottom border already present is left as it is.
                if (level == 1 && Sheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
                    Sheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
                // The caller decides whether the row gets a thick white top edge. No level is
                // checked here.
                if (drawTopBorder && Sheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thick;
                    Sheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
                // The thin white right edge separates adjacent cells but is left off the last
                // column, so the row's outer right side stays unbordered. A single-column range
                // gets no right edge at all.
                if (i != range.End.Column && Sheet.Cells[range.Start.Row, i].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    Sheet.Cells[range.Start.Row, i].Style.Border.Right.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
            }
        }

        /// <summary>
        /// Works like the gold variant, step for step. Here the lighter last-cell fill is
        /// (68,114,196) and the darker default is (48,84,150).
        /// </summary>
        static void ApplyBlueHeaderRowStyle(ExcelRange range, int level, bool drawTopBorder)
        {
            var Sheet = range.Worksheet;

            for (var i = range.Start.Column; i <= range.End.Column; i++)
            {
                // Must stay ahead of the default fill check. Otherwise the last cell would already
                // be filled and would never get the lighter shade.
                if (i == range.End.Column && level != 1 && Sheet.Cells[range.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb(68, 114, 196), ExcelFillStyle.Solid);
                }
                if (Sheet.Cells[range.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb(48, 84, 150), ExcelFillStyle.Solid);
                }
                if (level == 1 && Sheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
                    Sheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
                if (drawTopBorder && Sheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thick;
                    Sheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
                if (i != range.End.Column && Sheet.Cells[range.Start.Row, i].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    Sheet.Cells[range.Start.Row, i].Style.Border.Right.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
            }
        }

        /// <summary>
        /// Works like the other two variants. The lighter last-cell fill is (112,173,71) and the
        /// darker default is (84,130,53).
        /// </summary>
        static void ApplyGreenHeaderRowStyle(ExcelRange range, int level, bool drawTopBorder)
        {
            var Sheet = range.Worksheet;
            for (var i = range.Start.Column; i <= range.End.Column; i++)
            {
                if (i == range.End.Column && level != 1 && Sheet.Cells[range.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb(112, 173, 71), ExcelFillStyle.Solid);
                }
                if (Sheet.Cells[range.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb(84, 130, 53), ExcelFillStyle.Solid);
                }
                if (level == 1 && Sheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
                    Sheet.Cells[range.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
                if (drawTopBorder && Sheet.Cells[range.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thick;
                    Sheet.Cells[range.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
                // As in the other variants, every cell but the last gets a thin white right edge,
                // and only where no right border exists yet.
                if (i != range.End.Column && Sheet.Cells[range.Start.Row, i].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    Sheet.Cells[range.Start.Row, i].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    Sheet.Cells[range.Start.Row, i].Style.Border.Right.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
            }
        }
    }
}
