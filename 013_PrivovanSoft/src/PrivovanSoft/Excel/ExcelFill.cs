using SkiaSharp;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Background fill of a cell style: a pattern drawn in the foreground colour over the
    /// background colour. A solid fill shows the foreground colour only.
    /// </summary>
    public sealed class ExcelFill
    {
        private CellStyle style;

        internal ExcelFill(CellStyle style)
        {
            this.style = style;
        }

        private CellFormatInfo Change(CellFormatInfo.ChangedProperties flag)
        {
            style.EnsureOwnStyle();
            style.changedFlags |= flag;
            return style.GetStyleData();
        }

        public FillPattern FillStyle
        {
            get { return style.GetStyleData().fillPattern; }
            set { Change(CellFormatInfo.ChangedProperties.FillPattern).fillPattern = value; }
        }

        public SKColor ForegroundColor
        {
            get { return style.GetStyleData().fillPatternColor; }
            set { Change(CellFormatInfo.ChangedProperties.FillPatternForeground).fillPatternColor = value; }
        }

        public SKColor BackgroundColor
        {
            get { return style.GetStyleData().fillBackColor; }
            set { Change(CellFormatInfo.ChangedProperties.FillPatternBackground).fillBackColor = value; }
        }

        /// <summary>
        /// Copies this fill into target.
        /// </summary>
        internal void CopyTo(CellStyle target)
        {
            CellFormatInfo source = style.GetStyleData();
            CellFormatInfo data = target.GetStyleData();
            data.fillPattern = source.fillPattern;
            data.fillPatternColor = source.fillPatternColor;
            data.fillBackColor = source.fillBackColor;
            target.changedFlags |= CellFormatInfo.ChangedProperties.FillPattern | CellFormatInfo.ChangedProperties.FillPatternForeground | CellFormatInfo.ChangedProperties.FillPatternBackground;
        }
    }
}
