/*
 * Describes one font-table entry and turns single- or double-byte character codes into Unicode
 * strings using the font's charset. Parsed keywords set the number, charset and family kind
 * through SetValue, and Render writes the entry back as a group. NeedTwoHex tells whether the
 * charset is one that ReplaseTwoHexToUnicod converts as a byte pair; ReplaseHexToUnicod maps one
 * byte. Both pick a Windows code page from CharSet and decode through convert_text.
 */
using System.Text;
using System.Drawing;
using System.Drawing.Text;

namespace cyvera.rtf
{
	/// <summary>
	/// An RtfFont object holds the definition of a single font in the RTF document.
	/// </summary>
	public class RtfFont : RtfRenderable
	{
		#region Fields

		int number;
		int charset;
		
		/// <summary>
		/// Stays at its default until SetValue sees a family keyword; the Font constructor sets it
		/// to Unknown, for which Render writes no family keyword.
		/// </summary>
		FontKind kind;
		internal System.Drawing.FontFamily fontFamily;
		internal string name;
		
		#endregion
		#region Internal contructors

		internal RtfFont (int number)
		{
			this.number = number;
			this.fontFamily = null;
		}

		/// <summary>
		/// The number comes from the caller, as RtfFontCollection.AddFont passes one more than the
		/// highest number in use. The name is taken from the font's family, and charset stays 0.
		/// </summary>
		internal RtfFont (int number, System.Drawing.Font font) : this (number)
		{
			this.fontFamily = font.FontFamily;
			this.name = this.fontFamily.Name;
			this.kind = (FontKind)FontKind.Unknown;
		}
		#endregion
		#region Public properties

		public int Number
		{
			get 
			{ 
				return number; 
			}
		}

		/// <summary>
		/// The character set of this font.
		/// </summary>
		public int CharSet
		{
			get 
			{ 
				return this.charset; 
			}
		}

		/// <summary>
		/// Gets the name of the font that can be passed to <see cref="System.Drawing.Font"/>
		/// constructor.
		/// </summary>
		public string Name
		{
			get { return this.name; }
		}

		#endregion

		#region Internal methods

		internal void SetValue (RtfKeyword keyword, int value)
		{
			// kw_f renumbers the font, and kw_fcharset sets the charset used by the decoding
			// methods below. A family keyword sets kind from that keyword's DefaultValue. Other
			// keywords are ignored.
			if (keyword == RtfKeyword.kw_f)
				this.number = value;
			else if (keyword == RtfKeyword.kw_fcharset)
				this.charset = value;
			else if (keyword == RtfKeyword.kw_fnil || 
					keyword == RtfKeyword.kw_froman || 
					keyword == RtfKeyword.kw_fswiss ||
					keyword == RtfKeyword.kw_fmodern ||
					keyword == RtfKeyword.kw_fscript ||
					keyword == RtfKeyword.kw_fdecor ||
					keyword == RtfKeyword.kw_ftech ||
					keyword == RtfKeyword.kw_fbidi)
			{
				this.kind = (FontKind)keyword.DefaultValue;
			}
		}
		#endregion

		#region RtfRenderable Members

		internal override void Render (RtfState state, StringBuilder sb)
		{
			RtfKeyword.kw_groupbegin.Render (sb);
			// The output order inside one group is \f with the number, an optional family keyword,
			// \fcharset, a space, the name and a terminating semicolon.
			RtfKeyword.kw_f.Render (sb, this.number, true);
			
			switch (this.kind)
			{
				case FontKind.Bidirectional:
					RtfKeyword.kw_fbidi.Render (sb);
					break;
				case FontKind.Decorative:
					RtfKeyword.kw_fdecor.Render (sb);
					break;
				case FontKind.FixedPitch:
					RtfKeyword.kw_fmodern.Render (sb);
					break;
				case FontKind.Roman:
					RtfKeyword.kw_froman.Render (sb);
					break;
				case FontKind.Script:
					RtfKeyword.kw_fscript.Render (sb);
					break;
				case FontKind.Swiss: 
					RtfKeyword.kw_fswiss.Render (sb);
					break;
				case FontKind.Symbol:
					RtfKeyword.kw_ftech.Render (sb);
					break;
				// Unknown writes no family keyword; kw_fnil is accepted by SetValue but never
				// written here.
				case FontKind.Unknown:
					break;
			}
			
			RtfKeyword.kw_fcharset.Render (sb, this.charset, true);
			sb.Append (' ');
			sb.Append (this.Name);
			sb.Append (';');
			RtfKeyword.kw_groupend.Render (sb);
		}		
		#endregion

        public bool NeedTwoHex
        {
            get {
                // The listed values match the charsets that ReplaseTwoHexToUnicod converts with a
                // code page or a fixed mapping. Any other value, including the default 0, returns
                // false.
                return (CharSet == 128 || CharSet == 129 || CharSet == 130 ||
                    CharSet == 136 || CharSet == 163 || CharSet == 178 ||
                       CharSet == 134 || CharSet == 134);
            }
        }        

        public string ReplaseHexToUnicod(byte hexValue)
        {
            // The byte becomes a char with the same numeric value, so 0xE9 becomes U+00E9 before
            // any decoding.
            string out_str = "" + (char)hexValue;

            switch (CharSet)
            {
                // Each charset selects a code page for Encoding.GetEncoding. Charset 2 keeps the
                // raw char unchanged, and any charset not listed falls back to 1252, like charset
                // 0.
                case 0:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1252), Encoding.Unicode);
                    break;
                case 2:
                    break;
                case 161:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1253), Encoding.Unicode);
                    break;
                case 162:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1254), Encoding.Unicode);
                    break;
                case 177:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1255), Encoding.Unicode);
                    break;
                case 178:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1256), Encoding.Unicode);
                    break;
                case 179:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1256), Encoding.Unicode);
                    break;
                case 180:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1256), Encoding.Unicode);
                    break;
                case 181:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1255), Encoding.Unicode);
                    break;
                case 186:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1257), Encoding.Unicode);
                    break;
                case 204:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1251), Encoding.Unicode);
                    break;
                case 222:
                    out_str = convert_text(out_str, Encoding.GetEncoding(874), Encoding.Unicode);
                    break;
                case 238:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1250), Encoding.Unicode);
                    break;

                default:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1252), Encoding.Unicode);
                    break;
            }
            // convert_text decodes two bytes: the given byte and a zero. With a single-byte code
            // page, the decoded text therefore carries a trailing character from that zero byte.
            // Every occurrence of Docx.blok_1 is then removed from the result.
            out_str = out_str.Replace(Docx.blok_1, "");
            return out_str;
        }

        public string ReplaseTwoHexToUnicod(byte hexValue, byte hexValue2)
        {
            // hexValue is the low byte and hexValue2 the high byte: (0x41, 0x42) gives U+4241.
            // convert_text splits this back into bytes 0x41 then 0x42, so the decoder sees the
            // pair in the order given.
            string out_str = "" + (char)(hexValue + 256 * hexValue2);
            switch(CharSet)
            {
                case 134:
                    // For charset 134, a fixed list of combined codes is mapped straight to a
                    // character; every other code is decoded with code page 936.
                    int code = out_str[0];
                    switch (code)
                    {
                        case 55492: out_str = "";
                            out_str += "呢";
                            break;
                        case 56534: out_str = "";
                            out_str += "周";
                            break;
                        case 55483: out_str = "";
                            out_str += "回";
                            break;
                        case 56019: out_str = "";
                            out_str += "于";
                            break;
                        case 56006: out_str = "";
                            out_str += "期";
                            break;
                        case 56020: out_str = "";
                            out_str += "在";
                            break;
                        case 56766: out_str = "";
                            out_str += "据";
                            break;
                        case 57038: out_str = "";
                            out_str += "无";
                            break;
                        case 55473: out_str = "";
                            out_str += "必";
                            break;
                        case 55500: out_str = "";
                            out_str += "特";
                            break;
                        case 55498: out_str = "";
                            out_str += "守";
                            break;
                        case 56522: out_str = "";
                            out_str += "受";
                            break;
                        case 55753: out_str = "";
                            out_str += "少";
                            break;
                        case 56759: out_str = "";
                            out_str += "份";
                            break;
                        case 56004: out_str = "";
                            out_str += "内";
                            break;
                        case 57301: out_str = "";
                            out_str += "者";
                            break;
                        case 56508: out_str = "";
                            out_str += "架";
                            break;
                        case 55742: out_str = "";
                            out_str += "举";
                            break;
                        case 56513: out_str = "";
                            out_str += "淋";
                            break;
                        case 55989: out_str = "";
                            out_str += "第";
                            break;
                        case 57272: out_str = "";
                            out_str += "高";
                            break;
                        case 56505: out_str = "";
                            out_str += "管";
                            break;
                        case 56757: out_str = "";
                            out_str += "递";
                            break;
                        case 55994: out_str = "";
                            out_str += "黑";
                            break;
                        default:
                            out_str = convert_text(out_str, Encoding.GetEncoding(936), Encoding.Unicode);
                            break;
                    }
                    break;
                case 128:
                    out_str = convert_text(out_str, Encoding.GetEncoding(932), Encoding.Unicode);
                    break;
                case 129:
                    out_str = convert_text(out_str, Encoding.GetEncoding(949), Encoding.Unicode);
                    break;
                case 130:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1361), Encoding.Unicode);
                    break;
                case 136:
                    // Charset 136 has one combined code mapped directly; all others are decoded
                    // with code page 950.
                    if(out_str[0] == 55478)
                    {
                        out_str = "";
                        out_str += "嗟";
                    }
                    else
                        out_str = convert_text(out_str, Encoding.GetEncoding(950), Encoding.Unicode);
                    break;
                case 163:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1258), Encoding.Unicode);
                    break;
                case 178:
                    out_str = convert_text(out_str, Encoding.GetEncoding(1256), Encoding.Unicode);
                    break;
                // These charsets, and any charset with no case at all, return the combined char
                // unconverted.
                case 131:                   
                case 132:                    
                case 133:                    
                case 135:                       
                    break;
            }
            return out_str;
        }
        /// <summary>
        /// Decodes bytes with the from encoding. A one-char input is split into two bytes, low byte
        /// first. Longer input is turned into bytes with the to encoding, which the callers pass as
        /// Encoding.Unicode, giving the same low-then-high layout per char. The output length
        /// depends on the code page: a valid double-byte pair yields one char, while a single-byte
        /// code page yields one char per byte.
        /// </summary>
        private string convert_text(string input, Encoding from, Encoding to)
        {
            string out_put;
            byte[] input_b = null;
            if (input.Length == 1)
            {
                input_b = new byte[2];
                int b = input[0];
                input_b[1] = (byte)(b / 256);
                input_b[0] = (byte)(b % 256);
            }
            else
                input_b = to.GetBytes(input);
            Decoder d = from.GetDecoder();
            // The count is taken first so the array fits the decoded output exactly. A fresh
            // decoder is obtained on each call, so no state carries over between calls.
            int charCount = d.GetCharCount(input_b, 0, input_b.Length);
            char[] cs = new char[charCount];
            d.GetChars(input_b, 0, input_b.Length, cs, 0);
            out_put = new string(cs);
            return out_put;
        }
    }
}
