/*
 * Defines the font interface the document code works against: subclasses must supply the family
 * name, bold and italic flags, ascender, descender, line spacing, metrics and widths, while every
 * other value has a fixed default a subclass may override. The base class also builds one
 * System.Drawing.Font per instance, on first request, from FontFamily, IsBold and IsItalic;
 * GDIFont measures text with it. Embedding is off unless overridden: CanEmbedding is false and
 * GetFontStream returns null, and WPFFont overrides both.
 */
namespace PrivovanSoft.Document
{
    using System;
    using System.Drawing;

    internal abstract class DocumentFont
    {
        // Fields
        private Font _gdiFont;
        /// <summary>
        /// Dedicated lock object, so concurrent first calls to GetGDIFont create only one Font for
        /// this instance.
        /// </summary>
        private object _gdiFontLocker = new object();

        // Methods
        protected DocumentFont()
        {
            // The Font is not built here but on first GetGDIFont call; by then a subclass
            // constructor has run, so FontFamily, IsBold and IsItalic can read the subclass's
            // fields.
            this._gdiFont = null;
        }

        /// <summary>
        /// Reports no kerning for any pair unless a subclass overrides it.
        /// </summary>
        public virtual int GetKerning(int char1, int char2)
        {
            return 0;
        }

        public Font GetGDIFont()
        {
            lock (this._gdiFontLocker)
            {
                if (this._gdiFont == null)
                {
                    FontStyle regular = FontStyle.Regular;
                    if (this.IsItalic)
                    {
                        regular |= FontStyle.Italic;
                    }
                    if (this.IsBold)
                    {
                        regular |= FontStyle.Bold;
                    }
                    // Size 1 in the default point unit gives measurements per point of font size,
                    // which GDIFont then scales by 1000.
                    this._gdiFont = new Font(this.FontFamily, 1f, regular);
                }
                return this._gdiFont;
            }
        }

        /// <summary>
        /// Returns a freshly constructed IntHashtable with nothing added; WPFFont fills one from
        /// its glyph map instead.
        /// </summary>
        public virtual IntHashtable GetGlyphToCharMap()
        {
            return new IntHashtable();
        }
        public virtual void EnsureFullLoad()
        {
        }
        public virtual byte[] GetFontStream()
        {
            return null;
        }

        // Properties
        public virtual double CapHeight
        {
            get
            {
                return 0.0;
            }
        }

        public virtual bool CanEmbedding
        {
            get
            {
                return false;
            }
        }

        public abstract double Ascender { get; }

        public abstract double Descender { get; }

        public virtual PrivovanSoft.Document.Drawing.Rectangle FontBBox
        {
            get
            {
                return default(PrivovanSoft.Document.Drawing.Rectangle);
            }
        }

        public abstract string FontFamily { get; }

        public virtual Uri FontUri
        {
            get
            {
                return null;
            }
        }

        public abstract bool IsBold { get; }

        public virtual bool IsFixedPitch
        {
            get
            {
                return false;
            }
        }

        public abstract bool IsItalic { get; }

        public virtual bool IsSymbolic
        {
            get
            {
                // Exact, case-sensitive string comparison, so a family named "symbol" in lower
                // case gives false.
                return ((this.FontFamily == "Symbol") || (this.FontFamily == "Segoe UI Symbol"));
            }
        }

        public virtual bool IsUser
        {
            get
            {
                return false;
            }
        }

        public virtual double ItalicAngle
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// Both subclasses return two elements: a glyph index (always 0 in GDIFont) and the advance
        /// width in thousandths of the font size.
        /// </summary>
        public abstract int[] GetMetrics(int c);

        public abstract int GetWidth(int c);

        public virtual string PostscriptName
        {
            get
            {
                return string.Empty;
            }
        }

        public abstract double Linespacing { get; }

        public virtual double StemV
        {
            get
            {
                return 0.0;
            }
        }

        /// <summary>
        /// These defaults are fixed numbers, not read from any font; WPFFont replaces the underline
        /// and strikeout ones with values from its Typeface, while GDIFont keeps all of them.
        /// </summary>
        public virtual double StrikeoutPosition
        {
            get
            {
                return 0.25;
            }
        }

        public virtual double StrikeoutThickness
        {
            get
            {
                return 0.065;
            }
        }

        public virtual double SubscriptXOffset
        {
            get
            {
                return 0.0;
            }
        }

        public virtual double SubscriptXSize
        {
            get
            {
                return 0.699;
            }
        }

        public virtual double SubscriptYOffset
        {
            get
            {
                return -0.139;
            }
        }

        public virtual double SubscriptYSize
        {
            get
            {
                return 0.649;
            }
        }

        public virtual double SuperscriptXOffset
        {
            get
            {
                return 0.0;
            }
        }

        public virtual double SuperscriptXSize
        {
            get
            {
                return 0.699;
            }
        }

        public virtual double SuperscriptYOffset
        {
            get
            {
                return 0.476;
            }
        }

        public virtual double SuperscriptYSize
        {
            get
            {
                return 0.649;
            }
        }

        public virtual double UnderlinePosition
        {
            get
            {
                return -0.113;
            }
        }

        public virtual double UnderlineThickness
        {
            get
            {
                return 0.065;
            }
        }
    }
}
