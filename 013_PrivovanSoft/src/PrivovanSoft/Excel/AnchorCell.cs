namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Corner of a drawing object: a cell and the offset into it, in EMUs (360000 per cm).
    /// </summary>
    public sealed class AnchorCell
    {
        private ExcelColumn column;
        private ExcelRow row;

        internal AnchorCell(ExcelColumn column, ExcelRow row, double columnOffset, double rowOffset)
        {
            this.column = column;
            this.row = row;
            ColumnOffset = columnOffset;
            RowOffset = rowOffset;
        }

        public ExcelColumn Column
        {
            get { return column; }
        }

        public ExcelRow Row
        {
            get { return row; }
        }

        public double ColumnOffset { get; set; }

        public double RowOffset { get; set; }
    }
}
