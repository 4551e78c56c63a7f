/*
 * Applies banded table styling to one row of an Excel range. Each method draws borders and solid
 * fills in one colour family using SkiaSharp colour values. Every method takes the range, a row
 * number and a total-row flag, gets the owning worksheet from the range, and edits only the cells
 * of the range's first row, column by column. The row number and flag choose between a heavier
 * header or total treatment and a lighter body treatment. Each border side and fill is written
 * only while it is still unset, so styling already on a cell is kept and a repeated call changes
 * nothing.
 */
using SkiaSharp;


namespace PrivovanSoft.Excel {
    internal sealed partial class CellStyler {
        /// <summary>
        /// Orange variant. It has five border steps for header or total rows and four steps for
        /// other rows. rowNumber only picks the branch; the cells edited are always at
        /// range.FirstRowIndex, so a range spanning several rows has only its top row styled.
        /// </summary>
        private static void ApplyOrangeHeaderStyle(CellRange range, int rowNumber, bool isTotalRow) {
            // The cast throws InvalidCastException when the range is some other CellRange type, so
            // callers must pass ranges that really are ExcelRange. The sheet is needed because
            // styles are set through worksheet.Cells rather than through the range itself.
            ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
            // The non-short-circuit | evaluates both operands, which for two plain bools gives the
            // same result as ||. The header treatment applies when the row is the first row, the
            // total row, or both.
            if (rowNumber == 1 | isTotalRow) {
                // Columns are inclusive at both ends, so a range from column 2 to column 5 visits
                // 2, 3, 4 and 5.
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    // A thick left edge goes only on the first column and forms the left side of
                    // the row's frame. The None check keeps any left border already set.
                    if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(237, 125, 49);
                    }

                    // In a single-column range the first and last column are the same cell. The
                    // step above has already made its left border Thick, so this check fails and
                    // the thick edge stays. With two or more columns, the last cell's left border
                    // becomes Thin.
                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(237, 125, 49);
                    }

                    // A thick right edge closes the frame on the last column. Only the last column
                    // gets a right border in this branch, and middle columns receive no side
                    // borders here.
                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor(237, 125, 49);
                    }

                    // Every column gets a thick bottom and, below, a thick top, so the whole row
                    // is ruled above and below in the accent colour. The checks run per side, so a
                    // cell with a bottom border but no top still gains the top.
                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(237, 125, 49);
                    }

                    // Same unset-only rule as the bottom edge. The order of the side checks does
                    // not change the result, because each one reads and writes a different border.
                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(237, 125, 49);
                    }
                }
            }
            else {
                // Body rows get a lighter treatment: a pale fill and thin borders instead of thick
                // ones.
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    // Only the first column is tested here, so only that cell receives the pale
                    // fill. The fill is skipped when the cell already has any fill style other
                    // than Empty.
                    if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.Empty) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor(252, 228, 214));
                    }

                    // Thin left border on the last column in the strong orange. In a one-column
                    // range this is the same cell that received the fill.
                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(237, 125, 49);
                    }

                    // Thin top and bottom borders use the same colour as the fill, (252, 228,
                    // 214), rather than the orange accent. Because these sides are then no longer
                    // None, later calls leave them untouched.
                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(252, 228, 214);
                    }

                    // Top counterpart of the step above, with the same thin style and pale colour.
                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(252, 228, 214);
                    }
                }
            }
        }

        /// <summary>
        /// Gray variant, laid out exactly like the orange one. It uses (165, 165, 165) for frames
        /// and the body row's last-column edge, and (237, 237, 237) for the body fill and its top
        /// and bottom borders. Changes to the border logic must be made in each colour variant
        /// separately, since they share no helper.
        /// </summary>
        private static void ApplyGrayHeaderStyle2(CellRange range, int rowNumber, bool isTotalRow) {
            // Same cast as in every variant. A non-ExcelRange argument fails here, before any cell
            // is touched.
            ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
            // Both conditions are read even when rowNumber is 1. A total row that is also row 1
            // still takes this single branch once.
            if (rowNumber == 1 | isTotalRow) {
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(165, 165, 165);
                    }

                    // As in the orange variant, this thin edge can only take effect in a range of
                    // two or more columns. A one-column range already has a thick left edge from
                    // the step above.
                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(165, 165, 165);
                    }

                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor(165, 165, 165);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(165, 165, 165);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(165, 165, 165);
                    }
                }
            }
            else {
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    // The body-row fill (237, 237, 237) lands on the first column only, and a cell
                    // whose fill is already set keeps it.
                    if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.Empty) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor(237, 237, 237));
                    }

                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(165, 165, 165);
                    }

                    // Bottom and top borders here use the fill colour rather than the darker gray
                    // accent. Body rows therefore differ from header rows in both line weight and
                    // line colour.
                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(237, 237, 237);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(237, 237, 237);
                    }
                }
            }
        }

        /// <summary>
        /// Gold variant, with the same steps as the orange and gray ones, using accent (255, 192,
        /// 0) and body colour (255, 242, 204). In every header variant each channel of the body
        /// colour is at least as high as the accent's, e.g. 242 against 192 in the green channel
        /// here.
        /// </summary>
        private static void ApplyGoldHeaderStyle(CellRange range, int rowNumber, bool isTotalRow) {
            ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
            // Same header-or-total test. A body row, where rowNumber is not 1 and isTotalRow is
            // false, falls to the else branch below.
            if (rowNumber == 1 | isTotalRow) {
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(255, 192, 0);
                    }

                    // This runs after the first-column check, so in a one-column range the thick
                    // gold left edge is kept.
                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(255, 192, 0);
                    }

                    // The right edge is set only here, on the last column, as in the other
                    // variants.
                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor(255, 192, 0);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 192, 0);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(255, 192, 0);
                    }
                }
            }
            else {
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    // These SKColor values are fully opaque, because the three-argument
                    // constructor sets alpha to 255.
                    if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.Empty) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor(255, 242, 204));
                    }

                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(255, 192, 0);
                    }

                    // Because this runs inside the per-column loop, each cell across the row gets
                    // its own thin bottom and top, including cells the fill step skipped.
                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(255, 242, 204);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(255, 242, 204);
                    }
                }
            }
        }

        /// <summary>
        /// Blue variant, with accent (68, 114, 196) and body colour (217, 225, 242). Control flow,
        /// the unset-only rule and the single-column behaviour match the other header variants.
        /// </summary>
        private static void ApplyBlueHeaderStyle2(CellRange range, int rowNumber, bool isTotalRow) {
            ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
            if (rowNumber == 1 | isTotalRow) {
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(68, 114, 196);
                    }

                    // The thin left edge on the last column applies only if that border is still
                    // None after the first-column step.
                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(68, 114, 196);
                    }

                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor(68, 114, 196);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(68, 114, 196);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(68, 114, 196);
                    }
                }
            }
            else {
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    // Pale blue fill, on the first column only and only when the cell has no fill
                    // yet.
                    if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.Empty) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor(217, 225, 242));
                    }

                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(68, 114, 196);
                    }

                    // Borders in (217, 225, 242), the same value as the fill above.
                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(217, 225, 242);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(217, 225, 242);
                    }
                }
            }
        }

        /// <summary>
        /// Green variant, with accent (112, 173, 71) and body colour (226, 239, 218). It uses the
        /// same five header steps and four body steps as the other header variants.
        /// </summary>
        private static void ApplyGreenHeaderStyle2(CellRange range, int rowNumber, bool isTotalRow) {
            ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
            if (rowNumber == 1 | isTotalRow) {
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(112, 173, 71);
                    }

                    // Same ordering dependency as the other variants. The first-column thick left
                    // edge must be written before this check, so a one-column range is not
                    // downgraded to Thin.
                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(112, 173, 71);
                    }

                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Right].LineColor = new SKColor(112, 173, 71);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(112, 173, 71);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thick;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(112, 173, 71);
                    }
                }
            }
            else {
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    // Pale green fill on the first column only. Later columns in the row keep
                    // whatever fill they already had.
                    if (column == range.FirstColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.Empty) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor(226, 239, 218));
                    }

                    if (column == range.LastColumnIndex && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle == LineStyle.None) {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Left].LineColor = new SKColor(112, 173, 71);
                    }

                    // Body bottom and top borders in (226, 239, 218), matching the fill.
                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(226, 239, 218);
                    }

                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(226, 239, 218);
                    }
                }
            }
        }

        /// <summary>
        /// This gray row style differs from the header variants in three ways. It draws no side
        /// borders, it fills every column rather than only the first, and it does nothing for a
        /// body row because there is no else branch. Row 1 gets a thin bottom rule, a total row
        /// gets a thin top rule, and a row that is both gets both.
        /// </summary>
        private static void ApplyLightGrayRowStyle(CellRange range, int rowNumber, bool isTotalRow) {
            ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
            // For example, with rowNumber 5 and isTotalRow false the whole method changes nothing.
            if (rowNumber == 1 | isTotalRow) {
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    // The && short-circuits, so the bottom border of a row other than row 1 is
                    // never read or written here.
                    if (rowNumber == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(166, 166, 166);
                    }

                    // A total row gets its rule on the top edge instead. The parentheses around
                    // the comparison do not change the evaluation.
                    if (isTotalRow && (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None))
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(166, 166, 166);
                    }

                    // Unlike the header variants, every column in the row is filled with (217,
                    // 217, 217) while its fill is still Empty, so the band spans the full width of
                    // the range.
                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.Empty)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor(217, 217, 217));
                    }
                }
            }
        }

        /// <summary>
        /// Blue counterpart of the gray row style, with rule colour (155, 194, 230) and fill (221,
        /// 235, 247). It also returns without changes for body rows.
        /// </summary>
        private static void ApplyLightBlueRowStyle(CellRange range, int rowNumber, bool isTotalRow) {
            ExcelWorksheet worksheet = ((ExcelRange)range).GetSheet();
            // Header-or-total test, with both operands evaluated by |.
            if (rowNumber == 1 | isTotalRow) {
                for (int column = range.FirstColumnIndex; column <= range.LastColumnIndex; column++) {
                    // Row 1 only: a thin bottom rule in (155, 194, 230), kept unchanged if a
                    // bottom border already exists.
                    if (rowNumber == 1 && worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle == LineStyle.None)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Bottom].LineColor = new SKColor(155, 194, 230);
                    }

                    // Total row only: a thin top rule in the same colour. A row that is both row 1
                    // and a total row gets both rules in one pass.
                    if (isTotalRow && (worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle == LineStyle.None))
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineStyle = LineStyle.Thin;
                        worksheet.Cells[range.FirstRowIndex, column].Style.Borders[SingleBorder.Top].LineColor = new SKColor(155, 194, 230);
                    }

                    // Full-width fill (221, 235, 247) for each column whose fill is still Empty.
                    // An existing fill on any cell is left as it is.
                    if (worksheet.Cells[range.FirstRowIndex, column].Style.Fill.FillStyle == FillStyle.Empty)
                    {
                        worksheet.Cells[range.FirstRowIndex, column].Style.Fill.SetSolid(new SKColor(221, 235, 247));
                    }
                }
            }
        }
    }
}
