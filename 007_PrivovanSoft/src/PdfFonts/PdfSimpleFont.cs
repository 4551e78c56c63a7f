/*
 * Builds the code-to-Unicode map and the width table of a single-byte PDF font from its font
 * dictionary. InitEncoding fills code2uni in layers, each overriding the last: the base or named
 * encoding, then any Differences array, then any ToUnicode entries. ReadWidths looks codes up in
 * code2uni, so it needs InitEncoding to run first for widths to be keyed by Unicode value.
 */
using cyvera.pdf;
using cyvera.utils;
using System.Text;

namespace PdfFonts
{
	internal class PdfSimpleFont : DocumentFont
	{
		internal PdfSimpleFont(PdfDictionary fontDict) : base(fontDict)
		{
			code2uni = new IntHashtable();
			fontDesc = fontDict.GetAsDict(PdfName.FONTDESCRIPTOR);
		}

		protected virtual void LoadEncoding(PdfName encodingName)
		{
			string text;
			// A null or empty name falls back to a default encoding; any unlisted name is passed
			// on as given.
			if (encodingName == null || encodingName.Length == 0)
			{
				text = TextResources.GetString("UABEAEYA");
			}
			else if (PdfName.MAC_ROMAN_ENCODING.Equals(encodingName))
			{
				text = TextResources.GetString("TQBhAGMAUgBvAG0AYQBuAA==");
			}
			else if (PdfName.WIN_ANSI_ENCODING.Equals(encodingName))
			{
				text = TextResources.GetString("");
			}
			else
			{
				text = encodingName.ToString();
			}
			// Converts all 256 byte values at once, so array2[j] is the character for code j; the
			// result must hold at least 256 chars.
			byte[] array = new byte[256];
			for (int i = 0; i < 256; i++)
			{
				array[i] = (byte)i;
			}
			string text2 = PdfEncodings.ConvertToString(array, text);
			char[] array2 = text2.ToCharArray();
			for (int j = 0; j < 256; j++)
			{
				code2uni[j] = array2[j];
			}
		}

		protected virtual void ApplyDifferences(PdfArray differences)
		{
			// A number sets the next code, and each name maps that code and then advances it by
			// one. So [32 /a /b 65 /c] assigns codes 32, 33 and 65. An unknown name keeps the old
			// mapping but still advances the code, and only the first code point of a glyph is
			// kept.
			int num = 0;
			for (int i = 0; i < differences.Size; i++)
			{
				PdfObject pdfObject = differences[i];
				if (pdfObject.IsNumber())
				{
					num = ((PdfNumber)pdfObject).IntValue;
				}
				else
				{
					int[] array = GlyphList.NameToUnicode(PdfName.DecodeName(((PdfName)pdfObject).ToString()));
					if (array != null && array.Length > 0)
					{
						code2uni[num] = array[0];
					}
					num++;
				}
			}
		}

		protected void InitEncoding()
		{
			PdfObject pdfObject = PdfReader.GetPdfObject(fontDict.Get(PdfName.ENCODING));
			if (pdfObject == null || pdfObject.IsName())
			{
				LoadEncoding(pdfObject as PdfName);
			}
			else
			{
				PdfDictionary pdfDictionary = (PdfDictionary)pdfObject;
				LoadEncoding((PdfName)PdfReader.GetPdfObject(pdfDictionary.Get(PdfName.BASEENCODING)));
				PdfArray asArray = pdfDictionary.GetAsArray(PdfName.DIFFERENCES);
				if (asArray != null)
				{
					ApplyDifferences(asArray);
				}
			}
			// ToUnicode entries are applied last, so they override both the encoding and
			// Differences.
			PRStream pRStream = (PRStream)PdfReader.GetPdfObjectRelease(fontDict.Get(PdfName.TOUNICODE));
			IntHashtable intHashtable = ParseToUnicode(pRStream);
			if (intHashtable != null)
			{
				int[] array = intHashtable.ToOrderedKeys();
				for (int i = 0; i < array.Length; i++)
				{
					code2uni[array[i]] = intHashtable[array[i]];
				}
			}
		}

		protected void ReadWidths()
		{
			PdfArray asArray = fontDict.GetAsArray(PdfName.WIDTHS);
			PdfNumber asNumber = fontDict.GetAsNumber(PdfName.FIRSTCHAR);
			PdfNumber asNumber2 = fontDict.GetAsNumber(PdfName.LASTCHAR);
			if (fontDesc != null)
			{
				PdfNumber asNumber3 = fontDesc.GetAsNumber(PdfName.MISSINGWIDTH);
				if (asNumber3 != null)
				{
					defaultWidth = asNumber3.IntValue;
				}
			}
			// All three entries are needed. Entry i is the width for code FirstChar + i and is
			// stored under that code's Unicode value; widths of zero or less and values outside 0
			// to 65535 are skipped.
			if (asArray != null && asNumber != null && asNumber2 != null)
			{
				int intValue = asNumber.IntValue;
				for (int i = 0; i < asArray.Size; i++)
				{
					int intValue2 = asArray.GetAsNumber(i).IntValue;
					if (intValue2 <= 0)
					{
						continue;
					}
					int num = code2uni[intValue + i];
					if (num >= 0 && num <= 65535)
					{
						widths[num] = intValue2;
					}
				}
			}
		}

		public override string Decode(byte[] src)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < src.Length; i++)
			{
				// A value that fits in 16 bits becomes one char; any other value is written as two
				// chars, its upper 16 bits and then its lower 16 bits.
				int num = code2uni[src[i]];
				if (num >= 0 && num <= 65535)
				{
					stringBuilder.Append((char)num);
				}
				else
				{
					stringBuilder.Append((char)(num >> 16));
					stringBuilder.Append((char)(num & 0xFFFF));
				}
			}
			return stringBuilder.ToString();
		}
	}
}
