using System;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Rows of a worksheet. Reading a row past the end creates the rows up to it.
    /// </summary>
    public sealed class ExcelRowCollection : ExcelCollectionBase
    {
        internal ExcelRowCollection(ExcelWorksheet worksheet)
            : base(worksheet)
        {
        }

        public ExcelRow this[int index]
        {
            get
            {
                if (index < 0 || index >= ExcelDocument.maxRows)
                {
                    throw new ArgumentOutOfRangeException("index", index, "The row index must be between 0 and " + (ExcelDocument.maxRows - 1) + ".");
                }
                while (Items.Count <= index)
                {
                    Items.Add(new ExcelRow(GetWorksheet(), Items.Count));
                }
                return (ExcelRow)Items[index];
            }
        }
    }
}
