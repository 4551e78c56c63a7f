/*
 * Models a Type 3 PDF font, whose glyph space comes from FontMatrix: the matrix's x scale replaces
 * the usual 0.001 when scaling descriptor metrics and widths. Decoding, ToUnicode and the
 * installed-font lookup follow the same order as the other simple fonts.
 */
using PrivovanSoft.Document.Pdf;

namespace PrivovanSoft.Document.Pdf.Reader
{
	internal class PdfDocumentType3Font : PdfDocumentSimpleFont
	{
        internal PdfDocumentType3Font(PdfDictionary fontDict) : base(fontDict)
		{
			// 0.001 is used when FontMatrix is absent; otherwise its six numbers go to Matrix in
			// order and only the resulting x scale is kept.
			float m00 = 0.001F;
			PdfArray fontDictionaryMatrix = fontDict.GetAsArray(PdfName.FONTMATRIX);
			if (fontDictionaryMatrix != null)
			{
				float m01 = fontDictionaryMatrix.GetAsNumber(0).FloatValue;
				float m02 = fontDictionaryMatrix.GetAsNumber(1).FloatValue;
				float m10 = fontDictionaryMatrix.GetAsNumber(2).FloatValue;
				float m11 = fontDictionaryMatrix.GetAsNumber(3).FloatValue;
				float m12 = fontDictionaryMatrix.GetAsNumber(4).FloatValue;
				float m20 = fontDictionaryMatrix.GetAsNumber(5).FloatValue;
				Matrix m = new Matrix(m01, m02, m10, m11, m12, m20);
				m00 = m.GetXScale();
			}
            FillFontDescriptor(_fontDesc, m00);

			if (!ParseDecoding())
				FillBaseDecoding(null);

			ParseToUnicode();

			FillWidths(m00);
            _documentFont = DocumentCore.InstalledFonts.FindOrDefault(PdfDocumentFont.RemoveEndingAbbreviation(_fontFamily), _isBold, _isItalic);
            if (_documentFont == null)
                _documentFont = FindSimilarDocumentFont();
            _fontFamily = _documentFont == null ? _fontFamily : _documentFont.FontFamily;
        }
	}
}
