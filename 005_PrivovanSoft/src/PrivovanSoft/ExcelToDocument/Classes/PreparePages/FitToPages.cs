/*
 * Picks one scale factor so the sheet's columns and rows fit within FitPagesSize.Width pages
 * across and FitPagesSize.Height pages down. Prepare starts from the tighter of the width and
 * height ratios and caps it at 1, so content is never enlarged. It then lowers the scale in 0.1
 * steps until CheckPagesCount, which repacks the scaled sizes onto pages, reports a fit.
 * CheckPagesCount reads the inherited _scale field, and the chosen value is still in that field
 * when base.Prepare runs, so it must be set before either call.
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
    internal class FitToPages : ScaleValue
    {
        internal FitToPages(DocumentCore document, ConvertOptions options) : base(document, options)
        {
        }

        internal override Dictionary<int, CellsRange> Prepare(ExcelWorksheet sheet)
        {
            _scale = 1;

            var rowsAndCols = SheetHelper.GetSizeRowsCols(sheet, _options.ColumnsToConvertLimit); //rows and columns size 
            double pageWidthScale;
            double pageHeightScale;
     
            Size pageSize = PageHelper.GetActivePageSize(_options, LengthUnit.Point);

            double realColumnWidth = rowsAndCols.Item1.Sum(x => x.Value);
            double realRowHeight = rowsAndCols.Item2.Sum(x => x.Value);

            // Target area in points: 2 pages of width 500 give a needWidth of 1000, and columns
            // totalling 2000 then give a pageWidthScale of 0.5.
            double needWidth = _options.FitPagesSize.Width * pageSize.Width;
            double needHeight = _options.FitPagesSize.Height * pageSize.Height;

            pageWidthScale = needWidth / realColumnWidth;
            pageHeightScale = needHeight / realRowHeight;

            // The smaller ratio wins so that both directions fit; with a width ratio of 0.5 and a
            // height ratio of 1.4, _scale becomes 0.5.
            if (pageWidthScale > pageHeightScale)
            {
                _scale = pageHeightScale;
            }
            else
            {
                _scale = pageWidthScale;
            }

            if (_scale > 1)
            {
                _scale = 1;
            }

            // The ratios treat content as if it flowed freely across page edges, but columns and
            // rows are never split, so the real page count can exceed the target; each pass
            // retries 0.1 smaller.
            while (_scale > 0)
            {
                if (CheckPagesCount(pageSize, rowsAndCols))
                {
                    break;
                }

                _scale -= 0.1; 
            }

            // Reaching zero or below means no scale that was tried met the page limits.
            if (_scale <= 0)
            {
                throw new Exception("Need Increase ScalePercent");
            }

            return base.Prepare(sheet);
        }

        /// <summary>
        /// Greedily packs the scaled widths, then the scaled heights, starting a new page whenever
        /// the next item would overflow. For example, page width 100, scale 1 and widths 60, 50, 30
        /// give 2 pages across. Looks up keys 0 to Count-1, and returns true only if both counts
        /// are within FitPagesSize.
        /// </summary>
        private bool CheckPagesCount (Size pageSize, Tuple<Dictionary<int, double>, Dictionary<int, double>> rowsAndCols) 
        {
            double localWidth;
            double localHeight;
            int pageWidthX;
            int pageHeightY;

            bool result = false;
            pageWidthX = 1;
            localWidth = 0;
            for (int j = 0; j < rowsAndCols.Item1.Count; j++)
            {
                if (localWidth + rowsAndCols.Item1[j] * _scale > pageSize.Width)
                {
                    localWidth = rowsAndCols.Item1[j] * _scale;
                    pageWidthX++;
                }
                else
                {
                    localWidth += rowsAndCols.Item1[j] * _scale;
                }
            }

            pageHeightY = 1;
            localHeight = 0;
            for (int j = 0; j < rowsAndCols.Item2.Count; j++)
            {
                if (localHeight + rowsAndCols.Item2[j] * _scale > pageSize.Height)
                {
                    localHeight = rowsAndCols.Item2[j] * _scale;
                    pageHeightY++;
                }
                else
                {
                    localHeight += rowsAndCols.Item2[j] * _scale;
                }
            }

            if (pageHeightY <= _options.FitPagesSize.Height &&
                        pageWidthX <= _options.FitPagesSize.Width)
            {
                result = true;
            }

            return result;
        }
    }
}
