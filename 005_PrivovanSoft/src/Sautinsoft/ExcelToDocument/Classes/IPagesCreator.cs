using Sautinsoft.ExcelToDocument.Models;

namespace Sautinsoft.ExcelToDocument.Classes
{
    /// <summary>
    /// Provides method for creating pages
    /// </summary>
    internal interface IPagesCreator
    {
        /// <summary>
        /// Create page
        /// </summary>
        /// <param name="sheetData"></param>
        void Create(SheetData sheetData);
    }
}
