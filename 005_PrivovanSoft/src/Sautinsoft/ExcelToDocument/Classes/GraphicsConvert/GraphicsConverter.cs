/*
 * Walks every drawing on a worksheet, asks GraphicsConverterFactory for a converter by drawing
 * type, and lets that converter add the element to the shared document. Drawing types with no
 * converter are skipped.
 */
using OfficeOpenXml;
using OfficeOpenXml.Drawing;
using Sautinsoft.ExcelToDocument.Helpers;
using Sautinsoft.ExcelToDocument.Models;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;
using PrivovanSoft.ExcelToDocument.Classes;
using System;


namespace Sautinsoft.ExcelToDocument.Classes.GraphicsConvert
{
    internal class GraphicsConverter : IGraphicsConverter
    {
        protected DocumentCore _doc;
        protected ConvertOptions _options;

        internal GraphicsConverter(DocumentCore doc, ConvertOptions options)
        {
            _doc = doc;
            _options = options;
        }


        /// <summary>
        /// An InvalidCastException from any element ends the loop and is swallowed, so later
        /// drawings on that sheet are not converted. Other exceptions propagate. Each converter's
        /// bool result is ignored.
        /// </summary>
        public void Convert(ExcelWorksheet sheet, SheetData sheetData, double coeff = 1.0)
        {
            try
            {
                foreach (ExcelDrawing element in sheet.Drawings)
                {
                    IGraphicsElementConverter converter = GraphicsConverterFactory.GetGraphicsConverter(element.DrawingType);
                    if (converter != null)
                    {
                        converter.Convert(element, _doc, sheetData, coeff);
                    }
                }
            }
            catch (InvalidCastException)
            {
            }
        }
    }
}
