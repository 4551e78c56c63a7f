/*
 * Lays out one line of RTF text for PDF output. ParseLineCorrect walks rtfByte from tf.posRtf
 * toward posEnd, measures each byte's width, and either breaks the line or appends PDF text
 * operators to newLine. With newLine null the same walk only measures, and only then is the right
 * margin tested; with a buffer it writes and ends the line only on endLine. The helpers share
 * state through TextFormat and PageProperties, mainly tf.posRtf, pp.curx and lists such as arFs,
 * arColorBk and arUline, whose last entry is read as the current value. When a line breaks, posRtf
 * is rewound to the last recorded space so the next call resumes there.
 */
using System;
using System.Collections;
using PdfMetamorphosis;

namespace cyvera
{
	public partial class Parser
	{
		/// <summary>
		/// Returns 1 when the line is cut inside the range, either by margin overflow or by the
		/// last byte reaching the end-of-line branch, and 2 when the loop runs out through the skip
		/// paths. Callers find the break position in tf.posRtf and the space count in
		/// tf.spaceWidth.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public int ParseLineCorrect(XRef xref, byte[] rtfByte, int posEnd, Fonts f, Colors c, Pictures img, PageProperties pp, TextFormat tf, ByteClass newLine, CTextStyle ts, CPageStyle ps, Table tblp)
		{
			// Width of the byte being laid out, in the same units as pp.curx. It is set by
			// ProcessUnicodeCharWidth or ProcessImage and added to curx only after the margin test
			// passes.
			float textWidth = 0;
			tf.posEndWordRtf = 0;
			tf.symbolWrite = false;
			tf.symbolHexWrite = false;
			tf.symbolUnicodDeleteNext = false;
			tf.symbolUnicod = false;
			tf.kolSpace = 0;
			tf.kolSpace2 = 0;
			tf.kolSpaceResult = 0;
			tf.spaceWrite = false;
			// Each line starts at the left margin plus posStartLine, and posEndWordPdf starts
			// there too, so a line with no word end yet still has a word-end x.
			pp.curx = pp.pageMarginLeft;
			pp.curx += tf.posStartLine;
			tf.posEndWordPdf = pp.curx;
			tf.endLine = false;
			tf.endLinePar = false;
			tf.endLineLine = false;
			tf.imageWriteWidth = true;
			tf.writeProp = true;
			byte[] unicodeHex = new byte[5 + 20];
			tUnicode tunicod = tUnicode.Empty;

			// Unless the range starts on a control word, the first byte is skipped; together with
			// SpaceOrCharacterEscape this steps over the space the previous line broke on, or back
			// onto the byte it stopped at.
			if (rtfByte[tf.posRtf] != '\\')
				tf.posRtf++;
			// Widens the exclusive end by one so the byte at the original posEnd is included, but
			// never past the array.
			if (posEnd < rtfByte.Length)
				posEnd++;

			if (tf.deleteSpaceBeginLine == 1)
				tf.deleteSpaceBeginLine = 0;
			ProcessListState(tf, pp);
			ProcessWatchMargins(tf, pp);
			ProcessTabs(tf, pp);
			ProcessfInHTMLState(rtfByte, tf, pp, ts);

			// Each iteration handles one byte. A handler that returns true has consumed the byte
			// and may have moved posRtf, so the rest of the pipeline is skipped for it.
			for (; tf.posRtf < posEnd; tf.posRtf++)
			{
				if (HandleSpecialStateAndSymbols(rtfByte, newLine, ref unicodeHex, ref posEnd, xref, f, c, img, pp, tf, ts, ps, tblp, ref tunicod) == true)
					continue;
				if (ProcessImage(ref textWidth, xref, rtfByte, newLine, tf.topText, tf, pp, ts, img))
					continue;
				MarkBackColorStart(tf, pp);
				ApplyCapitals(rtfByte, tf);
				if (HandleInfCharHTML(rtfByte, tf) == true || HandleURLsLineChar(tf) == true)
					continue;
				ProcessfCell(xref, rtfByte, tf, pp, newLine, f, c, unicodeHex);
				UpdateWordEnd(xref, rtfByte, tf, pp, newLine, f, c, unicodeHex);

				if (tf.writeProp && !tf.endLine)
					tf.fontNamePdf = ((FontOne)f.GetFontByNum(xref, tf, ts)).fnamePdf;

				if (tf.symbolHexWrite)
					ReplaseHexToUnicod(xref, f, c, tf, pp, ts, rtfByte, newLine, unicodeHex);

				ReplaseTextToUnicod(xref, f, c, tf, pp, ts, rtfByte, newLine, unicodeHex);

				// A true result means no glyph width was found, so the character is dropped from
				// this line without advancing curx.
				if (ProcessUnicodeCharWidth(ref textWidth, xref, rtfByte, unicodeHex, tf, pp, ts, f))
					continue;

				WriteFontProperties(xref, rtfByte, newLine, unicodeHex, tf, ts, pp, f, c);

				// The last byte of the range forces the end-of-line branch below.
				if (tf.posRtf == posEnd - 1)
					tf.endLine = true;

				// While imageWriteWidth is still set, the first byte to get here skips the margin
				// test and clears the flag. A line therefore always takes at least one character,
				// even if that character is wider than the text area.
				if (tf.imageWriteWidth == true && tf.endLine == false)
				{
					tf.imageWriteWidth = false;
				}
				else if ((newLine == null && pp.curx + textWidth + tf.pageRi > pp.pageWidth - pp.pageMarginRight) || tf.endLine == true)
				{
					if (newLine == null)
					{
						//добавить в строку не увеличивая ее
						if (tf.spaceWrite == false)
						{
							// The first break snapshots the space count into kolSpace2;
							// kolSpaceResult takes it only when the page, paragraph or line is
							// ending.
							tf.spaceWrite = true;
							tf.kolSpace2 = tf.kolSpace;
						}
						if (tf.endPage == true || tf.endLinePar == true || tf.endLine == true)
						{
							tf.kolSpaceResult = tf.kolSpace2;
						}
						tf.kolSpace++;
					}

					// Closes open URL, background, underline and strike runs at the current x,
					// then restores color and rewinds posRtf before the line's draw commands are
					// appended.
					ProcessNextLine(tf, pp);
					SpecialBackColorProcessing(textWidth, tf, pp);
					UnderLineOrStriketrough(tf, pp);
					WriteTextColor(newLine, tf, pp, c);
					SpaceOrCharacterEscape(newLine, tf, posEnd);
					if (newLine != null)
					{
						newLine.Add(Line_StartPdfDraw(tf, pp, c));
						newLine.Add(Line_StopPdfDraw(tf, pp));
					}
					tf.spaceWidth = tf.kolSpaceResult;

					// A break inside the range marks the following lines as secondary; the
					// end-of-range path below sets First again.
					if (tf.endLine == false)
						tf.firstLine = eFirsLineInPage.Secondary;
					return 1;
				}

				// Line height follows the font size at the top of arFs, but only once a shape or
				// shape group has closed before this byte.
				if (tf.shpGrpPosClose < tf.posRtf || tf.shpPosClose < tf.posRtf)
				{
					if (tf.maxHeigthLine < ((PosStruct)tf.arFs[tf.arFs.Count - 1]).item)
						tf.maxHeigthLine = ((PosStruct)tf.arFs[tf.arFs.Count - 1]).item;
				}


				// maxUpAdd and maxDnAdd keep the highest and lowest values seen at the top of
				// arUpDn on this line.
				if (tf.maxUpAdd < ((PosStruct)tf.arUpDn[tf.arUpDn.Count - 1]).item)
					tf.maxUpAdd = ((PosStruct)tf.arUpDn[tf.arUpDn.Count - 1]).item;
				if (tf.maxDnAdd > ((PosStruct)tf.arUpDn[tf.arUpDn.Count - 1]).item)
					tf.maxDnAdd = ((PosStruct)tf.arUpDn[tf.arUpDn.Count - 1]).item;


				// Width is committed only after the margin test, so a byte that breaks the line
				// leaves curx at the end of the previous byte.
				pp.curx += textWidth;
				tf.widthIdle += textWidth;

				if (tf.nestingLastRow != tf.nesting)
				{
					tf.nestingNeedAddLine = true;
					tf.nestingLastRow = -1;
				}

				// Exactly one writer emits the byte, tried in this order: buffered symbol, escaped
				// delimiter, Unicode glyph, hex symbol, then the raw byte.
				if (WriteSymbolPdf(ref textWidth, xref, newLine, unicodeHex, tf, pp, ts, c, f) == true)
				{
				}
				else if (WriteEscapedChar(rtfByte, newLine, tf) == true)
				{
				}
				else if (WriteUnicodeGlyph(xref, newLine, tf, pp, ts, c, f) == true)
				{
				}
				else if (WriteHexSymbol(xref, newLine, unicodeHex, tf, pp, ts, c, f) == true)
				{
				}
				else
				{
					WriteChar(xref, rtfByte, newLine, unicodeHex, tf, pp, ts, c, f);
				}
			}
			// Same closing steps as the break path, except posRtf is not rewound, and widthIdle
			// and firstLine are reset for the next call.
			tf.spaceWidth = tf.kolSpaceResult;

			ProcessNextLine(tf, pp);
			SpecialBackColorProcessing(textWidth, tf, pp);
			UnderLineOrStriketrough(tf, pp);
			WriteTextColor(newLine, tf, pp, c);
			if (newLine != null)
			{
				newLine.Add(Line_StartPdfDraw(tf, pp, c));
				newLine.Add(Line_StopPdfDraw(tf, pp));
			}
			tf.spaceWidth = tf.kolSpaceResult;
			tf.widthIdle = 0;
			tf.firstLine = eFirsLineInPage.First;
			return 2;
		}

		/// <summary>
		/// Decides where the next line starts. With a recorded word end, posRtf jumps back to that
		/// space, and the next call steps past it at its start. With no word end and no spaces
		/// counted, the write pass moves back one byte; the next call's skip then lands on this
		/// same byte, so it opens the next line instead of being lost.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SpaceOrCharacterEscape(ByteClass newLine, TextFormat tf, int posEnd)
		{
			if (tf.posEndWordRtf != 0)
			{
				if (tf.posRtf < posEnd)
				{
					tf.posRtf = tf.posEndWordRtf;
				}
			}
			else
			{
				if (tf.nesting > 0 && tf.kolSpaceResult == 0)
					tf.widthIdle = 0;
				if (tf.kolSpaceResult == 0 && newLine != null)
				{
					tf.posRtf--;

				}
			}
		}

		/// <summary>
		/// Tracks the last word boundary. Any byte except one whose raw and hex values are both 32
		/// ends a space run, and its x becomes posEndWordPdf. A space, raw or hex, or a line end
		/// records posRtf as posEndWordRtf, which SpaceOrCharacterEscape uses to carry the whole
		/// word onto the next line.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UpdateWordEnd(XRef xref, byte[] rtfByte, TextFormat tf, PageProperties pp, ByteClass newLine, Fonts f, Colors c, byte[] unicodeHex)
		{
			if (rtfByte[tf.posRtf] != 32 || ReadHex(unicodeHex, 2, 2) != 32)
			{
				tf.spaceWrite = false;
				tf.posEndWordPdf = pp.curx;
				tf.kolSpaceResult = tf.kolSpace2;
			}
			if (rtfByte[tf.posRtf] == 32 || ReadHex(unicodeHex, 2, 2) == 32 || tf.endLine == true)
			{
				if (tf.kolSpaceResult == 0)
				{
					tf.posEndWordRtf--;
				}
				tf.posEndWordRtf = tf.posRtf;
				if (tf.spaceWrite == false)
					tf.widthIdle = 0;

			}
		}

		/// <summary>
		/// writeProp false means WriteFontProperties has already emitted a font for this run. The
		/// color is written and the flag is raised, so font and color are written again afterwards.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void WriteTextColor(ByteClass newLine, TextFormat tf, PageProperties pp, Colors c)
		{
			if (tf.writeProp == false)
			{
				if (newLine != null)
					newLine.Add(TextColor(c, pp, tf));
				tf.writeProp = true;
			}
		}

		/// <summary>
		/// Splits open underline and strike runs (item 1) at the line end. Each is marked 3,
		/// underline runs take their color from the top of arColor, and a new open run with the
		/// same epos starting at the left margin is appended. Walking backward from the original
		/// last index means the appended runs are never revisited in this call.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void UnderLineOrStriketrough(TextFormat tf, PageProperties pp)
		{
			for (int j = tf.arUline.Count - 1; j >= 0; j--)
			{
				if (((PosStruct)tf.arUline[j]).item == 1)
				{
					((PosStruct)tf.arUline[j]).item = 3;
					((PosStruct)tf.arUline[j]).item2 = ((PosStruct)tf.arColor[tf.arColor.Count - 1]).item;
					tf.arUline.Add(new PosStruct(pp.pageMarginLeft, ((PosStruct)tf.arUline[j]).epos, 1, 0));
				}
			}
			for (int j = tf.arStrike.Count - 1; j >= 0; j--)
			{
				if (((PosStruct)tf.arStrike[j]).item == 1)
				{
					((PosStruct)tf.arStrike[j]).item = 3;
					tf.arStrike.Add(new PosStruct(pp.pageMarginLeft, ((PosStruct)tf.arStrike[j]).epos, 1, 0));
				}
			}
		}

		/// <summary>
		/// Closes the open background run on both brushes, where a dposx of 0 marks a run still
		/// open. The first brush ends at pp.curx and the second at the last word end plus dw; e.g.
		/// bposx 100, posEndWordPdf 300 and dw 6 give dposx 206. An entry with the same color and
		/// posClose is appended for the next line.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SpecialBackColorProcessing(float dw, TextFormat tf, PageProperties pp)
		{
			// Find back color
			if (((ColorBkStruct)tf.arColorBk[LastColorBkIndex(tf)]).dposx == 0)
			{
				((ColorBkStruct)tf.arColorBk[LastColorBkIndex(tf)]).dposx = pp.curx - ((ColorBkStruct)tf.arColorBk[LastColorBkIndex(tf)]).bposx;

				ColorBkStruct cb2 = new ColorBkStruct(((ColorBkStruct)tf.arColorBk[LastColorBkIndex(tf)]).color, 10000, 0, 0, 0, 0, ((ColorBkStruct)tf.arColorBk[LastColorBkIndex(tf)]).posClose);
				tf.arColorBk.Add(cb2);
			}
			// делаем тоже самое для второго Brush
			if (((ColorBkStruct)tf.arColorBk2[LastColorBk2Index(tf)]).dposx == 0)
			{
				((ColorBkStruct)tf.arColorBk2[LastColorBk2Index(tf)]).dposx = tf.posEndWordPdf + dw -
					((ColorBkStruct)tf.arColorBk2[LastColorBk2Index(tf)]).bposx;

				ColorBkStruct cb2 = new ColorBkStruct(((ColorBkStruct)tf.arColorBk2[LastColorBk2Index(tf)]).color, 10000, 0, 0, 0, 0, ((ColorBkStruct)tf.arColorBk2[LastColorBk2Index(tf)]).posClose);
				tf.arColorBk2.Add(cb2);
			}
		}

		/// <summary>
		/// If the last URL area closes after posRtf it is still open, so its end x and height are
		/// set from this line.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ProcessNextLine(TextFormat tf, PageProperties pp)
		{
			if (((UrlStruct)tf.arUrlAddres[tf.arUrlAddres.Count - 1]).posClose > tf.posRtf)
			{
				((UrlStruct)tf.arUrlAddres[tf.arUrlAddres.Count - 1]).eposx = pp.curx;
				((UrlStruct)tf.arUrlAddres[tf.arUrlAddres.Count - 1]).eposy = tf.maxHeigthLine;
				if (tf.maxImageHeigth > 0)
					((UrlStruct)tf.arUrlAddres[tf.arUrlAddres.Count - 1]).yImg = tf.maxImageHeigth;
			}
		}

		/// <summary>
		/// Fallback writer: copies the raw byte into the literal string and clears the symbol
		/// flags. In the measuring pass it only clears the flags.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void WriteChar(XRef xref, byte[] rtfByte, ByteClass newLine, byte[] unicodeHex, TextFormat tf, PageProperties pp, CTextStyle ts, Colors c, Fonts f)
		{
			if (newLine != null)
			{
				newLine.Add(rtfByte[tf.posRtf]);
			}

			tf.symbolHexWrite = false;
			tf.symbolWrite = false;
		}

		/// <summary>
		/// Emits a symbol already converted into tf.symbolPdf and empties that buffer so it is not
		/// written twice.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool WriteSymbolPdf(ref float textWidth, XRef xref, ByteClass newLine, byte[] unicodeHex, TextFormat tf, PageProperties pp, CTextStyle ts, Colors c, Fonts f)
		{
			if (tf.symbolWrite == true)
			{
				if (newLine != null)
				{
					newLine.Add(tf.symbolPdf);
				}
				tf.symbolPdf.Clear();
				tf.symbolHexWrite = false;
				tf.symbolWrite = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// PDF literal strings need a backslash before parentheses and backslash, and the other
		/// listed bytes get the same prefix. In the measuring pass the byte is still claimed, so no
		/// later writer runs.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool WriteEscapedChar(byte[] rtfByte, ByteClass newLine, TextFormat tf)
		{
			if (rtfByte[tf.posRtf] == '(' || rtfByte[tf.posRtf] == ')' || rtfByte[tf.posRtf] == '{' || rtfByte[tf.posRtf] == '}' || rtfByte[tf.posRtf] == '\\' || rtfByte[tf.posRtf] == '[' || rtfByte[tf.posRtf] == ']' || rtfByte[tf.posRtf] == '<' || rtfByte[tf.posRtf] == '>' || rtfByte[tf.posRtf] == '%' || rtfByte[tf.posRtf] == ')')
			{
				if (newLine != null)
				{
					newLine.Add("\\");
					tf.symbolWrite = false;
					newLine.Add(rtfByte[tf.posRtf]);
					return true;
				}
				else
					return true;
			}
			return false;
		}

		/// <summary>
		/// Writes the hex-coded symbol as an octal escape inside the literal string; e.g. code 233
		/// becomes \351.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool WriteHexSymbol(XRef xref, ByteClass newLine, byte[] unicodeHex, TextFormat tf, PageProperties pp, CTextStyle ts, Colors c, Fonts f)
		{
			if (tf.symbolHexWrite == true)
			{
				if (newLine != null)
				{
					int kod_Symbol = ReadHex(unicodeHex, 2, 2);
					if (tbl.arTrow.Count > 0)
						tbl.Clear();

					newLine.Add("\\");
					newLine.Add(System.Convert.ToString(kod_Symbol, 8));
				}
				tf.symbolHexWrite = false;
				tf.symbolWrite = false;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Writes a Unicode character by glyph index. The open literal string is ended with Tj and
		/// 0 0 Td, the index goes out as four hex digits in a TJ array, and a new string is opened;
		/// e.g. glyph 36 gives &lt;0024&gt;. A missing glyph writes nothing but still resets the
		/// Unicode state so the next byte is handled normally.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool WriteUnicodeGlyph(XRef xref, ByteClass newLine, TextFormat tf, PageProperties pp, CTextStyle ts, Colors c, Fonts f)
		{
			if (tf.symbolUnicod == true)
			{
				int kod_Symbol = 0;
				if (newLine != null)
				{
					FontOne fo = (FontOne)f.GetFontByNum(xref, tf, ts);
					int[] posint = null;
					posint = fo.ttfParser.GetGlyph(tf.valueUnicod);		// get unicode to index font
					if (posint == null)
					{
						tf.symbolUnicod = false;
						tf.valueUnicod = -1;	// defult - next procesing symbol
						tf.unicodeWrite = 0;
						tf.symbolUnicodDeleteNext = true;
						return true;
					}
					else
					{
						kod_Symbol = posint[0];
						newLine.Add(") Tj 0 0 Td [<");
					}

					newLine.Add(kod_Symbol.ToString("x4"));
					newLine.Add(">] TJ (");
				}
				tf.symbolUnicod = false;
				tf.valueUnicod = -1;	// defult - next procesing symbol
				tf.unicodeWrite = 0;
				tf.symbolUnicodDeleteNext = true;

				if (tf.writeProp == false)
				{
					if (newLine != null)
						newLine.Add(TextColor(c, pp, tf));
					tf.writeProp = true;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Emits the font operator once per run: writeProp is cleared here and raised again by
		/// WriteTextColor or WriteUnicodeGlyph. While a footnote is being written, an offset into
		/// newLine is added to the last footnote's arPos.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void WriteFontProperties(XRef xref, byte[] rtfByte, ByteClass newLine, byte[] unicodeHex, TextFormat tf, CTextStyle ts, PageProperties pp, Fonts f, Colors c)
		{
			if (tf.writeProp == true && tf.endLine == false)
			{
				tf.writeProp = false;
				if (tf.fontNamePdf.len == 0)
					tf.fontNamePdf = ((FontOne)f.GetFontByNum(xref, tf, ts)).fnamePdf;

				if (newLine != null)
				{
					newLine.Add(Font(xref, f, c, tf, pp, ts));		// check font extists or added it
																// Fix if have a row footnote
					if (tf.FootnoteWrite)
						((FootNote)tf.arFootnote[tf.arFootnote.Count - 1]).arPos.Add(newLine.len - 6);
				}
			}
		}

		/// <summary>
		/// Sets textWidth for the byte. A Unicode character takes its glyph advance times the font
		/// size over 1000 (500 at size 12 gives 6) and is recorded in the font's HTKeys the first
		/// time it appears. Other bytes use GetCharWidth. Returning true drops the character.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool ProcessUnicodeCharWidth(ref float textWidth, XRef xref, byte[] rtfByte, byte[] unicodeHex, TextFormat tf, PageProperties pp, CTextStyle ts, Fonts f)
		{
			int[] posint = null;
			if (tf.endLine == false)
			{
				if (tf.symbolUnicod == true)
				{
					tf.unicodeWrite = 1;
					Hashtable unicodeWord;
					byte[] indexByte = null;
					posint = null;
					FontOne fo = (FontOne)f.GetFontByNum(xref, tf, ts);
					unicodeWord = fo.HTKeys;
					if (fo.ttfParser == null)
					{
						tf.unicodeWrite = 0;
						tf.symbolUnicod = false;
						tf.symbolUnicodDeleteNext = true;
						return true;

					}

					posint = fo.ttfParser.GetGlyph(tf.valueUnicod);		// get unicode from text
					if (posint == null)
					{
						DetermineWidthCharFromSimilarFont(xref, ref posint, ref fo, ref f, ref ts, ref tf);
						if (posint == null)
						{
							tf.unicodeWrite = 0;
							tf.symbolUnicod = false;
							tf.symbolUnicodDeleteNext = true;
							return true;
						}
						return true;
					}
					int posintZero = posint[0];
					fo.ttfParser.CreateSubset(indexByte, true);						// create subset

					if (unicodeWord.ContainsKey(posintZero) == false)
					{
						unicodeWord[posintZero] = new int[] { posintZero, posint[1], tf.valueUnicod };
					}
					textWidth = (float)posint[1] * (float)((PosStruct)tf.arFs[tf.arFs.Count - 1]).item / 1000f;
				}
				else
				{
					if (tf.symbolHexWrite)
					{
						int test_value = ReadHex(unicodeHex, 2, 2);
						textWidth = GetCharWidth((byte)test_value, tf, f);
					}
					else if (tf.symbolWrite)
					{
						textWidth = 0;
						for (int j = 0; j < tf.symbolPdf.len; j++)
						{
							if (tf.symbolPdf.b[j] == '%' && j == 0)
							{
								// A buffered symbol starting with '%' counts as two '0' widths,
								// and a leading backslash is not counted.
								textWidth += 2 * GetCharWidth(48, tf, f);	// add two byte
								break;
							}
							if (tf.symbolPdf.b[j] != '\\' || j != 0)
								textWidth += GetCharWidth(tf.symbolPdf.b[j], tf, f);
						}
					}
					else
					{
						byte byteb = rtfByte[tf.posRtf];
						textWidth = GetCharWidth(byteb, tf, f);
					}
				}
				// th is a percentage, so a width of 6 at th 80 becomes 4.8. The expansion from
				// arExpnd is then added, and the width is divided by 1.6 when the top of
				// arSuperSub is not 1.
				textWidth = textWidth * tf.th / 100;

				if (((PosStruct)tf.arExpnd[tf.arExpnd.Count - 1]).item != 0)
				{
					textWidth += ((PosStruct)tf.arExpnd[tf.arExpnd.Count - 1]).item;
				}

				if (((PosStruct)tf.arSuperSub[tf.arSuperSub.Count - 1]).item != 1)
				{
					textWidth = textWidth / (float)1.6;
				}
			}
			return false;
		}

		/// <summary>
		/// Uppercases the byte in rtfByte itself while caps is on, so later steps and any later
		/// read of these bytes see the capital.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void ApplyCapitals(byte[] rtfByte, TextFormat tf)
		{
			// all capitals
			if (((PosStruct)tf.arCaps[tf.arCaps.Count - 1]).item == 1)
			{
				char cchar = (char)rtfByte[tf.posRtf];
				char capitalChar = Convert.ToChar(cchar.ToString().ToUpper());
				rtfByte[tf.posRtf] = (byte)Convert.ToInt16(capitalChar);
			}
		}

		/// <summary>
		/// Opens a background run on both brushes. A bposx of 0 means the run has not started, so
		/// the first byte sets its x and y and a height of -maxHeigthLine.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void MarkBackColorStart(TextFormat tf, PageProperties pp)
		{
			// Find back color
			if (((ColorBkStruct)tf.arColorBk[LastColorBkIndex(tf)]).bposx == 0)
			{
				((ColorBkStruct)tf.arColorBk[LastColorBkIndex(tf)]).bposx = pp.curx;
				((ColorBkStruct)tf.arColorBk[LastColorBkIndex(tf)]).bposy = pp.cury;
				((ColorBkStruct)tf.arColorBk[LastColorBkIndex(tf)]).dposy = -tf.maxHeigthLine;
			}

			// делаем тоже самое для второго Brush
			if (((ColorBkStruct)tf.arColorBk2[LastColorBk2Index(tf)]).bposx == 0)
			{
				((ColorBkStruct)tf.arColorBk2[LastColorBk2Index(tf)]).bposx = pp.curx;
				((ColorBkStruct)tf.arColorBk2[LastColorBk2Index(tf)]).bposy = pp.cury;
				((ColorBkStruct)tf.arColorBk2[LastColorBk2Index(tf)]).dposy = -tf.maxHeigthLine;
			}
		}

		/// <summary>
		/// Copies the image data from posRtf up to ePosRtf, minus CR, LF and zero bytes, into the
		/// last ImgStruct and moves posRtf past it. In the measuring pass Image gets new XRef and
		/// Pictures objects, so the real ones are untouched. Inline images advance curx, and
		/// floating shapes are placed from the shp offsets.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private bool ProcessImage(ref float textWidth, XRef xref, byte[] rtfByte, ByteClass newLine, ByteClass topText, TextFormat tf, PageProperties pp, CTextStyle ts, Pictures img)
		{
			if (tf.imageWrite == true && tf.arImage.Count > 0)	// write only last image
			{
				((ImgStruct)tf.arImage[tf.arImage.Count - 1]).sPosRtf = tf.posRtf;
				while (((ImgStruct)tf.arImage[tf.arImage.Count - 1]).ePosRtf > tf.posRtf)
				{
					if (rtfByte[tf.posRtf] != (byte)'\x0d' && rtfByte[tf.posRtf] != (byte)'\x0a' && rtfByte[tf.posRtf] != 13 &
						rtfByte[tf.posRtf] != 0)
						((ImgStruct)tf.arImage[tf.arImage.Count - 1]).image.Add(rtfByte[tf.posRtf]);
					tf.posRtf++;
				}
				tf.imageWrite = false;
				if (newLine == null)
				{
					Image(new XRef(), new Pictures(new XRef()), tf, pp, ts);
				}
				// Image may have emptied arImage, in which case nothing is left to place.
				if (tf.arImage.Count == 0)
					return true;

				if (tf.shpPosClose < tf.posRtf)
				{
					pp.curx += ((ImgStruct)tf.arImage[tf.arImage.Count - 1]).dposx;
				}
				else
				{
					((ImgStruct)tf.arImage[tf.arImage.Count - 1]).bposx = pp.pageMarginLeft + tf.shpLeft;
					((ImgStruct)tf.arImage[tf.arImage.Count - 1]).bposy = pp.cury - tf.shpBottom;
					((ImgStruct)tf.arImage[tf.arImage.Count - 1]).dposx = tf.shpRight - tf.shpLeft;
					((ImgStruct)tf.arImage[tf.arImage.Count - 1]).dposy = -tf.shpTop + tf.shpBottom;
				}

				// While imageWriteWidth is set, the image is placed without a margin test.
				if (tf.imageWriteWidth == true)
				{
					if (newLine != null)
					{
						if (tf.shpwr==3)
							topText.Add(Image(xref, img, tf, pp, ts));
						else
							newLine.Add(Image(xref, img, tf, pp, ts));
					}
					if (tf.shpPosClose <= tf.posRtf || tf.shpwr==1)
					{
						if (tf.arImage.Count > 0 && tf.maxImageHeigth < ((ImgStruct)tf.arImage[tf.arImage.Count - 1]).dposy)
							tf.maxImageHeigth = ((ImgStruct)tf.arImage[tf.arImage.Count - 1]).dposy;
						tf.imageWriteWidth = false;
					}
					return true;
				}

				// On overflow, curx is restored, the image width becomes textWidth, and posRtf is
				// moved back relative to startPosRtfImage. Returning false then lets the caller
				// reach its end-of-line branch.
				if (pp.curx + tf.pageRi > pp.pageWidth - pp.pageMarginRight)
				{
					pp.curx -= ((ImgStruct)tf.arImage[tf.arImage.Count - 1]).dposx;
					textWidth = ((ImgStruct)tf.arImage[tf.arImage.Count - 1]).dposx;
					tf.posEndWordRtf = tf.startPosRtfImage - 6;
					tf.posRtf = tf.startPosRtfImage - 6;
					tf.endLine = true;
					tf.endLinePar = true;
					tf.imageWriteWidth = false;
				}
				else
				{
					if (tf.shpPosClose <= tf.posRtf|| tf.shpwr == 1)
					{
						if (tf.arImage.Count > 0 && tf.maxImageHeigth < ((ImgStruct)tf.arImage[tf.arImage.Count - 1]).dposy)
							tf.maxImageHeigth = ((ImgStruct)tf.arImage[tf.arImage.Count - 1]).dposy;
					}

					if (newLine != null)
					{
						if (tf.shpwr == 3)
							topText.Add(Image(xref, img, tf, pp, ts));
						else
							newLine.Add(Image(xref, img, tf, pp, ts));
					}

					tf.imageWriteWidth = false;
					return true;
				}
			}
			return false;
		}
	}
}
