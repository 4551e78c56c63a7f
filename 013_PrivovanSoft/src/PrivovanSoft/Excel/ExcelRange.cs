using SkiaSharp;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Base of a single cell and of a block of cells: value, formula, style, comment and borders.
    /// </summary>
    public abstract class ExcelRange
    {
        private ExcelWorksheet worksheet;

        internal ExcelRange(ExcelWorksheet worksheet)
        {
            this.worksheet = worksheet;
        }

        /// <summary>
        /// Sets the color and the line style of the chosen borders.
        /// </summary>
        public abstract void SetBorders(MultipleBorders multipleBorders, SKColor lineColor, LineStyle lineStyle);

        /// <summary>
        /// Value of the cell (for a formula, its computed value).
        /// </summary>
        public abstract object Value { get; set; }

        /// <summary>
        /// Formula text, or null when there is no formula.
        /// </summary>
        public abstract string Formula { get; set; }

        /// <summary>
        /// Style of the cell.
        /// </summary>
        public abstract CellStyle Style { get; set; }

        /// <summary>
        /// True while no own style was set.
        /// </summary>
        public abstract bool IsStyleDefault { get; }

        /// <summary>
        /// Comment of the cell.
        /// </summary>
        public abstract ExcelComment Comment { get; set; }

        internal ExcelWorksheet GetWorksheet()
        {
            return worksheet;
        }

        internal ExcelWorksheet GetSheet()
        {
            return worksheet;
        }

        /// <summary>
        /// A string holding a line feed switches text wrapping on, so the lines show as written.
        /// </summary>
        internal void OnValueChanged(object value)
        {
            string text = value as string;
            if (text != null && text.IndexOf('\n') != -1)
            {
                Style.WrapText = true;
            }
        }
    }
}
