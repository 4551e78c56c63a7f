/*
 * Paints a pivot-table look onto worksheet cells, one row per call, through private static methods
 * of PivotTableStyleHelper that all share the same parameters: a range, a row_type and an isbottom
 * flag. Each method takes the worksheet from the range and walks the columns of the range's first
 * row only. For each cell it adds a fill or a border only where the cell has none yet, so
 * formatting already on the sheet survives and calling a method twice on the same row changes
 * nothing more. The flags give the row's role: row_type 1 is the first row, isbottom is the last
 * row, and any other combination is a body row. In the light styles, row_type 1 takes priority
 * when both flags are set. Every colour is a fixed RGB triple written directly into the call.
 */
using System;
using OfficeOpenXml.Style;
using Sautinsoft.ExcelToDocument;
using OfficeOpenXml;

namespace Sautinsoft.ExcelToDocument.Helpers
{
    partial class PivotTableStyleHelper
    {
        /// <summary>
        /// Draws a thin border in one fixed colour around the cells of a row. Left and right edges
        /// go on every row, whatever its type. Top and bottom edges go only on the first row
        /// (row_type 1) or the bottom row. Body rows therefore get vertical separators only, and
        /// horizontal lines appear just on the header and the last row.
        /// </summary>
        private static void PivotTableStyle_ColorfulStyle3(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            // The worksheet is read from the range, so callers pass only the range. Every cell is
            // then addressed through excelSheet.Cells by explicit row and column rather than
            // through the range object.
            ExcelWorksheet excelSheet = cell.Worksheet;
            // Loops over every column of the range but always uses cell.Start.Row, so a range
            // spanning several rows styles only its top row. For example, C5:F5 visits columns 3,
            // 4, 5 and 6 of row 5.
            for (Int32 column = cell.Start.Column; column <= cell.End.Column; column++)
            {
                // The None test makes the border additive. A bottom edge already present, in any
                // style or colour, is left alone. The test runs per cell, so in a partly
                // pre-bordered row only the bare cells change.
                if ((row_type == 1 || isbottom) && excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)//Row style1/2/3
                {
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    // The colour is set inside the same guard as the style, so a border that
                    // already existed keeps its original colour as well as its style.
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0x44, 0x72, 0xc4));//FF4472C4
                }
                // Follows the same rule as the bottom edge. A single-row table flagged as both
                // first and bottom therefore ends up fully boxed.
                if ((row_type == 1 || isbottom) && excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)//Row style1/2/3
                {
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x44, 0x72, 0xc4));//FF4472C4
                }
                // There is no row condition here, so every row gets vertical lines. Neighbouring
                // cells each set their own side, so a shared edge between columns 3 and 4 is
                // written on both cells.
                if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Left.Style == ExcelBorderStyle.None)
                {
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Left.Color.SetColor(System.Drawing.Color.FromArgb(0x44, 0x72, 0xc4));//FF4472C4
                }
                // The right edge mirrors the left edge, so the outermost column of the range also
                // gets a closing line.
                if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Right.Color.SetColor(System.Drawing.Color.FromArgb(0x44, 0x72, 0xc4));//FF4472C4
                }
            }
        }

        /// <summary>
        /// Follows the same outline rules as ColorfulStyle3; only the RGB colour differs. The two
        /// methods are kept in parallel, so changing the border logic in just one of them makes the
        /// two styles diverge.
        /// </summary>
        private static void PivotTableStyle_ColorfulStyle4(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            for (Int32 column = cell.Start.Column; column <= cell.End.Column; column++)
            {
                // Horizontal edges are added only for the first row or the bottom row. Existing
                // borders are never overwritten.
                if ((row_type == 1 || isbottom) && excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)//Row style1/2/3
                {
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0x70, 0xad, 0x47));//FF70AD47
                }
                if ((row_type == 1 || isbottom) && excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)//Row style1/2/3
                {
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x70, 0xad, 0x47));//FF70AD47
                }
                // Vertical edges carry no row condition, so every row in the table gets them.
                if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Left.Style == ExcelBorderStyle.None)
                {
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Left.Color.SetColor(System.Drawing.Color.FromArgb(0x70, 0xad, 0x47));//FF70AD47
                }
                if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    excelSheet.Cells[cell.Start.Row, column].Style.Border.Right.Color.SetColor(System.Drawing.Color.FromArgb(0x70, 0xad, 0x47));//FF70AD47
                }
            }
        }

        /// <summary>
        /// Grey banded style. The first row gets a solid fill. The bottom row gets a double top
        /// rule. Each body row gets a thin light top line on every cell, a darker fill on its first
        /// cell, and a lighter fill on cells in even-numbered worksheet columns.
        /// </summary>
        private static void PivotTableStyle_LightStyle1_WhiteandGray(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            // This check comes before isbottom in the if/else-if chain, so a row with both flags
            // is styled only as a first row.
            if (row_type == 1)//First row style
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // Fills only cells that have no pattern yet. Unlike the coloured LightStyle1
                    // variants, this first row gets no bottom border.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0x80, 0x80, 0x80), ExcelFillStyle.Solid);//FF808080
                    }
                }
            }
            else if (isbottom)//Bottom row
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // The bottom row gets only a top border. Its fill and its other edges are left
                    // untouched.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)//Row style1/2/3
                    {
                        // A double line here is what sets the bottom row's rule apart from the
                        // thin lines drawn above each body row.
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Double;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x80, 0x80, 0x80));//FF808080
                    }
                }
            }
            else
            {
                // Body rows: a border step for every column, then a fill that depends on column
                // position.
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // The top line is added to every column, including the label column. Border
                    // and fill touch separate properties, so the order of the two steps does not
                    // matter.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)//Row style1/2/3
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xd9, 0xd9, 0xd9));//FFD9D9D9
                    }
                    // The range's first column is treated as the label column and takes the darker
                    // fill. It is tested before parity, so an even first column still gets the
                    // label colour rather than the band colour.
                    if (column == cell.Start.Column)//Label
                    {
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xa6, 0xa6, 0xa6), ExcelFillStyle.Solid);//FFA6A6A6
                        }
                    }
                    else if (column % 2 == 0)
                    {
                        // Parity uses the absolute worksheet column, not the offset from the range
                        // start. For B..F (columns 2 to 6), column 2 takes the label branch, 4 and
                        // 6 get the band fill, and 3 and 5 stay unfilled. For C..G (3 to 7), 4 and
                        // 6 are banded while 5 and 7 stay unfilled.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xd9, 0xd9, 0xd9), ExcelFillStyle.Solid);//FFD9D9D9
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Blue form of the LightStyle1 pattern. The first row gets a dark fill and a thin light
        /// bottom line. The bottom row gets a double top rule in the header colour. Body rows get a
        /// label fill on the first column and alternating treatment of the other columns.
        /// </summary>
        private static void PivotTableStyle_LightStyle1_BlueandGray(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            // row_type 1 is checked first, so a row that is also flagged as the bottom row
            // receives only header styling.
            if (row_type == 1)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0x2f, 0x75, 0xb5), ExcelFillStyle.Solid);//FF2F75B5
                    }
                    // The bottom border under the first row uses the light band colour. Like the
                    // fill, it is added only when the cell has none, and the two checks are
                    // independent.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0xdd, 0xeb, 0xf7));//FFDDEBF7
                    }
                }
            }
            else if (isbottom)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // The bottom row gets only a double top border, in the same colour as the
                    // header fill.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Double;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x2f, 0x75, 0xb5));//FF2F75B5
                    }
                }
            }
            else
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // The first column gets the label fill and, unlike every other column in this
                    // branch, no top border.
                    if (column == cell.Start.Column)
                    {
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0x9b, 0xc2, 0xe6), ExcelFillStyle.Solid);//FF9BC2E6
                        }
                    }
                    else if (column % 2 == 0)
                    {
                        // Even worksheet columns get the light band fill and a thin top line in
                        // the darker label colour. Fill and border are guarded separately, so a
                        // cell that was already filled can still receive the line.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xdd, 0xeb, 0xf7), ExcelFillStyle.Solid);//FFDDEBF7
                        }
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x9b, 0xc2, 0xe6));//FF9BC2E6
                        }
                    }
                    else
                    {
                        // Odd columns other than the first stay unfilled and get a thin top line
                        // in the light band colour. For A..E, column 1 gets the label fill,
                        // columns 2 and 4 get the band fill with dark lines, and columns 3 and 5
                        // get light lines only.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xdd, 0xeb, 0xf7));//FFDDEBF7
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orange variant with the same branches and per-column rules as the blue LightStyle1
        /// method; only the RGB values differ.
        /// </summary>
        private static void PivotTableStyle_LightStyle1_OrangeandGray(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            // The first-row check comes before the bottom check, so row_type 1 wins when both
            // apply.
            if (row_type == 1)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xc6, 0x59, 0x11), ExcelFillStyle.Solid);//FFC65911
                    }
                    // Adds a light bottom border under the header cells that have no bottom border
                    // yet.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0xfc, 0xe4, 0xd6));//FFFCE4D6
                    }
                }
            }
            else if (isbottom)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // Double top rule on the bottom row, in the header colour.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Double;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xc6, 0x59, 0x11));//FFC65911
                    }
                }
            }
            else
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // Label column: fill only, with no top border.
                    if (column == cell.Start.Column)
                    {
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xf4, 0xb0, 0x84), ExcelFillStyle.Solid);//FFF4B084
                        }
                    }
                    else if (column % 2 == 0)
                    {
                        // Even absolute columns get the band fill plus a thin top line in the
                        // label colour.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xfc, 0xe4, 0xd6), ExcelFillStyle.Solid);//FFFCE4D6
                        }
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xf4, 0xb0, 0x84));//FFF4B084
                        }
                    }
                    else
                    {
                        // Remaining odd columns get a thin top line in the band colour and no
                        // fill.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xfc, 0xe4, 0xd6));//FFFCE4D6
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same structure as the other coloured LightStyle1 methods. Every RGB value used here has
        /// equal red, green and blue parts. Column rules and the precedence of row_type 1 over
        /// isbottom are unchanged.
        /// </summary>
        private static void PivotTableStyle_LightStyle1_Greenandgray(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            // A first row also flagged as bottom is handled only here.
            if (row_type == 1)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0x7b, 0x7b, 0x7b), ExcelFillStyle.Solid);//FF7B7B7B
                    }
                    // The header's lower edge uses the band colour, matching the other coloured
                    // variants.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0xed, 0xed, 0xed));//FFEDEDED
                    }
                }
            }
            else if (isbottom)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // Bottom row: a double top border only, in the header colour.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Double;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x7b, 0x7b, 0x7b));//FF7B7B7B
                    }
                }
            }
            else
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // The first column takes the label fill and no border; it is tested before
                    // parity.
                    if (column == cell.Start.Column)
                    {
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xc9, 0xc9, 0xc9), ExcelFillStyle.Solid);//FFC9C9C9
                        }
                    }
                    else if (column % 2 == 0)
                    {
                        // Even worksheet columns get the band fill and a thin top line in the
                        // label colour.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xed, 0xed, 0xed), ExcelFillStyle.Solid);//FFEDEDED
                        }
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xc9, 0xc9, 0xc9));//FFC9C9C9
                        }
                    }
                    else
                    {
                        // Odd non-first columns get a thin top line in the band colour only.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xed, 0xed, 0xed));//FFEDEDED
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Yellow variant of the coloured LightStyle1 pattern; its branches and column rules match
        /// the blue method step for step.
        /// </summary>
        private static void PivotTableStyle_LightStyle1_Yellowandgray(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            // row_type 1 takes priority over isbottom.
            if (row_type == 1)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xbf, 0x8f, 0x00), ExcelFillStyle.Solid);//FFBF8F00
                    }
                    // Light bottom line under the header, guarded so an existing border stays.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0xff, 0xf2, 0xcc));//FFFFF2CC
                    }
                }
            }
            else if (isbottom)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // Bottom row: double top rule in the header colour.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Double;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xbf, 0x8f, 0x00));//FFBF8F00
                    }
                }
            }
            else
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // Label column: fill only, with no border in this branch.
                    if (column == cell.Start.Column)
                    {
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xff, 0xd9, 0x66), ExcelFillStyle.Solid);//FFFFD966
                        }
                    }
                    else if (column % 2 == 0)
                    {
                        // Even columns: band fill and a top line in the label colour.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xff, 0xf2, 0xcc), ExcelFillStyle.Solid);//FFFFF2CC
                        }
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xff, 0xd9, 0x66));//FFFFD966
                        }
                    }
                    else
                    {
                        // Odd non-first columns: top line in the band colour only.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xff, 0xf2, 0xcc));//FFFFF2CC
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A second blue LightStyle1 variant with its own RGB set; otherwise it behaves the same as
        /// PivotTableStyle_LightStyle1_BlueandGray. The two names differ only in letter case, and
        /// C# names are case-sensitive, so a call must match the exact spelling to get the intended
        /// colours.
        /// </summary>
        private static void PivotTableStyle_LightStyle1_Blueandgray(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            // First-row styling wins over bottom-row styling.
            if (row_type == 1)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0x30, 0x54, 0x96), ExcelFillStyle.Solid);//FF305496
                    }
                    // The header bottom line uses the band colour.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0xd9, 0xe1, 0xf2));//FFD9E1F2
                    }
                }
            }
            else if (isbottom)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // Bottom row: a double top line only.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Double;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x30, 0x54, 0x96));//FF305496
                    }
                }
            }
            else
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // The label cell is filled but gets no top border.
                    if (column == cell.Start.Column)
                    {
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0x8e, 0xa9, 0xdb), ExcelFillStyle.Solid);//FF8EA9DB
                        }
                    }
                    else if (column % 2 == 0)
                    {
                        // Even absolute columns get the band fill plus a label-colour top line.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xd9, 0xe1, 0xf2), ExcelFillStyle.Solid);//FFD9E1F2
                        }
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x8e, 0xa9, 0xdb));//FF8EA9DB
                        }
                    }
                    else
                    {
                        // Odd non-first columns get only a band-colour top line.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xd9, 0xe1, 0xf2));//FFD9E1F2
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Green variant of the coloured LightStyle1 pattern with the same row precedence, label
        /// column and even/odd column rules.
        /// </summary>
        private static void PivotTableStyle_LightStyle1_Greenandgreen(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            // row_type 1 is evaluated before isbottom.
            if (row_type == 1)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0x54, 0x82, 0x35), ExcelFillStyle.Solid);//FF548235
                    }
                    // Thin bottom line in the band colour under each header cell that has none.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0xe2, 0xef, 0xda));//FFE2EFDA
                    }
                }
            }
            else if (isbottom)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // The bottom row's double top rule reuses the header fill colour.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Double;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x54, 0x82, 0x35));//FF548235
                    }
                }
            }
            else
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // The first column is matched before the parity test, so it never gets
                    // banding.
                    if (column == cell.Start.Column)
                    {
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xa9, 0xd0, 0x8e), ExcelFillStyle.Solid);//FFA9D08E
                        }
                    }
                    else if (column % 2 == 0)
                    {
                        // An even column gets the band fill and a label-colour top line, each only
                        // if absent.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xe2, 0xef, 0xda), ExcelFillStyle.Solid);//FFE2EFDA
                        }
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xa9, 0xd0, 0x8e));//FFA9D08E
                        }
                    }
                    else
                    {
                        // An odd column gets only a band-colour top line.
                        if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                        {
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                            excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xe2, 0xef, 0xda));//FFE2EFDA
                        }
                    }
                }
            }
        }

        /// <summary>
        /// LightStyle2 pattern. The first row gets a solid fill and a thick top border. The bottom
        /// row gets a thick bottom border and a thin top border. Body rows get only a fill on their
        /// first cell, with no borders or banding.
        /// </summary>
        private static void PivotTableStyle_LightStyle2_WhiteandGray(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            // row_type 1 takes precedence over isbottom.
            if (row_type == 1)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0x80, 0x80, 0x80), ExcelFillStyle.Solid);//FF808080
                    }
                    // The thick top border frames the header in the same grey as its fill.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thick;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x80, 0x80, 0x80));//FF808080
                    }
                }
            }
            else if (isbottom)//Bottom
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // The thick line below closes the table and the thin line above separates the
                    // bottom row from the body. Each edge is checked on its own, so an existing
                    // bottom border does not stop the top one.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0x80, 0x80, 0x80));//FF808080
                    }
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        // The top edge here is black, unlike the grey used for every other element
                        // of this style.
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x00, 0x00, 0x00));//FF000000
                    }
                }
            }
            else//Row header
            {
                // Body rows skip the column loop entirely. Only the cell at the range's start
                // column is touched, so the rest of the row keeps its formatting as is.
                if (excelSheet.Cells[cell.Start.Row, cell.Start.Column].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    excelSheet.Cells[cell.Start.Row, cell.Start.Column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xd9, 0xd9, 0xd9), ExcelFillStyle.Solid);//FFD9D9D9
                }
            }
        }

        /// <summary>
        /// Blue LightStyle2 variant with the same row rules as the grey one. The header fill and
        /// its thick top border use two different blues, and the bottom row's thin top line uses
        /// the darker blue instead of black.
        /// </summary>
        private static void PivotTableStyle_LightStyle2_BlueandGray(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            // First-row styling wins when isbottom is also set.
            if (row_type == 1)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0x5b, 0x9b, 0xd5), ExcelFillStyle.Solid);//FF5B9BD5
                    }
                    // Thick header top border in the darker blue, not the fill colour.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thick;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x2f, 0x75, 0xb5));//FF2F75B5
                    }
                }
            }
            else if (isbottom)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // Bottom row: a thick lower edge and a thin upper edge, both in the darker
                    // blue.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0x2f, 0x75, 0xb5));//FF2F75B5
                    }
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0x2f, 0x75, 0xb5));//FF2F75B5
                    }
                }
            }
            else
            {
                // Body rows: only the first cell is filled, in the light blue.
                if (excelSheet.Cells[cell.Start.Row, cell.Start.Column].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    excelSheet.Cells[cell.Start.Row, cell.Start.Column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xdd, 0xeb, 0xf7), ExcelFillStyle.Solid);//FFDDEBF7
                }
            }
        }

        /// <summary>
        /// Orange LightStyle2 variant following the same row rules. The header fill is a lighter
        /// orange than its thick top border, and both bottom-row borders use the darker orange.
        /// </summary>
        private static void PivotTableStyle_LightStyle2_OrangeandGray(ExcelRange cell, Int32 row_type, bool isbottom)
        {
            ExcelWorksheet excelSheet = cell.Worksheet;
            // row_type 1 is checked before isbottom.
            if (row_type == 1)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xed, 0x7d, 0x31), ExcelFillStyle.Solid);//FFED7D31
                    }
                    // Thick top border in the darker orange, added only where none exists.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thick;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xc6, 0x59, 0x11));//FFC65911
                    }
                }
            }
            else if (isbottom)
            {
                for (int column = cell.Start.Column; column <= cell.End.Column; column++)
                {
                    // Both edges of the bottom row share the darker orange, with thick below and
                    // thin above.
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Style = ExcelBorderStyle.Thick;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Bottom.Color.SetColor(System.Drawing.Color.FromArgb(0xc6, 0x59, 0x11));//FFC65911
                    }
                    if (excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        excelSheet.Cells[cell.Start.Row, column].Style.Border.Top.Color.SetColor(System.Drawing.Color.FromArgb(0xc6, 0x59, 0x11));//FFC65911
                    }
                }
            }
            else
            {
                // Body rows: a fill on the start column only, leaving the other cells of the row
                // unchanged.
                if (excelSheet.Cells[cell.Start.Row, cell.Start.Column].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    excelSheet.Cells[cell.Start.Row, cell.Start.Column].Style.Fill.SetBackground(System.Drawing.Color.FromArgb(0xfc, 0xe4, 0xd6), ExcelFillStyle.Solid);//FFFCE4D6
                }
            }
        }
    }

    }
