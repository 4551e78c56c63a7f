/*
 * Represents one font-table entry (number, charset code, family kind and name) and converts raw
 * bytes from RTF hex escapes into Unicode according to that charset. Single bytes go through
 * ReplaceHexToUnicode and byte pairs through ReplaceTwoHexToUnicode. NeedTwoHex lists exactly the
 * charsets the pair method decodes. Both methods use ConvertEncoding, which rebuilds the bytes
 * from a char and decodes them with a Windows code page. Dispatch fills the fields during parsing,
 * Render writes the entry back, and FontFamily is resolved lazily through System.Drawing.
 */
using System;
using System.Linq;
using System.Text;
using System.Drawing;

namespace PrivovanSoft.Document.Html
{
	internal class RtfFont : RtfRenderable
	{
		public int Number
		{
			get { return this.number; }
			set { this.number = value; }
		}

		public int CharSet
		{
			get { return this.fcharset; }
		}

		public string Name
		{
			get { return this.name; }
		}

		public FontFamily FontFamily
		{
			get
			{
				// Resolved on first read. If the Font constructor throws, null is returned without
				// caching, so every later read tries again. The size of 1 only serves the family
				// lookup.
				if (this.fontfamily == null)
				{
					Font font = null;
					try
					{
						font = new Font(Name, 1, FontStyle.Regular);
					}
					catch
					{
						return null;
					}
					this.fontfamily = font.FontFamily;
				}
				return this.fontfamily;
			}
		}

        /// <summary>
        /// Replace hex in different encodings to Unicode, depends from CharSet.
        /// </summary>
        internal string ReplaceHexToUnicode(byte hexValue)
        {
            // A byte cast to char always falls in U+0000 to U+00FF.
            string returnString = ((char)hexValue).ToString();

            //set default
            if (returnString == null) returnString = "";

            switch (this.CharSet)
            {
                //ANSI
                case 0:
                    // Trace for charset 204: byte 0xC0 becomes the char U+00C0, which
                    // ConvertEncoding turns back into bytes C0 00. Code page 1251 decodes these as
                    // U+0410 followed by a NUL.
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1252), Encoding.Unicode);
                    break;

                //Greek
                case 161:
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1253), Encoding.Unicode);
                    break;

                //Turkish
                case 162:
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1254), Encoding.Unicode);
                    break;

                //Hebrew
                case 177:
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1255), Encoding.Unicode);
                    break;

                //Arabic
                case 178:
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1256), Encoding.Unicode);
                    break;

                case 179://Arabic Traditional
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1256), Encoding.Unicode);
                    break;

                case 180://Arabic user
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1256), Encoding.Unicode);
                    break;

                case 181://Hebrew user
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1255), Encoding.Unicode);
                    break;

                case 186://Baltic
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1257), Encoding.Unicode);
                    break;

                case 204://Russian
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1251), Encoding.Unicode);
                    break;

                case 222://Thai
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(874), Encoding.Unicode);
                    break;

                case 238://Eastern European
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1250), Encoding.Unicode);
                    break;

                // Symbol charset: the byte-valued char is returned unchanged.
                case 2://Symbol
                    break;

                //This is Default
                default:
                    // Charsets not listed here are decoded with code page 1252, the same as
                    // charset 0.
                    returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1252), Encoding.Unicode);
                    break;
            }

            if (returnString != null)
            {
                // The zero high byte decodes to a trailing NUL character, which this removes.
                returnString = returnString.Replace("\0", "");
            }
            return returnString;
        }

		/// <summary>
		/// Replace two hex in different encodings to Unicode, depends from CharSet.
		/// </summary>
		internal string ReplaceTwoHexToUnicode(byte hexValue, byte hexValue2)
		{
			// The first byte becomes the low half and the second the high half. ConvertEncoding
			// later splits the char back into the original order. Example: 0xC4, 0xE3 gives
			// 0xE3C4, which becomes bytes C4 E3 again.
			string returnString = ((char)(hexValue + (256 * hexValue2))).ToString();

			switch (this.CharSet)
			{
				case 134://Chinese Simpified
					int codeInt = returnString[0];
					// A fixed set of combined values is replaced by fixed characters without
					// decoding. Every other value is decoded with code page 936.
					switch (codeInt)
					{
						case 55492:
							returnString = "";
							returnString += "呢";
							break;
						case 55498:
							returnString = "";
							returnString += "守";
							break;
						case 56020:
							returnString = "";
							returnString += "在";
							break;
						case 56534:
							returnString = "";
							returnString += "周";
							break;
						case 56759:
							returnString = "";
							returnString += "份";
							break;
						case 56006:
							returnString = "";
							returnString += "期";
							break;
						case 57272:
							returnString = "";
							returnString += "高";
							break;
						case 56766:
							returnString = "";
							returnString += "据";
							break;
						case 55473:
							returnString = "";
							returnString += "必";
							break;
						case 55753:
							returnString = "";
							returnString += "少";
							break;
						case 56004:
							returnString = "";
							returnString += "内";
							break;
						case 56522:
							returnString = "";
							returnString += "受";
							break;
						case 56505:
							returnString = "";
							returnString += "管";
							break;
						case 55500:
							returnString = "";
							returnString += "特";
							break;
						case 56508:
							returnString = "";
							returnString += "架";
							break;
						case 56019:
							returnString = "";
							returnString += "于";
							break;
						case 55742:
							returnString = "";
							returnString += "举";
							break;
						case 57038:
							returnString = "";
							returnString += "无";
							break;
						case 56513:
							returnString = "";
							returnString += "淋";
							break;
						case 57301:
							returnString = "";
							returnString += "者";
							break;
						case 55989:
							returnString = "";
							returnString += "第";
							break;
						case 56757:
							returnString = "";
							returnString += "递";
							break;
						case 55994:
							returnString = "";
							returnString += "黑";
							break;
						case 55483:
							returnString = "";
							returnString += "回";
							break;
						default:
							returnString = ConvertEncoding(returnString, Encoding.GetEncoding(936), Encoding.Unicode);
							break;
					}
					break;
				case 128:
					returnString = ConvertEncoding(returnString, Encoding.GetEncoding(932), Encoding.Unicode);
					break;
				case 129:
					returnString = ConvertEncoding(returnString, Encoding.GetEncoding(949), Encoding.Unicode);
					break;
				case 130:
					returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1361), Encoding.Unicode);
					break;
				case 136:
					// One combined value is replaced directly. All others are decoded with code
					// page 950.
					if (returnString[0] == 55478)
					{
						returnString = "";
						returnString += "嗟";
					}
					else
					{
						returnString = ConvertEncoding(returnString, Encoding.GetEncoding(950), Encoding.Unicode);
					}
					break;
				case 163:
					returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1258), Encoding.Unicode);
					break;
				case 178:
					returnString = ConvertEncoding(returnString, Encoding.GetEncoding(1256), Encoding.Unicode);
					break;

				case 131:
				case 132:
				case 133:
				case 135:
				// For these charsets and any unlisted one, the combined char is returned as is,
				// with the two bytes left packed into one UTF-16 unit.
				default:
					break;
			}

			return returnString;
		}

		//Сonvert incorrect Unicode symbols
		private string ConvertEncoding(string value, Encoding src, Encoding trg)
		{
			byte[] b = null;
			char[] chars;
			// A one-char string is split into two bytes, low byte first. When the char came from a
			// single byte, the second byte is 0.
			if (value.Length == 1)
			{//if symbol first. Compress symbol from latin to symbol
				b = new byte[2];
				int intChar = (int)value[0];
				b[1] = (byte)(intChar / 256);
				b[0] = (byte)(intChar % 256);
			}
			else
			{//if symbol second. Compress symbol from latin to symbol, but clean first symbol "\0//
				// Strings of any other length are encoded with the target encoding before decoding
				// with the source.
				b = trg.GetBytes(value);
			}
			//decode symbol from this endoding
			Decoder d = src.GetDecoder();
			// find out how many chars will there be,
			// create corresponding char array and decode
			chars = new char[d.GetCharCount(b, 0, b.Length)];
			d.GetChars(b, 0, b.Length, chars, 0);
			return new string(chars);
		}

		//
		// Whether two hex codes must be combined into one Unicode character
		//
		internal bool NeedTwoHex
		{
			get
			{
				// These are the charsets that ReplaceTwoHexToUnicode decodes. Charset 178 is also
				// handled by the single-byte method.
				return (this.CharSet == 128 || this.CharSet == 129 || this.CharSet == 130 || this.CharSet == 136 || this.CharSet == 163 || this.CharSet == 178 || this.CharSet == 134 || this.CharSet == 134);
			}
		}

		//
		// Implementation
		//
		internal int number;
		internal int fcharset;
		internal FontKind kind;
		private FontFamily fontfamily;
		internal string name;

		//
		// Constructors
		//

		internal RtfFont(int number)
		{
			// The name is left null here. Render then appends nothing for it, and the FontFamily
			// getter returns null if Font creation fails.
			this.number = number;
			this.fontfamily = null;
			this.fcharset = 0;
		}

		internal RtfFont(int number, Font font)
			: this(number)
		{
			// The name is taken from the family, so entries built from a Font or FontFamily always
			// have a name.
			this.fontfamily = font.FontFamily;
			this.name = this.fontfamily.Name;
			this.kind = FontKind.Unknown;
		}

		internal RtfFont(int number, FontFamily fontFamily)
			: this(number)
		{
			this.fontfamily = fontFamily;
			this.name = this.fontfamily.Name;
			this.kind = FontKind.Unknown;
		}

		internal RtfFont(int number, string fontFamilyName)
			: this(number)
		{
			// The family is not looked up until FontFamily is first read.
			this.name = fontFamilyName;
			this.kind = FontKind.Unknown;
		}

		//
		// Parser callbacks
		//

		internal void Dispatch(RtfKeyword keyword, int value)
		{
			// kw_f renumbers the entry and kw_fcharset sets its charset. The family keywords set
			// the kind from their DefaultValue and ignore value.
			if (keyword == RtfKeyword.kw_f)
			{
				this.number = value;
				return;
			}

			if (keyword == RtfKeyword.kw_fcharset)
			{
				this.fcharset = value;
				return;
			}

			if (keyword == RtfKeyword.kw_fnil
				|| keyword == RtfKeyword.kw_froman
				|| keyword == RtfKeyword.kw_fswiss
				|| keyword == RtfKeyword.kw_fmodern
				|| keyword == RtfKeyword.kw_fscript
				|| keyword == RtfKeyword.kw_fdecor
				|| keyword == RtfKeyword.kw_ftech
				|| keyword == RtfKeyword.kw_fbidi)
			{
				this.kind = (FontKind)keyword.DefaultValue;
				return;
			}
		}

		internal override void Render(RtfState state, StringBuilder sb)
		{
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_f.Render(sb, this.number, true);

			// Unknown, and any kind not listed, writes no family keyword. Symbol is written as
			// ftech.
			switch (this.kind)
			{
				case FontKind.Bidirectional:
					RtfKeyword.kw_fbidi.Render(sb);
					break;
				case FontKind.Decorative:
					RtfKeyword.kw_fdecor.Render(sb);
					break;
				case FontKind.FixedPitch:
					RtfKeyword.kw_fmodern.Render(sb);
					break;
				case FontKind.Roman:
					RtfKeyword.kw_froman.Render(sb);
					break;
				case FontKind.Script:
					RtfKeyword.kw_fscript.Render(sb);
					break;
				case FontKind.Swiss:
					RtfKeyword.kw_fswiss.Render(sb);
					break;
				case FontKind.Symbol:
					RtfKeyword.kw_ftech.Render(sb);
					break;
				case FontKind.Unknown:
					break;
			}

			// The charset is always written, even when it is 0. The name is followed by the
			// semicolon that ends a font-table entry.
			RtfKeyword.kw_fcharset.Render(sb, this.fcharset, true);
			sb.Append(' ');
			sb.Append(this.Name);
			sb.Append(';');
			RtfKeyword.kw_groupend.Render(sb);
		}
	}
}
