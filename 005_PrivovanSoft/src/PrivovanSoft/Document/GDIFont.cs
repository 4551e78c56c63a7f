/*
 * Implements DocumentFont on top of a System.Drawing font family and style. Vertical metrics come
 * from the family's design units divided by its em height. Character widths are measured with one
 * shared Graphics object that all instances lock, and each instance caches its widths by character
 * code.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    internal sealed class GDIFont : DocumentFont
    {
        /// <summary>
        /// Created once on first use and shared by every instance: a 1x1 bitmap at 1000 dpi with
        /// millimeter page units, used only for measuring text.
        /// </summary>
        static System.Lazy<System.Drawing.Graphics> graphices = new Lazy<System.Drawing.Graphics>(
            () =>
            {
                var image = new System.Drawing.Bitmap(1, 1);
                image.SetResolution(1000, 1000);
                System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(image);
                graphics.PageUnit = System.Drawing.GraphicsUnit.Millimeter;
                return graphics;
            });
        private Dictionary<int, int> _cachedWidths = new Dictionary<int, int>();
        private System.Drawing.FontFamily family;
        private System.Drawing.FontStyle style;

        public GDIFont(System.Drawing.FontFamily family, System.Drawing.FontStyle style)
            : base()
        {
            this.family = family;
            this.style = style;
        }

        public override string FontFamily
        {
            get { return this.family.Name; }
            set { }
        }

        public override double Ascender
        {
            // A ratio of the em height, so it does not depend on point size; an ascent of 1800
            // units with a 2000-unit em gives 0.9.
            get { return (double)family.GetCellAscent(this.style) / (double)family.GetEmHeight(this.style); }
        }

        public override double Descender
        {
            // Negated so that the descender lies below the baseline; a descent of 400 units with a
            // 2000-unit em gives -0.2.
            get { return -(double)family.GetCellDescent(this.style) / family.GetEmHeight(this.style); }
        }

        public override double Linespacing
        {
            get { return (double)family.GetLineSpacing(this.style) / (double)family.GetEmHeight(this.style); }
        }

        public override bool IsItalic
        {
            get
            {
                return (this.style & System.Drawing.FontStyle.Italic) == System.Drawing.FontStyle.Italic;
            }
        }

        public override bool IsBold
        {
            get
            {
                return (this.style & System.Drawing.FontStyle.Bold) == System.Drawing.FontStyle.Bold;
            }
        }

        public override int[] GetMetrics(int character)
        {
            // The first slot is always 0; only the width is measured.
            return new int[] { 0, this.GetWidth(character) };

        }

        public override int GetWidth(int character)
        {

            var graphices = GDIFont.graphices.Value;
            // The shared Graphics is not safe to use from several threads at once; the same lock
            // also guards this instance's width cache.
            lock (graphices)
            {
                int w;
                // A cache hit skips measuring altogether; only the first request for a character
                // measures it.
                if (this._cachedWidths.TryGetValue(character, out w))
                    return w;

                var s = character == 0x20 ? " " : ((char)character).ToString();

                var format = System.Drawing.StringFormat.GenericTypographic;
                format.FormatFlags |= System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
                format.SetMeasurableCharacterRanges(new System.Drawing.CharacterRange[] { new System.Drawing.CharacterRange(0, 1) });
                var bounds = graphices.MeasureCharacterRanges(s, this.GetGDIFont(), new System.Drawing.Rectangle(0, 0, 1000, 1000), format)[0].GetBounds(graphices);

                // The bounds are in page units (millimeters here), scaled by 1000 and truncated,
                // so a bounds width of 2.5 becomes 2500.
                w = (int)(bounds.Width * 1000);

                // Add cannot meet a duplicate key here, because the lookup and the insert both
                // happen inside the lock.
                this._cachedWidths.Add(character, w);
                return w;
            }
        }
    }
}
