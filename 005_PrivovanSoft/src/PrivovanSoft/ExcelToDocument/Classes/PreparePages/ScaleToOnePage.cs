/*
 * Chooses one scale so the whole sheet fits on a single page. It takes the smaller of two ratios,
 * page width over total column width and page height over total row height. It stores the result
 * in the inherited _scale field, then defers to base.Prepare. Unlike FitToPages, the result is not
 * capped at 1, so a small sheet can be enlarged.
 */
using System.Collections.Generic;
using System.Linq;
using OfficeOpenXml;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.ExcelToDocument.Helpers;

namespace PrivovanSoft.ExcelToDocument.Classes.PreparePages
{
    internal class ScaleToOnePage : ScaleValue
    {
        internal ScaleToOnePage(DocumentCore document, ConvertOptions options) : base(document, options)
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

            pageWidthScale = pageSize.Width / realColumnWidth;
            pageHeightScale = pageSize.Height / realRowHeight;

            // A 600 by 800 page with columns totalling 1200 and rows totalling 400 gives ratios of
            // 0.5 and 2, so _scale is 0.5.
            if (pageWidthScale > pageHeightScale)
            {
                _scale = pageHeightScale;
            }
            else
            {
                _scale = pageWidthScale;
            }

            return base.Prepare(sheet);
        }
    }
}
