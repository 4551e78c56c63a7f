/*
 * Holds a mutable column and row pair for a worksheet cell, set to 0 and 0 when built without
 * arguments. Two addresses count as equal when both values match.
 */
namespace PrivovanSoft.ExcelToDocument.Classes
{
    /// <summary>
    /// Represent column and row of Cell in excel.
    /// </summary>
    internal class Address
    {
        #region Fields
        private int _column;
        private int _row;
        #endregion

        #region Constructor

        internal Address()
        {
            Column = 0;
            Row = 0;
        }

        internal Address(int column, int row)
        {
            Column = column;
            Row = row;
        }
        #endregion

        #region Properties
        internal int Column
        {
            get { return _column; }
            set { _column = value; }
        }
        internal int Row
        {
            get { return _row; }
            set { _row = value; }
        }
        #endregion

        /// <summary>
        /// Null, or any object that is not an Address, gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            Address row = obj as Address;

            if (row != null)
            {
                if (row.Column == Column && row.Row == Row)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }
    }
}
