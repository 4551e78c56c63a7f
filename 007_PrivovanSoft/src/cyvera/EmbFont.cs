/*
 * Pulls font data out of a PDF held in a ByteClass byte buffer, where each object is found by the
 * posStart/posEnd offsets of a StuObject in arObj. Each parser scans byte by byte for literal
 * keywords such as /Filter, stream and endstream, starting inside the chosen object. Compressed
 * streams are cut out between stream and endstream and inflated by FlateDecode. ParseUnicode then
 * runs itself again on the inflated bytes and passes the bfchar and bfrange sections to the two
 * map parsers, joining their flat code/value string lists. ParseFontDescriptor follows a
 * /FontFile3 object number to ParseFontFile, and ParseEncoding fills BaseEncoding and reads the
 * Type field.
 */
using System;
using System.Collections;
using System.Text;

using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using ICSharpCode.SharpZipLib.Zip.Compression;
using System.IO;


namespace cyvera
{
	/// <summary>
	/// Класс, который расшифровывает встроенные шрифты (не TrueType) в PDF файлах
	/// The class, which decrypts the embedded fonts (not TrueType) in PDF files
	/// </summary>
	public class EmbFont : StuObject
	{
		/// <summary>
		/// Set by ParseEncoding to the name that follows /BaseEncoding, without the leading slash.
		/// </summary>
		public string BaseEncoding = "";
		// any of default encoding MacRoman , WinAnsi ...
		public string[] Encodings = { "MacRomanEncoding", "MacExpertEncoding", "WinAnsiEncoding", "Identity-H" };
		/// <summary>
		/// Compared with "Type3" in ParseEncoding; it must be set before that call for the Type3
		/// rewrite to happen.
		/// </summary>
		public string Type = "";
		public string FChar = ""; // int
		public string LChar = ""; // int
		public int Length = -1;

		public Enc EncPage = new Enc();

		public ArrayList _Encoding = new ArrayList();

		public byte[] SubType;
		public byte[] Name;
		public int[] Widths;
		public byte[] FontFileData;
		public string[] unicodeMap;

		/// <summary>
		/// Returns a flat array in which each source code is followed by its value, as 4-digit
		/// uppercase hex strings. Sections are appended in the order they are found. The result is
		/// null if the object has neither a FlateDecode stream nor any bfchar or bfrange section.
		/// </summary>
		public string[] ParseUnicode(ByteClass pdfFile, ArrayList arObj, int numArObj)
		{
			// Scanning covers the byte range of the object at arObj[numArObj].
			int i = ((StuObject)arObj[numArObj]).posStart;
			int j = ((StuObject)arObj[numArObj]).posEnd;
			ArrayList mas = new ArrayList();
			string[] encoding = null;
			byte[] StreamData = null;

			for (; i <= ((StuObject)arObj[numArObj]).posEnd; i++)
			{
				// A /Filter inside the object means the map is compressed. Whatever that branch
				// returns is the final result, so sections already gathered are dropped.
				if (pdfFile.b[i] == '/' && pdfFile.b[i + 1] == 'F' && pdfFile.b[i + 2] == 'i' && pdfFile.b[i + 3] == 'l' && pdfFile.b[i + 4] == 't' && pdfFile.b[i + 5] == 'e' && pdfFile.b[i + 6] == 'r')
				{
					i = i + 6;
					ArrayList _stream = new ArrayList();

					while(true)
					{
						i++;
						// If no /FlateDecode appears before the object ends, only the sections
						// found so far are returned.
						if (i > ((StuObject)arObj[numArObj]).posEnd)
							return encoding;
						if (pdfFile.b[i] == '/' && pdfFile.b[i + 1] == 'F' && pdfFile.b[i + 2] == 'l' && pdfFile.b[i + 3] == 'a' && pdfFile.b[i + 4] == 't' 
						 && pdfFile.b[i + 5] == 'e' && pdfFile.b[i + 6] == 'D' && pdfFile.b[i + 7] == 'e' && pdfFile.b[i + 8] == 'c' && pdfFile.b[i + 9] == 'o'
						 && pdfFile.b[i + 10] == 'd' && pdfFile.b[i + 11] == 'e')
					{
							break;
					}
					}
					i = i + 12;

					while (true)
					{
						i++;
						if (pdfFile.b[i] == 's' && pdfFile.b[i + 1] == 't' && pdfFile.b[i + 2] == 'r' && pdfFile.b[i + 3] == 'e' && pdfFile.b[i + 4] == 'a' && pdfFile.b[i + 5] == 'm')
							break;
					}
					i = i + 6;
					
					int len = 0;
					// Skips the CR/LF bytes after the stream keyword, so the compressed data
					// starts at its first real byte.
					for (; pdfFile.b[i] == (byte)'\x0d' || pdfFile.b[i] == (byte)'\x0a'; i++) ; // проскочили enter

					// Copies bytes up to the first "endstream" and treats that as the stream's
					// end.
					while (!(pdfFile.b[i] == 'e' && pdfFile.b[i + 1] == 'n' && pdfFile.b[i + 2] == 'd' && pdfFile.b[i + 3] == 's' && pdfFile.b[i + 4] == 't' && pdfFile.b[i + 5] == 'r' && pdfFile.b[i + 6] == 'e' && pdfFile.b[i + 7] == 'a' && pdfFile.b[i + 8] == 'm'))
					{
						_stream.Add((byte)pdfFile.b[i]); i++; len++; 
					}
					string[] macetal = null;
					StreamData = new byte[_stream.Count];
					// Strict mode returns null on any inflate error, so a damaged stream gives a
					// null result and not a partial map.
					StreamData = FlateDecode((byte[])_stream.ToArray(typeof(byte)), true);
					if (StreamData != null)
					{
						ArrayList arObjBlock = new ArrayList();
						ByteClass pf = new ByteClass(StreamData.Length);
						StuObject so = new StuObject();
						// Wraps the inflated bytes as one object that spans the whole buffer. The
						// recursive call can then scan it with the same offsets logic, using
						// posEnd = Length - 1.
						so.posStart = 0; so.posEnd = StreamData.Length - 1; so.numObj = 0;
						pf.len = StreamData.Length - 1;
						pf.b = StreamData;
						arObjBlock.Add(so);
						macetal = this.ParseUnicode(pf, arObjBlock, 0);
					}
					return macetal;
				}

				// bfchar lists single code-to-value pairs. The map parser reads from just after
				// the keyword up to endbfchar.
				if (pdfFile.b[i] == 'b' && pdfFile.b[i + 1] == 'e' && pdfFile.b[i + 2] == 'g' && pdfFile.b[i + 3] == 'i' && pdfFile.b[i + 4] == 'n'
					&& pdfFile.b[i + 5] == 'b' && pdfFile.b[i + 6] == 'f' && pdfFile.b[i + 7] == 'c' && pdfFile.b[i + 8] == 'h' && pdfFile.b[i + 9] == 'a'
					&& pdfFile.b[i + 10] == 'r')
				{
					i = i + 11;
					int _stPos = i;
					string[] map1 = null;
					string[] map_all = null;
					map1 = this.ParseUnicodeSingleCharMap(pdfFile, arObj, numArObj, _stPos);
						
					// Joins the new pairs after the existing ones so that the code/value
					// alternation holds across sections.
					if (encoding != null)
					{
						map_all = new string[map1.Length + encoding.Length];
						encoding.CopyTo(map_all, 0);
						map1.CopyTo(map_all, encoding.Length);
						encoding = map_all;
					}
					else
					{
						encoding = map1;
					}

				}
					
					

				// bfrange lists code ranges. These are expanded into one pair per code by
				// ParseUnicodeRangeCharMap.
				if (pdfFile.b[i] == 'b' && pdfFile.b[i + 1] == 'e' && pdfFile.b[i + 2] == 'g' && pdfFile.b[i + 3] == 'i' && pdfFile.b[i + 4] == 'n'
					&& pdfFile.b[i + 5] == 'b' && pdfFile.b[i + 6] == 'f' && pdfFile.b[i + 7] == 'r' && pdfFile.b[i + 8] == 'a' && pdfFile.b[i + 9] == 'n'
					&& pdfFile.b[i + 10] == 'g' && pdfFile.b[i + 11] == 'e')
				{
					i = i + 12;
					int _stPos = i;
					string[] map1 = null;

					map1 = this.ParseUnicodeRangeCharMap(pdfFile, arObj, numArObj, _stPos);

					if (encoding != null)
					{
						string[] map_all = new string[encoding.Length + map1.Length];
						encoding.CopyTo(map_all, 0);
						map1.CopyTo(map_all, encoding.Length);
						encoding = map_all;
					}
					else
					{
						encoding = map1;
					}

				}
			}
			return encoding;
		}

		/// <summary>
		/// Expands one bfrange triple into consecutive pairs, adding one to the value for each
		/// code. Example: &lt;20&gt; &lt;22&gt; &lt;0041&gt; gives 0020,0041, 0021,0042, 0022,0043.
		/// If the end is below the start, nothing is added.
		/// </summary>
		public void UnicodeRange(string _startEl, string _endEl, string _eCode, ArrayList arEl)
		{
			int _start = 0;
			int _end = 0;
			int _eInd = 0;

			_start = StreamText.Hex2Dec(_startEl);
			_end = StreamText.Hex2Dec(_endEl);
			_eInd = StreamText.Hex2Dec(_eCode);
			for (int c = _start; c <= _end; c++)
			{
				arEl.Add(String.Format("{0:X4}", c));
				arEl.Add(String.Format("{0:X4}", _eInd));
				_eInd++;
			}

		}

		/// <summary>
		/// Reads tokens until endbfrange. The plain form, &lt;start&gt; &lt;end&gt; &lt;value&gt;,
		/// is handled by the '&lt;' branch. The array form, &lt;start&gt; &lt;end&gt; [&lt;v1&gt;
		/// &lt;v2&gt; ...], is handled by the '[' branch. Both add pairs to one list.
		/// </summary>
		public string[] ParseUnicodeRangeCharMap(ByteClass pdfFile, ArrayList arObj, int numArObj, int posStart)
		{
			string[] encoding = null;
			int j = posStart-1;
			int cb = 0;
			
			string _startEl = "";
			string _endEl = "";
			string _eCode = "";
			int byte_c = 0;
			ArrayList _enc = new ArrayList();

			for (; j <= ((StuObject)arObj[numArObj]).posEnd; j++)
			{
				if (pdfFile.b[j] == 'e' && pdfFile.b[j + 1] == 'n' && pdfFile.b[j + 2] == 'd' && pdfFile.b[j + 3] == 'b' && pdfFile.b[j + 4] == 'f'
					&& pdfFile.b[j + 5] == 'r' && pdfFile.b[j + 6] == 'a' && pdfFile.b[j + 7] == 'n' && pdfFile.b[j + 8] == 'g' && pdfFile.b[j + 9] == 'e')
					break;

				// Array form: the start and end tokens are already read. Each bracketed value is
				// paired with start + its position in the array.
				if (pdfFile.b[j] == '[')
				{
					///// ищем несколько символов в ряд 
					int stc = 0;
					while (pdfFile.b[j] != ']') // пока не закроется массив с номерами символов
					{
						if (pdfFile.b[j] == '<')  // ищем следующий символ
						{
							j++;
							for (; pdfFile.b[j] != '>'; j++)
							{
								_eCode = _eCode + (char)pdfFile.b[j];
							}
						}
						j++;

						if (_eCode.Length > 0)
						{
							switch (stc)
							{
								// The first value is paired with the start token exactly as
								// written, while later codes are rebuilt as 4 hex digits. Example:
								// start <20> with [<0041> <0042>] gives 20,0041, 0021,0042.
								case 0:
									_enc.Add(_startEl);
									_enc.Add(_eCode);
									_eCode = "";
									break;
								case 1:
									_enc.Add(String.Format("{0:X4}", StreamText.Hex2Dec(_startEl) + stc));
									_enc.Add(_eCode);
									_eCode = "";
									break;

								default:
									_enc.Add(String.Format("{0:X4}", StreamText.Hex2Dec(_startEl) + stc));
									_enc.Add(_eCode);
									_eCode = "";
									break;

							}
							stc++;
						}
						
						
					}

					// Clears the triple state so the next line begins again with a start token.
					_startEl = "";
					_endEl = "";
					_eCode = "";
					byte_c = 0;
					////////////////
				}


				if (pdfFile.b[j] == '<')
				{
					j++;
					cb++;
					byte_c++;
					// byte_c counts the tokens of the current triple: 1 is the start code, 2 the
					// end code, 3 the destination. After the third, the range is expanded and the
					// count starts over.
					switch (byte_c)
					{
						case 1:
							for (; pdfFile.b[j] != '>'; j++)
							{
								_startEl = _startEl + (char)pdfFile.b[j];
							}
							break;
						case 2:
							for (; pdfFile.b[j] != '>'; j++)
							{
								_endEl = _endEl + (char)pdfFile.b[j];
							}
							break;
						case 3:
							for (; pdfFile.b[j] != '>'; j++)
							{
								_eCode = _eCode + (char)pdfFile.b[j];
							}
							UnicodeRange(_startEl, _endEl, _eCode, _enc);
							_startEl = "";
							_endEl = "";
							_eCode = "";
							byte_c = 0;
							break;

					}
				}
			}
			

			encoding = (string[])_enc.ToArray(typeof(string));
			return encoding;
		}

		/// <summary>
		/// Turns each &lt;...&gt; token between beginbfchar and endbfchar into one list entry, so
		/// codes and values alternate as they appear in the map.
		/// </summary>
		public string[] ParseUnicodeSingleCharMap(ByteClass pdfFile, ArrayList arObj, int numArObj, int posStart)
		{
			string[] encoding = null;
			int j = posStart - 1;
			int cb = 0;
			
			ArrayList _unicode = new ArrayList();
			string str = "";
		
			for (; j <= ((StuObject)arObj[numArObj]).posEnd; j++)
			{
				if (pdfFile.b[j] == 'e' && pdfFile.b[j + 1] == 'n' && pdfFile.b[j + 2] == 'd' && pdfFile.b[j + 3] == 'b' && pdfFile.b[j + 4] == 'f'
					&& pdfFile.b[j + 5] == 'c' && pdfFile.b[j + 6] == 'h' && pdfFile.b[j + 7] == 'a' && pdfFile.b[j + 8] == 'r')
					break;

				// cb tracks whether the scan is inside angle brackets. A token ends when the '>'
				// brings cb back to zero. The entry is written in the same step, before the hex
				// digit check.
				if (pdfFile.b[j] == '<')  // ищем символ в 16-и разрядном коде
				{
					cb++;
					continue;
				}
				else if (pdfFile.b[j] == '>')
					cb--;
				else if (pdfFile.b[j] == (byte)'\x0D' || pdfFile.b[j] == (byte)'\x0A') // проскочили enter
					continue;
			
				if (cb == 0 && str.Length > 0)
				{
					// An 8-digit value is split into two 4-digit halves that are each normalised
					// and then joined. Example: <00410042> gives "00410042", and <20> gives
					// "0020".
					if (str.Length > 4)
					{
						string _str1 = String.Format("{0:X4}", StreamText.Hex2Dec(str.Substring(0, 4)));
						string _str2 = String.Format("{0:X4}", StreamText.Hex2Dec(str.Substring(4, 4)));
						_unicode.Add(_str1 + _str2);
					}
					else
					{
						_unicode.Add(String.Format("{0:X4}", StreamText.Hex2Dec(str)));
					}
					
					str = "";
				}

				// Only hex digit characters are collected, so spaces inside a token are ignored.
				if (Uri.IsHexDigit((char)pdfFile.b[j]))
				{
					str = str + (char)pdfFile.b[j];
				}

			}

			encoding = (string[])_unicode.ToArray(typeof(string));
			return encoding;
		}

		// Parse FontDescriptor
		public byte[] ParseFontDescriptor(ByteClass pdfFile, ArrayList arObj, int numArObj)
		{
			int i = ((StuObject)arObj[numArObj]).posStart;
			int j = ((StuObject)arObj[numArObj]).posEnd;
			byte[] FontFile = null;

			for (; i <= ((StuObject)arObj[numArObj]).posEnd; i++)			//Ищем /FontFile3
			{
				if (pdfFile.b[i] == '/' && pdfFile.b[i + 1] == 'F' && pdfFile.b[i + 2] == 'o' && pdfFile.b[i + 3] == 'n' && pdfFile.b[i + 4] == 't'
					&& pdfFile.b[i + 5] == 'F' && pdfFile.b[i + 6] == 'i' && pdfFile.b[i + 7] == 'l' && pdfFile.b[i + 8] == 'e' && pdfFile.b[i + 9] == '3')
				{							
					i = i + 10;
					// ReadNum returns the ASCII digits of the reference, for example "12" from "
					// 12 0 R", and these are converted to an int for the lookup.
					string NumArObj = Encoding.Default.GetString(ReadNum(pdfFile, ref i));
					// Matches by PDF object number (numObj), not by position in arObj. The search
					// stops before the last entry.
					for (int w = 0; w < arObj.Count - 1; w++)
					{
						if (((StuObject)arObj[w]).numObj == Convert.ToInt32(NumArObj))
						{

							FontFile = ParseFontFile(pdfFile, arObj, w);
							return FontFile;
						}
					}
				}
			}
			return FontFile;
		}

		// Parse FontFile
		public byte[] ParseFontFile(ByteClass pdfFile, ArrayList arObj, int numArObj)
		{
			int i = ((StuObject)arObj[numArObj]).posStart;
			int j = ((StuObject)arObj[numArObj]).posEnd;
			byte[] _UIntArray = null;
			byte[] _StreamDeFlate = null;

			for (; i <= ((StuObject)arObj[numArObj]).posEnd; i++)			//Ищем Филтер
			{
				if (pdfFile.b[i] == '/' && pdfFile.b[i + 1] == 'F' && pdfFile.b[i + 2] == 'i' && pdfFile.b[i + 3] == 'l' && pdfFile.b[i + 4] == 't'
					&& pdfFile.b[i + 5] == 'e' && pdfFile.b[i + 6] == 'r')
				{
					i = i + 6;
					ArrayList _stream = new ArrayList();
					// Whichever of /FlateDecode or stream is met first decides whether the data is
					// inflated.
					while (true)
					{
						i++;
						if (pdfFile.b[i] == '/' && pdfFile.b[i + 1] == 'F' && pdfFile.b[i + 2] == 'l' && pdfFile.b[i + 3] == 'a' && pdfFile.b[i + 4] == 't'
							&& pdfFile.b[i + 5] == 'e' && pdfFile.b[i + 6] == 'D' && pdfFile.b[i + 7] == 'e' && pdfFile.b[i + 8] == 'c' && pdfFile.b[i + 9] == 'o'
							&& pdfFile.b[i + 10] == 'd' && pdfFile.b[i + 11] == 'e')
						{
							i = i + 12;

							while (true)
							{
								i++;
								if (pdfFile.b[i] == 's' && pdfFile.b[i + 1] == 't' && pdfFile.b[i + 2] == 'r' && pdfFile.b[i + 3] == 'e' && pdfFile.b[i + 4] == 'a' && pdfFile.b[i + 5] == 'm')
									break;
							}
							i = i + 6;

							int len = 0;

							for (; pdfFile.b[i] == (byte)'\x0d' || pdfFile.b[i] == (byte)'\x0a'; i++) ; // проскочили enter

							while (!(pdfFile.b[i] == 'e' && pdfFile.b[i + 1] == 'n' && pdfFile.b[i + 2] == 'd' && pdfFile.b[i + 3] == 's' && pdfFile.b[i + 4] == 't' && pdfFile.b[i + 5] == 'r' && pdfFile.b[i + 6] == 'e' && pdfFile.b[i + 7] == 'a' && pdfFile.b[i + 8] == 'm'))
							{
								_stream.Add((byte)pdfFile.b[i]); i++; len++;
							}
							_UIntArray = new byte[_stream.Count];
							// Strict inflate returns null if the data is damaged.
							_StreamDeFlate = this.FlateDecode((byte[])_stream.ToArray(typeof(byte)), true);
							return _StreamDeFlate;
						}

						// Reached when the filter is not FlateDecode. The bytes are then copied
						// unchanged.
						if (pdfFile.b[i] == 's' && pdfFile.b[i + 1] == 't' && pdfFile.b[i + 2] == 'r' && pdfFile.b[i + 3] == 'e' && pdfFile.b[i + 4] == 'a' && pdfFile.b[i + 5] == 'm')  // Поток без дополнительной обработки
							break;
					}
					i = i + 6;
					int rawLen = 0;
					for (; pdfFile.b[i] == (byte)'\x0d' || pdfFile.b[i] == (byte)'\x0a'; i++) ; // проскочили enter

					while (!(pdfFile.b[i] == 'e' && pdfFile.b[i + 1] == 'n' && pdfFile.b[i + 2] == 'd' && pdfFile.b[i + 3] == 's' && pdfFile.b[i + 4] == 't' && pdfFile.b[i + 5] == 'r' && pdfFile.b[i + 6] == 'e' && pdfFile.b[i + 7] == 'a' && pdfFile.b[i + 8] == 'm'))
					{
						_stream.Add((byte)pdfFile.b[i]); i++; rawLen++;
					}
					_UIntArray = (byte[])_stream.ToArray(typeof(byte));
					return _UIntArray;
				}
				
			}
			return _UIntArray;
		}

		// Разбирает Encoding
		public ArrayList ParseEncoding(ByteClass pdfFile, ArrayList arObj, int numArObj)
		{

			int i = ((StuObject)arObj[numArObj]).posStart;
			int j = ((StuObject)arObj[numArObj]).posEnd;

			ArrayList Enc_Differences = new ArrayList();
			for (; i <= ((StuObject)arObj[numArObj]).posEnd; i++)
			{
				// частный ключ BaseEncoding
				if (pdfFile.b[i] == '/' && pdfFile.b[i + 1] == 'B' && pdfFile.b[i + 2] == 'a' && pdfFile.b[i + 3] == 's' && pdfFile.b[i + 4] == 'e'
					&& pdfFile.b[i + 5] == 'E' && pdfFile.b[i + 6] == 'n' && pdfFile.b[i + 7] == 'c' && pdfFile.b[i + 8] == 'o' && pdfFile.b[i + 9] == 'd'
					&& pdfFile.b[i + 10] == 'i' && pdfFile.b[i + 11] == 'n' && pdfFile.b[i + 12] == 'g')
				{
					i += 13;
					BaseEncoding = ReadStr(pdfFile, ref i);
				}
				// known keys: Differences
				if (pdfFile.b[i] == '/' && pdfFile.b[i + 1] == 'D' && pdfFile.b[i + 2] == 'i' && pdfFile.b[i + 3] == 'f' && pdfFile.b[i + 4] == 'f'
					&& pdfFile.b[i + 5] == 'e' && pdfFile.b[i + 6] == 'r' && pdfFile.b[i + 7] == 'e' && pdfFile.b[i + 8] == 'n' && pdfFile.b[i + 9] == 'c'
					&& pdfFile.b[i + 10] == 'e' && pdfFile.b[i + 11] == 's')
				{
					i += 12; //  ищем [
					bool falseEncodig = true;

					for (; pdfFile.b[i] != '['; i++) ;

					// Finds the first digit of the array. If ']' comes first, the array has no
					// start code and the pair loop is skipped.
					for (; !char.IsNumber((char)pdfFile.b[i]); i++)
					{
						if (pdfFile.b[i] == ']')
							break;
					}
					if (char.IsNumber((char)pdfFile.b[i]))
						falseEncodig = false;

					// st1 collects a start code, st2 collects a glyph name. cb is 0 while reading
					// a number, and otherwise is one more than the number of names already given
					// codes. baza is the current start code.
					string st1 = ""; string st2 = ""; int cb = 0; int baza = 0;
					while (true)
					{
						if (falseEncodig == true)
							break;
						// Every '/' ends the token before it. Example: [32 /space /exclam] sets
						// baza to 32, gives space code 32 when /exclam begins, and the pair after
						// the loop gives exclam code 33.
						if (pdfFile.b[i] == '/')
						{
							if (cb == 0)
							{
								baza = Convert.ToInt32(st1.Trim('/', '\x0D', '\x0A', ' '));
								st1 = "";
								if (st2 != "")
								{
									Enc_Differences.Add(baza);
									Enc_Differences.Add(st2.Trim('/', '\x0D', '\x0A', ' '));
									st2 = "";
								}
							}
							else
							{
								try
								{
									// Glyph names fail this conversion and the catch ignores it.
									// Only a purely numeric token resets the base and the counter.
									int cd = Convert.ToInt32(st2.Trim('/', '\x0D', '\x0A', ' '));
									st1 = cd.ToString();
									cb = 0;
									baza = Convert.ToInt32(st1);
									st1 = "";

								}
								catch
								{ }
								Enc_Differences.Add(baza + cb - 1);
								GlyphNames gn1 = new GlyphNames();
								Enc_Differences.Add(gn1.SearchGlyph(st2.Trim('/', '\x0D', '\x0A', ' ')));
								st2 = "";
							}
							
							cb++;
						}
						// A separator followed by a digit means a new start code is coming. The
						// pending name is saved, and the counters are reset so that the digits go
						// into st1.
						if (pdfFile.b[i] == ' ' || pdfFile.b[i] == '\x0A' || pdfFile.b[i] == '\x0D')
						{
							if (char.IsNumber((char)pdfFile.b[i + 1]))
							{
								Enc_Differences.Add(baza + cb - 1);
								GlyphNames gn1 = new GlyphNames();
								Enc_Differences.Add(gn1.SearchGlyph(st2.Trim('/', '\x0D', '\x0A')));
								st1 = ""; st2 = ""; cb = 0;
							}
						}
						if (cb == 0)
							st1 = st1 + (char)pdfFile.b[i];
						else
							st2 = st2 + (char)pdfFile.b[i];
						i++;
						if (pdfFile.b[i] == ']')
							break;
					}
				
					// Saves the last name, which is still pending when the closing ']' stops the
					// loop.
					Enc_Differences.Add(baza + cb - 1);
					GlyphNames gn = new GlyphNames();
					Enc_Differences.Add(gn.SearchGlyph(st2.Trim('/', '\x0D', '\x0A')));
				}
			}
			///////////////

			if (Type == "Type3")
			{
				for (int ed = 1; ed < Enc_Differences.Count; ed += 2)
				{
					// Replaces each glyph entry with (char) of its code. The code must fit in a
					// byte, otherwise Convert.ToByte throws.
					Enc_Differences[ed] = (char)Convert.ToByte(Enc_Differences[ed - 1].ToString());
				}	
			}
			

			return Enc_Differences;
		}

		// Читает число, вроде, запятую - точку. В общем все что связано с числами...
		public byte[] ReadNum(ByteClass pdfFile, ref int pos)
		{
			int i = 0;
			byte[] _Num = null;
			if (pdfFile.b[pos + i] == ' ')
			{
				pos = pos + 1;
			}
			if (pdfFile.b[pos + i] == '/')
			{
				return _Num;
			}
			while (!char.IsDigit((char)pdfFile.b[pos + i]))
			{
				if (pdfFile.b[pos + i] == '[')
				{
					return _Num;
				}
				pos = pos + 1;
			}
			for (; pdfFile.b[pos + i] >= '0' && pdfFile.b[pos + i] <= '9'; i++) ;
			_Num = new byte[i];
			for (int j = 0; j < i; j++)
			{
				_Num[j] = (byte)pdfFile.b[pos + j];
			}
			pos = pos + (i - 1);
			return _Num;
		}

		// Читает строку
		public string ReadStr(ByteClass pdfFile, ref int pos)
		{
			int i = 0;
			string _Str = "";
			while (pdfFile.b[pos + i] != '/')
			{
				pos = pos + 1;
			}
			pos = pos + 1;
			for (; pdfFile.b[pos + i] != '\x000a' && pdfFile.b[pos + i] != ' ' && pdfFile.b[pos + i] != '\x000d' && pdfFile.b[pos + i] != '/'; i++)
			{
				_Str = _Str + (char)pdfFile.b[pos + i];
			}
			pos = pos + i;
			return _Str;
		}

		// Читает массив /Widths( или /FirstChar по-любому
		
		public int[] ReadArray(ByteClass pdfFile, ref int pos)
		{
			ArrayList _WidthsAr = new ArrayList();
			string _str = "";
			if (pdfFile.b[pos] == ' ')
				pos = pos + 1;
			while (pdfFile.b[pos] != '[')
				pos = pos + 1;
			do
			{
				int k=0;
				while (pdfFile.b[pos] >= '0' && pdfFile.b[pos] <= '9')
				{
					_str = _str + (char)pdfFile.b[pos];
					pos = pos + 1;
				}
				// The && binds only to the ']' test. A number is added on space, CR or LF as well
				// as on ']', but only when digits were collected.
				if (pdfFile.b[pos] == ' ' || pdfFile.b[pos] == '\x0A' || pdfFile.b[pos] == '\x0D' || pdfFile.b[pos] == ']' && _str.Length>0) // cwide. Короче если у нас одна цифра
				{
					if (_str.Length > 0)
					{
						k = Convert.ToInt32(_str);
						_WidthsAr.Add(k);
						_str = "";
					}
				}
				pos = pos + 1;
			} while (pdfFile.b[pos] != ']' && pdfFile.b[pos] != '/');

			return (int[])_WidthsAr.ToArray(typeof(int));
		}

		// расшифровка строки: применяем FlateDecode и скармливаем 
		public byte[] FlateDecode(byte[] inp, bool strict)
		{
			MemoryStream outStream;
			MemoryStream ms = new MemoryStream(inp);
			InflaterInputStream inStream = new InflaterInputStream(ms);
			outStream = new MemoryStream();

			byte[] block = new byte[strict ? 4092 : 1];
			try
			{
				int readed;
				while ((readed = inStream.Read(block, 0, block.Length)) > 0)
				{
					outStream.Write(block, 0, readed);
				}
				inStream.Close();
				outStream.Close();
			}
			catch
			{
				if (strict)
					return null;
				else
					return outStream.ToArray();
			}
			return outStream.ToArray();
		}
	}
}
