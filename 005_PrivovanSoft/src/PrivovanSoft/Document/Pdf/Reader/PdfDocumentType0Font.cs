/*
 * Models a composite (Type0) PDF font. The constructor reads the Encoding CMap and the first
 * descendant font, builds the code-to-Unicode table, loads CID widths, and resolves a document
 * font the same way as the simple TrueType reader. Decode then turns raw string bytes into text
 * and per-character widths. It relies on state set up in the constructor: _code2uni for Unicode,
 * hMetrics for the code used in width lookups, and bfChar/bfRange for how many bytes a code can
 * span. The constructor must finish before Decode runs.
 */
using System;
using System.Text; 
using System.Linq;
using System.Collections.Generic;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal class PdfDocumentType0Font : PdfDocumentFont
    {
        /// <summary>
        /// First entry of DescendantFonts; FillWidth reads DW and W from it, so it must be set
        /// before FillWidth runs.
        /// </summary>
        private PdfDictionary df;
        /// <summary>
        /// Table parsed from an Encoding CMap stream, null when Encoding is a name; it seeds
        /// _code2uni and Decode runs codes through it before asking for a width.
        /// </summary>
        private IntHashtable hMetrics;
        /// <summary>
        /// bfChar and bfRange are the shortest and longest code lengths in bytes that Decode tries;
        /// both start at 2 and ParseCMap may change them by reference.
        /// </summary>
        private int bfChar = 2;
        private int bfRange = 2;

        internal PdfDocumentType0Font(PdfDictionary fontDict, DocumentCore dc, PdfLoadOptions doptions) : base(fontDict)
        {
            _fontDict = fontDict;

            PdfObject enc = PdfContentReader.GetPdfObject(fontDict.Get(PdfName.ENCODING));
            // A named encoding is kept as text with the first character of the name's text
            // dropped; a stream encoding is parsed into hMetrics instead.
            if (enc != null && enc.IsName())
                Encoding = enc.ToString().Substring(1);
            else if (enc is PRStream)
                hMetrics = ParseCMap(enc as PRStream, ref bfChar, ref bfRange);

            PdfArray descendant = (PdfArray)PdfContentReader.GetPdfObjectRelease(fontDict.Get(PdfName.DESCENDANTFONTS));
            // Only the first descendant font is used.
            df = (PdfDictionary)PdfContentReader.GetPdfObjectRelease(descendant[0]);

            _fontDesc = (PdfDictionary)PdfContentReader.GetPdfObjectRelease(df.Get(PdfName.FONTDESCRIPTOR));
            FillFontDescriptor(_fontDesc, 0.001F);

            // Without a ToUnicode entry, the Encoding CMap table doubles as the Unicode table.
            _code2uni = hMetrics;
            var remapRequired = false;
            PdfObject toUni = PdfContentReader.GetPdfObjectRelease(fontDict.Get(PdfName.TOUNICODE));
            if (toUni != null)
            {
                // A ToUnicode stream replaces the table and later allows a Unicode remap once a
                // font with a FontUri is chosen.
                if (toUni is PRStream)
                {
                    IntHashtable uni = ParseCMap(toUni as PRStream, ref bfChar, ref bfRange);
                    _code2uni = uni;

                    remapRequired = true;
                }
                else if (toUni.IsName())
                {
                    // An Identity-H or Identity-V ToUnicode name clears the table, so Decode reads
                    // each pair of bytes as the Unicode value directly.
                    if (PdfName.IDENTITY_H.Equals(toUni) || PdfName.IDENTITY_V.Equals(toUni))
                        _code2uni = null;
                }
            }

            FillWidth();
            switch (doptions.PreserveEmbeddedFonts)
            {
                case PropertyState.Auto:
                {
                    _documentFont = DocumentCore.InstalledFonts.FindOrDefault(PdfDocumentFont.RemoveEndingAbbreviation(_fontFamily), _isBold, _isItalic);
                    if (_documentFont != null)
                        break;

                    _documentFont = DocumentCore.InstalledFonts.FindOrDefault(
                        PdfDocumentFont.RemoveEndingAbbreviation(PdfDocumentFont.SplitByUppercase(_fontFamily)), _isBold, _isItalic);
                    if (_documentFont != null)
                        break;

                    _documentFont = this.FindSubstitutedDocumentFont();
                    if (_documentFont != null)
                        break;

                    goto case PropertyState.Enabled;
                }
                case PropertyState.Enabled:
                {
                    PdfObject ffile2 = _fontDesc == null ? null : PdfContentReader.GetPdfObjectRelease(_fontDesc.Get(PdfName.FONTFILE2));
                    if (ffile2 is PRStream)
                    {
                        try
                        {
                            PrivateFont ttf;

                            int objNum = (ffile2 as PRStream).ObjNum ^ (ffile2 as PRStream).ObjGen;
                            DocumentFont embeddedFont;
                            if (doptions.EmbeddedFontMapping.TryGetValue(objNum, out embeddedFont))
                            {
                                _documentFont = embeddedFont;
                                break;
                            }

                            ttf = PrivateFont.Load(PdfContentReader.GetStreamBytes(ffile2 as PRStream), false, _fontFamily);

                            IntHashtable map = new IntHashtable();
                            // Without a (0,3) subtable, a Unicode-to-code map is built for the
                            // restorer. Keys are walked in ascending order, so when several codes
                            // share a Unicode value the lowest code wins; codes that resolve to 0
                            // are skipped. For example, code 5 mapped to U+0041 with no Encoding
                            // CMap gives map[0x41] = 5.
                            if (ttf.GetCMap(0, 3) == null)
                            {
                                if (_code2uni != null)
                                {
                                    int[] keys = _code2uni.ToOrderedKeys();
                                    for (int k = 0; k < keys.Length; ++k)
                                    {
                                        int cid = keys[k];
                                        int uni = _code2uni[cid];
                                        if (!map.ContainsKey(uni))
                                        {
                                            int code = hMetrics != null ? hMetrics[cid] : cid;
                                            if(code != 0)
                                                map[uni] = code;
                                        }
                                    }
                                }

                                // One subtable is chosen: (3,10) if present, else (3,0) for
                                // symbolic fonts, else (3,1), then (1,0). Its entries in
                                // 61440–61695 fill only Unicode values not already mapped from the
                                // PDF tables.
                                Dictionary<int, int[]> cmap31 = null;
                                if (ttf.GetCMap(3, 10) != null)
                                    cmap31 = ttf.GetCMap(3, 10);
                                else if (ttf.IsSymbolic)
                                    cmap31 = ttf.GetCMap(3, 0);
                                else
                                    cmap31 = ttf.GetCMap(3, 1) ?? ttf.GetCMap(1, 0);

                                if(cmap31 != null)
                                    foreach (var e in cmap31.Where(x => x.Key >= 61440 && x.Key < 61696))
                                        if (!map.ContainsKey(e.Key))
                                            map[e.Key] = e.Value[0];
                            }

                            Random rm = new Random();
                            do
                            {
                                ttf.FontFamily = string.Join("", Enumerable.Range(0, 5).Select(x => Convert.ToChar(rm.Next(65, 65 + 26)))) +
                                    "+" + _fontFamily;
                            }
                            while(dc.EmbeddedFonts.Contains(ttf.FontFamily));

                            TrueTypeFontRestorer ttfRestorer = new TrueTypeFontRestorer(ttf, map, new int[] { 3, 65536, 196609 });

                            _documentFont = PrivateFont.Load(ttfRestorer.Restore(), false, ttf.FontFamily);
                            dc.EmbeddedFonts.Add(_documentFont, _isBold, _isItalic);
                            doptions.EmbeddedFontMapping[objNum] = _documentFont;
                        }
                        catch { goto default; }

                        break;
                    }
                    goto default;
                }
                default:
                {
                    _documentFont = FindSimilarDocumentFont();
                    break;
                }
            }


            // The Unicode remap runs only when a ToUnicode stream was parsed and the chosen font
            // has a FontUri, and it keys off the resolved family name rather than the PDF name.
            if (_documentFont != null)
            {
                _fontFamily = _documentFont.FontFamily;
                if (_documentFont.FontUri != null && remapRequired)
                {
                    if (_fontFamily.ToLower().Contains("arial"))
                        RemapUnicode("Arial");
                    else if (_fontFamily.ToLower().Contains("times"))
                        RemapUnicode("Times New Roman");
                }
            }        
        }

        private void FillWidth()
        {
            // DW and W values are in thousandths, so each is divided by 1000; DW becomes the width
            // for codes that W does not cover.
            PdfNumber dwt = df.GetAsNumber(PdfName.DW);
            if (dwt != null)
                defaultWidth = dwt.IntValue / 1000F;

            PdfArray warray = PdfContentReader.GetPdfObjectRelease(df.Get(PdfName.W)) as PdfArray;
            if (warray == null)
                return;

            // W holds two forms: "c [w1 w2 ...]" gives consecutive codes starting at c, and
            // "cfirst clast w" gives one width to a range. The index is advanced inside the body
            // as items are read, and the loop's ++k moves on to the next group.
            for (int k = 0; k < warray.Size; ++k)
            {
                int c1 = ((PdfNumber)PdfContentReader.GetPdfObjectRelease(warray[k++])).IntValue;
                PdfObject obj = PdfContentReader.GetPdfObjectRelease(warray[k]);
                if(obj.IsArray())
                {
                    PdfArray array2 = (PdfArray)obj;
                    for (int j = 0; j < array2.Size; ++j)
                    {
                        int c2 = ((PdfNumber)PdfContentReader.GetPdfObjectRelease(array2[j])).IntValue;
                        // Zero widths are skipped, so the code keeps its earlier width; e.g. 1
                        // [500 0 600] sets codes 1 and 3 to 0.5 and 0.6 and leaves code 2 alone.
                        if (c2 != 0)
                            _widths[c1] = c2 / 1000F;
                        ++c1;
                    }
                }
                else
                {
                    int c2 = ((PdfNumber)obj).IntValue;
                    int w = ((PdfNumber)PdfContentReader.GetPdfObjectRelease(warray[++k])).IntValue;
                    // A zero range width sets nothing; otherwise e.g. 10 12 400 sets codes 10, 11
                    // and 12 to 0.4, with the range clamped to 0–65535.
                    if (w == 0)
                        continue;

                    // CIDs range from 0 to 65535
                    c1 = Math.Max(c1, 0);
                    c2 = Math.Min(c2, 0xFFFF);
                    for (; c1 <= c2; ++c1)
                        _widths[c1] = w / 1000F;
                }
            }
        }

        public override string Decode(byte[] b, out float[] w)
        {
            StringBuilder sb = new StringBuilder();
            List<float> widths = new List<float>();
            // Each pass consumes one code, appends one char (two for values above 0xFFFF) and adds
            // one width per appended char, so text and widths stay aligned.
            for (int i = 0; i < b.Length; )
            {
                int v = 0;
                int? unicode = null;
                if (_code2uni == null)
                {
                    // With no table, codes are two bytes big-endian, e.g. 0x00 0x41 gives 65
                    // ('A'); a lone trailing byte becomes the whole value and i still moves past
                    // the end.
                    for (int j = 0; j < 2 && i + j < b.Length; ++j)
                    {
                        v <<= 8;
                        v += b[i + j] & 0xff;
                    }
                    unicode = v;
                    i += 2;
                }
                else
                {
                    // Lengths from bfChar up to bfRange are tried, and the first whose big-endian
                    // value is in the table wins; with both at 2, only two-byte codes are tried.
                    int j = bfChar;
                    for (; j <= bfRange; ++j)
                    {
                        v = 0;
                        for (int k = 0; k < j && i + k < b.Length; ++k)
                        {
                            v <<= 8;
                            v += b[i + k] & 0xff;
                        }

                        if (_code2uni.ContainsKey(v))
                        {
                            unicode = _code2uni[v];
                            break;
                        }
                    }

                    // An unmatched code advances by bfChar bytes and appends '\0'; v then holds
                    // the value read at the last length tried.
                    if (unicode == null)
                        i += bfChar;
                    else
                        i += j;
                }

                bool surrogateCode = false;
                bool surrogatePair = false;
                if (unicode != null)
                {
                    int ch = unicode.Value;
                    if (ch >= 0 && ch <= 0xFFFF)
                        sb.Append((char)ch);
                    else
                    {
                        // Values above 0xFFFF are split into their upper and lower 16 bits. For
                        // 0xD83DDE00 this gives a valid surrogate pair, so the full width goes on
                        // the first char and 0 on the second. For 0x1F600 it gives 0x0001 and
                        // 0xF600, which are not surrogates, so the width is halved between the two
                        // chars.
                        char highSurrogate = (char)(ch >> 16);
                        char lowSurrogate = (char)ch;
                        sb.Append(highSurrogate);
                        sb.Append(lowSurrogate);

                        surrogateCode = true;
                        surrogatePair = Char.IsHighSurrogate(highSurrogate) && Char.IsLowSurrogate(lowSurrogate);
                    }
                }
                else
                    sb.Append('\0');

                // When an Encoding CMap was parsed, the width is looked up with the code it maps
                // to, not with the raw byte value.
                if (hMetrics != null)
                    v = hMetrics[v];
                float hddw = GetWidth(v, unicode);
                if (surrogateCode)
                {
                    if (surrogatePair)
                    {
                        widths.Add(hddw);
                        widths.Add(0);
                    }
                    else
                    {
                        widths.Add(hddw / 2);
                        widths.Add(hddw / 2);
                    }
                }
                else
                    widths.Add(hddw);
            }
            w = widths.ToArray();
            return sb.ToString();
        }

    }
}
