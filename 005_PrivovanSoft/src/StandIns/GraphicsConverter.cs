// Stand-in for the drawing converter of ExcelToDocument (Sautinsoft/ExcelToDocument/Classes/GraphicsConvert):
// the first-commit converters read pictures, shapes and controls through a newer EPPlus than the 4.5.3.3
// this build uses (drawing types, image bytes, shape and control styles), so they stay out and a sheet's
// drawings are not converted.
using OfficeOpenXml;
using PrivovanSoft.Document;
using PrivovanSoft.ExcelToDocument.Classes;
using Sautinsoft.ExcelToDocument.Models;

namespace Sautinsoft.ExcelToDocument.Classes.GraphicsConvert
{
    internal class GraphicsConverter : IGraphicsConverter
    {
        internal GraphicsConverter(DocumentCore doc, ConvertOptions options)
        {
        }

        public void Convert(ExcelWorksheet worksheet, SheetData sheetData, double scaleHtmlFactor)
        {
        }
    }
}
