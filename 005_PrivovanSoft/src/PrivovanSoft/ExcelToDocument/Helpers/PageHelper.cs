/*
 * Works out page geometry for turning a worksheet into a document: the printable area of the
 * chosen paper, the section page setup, and a scale factor that fits the sheet's measured columns
 * and rows into that area. CalcScale gets per-column widths and per-row heights from
 * SheetHelper.GetSizeRowsCols and compares their sums with GetActivePageSize. For page-break
 * scaling it instead measures the largest block between breaks with GetSizeByPageBreak. That mode
 * can switch the options to landscape, and swap custom width and height, before the scale is
 * taken, so a later SetSectionOptions call with the same options sees the changed orientation.
 */
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.ExcelToDocument.Classes;
using System;
using System.Linq;
using OfficeOpenXml;

namespace PrivovanSoft.ExcelToDocument.Helpers
{
    internal class PageHelper
    {
        /// <summary>
        /// Returns the area inside the margins, not the paper size, in the requested unit. Paper
        /// sizes are held in millimetres, turned into points, reduced by margins given in points,
        /// then converted to unit.
        /// </summary>
        public static Size GetActivePageSize(ConvertOptions options, LengthUnit unit)
        {
            double width = 0;
            double height = 0;
            // A PaperType not listed here leaves both sides at 0, so the result is only the
            // margins subtracted from zero.
            switch (options.PaperType)
            {
                // Standard sizes are stored as portrait width and height in millimetres;
                // Orientation decides which side is used as width further down.
                case PaperType.A0:
                    width = 841;
                    height = 1189;
                    break;
                case PaperType.A1:
                    width = 594;
                    height = 841;
                    break;
                case PaperType.A2:
                    width = 420;
                    height = 594;
                    break;
                case PaperType.A3:
                    width = 297;
                    height = 420;
                    break;
                case PaperType.A4:
                    width = 210;
                    height = 297;
                    break;
                case PaperType.A5:
                    width = 148;
                    height = 210;
                    break;
                case PaperType.A6:
                    width = 105;
                    height = 148;
                    break;
                case PaperType.A7:
                    width = 74;
                    height = 105;
                    break;
                case PaperType.B0:
                    width = 1000;
                    height = 1414;
                    break;
                case PaperType.B1:
                    width = 707;
                    height = 1000;
                    break;
                case PaperType.B2:
                    width = 500;
                    height = 707;
                    break;
                case PaperType.B3:
                    width = 353;
                    height = 500;
                    break;
                case PaperType.B4:
                    width = 250;
                    height = 353;
                    break;
                case PaperType.B5:
                    width = 176;
                    height = 250;
                    break;
                case PaperType.B6:
                    width = 125;
                    height = 176;
                    break;
                case PaperType.B7:
                    width = 88;
                    height = 125;
                    break;
                case PaperType.C0:
                    width = 917;
                    height = 1297;
                    break;
                case PaperType.C1:
                    width = 648;
                    height = 917;
                    break;
                case PaperType.C2:
                    width = 458;
                    height = 648;
                    break;
                case PaperType.C3:
                    width = 324;
                    height = 458;
                    break;
                case PaperType.C4:
                    width = 229;
                    height = 324;
                    break;
                case PaperType.C5:
                    width = 162;
                    height = 229;
                    break;
                case PaperType.C6:
                    width = 114;
                    height = 162;
                    break;
                case PaperType.C7:
                    width = 81;
                    height = 114;
                    break;
                case PaperType.EnvelopeC5:
                    width = 162;
                    height = 229;
                    break;
                case PaperType.EnvelopeC6:
                    width = 114;
                    height = 162;
                    break;
                case PaperType.EnvelopeDL:
                    width = 110;
                    height = 220;
                    break;
                case PaperType.Executive:
                    width = 190;
                    height = 254;
                    break;
                case PaperType.LedgerTabloid:
                    width = 279;
                    height = 432;
                    break;
                case PaperType.Legal:
                    width = 216;
                    height = 356;
                    break;
                case PaperType.Letter:
                    width = 216;
                    height = 279;
                    break;
                case PaperType.Paper11x17:
                    width = 279;
                    height = 432;
                    break;
                case PaperType.Custom:
                    // Custom sizes arrive in points and are turned into millimetres so they take
                    // the same path as the table values.
                    width = LengthUnitConverter.Convert(options.PageWidth, LengthUnit.Point, LengthUnit.Millimeter);
                    height = LengthUnitConverter.Convert(options.PageHeight, LengthUnit.Point, LengthUnit.Millimeter);
                    break;
            }
            // Custom sizes are already oriented, so this swap cancels the landscape swap below.
            // Example: PageWidth 842 and PageHeight 595 become about 297 and 210 mm, swap to 210
            // and 297, and the landscape branch then takes 297 mm, giving 842 pt again.
            if (options.PaperType == PaperType.Custom && options.Orientation == Orientation.Landscape)
            {
                var temp = width;
                width = height;
                height = temp;
            }
            // Example: A4 portrait with left and right margins of 72 pt and no gutter gives 210 mm
            // ≈ 595.28 pt, minus 144, so 451.28 pt before converting to unit.
            var x = LengthUnitConverter.Convert(
                LengthUnitConverter.Convert((options.Orientation == Orientation.Portrait ? width : height),
                 LengthUnit.Millimeter, LengthUnit.Point) -
                 options.PageMargins.Left - options.PageMargins.Right - options.PageMargins.Gutter,
                 LengthUnit.Point, unit);
            // Height loses top, bottom, header and footer margins; the gutter is taken only from
            // the width.
            var y = LengthUnitConverter.Convert(
                LengthUnitConverter.Convert((options.Orientation == Orientation.Portrait ? height : width),
                 LengthUnit.Millimeter, LengthUnit.Point) -
                 options.PageMargins.Top - options.PageMargins.Bottom -
                 options.PageMargins.Header - options.PageMargins.Footer,
                 LengthUnit.Point, unit);

            return new Size(x, y, unit);
        }

        /// <summary>
        /// Copies orientation, paper type and margins onto the section; width and height are set
        /// only for PaperType.Custom and are left untouched otherwise.
        /// </summary>
        public static void SetSectionOptions(Section section, ConvertOptions options)
        {
            section.PageSetup.Orientation = options.Orientation;
            section.PageSetup.PaperType = options.PaperType;
            section.PageSetup.PageMargins = options.PageMargins;
            if (options.PaperType == PaperType.Custom)
            {
                section.PageSetup.PageWidth = options.PageWidth;
                section.PageSetup.PageHeight = options.PageHeight;
            }
        }

        /// <summary>
        /// Returns 1 for NoScale or any ScaleType not listed. The Fit modes are capped at 1 so they
        /// only shrink; the ScaleBy modes and ScaleToOnePage can also enlarge.
        /// </summary>
        public static double CalcScale(ConvertOptions options, ExcelWorksheet worksheet)
        {
            double scale = 1;
            switch (options.ScaleType)
            {
                case ScaleTypeEnum.NoScale:
                    scale = 1;
                    break;
                case ScaleTypeEnum.ScaleValue:
                    scale = options.Scale;
                    break;
                case ScaleTypeEnum.ScaleToOnePage:
                    {
                        // Takes the smaller of the width and height ratios so both fit. Example: a
                        // page of 451 by 700 pt with columns summing to 902 pt gives scaleW 0.5;
                        // rows summing to 500 pt over 100 rows give 700 / 503 ≈ 1.39, so the scale
                        // is 0.5.
                        var sizeRowsCols = SheetHelper.GetSizeRowsCols(worksheet, options.ColumnsToConvertLimit);
                        var sizePage = GetActivePageSize(options, LengthUnit.Point);
                        var width = sizeRowsCols.Item1.Sum((x) => x.Value);
                        var height = sizeRowsCols.Item2.Sum((x) => x.Value);

                        var scaleW = sizePage.Width / width;
                        // Each row adds 0.03 pt to the measured height before the division.
                        var scaleH = sizePage.Height / (height + sizeRowsCols.Item2.Count * 0.03);

                        if (scaleW > scaleH)
                        {
                            scale = scaleH;
                        }
                        else { scale = scaleW; }
                        break;
                    }
                case ScaleTypeEnum.FitByWidth:
                    {
                        var sizeRowsCols = SheetHelper.GetSizeRowsCols(worksheet, options.ColumnsToConvertLimit);
                        var sizePage = GetActivePageSize(options, LengthUnit.Point);
                        var width = sizeRowsCols.Item1.Sum((x) => x.Value);

                        // Columns summing to 0 make this positive infinity under double division,
                        // and the cap below then turns it into 1.
                        scale = sizePage.Width / width;

                        if (scale > 1)
                        {
                            scale = 1;
                        }
                        break;
                    }
                case ScaleTypeEnum.ScaleByWidth:
                    {
                        var sizeRowsCols = SheetHelper.GetSizeRowsCols(worksheet, options.ColumnsToConvertLimit);
                        var sizePage = GetActivePageSize(options, LengthUnit.Point);
                        var width = sizeRowsCols.Item1.Sum((x) => x.Value);

                        // Unlike FitByWidth there is no cap, so a narrow sheet is enlarged to the
                        // full printable width.
                        scale = sizePage.Width / width;
                        break;
                    }
                case ScaleTypeEnum.FitByHeight:
                    {
                        var sizeRowsCols = SheetHelper.GetSizeRowsCols(worksheet, options.ColumnsToConvertLimit);
                        var sizePage = GetActivePageSize(options, LengthUnit.Point);
                        var height = sizeRowsCols.Item2.Sum((x) => x.Value);

                        scale = sizePage.Height / (height + sizeRowsCols.Item2.Count * 0.03);

                        if (scale > 1)
                        {
                            scale = 1;
                        }
                        break;
                    }
                case ScaleTypeEnum.ScaleByHeight:
                    {
                        var sizeRowsCols = SheetHelper.GetSizeRowsCols(worksheet, options.ColumnsToConvertLimit);
                        var sizePage = GetActivePageSize(options, LengthUnit.Point);
                        var height = sizeRowsCols.Item2.Sum((x) => x.Value);

                        scale = sizePage.Height / (height + sizeRowsCols.Item2.Count * 0.03);
                        break;
                    }
                case ScaleTypeEnum.ScaleByPageBreak:
                    {
                        var sizeRowsCols = SheetHelper.GetSizeRowsCols(worksheet, options.ColumnsToConvertLimit);
                        var sizePage = GetActivePageSize(options, LengthUnit.Point);
                        // Gets the width of the columns up to the first column break and the
                        // height of the tallest row block; rows receives the number of rows in
                        // that block.
                        var sizePageBreak = GetSizeByPageBreak(sizePage, sizeRowsCols, worksheet, out int rows);

                        // Writes back into options: a block wider than tall switches portrait to
                        // landscape, and custom sizes are swapped so GetActivePageSize still takes
                        // the wider side as width.
                        if (sizePageBreak.Width > sizePageBreak.Height && options.Orientation == Orientation.Portrait)
                        {
                            options.Orientation = Orientation.Landscape;
                            if (options.PaperType == PaperType.Custom)
                            {
                                var tempWidth = options.PageWidth;
                                options.PageWidth = options.PageHeight;
                                options.PageHeight = tempWidth;
                            }
                        }
                        // Recomputed because the orientation may have just changed.
                        sizePage = GetActivePageSize(options, LengthUnit.Point);
                        // Here each row of the block adds 0.04 pt, and the smaller ratio wins as
                        // in ScaleToOnePage.
                        var scaleH = sizePage.Height / (sizePageBreak.Height + rows * 0.04);
                        var scaleW = sizePage.Width / sizePageBreak.Width;

                        if (scaleW > scaleH)
                        {
                            scale = scaleH;
                        }
                        else { scale = scaleW; }
                        break;
                    }
            }
            return scale;
        }

        /// <summary>
        /// Width is the sum of column widths up to and including the first column with a page
        /// break. Height is the tallest run of rows ending at a row break or at the last row. Falls
        /// back to the whole page when no height is found.
        /// </summary>
        private static Size GetSizeByPageBreak(
            Size sizePage,
            Tuple<System.Collections.Generic.Dictionary<int, double>, System.Collections.Generic.Dictionary<int, double>> sizeRowsCols,
            ExcelWorksheet worksheet, out int rows)
        {
            Size result = new Size(sizePage.Width, 0);
            double width = 0;
            double height = 0;
            int rowCount = 0;
            rows = 0;
            // GetTableBounds always starts at column and row 1, so the dictionary keys run from 0
            // to Count - 1 and index - 1 reaches each of them.
            for (int col = 1; col <= sizeRowsCols.Item1.Count; col++)
            {
                width += sizeRowsCols.Item1[col - 1];
                if (worksheet.Column(col).PageBreak || worksheet.Column(col).PageBreak)
                {
                    break;
                }
            }
            result = new Size(width, result.Height);

            // Example: rows 1 and 2 of 20 pt each, with a break on row 2, close a block of 40 pt
            // and set rows to 2. The next block starts again from 0 and replaces it only if
            // strictly taller.
            for (int row = 1; row <= sizeRowsCols.Item2.Count; row++)
            {
                if (!worksheet.Row(row).PageBreak)
                {
                    height += sizeRowsCols.Item2[row - 1];
                    rowCount++;
                }
                else
                {
                    height += sizeRowsCols.Item2[row - 1];
                    rowCount++;
                    if (result.Height < height)
                    {
                        result = new Size(result.Width, height);
                        rows = rowCount;
                    }
                    height = 0;
                    rowCount = 0;
                }
            }
            if (worksheet.Row(sizeRowsCols.Item2.Count).Height > 0)
            {
                height += worksheet.Row(sizeRowsCols.Item2.Count).Height;
            }

            if (result.Height < height)
            {
                result = new Size(result.Width, height);
                rows = rowCount;
            }
            // A sheet whose rows are all hidden or zero-height leaves rows at 0; returning the
            // page size then makes both ratios in CalcScale come out as 1.
            if (result.Height == 0)
            {
                result = sizePage;
            }
            return result;
        }
    }
}
