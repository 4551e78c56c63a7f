using PrivovanSoft.ExcelToDocument.Classes;
using PrivovanSoft.ExcelToDocument.Classes.Convert;
using PrivovanSoft.Document;
using OfficeOpenXml;

namespace Sautinsoft.ExcelToDocument.Classes.Convert
{
    /// <summary>
    /// Adds no behaviour of its own; conversion is entirely ConvertXlsxToDocumentCore's.
    /// </summary>
    internal class FitByWidth : ConvertXlsxToDocumentCore
    {
        public FitByWidth() : base() { }

        //Methods
        public override bool Convert(ExcelPackage xls, DocumentCore doc, ConvertOptions options)
        {
            return base.Convert(xls, doc, options);
        }
    }
}
