using SkiaSharp;

namespace PrivovanSoft.Excel
{
    /// <summary>
    /// Font of a cell style. Changes go straight to the style.
    /// </summary>
    public sealed class ExcelFont
    {
        private CellStyle style;

        internal ExcelFont(CellStyle style)
        {
            this.style = style;
        }

        private CellFormatInfo.FontInfo Data
        {
            get { return style.GetStyleData().font; }
        }

        private CellFormatInfo.FontInfo Change(CellFormatInfo.ChangedProperties flag)
        {
            style.EnsureOwnStyle();
            style.changedFlags |= flag;
            return style.GetStyleData().font;
        }

        public string Name
        {
            get { return Data.u; }
            set { Change(CellFormatInfo.ChangedProperties.FontName).u = value; }
        }

        /// <summary>
        /// Size in points; stored in twips, so it keeps steps of 0.05 pt.
        /// </summary>
        public double Size
        {
            get { return Data.y / 20.0; }
            set { Change(CellFormatInfo.ChangedProperties.FontSize).y = (int)(value * 20); }
        }

        /// <summary>
        /// Weight from 100 to 1000: 400 is normal, 700 bold.
        /// </summary>
        public int Weight
        {
            get { return Data.C; }
            set { Change(CellFormatInfo.ChangedProperties.FontWeight).C = value; }
        }

        public bool Italic
        {
            get { return Data.b; }
            set { Change(CellFormatInfo.ChangedProperties.FontItalic).b = value; }
        }

        public bool Strikeout
        {
            get { return Data.D; }
            set { Change(CellFormatInfo.ChangedProperties.FontStrikeout).D = value; }
        }

        public UnderlineStyle UnderlineStyle
        {
            get { return Data.t; }
            set { Change(CellFormatInfo.ChangedProperties.FontUnderline).t = value; }
        }

        public SKColor Color
        {
            get { return Data.U; }
            set { Change(CellFormatInfo.ChangedProperties.FontColor).U = value; }
        }

        /// <summary>
        /// Copies this font into target.
        /// </summary>
        internal void Z(CellStyle target)
        {
            CellFormatInfo.FontInfo source = Data;
            target.GetStyleData().font = source.Clone();
            target.changedFlags |= CellFormatInfo.ChangedProperties.FontName | CellFormatInfo.ChangedProperties.FontSize | CellFormatInfo.ChangedProperties.FontColor | CellFormatInfo.ChangedProperties.FontWeight
                | CellFormatInfo.ChangedProperties.FontItalic | CellFormatInfo.ChangedProperties.FontStrikeout | CellFormatInfo.ChangedProperties.FontUnderline | CellFormatInfo.ChangedProperties.FontScript;
        }
    }
}
