/*
 * Reads a Type 3 font, whose glyph units come from its FontMatrix. The matrix's x scale replaces
 * the usual 1/1000 for descriptor metrics and widths. The decoding and ToUnicode maps are then
 * filled, and an installed or similar document font is chosen by family.
 */
using PrivovanSoft.Document.Drawing;

namespace PrivovanSoft.Document.Pdf.Reader
{
    internal class PdfDocumentType3Font : PdfDocumentSimpleFont
    {
        internal PdfDocumentType3Font(PdfDictionary fontDict) 
            : base(fontDict)
        {
            // This 1/1000 default applies only when the dictionary has no FontMatrix.
            float tmpSize = 0.001F;

            PdfArray fmArray = fontDict.GetAsArray(PdfName.FONTMATRIX);
            if (fmArray != null)
            {
                float a00 = fmArray.GetAsNumber(0).FloatValue;
                float a01 = fmArray.GetAsNumber(1).FloatValue;
                float a10 = fmArray.GetAsNumber(2).FloatValue;
                float a11 = fmArray.GetAsNumber(3).FloatValue;
                float a20 = fmArray.GetAsNumber(4).FloatValue;
                float a21 = fmArray.GetAsNumber(5).FloatValue;

                var m = new Matrix(a00, a01, a10, a11, a20, a21);
                tmpSize = m.GetXScale();
            }

            FillFontDescriptor(_fontDesc, tmpSize);

            if (!ParseDecoding())
            {
                FillBaseDecoding(null);
            }

            ParseToUnicode();

            // Widths use the same factor as the descriptor metrics, so both stay on one scale.
            FillWidths(tmpSize);
            _documentFont = DocumentCore.InstalledFonts.FindOrDefault(
                        PdfDocumentFont.RemoveEndingAbbreviation(_fontFamily),
                        _isBold,
                        _isItalic);
            if (_documentFont == null)
                _documentFont = FindSimilarDocumentFont();

            this._fontFamily = this._documentFont != null ? this._documentFont.FontFamily : this._fontFamily;
        }
    }
}
