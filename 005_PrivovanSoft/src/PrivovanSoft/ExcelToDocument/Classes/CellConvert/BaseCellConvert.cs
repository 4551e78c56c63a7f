/*
 * Abstract base for converters that write a range of cells from an OfficeOpenXml worksheet into a
 * Section of a document. The constructor stores the target DocumentCore in _doc for subclasses to
 * use in Convert.
 */
using OfficeOpenXml;
using OfficeOpenXml.FormulaParsing.Excel.Functions.DateTime;
using PrivovanSoft.Document;


namespace PrivovanSoft.ExcelToDocument.Classes.CellConvert
{
    internal abstract class BaseCellConvert
    {
        #region Fields

        protected DocumentCore _doc;

        #endregion Fields

        #region Methods

        /// <summary>
        /// maxWidth is 1 when a caller omits it.
        /// </summary>
        internal abstract void Convert(ExcelWorksheet sheet, Section section, CellsRange range, double maxWidth = 1);

        #endregion Methods

        #region Constructors

        internal BaseCellConvert(DocumentCore document)
        {
            _doc = document;
        }

        #endregion Constructors
    }
}
