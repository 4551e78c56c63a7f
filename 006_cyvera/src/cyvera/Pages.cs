/*
 * Indexes the brace groups of an RTF byte buffer, then prepares the page, section, font, colour
 * and default formatting state that later parsing relies on. FirstView runs BracketJumper first,
 * and the other helpers use the open and close positions it stores in tf to find where the current
 * group ends. A first scan reads the style sheet, font table, colour table, section breaks, paper
 * size, margins and indents. It then seeds the formatting lists and parses each header and footer
 * group into its own stream. Finally it resets the position, section and page counters so that the
 * main parse can start from the top.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace cyvera
{
	/// <summary>
	/// ClassInterfaceType.None stops COM from generating a class interface for Pages.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class Pages
	{
		/// <summary>
		/// Returns the index of the (depth+1)-th group whose close slot is still 0, counting from
		/// the first. For example, with groups opened at slots 0, 1 and 2, slot 1 already closed
		/// and depth 1, it skips slot 0 and returns slot 2, the innermost open group. It returns 0
		/// if fewer groups are open.
		/// </summary>
		private int FindEndBracket(int depth, TextFormat tf)
		{
			for (int i = 0; i < tf.arPosCloseBrackets.Count; i++)
			{
				if ((int)tf.arPosCloseBrackets[i] == 0)
				{
					depth--;
				}
				if (depth == -1)
				{
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// Records where each '{' opens and where its matching '}' closes, as parallel lists
		/// indexed in the order the groups open. It returns the position where the scan stopped.
		/// </summary>
		private int BracketJumper(byte[] data, TextFormat tf)
		{
			tf.arPosOpenBrackets.Clear();
			tf.arPosCloseBrackets.Clear();
			// Slot 0 stands for the group opened at byte 0. A close position of 0 means "not yet
			// closed", which works because no '}' at byte 0 is ever recorded.
			tf.arPosOpenBrackets.Add(0);
			tf.arPosCloseBrackets.Add(0);
			int openCount = 1;
			int closeCount = 0;
			int i = 0;
			// The scan stops once the root group has closed (open and close counts are equal) or
			// the data runs out.
			while (openCount != closeCount && i < data.Length)
			{
				i++;
				if (i > data.Length - 1)
				{
					break;
				}
				// A \binN control word is followed by N raw bytes, which may contain braces or
				// backslashes, so they are jumped over instead of scanned.
				if (i + 3 < data.Length && data[i] == 92 && data[i + 1] == 98 && data[i + 2] == 105 && data[i + 3] == 110)
				{
					i += 4;
					// On return, i sits on the last digit of N; it is -1 if no digit follows.
					int binLength = ConvertStringOfByteToInt(data, ref i);
					i++;
					while (i < data.Length && data[i] == 32)
					{
						i++;
					}
					// A length below -1, or one that would run past the end, stops the scan.
					if (binLength < -1 || binLength > data.Length - i)
					{
						i = data.Length;
						break;
					}
					// Lands on the last payload byte, so the loop's i++ moves to the first byte
					// after it. For "\bin3 abc}", i moves from '3' past the space to 'a', then to
					// 'c', and the next step reads '}'.
					i += binLength - 1;
					continue;
				}
				// A backslash escapes the following byte, so an escaped \{ or \} is not counted as
				// a group boundary.
				if (data[i] == 92)
				{
					i++;
					continue;
				}
				if (data[i] == 125)
				{
					closeCount++;
					// openCount - closeCount is how many groups stay open after this one closes.
					// FindEndBracket uses it to pick the innermost open slot.
					tf.arPosCloseBrackets[FindEndBracket(openCount - closeCount, tf)] = i;
				}
				if (data[i] == 123)
				{
					tf.arPosOpenBrackets.Add(i);
					tf.arPosCloseBrackets.Add(0);
					openCount++;
				}
			}
			// Groups left unclosed at the end of the data are treated as ending at data.Length.
			for (int j = 0; j < tf.arPosCloseBrackets.Count; j++)
			{
				if ((int)tf.arPosCloseBrackets[j] == 0)
				{
					tf.arPosCloseBrackets[j] = data.Length;
				}
			}
			return i;
		}

		/// <summary>
		/// Returns the close position of the innermost group that encloses position m. It starts
		/// from the group opened last, steps back to the first one opened before m, and then keeps
		/// stepping back until a group's close lies after m.
		/// </summary>
		private int FindPositionEndOfCurrentGroup(TextFormat tf, int m)
		{
			int index = 0;
			for (index = tf.arPosOpenBrackets.Count - 1; index >= 0; index--)
			{
				if ((int)tf.arPosOpenBrackets[index] < m)
				{
					for (; index >= 0; index--)
					{
						if ((int)tf.arPosCloseBrackets[index] > m)
						{
							return (int)tf.arPosCloseBrackets[index];
						}
					}
					break;
				}
			}
			return (int)tf.arPosCloseBrackets[index];
		}

		/// <summary>
		/// Copies one token from data, starting at j (normally a backslash), into a ByteClass of at
		/// most 24 bytes.
		/// </summary>
		private ByteClass SavePicsXml(byte[] data, ref int j)
		{
			int maxLength = 25;
			ByteClass word = new ByteClass();
			bool spaceFound = false;
			int count = 0;
			for (count = 0; j < data.Length; j++)
			{
				// After two bytes, the token ends at a brace, a backslash, CR, LF, or the length
				// cap. It also ends after a space has been taken in (the space is kept), or after
				// four bytes when the second byte is 39, as in \'xx.
				if ((count > 1 && (data[j] == 123 || data[j] == 125 || data[j] == 92 || data[j] == 10 || data[j] == 13 || count >= maxLength - 1)) || spaceFound || (word.b[1] == 39 && count == 4))
				{
					break;
				}
				word.Add(data[j]);
				if (data[j] == 32 && count > 1)
				{
					spaceFound = true;
				}
				// A backslash followed by '{', '}' or '\' is a two-byte escaped symbol, so the
				// token ends right after it.
				if ((count == 1 && data[j] == 123) || (count == 1 && data[j] == 125) || (count == 1 && data[j] == 92))
				{
					break;
				}
				count++;
			}
			// j is moved back so that the caller's own increment lands on the byte that ended the
			// token.
			j--;
			return word;
		}

		/// <summary>
		/// For type 0, the margin of streamHeaderf is used when that stream holds data, otherwise
		/// the margin of streamHeader. For any other type, only streamHeader's margin applies. The
		/// result is 0 when the chosen stream is empty.
		/// </summary>
		private float GetAddMarginForHeaderFooter(int type, int index, TextFormat tf)
		{
			float margin = 0f;
			if (type == 0)
			{
				if (((HeaderFooterStruct)tf.HeaderFooter[index]).streamHeaderf.len > 0)
				{
					margin = ((HeaderFooterStruct)tf.HeaderFooter[index]).addHeaderfMargin;
				}
				else if (((HeaderFooterStruct)tf.HeaderFooter[index]).streamHeader.len > 0)
				{
					margin = ((HeaderFooterStruct)tf.HeaderFooter[index]).addHeaderMargin;
				}
			}
			else if (((HeaderFooterStruct)tf.HeaderFooter[index]).streamHeader.len > 0)
			{
				margin = ((HeaderFooterStruct)tf.HeaderFooter[index]).addHeaderMargin;
			}
			return margin;
		}

		/// <summary>
		/// Makes section j's stored margins and page size the current page values in pp.
		/// </summary>
		private void CrapForMicrosoftPages(int j, PageProperties pp)
		{
			pp.pageMarginBottom = (float)pp.arPageMarginBottom[j];
			pp.pageMarginTop = (float)pp.arPageMarginTop[j];
			pp.pageMarginRight = (float)pp.arPageMarginRight[j];
			pp.pageMarginLeft = (float)pp.arPageMarginLeft[j];
			pp.pageWidth = (float)pp.arPageWidth[j];
			pp.pageHeight = (float)pp.arPageHeight[j];
		}

		/// <summary>
		/// Parses the unsigned decimal digits starting at j. If j is out of range or not on a
		/// digit, it returns -1 and leaves j unchanged. Otherwise j ends on the last digit, so for
		/// "720}" the value is 720 and j moves forward by 2.
		/// </summary>
		private int ConvertStringOfByteToInt(byte[] data, ref int j)
		{
			int length = 0;
			int value = 0;
			if (j < 0 || j >= data.Length || data[j + length] < 48 || data[j + length] > 57)
			{
				return -1;
			}
			while (j + length < data.Length && data[j + length] >= 48 && data[j + length] <= 57)
			{
				value *= 10;
				value += data[j + length] - 48;
				length++;
			}
			j += length - 1;
			return value;
		}

		/// <summary>
		/// Returns true for bytes that can follow a control word name: space, braces, backslash,
		/// CR, LF, NUL, or a digit that starts its numeric parameter. This lets checks such as \fi
		/// match "\fi360" but not "\fidx".
		/// </summary>
		private bool isBorderChar(byte cc)
		{
			if (cc != 32 && cc != 123 && cc != 125 && cc != 92 && cc != 13 && cc != 10 && cc != 0)
			{
				switch (cc)
				{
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
					break;
				default:
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Replaces data with a copy that is len bytes longer; the added tail bytes are zero.
		/// </summary>
		private void ArrayByteExtension(ref byte[] data, int len)
		{
			byte[] extended = new byte[data.Length + len];
			for (int i = 0; i < data.Length; i++)
			{
				extended[i] = data[i];
			}
			data = extended;
		}

		/// <summary>
		/// Linear search for the boxed int j; returns its index or -1.
		/// </summary>
		private int SearchIndexOfNameFromSectField(int j, ArrayList arSects)
		{
			for (int i = 0; i < arSects.Count; i++)
			{
				if ((int)arSects[i] == j)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Inserts the bytes of b into rtfByte at index j, shifting the byte at j and everything
		/// after it right by b.len. An empty b leaves the buffer unchanged.
		/// </summary>
		private void SetSectNameInRtf(ref byte[] rtfByte, ByteClass b, int j)
		{
			int oldLength = rtfByte.Length;
			int count = b.len;
			if (count == 0)
			{
				return;
			}
			ArrayByteExtension(ref rtfByte, b.len);
			int index = oldLength - 1;
			// Bytes are copied from the end backwards, so none is overwritten before it has moved.
			while (index >= j)
			{
				rtfByte[count + index] = rtfByte[index];
				index--;
			}
			// After the shift, index equals j-1, so b.b[k] is written to position j+k.
			while (count > 0)
			{
				rtfByte[index + count + 1] = b.b[count - 1];
				count--;
			}
			oldLength += count;
		}

		/// <summary>
		/// Returns two lowercase hex digits. For example, 200 gives 200/16 = 12, and 48+12 = 60 is
		/// above '9' (57), so it is remapped to 97+2 = 'c'; 200%16 = 8 gives '8', so the result is
		/// "c8".
		/// </summary>
		private string ConverByteToStringHex(byte b)
		{
			ByteClass hex = new ByteClass(10);
			hex.Add((byte)(b / 16 + 48));
			if (hex.b[0] > 57)
			{
				hex.b[0] = (byte)(97 + (hex.b[0] - 58));
			}
			hex.Add((byte)(b % 16 + 48));
			if (hex.b[1] > 57)
			{
				hex.b[1] = (byte)(97 + (hex.b[1] - 58));
			}
			return hex.ByteToString();
		}

		public void FirstView(ref byte[] rtfByte, ref int posEndRtf, TextFormat tf, PageProperties pp, PrivovanSoft.RtfToHtml.eOutputFormat convFormat, PrivovanSoft.RtfToHtml.CImageStyle imageStyle, ArrayList arImg, PrivovanSoft.RtfToHtml.CTagStyle tags, PrivovanSoft.RtfToHtml.CTextStyle ts, PrivovanSoft.RtfToHtml.CTableStyle tableStyle, ref int progress, bool useHEMInsteadOfSpan)
		{
			// All group-end lookups below depend on this index, so it must run before any of them.
			BracketJumper(rtfByte, tf);
			// The group enclosing byte 2 is the root group, so posEndRtf becomes the end of the
			// document body.
			posEndRtf = FindPositionEndOfCurrentGroup(tf, 2);
			// Section 0 starts from the current page values; each \sect found later appends a copy
			// of the previous section's values.
			pp.arPageMarginLeft.Add(pp.pageMarginLeft);
			pp.arPageMarginRight.Add(pp.pageMarginRight);
			pp.arPageMarginTop.Add(pp.pageMarginTop);
			pp.arPageMarginBottom.Add(pp.pageMarginBottom);
			pp.arPageWidth.Add(pp.pageWidth);
			pp.arPageHeight.Add(pp.pageHeight);
			tf.sectSbk.Add(3);
			int pos = 0;
			pp.curPage = -1;
			int endPos = posEndRtf;
			int minIndent = 1000000;
			int firstIndent = 0;
			int leftIndent = 0;
			// First pass: only bytes that start a control word are examined. The code reads up to
			// 11 bytes past pos.
			while (pos < endPos - 6)
			{
				if (rtfByte[pos] != 92)
				{
					pos++;
					continue;
				}
				// Matches \stylesheet. Inside its group, each control token is gathered into the
				// body of the style whose \sN number was seen last.
				if (rtfByte[pos + 1] == 115 && rtfByte[pos + 2] == 116 && rtfByte[pos + 3] == 121 && rtfByte[pos + 4] == 108 && rtfByte[pos + 5] == 101 && rtfByte[pos + 6] == 115 && rtfByte[pos + 7] == 104 && rtfByte[pos + 8] == 101 && rtfByte[pos + 9] == 101 && rtfByte[pos + 10] == 116 && isBorderChar(rtfByte[pos + 11]))
				{
					int groupEnd = FindPositionEndOfCurrentGroup(tf, pos);
					pos += 11;
					bool flag = true;
					ArrayList styleBodies = new ArrayList();
					ArrayList styleNumbers = new ArrayList();
					ByteClass temp = new ByteClass();
					ByteClass word = new ByteClass();
					while (pos < groupEnd)
					{
						if (rtfByte[pos] == 92)
						{
							word.Clear();
							word.Add(SavePicsXml(rtfByte, ref pos));
							// The first token opens the first style. If it is not \sN, that style
							// is numbered 0 and the token becomes the start of its body.
							if (flag)
							{
								if (word.b[1] == 115 && word.b[2] >= 48 && word.b[2] <= 57)
								{
									int j = 2;
									styleNumbers.Add(ConvertStringOfByteToInt(word.b, ref j));
									word.Clear();
								}
								else
								{
									styleNumbers.Add(0);
								}
								temp.Add(word);
								flag = false;
								continue;
							}
							// A later \sN closes the body collected so far and starts a new style
							// number.
							if (word.b[1] == 115 && word.b[2] >= 48 && word.b[2] <= 57)
							{
								int j2 = 2;
								ByteClass styleBytes = new ByteClass(temp.len + 1);
								styleBytes.Add(temp);
								styleBodies.Add(styleBytes);
								temp.Clear();
								styleNumbers.Add(ConvertStringOfByteToInt(word.b, ref j2));
								continue;
							}
							temp.Add(word);
							// A \* destination is skipped to the end of its group. pos is set one
							// before that end because the loop increments pos afterwards.
							if (word.b[1] == 42)
							{
								pos = FindPositionEndOfCurrentGroup(tf, pos);
								pos--;
							}
						}
						pos++;
					}
					// The body still being collected when the group ends belongs to the last style
					// number.
					ByteClass lastStyle = new ByteClass(temp.len + 1);
					lastStyle.Add(temp);
					styleBodies.Add(lastStyle);
					temp.Clear();
					for (; pos < groupEnd - 2; pos++)
					{
						if (rtfByte[pos] != 92 || rtfByte[pos + 1] != 115 || rtfByte[pos + 2] < 48 || rtfByte[pos + 2] > 57)
						{
							continue;
						}
						int numPos = pos + 2;
						int styleIndex = SearchIndexOfNameFromSectField(ConvertStringOfByteToInt(rtfByte, ref numPos), styleNumbers);
						if (styleIndex != -1)
						{
							SetSectNameInRtf(ref rtfByte, (ByteClass)styleBodies[styleIndex], pos - 1);
						}
						tf.posRtf = numPos;
						int len = ((ByteClass)styleBodies[styleIndex]).len;
						pos += len;
						posEndRtf += len;
					}
					BracketJumper(rtfByte, tf);
					posEndRtf = FindPositionEndOfCurrentGroup(tf, 2);
				}
				// Matches \fonttbl, but only when no font face was passed in through ts. For each
				// \fN entry it records the number, the \fcharset value and the plain-text name.
				if (ts.FontFace == "" && rtfByte[pos + 1] == 102 && rtfByte[pos + 2] == 111 && rtfByte[pos + 3] == 110 && rtfByte[pos + 4] == 116 && rtfByte[pos + 5] == 116 && rtfByte[pos + 6] == 98 && rtfByte[pos + 7] == 108 && isBorderChar(rtfByte[pos + 8]))
				{
					int fontTableEnd = FindPositionEndOfCurrentGroup(tf, pos);
					pos += 8;
					for (; pos < fontTableEnd; pos++)
					{
						// The test looks one byte ahead, so pos sits just before each \f
						// backslash.
						if (rtfByte[pos + 1] == 92 && rtfByte[pos + 2] == 102 && isBorderChar(rtfByte[pos + 3]))
						{
							pos += 3;
							int fontNumber = ConvertStringOfByteToInt(rtfByte, ref pos);
							int charset = 0;
							pos++;
							int fontEnd = FindPositionEndOfCurrentGroup(tf, pos);
							ByteClass fontNameBytes = new ByteClass(100);
							for (; pos < fontEnd; pos++)
							{
								// Nested {\* groups inside a font entry are skipped whole.
								if (rtfByte[pos] == 123 && rtfByte[pos + 1] == 92 && rtfByte[pos + 2] == 42)
								{
									pos = FindPositionEndOfCurrentGroup(tf, pos + 1);
								}
								else if (rtfByte[pos] == 92 && rtfByte[pos + 1] == 102 && rtfByte[pos + 2] == 99 && rtfByte[pos + 3] == 104 && rtfByte[pos + 4] == 97 && rtfByte[pos + 5] == 114 && rtfByte[pos + 6] == 115 && rtfByte[pos + 7] == 101 && rtfByte[pos + 8] == 116)
								{
									pos += 9;
									charset = ConvertStringOfByteToInt(rtfByte, ref pos);
								}
								else if (rtfByte[pos] == 92)
								{
									// Skips the rest of any other control word: its letters,
									// digits and ';'. Bytes that are not part of control words are
									// kept as the font name.
									for (; !isBorderChar(rtfByte[pos + 1]) || (rtfByte[pos + 1] >= 48 && rtfByte[pos + 1] <= 57) || rtfByte[pos + 1] == 59; pos++)
									{
									}
								}
								else
								{
									fontNameBytes.Add(rtfByte[pos]);
								}
							}
							structName fontEntry = new structName();
							fontEntry.fontName = fontNameBytes.ByteToString();
							fontEntry.charset = charset;
							// Stray braces, spaces and the ';' that ends the entry are trimmed
							// from both ends of the name.
							fontEntry.fontName = fontEntry.fontName.TrimStart('}');
							fontEntry.fontName = fontEntry.fontName.TrimStart(' ');
							fontEntry.fontName = fontEntry.fontName.TrimEnd(' ');
							fontEntry.fontName = fontEntry.fontName.TrimEnd('}');
							fontEntry.fontName = fontEntry.fontName.TrimEnd(';');
							fontEntry.fontName = fontEntry.fontName.TrimEnd(' ');
							// Each of the following IndexOf tests, when it matches, trims the name
							// with TrimEnd. TrimEnd removes any trailing run of characters from
							// the listed set, in any order, not only that exact sequence.
							char[] trimCyr = new char[4] { ' ', 'C', 'Y', 'R' };
							if (fontEntry.fontName.IndexOf(d.ad("IABDAFkAUgA=")) != -1)
							{
								fontEntry.fontName = fontEntry.fontName.TrimEnd(trimCyr);
							}
							char[] trimCe = new char[3] { ' ', 'C', 'E' };
							if (fontEntry.fontName.IndexOf(d.ad("IABDAEUA")) != -1)
							{
								fontEntry.fontName = fontEntry.fontName.TrimEnd(trimCe);
							}
							char[] trimGreek = new char[6] { ' ', 'G', 'R', 'E', 'E', 'K' };
							if (fontEntry.fontName.IndexOf(d.ad("IABHAFIARQBFAEsA")) != -1)
							{
								fontEntry.fontName = fontEntry.fontName.TrimEnd(trimGreek);
							}
							char[] trimTur = new char[4] { ' ', 'T', 'U', 'R' };
							if (fontEntry.fontName.IndexOf(d.ad("IABUAFUAUgA=")) != -1)
							{
								fontEntry.fontName = fontEntry.fontName.TrimEnd(trimTur);
							}
							char[] trimBaltic = new char[7] { ' ', 'B', 'A', 'L', 'T', 'I', 'C' };
							if (fontEntry.fontName.IndexOf(d.ad("IABCAEEATABUAEkAQwA=")) != -1)
							{
								fontEntry.fontName = fontEntry.fontName.TrimEnd(trimBaltic);
							}
							fontEntry.item = fontNumber;
							tf.arFontList.Add(fontEntry);
						}
					}
					// pos now sits at the end of the font table, so the remaining checks are
					// skipped for this step.
					continue;
				}
				// Matches \colortbl. Each ';' emits one colour entry, numbered from 0, as a
				// six-digit hex string. A leading ';' therefore gives index 0 with red, green and
				// blue all 0.
				if (rtfByte[pos + 1] == 99 && rtfByte[pos + 2] == 111 && rtfByte[pos + 3] == 108 && rtfByte[pos + 4] == 111 && rtfByte[pos + 5] == 114 && rtfByte[pos + 6] == 116 && rtfByte[pos + 7] == 98 && rtfByte[pos + 8] == 108)
				{
					pos += 9;
					int colorTableEnd = FindPositionEndOfCurrentGroup(tf, pos);
					int red = 0;
					int green = 0;
					int blue = 0;
					int colorIndex = 0;
					for (; pos <= colorTableEnd; pos++)
					{
						if (rtfByte[pos] == 92 && rtfByte[pos + 1] == 114 && rtfByte[pos + 2] == 101 && rtfByte[pos + 3] == 100 && isBorderChar(rtfByte[pos + 4]))
						{
							pos += 4;
							red = ConvertStringOfByteToInt(rtfByte, ref pos);
							// This assumes \red, \green and \blue follow each other directly. From
							// the last digit of red, +7 crosses the last digit and "\green" (6
							// bytes) to reach green's first digit, and +6 does the same for
							// "\blue".
							pos += 7;
							green = ConvertStringOfByteToInt(rtfByte, ref pos);
							pos += 6;
							blue = ConvertStringOfByteToInt(rtfByte, ref pos);
						}
						// For example, "\red255\green0\blue0;" adds "ff0000". The three values are
						// then reset for the next entry.
						if (rtfByte[pos] == 59)
						{
							structName colorEntry = new structName();
							colorEntry.fontName = ConverByteToStringHex((byte)red) + ConverByteToStringHex((byte)green) + ConverByteToStringHex((byte)blue);
							colorEntry.item = colorIndex;
							tf.arColorList.Add(colorEntry);
							colorIndex++;
							blue = (green = (red = 0));
						}
					}
				}
				// \sect starts a new section that inherits the previous section's margins and page
				// size; later paper and margin words overwrite them at index sectNumber.
				if (rtfByte[pos + 1] == 115 && rtfByte[pos + 2] == 101 && rtfByte[pos + 3] == 99 && rtfByte[pos + 4] == 116 && isBorderChar(rtfByte[pos + 5]))
				{
					tf.sectSbk.Add(3);
					tf.sectNumber++;
					float value = (float)pp.arPageMarginLeft[pp.arPageMarginLeft.Count - 1];
					pp.arPageMarginLeft.Add(value);
					value = (float)pp.arPageMarginRight[pp.arPageMarginRight.Count - 1];
					pp.arPageMarginRight.Add(value);
					value = (float)pp.arPageMarginTop[pp.arPageMarginTop.Count - 1];
					pp.arPageMarginTop.Add(value);
					value = (float)pp.arPageMarginBottom[pp.arPageMarginBottom.Count - 1];
					pp.arPageMarginBottom.Add(value);
					value = (float)pp.arPageWidth[pp.arPageWidth.Count - 1];
					pp.arPageWidth.Add(value);
					value = (float)pp.arPageHeight[pp.arPageHeight.Count - 1];
					pp.arPageHeight.Add(value);
				}
				// \sbknone sets the break type of the current section to 1; otherwise it keeps the
				// default of 3.
				if (rtfByte[pos + 1] == 115 && rtfByte[pos + 2] == 98 && rtfByte[pos + 3] == 107 && rtfByte[pos + 4] == 110 && rtfByte[pos + 5] == 111 && rtfByte[pos + 6] == 110 && rtfByte[pos + 7] == 101 && isBorderChar(rtfByte[pos + 8]))
				{
					pos += 8;
					tf.sectSbk[tf.sectSbk.Count - 1] = 1;
				}
				else if (rtfByte[pos + 1] == 112 && rtfByte[pos + 2] == 97 && rtfByte[pos + 3] == 112 && rtfByte[pos + 4] == 101 && rtfByte[pos + 5] == 114 && rtfByte[pos + 6] == 104 && isBorderChar(rtfByte[pos + 7]))
				{
					pos += 7;
					// RTF sizes are in twips. Integer division by 20 gives points, so \paperh15840
					// becomes 792.
					pp.pageHeight = ConvertStringOfByteToInt(rtfByte, ref pos) / 20;
					pp.arPageHeight[tf.sectNumber] = pp.pageHeight;
				}
				else if (rtfByte[pos + 1] == 112 && rtfByte[pos + 2] == 97 && rtfByte[pos + 3] == 112 && rtfByte[pos + 4] == 101 && rtfByte[pos + 5] == 114 && rtfByte[pos + 6] == 119 && isBorderChar(rtfByte[pos + 7]))
				{
					pos += 7;
					pp.pageWidth = ConvertStringOfByteToInt(rtfByte, ref pos) / 20;
					pp.arPageWidth[tf.sectNumber] = pp.pageWidth;
				}
				else if (rtfByte[pos + 1] == 109 && rtfByte[pos + 2] == 97 && rtfByte[pos + 3] == 114 && rtfByte[pos + 4] == 103 && rtfByte[pos + 5] == 108 && isBorderChar(rtfByte[pos + 6]))
				{
					pos += 6;
					pp.pageMarginLeft = ConvertStringOfByteToInt(rtfByte, ref pos) / 20;
					pp.arPageMarginLeft[tf.sectNumber] = pp.pageMarginLeft;
				}
				else if (rtfByte[pos + 1] == 109 && rtfByte[pos + 2] == 97 && rtfByte[pos + 3] == 114 && rtfByte[pos + 4] == 103 && rtfByte[pos + 5] == 114 && isBorderChar(rtfByte[pos + 6]))
				{
					pos += 6;
					pp.pageMarginRight = ConvertStringOfByteToInt(rtfByte, ref pos) / 20;
					pp.arPageMarginRight[tf.sectNumber] = pp.pageMarginRight;
				}
				else if (rtfByte[pos + 1] == 109 && rtfByte[pos + 2] == 97 && rtfByte[pos + 3] == 114 && rtfByte[pos + 4] == 103 && rtfByte[pos + 5] == 98 && isBorderChar(rtfByte[pos + 6]))
				{
					pos += 6;
					pp.pageMarginBottom = ConvertStringOfByteToInt(rtfByte, ref pos) / 20;
					pp.arPageMarginBottom[tf.sectNumber] = pp.pageMarginBottom;
				}
				else if (rtfByte[pos + 1] == 109 && rtfByte[pos + 2] == 97 && rtfByte[pos + 3] == 114 && rtfByte[pos + 4] == 103 && rtfByte[pos + 5] == 116 && isBorderChar(rtfByte[pos + 6]))
				{
					pos += 6;
					pp.pageMarginTop = ConvertStringOfByteToInt(rtfByte, ref pos) / 20;
					pp.arPageMarginTop[tf.sectNumber] = pp.pageMarginTop;
				}
				else if (rtfByte[pos + 1] == 102 && rtfByte[pos + 2] == 105 && rtfByte[pos + 3] == 45 && isBorderChar(rtfByte[pos + 4]))
				{
					pos += 4;
					firstIndent = -(ConvertStringOfByteToInt(rtfByte, ref pos) / 20);
				}
				else if (rtfByte[pos + 1] == 108 && rtfByte[pos + 2] == 105 && rtfByte[pos + 3] == 45 && isBorderChar(rtfByte[pos + 4]))
				{
					pos += 4;
					leftIndent = -(ConvertStringOfByteToInt(rtfByte, ref pos) / 20);
				}
				else if (rtfByte[pos + 1] == 102 && rtfByte[pos + 2] == 105 && isBorderChar(rtfByte[pos + 3]))
				{
					pos += 3;
					firstIndent = ConvertStringOfByteToInt(rtfByte, ref pos) / 20;
				}
				else if (rtfByte[pos + 1] == 108 && rtfByte[pos + 2] == 105 && isBorderChar(rtfByte[pos + 3]))
				{
					pos += 3;
					leftIndent = ConvertStringOfByteToInt(rtfByte, ref pos) / 20;
				}
				else if (rtfByte[pos + 1] == 112 && rtfByte[pos + 2] == 97 && rtfByte[pos + 3] == 114 && isBorderChar(rtfByte[pos + 4]))
				{
					pos += 4;
					int indent = ((firstIndent < 0) ? (firstIndent + leftIndent) : leftIndent);
					if (indent < minIndent)
					{
						minIndent = indent;
					}
				}
				else
				{
					pos++;
				}
			}
			// Fallback entries keep index 0 of the font and colour lists valid when the document
			// defines no table.
			if (tf.arFontList.Count == 0)
			{
				structName defaultFont = new structName();
				defaultFont.fontName = d.ad("");
				defaultFont.item = 0;
				tf.arFontList.Add(defaultFont);
			}
			if (tf.arColorList.Count == 0)
			{
				structName defaultColor = new structName();
				defaultColor.fontName = d.ad("MAAwADAAMAAwADAA");
				defaultColor.item = 0;
				tf.arColorList.Add(defaultColor);
			}
			// The first font run uses the number of the first parsed font, and is added before any
			// font face from ts replaces the list.
			tf.arFont.Add(new PosStruct(0f, rtfByte.Length, ((structName)tf.arFontList[0]).item, 0));
			if (ts.FontFace != "")
			{
				tf.arFontList.Clear();
				structName userFont = new structName();
				userFont.fontName = ts.FontFace;
				userFont.item = 0;
				tf.arFontList.Add(userFont);
			}
			tf.arColor.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			// Any colour component other than -1 replaces the parsed colour table with that single
			// colour.
			if (ts.FontColor.CUCUy8l9A != -1 || ts.FontColor.l2yBO31WC != -1 || ts.FontColor.E4o8pqeHD != -1)
			{
				tf.arColorList.Clear();
				structName userColor = new structName();
				userColor.item = 0;
				userColor.fontName = ConverByteToStringHex((byte)ts.FontColor.CUCUy8l9A) + ConverByteToStringHex((byte)ts.FontColor.l2yBO31WC) + ConverByteToStringHex((byte)ts.FontColor.E4o8pqeHD);
				tf.arColorList.Add(userColor);
				tf.arColor.Clear();
				tf.arColor.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			}
			tf.arBold.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			tf.arRtl.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			tf.arItalic.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			tf.arV.Add(new PosStruct(0f, rtfByte.Length, 1, 0));
			// If some paragraph reaches left of the margin, the base value is set to the opposite
			// of that amount so that the paragraph's edge is pulled back to 0.
			if (minIndent < 0)
			{
				tf.arFi.Add(new PosStruct(0f, rtfByte.Length, -minIndent, 0));
			}
			else
			{
				tf.arFi.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			}
			tf.arUline.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			tf.arListText.Add(new ListText());
			tf.arStrike.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			tf.arStriked.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			// A font size of 0 in ts means none was set; 12 is used instead.
			if (ts.FontSize == 0)
			{
				tf.arFs.Add(new PosStruct(0f, rtfByte.Length, 12, 0));
			}
			else
			{
				tf.arFs.Add(new PosStruct(0f, rtfByte.Length, ts.FontSize, 0));
			}
			tf.arUpDn.Add(new PosStruct(1f, rtfByte.Length, 0, 0));
			tf.arSuperSub.Add(new PosStruct(1f, rtfByte.Length, 1, 0));
			ByteClass emptyUrl = new ByteClass();
			tf.arUrlAddres.Add(new UrlStruct(emptyUrl, 1f, 1f, 1f, 1f, 1));
			tf.arColorBk.Add(new PosStruct());
			tf.arColorBk2.Add(new PosStruct());
			tf.arRevised.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			tf.arRevauth.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			tf.arRevauthdel.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			tf.arDeleted.Add(new PosStruct(0f, rtfByte.Length, 0, 0));
			if (ts.TextAligment.CUCUy8l9A != -1)
			{
				tf.alignmentText = ts.TextAligment.CUCUy8l9A;
			}
			// These use whatever page values were parsed last. For example, a width of 612 with 72
			// on each side gives a text width of 468. With y counted from the bottom, a height of
			// 792 and a top margin of 72 give a cury of 720.
			pp.textWidth = pp.pageWidth - pp.pageMarginRight - pp.pageMarginLeft;
			pp.textHeight = pp.pageHeight - pp.pageMarginTop - pp.pageMarginBottom;
			pp.curx = pp.pageMarginLeft;
			pp.cury = pp.pageHeight - pp.pageMarginTop;
			// Every header or footer parsed below writes into the last HeaderFooter entry, so a
			// later group overwrites an earlier one.
			tf.HeaderFooter.Add(new HeaderFooterStruct());
			tf.sectNumber = 0;
			pos = 0;
			while (pos < endPos - 8)
			{
				if (rtfByte[pos] != 92)
				{
					pos++;
					continue;
				}
				// Matches \header and the suffixed forms \headerr, \headerf and \headerl. Other
				// suffixes are skipped.
				if (rtfByte[pos + 1] == 104 && rtfByte[pos + 2] == 101 && rtfByte[pos + 3] == 97 && rtfByte[pos + 4] == 100 && rtfByte[pos + 5] == 101 && rtfByte[pos + 6] == 114)
				{
					if (!isBorderChar(rtfByte[pos + 7]))
					{
						// For a suffixed form, shifting pos by one makes pos+6 land on the suffix
						// letter. The next step then moves past the control word exactly as it
						// does for plain \header.
						if (rtfByte[pos + 7] == 114 || rtfByte[pos + 7] == 102 || rtfByte[pos + 7] == 108)
						{
							pos++;
						}
						else
						{
							pos += 8;
							continue;
						}
					}
					int headerEnd = FindPositionEndOfCurrentGroup(tf, pos);
					TextFormat textFormat = new TextFormat();
					PageProperties pageProperties = new PageProperties(pp);
					ByteClass headerStream = new ByteClass();
					pageProperties.curPage = -1;
					pageProperties.cury = pp.pageHeight - pp.pageMarginTop;
					textFormat.TextFormatCopy(tf);
					// For plain \header, pos+6 is the final 'r'. Because the next byte is a
					// delimiter, posRtf moves onto it and parsing starts right after the control
					// word.
					textFormat.posRtf = pos + 6;
					if (isBorderChar(rtfByte[textFormat.posRtf + 1]))
					{
						textFormat.posRtf++;
					}
					Parser parser = new Parser();
					textFormat.getParamParagraph = true;
					// The header group is parsed with copies of tf and pp, so the main state is
					// not changed apart from progress and arImg. The resulting stream is stored as
					// streamHeader.
					parser.ParseLineCorrect(rtfByte, headerEnd, pageProperties, textFormat, headerStream, tags, ts, imageStyle, convFormat, arImg, new Table(), tableStyle, ref progress, useHEMInsteadOfSpan);
					pageProperties.curPage = 0;
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeader.Clear();
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamHeader.Add(headerStream);
				}
				// Footers are handled the same way as headers, and the result is stored as
				// streamFooter.
				if (rtfByte[pos + 1] == 102 && rtfByte[pos + 2] == 111 && rtfByte[pos + 3] == 111 && rtfByte[pos + 4] == 116 && rtfByte[pos + 5] == 101 && rtfByte[pos + 6] == 114)
				{
					if (!isBorderChar(rtfByte[pos + 7]))
					{
						if (rtfByte[pos + 7] == 114 || rtfByte[pos + 7] == 102 || rtfByte[pos + 7] == 108)
						{
							pos++;
						}
						else
						{
							pos += 8;
							continue;
						}
					}
					int footerEnd = FindPositionEndOfCurrentGroup(tf, pos);
					TextFormat footerFormat = new TextFormat();
					PageProperties footerPage = new PageProperties(pp);
					ByteClass footerStream = new ByteClass();
					footerPage.curPage = -1;
					footerPage.cury = pp.pageHeight - pp.pageMarginTop;
					footerFormat.TextFormatCopy(tf);
					footerFormat.posRtf = pos + 6;
					if (isBorderChar(rtfByte[footerFormat.posRtf + 1]))
					{
						footerFormat.posRtf++;
					}
					Parser footerParser = new Parser();
					footerFormat.getParamParagraph = true;
					footerParser.ParseLineCorrect(rtfByte, footerEnd, footerPage, footerFormat, footerStream, tags, ts, imageStyle, convFormat, arImg, new Table(), tableStyle, ref progress, useHEMInsteadOfSpan);
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooter.Clear();
					((HeaderFooterStruct)tf.HeaderFooter[tf.HeaderFooter.Count - 1]).streamFooter.Add(footerStream);
					footerPage.curPage = 0;
				}
				pos++;
			}
			// The counters are reset so that the main pass starts from the top of the buffer, in
			// section 0, on page 0.
			tf.posRtf = 0;
			tf.sectNumber = 0;
			tf.numPageInSect = 0;
			pp.curPage = 0;
		}
	}
}
