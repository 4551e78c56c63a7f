/*
 * Models a simple Type 1 PDF font. A family name containing Courier, Helvetica/Arial, Times,
 * Dingbats or Symbol is tied to a standard font and given an installed family name. That standard
 * name then steers the base encoding, the fallback widths read from a bundled AFM resource, and
 * the symbolic flag. Differences arrays are read against an embedded FontFile3 CFF program when
 * one is present. After decoding and widths are set, the installed family is looked up, with
 * FindSimilarDocumentFont as the fallback.
 */
using PrivovanSoft.Document.Pdf;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal class PdfDocumentType1Font : PdfDocumentSimpleFont
    {
        /// <summary>
        /// Standard font name chosen in the constructor, null when no family matched;
        /// FillBaseDecoding, FillWidthFromInternal and the symbolic checks all read it.
        /// </summary>
        PdfName standardEncoding = null;

        internal PdfDocumentType1Font(PdfDictionary fontDict) : base(fontDict)
        {
            // #####-CUSTOM MAPPER-#####
            if (_fontFamily.IndexOf("courier", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Matching is a case-insensitive substring test and the first match in this chain
                // wins; the bold and italic flags choose among the four variants of the standard
                // face.
                standardEncoding = GetStandardFont(PdfName.COURIER, PdfName.COURIER_BOLD, PdfName.COURIER_OBLIQUE, PdfName.COURIER_BOLDOBLIQUE);
                _fontFamily = "Courier New";
            }
            else if (_fontFamily.IndexOf("helvetica", StringComparison.OrdinalIgnoreCase) >= 0 ||
                _fontFamily.IndexOf("arial", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                standardEncoding = GetStandardFont(PdfName.HELVETICA, PdfName.HELVETICA_BOLD, PdfName.HELVETICA_OBLIQUE, PdfName.HELVETICA_BOLDOBLIQUE);
                _fontFamily = "Arial";
            }
            else if (_fontFamily.IndexOf("times", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                standardEncoding = GetStandardFont(PdfName.TIMES_ROMAN, PdfName.TIMES_BOLD, PdfName.TIMES_ITALIC, PdfName.TIMES_BOLDITALIC);
                _fontFamily = "Times New Roman";
            }
            else if (_fontFamily.IndexOf("dingbats", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                // Dingbats and Symbol have a single standard face, so bold and italic are ignored
                // for them.
                standardEncoding = PdfName.ZAPFDINGBATS;
                _fontFamily = "Wingdings";
            }
            else if (_fontFamily.IndexOf("symbol", StringComparison.OrdinalIgnoreCase) >= 0)
            {
                standardEncoding = PdfName.SYMBOL;
                _fontFamily = "Symbol";
            }

            // Decoding must be filled before FillWidthFromInternal, which walks the keys of
            // _code2uni.
            if (!ParseDecoding())
                FillBaseDecoding(null);

            ParseToUnicode();


            // Standard AFM metrics are used only for a recognised standard font that has no
            // descriptor or no Widths array.
            if (standardEncoding != null && (_fontDesc == null || fontDict.GetAsArray(PdfName.WIDTHS) == null))
                FillWidthFromInternal();

            FillFontDescriptor(_fontDesc, 0.001F);
            FillWidths(0.001F);

            // Symbol text is remapped for the installed Symbol font; ZapfDingbats is only flagged
            // as symbolic.
            if (standardEncoding == PdfName.SYMBOL)
            {
                _isSymbolic = true;
                RemapUnicode("Symbol");
            }
            else if (standardEncoding == PdfName.ZAPFDINGBATS)
                _isSymbolic = true;

            _documentFont = DocumentCore.InstalledFonts.FindOrDefault(PdfDocumentFont.RemoveEndingAbbreviation(_fontFamily), _isBold, _isItalic);
            if (_documentFont == null)
                _documentFont = FindSimilarDocumentFont();
            _fontFamily = _documentFont == null ? _fontFamily : _documentFont.FontFamily;
        }


        private void FillWidthFromInternal()
        {
            StringTokenizer st, st2;
            Dictionary<object, object[]> data = new Dictionary<object, object[]>();
            // The AFM resource is named after the decoded standard font name plus ".afm".
            RandomAccessFileOrArray file = new RandomAccessFileOrArray(Resources.GetStream(PdfName.DecodeName(standardEncoding.ToString()) + ".afm"));
            bool headerFound = false;
            string line;
            // Header keys up to StartCharMetrics set the bounding box, cap height, ascender and
            // descender, truncating to an integer before dividing by 1000 (e.g. "-166.7" becomes
            // -0.166); ItalicAngle is stored as parsed.
            while ((line = file.ReadLine()) != null)
            {
                st = new StringTokenizer(line, " ,\n\r\t\f");
                if (!st.HasMoreTokens())
                    continue;
                string ident = st.NextToken();

                if (ident.Equals("ItalicAngle"))
                    ItalicAngle = float.Parse(st.NextToken(), NumberFormatInfo.InvariantInfo);
                else if (ident.Equals("FontBBox"))
                {
                    llx = (int)float.Parse(st.NextToken(), NumberFormatInfo.InvariantInfo) / 1000F;
                    lly = (int)float.Parse(st.NextToken(), NumberFormatInfo.InvariantInfo) / 1000F;
                    urx = (int)float.Parse(st.NextToken(), NumberFormatInfo.InvariantInfo) / 1000F;
                    ury = (int)float.Parse(st.NextToken(), NumberFormatInfo.InvariantInfo) / 1000F;
                }
                else if (ident.Equals("CapHeight"))
                    CapHeight = (int)float.Parse(st.NextToken(), NumberFormatInfo.InvariantInfo) / 1000F;
                else if (ident.Equals("Ascender"))
                    Ascender = (int)float.Parse(st.NextToken(), NumberFormatInfo.InvariantInfo) / 1000F;
                else if (ident.Equals("Descender"))
                    Descender = (int)float.Parse(st.NextToken(), NumberFormatInfo.InvariantInfo) / 1000F;
                else if (ident.Equals("StartCharMetrics"))
                {
                    headerFound = true;
                    break;
                }

            }
            // Reaching the end of the file without StartCharMetrics is an error.
            if (!headerFound)
                throw new DocumentException(MessageLocalization.GetComposedMessage("missing.startcharmetrics.in.1", _originalFontName));
            while ((line = file.ReadLine()) != null)
            {
                st = new StringTokenizer(line);
                if(!st.HasMoreTokens())
                    continue;

                string ident = st.NextToken();
                if (ident.Equals("EndCharMetrics"))
                {
                    // headerFound is reused here: it turns false only at EndCharMetrics, so
                    // running out of lines first throws below.
                    headerFound = false;
                    break;
                }
                // A metric line such as "C 32 ; WX 250 ; N space ; B ..." is split on ';'; missing
                // fields default to code -1, width 250 and an empty name.
                int C = -1;
                int WX = 250;
                string N = "";
                int[] B = null;

                st = new StringTokenizer(line, ";");
                while (st.HasMoreTokens())
                {
                    st2 = new StringTokenizer(st.NextToken());
                    if (!st2.HasMoreTokens())
                        continue;
                    ident = st2.NextToken();
                    if (ident.Equals("C"))
                        C = int.Parse(st2.NextToken());
                    else if (ident.Equals("WX"))
                        WX = (int)float.Parse(st2.NextToken(), NumberFormatInfo.InvariantInfo);
                    else if (ident.Equals("N"))
                        N = st2.NextToken();
                    else if (ident.Equals("B"))
                        B = new int[] { int.Parse(st2.NextToken()), int.Parse(st2.NextToken()), int.Parse(st2.NextToken()), int.Parse(st2.NextToken()) };
                }
                object[] metrics = new object[] { C, WX, N, B };

                // Each entry is stored under its code when it has one, and always under its name,
                // so the lookup below can use either.
                if (C >= 0)
                    data[C] = metrics;
                data[N] = metrics;
            }
            if (headerFound)
                throw new DocumentException(MessageLocalization.GetComposedMessage("missing.endcharmetrics.in.1", _originalFontName));

            // Without a .notdef entry, the space metrics stand in for it.
            if (!data.ContainsKey(".notdef"))
            {
                object[] space;
                data.TryGetValue("space", out space);
                if (space != null)
                    data[".notdef"] = space;
            }

            // Every code in the decoding table gets a width: its Unicode value is turned into a
            // glyph name and looked up by name, or by code when there is no name. A .notdef name
            // or missing metrics gives width 0, and WX 278 gives 0.278.
            int[] keys = _code2uni.ToOrderedKeys();
            for (int k = 0; k < keys.Length; ++k)
            {
                string name = GlyphList.UnicodeToName(_code2uni[keys[k]]);
                object[] metrics = null;
                if (name == null)
                    data.TryGetValue(keys[k], out metrics);
                else if(!name.Equals(".notdef"))
                    data.TryGetValue(name, out metrics);
                if (metrics != null)
                    _widths[keys[k]] = ((int)metrics[1]) / 1000F;
                else
                    _widths[keys[k]] = 0;
            }
            file.Close();
        }

        protected override void FillBaseDecoding(PdfName dbEncoding)
        {
            // With no explicit base encoding, ZapfDingbats and Symbol fonts use their own
            // encodings; other fonts pass the argument through unchanged.
            if (standardEncoding != null && (dbEncoding == null || dbEncoding.Length == 0))
            {
                if (PdfName.ZAPFDINGBATS == standardEncoding)
                    dbEncoding = PdfName.ZAPFDINGBATS;
                else if (PdfName.SYMBOL == standardEncoding)
                    dbEncoding = PdfName.SYMBOL;
            }
            base.FillBaseDecoding(dbEncoding);
        }

        protected override void ParseDifferences(PdfArray decode)
        {
            // With an embedded FontFile3 stream, the Differences array is read here and the base
            // method is skipped.
            if (_fontDesc != null)
            {
                PdfObject ffile3 = PdfContentReader.GetPdfObjectRelease(_fontDesc.Get(PdfName.FONTFILE3));
                if (ffile3 is PRStream)
                {
                    CFFFont cff = new CFFFont(PdfContentReader.GetStreamBytes(ffile3 as PRStream));
                    int c = 0;
                    // A number sets the current code, and each following name assigns that code
                    // and moves to the next, e.g. [32 /space /a] sets 32 and 33. Names are tried
                    // in the glyph list first, then in the embedded CFF font; a name neither knows
                    // leaves its code unchanged but still advances.
                    for (int k = 0; k < decode.Size; ++k)
                    {
                        PdfObject obj = decode[k];
                        if (obj.IsNumber())
                            c = ((PdfNumber)obj).IntValue;
                        else
                        {
                            string pname = PdfName.DecodeName(((PdfName)obj).ToString());
                            int[] unis = GlyphList.NameToUnicode(pname);
                            if (unis != null && unis.Length > 0)
                                _code2uni[c] = unis[0];
                            else
                            {
                                unis = cff.NameToUnicode(pname);
                                if (unis != null && unis.Length > 0)
                                    _code2uni[c] = unis[0];
                            }

                            ++c;
                        }
                    }
                    return;
                }
            }

            base.ParseDifferences(decode);
        }

        PdfName GetStandardFont(PdfName normalFont, PdfName boldFont, PdfName italicFont, PdfName boldItalicFont)
        {
            // Both flags set selects the bold-italic name; otherwise italic is checked before
            // bold.
            if (_isItalic & _isBold)
                return boldItalicFont;
            else if(_isItalic)
                return italicFont;
            else if (_isBold)
                return boldFont;
            else
                return normalFont;
        }
    }
}
