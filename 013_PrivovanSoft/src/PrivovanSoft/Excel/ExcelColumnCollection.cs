using System;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Columns of a worksheet. Reading a column past the end creates the columns up to it.
    /// </summary>
    public sealed class ExcelColumnCollection : ExcelCollectionBase
    {
        internal ExcelColumnCollection(ExcelWorksheet worksheet)
            : base(worksheet)
        {
        }

        public ExcelColumn this[int index]
        {
            get
            {
                CheckColumnIndex(index);
                while (Items.Count <= index)
                {
                    Items.Add(new ExcelColumn(GetWorksheet(), Items.Count));
                }
                return (ExcelColumn)Items[index];
            }
        }

        /// <summary>
        /// Throws for a column index outside the sheet.
        /// </summary>
        internal static void CheckColumnIndex(int index)
        {
            if (index < 0 || index >= ExcelDocument.maxColumns)
            {
                throw new ArgumentOutOfRangeException("index", index, "The column index must be between 0 and " + (ExcelDocument.maxColumns - 1) + ".");
            }
        }
    }
}
