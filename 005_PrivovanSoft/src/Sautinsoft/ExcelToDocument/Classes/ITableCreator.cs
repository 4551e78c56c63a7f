using System;
using System.Collections.Generic;
using OfficeOpenXml;
using PrivovanSoft.Document;
using PrivovanSoft.ExcelToDocument.Classes;

namespace Sautinsoft.ExcelToDocument.Classes
{
    /// <summary>
    /// Provides methods for tables creating
    /// </summary>
    internal interface ITableCreator
    {
        /// <summary>
        /// Creates table on section
        /// </summary>
        /// <param name="sheet">The worksheet-source</param>
        /// <param name="section">The section-target</param>
        /// <param name="table">Table dimentions</param>
        /// <param name="grid">Each column width and row height</param>
        void CreateTable(ExcelWorksheet sheet, Section section, CellsRange table,Tuple<Dictionary<int, double>, Dictionary<int, double>> grid=null);
    }
}
