/*
 * Paints fills and thin borders onto a single worksheet row through EPPlus, with one private
 * static method per colour set, each taking a range, an int n and a start flag. Each method walks
 * the columns of the range's first row only. It writes a fill or a border side only while that
 * property is still unset (PatternType None or border style None), so whichever call styles a cell
 * first keeps its look and later calls only fill the gaps. Where a method reads them, n is
 * compared only with 1 and start is a plain flag. The methods share no state beyond the worksheet
 * reached through the range.
 */
using OfficeOpenXml;
using OfficeOpenXml.Style;
using System.Drawing;

namespace Sautinsoft.ExcelToDocument.Helpers
{
    partial class PivotTableStyleHelper
    {
        //Medium 2
        static private void spf(ExcelRange cell, int n, bool start)
        {
            // The worksheet comes from the range so single cells can be addressed by row and
            // column. Every write uses cell.Start.Row, so rows below the first in a multi-row
            // range are left as they are.
            ExcelWorksheet xws = cell.Worksheet;

            // The loop runs from Start.Column to End.Column inclusive, so columns 3 to 5 give
            // three passes, one cell each.
            for (int i = cell.Start.Column; i <= cell.End.Column; i++)
            {
                // The last-column test comes first. In a one-column range, where start and end
                // coincide, that cell gets the paler fill. A cell that already has any pattern
                // keeps it in both branches.
                if (i == cell.End.Column && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)226, 239, 218), ExcelFillStyle.Solid);
                }
                else if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)198, 224, 180), ExcelFillStyle.Solid);
                }

                // Every column except the first gets a white thin left border. This draws
                // separators between neighbouring cells without an outer left edge. A left border
                // that already has a style is not recoloured.
                if (i != cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Left.Style == ExcelBorderStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Left.Color.SetColor(Color.FromArgb((int)255, 255, 255));
                }

                // Only when n equals 1 does every column get a white thin bottom border. Any other
                // n leaves the bottom edges as they were found.
                if (n == 1 && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)255, 255, 255));
                }
            }
        }

        //Dark 1
        static private void spg(ExcelRange cell, int n, bool start)
        {
            // This method and the six after it share one two-branch layout and differ only in
            // colours. If n == 1 or start is set, the row gets a solid dark band. Otherwise the
            // first column gets a pale fill and the other columns a slightly deeper one.
            ExcelWorksheet xws = cell.Worksheet;

            // When n == 1 this branch is taken whatever start is. Inside it, n alone decides
            // between bottom and top lines. Example: n = 3 with start = true gives the dark fill
            // plus one grey top line on the first column.
            if ((n == 1) || start)
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    // In this branch every column gets the same dark fill. The lighter branch
                    // below sets the first column apart instead.
                    if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)128, 128, 128), ExcelFillStyle.Solid);
                    }

                    // With n == 1 every column gets a bottom line. The first column's line is
                    // grey, the same colour as the band, so it merges with the fill. The other
                    // columns get white lines that stand out.
                    if (n == 1)
                    {
                        if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)128, 128, 128));
                        }
                        else if (xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)255, 255, 255));
                        }
                    }
                    else if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        // This is reached only when start is set and n is not 1. Only the first
                        // column gets a grey top line; the other columns get no border in this
                        // branch.
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)128, 128, 128));
                    }
                }
            }
            else
            {
                // The lighter branch is taken only when n is not 1 and start is false.
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    // The first column gets the paler grey and later columns a slightly darker
                    // grey. A cell that already has a pattern fails both tests and is skipped.
                    if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)217, 217, 217), ExcelFillStyle.Solid);
                    }
                    else if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)191, 191, 191), ExcelFillStyle.Solid);
                    }

                    // Every column except the first gets a bottom line in the first column's fill
                    // colour. A one-column range therefore gets a fill and no border here.
                    if (i != cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)217, 217, 217));
                    }
                }
            }
        }

        //Medium 4
        static private void sph(ExcelRange cell, int n, bool start)
        {
            // This is the same layout as the grey method above, using a blue set. There is a dark
            // blue band for n == 1 or start rows, and a pale first column with mid-blue remaining
            // columns otherwise.
            ExcelWorksheet xws = cell.Worksheet;

            // With n = 1 and start = false this branch is still chosen, and the bottom-line rules
            // inside it apply.
            if ((n == 1) || start)
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)31, 78, 120), ExcelFillStyle.Solid);
                    }

                    if (n == 1)
                    {
                        // Under n == 1 the first column's bottom line is the lighter blue and the
                        // other columns' lines are the medium blue. Each line is written only if
                        // that bottom edge has no style yet.
                        if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)155, 194, 230));
                        }
                        else if (xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)91, 155, 213));
                        }
                    }
                    else if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        // On start rows where n is not 1, the first column gets a top line in the
                        // lighter blue. This is the only border this branch adds.
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)155, 194, 230));
                    }
                }
            }
            else
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    // In the lighter branch the first column gets the palest blue. The same colour
                    // is reused for the bottom lines below.
                    if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)221, 235, 247), ExcelFillStyle.Solid);
                    }
                    else if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)189, 215, 238), ExcelFillStyle.Solid);
                    }

                    // Bottom lines skip the first column and are drawn in its pale fill colour
                    // under the deeper-blue cells.
                    if (i != cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)221, 235, 247));
                    }
                }
            }
        }

        //Medium 3
        static private void spi(ExcelRange cell, int n, bool start)
        {
            // This copies the shared two-branch layout with a brown and orange set. Like the
            // others, it reads and writes only the range's first row.
            ExcelWorksheet xws = cell.Worksheet;

            // Either condition selects the dark branch. When both are false the light branch runs,
            // and any n other than 1, such as 0 or 2, behaves the same.
            if ((n == 1) || start)
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)131, 60, 12), ExcelFillStyle.Solid);
                    }

                    if (n == 1)
                    {
                        // The first column's bottom line and its top line in the start-only case
                        // share one lighter orange. The other columns' bottom lines use a stronger
                        // orange.
                        if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)244, 176, 132));
                        }
                        else if (xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)237, 125, 49));
                        }
                    }
                    else if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        // The top line is written only on an unset edge, so a top border placed
                        // earlier on this cell keeps its colour.
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)244, 176, 132));
                    }
                }
            }
            else
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    // In the lighter branch the first column gets the palest tone and the columns
                    // after it a deeper peach, each only where no pattern exists.
                    if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)252, 228, 214), ExcelFillStyle.Solid);
                    }
                    else if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)248, 203, 173), ExcelFillStyle.Solid);
                    }

                    // Bottom lines use the first column's palest tone and are drawn only under the
                    // deeper-filled columns after it.
                    if (i != cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)252, 228, 214));
                    }
                }
            }
        }

        //Medium 14
        static private void spj(ExcelRange cell, int n, bool start)
        {
            // This is a grey variant of the two-branch layout. Its band is darker than the first
            // grey method's and its border greys are lighter.
            ExcelWorksheet xws = cell.Worksheet;

            if ((n == 1) || start)
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)82, 82, 82), ExcelFillStyle.Solid);
                    }

                    if (n == 1)
                    {
                        // Two light greys split the n == 1 bottom lines: the lighter one goes
                        // under the first column and the other under the rest.
                        if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)201, 201, 201));
                        }
                        else if (xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)165, 165, 165));
                        }
                    }
                    else if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        // Start rows with n other than 1 get one top line over the first column.
                        // It uses the same light grey as that column's bottom line in the n == 1
                        // case.
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)201, 201, 201));
                    }
                }
            }
            else
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    // In the lighter branch the first column is filled near-white and later
                    // columns light grey, each only where no pattern exists yet.
                    if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)237, 237, 237), ExcelFillStyle.Solid);
                    }
                    else if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)219, 219, 219), ExcelFillStyle.Solid);
                    }

                    // The bottom lines repeat the first column's near-white fill, so they show as
                    // thin pale rules under the greyer cells.
                    if (i != cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)237, 237, 237));
                    }
                }
            }
        }

        //Medium 15
        static private void spk(ExcelRange cell, int n, bool start)
        {
            // This is the gold variant of the shared layout, with a dark olive band and yellow
            // border lines.
            ExcelWorksheet xws = cell.Worksheet;

            // As in the other variants, n == 1 or start picks the dark band, and both false picks
            // the pale yellow branch.
            if ((n == 1) || start)
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)128, 96, 0), ExcelFillStyle.Solid);
                    }

                    if (n == 1)
                    {
                        if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            // Under n == 1 the first column's bottom line is the softer yellow and
                            // the later columns' lines are the stronger gold.
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)255, 217, 102));
                        }
                        else if (xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)255, 192, 0));
                        }
                    }
                    else if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        // The softer yellow also marks the first column's top edge on start rows
                        // where n is not 1.
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)255, 217, 102));
                    }
                }
            }
            else
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    // In the lighter branch the first column gets the palest cream, and the
                    // columns after it, in the else-if below, a deeper yellow.
                    if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)255, 242, 204), ExcelFillStyle.Solid);
                    }
                    else if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)255, 230, 153), ExcelFillStyle.Solid);
                    }

                    // Bottom lines reuse the cream of the first column and appear only from the
                    // second column on.
                    if (i != cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)255, 242, 204));
                    }
                }
            }
        }

        //Medium 1
        static private void spl(ExcelRange cell, int n, bool start)
        {
            // This is the navy variant of the shared layout: a dark navy band for n == 1 or start
            // rows, and light blue fills otherwise.
            ExcelWorksheet xws = cell.Worksheet;

            if ((n == 1) || start)
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        // Every column in the dark branch gets the navy fill unless it already has
                        // a pattern.
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)32, 55, 100), ExcelFillStyle.Solid);
                    }

                    if (n == 1)
                    {
                        if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)142, 169, 219));
                        }
                        else if (xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            // Columns after the first get a medium blue bottom line under n == 1.
                            // The first column's line uses the lighter blue set just above.
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)68, 114, 196));
                        }
                    }
                    else if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        // This is the start-only case: the first column alone gets a light blue
                        // top line.
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)142, 169, 219));
                    }
                }
            }
            else
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)217, 225, 242), ExcelFillStyle.Solid);
                    }
                    else if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        // Columns after the first get the deeper of the two light blues, so the
                        // first column stands out as the palest cell.
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)180, 198, 231), ExcelFillStyle.Solid);
                    }

                    if (i != cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        // The bottom lines are drawn in the first column's fill colour and skip
                        // that column.
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)217, 225, 242));
                    }
                }
            }
        }

        //Medium 7
        static private void spm(ExcelRange cell, int n, bool start)
        {
            // This is the green variant of the shared layout. Its lighter-branch fills are the
            // same two greens the first method uses, but here the paler one goes on the first
            // column rather than the last.
            ExcelWorksheet xws = cell.Worksheet;

            if ((n == 1) || start)
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        // The dark branch fills every unset column with dark green.
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)55, 86, 35), ExcelFillStyle.Solid);
                    }

                    if (n == 1)
                    {
                        if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)169, 208, 142));
                        }
                        else if (xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                        {
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                            // Under n == 1 the first column's bottom line is the light green set
                            // above and later columns get a medium green line.
                            xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)112, 173, 71));
                        }
                    }
                    else if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                    {
                        // On a start row with n not 1, the first column gets a light green top
                        // line and nothing else in this branch changes borders.
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                        xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)169, 208, 142));
                    }
                }
            }
            else
            {
                for (int i = cell.Start.Column; i <= cell.End.Column; i++)
                {
                    if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        // Example: in a range of columns 2 to 4 with no prior styles, column 2
                        // gets the pale green and columns 3 and 4 the deeper green.
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)226, 239, 218), ExcelFillStyle.Solid);
                    }
                    else if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)198, 224, 180), ExcelFillStyle.Solid);
                    }

                    if (i != cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                    {
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                        // Continuing the example, columns 3 and 4 also get pale green bottom lines
                        // and column 2 gets none.
                        xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)226, 239, 218));
                    }
                }
            }
        }

        //Dark 1
        static private void spn(ExcelRange cell, int n, bool start)
        {
            // Unlike the two-branch methods, one loop applies every rule to each column. Several
            // borders can land on one cell, so the order of the tests decides which colour a
            // shared edge keeps.
            ExcelWorksheet xws = cell.Worksheet;

            // Each column passes through all rules in turn. The left and right edges go only to
            // the first and last columns, outlining the row in grey at both ends.
            for (int i = cell.Start.Column; i <= cell.End.Column; i++)
            {
                // On a start row every column gets a grey bottom line, whatever n is.
                if (start && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)128, 128, 128));
                }

                // This start-row top line on the first column is written before the n == 1 top
                // line below. Because both write only an unset edge, with start true and n = 1 the
                // first column keeps this light grey while the other columns get grey.
                if (start && i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)217, 217, 217));
                }

                // With n == 1, every column whose top edge is still unset gets a grey top line.
                if (n == 1 && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None) //предпоочтение второго критерия перед первым
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)128, 128, 128));
                }

                // This grey left edge on the first column, with the right edge on the last column
                // below, closes the row at both sides.
                if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Left.Style == ExcelBorderStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Left.Color.SetColor(Color.FromArgb((int)128, 128, 128));
                }

                // In a one-column range the same cell meets both tests, so it gets a left and a
                // right grey edge.
                if (i == cell.End.Column && xws.Cells[cell.Start.Row, i].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Right.Color.SetColor(Color.FromArgb((int)128, 128, 128));
                }

                // The fill tests form an if/else-if chain. A start row or n == 1 row gets the dark
                // fill on unset cells. Where that cell already has a pattern, the later branches
                // also require no pattern, so nothing changes.
                if ((n == 1 || start) && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None) //предпоочтение первого критерия перед вторым
                {
                    xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)64, 64, 64), ExcelFillStyle.Solid);
                }
                else if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    // On other rows the first column gets a mid grey.
                    xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)191, 191, 191), ExcelFillStyle.Solid);
                }
                else if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    // The columns after the first get a lighter grey, so the leading cell reads
                    // darker than the rest of the row.
                    xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)217, 217, 217), ExcelFillStyle.Solid);
                }
            }
        }

        //Dark 2
        static private void spo(ExcelRange cell, int n, bool start)
        {
            // This follows the same rule order as the method above. The lighter fills are blue and
            // start rows get a light blue top line on the first column. The dark fill, the outline
            // and the other lines stay grey.
            ExcelWorksheet xws = cell.Worksheet;

            for (int i = cell.Start.Column; i <= cell.End.Column; i++)
            {
                // Start rows get grey bottom lines on every column with an unset bottom edge.
                if (start && xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style == ExcelBorderStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Bottom.Color.SetColor(Color.FromArgb((int)128, 128, 128));
                }

                // This light blue top line goes on before the n == 1 grey top line. When both
                // apply, the first column keeps the blue and the rest get grey.
                if (start && i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)221, 235, 247));
                }

                // With n == 1, grey top lines go on every column whose top edge is still free.
                if (n == 1 && xws.Cells[cell.Start.Row, i].Style.Border.Top.Style == ExcelBorderStyle.None) //предпоочтение второго критерия перед первым
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Top.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Top.Color.SetColor(Color.FromArgb((int)128, 128, 128));
                }

                // The first column gets a grey left edge, giving the row its left outline.
                if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Border.Left.Style == ExcelBorderStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Left.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Left.Color.SetColor(Color.FromArgb((int)128, 128, 128));
                }

                // The last column gets a grey right edge. A one-column range gets both this and
                // the left edge.
                if (i == cell.End.Column && xws.Cells[cell.Start.Row, i].Style.Border.Right.Style == ExcelBorderStyle.None)
                {
                    xws.Cells[cell.Start.Row, i].Style.Border.Right.Style = ExcelBorderStyle.Thin;
                    xws.Cells[cell.Start.Row, i].Style.Border.Right.Color.SetColor(Color.FromArgb((int)128, 128, 128));
                }

                // If n == 1 or start is set, unset cells get the dark grey fill. Cells that
                // already have a pattern drop through to tests that also require no pattern, so
                // they are left unchanged.
                if ((n == 1 || start) && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None) //предпоочтение первого критерия перед вторым
                {
                    xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)64, 64, 64), ExcelFillStyle.Solid);
                }
                else if (i == cell.Start.Column && xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    // On other rows the first column gets a medium light blue.
                    xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)189, 215, 238), ExcelFillStyle.Solid);
                }
                else if (xws.Cells[cell.Start.Row, i].Style.Fill.PatternType == ExcelFillStyle.None)
                {
                    // The remaining columns get the paler blue, the same colour as the start-row
                    // top line above.
                    xws.Cells[cell.Start.Row, i].Style.Fill.SetBackground(Color.FromArgb((int)221, 235, 247), ExcelFillStyle.Solid);
                }
            }
        }
    }
}
