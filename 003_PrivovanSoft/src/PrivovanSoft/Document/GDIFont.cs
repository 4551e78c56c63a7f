/*
 * Measures character widths through GDI+ and reads vertical metrics from a
 * System.Drawing.FontFamily. Widths come from measuring the character with the base class's size-1
 * Font on one Graphics shared by all instances, which draws on a 1x1 bitmap at 1000 dpi with point
 * units; results are scaled to thousandths and cached per code point. Ascender, descender and line
 * spacing are design-unit values divided by the em height, so they are fractions of the font size.
 */
namespace PrivovanSoft.Document
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    internal sealed class GDIFont : DocumentFont
    {
        // Fields
        private Dictionary<int, int> _charWidths;
        private FontFamily _family;
        /// <summary>
        /// One Graphics for all instances, created on first use; Lazy with only a factory runs that
        /// factory at most once, even with concurrent callers.
        /// </summary>
        private static Lazy<Graphics> _graphics = new Lazy<Graphics>(new Func<Graphics>(GDIFont.CreateGraphics));
        private FontStyle _style;

        // Methods
        public GDIFont(FontFamily family, FontStyle style)
        {
            this._charWidths = new Dictionary<int, int>();
            this._family = family;
            this._style = style;
        }

        /// <summary>
        /// The bitmap only needs to exist to give a Graphics; point units make
        /// MeasureCharacterRanges report bounds in points.
        /// </summary>
        private static Graphics CreateGraphics()
        {
            Bitmap image = new Bitmap(1, 1);
            image.SetResolution(1000f, 1000f);
            Graphics local1 = System.Drawing.Graphics.FromImage(image);
            local1.PageUnit = GraphicsUnit.Point;
            return local1;
        }

        public override int[] GetMetrics(int c)
        {
            return new int[] { 0, this.GetWidth(c) };
        }

        public override int GetWidth(int c)
        {
            Graphics graphics = _graphics.Value;
            lock (graphics)
            {
                string str;
                int width;
                if (this._charWidths.TryGetValue(c, out width))
                {
                    return width;
                }
                // The measured range below covers only the first of these two spaces.
                if (c == 0x20)
                {
                    str = "  ";
                }
                else
                {
                    str = ((char)c).ToString();
                }
                StringFormat format = StringFormat.GenericTypographic;
                format.SetMeasurableCharacterRanges(new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, 1) });
                // Bounds of the first character within a 1000 by 1000 layout box, in points for a
                // 1-point font.
                System.Drawing.RectangleF rect = graphics.MeasureCharacterRanges(str, base.GetGDIFont(), new Rectangle(0, 0, 0x3e8, 0x3e8), format)[0].GetBounds(graphics);
                // Scales to thousandths and truncates: a width of 0.5559 points becomes 555.
                width = (int)(rect.Width * 1000f);
                // Add cannot hit a duplicate key here, because the TryGetValue above ran under the
                // same lock.
                this._charWidths.Add(c, width);
                return width;
            }
        }

        // Properties
        public override string FontFamily
        {
            get
            {
                return this._family.Name;
            }
        }

        public override string PostscriptName
        {
            get
            {
                // Strips spaces, appends "PS", an optional "-Bold", "Italic" or "-BoldItalic",
                // then "MT"; family "My Font" in bold italic gives "MyFontPS-BoldItalicMT", and in
                // regular "MyFontPSMT".
                String result = FontFamily.Replace(" ", "") + "PS";

                if (this.IsBold || this.IsItalic)
                {
                    result += "-";
                    if (IsBold)
                        result += "Bold";
                    if (IsItalic)
                        result += "Italic";
                }

                result += "MT";
                return result;
            }
        }

        public override double Ascender
        {
            get
            {
                // Example: cell ascent 1854 over em height 2048 gives about 0.905.
                return (((double)this._family.GetCellAscent(this._style)) / ((double)this._family.GetEmHeight(this._style)));
            }
        }

        public override double Descender
        {
            get
            {
                // Negated so the descender lies below the baseline: descent 434 over 2048 gives
                // about -0.212.
                return (((double)-this._family.GetCellDescent(this._style)) / ((double)this._family.GetEmHeight(this._style)));
            }
        }

        public override double Linespacing
        {
            get
            {
                return (((double)this._family.GetLineSpacing(this._style)) / ((double)this._family.GetEmHeight(this._style)));
            }
        }

        public override bool IsItalic
        {
            get
            {
                return (this._style & FontStyle.Italic) == FontStyle.Italic;
            }
        }

        public override bool IsBold
        {
            get
            {
                return (this._style & FontStyle.Bold) == FontStyle.Bold;
            }
        }
    }
}
