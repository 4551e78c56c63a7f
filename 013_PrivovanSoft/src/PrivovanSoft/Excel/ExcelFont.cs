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
            get { return Data.name; }
            set { Change(CellFormatInfo.ChangedProperties.FontName).name = value; }
        }

        /// <summary>
        /// Size in points; stored in twips, so it keeps steps of 0.05 pt.
        /// </summary>
        public double Size
        {
            get { return Data.size / 20.0; }
            set { Change(CellFormatInfo.ChangedProperties.FontSize).size = (int)(value * 20); }
        }

        /// <summary>
        /// Weight from 100 to 1000: 400 is normal, 700 bold.
        /// </summary>
        public int Weight
        {
            get { return Data.weight; }
            set { Change(CellFormatInfo.ChangedProperties.FontWeight).weight = value; }
        }

        public bool Italic
        {
            get { return Data.italic; }
            set { Change(CellFormatInfo.ChangedProperties.FontItalic).italic = value; }
        }

        public bool Strikeout
        {
            get { return Data.strikeout; }
            set { Change(CellFormatInfo.ChangedProperties.FontStrikeout).strikeout = value; }
        }

        public UnderlineStyle UnderlineStyle
        {
            get { return Data.underline; }
            set { Change(CellFormatInfo.ChangedProperties.FontUnderline).underline = value; }
        }

        public SKColor Color
        {
            get { return Data.color; }
            set { Change(CellFormatInfo.ChangedProperties.FontColor).color = value; }
        }

        /// <summary>
        /// Copies this font into target.
        /// </summary>
        internal void CopyTo(CellStyle target)
        {
            CellFormatInfo.FontInfo source = Data;
            target.GetStyleData().font = source.Clone();
            target.changedFlags |= CellFormatInfo.ChangedProperties.FontName | CellFormatInfo.ChangedProperties.FontSize | CellFormatInfo.ChangedProperties.FontColor | CellFormatInfo.ChangedProperties.FontWeight
                | CellFormatInfo.ChangedProperties.FontItalic | CellFormatInfo.ChangedProperties.FontStrikeout | CellFormatInfo.ChangedProperties.FontUnderline | CellFormatInfo.ChangedProperties.FontScript;
        }
    }
}
