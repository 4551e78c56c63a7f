using System.Collections.Generic;

namespace Sautinsoft.ExcelToDocument.Models
{
    /// <summary>
    /// The sheets visited by one conversion, by sheet name.
    /// </summary>
    internal class ConversionData
    {
        internal Dictionary<string, SheetData> Sheets = new Dictionary<string, SheetData>();
    }
}
