/*
 * Defines the font contract a renderer queries for family, style, per-character metrics and
 * widths, with virtual defaults for decoration metrics, kerning, embedding and font data that
 * subclasses may override. A subclass must supply FontFamily, ascender, descender, line spacing,
 * the style flags and the two per-character lookups, and everything else falls back to the fixed
 * values here. GetGDIFont turns the family and style flags into a GDI+ font, caching it under a
 * lock so concurrent callers share one instance.
 */
using System;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Base class for fonts used when rendering a document.
    /// </summary>
    internal abstract class DocumentFont
    {
        /// <summary>
        /// Created lazily by GetGDIFont and reused afterwards; it stays null until the first call.
        /// </summary>
        private System.Drawing.Font gdiFont;
        /// <summary>
        /// Lock object guarding the creation of gdiFont.
        /// </summary>
        private object syncRoot = new object();

        protected DocumentFont()
        {
            gdiFont = null;
        }

        public abstract string FontFamily { get; set; }

        public abstract double Ascender { get; }

        public abstract double Descender { get; }

        public abstract double Linespacing { get; }

        public abstract bool IsItalic { get; }

        public abstract bool IsBold { get; }

        public abstract int[] GetMetrics(int charCode);

        public abstract int GetWidth(int charCode);

        public virtual Uri FontUri
        {
            get { return null; }
        }

        public virtual bool IsUser
        {
            get { return false; }
        }

        public virtual bool CanEmbedding
        {
            get { return false; }
        }

        public virtual bool IsSymbolic
        {
            // True only when FontFamily equals one of the two fixed values returned by t.afc;
            // subclasses may override this.
            get { return FontFamily == t.afc(945951678) || FontFamily == t.afc(946050340); }
        }

        public virtual bool IsFixedPitch
        {
            get { return false; }
        }

        public virtual int GetFamilyClass()
        {
            return 0;
        }

        public virtual double UnderlinePosition
        {
            get { return -0.113; }
        }

        public virtual double UnderlineThickness
        {
            get { return 0.065; }
        }

        public virtual double SubscriptXSize
        {
            get { return 0.699; }
        }

        public virtual double SubscriptYSize
        {
            get { return 0.649; }
        }

        public virtual double SubscriptXOffset
        {
            get { return 0.0; }
        }

        public virtual double SubscriptYOffset
        {
            get { return -0.139; }
        }

        public virtual double SuperscriptXSize
        {
            get { return 0.699; }
        }

        public virtual double SuperscriptYSize
        {
            get { return 0.649; }
        }

        public virtual double SuperscriptXOffset
        {
            get { return 0.0; }
        }

        public virtual double SuperscriptYOffset
        {
            get { return 0.476; }
        }

        public virtual double StrikeoutThickness
        {
            get { return 0.065; }
        }

        public virtual double StrikeoutPosition
        {
            get { return 0.25; }
        }

        public virtual double LineGap
        {
            // Space left over after ascender and descender. With Linespacing 1.2, Ascender 0.9 and
            // Descender -0.2 the gap is 1.2 - 0.9 + (-0.2) = 0.1, so a negative descender shrinks
            // the gap.
            get { return Linespacing - Ascender + Descender; }
        }

        public virtual double ItalicAngle
        {
            get { return 0.0; }
        }

        public virtual double CapHeight
        {
            get { return 0.0; }
        }

        public virtual double StemV
        {
            get { return 0.0; }
        }

        public virtual string PostscriptName
        {
            get { return string.Empty; }
        }

        public virtual PrivovanSoft.Document.Drawing.Rectangle FontBBox
        {
            get { return default(PrivovanSoft.Document.Drawing.Rectangle); }
        }

        public virtual int GetKerning(int first, int second)
        {
            return 0;
        }

        public virtual IntHashtable GetGlyphToCharMap()
        {
            // Returns a new empty table on each call, so a caller may fill it without affecting
            // other callers.
            return new IntHashtable();
        }

        public virtual void EnsureFullLoad()
        {
        }

        public virtual byte[] GetFontStream()
        {
            return null;
        }

        /// <summary>
        /// Gets a GDI+ font of unit size with the same family and style.
        /// </summary>
        public System.Drawing.Font GetGDIFont()
        {
            // Locking makes the null check and the creation one step, so two threads cannot each
            // build a font.
            lock (syncRoot)
            {
                if (gdiFont != null)
                    return gdiFont;

                System.Drawing.FontStyle style = System.Drawing.FontStyle.Regular;
                if (IsItalic)
                    style |= System.Drawing.FontStyle.Italic;
                if (IsBold)
                    style |= System.Drawing.FontStyle.Bold;

                // Size 1 gives a unit font, and Italic and Bold were OR-ed onto Regular above, so
                // both can apply at once. Later calls return this same cached instance even if
                // FontFamily is set afterwards.
                gdiFont = new System.Drawing.Font(FontFamily, 1f, style);
                return gdiFont;
            }
        }
    }
}
