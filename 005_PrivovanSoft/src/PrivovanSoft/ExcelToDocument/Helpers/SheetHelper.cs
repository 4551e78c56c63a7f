using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.Document.Tables;
using PrivovanSoft.ExcelToDocument.Classes;
using System;
using System.Collections.Generic;
using System.Text;

namespace PrivovanSoft.ExcelToDocument.Helpers
{
    /// <summary>
    /// Holds static state: MaxFontWidth and a one-entry cache of the sheet dimension. That state is
    /// shared by every conversion in the process.
    /// </summary>
    internal class SheetHelper
    {
        private static int _sheetHashCode;
        private static ExcelAddressBase _sheetDimension;
        private static decimal _maxFontWidth;

        public static decimal MaxFontWidth { get => _maxFontWidth; set => _maxFontWidth = value; }


        public static System.Drawing.Size GetSizeInCells(ExcelWorksheet worksheet, int columnsLimit)
        {
            System.Drawing.Size result = new System.Drawing.Size(0, 0);
            CellsRange tableBounds = GetTableBounds(worksheet, columnsLimit);

            result.Width = tableBounds.End.Column - tableBounds.Start.Column + 1;
            result.Height = tableBounds.End.Row - tableBounds.Start.Row + 1;
            return result;
        }

        /// <summary>
        /// Follows the spreadsheet column-width formula in pixels, truncated, then converted to
        /// points. Example with MaxFontWidth 7 and width 8.43: (2158.08 + 18) / 256 * 7 gives 59.5,
        /// truncated to 59 px. MaxFontWidth must be set and non-zero before this is called.
        /// </summary>
        public static double GetColumnWidth(ExcelColumn column, double scale = 1)
        {
            var maxFontSize = Convert.ToDouble(MaxFontWidth);
            var result = LengthUnitConverter.Convert(Math.Truncate(
                (256 * column.Width + Math.Truncate(128 / maxFontSize)) / 256 * maxFontSize) * scale,
                LengthUnit.Pixel, LengthUnit.Point);
            return result;
        }

        /// <summary>
        /// Returns widths per column and heights per row in points, keyed by index minus 1. Hidden
        /// rows and columns get 0, so they still take a key.
        /// </summary>
        public static Tuple<Dictionary<int, double>, Dictionary<int, double>> GetSizeRowsCols(ExcelWorksheet worksheet, int columnsLimit, double scale = 1)
        {
            Tuple<Dictionary<int, double>, Dictionary<int, double>>
              widthHeightDictionaries = new Tuple<Dictionary<int, double>, Dictionary<int, double>>(
                  new Dictionary<int, double>(), new Dictionary<int, double>());
            CellsRange tableBounds = GetTableBounds(worksheet, columnsLimit);

            for (int col = tableBounds.Start.Column; col <= tableBounds.End.Column; col++)
            {
                if (worksheet.Column(col).Hidden)
                {
                    widthHeightDictionaries.Item1.Add(col - 1, 0);
                }
                else { widthHeightDictionaries.Item1.Add(col - 1, GetColumnWidth(worksheet.Column(col), scale)); }
            }
            for (int row = tableBounds.Start.Row; row <= tableBounds.End.Row; row++)
            {
                var height = 0.0;

                if (worksheet.Row(row).Hidden)
                {
                    height = 0;
                }
                else if (worksheet.Row(row).Height != -1)
                {
                    height = worksheet.Row(row).Height;
                }
                else { height = worksheet.DefaultRowHeight; }
                // Row heights are multiplied by 1.33 and treated as pixels before the conversion
                // to points.
                height = height * 1.33 * scale;
                widthHeightDictionaries.Item2.Add(row - 1, LengthUnitConverter.Convert(height, LengthUnit.Pixel, LengthUnit.Point));
            }
            return widthHeightDictionaries;
        }

        /// <summary>
        /// Widens the used range so it also covers drawing anchors and merged areas. The start is
        /// clamped to 1; merged cells can only move the end outward.
        /// </summary>
        public static CellsRange GetTableBounds(ExcelWorksheet worksheet, int columnsLimit)
        {
            int startCol = 1;
            int startRow = 1;
            ExcelAddressBase sheetDimension = GetSheetDimension(worksheet, columnsLimit);
            int endCol = sheetDimension.End.Column;
            int endRow = sheetDimension.End.Row;
            try
            {
                foreach (ExcelDrawing drawing in worksheet.Drawings)
                {
                    if (drawing.From.Column < startCol)
                    {
                        startCol = drawing.From.Column;
                    }
                    if (drawing.From.Column > endCol)
                    {
                        endCol = drawing.From.Column;
                    }
                    if (drawing.From.Row < startRow)
                    {
                        startRow = drawing.From.Row;
                    }
                    if (drawing.From.Row > endRow)
                    {
                        endRow = drawing.From.Row;
                    }
                    if (drawing.To != null)
                    {
                        if (drawing.To.Column < startCol)
                        {
                            startCol = drawing.To.Column;
                        }
                        if (drawing.To.Column > endCol)
                        {
                            endCol = drawing.To.Column;
                        }
                        if (drawing.To.Row < startRow)
                        {
                            startRow = drawing.To.Row;
                        }
                        if (drawing.To.Row > endRow)
                        {
                            endRow = drawing.To.Row;
                        }
                    }
                }
            }
            catch (InvalidCastException)
            { }

            if (startCol <= 0)
            {
                startCol = 1;
            }
            if (startRow <= 0)
            {
                startRow = 1;
            }
            foreach (string cell in worksheet.MergedCells)
            {
                ExcelAddress address = new ExcelAddress(cell);
                if (address.End.Column > endCol)
                {
                    endCol = address.End.Column;
                }
                if (address.End.Row > endRow)
                {
                    endRow = address.End.Row;
                }
            }

            return new CellsRange
            {
                Start = new Address(startCol, startRow),
                End = new Address(endCol, endRow)
            };
        }

        /// <summary>
        /// Finds the columns that overflowing text can spill into. It grows right for left or
        /// general alignment, left for right alignment, and both ways for centred text. Growth
        /// stops at a merged or non-empty neighbour, or once the summed widths cover the text.
        /// </summary>
        public static (int minCol, int maxCol) GetNumCellsRange(ExcelWorksheet worksheet, ExcelCellAddress start, double valueWidth)
        {
            bool leftIsAvailable = false;
            bool rightIsAvailable = false;
            double sumWidth = 0;

            int minCol = start.Column;
            int maxCol = start.Column;

            switch (worksheet.Cells[start.Row, start.Column].Style.HorizontalAlignment)
            {
                case OfficeOpenXml.Style.ExcelHorizontalAlignment.Center:
                case OfficeOpenXml.Style.ExcelHorizontalAlignment.CenterContinuous:
                    while (valueWidth > sumWidth)
                    {
                        if (!worksheet.Cells[start.Row, maxCol + 1].Merge && worksheet.Cells[start.Row, maxCol + 1].Value == null)
                        {
                            sumWidth += GetColumnWidth(worksheet.Column(maxCol));
                            if (valueWidth > sumWidth)
                            {
                                maxCol++;
                            }
                        }
                        else
                        {
                            rightIsAvailable = true;
                        }
                        if (minCol > worksheet.Cells.Start.Column && !worksheet.Cells[start.Row, minCol - 1].Merge && worksheet.Cells[start.Row, minCol - 1].Value == null)
                        {
                            // Skips adding the left column's width when it sits next to the right
                            // edge, so that one column is not counted twice.
                            if (minCol != maxCol - 1)
                            {
                                sumWidth += GetColumnWidth(worksheet.Column(minCol));
                            }
                            if (valueWidth > sumWidth)
                            {
                                minCol--;
                            }
                        }
                        else
                        {
                            leftIsAvailable = true;
                        }
                        // Stops when both sides are blocked. Without this the loop would never
                        // end, because sumWidth stops growing.
                        if ((leftIsAvailable && rightIsAvailable) || valueWidth <= sumWidth)
                        {
                            break;
                        }
                    }
                    break;
                case OfficeOpenXml.Style.ExcelHorizontalAlignment.Right:
                    while (valueWidth > sumWidth && minCol > worksheet.Cells.Start.Column && !worksheet.Cells[start.Row, minCol - 1].Merge && worksheet.Cells[start.Row, minCol - 1].Value == null)
                    {
                        sumWidth += GetColumnWidth(worksheet.Column(minCol));
                        if (valueWidth > sumWidth)
                        {
                            minCol--;
                        }
                    }
                    break;
                default:
                    while (valueWidth > sumWidth && !worksheet.Cells[start.Row, maxCol + 1].Merge && worksheet.Cells[start.Row, maxCol + 1].Value == null)
                    {
                        sumWidth += GetColumnWidth(worksheet.Column(maxCol));
                        if (valueWidth > sumWidth)
                        {
                            maxCol++;
                        }
                    }
                    break;
            }
            return (minCol, maxCol);
        }

        // ModifyMergedCells and GetTextWidth stay out of the build: nothing calls them, and they read
        // what EPPlus 4.5.3.3 keeps internal (ExcelFill.Id, ExcelXfs.FontId, its text measurer).
#if EPPLUS_INTERNALS
        /// <summary>
        /// Merges each overflowing, unmerged, unrotated, non-wrapped cell with the empty neighbours
        /// its text covers, so the text is not clipped. This changes the worksheet itself.
        /// </summary>
        public static void ModifyMergedCells(ExcelWorksheet worksheet, DocumentCore document, int columnsLimit)
        {
            ExcelAddressBase sheetDimension = GetSheetDimension(worksheet, columnsLimit);

            for (int row = sheetDimension.Start.Row; row <= sheetDimension.End.Row; row++)
            {
                for (int col = sheetDimension.Start.Column; col <= sheetDimension.End.Column; col++)
                {
                    var tableCell = new TableCell(document);
                    if (!worksheet.Cells[row, col].Merge && worksheet.Cells[row, col].Style.TextRotation == 0 && !worksheet.Cells[row, col].Style.WrapText)
                    {
                        CellHelper.ExcelCellValueToTableCell(worksheet.Cells[row, col], tableCell);
                        double valueWidth = 0;
                        if (worksheet.Cells[row, col].Value != null)
                        {
                            valueWidth = GetTextWidth(worksheet.Cells[row, col]);
                        }
                        var defaultWidth = GetColumnWidth(worksheet.Column(col));
                        if (valueWidth > defaultWidth)
                        {
                            (int minCol, int maxCol) cells = GetNumCellsRange(worksheet, worksheet.Cells[row, col].Start, valueWidth);

                            if (cells.maxCol != cells.minCol && !worksheet.Row(row).Hidden && !worksheet.Column(col).Hidden)
                            {
                                if (cells.maxCol != col)
                                {
                                    // Spreading stops at the first right border, or at a fill
                                    // change between adjacent cells.
                                    for (int i = cells.minCol + 1; i <= cells.maxCol; i++)
                                    {
                                        if (worksheet.Cells[row, i - 1].Style.Border.Right.Style != OfficeOpenXml.Style.ExcelBorderStyle.None)
                                        {
                                            cells.maxCol = i - 1;
                                            break;
                                        }
                                        // These two fill ids are treated as matching, so the
                                        // spread does not stop between them.
                                        if ((worksheet.Cells[row, i].Style.Fill.Id == "947520202" && worksheet.Cells[row, i - 1].Style.Fill.Id == "947520363") || ((worksheet.Cells[row, i - 1].Style.Fill.Id == "947520202") && (worksheet.Cells[row, i].Style.Fill.Id == "947520363")))
                                        { }
                                        else if (worksheet.Cells[row, i].Style.Fill.Id != worksheet.Cells[row, i - 1].Style.Fill.Id)
                                        {
                                            cells.maxCol = i - 1;
                                            break;
                                        }
                                    }
                                }
                                else
                                {
                                    for (int i = cells.maxCol - 1; i >= cells.minCol; i--)
                                    {
                                        if (worksheet.Cells[row, i + 1].Style.Border.Left.Style != OfficeOpenXml.Style.ExcelBorderStyle.None)
                                        {
                                            cells.minCol = i + 1;
                                            break;
                                        }
                                        if ((worksheet.Cells[row, i].Style.Fill.Id == "947520202" && worksheet.Cells[row, i + 1].Style.Fill.Id == "947520363") || (worksheet.Cells[row, i + 1].Style.Fill.Id == "947520202" && worksheet.Cells[row, i].Style.Fill.Id == "947520363"))
                                        { }
                                        else if (worksheet.Cells[row, i].Style.Fill.Id != worksheet.Cells[row, i + 1].Style.Fill.Id)
                                        {
                                            cells.minCol = i + 1;
                                            break;
                                        }
                                    }
                                }
                                if (cells.minCol != cells.maxCol)
                                {
                                    ExcelAddress addressMerge = new ExcelAddress(row, cells.minCol, row, cells.maxCol);
                                    ExcelRange excelCell = worksheet.Cells[row, col];

                                    worksheet.Cells[addressMerge.Address].Merge = true;
                                    // When the range grows to the left, the value is copied into the
                                    // leftmost merged cell, since the merged range shows the value of
                                    // its top-left cell.
                                    if (cells.minCol != col)
                                    { worksheet.Cells[row, cells.minCol].Value = excelCell.Value; }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Measures the text width using the cell's own font, name, size and bold, italic,
        /// underline and strike styles. A single-entry font cache is set up so the measurement uses
        /// that font.
        /// </summary>
        private static double GetTextWidth(ExcelRange range)
        {
            var worksheet = range.Worksheet;

            var autofit = new OfficeOpenXml.Core.AutofitHelper(range);

            var font = worksheet.Workbook.Styles.Fonts[worksheet.Workbook.Styles.CellXfs[range.StyleID].FontId];
            var fStyle = OfficeOpenXml.Interfaces.Drawing.Text.MeasurementFontStyles.Regular;
            if (font.Bold) { fStyle = fStyle | OfficeOpenXml.Interfaces.Drawing.Text.MeasurementFontStyles.Bold; }
            if (font.UnderLine) { fStyle = fStyle | OfficeOpenXml.Interfaces.Drawing.Text.MeasurementFontStyles.Underline; }
            if (font.Italic) { fStyle = fStyle | OfficeOpenXml.Interfaces.Drawing.Text.MeasurementFontStyles.Italic; }
            if (font.Strike) { fStyle = fStyle | OfficeOpenXml.Interfaces.Drawing.Text.MeasurementFontStyles.Strikeout; }
            var f = new OfficeOpenXml.Interfaces.Drawing.Text.MeasurementFont
            {
                FontFamily = font.Name,
                Style = fStyle,
                Size = font.Size
            };
            autofit._fontCache = new System.Collections.Generic.Dictionary<int, OfficeOpenXml.Interfaces.Drawing.Text.MeasurementFont>();
            autofit._fontCache.Add(worksheet.Workbook.Styles.CellXfs[range.StyleID].FontId, f);
            var width = autofit.MeasureString(range.Value.ToString(), worksheet.Workbook.Styles.CellXfs[range.StyleID].FontId, range._workbook._package.Settings.TextSettings).Width;
            return width;
        }
#endif

        /// <summary>
        /// Returns the used range, cut to columnsLimit columns. A sheet with only drawings gets a
        /// range from A1 to one past the furthest drawing end; this result is cached by worksheet
        /// hash code. It throws when there is no data and no drawing.
        /// </summary>
        public static ExcelAddressBase GetSheetDimension(ExcelWorksheet worksheet, int columnsLimit)
        {
            if (worksheet.Dimension != null)
            {
                if (columnsLimit >= worksheet.Dimension.Columns)
                {
                    return worksheet.Dimension;
                }
                ExcelAddressBase dimension = worksheet.Dimension;
                return new ExcelAddressBase(dimension.Start.Row, dimension.Start.Column, dimension.End.Row, columnsLimit);
            }
            if (worksheet.GetHashCode() == _sheetHashCode)
            {
                return _sheetDimension;
            }
            if (worksheet.Drawings.Count == 0)
            {
                throw new Exception("Cannot convert empty sheet: " + worksheet.Name + ". Add text or shape to convert");
            }
            int endCol = 1;
            int endRow = 1;
            foreach (ExcelDrawing drawing in worksheet.Drawings)
            {
                var anchor = drawing.To ?? drawing.From;
                if (anchor.Row >= endRow)
                {
                    endRow = anchor.Row + 1;
                }
                if (anchor.Column >= endCol)
                {
                    endCol = anchor.Column + 1;
                }
            }
            if (endCol > columnsLimit)
            {
                endCol = columnsLimit;
            }

            _sheetDimension = new ExcelAddressBase(1, 1, endRow, endCol);
            _sheetHashCode = worksheet.GetHashCode();
            return _sheetDimension;
        }
    }
}
