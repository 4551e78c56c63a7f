/*
 * Builds a reader for a composite (Type 0) PDF font. The constructor reads the encoding CMap, the
 * first descendant CIDFont with its descriptor, the ToUnicode map and the DW/W widths, then
 * chooses a document font according to the load options: an installed font, a substitute, or the
 * rebuilt embedded TrueType program. A rebuilt program is cached in the load options under its
 * stream key and registered with the document core, so each stream is parsed only once per load.
 * Decode later walks the bytes of shown strings using the code lengths and maps gathered here, and
 * returns text plus one width for each char it appends.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PrivovanSoft.Document.Fonts;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal class PdfDocumentType0Font : PdfDocumentFont
    {
        /// <summary>
        /// The first DescendantFonts entry; ParseCIDWidths reads DW and W from it, so it has to be
        /// set before that call.
        /// </summary>
        PdfDictionary cidFontDict = null;
        /// <summary>
        /// Code map parsed from an embedded Encoding CMap stream, and null when Encoding is a name;
        /// Decode passes its value for a code to GetWidth, and the embedded-font path uses its
        /// values as glyph ids.
        /// </summary>
        IntHashtable encoding = null;

        /// <summary>
        /// Shortest and longest code lengths in bytes that Decode tries against the map; both start
        /// at 2 and are passed by ref to each ParseCMap call.
        /// </summary>
        int numBytesPerSymbol = 2;
        int numMaxBytesPerSymbol = 2;

        internal PdfDocumentType0Font(PdfDictionary fontDict, DocumentCore dc, PdfLoadOptions loadOptions)
            : base(fontDict)
        {
            _fontDict = fontDict;

            PdfObject obj;

            PdfObject cMapEncoding = PdfContentReader.GetPdfObject(fontDict.Get(PdfName.ENCODING));
            if (cMapEncoding != null && cMapEncoding.IsName())
            {
                // A named CMap is kept as text with its first character, the name's slash,
                // dropped; no code map is built for it.
                Encoding = cMapEncoding.ToString().Substring(1);
            }
            else if (cMapEncoding is PRStream)
            {
                // The ToUnicode parse below receives the same ref fields, so it starts from
                // whatever lengths this call leaves.
                this.encoding = this.ParseCMap(cMapEncoding as PRStream, ref this.numBytesPerSymbol, ref this.numMaxBytesPerSymbol);
            }

            PdfArray df = (PdfArray)PdfContentReader.GetPdfObjectRelease(fontDict.Get(PdfName.DESCENDANTFONTS));

            // Only the first descendant is read; the PDF format gives a Type 0 font a single
            // descendant CIDFont.
            this.cidFontDict = (PdfDictionary)PdfContentReader.GetPdfObjectRelease(df[0]);
            _fontDesc = (PdfDictionary)PdfContentReader.GetPdfObjectRelease(this.cidFontDict.Get(PdfName.FONTDESCRIPTOR));

            FillFontDescriptor(_fontDesc, 1.0F / 1000F);

            // Until a ToUnicode entry replaces it, Decode maps codes through the encoding CMap
            // itself.
            this._code2uni = this.encoding;

            // Windows TTFs have a different encoding; maybe we can find it in the ToUnicode CMap stream.
            var isParsedFromToUnicode = false;
            obj = PdfContentReader.GetPdfObjectRelease(fontDict.Get(PdfName.TOUNICODE));
            if (obj != null)
            {
                if (obj is PRStream)
                {
                    IntHashtable cidUni = this.ParseCMap(obj as PRStream, ref this.numBytesPerSymbol, ref this.numMaxBytesPerSymbol);

                    // here we just assume that if the font program was found in the file
                    // it is the right one
                    this._code2uni = cidUni;
                    // Checked at the end of the constructor to decide on the system-font Unicode
                    // remap.
                    isParsedFromToUnicode = true;
                }
                else if (obj.IsName())
                {
                    // Identity names null the map, so Decode falls back to reading raw two-byte
                    // codes.
                    if (PdfName.IDENTITY_H.Equals(obj) || PdfName.IDENTITY_V.Equals(obj))
                    {
                        //Allow this property setting to ensure we use a default gid to cid mapping,
                        //if we don't position the glyphs in the render will be off
                        this._code2uni = null;
                    }
                }
            }

            // Widths are read before a document font is chosen, independently of which font wins.
            this.ParseCIDWidths();

            var parseEmbeddedFont = false;
            // Enabled always tries the embedded program. Auto tries installed fonts by cleaned
            // family name, then by the name split at capitals, then a substitute, and parses the
            // embedded program only when all three fail. Any other value takes a similar font and
            // never reads the embedded program.
            switch (loadOptions.PreserveEmbeddedFonts)
            {
                case PropertyState.Enabled:
                    parseEmbeddedFont = true;
                    break;

                case PropertyState.Auto:
                    // Prefer installed fonts over embedded ones.
                    this._documentFont = DocumentCore.InstalledFonts.FindOrDefault(
                        PdfDocumentFont.RemoveEndingAbbreviation(this._fontFamily),
                        this._isBold,
                        this._isItalic);
                    if (this._documentFont != null) break;

                    this._documentFont = DocumentCore.InstalledFonts.FindOrDefault(
                        PdfDocumentFont.RemoveEndingAbbreviation(
                            PdfDocumentFont.SplitByUppercase(this._fontFamily, false)),
                        this._isBold,
                        this._isItalic);
                    if (this._documentFont != null) break;

                    this._documentFont = FindSubstitutedDocumentFont();
                    parseEmbeddedFont = this._documentFont == null;
                    break;

                default:
                    this._documentFont = this.FindSimilarDocumentFont();
                    break;
            }

            if (parseEmbeddedFont)
            {
                // Only a FontFile2 (TrueType) stream is parsed; a missing descriptor or any other
                // kind of font file falls back to a similar font.
                PdfObject fontFile = _fontDesc != null ? PdfContentReader.GetPdfObjectRelease(_fontDesc.Get(PdfName.FONTFILE2)) : null;
                if (!(fontFile is PRStream))
                {
                    this._documentFont = this.FindSimilarDocumentFont();
                }
                else
                {
                    try
                    {
                        // Extract and parse embedded font program from the Font descriptor.
                        int hash = (fontFile as PRStream).ObjNum ^ (fontFile as PRStream).ObjGen;
                        // The key is the object number XOR the generation, e.g. object 12
                        // generation 0 gives 12; a hit reuses the font already rebuilt from that
                        // stream earlier in this load.
                        if (loadOptions.EmbeddedFontMapping.TryGetValue(hash, out var docFont))
                        {
                            this._documentFont = docFont;
                        }
                        else
                        {
                            TrueTypeFont font = TrueTypeFont.FromStream(() => PdfContentReader.GetStream(fontFile as PRStream), true, this._fontFamily);

                            // Copy the glyph encodings from the encoding dictionary if it exists, otherwise take them
                            // from the cmap tables of the font program
                            IntHashtable copyEncoding = new IntHashtable();
                            IntHashtable fixedCMap = null;

                            // The encoding table is chosen here only for fonts without a (0,3)
                            // cmap subtable; when one is present, copyEncoding stays empty.
                            if (font.GetCMap(0, 3) == null)
                            {
                                // Copy the encoding from the encoding dictionary
                                if (this._code2uni != null)
                                {
                                    // Keys are walked in ascending order and only the first code
                                    // for each mapped value is kept. If codes 5 and 9 both map to
                                    // 0x41, code 5's glyph id wins. Zero glyph ids are skipped,
                                    // and with no encoding CMap the code itself serves as the
                                    // glyph id.
                                    int[] ojc = this._code2uni.ToOrderedKeys();

                                    for (int i = 0; i < ojc.Length; i++)
                                    {
                                        int character = ojc[i];
                                        int glyph = this._code2uni[character];

                                        if (!copyEncoding.ContainsKey(glyph))
                                        {
                                            int glyphId = encoding != null ? this.encoding[character] : character;
                                            if (glyphId != 0)
                                                copyEncoding[glyph] = glyphId;
                                        }
                                    }
                                }

                                fixedCMap = null;

                                // A cmap from the font program, if any, replaces the table just
                                // built. The order of preference is (3,10), then (3,0) for
                                // symbolic fonts, else (3,1) or (1,0).
                                if (font.GetCMap(3, 10) != null)
                                    fixedCMap = font.GetCMap(3, 10);
                                else if (font.IsSymbolic) // When this flag is used, do not change the encoding
                                    fixedCMap = font.GetCMap(3, 0);
                                else
                                    fixedCMap = font.GetCMap(3, 1) ?? font.GetCMap(1, 0);

                                if (fixedCMap != null)
                                    copyEncoding = fixedCMap;
                            }

                            // The font family gets a random prefix so that it does not
                            // collide with the fonts already embedded in the document.
                            if (dc != null)
                            {
                                var random = new Random();

                                do
                                {
                                    // Gives names like KDFMB-Calibri; the loop draws again while
                                    // the document already embeds that name.
                                    var newFontFamily = string.Join(string.Empty, Enumerable.Range(0, 5).Select(x => (char)random.Next('A', 'Z'))) + "-" + this._fontFamily;
                                    font.FontFamily = newFontFamily;
                                }
                                while (dc.EmbeddedFonts.Contains(font.FontFamily));
                            }

                            // The restorer rebuilds a font program from the parsed font and
                            // copyEncoding; that program is parsed again under the prefixed family
                            // and becomes the document font.
                            var fontRestorer = new TrueTypeFontRestorer(font, copyEncoding, new int[] { 3, 65536, 196609 });
                            this._documentFont = TrueTypeFont.FromStream(() => fontRestorer.GetRestoredFont(), false, font.FontFamily);

                            if (this._documentFont == null)
                            {
                                this._documentFont = this.FindSimilarDocumentFont();
                            }
                            else
                            {
                                // The font is registered and cached only when rebuilding
                                // succeeded; a null result is not cached, so a later font on the
                                // same stream tries again.
                                if (dc != null)
                                    dc.EmbeddedFonts.AddTypeface(this._documentFont, this._isBold, this._isItalic);

                                loadOptions.EmbeddedFontMapping[hash] = this._documentFont;
                            }
                        }
                    }
                    catch
                    {
                        // Any failure while reading or rebuilding the program falls back to a
                        // similar font instead of failing the constructor.
                        this._documentFont = this.FindSimilarDocumentFont();
                    }
                }
            }

            if (this._documentFont != null)
            {
                // From here on the family is the chosen font's full family name, not the PDF base
                // font name.
                this._fontFamily = this._documentFont.FullFontFamily;

                // Matching is a lowercase substring test, so any family containing "arial" takes
                // the Symbol remap, while Times New Roman takes Arial Unicode MS.
                if (isParsedFromToUnicode && this._documentFont.IsSystem)
                {
                    if (this._fontFamily.ToLower().Contains("arial"))
                        this.RemapUnicode("Symbol");
                    else if (this._fontFamily.ToLower().Contains("times new roman"))
                        this.RemapUnicode("Arial Unicode MS");
                }
            }
        }

        /// <summary>
        /// Sets the default width from DW, then applies W, all scaled by 1/1000. W mixes two forms:
        /// "c [w1 w2 ...]" gives consecutive CIDs starting at c, and "cfirst clast w" gives one
        /// width to a range. For example, [1 [500 600] 10 12 250] sets CID 1 to 0.5, CID 2 to 0.6,
        /// and CIDs 10 through 12 to 0.25. Zero widths are skipped and leave the earlier value.
        /// </summary>
        private void ParseCIDWidths()
        {
            // The highest CID value a CIDFont can address.
            const int maxCid = 0xFFFF;

            int m, first, last, width;

            PdfNumber pdfNumber = this.cidFontDict.GetAsNumber(PdfName.DW);
            if (pdfNumber != null)
            {
                // A DW of 1000 becomes 1.0.
                this.defaultWidth = pdfNumber.IntValue / 1000F;
            }

            PdfArray w = PdfContentReader.GetPdfObjectRelease(this.cidFontDict.Get(PdfName.W)) as PdfArray;
            if (w == null)
                return;

            // The body also advances i to consume the second, and in the range form the third,
            // element of each group.
            for (int i = 0; i < w.Size; i++)
            {
                first = (PdfContentReader.GetPdfObjectRelease(w[i]) as PdfNumber).IntValue;

                PdfObject second = PdfContentReader.GetPdfObjectRelease(w[++i]);
                if (second.IsArray())
                {
                    PdfArray a2 = (PdfArray)second;

                    for (int j = 0; j < a2.Size; j++)
                    {
                        width = (PdfContentReader.GetPdfObjectRelease(a2[j]) as PdfNumber).IntValue;
                        if (width != 0)
                            this._widths[first] = width / 1000F;

                        ++first;
                    }
                }
                else
                {
                    last = (second as PdfNumber).IntValue;

                    width = (PdfContentReader.GetPdfObjectRelease(w[++i]) as PdfNumber).IntValue;
                    if (width == 0)
                        continue;

                    // Only the range form is clamped to 0..0xFFFF, which bounds the loop below;
                    // the array form writes from first without clamping.
                    first = Math.Max(first, 0);
                    last = Math.Min(last, maxCid);

                    for (m = first; m <= last; m++)
                    {
                        this._widths[m] = width / 1000F;
                    }
                }
            }
        }

        /// <summary>
        /// Turns the bytes of a shown string into text plus a parallel width array holding one
        /// entry per appended char. Each iteration consumes one code and appends one char, two for
        /// values above 0xFFFF, or '\0' when the map has no entry.
        /// </summary>
        public override string Decode(byte[] content, out float[] charCodeWidths)
        {
            var result = new StringBuilder();
            var charCodeWidthsList = new List<float>();

            int i = 0;

            while (i < content.Length)
            {
                //pdf spec says that unicodes can be 2-bytes OR single byte with a cmap converting it a unicode.
                int srcCode = 0;
                int? charCodeText = null;
                if (this._code2uni == null)
                {
                    // Without a map, codes are two big-endian bytes, so 0x00 0x41 gives 0x41, 'A'.
                    // A trailing odd byte is read alone, and i still moves by 2, which ends the
                    // loop.
                    for (int j = 0; j < 2 && i + j < content.Length; j++)
                    {
                        srcCode <<= 8;
                        srcCode += content[i + j] & 0xff;
                    }
                    charCodeText = srcCode;
                    i += 2;
                }
                else
                {
                    int j;

                    // Lengths are tried from shortest to longest and the first that is a key wins.
                    // With lengths 1..2 and bytes 0x81 0x40, 0x81 is tried before 0x8140. On a
                    // miss the cursor moves by the shortest length, and srcCode keeps the last
                    // code tried.
                    for (j = this.numBytesPerSymbol; j <= this.numMaxBytesPerSymbol; j++)
                    {
                        srcCode = 0;
                        for (int k = 0; k < j && i + k < content.Length; k++)
                        {
                            srcCode <<= 8;
                            srcCode += content[i + k] & 0xff;
                        }

                        if (this._code2uni.ContainsKey(srcCode))
                        {
                            charCodeText = this._code2uni[srcCode];
                            break;
                        }
                    }

                    if (!charCodeText.HasValue)
                        i += this.numBytesPerSymbol;
                    else
                        i += j;
                }

                var surrogatePair = false;
                var surrogate2Chars = false;

                if (charCodeText.HasValue)
                {
                    int unicode = charCodeText.Value;
                    if (unicode >= 0x0000 && unicode <= 0xFFFF)
                    {
                        result.Append((char)unicode);
                    }
                    else
                    {
                        var highSurrogate = (char)(unicode >> 16);
                        var lowSurrogate = (char)unicode;

                        result.Append(highSurrogate);
                        result.Append(lowSurrogate);

                        surrogatePair = true;
                        surrogate2Chars = Char.IsHighSurrogate(highSurrogate) && Char.IsLowSurrogate(lowSurrogate);
                    }
                }
                else
                {
                    result.Append('\0');
                }

                // The width lookup uses the encoding CMap's value for the code when that map
                // exists, not the raw code.
                if (this.encoding != null)
                    srcCode = this.encoding[srcCode];

                var glyphWidth = this.GetWidth(srcCode, charCodeText);
                if (surrogatePair)
                {
                    if (surrogate2Chars)
                    {
                        // A valid surrogate pair: the whole width goes to the first char.
                        charCodeWidthsList.Add(glyphWidth);
                        charCodeWidthsList.Add(0);
                    }
                    else
                    {
                        // Two chars that don't form a valid pair share the width equally, e.g. 0.6
                        // becomes 0.3 and 0.3, so the sum is unchanged.
                        charCodeWidthsList.Add(glyphWidth / 2);
                        charCodeWidthsList.Add(glyphWidth / 2);
                    }
                }
                else
                {
                    charCodeWidthsList.Add(glyphWidth);
                }
            }

            charCodeWidths = charCodeWidthsList.ToArray();
            return result.ToString();
        }
    }
}
