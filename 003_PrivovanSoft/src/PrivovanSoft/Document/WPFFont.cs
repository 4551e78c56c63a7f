/*
 * Adapts a WPF Typeface and GlyphTypeface to DocumentFont. Character widths and glyph indices come
 * from the glyph typeface's character map and advance widths, scaled to thousandths of the em;
 * ascender, descender and line spacing come from the Typeface's font family, and underline and
 * strikeout values from the Typeface itself. It supports embedding by exposing the glyph
 * typeface's URI, its full font bytes and a glyph-to-character map built by reversing the
 * character map.
 */
using System;

using DrawingFontStyle = System.Drawing.FontStyle;

using WPFFontStyle = System.Windows.FontStyle;
using WPFFontWeight = System.Windows.FontWeight;
using WPFFontFamily = System.Windows.Media.FontFamily;
using System.Windows.Media;

namespace PrivovanSoft.Document
{
    internal sealed class WPFFont : DocumentFont
    {
        WPFFontFamily _fontFamily;
        Typeface _typeface;
        /// <summary>
        /// Supplies the character map, advance widths, font URI and font bytes; it must be
        /// non-null, since those members read it directly.
        /// </summary>
        GlyphTypeface _glyphTypeface;

        public override Uri FontUri
        {
            get
            {
                return _glyphTypeface.FontUri;
            }
        }

        public override bool CanEmbedding
        {
            // Always true here, matching the GetFontStream override, which returns the glyph
            // typeface's bytes.
            get { return true; }
        }

        public override string FontFamily
        {
            get { return _fontFamily.Source; }
        }

        public override string PostscriptName
        {
            get
            {
                // Same naming scheme as GDIFont: spaces removed, "PS", optional "-Bold", "Italic"
                // or "-BoldItalic", then "MT".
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
            get { return _fontFamily.Baseline; }
        }

        public override double Descender
        {
            // The part of the line spacing below the baseline, negated: LineSpacing 1.15 and
            // Baseline 0.9 give -0.25.
            get { return -(_fontFamily.LineSpacing - _fontFamily.Baseline); }
        }

        public override double Linespacing
        {
            get { return _fontFamily.LineSpacing; }
        }

        public override double UnderlinePosition
        {
            get { return _typeface.UnderlinePosition; }
        }

        public override double UnderlineThickness
        {
            get { return _typeface.UnderlineThickness; }
        }

        public override double StrikeoutThickness
        {
            get { return _typeface.StrikethroughThickness; }
        }

        public override double StrikeoutPosition
        {
            get { return _typeface.StrikethroughPosition; }
        }

        public override bool IsItalic
        {
            // Only the Italic style counts, so an Oblique typeface reports false.
            get { return _typeface.Style == System.Windows.FontStyles.Italic; }
        }

        public override bool IsBold
        {
            // Exact weight equality, so SemiBold or ExtraBold typefaces report false.
            get { return _typeface.Weight == System.Windows.FontWeights.Bold; }
        }

        public override int[] GetMetrics(int c)
        {
            UInt16 glyphIndex = 0;
            // On a miss, TryGetValue leaves glyphIndex at 0, so an unmapped character reports
            // glyph 0 and that glyph's width.
            _glyphTypeface.CharacterToGlyphMap.TryGetValue(c, out glyphIndex);
            double width = 0;
            _glyphTypeface.AdvanceWidths.TryGetValue(glyphIndex, out width);

            // Advance widths are fractions of the em, so 0.5 becomes 500; the cast truncates.
            return new int[] { glyphIndex, (int)(width * 1000.0) };
        }

        public override int GetWidth(int c)
        {
            UInt16 glyphIndex = 0;
            _glyphTypeface.CharacterToGlyphMap.TryGetValue(c, out glyphIndex);
            double width = 0;
            // Unlike GetMetrics, the width is used only if glyph index has an entry; otherwise the
            // result is 0.
            if (_glyphTypeface.AdvanceWidths.TryGetValue(glyphIndex, out width))
            {
                return (int)(width * 1000.0);
            }
            return 0;
        }

        public override IntHashtable GetGlyphToCharMap()
        {
            IntHashtable result = new IntHashtable();
            
            foreach (var kvp in _glyphTypeface.CharacterToGlyphMap)
            {
                // Reverses the map from characters to glyphs; when several characters share a
                // glyph, the one enumerated last is stored.
                result[kvp.Value] = kvp.Key;
            }
            
            return result;
        }

        public override byte[] GetFontStream()
        {
            using (var stream = _glyphTypeface.GetFontStream())
            {
                // The array is sized from the stream length, and the bytes are read with one Read
                // call.
                byte[] result = new byte[(int)stream.Length];
                stream.Read(result, 0, result.Length);
                return result;
            }
        }

        /// <summary>
        /// The family comes from the typeface, so the two arguments are expected to describe the
        /// same face.
        /// </summary>
        public WPFFont(Typeface typeface, GlyphTypeface glyphTypeface)
        {
            _typeface = typeface;
            _fontFamily = typeface.FontFamily;
            _glyphTypeface = glyphTypeface;
        }
    }
}
