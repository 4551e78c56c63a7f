namespace PrivovanSoft.Excel
{
    /// <summary>
    /// A worksheet row: its cells, height and visibility.
    /// </summary>
    public sealed class ExcelRow
    {
        /// <summary>
        /// Height of a row nobody sized, in twentieths of a point (12.75 pt).
        /// </summary>
        internal const int DefaultHeight = 255;

        private ExcelWorksheet worksheet;
        private int index;
        private ExcelCellCollection cells;
        private CellStyle style;
        private int height = DefaultHeight;
        private bool hidden;

        internal ExcelRow(ExcelWorksheet worksheet, int index)
        {
            this.worksheet = worksheet;
            this.index = index;
            cells = new ExcelCellCollection(worksheet);
        }

        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Height in twentieths of a point: 300 is 15 pt.
        /// </summary>
        public int Height
        {
            get { return height; }
            set { height = value; }
        }

        public bool Hidden
        {
            get { return hidden; }
            set { hidden = value; }
        }

        public CellStyle Style
        {
            get
            {
                if (style == null)
                {
                    style = new CellStyle(worksheet.GetDocument().GetStyleTable());
                }
                return style;
            }
            set
            {
                style = new CellStyle(value, worksheet.GetDocument().GetStyleTable());
            }
        }

        public bool IsStyleDefault
        {
            get { return style == null || style.IsDefault; }
        }

        /// <summary>
        /// The row as a range of cells, from the first column to the last.
        /// </summary>
        internal CellRange GetCellRange()
        {
            return new CellRange(worksheet, index, 0, index, ExcelDocument.maxColumns - 1);
        }

        /// <summary>
        /// The cells created so far in this row.
        /// </summary>
        internal ExcelCellCollection GetCells()
        {
            return cells;
        }
    }
}
