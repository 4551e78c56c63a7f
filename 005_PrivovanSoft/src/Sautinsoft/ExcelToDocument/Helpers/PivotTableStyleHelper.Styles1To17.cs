/*
 * Applies preset looks to one row of a worksheet range at a time through EPPlus. Each StyleN
 * method reads only the range's first row and gives the cells from Start.Column to End.Column a
 * solid background and thin or thick borders in fixed RGB colours. Every write is guarded by a
 * check that the fill pattern or border edge is still None. Formatting already on a cell is
 * therefore kept, and calling a method twice on the same row changes nothing the second time. The
 * methods share no state; they differ in their colours and in how they use the type value 1 and
 * the isTotal flag.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Drawing;

namespace Sautinsoft.ExcelToDocument.Helpers
{
    internal partial class PivotTableStyleHelper
    {
        /// <summary>
        /// Picks one of three looks for the range's first row. Type 1 is tested before isTotal, so
        /// a row with type 1 and isTotal true gets the type 1 look and never the total borders.
        /// </summary>
        static void Style1(ExcelRange cells, int type, bool isTotal)
        {
            // The worksheet is taken from the range so that single cells can be addressed by row
            // and column. Each ws.Cells[row, x] access below works on one cell rather than on the
            // whole range.
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1)
            {
                // Walks every column from Start to End inclusive, always on Start.Row. For a range
                // B5:D7 this touches B5, C5 and D5 and leaves rows 6 and 7 alone.
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // Only a cell with no fill pattern gets the solid (165,165,165) background. A
                    // cell that already has any pattern keeps it, whatever its colour.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(165, 165, 165), ExcelFillStyle.Solid);
                    }
                    // A thick top edge in (123,123,123) is added only where the cell has no top
                    // border yet. Style and colour are set inside the same guard, so an existing
                    // border keeps its own colour as well as its weight.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Top.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Color.SetColor(Color.FromArgb(123, 123, 123));
                    }
                }
            }
            else if (isTotal)
            {
                // Total rows that are not type 1 get no fill in this method, only borders: a thick
                // bottom and a thin top, both in (123,123,123).
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Color.SetColor(Color.FromArgb(123, 123, 123));
                    }
                    // Each edge is checked on its own, so a cell that already has a bottom border
                    // can still gain a top one. If the type 1 look ran on this row first, its
                    // thick top edge stays, because the None check fails.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Top.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Color.SetColor(Color.FromArgb(123, 123, 123));
                    }
                }
            }
            else
            {
                // Any other row colours just its Start.Column cell with (237,237,237). For C4:F4,
                // only C4 is filled and D4 to F4 are left unchanged.
                if (ws.Cells[cells.Start.Row, cells.Start.Column].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                {
                    ws.Cells[cells.Start.Row, cells.Start.Column].Style.Fill.SetBackground(
                        Color.FromArgb(237, 237, 237), ExcelFillStyle.Solid);
                }
            }

        }
        /// <summary>
        /// Uses the same three-branch layout as Style1 with its own colours. Type 1 rows get a
        /// (255,192,0) fill with a thick top edge in (191,143,0). Total rows get the same border
        /// colour, and the first cell of any other row gets (255,242,204).
        /// </summary>
        static void Style2(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // The fill goes only on unpatterned cells, so formatting already applied to
                    // the row wins over this preset.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(255, 192, 0), ExcelFillStyle.Solid);
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Top.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Color.SetColor(Color.FromArgb(191, 143, 0));
                    }
                }
            }
            else if (isTotal)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // Total rows get a thick bottom and a thin top in (191,143,0). The top edge is
                    // set only if nothing has set it yet.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Color.SetColor(Color.FromArgb(191, 143, 0));
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Top.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Color.SetColor(Color.FromArgb(191, 143, 0));
                    }
                }
            }
            else
            {
                // Only the first column's cell is filled. The rest of the row keeps whatever it
                // had.
                if (ws.Cells[cells.Start.Row, cells.Start.Column].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                {
                    ws.Cells[cells.Start.Row, cells.Start.Column].Style.Fill.SetBackground(
                        Color.FromArgb(255, 242, 204), ExcelFillStyle.Solid);
                }
            }

        }
        /// <summary>
        /// Follows Style1's structure. Type 1 rows get a (68,114,196) fill with a thick (48,84,150)
        /// top edge, and total rows get that colour as a thick bottom and thin top. Other rows get
        /// (217,225,242) on their first cell.
        /// </summary>
        static void Style3(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // Fill is applied only where the pattern is None; an already patterned header
                    // cell keeps its look.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(68, 114, 196), ExcelFillStyle.Solid);
                    }
                    // The thick top border and its colour are written together inside the guard,
                    // so they cannot end up split between two presets.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Top.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Color.SetColor(Color.FromArgb(48, 84, 150));
                    }
                }
            }
            else if (isTotal)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // The bottom edge is thick and the top edge thin, both (48,84,150). Each edge
                    // is skipped if the cell already has one.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Color.SetColor(Color.FromArgb(48, 84, 150));
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Top.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Color.SetColor(Color.FromArgb(48, 84, 150));
                    }
                }
            }
            else
            {
                // The lone first-column fill uses (217,225,242), the same value Style10 uses for
                // the cells of its plain rows.
                if (ws.Cells[cells.Start.Row, cells.Start.Column].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                {
                    ws.Cells[cells.Start.Row, cells.Start.Column].Style.Fill.SetBackground(
                        Color.FromArgb(217, 225, 242), ExcelFillStyle.Solid);
                }
            }

        }
        /// <summary>
        /// Follows Style1's structure. Type 1 rows get a (112,173,71) fill and a thick (84,130,53)
        /// top edge, total rows get that border colour on the bottom (thick) and top (thin), and
        /// other rows get (226,239,218) on the first cell.
        /// </summary>
        static void Style4(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // Unpatterned cells only; a cell that was filled earlier, by this or any other
                    // preset, is left as it is.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(112, 173, 71), ExcelFillStyle.Solid);
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Top.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Color.SetColor(Color.FromArgb(84, 130, 53));
                    }
                }
            }
            else if (isTotal)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // Total rows get no background in this method, only the two border edges, each
                    // guarded on its own.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thick;
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Color.SetColor(Color.FromArgb(84, 130, 53));
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Top.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Top.Color.SetColor(Color.FromArgb(84, 130, 53));
                    }
                }
            }
            else
            {
                // Only cells[Start.Row, Start.Column] is filled. A multi-column range therefore
                // shows colour in its leftmost cell alone.
                if (ws.Cells[cells.Start.Row, cells.Start.Column].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                {
                    ws.Cells[cells.Start.Row, cells.Start.Column].Style.Fill.SetBackground(
                        Color.FromArgb(226, 239, 218), ExcelFillStyle.Solid);
                }
            }

        }
        /// <summary>
        /// Has two branches. Type 1 and total rows are handled alike, so isTotal only matters when
        /// type is not 1. Those rows get a solid (0,0,0) fill on every column and no borders. Every
        /// other row gets a (242,242,242) fill on each cell plus thin left and right edges in
        /// (217,217,217).
        /// </summary>
        static void Style5(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1 || isTotal)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // The black fill is written only to unpatterned cells. No border is added in
                    // this branch, so any borders the cells already have are left as they are.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                    }
                }
            }
            else
            {

                // Unlike Style1 to Style4, this branch styles every column of the row, not just
                // the first.
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(242, 242, 242), ExcelFillStyle.Solid);
                    }
                    // Left and right edges are set per cell. Between two neighbouring columns,
                    // both the right edge of one cell and the left edge of the next get the
                    // (217,217,217) thin line unless one was set already.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(217, 217, 217));
                    }
                    // The right edge is checked separately from the left, so a cell with only a
                    // left border still gains a right one.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Right.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Color.SetColor(Color.FromArgb(217, 217, 217));
                    }

                }
            }
        }
        /// <summary>
        /// Matches Style5 except for colours. Type 1 and total rows get a (0,0,0) fill. Other rows
        /// get (221,235,247) with thin (189,215,238) left and right edges on each cell.
        /// </summary>
        static void Style6(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1 || isTotal)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // Type 1 and total rows share this branch; type 1 is not tested on its own
                    // here.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                    }
                }
            }
            else
            {

                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(221, 235, 247), ExcelFillStyle.Solid);
                    }
                    // Each side edge is guarded separately, so existing left or right borders
                    // survive while the missing side is filled in.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(189, 215, 238));
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Right.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Color.SetColor(Color.FromArgb(189, 215, 238));
                    }

                }
            }
        }
        /// <summary>
        /// Matches Style5 with other colours. Type 1 and total rows are filled (0,0,0). Other rows
        /// get (252,228,214) with thin (248,203,173) side edges on every column.
        /// </summary>
        static void Style7(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1 || isTotal)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                    }
                }
            }
            else
            {

                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // Unpatterned cells only; applying a second preset after this one leaves these
                    // cells unchanged.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(252, 228, 214), ExcelFillStyle.Solid);
                    }
                    // Left and right edges are added per cell in (248,203,173), each only where
                    // that edge is still None.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(248, 203, 173));
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Right.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Color.SetColor(Color.FromArgb(248, 203, 173));
                    }

                }
            }
        }
        /// <summary>
        /// Matches Style5 with other colours. Type 1 and total rows get (0,0,0). Other rows get a
        /// (237,237,237) fill, the value Style1 puts on a single cell, plus thin (219,219,219) side
        /// edges.
        /// </summary>
        static void Style8(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1 || isTotal)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                    }
                }
            }
            else
            {

                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // The fill loop covers Start.Column to End.Column inclusive on Start.Row only.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(237, 237, 237), ExcelFillStyle.Solid);
                    }
                    // The side edges are written in (219,219,219), each guarded by its own None
                    // check.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(219, 219, 219));
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Right.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Color.SetColor(Color.FromArgb(219, 219, 219));
                    }

                }
            }
        }
        /// <summary>
        /// Matches Style5 with other colours. Type 1 and total rows get (0,0,0). Other rows get
        /// (255,242,204), the value Style2 uses on a single cell, with thin (255,230,153) left and
        /// right edges.
        /// </summary>
        static void Style9(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1 || isTotal)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                    }
                }
            }
            else
            {

                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // A cell that already has any fill pattern keeps it, so this colour appears
                    // only on cells nothing has filled before.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(255, 242, 204), ExcelFillStyle.Solid);
                    }
                    // The left and right borders are set independently; a cell may end up with
                    // just one of them if the other was already present.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 230, 153));
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Right.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Color.SetColor(Color.FromArgb(255, 230, 153));
                    }

                }
            }
        }
        /// <summary>
        /// Matches Style5 with other colours. Type 1 and total rows get (0,0,0). Other rows get
        /// (217,225,242) with thin (180,198,231) side edges on each cell.
        /// </summary>
        static void Style10(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1 || isTotal)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                    }
                }
            }
            else
            {

                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // Only unpatterned cells take the (217,225,242) fill.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(217, 225, 242), ExcelFillStyle.Solid);
                    }
                    // The side edges use (180,198,231), each added only where that edge is still
                    // None.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(180, 198, 231));
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Right.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Color.SetColor(Color.FromArgb(180, 198, 231));
                    }

                }
            }
        }
        /// <summary>
        /// Matches Style5 with other colours. Type 1 and total rows get (0,0,0). Other rows get
        /// (226,239,218), the value Style4 uses on one cell, plus thin (198,224,180) side edges.
        /// </summary>
        static void Style11(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            if (type == 1 || isTotal)
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(0, 0, 0), ExcelFillStyle.Solid);
                    }
                }
            }
            else
            {

                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // The fill applies across every column of the first row, guarded by the None
                    // pattern check.
                    if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(226, 239, 218), ExcelFillStyle.Solid);
                    }
                    // Each cell gains thin (198,224,180) left and right lines unless those edges
                    // already carry a border.
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(198, 224, 180));
                    }
                    if (ws.Cells[cells.Start.Row, x].Style.Border.Right.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Right.Color.SetColor(Color.FromArgb(198, 224, 180));
                    }

                }
            }
        }
        /// <summary>
        /// The fill depends on column position, not on the row kind. The last column gets
        /// (217,217,217) and every other column gets (191,191,191). Each column except the first
        /// gains a thin white left edge, and only type 1 rows also get a thin white bottom edge on
        /// every cell.
        /// </summary>
        static void Style12(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            {
                // One pass over the columns of Start.Row does all three jobs: fill, separator and
                // bottom edge.
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // The end-column test comes first, so the last cell takes the lighter value.
                    // If that cell already has a fill, the else-if also fails its None check and
                    // nothing changes. For columns 2 to 4, columns 2 and 3 get (191,191,191) and
                    // column 4 gets (217,217,217). In a one-column range Start equals End, so the
                    // single cell takes the end-column fill.
                    if (x == cells.End.Column && ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(217, 217, 217), ExcelFillStyle.Solid);
                    }
                    else if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(191, 191, 191), ExcelFillStyle.Solid);
                    }
                    // The first column is skipped so the white left edges fall only between
                    // columns inside the range. In the 2 to 4 example, columns 3 and 4 get one,
                    // and a one-column range gets none.
                    if (x != cells.Start.Column && ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }
                    // Only type 1 rows get the white bottom edge. It is set on every column,
                    // including the first and last.
                    if (type == 1 && ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }

                }
            }
        }
        /// <summary>
        /// Shares Style12's column logic. The last column gets (221,235,247) and the others get
        /// (189,215,238), the same pair Style6 uses for fill and border. White left separators go
        /// on every column but the first, and type 1 rows also get a white bottom edge.
        /// </summary>
        static void Style13(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // The end column gets the lighter value. An already filled last cell is left
                    // alone, because the else-if repeats the None check.
                    if (x == cells.End.Column && ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(221, 235, 247), ExcelFillStyle.Solid);
                    }
                    else if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(189, 215, 238), ExcelFillStyle.Solid);
                    }
                    // There is no separator at Start.Column, so the range's outer left side keeps
                    // whatever border it had.
                    if (x != cells.Start.Column && ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }
                    // The bottom edge depends on type alone and ignores the column position.
                    if (type == 1 && ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }

                }
            }
        }
        /// <summary>
        /// Shares Style12's column logic, with (252,228,214) for the last column and (248,203,173)
        /// for the others, the same pair Style7 uses. White left separators go on inner columns,
        /// and type 1 rows get a white bottom edge.
        /// </summary>
        static void Style14(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // For a range of columns 5 to 6, column 5 gets (248,203,173) and column 6 gets
                    // (252,228,214).
                    if (x == cells.End.Column && ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(252, 228, 214), ExcelFillStyle.Solid);
                    }
                    else if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(248, 203, 173), ExcelFillStyle.Solid);
                    }
                    // In that example only column 6 gains the thin white left edge.
                    if (x != cells.Start.Column && ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }
                    // A bottom edge that already exists on a type 1 row is kept as it is.
                    if (type == 1 && ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }

                }
            }
        }
        /// <summary>
        /// Shares Style12's column logic, with (237,237,237) for the last column and (219,219,219)
        /// for the others, matching Style8's pair. White left separators go on inner columns, and
        /// type 1 rows get a white bottom edge.
        /// </summary>
        static void Style15(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // The last-column branch and the other-column branch both require an
                    // unpatterned cell, so a cell filled earlier is never recoloured.
                    if (x == cells.End.Column && ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(237, 237, 237), ExcelFillStyle.Solid);
                    }
                    else if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(219, 219, 219), ExcelFillStyle.Solid);
                    }
                    // Separators are white (255,255,255) and thin, and never go on the first
                    // column.
                    if (x != cells.Start.Column && ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }
                    // Only type 1 rows get the bottom edge.
                    if (type == 1 && ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }

                }
            }
        }
        /// <summary>
        /// Shares Style12's column logic, with (255,242,204) for the last column and (255,230,153)
        /// for the others, matching Style9's pair. White left separators go on inner columns, and
        /// type 1 rows get a white bottom edge.
        /// </summary>
        static void Style16(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // The last column takes the lighter fill; every earlier column takes the
                    // darker one.
                    if (x == cells.End.Column && ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(255, 242, 204), ExcelFillStyle.Solid);
                    }
                    else if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(255, 230, 153), ExcelFillStyle.Solid);
                    }
                    // The first column is skipped, so an N-column range gets N minus 1 separators.
                    if (x != cells.Start.Column && ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }
                    // The bottom edge is white and thin and is applied across the whole row when
                    // type is 1.
                    if (type == 1 && ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }

                }
            }
        }
        /// <summary>
        /// Shares Style12's column logic, with (217,225,242) for the last column and (180,198,231)
        /// for the others, matching Style10's pair. White left separators go on inner columns, and
        /// type 1 rows get a white bottom edge.
        /// </summary>
        static void Style17(ExcelRange cells, int type, bool isTotal)
        {
            ExcelWorksheet ws = cells.Worksheet;
            {
                for (int x = cells.Start.Column; x <= cells.End.Column; x++)
                {
                    // A one-column range gets only the (217,225,242) end-column fill, because
                    // Start and End are the same column.
                    if (x == cells.End.Column && ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(217, 225, 242), ExcelFillStyle.Solid);
                    }
                    else if (ws.Cells[cells.Start.Row, x].Style.Fill.PatternType == OfficeOpenXml.Style.ExcelFillStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Fill.SetBackground(
                            Color.FromArgb(180, 198, 231), ExcelFillStyle.Solid);
                    }
                    // Inner columns gain the thin white left edge unless one is already set.
                    if (x != cells.Start.Column && ws.Cells[cells.Start.Row, x].Style.Border.Left.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Left.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }
                    // On type 1 rows every cell without a bottom border gains a thin white one.
                    if (type == 1 && ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style == OfficeOpenXml.Style.ExcelBorderStyle.None)
                    {
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Style = OfficeOpenXml.Style.ExcelBorderStyle.Thin;
                        ws.Cells[cells.Start.Row, x].Style.Border.Bottom.Color.SetColor(Color.FromArgb(255, 255, 255));
                    }

                }
            }
        }
    }
}
