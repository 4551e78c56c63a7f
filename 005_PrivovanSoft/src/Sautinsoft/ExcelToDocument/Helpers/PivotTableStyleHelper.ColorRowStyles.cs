/*
 * Paints pivot-table row bands onto an EPPlus worksheet, with one colour family per method. Each
 * method walks the columns of the first row of the given range and sets borders and solid fills
 * cell by cell. Every write is guarded by a check that the border side or fill pattern is still
 * None, so formatting already on a cell is kept; when several passes touch the same cell, the
 * first one to set a property wins. RowIndex equal to 1 and NeedTopBorderLine each switch a row to
 * its emphasised look, while other rows get a plain band whose first column differs from the rest.
 * The light styles draw a thin gray outline, the medium styles set fills only, and the banded
 * styles add white separators and thick white rules.
 */
#nullable disable
using OfficeOpenXml;
using System.Drawing;
using OfficeOpenXml.Style;

namespace Sautinsoft.ExcelToDocument.Helpers
{
    internal partial class PivotTableStyleHelper
    {
        /// <summary>
        /// Styles one row in the orange light palette. Only Range.Start.Row is read and written, so
        /// for a multi-row range the rows below it stay as they are. The column span is
        /// Start.Column through End.Column inclusive, and if End is left of Start the loop does
        /// nothing. With NeedTopBorderLine the row gets a gray bottom rule and the (64, 64, 64)
        /// fill. With RowIndex 1 it gets a gray top rule and the same fill. Otherwise the first
        /// column takes (248, 203, 173) and the others take (252, 228, 214).
        /// </summary>
        private static void ApplyLightOrangeRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;

            // Each pass handles one cell, and the per-column choices compare iCol with
            // Range.Start.Column and Range.End.Column. In a one-column range the same cell is both
            // first and last, so it receives both the left and the right outline side.
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                // On a NeedTopBorderLine row the bottom rule is set on every column, so the whole
                // width of the row is underlined in gray.
                if (NeedTopBorderLine && ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                // This top border is limited to the first column and uses the pale band colour
                // instead of gray. It runs before the RowIndex 1 check below, so a first cell that
                // is both RowIndex 1 and NeedTopBorderLine keeps this pale top; the gray top is
                // then skipped because the style is no longer None.
                if (NeedTopBorderLine && iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(252, 228, 214));
                }

                // On RowIndex 1 every column gets a thin gray top, which closes the outline
                // together with the left and right sides drawn below.
                if (RowIndex == 1 && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                // Left and right sides are drawn only at the range edges, so the gray outline has
                // no interior vertical lines between cells.
                if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                if (iCol == Range.End.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                // The three branches are tried in order and at most one fires per cell. An
                // emphasised row (RowIndex 1 or NeedTopBorderLine) takes (64, 64, 64) on every
                // column; otherwise column Start gets the stronger tint and the rest get the paler
                // one. Each branch repeats the None test, so a cell that already has a fill falls
                // through all three and keeps it. Example: columns 3 to 5 with RowIndex 2 and no
                // top line give column 3 (248, 203, 173) and columns 4 and 5 (252, 228, 214).
                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(64, 64, 64), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(248, 203, 173), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(252, 228, 214), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// Same layout as the orange variant, using the gray palette. Plain rows get (219, 219,
        /// 219) in the first column and (237, 237, 237) elsewhere. On a NeedTopBorderLine row, the
        /// first-column top border is drawn in (237, 237, 237) to match the paler band.
        /// </summary>
        private static void ApplyLightGrayRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;

            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                if (NeedTopBorderLine && ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                // On a row that has both NeedTopBorderLine and RowIndex 1, this first-column
                // assignment happens first, so the gray top from the next check reaches only the
                // remaining columns.
                if (NeedTopBorderLine && iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(237, 237, 237));
                }

                if (RowIndex == 1 && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                if (iCol == Range.End.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Color.SetColor(Color.FromArgb(128, 128, 128));
                }
                // Emphasised rows share the (64, 64, 64) fill with the other light palettes; only
                // plain rows show the gray tints.
                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(64, 64, 64), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(219, 219, 219), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(237, 237, 237), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// Gold light palette, following the same rules. Plain rows get (255, 230, 153) in the
        /// first column and (255, 242, 204) elsewhere. Emphasised rows get (64, 64, 64). The row is
        /// outlined in thin (128, 128, 128) lines.
        /// </summary>
        private static void ApplyLightGoldRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                if (NeedTopBorderLine && ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                // On a NeedTopBorderLine row, the first cell's top side is drawn in the pale band
                // colour (255, 242, 204) instead of gray. Any later gray top assignment for that
                // cell is then skipped by its None test.
                if(NeedTopBorderLine && iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 242, 204));
                }

                if (RowIndex == 1 && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                // The right side is tested against End.Column, so it lands on the last cell of the
                // span even when Start and End are the same column.
                if (iCol == Range.End.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Color.SetColor(Color.FromArgb(128, 128, 128));
                }
                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(64, 64, 64), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(255, 230, 153), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(255, 242, 204), ExcelFillStyle.Solid);
            }
        }

        /// <summary>
        /// Blue light palette, following the same rules. Plain rows get (180, 198, 231) in the
        /// first column and (217, 225, 242) elsewhere. Emphasised rows get (64, 64, 64), and the
        /// row is outlined in thin gray.
        /// </summary>
        private static void ApplyLightBlueRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                // NeedTopBorderLine puts the gray rule under every column of the row; it does not
                // add a gray line above it.
                if (NeedTopBorderLine && ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                if(NeedTopBorderLine && iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(217, 225, 242));
                }

                if (RowIndex == 1 && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                if (iCol == Range.End.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Color.SetColor(Color.FromArgb(128, 128, 128));
                }
                // Because the emphasised test comes first, the first column of a RowIndex 1 row is
                // filled (64, 64, 64), not (180, 198, 231).
                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(64, 64, 64), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(180, 198, 231), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(217, 225, 242), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// Green light palette, following the same rules. Plain rows get (198, 224, 180) in the
        /// first column and (226, 239, 218) elsewhere. Emphasised rows get (64, 64, 64), and the
        /// row is outlined in thin gray.
        /// </summary>
        private static void ApplyLightGreenRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;

            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                if (NeedTopBorderLine && ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                // Only the first cell gets this pale (226, 239, 218) top. The other columns of a
                // NeedTopBorderLine row get a top border only if RowIndex is also 1.
                if (NeedTopBorderLine && iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(226, 239, 218));
                }

                if (RowIndex == 1 && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Left.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                if (iCol == Range.End.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Color.SetColor(Color.FromArgb(128, 128, 128));
                }

                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(64, 64, 64), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(198, 224, 180), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(226, 239, 218), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// The dark gray style draws no outline. It only fills cells and, on a NeedTopBorderLine
        /// row, adds a thin white top to the first column. RowIndex 1 or NeedTopBorderLine gives
        /// every column a (0, 0, 0) fill. Plain rows get (128, 128, 128) in the first column and
        /// (140, 140, 140) elsewhere.
        /// </summary>
        private static void ApplyDarkGrayRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                // Unlike the light styles, NeedTopBorderLine adds no bottom rule here. This
                // first-column top edge is the only border this method ever writes.
                if (NeedTopBorderLine && iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 255, 255));
                }

                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(128, 128, 128), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(140, 140, 140), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// Medium blue writes fills only and never touches a border, so NeedTopBorderLine matters
        /// only as a trigger for the (0, 0, 0) fill. Plain rows get (47, 117, 181) in the first
        /// column and (91, 155, 213) elsewhere.
        /// </summary>
        private static void ApplyMediumBlueRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                // Branch order matters here: the emphasised test comes first, so a RowIndex 1 row
                // paints its first column (0, 0, 0) instead of the first-column tint.
                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(47, 117, 181), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(91, 155, 213), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// Medium orange uses the same fill-only scheme: (198, 89, 17) for the first column and
        /// (237, 125, 49) for the rest. Any cell whose PatternType is already set keeps its own
        /// fill.
        /// </summary>
        private static void ApplyMediumOrangeRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(198, 89, 17), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(237, 125, 49), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// Medium gray uses the same fill-only scheme. Example: columns 1 to 3 on RowIndex 4
        /// without a top line give (123, 123, 123), (165, 165, 165), (165, 165, 165). The same
        /// range on RowIndex 1 gives three (0, 0, 0) cells.
        /// </summary>
        private static void ApplyMediumGrayRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(123, 123, 123), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(165, 165, 165), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// Medium gold uses the same fill-only scheme: (191, 143, 0) for the first column, (255,
        /// 192, 0) for the others, and (0, 0, 0) on emphasised rows.
        /// </summary>
        private static void ApplyMediumGoldRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(191, 143, 0), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(255, 192, 0), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// Medium dark blue uses the same fill-only scheme: (48, 84, 150) for the first column,
        /// (68, 114, 196) for the others, and (0, 0, 0) on emphasised rows.
        /// </summary>
        private static void ApplyMediumDarkBlueRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(48, 84, 150), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(68, 114, 196), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// Medium green uses the same fill-only scheme: (84, 130, 53) for the first column, (112,
        /// 173, 71) for the others, and (0, 0, 0) on emphasised rows.
        /// </summary>
        private static void ApplyMediumGreenRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                if ((RowIndex == 1 || NeedTopBorderLine) && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                else if (iCol == Range.Start.Column && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(84, 130, 53), ExcelFillStyle.Solid);
                else if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(112, 173, 71), ExcelFillStyle.Solid);
            }
        }
        /// <summary>
        /// Dark gray banded gives every unfilled cell of the row (128, 128, 128), whatever RowIndex
        /// is. The difference between rows comes from thick white borders: one below a RowIndex 1
        /// row, and one above a row when NeedTopBorderLine is set.
        /// </summary>
        private static void ApplyDarkGrayBandedRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                // Unlike the other families there is no first-column or emphasised fill variant.
                // Only the None check can leave a cell with a different colour.
                if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(128, 128, 128), ExcelFillStyle.Solid);

                // A thick white rule under every column of RowIndex 1 separates that row from the
                // rows beneath it.
                if (RowIndex == 1 && ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                }

                if (NeedTopBorderLine && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thick;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 255, 255));
                }

                // Thin white right borders go on every column except the last, giving separators
                // between cells but none on the outer right edge. A one-column range therefore
                // gets no right border at all.
                if (iCol != Range.End.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
            }
        }
        /// <summary>
        /// Dark blue banded uses (47, 117, 181) as the base fill, with a lighter last column on
        /// rows other than RowIndex 1. It adds the same white cell separators and thick white rules
        /// as the gray banded style.
        /// </summary>
        private static void ApplyDarkBlueBandedRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                // This check must run before the general fill below. It fills the last column with
                // (91, 155, 213) first, so the following None test fails for that cell and the
                // darker fill is not laid over it. Example: columns 2 to 4 on RowIndex 3 give (47,
                // 117, 181) in columns 2 and 3 and (91, 155, 213) in column 4. On RowIndex 1 all
                // three get (47, 117, 181).
                if (iCol == Range.End.Column && RowIndex != 1 && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(91, 155, 213), ExcelFillStyle.Solid);

                // Fills every cell still without a pattern, including the last column of a
                // RowIndex 1 row.
                if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(47, 117, 181), ExcelFillStyle.Solid);

                if (RowIndex == 1 && ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                }

                // NeedTopBorderLine draws the thick white top across every column, not only the
                // first as the light styles do.
                if (NeedTopBorderLine && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thick;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 255, 255));
                }

                if (iCol != Range.End.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
            }
        }
        /// <summary>
        /// Dark orange banded uses (198, 89, 17) as the base fill and (237, 125, 49) for the last
        /// column on rows other than RowIndex 1. It has the same white separators and thick rules
        /// as the other banded styles.
        /// </summary>
        private static void ApplyDarkOrangeBandedRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                // Runs before the base fill so the lighter colour reaches the last cell; swapping
                // the two steps would leave every column at (198, 89, 17).
                if (iCol == Range.End.Column && RowIndex != 1 && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(237, 125, 49), ExcelFillStyle.Solid);

                if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(198, 89, 17), ExcelFillStyle.Solid);

                // A row that is RowIndex 1 and also has NeedTopBorderLine gets thick white rules
                // on both its bottom and its top.
                if (RowIndex == 1 && ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                }

                if (NeedTopBorderLine && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thick;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 255, 255));
                }

                if (iCol != Range.End.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
            }
        }

        /// <summary>
        /// Dark silver banded uses (123, 123, 123) as the base fill and (165, 165, 165) for the
        /// last column on rows other than RowIndex 1. It has the same white separators and thick
        /// rules as the other banded styles.
        /// </summary>
        private static void ApplyDarkSilverBandedRowStyle(ExcelRange Range, int RowIndex, bool NeedTopBorderLine)
        {
            ExcelWorksheet ws = Range.Worksheet;
            for (int iCol = Range.Start.Column; iCol <= Range.End.Column; iCol++)
            {
                // Same ordering rule as the other banded styles: the last column is claimed here,
                // before the base fill, so it keeps the lighter gray.
                if (iCol == Range.End.Column && RowIndex != 1 && ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(165, 165, 165), ExcelFillStyle.Solid);

                if (ws.Cells[Range.Start.Row, iCol].Style.Fill.PatternType == ExcelFillStyle.None)
                    ws.Cells[Range.Start.Row, iCol].Style.Fill.SetBackground(Color.FromArgb(123, 123, 123), ExcelFillStyle.Solid);

                if (RowIndex == 1 && ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                }

                if (NeedTopBorderLine && ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Style = ExcelBorderStyle.Thick;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Top.Color.SetColor(Color.FromArgb(255, 255, 255));
                }

                // The separators depend only on column position, not on RowIndex, so every styled
                // row gets the same vertical white lines.
                if (iCol != Range.End.Column && ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    ws.Cells[Range.Start.Row, iCol].Style.Border.Right.Color.SetColor(Color.FromArgb(255, 255, 255));
                }
            }
        }
    }
}
