/*
 * Declares a page-preparation strategy with no behaviour of its own; its constructor only forwards
 * the document and options to BasePreparePages.
 */
using OfficeOpenXml;
using PrivovanSoft.Document;
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.ExcelToDocument.Classes.PreparePages
{
    internal class FitAllColumnsToPage : BasePreparePages
    {
        internal FitAllColumnsToPage(DocumentCore document, ConvertOptions options) : base(document, options)
        {
        }
    }
}
