/*
 * Builds the reader-side model of a simple TrueType font from its PDF font dictionary. It fills
 * descriptor metrics, derives the code-to-Unicode table from the encoding and ToUnicode entries,
 * and loads widths. It then picks the font to render with, based on PreserveEmbeddedFonts: Auto
 * tries installed and substituted fonts before the embedded file, and Enabled goes straight to the
 * embedded FontFile2 stream. Any other value, or a failure, ends in FindSimilarDocumentFont.
 * Embedded fonts are rebuilt, renamed and cached per stream in the load options, so later
 * dictionaries that point at the same stream reuse one font.
 */
using System;
using System.Linq;
using PrivovanSoft.Document.Pdf;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal class PdfDocumentTrueTypeFont : PdfDocumentSimpleFont
    {
        internal PdfDocumentTrueTypeFont(PdfDictionary fontDict, DocumentCore dc, PdfLoadOptions doptions) : base(fontDict)
        {
            FillFontDescriptor(_fontDesc, 0.001F);

            // Remapping stays on unless the identity branch below turns it off; a successfully
            // parsed ToUnicode turns it back on.
            bool forceRemap = true;
            // The else belongs to the inner if, so base decoding is filled only when there is no
            // usable encoding and the font is not a symbolic Times or Arial face.
            if (!ParseDecoding())
                if (_isSymbolic && (_originalFontName.ToLower().Contains("times")
                    || _originalFontName.ToLower().Contains("arial")))
                {
                    // Symbolic Times or Arial faces without an encoding map each code 0–255 to the
                    // same value, e.g. code 65 decodes as U+0041, and skip the name-based remap.
                    for (int k = 0; k < 256; ++k)
                    {
                        _code2uni[k] = k;
                    }
                    forceRemap = false;
                }
                else
                    FillBaseDecoding(null);

            if (ParseToUnicode())
                forceRemap = true;

            // The remap keys off the original PDF name, so only Arial- or Times-named fonts are
            // remapped; others keep the table built above.
            if (forceRemap)
            {
                if (_originalFontName.ToLower().Contains("arial"))
                    RemapUnicode("Arial");
                else if (_originalFontName.ToLower().Contains("times"))
                    RemapUnicode("Times New Roman");
            }

            FillWidths(0.001F);


            switch (doptions.PreserveEmbeddedFonts)
            {
                // Auto tries the installed family with its ending abbreviation removed, then the
                // same name split at uppercase letters, then a substitution, and only then falls
                // through to the embedded file.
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
                        // Any failure while reading, restoring or loading the embedded file falls
                        // back to the default case.
                        try
                        {
                            // The XOR of object number and generation keys the per-load cache, so
                            // a FontFile2 stream already turned into a font is reused instead of
                            // being rebuilt and registered again.
                            int objNum = (ffile2 as PRStream).ObjNum ^ (ffile2 as PRStream).ObjGen;
                            DocumentFont embeddedFont;
                            if (doptions.EmbeddedFontMapping.TryGetValue(objNum, out embeddedFont))
                            {
                                _documentFont = embeddedFont;
                                break;
                            }

                            PrivateFont ttf = PrivateFont.Load(PdfContentReader.GetStreamBytes(ffile2 as PRStream), false, _fontFamily);

                            IntHashtable map = new IntHashtable();
                            // Without a (0,3) subtable, codes 61440–61695 (0xF000–0xF0FF) are
                            // collected from the (3,10), (3,1) and (1,0) subtables in that order;
                            // the zero check lets the first subtable that maps a code win.
                            if (ttf.GetCMap(0, 3) == null)
                            {
                                if (ttf.GetCMap(3, 10) != null)
                                    foreach (var e in ttf.GetCMap(3, 10).Where(x => x.Key >= 61440 && x.Key < 61696))
                                        if (map[e.Key] == 0)
                                            map[e.Key] = e.Value[0];

                                if (ttf.GetCMap(3, 1) != null)
                                    foreach (var e in ttf.GetCMap(3, 1).Where(x => x.Key >= 61440 && x.Key < 61696))
                                        if (map[e.Key] == 0)
                                            map[e.Key] = e.Value[0];

                                if (ttf.GetCMap(1, 0) != null)
                                    foreach (var e in ttf.GetCMap(1, 0).Where(x => x.Key >= 61440 && x.Key < 61696))
                                        if (map[e.Key] == 0)
                                            map[e.Key] = e.Value[0];
                            }

                            // The family gets a prefix of five random letters A–Z plus '+', e.g.
                            // "QWERT+Calibri", and is redrawn until no embedded font in the
                            // document already has that name.
                            Random rm = new Random();
                            do
                            {
                                ttf.FontFamily = string.Join("", Enumerable.Range(0, 5).Select(x => Convert.ToChar(rm.Next(65, 65 + 26)))) +
                                    "+" + _fontFamily;
                            }
                            while (dc.EmbeddedFonts.Contains(ttf.FontFamily));
                            
                            // The restored font data is loaded as a new font under the prefixed
                            // name, registered with the document with the bold and italic flags,
                            // and cached under the stream key.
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


            // Callers see the resolved font's family when one was found; otherwise the PDF's own
            // family name is kept.
            _fontFamily = _documentFont == null ? _fontFamily : _documentFont.FontFamily;
        }

    }
}
