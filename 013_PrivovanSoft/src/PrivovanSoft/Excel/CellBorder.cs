using SkiaSharp;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// One border of a cell style. The two diagonals share one colour and one line style.
    /// </summary>
    public sealed class CellBorder
    {
        private CellStyle style;
        private SingleBorder border;
        private int slot;

        internal CellBorder(CellStyle style, SingleBorder border)
        {
            this.style = style;
            this.border = border;
            slot = border >= SingleBorder.DiagonalUp ? 4 : (int)border;
        }

        public LineStyle LineStyle
        {
            get
            {
                // A diagonal shows only where its own direction was set.
                if ((style.GetStyleData().borders & ToMultipleBorders(border)) == 0 && slot == 4)
                {
                    return LineStyle.None;
                }
                return style.GetStyleData().lineStyles[slot];
            }
        }

        public SKColor LineColor
        {
            get { return style.GetStyleData().lineColors[slot]; }
        }

        internal void SetLine(SKColor lineColor, LineStyle lineStyle)
        {
            style.EnsureOwnStyle();
            CellFormatInfo data = style.GetStyleData();
            data.lineColors[slot] = lineColor;
            data.lineStyles[slot] = lineStyle;
            if (lineStyle == LineStyle.None)
            {
                data.borders &= ~ToMultipleBorders(border);
            }
            else
            {
                data.borders |= ToMultipleBorders(border);
            }
        }

        /// <summary>
        /// The MultipleBorders bit of a single border.
        /// </summary>
        internal static MultipleBorders ToMultipleBorders(SingleBorder border)
        {
            return (MultipleBorders)(1 << (int)border);
        }
    }
}
