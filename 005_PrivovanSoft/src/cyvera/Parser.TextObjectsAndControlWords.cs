/*
 * Builds the pieces of a PDF text content stream while RTF input is converted, and reads RTF
 * control words from the raw bytes. The current formatting lives in TextFormat lists used as
 * stacks, where the last entry is the value in force: arFs for font size, arSuperSub for the
 * superscript/subscript divisor, arUpDn for the vertical shift. BeginText opens a positioned
 * string with the font, colour and spacing operators. NewTextPosition and NewRotatedTextPosition
 * close the open "(...)Tj" string and reopen it at a new text matrix. EndTextShow only closes it.
 * GetCharWidth scales glyph widths by the current font size so callers can advance the x position.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;

namespace cyvera
{
	/// <summary>
	/// Summary description for Parser.
	/// </summary>
	public partial class Parser
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		private float GetCharWidth(byte code, TextFormat format, Fonts fonts)
		{
			// Matching is by substring, so longer names must be tested first:
			// "Courier-BoldOblique" also contains "Courier-Bold" and "Courier". Each built-in
			// table returns a width in thousandths of the font size.
			ByteClass fontName = format.fontNamePdf;
			// Used as the width when the fallback search finds no matching font.
			int width = 670;
			FontWidth fontWidth = new FontWidth();
			if (fontName.IndexOf("Courier-BoldOblique") != -1)
			{
				width = fontWidth.courierBoldObliqueWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Courier-Bold") != -1)
			{
				width = fontWidth.courierBoldWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Courier-Oblique") != -1)
			{
				width = fontWidth.courierObliqueWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Courier") != -1)
			{
				width = fontWidth.courierWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Helvetica-BoldOblique") != -1)
			{
				width = fontWidth.helveticaBoldObliqueWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Helvetica-Bold") != -1)
			{
				width = fontWidth.helveticaBoldWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Helvetica-Oblique") != -1)
			{
				width = fontWidth.helveticaObliqueWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Helvetica") != -1)
			{
				width = fontWidth.helveticaWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Symbol") != -1)
			{
				width = fontWidth.symbolWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Times-BoldItalic") != -1)
			{
				width = fontWidth.timesBoldItalicWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Times-Bold") != -1)
			{
				width = fontWidth.timesBoldWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Times-Italic") != -1)
			{
				width = fontWidth.timesItalicWidthsTab((char)code);
			}
			else if (fontName.IndexOf("Times-Roman") != -1)
			{
				width = fontWidth.timesRomanWidthsTab((char)code);
			}
			else if (fontName.IndexOf("ZapfDingbats") != -1)
			{
				width = fontWidth.zapfDingbatsWidthsTab((char)code);
			}
			else
			{
				// For other fonts, the font table is searched from its last entry back. An entry
				// matches when its nrtf list holds the current RTF font number and its bold,
				// italic and unicode flags equal the current state. The outer loop stops after the
				// entry in which a match occurred.
				int i = fonts.FontTable.Count;
				bool found = false;
				while (!found && i > 0)
				{
					i--;
					for (int j = 0; j < ((FontOne)fonts.FontTable[i]).nrtf.Count; j++)
					{
						if ((int)((FontOne)fonts.FontTable[i]).nrtf[j] == (int)((PosStruct)format.arFont[format.arFont.Count - 1]).item && ((FontOne)fonts.FontTable[i]).fsBold == (bool)((PosStruct)format.arBold[format.arBold.Count - 1]).item && ((FontOne)fonts.FontTable[i]).fsItalic == (bool)((PosStruct)format.arItalic[format.arItalic.Count - 1]).item && ((FontOne)fonts.FontTable[i]).fsUnicod == format.unicodeWrite)
						{
							found = true;
							// Width entries start at code 30, so lower codes take no width, and a
							// code past the end of the list gets 700.
							if (code < 30)
							{
								return 0f;
							}
							if (((FontOne)fonts.FontTable[i]).widthChar.Count > code - 30)
							{
								width = (int)((FontOne)fonts.FontTable[i]).widthChar[code - 30];
							}
							else
							{
								width = 700;
							}
						}
					}
				}
			}
			float result = 0f;
			// Converts thousandths to points. For example, width 600 at font size 12 gives 600 *
			// 12 / 1000 = 7.2.
			result = (float)width * (float)((PosStruct)format.arFs[format.arFs.Count - 1]).item / 1000f;
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ByteClass NewTextPosition(XRef xref, Fonts fonts, Colors colors, TextFormat format, PageProperties page)
		{
			ByteClass output = new ByteClass();
			// Closes the current string, then places a new one with an unrotated text matrix (Tm)
			// at the current x.
			output.Add(")Tj\r");
			output.Add("1 0 0 1 ");
			output.Add(page.curx.ToString("#.000", new CultureInfo("")));
			output.Add(" ");
			int offset = 0;
			if (format.arUpDn.Count > 0)
			{
				offset = (int)((PosStruct)format.arUpDn[format.arUpDn.Count - 1]).item;
			}
			// A divisor other than 1 raises the baseline by fontSize / divisor using integer
			// division. For example, size 12 with divisor 3 adds 4.
			if ((int)((PosStruct)format.arSuperSub[format.arSuperSub.Count - 1]).item != 1)
			{
				offset += (int)((PosStruct)format.arFs[format.arFs.Count - 1]).item / (int)((PosStruct)format.arSuperSub[format.arSuperSub.Count - 1]).item;
			}
			output.Add((page.cury - format.maxHeigthLine - format.maxUpAdd + (float)offset).ToString("#.000", new CultureInfo("")));
			output.Add(" Tm\r(");
			return output;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ByteClass NewRotatedTextPosition(XRef xref, Fonts fonts, Colors colors, TextFormat format, PageProperties page, float heightFactor, float widthFactor)
		{
			int fontSize = (int)((PosStruct)format.arFs[format.arFs.Count - 1]).item;
			ByteClass output = new ByteClass();
			output.Add(")Tj\r");
			// The "-1 0 0 -1" matrix turns the text by 180 degrees. x is pulled back by fontSize *
			// 0.2 * widthFactor (size 10, factor 1 gives 2), and y is raised by fontSize *
			// heightFactor.
			output.Add("-1 0 0 -1 ");
			output.Add((page.curx - (float)fontSize * 0.2f * widthFactor).ToString("#.000", new CultureInfo("")));
			output.Add(" ");
			int offset = 0;
			if (format.arUpDn.Count > 0)
			{
				offset = (int)((PosStruct)format.arUpDn[format.arUpDn.Count - 1]).item;
			}
			if ((int)((PosStruct)format.arSuperSub[format.arSuperSub.Count - 1]).item != 1)
			{
				offset += (int)((PosStruct)format.arFs[format.arFs.Count - 1]).item / (int)((PosStruct)format.arSuperSub[format.arSuperSub.Count - 1]).item;
			}
			output.Add((page.cury - format.maxHeigthLine + (float)fontSize * heightFactor - format.maxUpAdd + (float)offset).ToString("#.000", new CultureInfo("")));
			output.Add(" Tm\r(");
			return output;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ByteClass BeginText(XRef xref, Fonts fonts, Colors colors, TextFormat format, PageProperties page, PdfMetamorphosis.CTextStyle style)
		{
			ByteClass output = new ByteClass();
			output.Add(gHjsXMFkukw(format, page, colors));
			output.Add(V0IsXriHn1t(format, page));
			// The colour string is followed by "rg", which sets the fill colour used for glyphs.
			output.Add(colors.GetColorByNum(format));
			output.Add(" rg\r");
			output.Add("/F");
			output.Add(((FontOne)fonts.GetFontByNum(xref, format, style)).npdf.ToString());
			output.Add(" ");
			// Superscript and subscript text is set at the size divided by 1.6. For example, 12
			// becomes 7.50.
			if ((int)((PosStruct)format.arSuperSub[format.arSuperSub.Count - 1]).item != 1)
			{
				output.Add(((float)(int)((PosStruct)format.arFs[format.arFs.Count - 1]).item / 1.6f).ToString("#.00", new CultureInfo("")));
			}
			else
			{
				output.Add(((int)((PosStruct)format.arFs[format.arFs.Count - 1]).item).ToString("#.00", new CultureInfo("")));
			}
			output.Add(" Tf\r");
			// Horizontal scaling (Tz) is written only when it differs from the 100 percent
			// default. Character spacing (Tc) is always written from the last arExpnd entry.
			if (format.th != 100)
			{
				output.Add(format.th.ToString() + " Tz ");
			}
			output.Add(((float)(int)((PosStruct)format.arExpnd[format.arExpnd.Count - 1]).item).ToString("#.00", new CultureInfo("")) + " Tc\r");
			output.Add("1 0 0 1 ");
			// The position has three cases. While inside a shape group (its closing position lies
			// beyond posRtf), it is measured from the page top using the group offsets. Inside a
			// single shape, it is measured from cury using the shape offsets. Otherwise it follows
			// the normal text flow, as in NewTextPosition.
			if (format.shpGrpPosClose > format.posRtf)
			{
				float x = page.curx + format.shpGrpLeft;
				if (format.nesting != 0)
				{
					x += 10f;
				}
				output.Add(x.ToString("#.000", new CultureInfo("")));
				output.Add(" ");
				float y = page.pageHeight - format.shpGrpTop - AddHeigthLine(format);
				output.Add(y.ToString("#.000", new CultureInfo("")));
				// When curPage is -1, the lowest y reached, less one line height, is kept in
				// shpPosMinPos.
				if (page.curPage == -1 && format.shpPosMinPos > y - AddHeigthLine(format))
				{
					format.shpPosMinPos = y - AddHeigthLine(format);
				}
			}
			else
			{
				if (format.shpPosClose > format.posRtf)
				{
					float x = format.shpLeft;
					if (format.nesting != 0)
					{
						x += 10f;
					}
					output.Add(x.ToString("#.000", new CultureInfo("")));
					output.Add(" ");
					float y = page.cury - format.shpTop - AddHeigthCurrentSize(format);
					output.Add(y.ToString("#.000", new CultureInfo("")));
					if (page.curPage == -1 && format.shpPosMinPos > y - AddHeigthLine(format))
					{
						format.shpPosMinPos = y - AddHeigthLine(format);
					}
				}
				else
				{
					output.Add(page.curx.ToString("#.000", new CultureInfo("")));
					output.Add(" ");
					int offset = 0;
					if (format.arUpDn.Count > 0)
					{
						offset = (int)((PosStruct)format.arUpDn[format.arUpDn.Count - 1]).item;
					}
					if ((int)((PosStruct)format.arSuperSub[format.arSuperSub.Count - 1]).item != 1)
					{
						offset += (int)((PosStruct)format.arFs[format.arFs.Count - 1]).item / (int)((PosStruct)format.arSuperSub[format.arSuperSub.Count - 1]).item;
					}
					output.Add((page.cury - format.maxHeigthLine - format.maxUpAdd + (float)offset).ToString("#.000", new CultureInfo("")));
				}
			}
			output.Add(" Tm\r(");
			return output;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private ByteClass EndTextShow(Colors colors, PageProperties page, TextFormat format)
		{
			ByteClass output = new ByteClass();
			// Closes the open string and shows it.
			output.Add(") Tj  \r");
			return output;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsDelimiterOrDigit(byte value)
		{
			// Accepts ASCII space, braces, backslash, CR, LF, NUL, hyphen and the digits 0-9.
			switch (value)
			{
			case 32:
			case 123:
			case 125:
			case 92:
			case 13:
			case 10:
			case 0:
			case 45:
			case 48:
			case 49:
			case 50:
			case 51:
			case 52:
			case 53:
			case 54:
			case 55:
			case 56:
			case 57:
				return true;
			default:
				return false;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private byte[] ReadControlWord(byte[] data, ref int pos, TextFormat format)
		{
			// Copies at most 24 bytes, starting with the byte at pos, into a 25-byte buffer. Bytes
			// that are not filled stay zero, so the caller finds the word's end from them.
			int size = 25;
			byte[] word = new byte[size];
			bool spaceFound = false;
			int i = 0;
			while (pos < data.Length)
			{
				// After the first two bytes, reading stops before a brace, backslash, CR or LF, or
				// when the buffer is full. A space is stored and then ends the word. A word whose
				// second byte is an apostrophe stops after four bytes, that is a backslash, the
				// apostrophe and two more bytes.
				if ((i > 1 && (data[pos] == 123 || data[pos] == 125 || data[pos] == 92 || data[pos] == 10 || data[pos] == 13 || i >= size - 1)) || spaceFound || (word[1] == 39 && i == 4))
				{
					break;
				}
				word[i] = data[pos];
				if (data[pos] == 32 && i > 1)
				{
					spaceFound = true;
				}
				// A brace, backslash or space right after the leading byte forms a two-byte
				// control symbol, so reading stops at once.
				if ((i == 1 && data[pos] == 123) || (i == 1 && data[pos] == 125) || (i == 1 && data[pos] == 92) || (i == 1 && data[pos] == 32))
				{
					break;
				}
				if (i == 1 && data[pos] == 10)
				{
					pos++;
					break;
				}
				// A hyphen in second place is consumed and ends the word unless a delimiter or
				// digit follows it.
				if (i == 1 && data[pos] == 45 && !IsDelimiterOrDigit(data[pos + 1]))
				{
					pos++;
					break;
				}
				i++;
				pos++;
			}
			// Steps back one byte. After a normal stop, pos rests on the last byte stored. After
			// the first i == 1 break, where pos was not advanced, pos rests one byte before the
			// stored symbol.
			pos--;
			return word;
		}

	}
}
