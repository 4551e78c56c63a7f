/*
 * Keeps one PDF font object per distinct document font, so repeated requests for the same font
 * return the same object and object number. Lookups go through eight dictionaries chosen by
 * whether the font is composite, bold and italic. FindOrAdd returns the stored entry or creates a
 * Type 0, core Type 1 or TrueType font numbered by the writer. Enumeration yields every stored
 * font so the writer can render them after the pages.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PrivovanSoft.Document;

namespace PrivovanSoft.Document.Pdf.Writer
{
    /// <summary>
    /// The 'PdfUsedFonts' class represents used fonts.
    /// </summary>
    internal class PdfUsedFonts : IEnumerable
    {
        private PdfWriter _writer;
        /// <summary>
        /// Eight buckets, indexed as composite*4 + bold*2 + italic.
        /// </summary>
        private Dictionary<DocumentFont, PdfFont>[] _usedFonts;

        /// <summary>
        /// Returns used fonts by specified DocumentFont object.
        /// </summary>
        private Dictionary<DocumentFont, PdfFont> GetUsedFonts(DocumentFont documentFont, bool composite)
        {
            // Example: a composite, bold, non-italic font gives 4 + 2 = 6, and a plain
            // non-composite font gives 0. The same DocumentFont requested both as composite and as
            // non-composite lands in two buckets and gets two PDF fonts.
            int idx = 0;
            if (composite)
                idx = 2 * 2;
            if (documentFont.IsBold)
                idx += 2;
            if (documentFont.IsItalic)
                idx += 1;
            return _usedFonts[idx];
        }

        /// <summary>
        /// Finds or adds a PdfFont object.
        /// </summary>
        public PdfFont FindOrAdd(DocumentFont documentFont, bool composite, bool useCoreFonts)
        {
            Dictionary<DocumentFont, PdfFont> usedFonts = GetUsedFonts(documentFont, composite);
            PdfFont pdfFont;
            // A hit returns the existing font without allocating an object number, so numbers are
            // used up only for new fonts.
            if (usedFonts.TryGetValue(documentFont, out pdfFont))
            {
                return pdfFont;
            }

            string fontFamily = documentFont.FontFamily;
            if (!composite)
            {
                // Core-font matching is a case-insensitive substring test tried in order, and the
                // first match wins: "Times New Roman" maps to Times and "Arial Narrow" to
                // Helvetica. Symbol and ZapfDingbats are chosen only for regular style, so a bold
                // Symbol font, like any unmatched family, falls through to TrueType.
                if (useCoreFonts)
                {
                    if (fontFamily.IndexOf("Times", StringComparison.OrdinalIgnoreCase) != -1)
                        pdfFont = new PdfType1Font(_writer.NextObjectNumber(), "Times", documentFont);
                    else if (fontFamily.IndexOf("Helvetica", StringComparison.OrdinalIgnoreCase) != -1 
                        || fontFamily.IndexOf("Arial", StringComparison.OrdinalIgnoreCase) != -1)
                        pdfFont = new PdfType1Font(_writer.NextObjectNumber(), "Helvetica", documentFont);
                    else if (fontFamily.IndexOf("Courier", StringComparison.OrdinalIgnoreCase) != -1)
                        pdfFont = new PdfType1Font(_writer.NextObjectNumber(), "Courier", documentFont);
                    else if (!documentFont.IsBold && !documentFont.IsItalic && fontFamily.IndexOf("Symbol", StringComparison.OrdinalIgnoreCase) != -1)
                        pdfFont = new PdfType1Font(_writer.NextObjectNumber(), "Symbol", documentFont);
                    else if (!documentFont.IsBold && !documentFont.IsItalic && fontFamily.IndexOf("ZapfDingbats", StringComparison.OrdinalIgnoreCase) != -1)
                        pdfFont = new PdfType1Font(_writer.NextObjectNumber(), "ZapfDingbats", documentFont);
                    else
                        pdfFont = new PdfTrueTypeFont(_writer.NextObjectNumber(), documentFont);
                }
                else
                {
                    pdfFont = new PdfTrueTypeFont(_writer.NextObjectNumber(), documentFont);
                }
            }
            else
            {
                // A composite request always becomes a Type 0 font, whatever useCoreFonts says.
                pdfFont = new PdfType0Font(_writer.NextObjectNumber(), documentFont);
            }
            usedFonts.Add(documentFont, pdfFont);
            return pdfFont;
        }

        /// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            // Yields buckets 0 to 7 in order, and within each bucket in dictionary order.
            for (int idx = 0; idx < 2 * 2 * 2; idx++)
            {
                foreach (PdfFont pdfFont in _usedFonts[idx].Values)
                {
                    yield return pdfFont;
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of PdfUsedFonts class.
        /// </summary>
        public PdfUsedFonts(PdfWriter writer)
        {
            _writer = writer;
            _usedFonts = new Dictionary<DocumentFont, PdfFont>[2 * 2 * 2];
            for (int idx = 0; idx < 2 * 2 * 2; idx++)
            {
                _usedFonts[idx] = new Dictionary<DocumentFont, PdfFont>();
            }
        }

    }
}
