/*
 * Reads a simple Type 1 font dictionary. Base names containing Courier, Helvetica or Arial, Times,
 * ZapfDingbats or Symbol are tied to a standard base font picked by bold and italic, and given a
 * substitute family. The decoding and ToUnicode maps are filled first, because ReadFontMetrics
 * walks them to take widths from a bundled AFM resource when the PDF lacks a descriptor or Widths.
 * When a CFF program sits in FontFile3, names in Differences also resolve through that program's
 * own names. Finally an installed or similar document font is chosen, and its family replaces the
 * PDF name.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal class PdfDocumentType1Font : PdfDocumentSimpleFont
    {
        /// <summary>
        /// Standard base font name, null when the family matched none of the checks; it drives AFM
        /// loading, the default encoding and the symbolic flag.
        /// </summary>
        private PdfName baseFont = null;

        internal PdfDocumentType1Font(PdfDictionary fontDict)
            : base(fontDict)
        {
            // Checks run in order and the first case-insensitive substring hit wins. For example,
            // "Arial,Bold" with bold set maps to Helvetica-Bold with family "Arial".
            if (this._fontFamily.IndexOf("Courier", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                this.baseFont = this.GetBaseFont(PdfName.COURIER, PdfName.COURIER_BOLD, PdfName.COURIER_OBLIQUE, PdfName.COURIER_BOLDOBLIQUE);
                this._fontFamily = "Liberation Mono";
            }
            else if (this._fontFamily.IndexOf("Helvetica", StringComparison.OrdinalIgnoreCase) >= 0 || this._fontFamily.IndexOf("Arial", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                this.baseFont = this.GetBaseFont(PdfName.HELVETICA, PdfName.HELVETICA_BOLD, PdfName.HELVETICA_OBLIQUE, PdfName.HELVETICA_BOLDOBLIQUE);
                this._fontFamily = "Arial";
            }
            else if (this._fontFamily.IndexOf("Times", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                this.baseFont = this.GetBaseFont(PdfName.TIMES_ROMAN, PdfName.TIMES_BOLD, PdfName.TIMES_ITALIC, PdfName.TIMES_BOLDITALIC);
                this._fontFamily = "Liberation Serif";
            }
            else if (this._fontFamily.IndexOf("ZapfDingbats", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                this.baseFont = PdfName.ZAPFDINGBATS;
                this._fontFamily = "Wingdings";
            }
            else if (this._fontFamily.IndexOf("Symbol", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                this.baseFont = PdfName.SYMBOL;
                this._fontFamily = "Symbol";
            }

            // When no Encoding can be parsed the base decoding is used; for ZapfDingbats and
            // Symbol the override supplies their own encoding.
            if (!this.ParseDecoding())
            {
                this.FillBaseDecoding(null);
            }

            this.ParseToUnicode();

            if (this.baseFont != null)
            {
                // Built-in AFM metrics are read only when the PDF lacks a descriptor or a Widths
                // array; the call comes after decoding and ToUnicode because it walks _code2uni.
                if (_fontDesc == null || fontDict.GetAsArray(PdfName.WIDTHS) == null)
                {
                    ReadFontMetrics();
                }
            }

            FillFontDescriptor(_fontDesc, 1.0F / 1000);

            FillWidths(1.0F / 1000);

            // If the font is symbolic there is a different encoding, but we don't have PDF decodings for all symbolic fonts...
            if (this.baseFont == PdfName.SYMBOL)
            {
                this._isSymbolic = true;
                this.RemapUnicode("Symbol");
            }
            else if (this.baseFont == PdfName.ZAPFDINGBATS)
            {
                this._isSymbolic = true;
            }

            // Lookup by family with a trailing abbreviation removed, falling back to a similar
            // font.
            this._documentFont = DocumentCore.InstalledFonts.FindOrDefault(
                        PdfDocumentFont.RemoveEndingAbbreviation(this._fontFamily),
                        this._isBold,
                        this._isItalic);
            if (this._documentFont == null)
                this._documentFont = this.FindSimilarDocumentFont();

            this._fontFamily = this._documentFont != null ? this._documentFont.FontFamily : this._fontFamily;
        }

        /// <summary>
        /// Loads "&lt;base font&gt;.afm" from resources, e.g. Helvetica-Bold.afm, in two passes.
        /// Header keys up to StartCharMetrics set the italic angle, bounding box, cap height,
        /// ascender and descender, scaled by 1/1000. Char lines up to EndCharMetrics are then
        /// collected by code and by glyph name. If either marker is missing, a DocumentException is
        /// thrown. Finally a width is set for each code in _code2uni.
        /// </summary>
        private void ReadFontMetrics()
        {
            Dictionary<object, object[]> keys = new Dictionary<object, object[]>();
            RandomAccessFileOrArray rf;
            rf = new RandomAccessFileOrArray(Resources.GetStream(PdfName.DecodeName(this.baseFont.ToString()) + ".afm"));

            string line;
            StringTokenizer tok;
            bool isMetrics = false;
            while ((line = rf.ReadLine()) != null)
            {
                tok = new StringTokenizer(line, " ,\n\r\t\f");
                if (tok.HasMoreTokens())
                {
                    string key = tok.NextToken();
                    if (key.Equals("ItalicAngle"))
                    {
                        this.ItalicAngle = float.Parse(tok.NextToken(), System.Globalization.NumberFormatInfo.InvariantInfo);
                    }
                    else if (key.Equals("FontBBox"))
                    {
                        // The int cast applies to the parsed float before the division, truncating
                        // toward zero: "-218.7" gives -218, then -0.218.
                        this.llx = (int)float.Parse(tok.NextToken(), System.Globalization.NumberFormatInfo.InvariantInfo) / 1000F;
                        this.lly = (int)float.Parse(tok.NextToken(), System.Globalization.NumberFormatInfo.InvariantInfo) / 1000F;
                        this.urx = (int)float.Parse(tok.NextToken(), System.Globalization.NumberFormatInfo.InvariantInfo) / 1000F;
                        this.ury = (int)float.Parse(tok.NextToken(), System.Globalization.NumberFormatInfo.InvariantInfo) / 1000F;
                    }
                    else if (key.Equals("CapHeight"))
                    {
                        this.CapHeight = (int)float.Parse(tok.NextToken(), System.Globalization.NumberFormatInfo.InvariantInfo) / 1000F;
                    }
                    else if (key.Equals("Ascender"))
                    {
                        this.Ascender = (int)float.Parse(tok.NextToken(), System.Globalization.NumberFormatInfo.InvariantInfo) / 1000F;
                    }
                    else if (key.Equals("Descender"))
                    {
                        this.Descender = (int)float.Parse(tok.NextToken(), System.Globalization.NumberFormatInfo.InvariantInfo) / 1000F;
                    }
                    else if (key.Equals("StartCharMetrics"))
                    {
                        isMetrics = true;
                        break;
                    }
                }
            }

            if (!isMetrics)
                throw new DocumentException(MessageLocalization.GetComposedMessage("Missing #1 section in the #2 file", this._originalFontName));

            while ((line = rf.ReadLine()) != null)
            {
                tok = new StringTokenizer(line);
                if (!tok.HasMoreTokens()) continue;
                string key = tok.NextToken();
                if (key.Equals("EndCharMetrics"))
                {
                    isMetrics = false;
                    break;
                }

                // Defaults for fields a line omits: no code (-1), width 250 and an empty name.
                int C = -1;
                int WX = 250;
                string N = "";
                int[] B = null;

                // A line such as "C 32 ; WX 278 ; N space ; B 0 0 0 0" is split at semicolons, and
                // each part is read as a key followed by its values.
                StringTokenizer tokc = new StringTokenizer(line, ";");
                while (tokc.HasMoreTokens())
                {
                    StringTokenizer t2 = new StringTokenizer(tokc.NextToken());
                    if (!t2.HasMoreTokens()) continue;
                    key = t2.NextToken();
                    if (key.Equals("C"))
                    {
                        C = int.Parse(t2.NextToken());
                    }
                    else if (key.Equals("WX"))
                    {
                        WX = (int)float.Parse(t2.NextToken(), System.Globalization.NumberFormatInfo.InvariantInfo);
                    }
                    else if (key.Equals("N"))
                    {
                        N = t2.NextToken();
                    }
                    else if (key.Equals("B"))
                    {
                        B = new int[] { int.Parse(t2.NextToken()), int.Parse(t2.NextToken()), int.Parse(t2.NextToken()), int.Parse(t2.NextToken()) };
                    }
                }
                // Metrics are stored under the code when it is non-negative, and always under the
                // name. Unencoded glyphs (C -1) can therefore be found only by name, and a later
                // line overwrites an earlier one with the same key.
                object[] metrics = new object[] { C, WX, N, B };
                if (C >= 0)
                {
                    keys[C] = metrics;
                }
                keys[N] = metrics;
            }

            if (isMetrics)
            {
                throw new DocumentException(MessageLocalization.GetComposedMessage("Missing #1 section in the #2 file", this._originalFontName));
            }

            // nonbreakingspace reuses the space metrics when the AFM has no entry of its own.
            if (!keys.ContainsKey("nonbreakingspace"))
            {
                object[] space;
                keys.TryGetValue("space", out space);
                if (space != null)
                {
                    keys["nonbreakingspace"] = space;
                }
            }

            int[] orderedCharCodes = this._code2uni.ToOrderedKeys();
            for (int k = 0; k < orderedCharCodes.Length; ++k)
            {
                // Codes whose Unicode value has a glyph name are matched by name, the rest by
                // code. .notdef gets no metrics, and missing metrics give width 0; a WX of 278
                // gives 0.278.
                string glyphName = GlyphList.UnicodeToName(this._code2uni[orderedCharCodes[k]]);

                object[] metrics = null;
                if (glyphName == null)
                {
                    keys.TryGetValue(orderedCharCodes[k], out metrics);
                }
                else if (!glyphName.Equals(".notdef"))
                {
                    keys.TryGetValue(glyphName, out metrics);
                }

                if (metrics != null)
                {
                    this._widths[orderedCharCodes[k]] = (int)metrics[1] / 1000F;
                }
                else
                {
                    this._widths[orderedCharCodes[k]] = 0;
                }
            }

            rf.Close();
        }

        /// <summary>
        /// When no encoding name is given, ZapfDingbats and Symbol substitute their own encoding
        /// names; every other case passes the argument through unchanged.
        /// </summary>
        protected override void FillBaseDecoding(PdfName fontDefaultEncoding)
        {
            if (this.baseFont != null)
            {
                if (fontDefaultEncoding == null || fontDefaultEncoding.Length == 0)
                {
                    if (this.baseFont == PdfName.ZAPFDINGBATS)
                    {
                        fontDefaultEncoding = PdfName.ZAPFDINGBATS;
                    }
                    else if (this.baseFont == PdfName.SYMBOL)
                    {
                        fontDefaultEncoding = PdfName.SYMBOL;
                    }
                }
            }

            base.FillBaseDecoding(fontDefaultEncoding);
        }

        /// <summary>
        /// With a FontFile3 stream the Differences array is applied here: a number sets the current
        /// code, each following name fills it, and the code then advances, so [32 /space /A] fills
        /// 32 and 33. Names resolve through the standard glyph list, then through the CFF font. An
        /// unresolved name leaves its code unchanged but still advances it.
        /// </summary>
        protected override void ParseDifferences(PdfArray differences)
        {
            if (_fontDesc != null)
            {
                PdfObject fontFile3 = PdfContentReader.GetPdfObjectRelease(_fontDesc.Get(PdfName.FONTFILE3));
                if (fontFile3 is PRStream)
                {
                    CFFFont cff = new CFFFont(PdfContentReader.GetStreamBytes((fontFile3 as PRStream)));

                    int currentNumber = 0;

                    for (int i = 0; i < differences.Size; i++)
                    {
                        var difference = differences[i];
                        if (difference.IsNumber())
                        {
                            currentNumber = ((PdfNumber)difference).IntValue;
                            continue;
                        }

                        var name = PdfName.DecodeName(((PdfName)difference).ToString());

                        int[] unicodes = GlyphList.NameToUnicode(name);

                        if (unicodes != null && unicodes.Length > 0)
                        {
                            this._code2uni[currentNumber] = unicodes[0];
                        }
                        else
                        {
                            unicodes = cff.NameToUnicode(name);

                            if (unicodes != null && unicodes.Length > 0)
                            {
                                this._code2uni[currentNumber] = unicodes[0];
                            }
                        }

                        currentNumber++;
                    }

                    // Returning here skips the base handling, so the entries set above are not
                    // applied a second time.
                    return;
                }
            }

            base.ParseDifferences(differences);
        }

        /// <summary>
        /// Both flags set pick bold-italic first; italic alone is checked before bold alone.
        /// </summary>
        private PdfName GetBaseFont(PdfName regular, PdfName bold, PdfName italic, PdfName boldItalic)
        {
            if (this._isItalic && this._isBold) return boldItalic;
            if (this._isItalic) return italic;
            if (this._isBold) return bold;
            return regular;
        }
    }
}
