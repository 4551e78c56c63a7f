namespace PrivovanSoft.Excel
{
    /// <summary>
    /// A worksheet column: its width and visibility.
    /// </summary>
    public sealed class ExcelColumn
    {
        /// <summary>
        /// Width of a column nobody sized, in 1/256 of a character (8.43 characters).
        /// </summary>
        internal const int DefaultWidth = 2340;

        private ExcelWorksheet worksheet;
        private int index;
        private CellStyle style;
        private int width = DefaultWidth;
        private bool hidden;

        internal ExcelColumn(ExcelWorksheet worksheet, int index)
        {
            this.worksheet = worksheet;
            this.index = index;
        }

        public int Index
        {
            get { return index; }
        }

        /// <summary>
        /// Width in 1/256 of the width of a character: 2560 is 10 characters.
        /// </summary>
        public int Width
        {
            get { return width; }
            set { width = value; }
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
    }
}
