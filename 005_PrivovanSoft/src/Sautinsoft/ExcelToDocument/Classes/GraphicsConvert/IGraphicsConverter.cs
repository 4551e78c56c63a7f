using OfficeOpenXml;
using Sautinsoft.ExcelToDocument.Models;

namespace Sautinsoft.ExcelToDocument.Classes.GraphicsConvert
{
    /// <summary>
    /// Provides method for graphics converting to xaml
    /// </summary>
    internal interface IGraphicsConverter
    {
        /// <summary>
        /// Convert graphics from worksheet part to xaml
        /// </summary>
        /// <param name="worksheet">source</param>
        /// <param name="sheetData">destination</param>
        /// <param name="scaleHtmlFactor">the scale between html and view sizes</param>
        void Convert(ExcelWorksheet worksheet, SheetData sheetData, double scaleHtmlFactor);
    }
}
