using System;
using System.Collections.Generic;
using PrivovanSoft.Document;
using PrivovanSoft.ExcelToDocument.Classes;

namespace Sautinsoft.ExcelToDocument.Models
{
    /// <summary>
    /// What the conversion keeps of one worksheet: its page ranges, the section of each range and
    /// the column widths and row heights.
    /// </summary>
    internal class SheetData
    {
        /// <summary>Cell range of each page, by page number.</summary>
        internal Dictionary<int, CellsRange> tables = new Dictionary<int, CellsRange>();

        /// <summary>Section of each page, in page order.</summary>
        internal List<Section> Sections = new List<Section>();

        /// <summary>Column widths and row heights in points, by 1-based index minus 1.</summary>
        internal Tuple<Dictionary<int, double>, Dictionary<int, double>> sizesColsRows;
    }
}
