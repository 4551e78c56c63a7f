/*
 * Splits the sheet's table area into page-sized blocks at natural size, with no scaling. Columns
 * are grouped left to right into horizontal bands, and a new band starts whenever the next width
 * would push the running total past the page width. Rows are grouped the same way against the page
 * height. Every vertical band is then paired with every horizontal band, giving one CellsRange per
 * page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.ExcelToDocument.Helpers;

namespace PrivovanSoft.ExcelToDocument.Classes.PreparePages
{
    internal class NoScale : BasePreparePages
    {
        internal NoScale(DocumentCore document, ConvertOptions options) : base(document, options)
        {
        }

        internal override Dictionary<int, CellsRange> Prepare(ExcelWorksheet sheet)
        {
            var result = new Dictionary<int, CellsRange>();
            var tableBounds = SheetHelper.GetTableBounds(sheet, _options.ColumnsToConvertLimit); //table region address
            var sizeInCells = SheetHelper.GetSizeInCells(sheet, _options.ColumnsToConvertLimit); //rows and columns count
            var rowsAndCols = SheetHelper.GetSizeRowsCols(sheet, _options.ColumnsToConvertLimit);  //rows and columns size 

            Size pageSize = PageHelper.GetActivePageSize(_options, LengthUnit.Point);

            double localWidth = 0;
            var cellsToPagesHorizontal = new List<Tuple<int, int>>();
            int startColumn = tableBounds.Start.Column;

            // Column sizes are keyed by Start.Column + j - 1. For example, with Start.Column 1,
            // page width 100 and widths 60, 50, 30, 80, the bands (1,1) and (2,3) are closed
            // inside the loop, and (4,4) is added after it.
            for (int j = 0; j < sizeInCells.Width; j++)
            {
                if (localWidth + rowsAndCols.Item1[tableBounds.Start.Column + j - 1] > pageSize.Width)
                {
                    localWidth = rowsAndCols.Item1[tableBounds.Start.Column + j - 1];
                    cellsToPagesHorizontal.Add(new Tuple<int, int>(startColumn, j - 1 + tableBounds.Start.Column));
                    startColumn = j + tableBounds.Start.Column;
                }
                else
                {
                    localWidth += rowsAndCols.Item1[tableBounds.Start.Column + j - 1];
                }
            }
            // startColumn is only ever set to j + Start.Column with j below Width, so this test is
            // false only for a table with no columns; otherwise the last open band is closed here.
            if (startColumn != sizeInCells.Width + tableBounds.Start.Column)
            {
                cellsToPagesHorizontal.Add(new Tuple<int, int>(startColumn, sizeInCells.Width + tableBounds.Start.Column - 1));
            }

            var cellsToPagesVertical = new List<Tuple<int, int>>();
            int startRow = tableBounds.Start.Row;
            // localWidth is reused as the running row height.
            localWidth = 0;
            for (int j = 0; j < sizeInCells.Height; j++)
            {
                if (localWidth + rowsAndCols.Item2[tableBounds.Start.Row + j - 1] > pageSize.Height)
                {
                    localWidth = rowsAndCols.Item2[tableBounds.Start.Row + j - 1];
                    cellsToPagesVertical.Add(new Tuple<int, int>(startRow, j - 1 + tableBounds.Start.Row));
                    startRow = j + tableBounds.Start.Row;
                }
                else
                {
                    localWidth += rowsAndCols.Item2[tableBounds.Start.Row + j - 1];
                }
            }
            if (startRow != sizeInCells.Height + tableBounds.Start.Row)
            {
                cellsToPagesVertical.Add(new Tuple<int, int>(startRow, sizeInCells.Height + tableBounds.Start.Row - 1));
            }


            for (int h = 0; h < cellsToPagesVertical.Count; h++)
            {
                for (int w = 0; w < cellsToPagesHorizontal.Count; w++)
                {
                    CellsRange cellsRange = new CellsRange()
                    {
                        Start = new Address(cellsToPagesHorizontal[w].Item1, cellsToPagesVertical[h].Item1),
                        End = new Address(cellsToPagesHorizontal[w].Item2, cellsToPagesVertical[h].Item2)
                    };
                    // Keys number the pages row by row, across then down; with 3 horizontal bands,
                    // the page at h = 1, w = 2 gets key 5. Address takes the column first and the
                    // row second here.
                    result.Add(w + h * cellsToPagesHorizontal.Count, cellsRange);
                }
            }

            return result;
        }
    }
}
