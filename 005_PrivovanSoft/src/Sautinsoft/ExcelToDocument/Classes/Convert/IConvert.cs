using System;
using PrivovanSoft.Document;
using PrivovanSoft.ExcelToDocument.Classes;
using OfficeOpenXml;

namespace Sautinsoft.ExcelToDocument.Classes.Convert
{
    /// <summary>
    /// Provides methods for converting Excel data to SFD
    /// </summary>
    internal interface IConvert
    {
        /// <summary>
        /// Converts .xls/.xlsx content to .sdf content
        /// </summary>
        /// <param name="package">The .xls/.xlsx content</param>
        /// <param name="documentCore">The doc content</param>
        /// <param name="options">The convert options</param>
        /// <returns> The status of convertion. True - if success, false - otherwise. </returns>
        bool Convert(ExcelPackage package, DocumentCore documentCore, ConvertOptions options);
    }
}
