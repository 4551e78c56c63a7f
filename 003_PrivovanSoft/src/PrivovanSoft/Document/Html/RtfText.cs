/*
 * Holds a run of text with its own character format and writes it as RTF, escaping special
 * characters and encoding those outside plain ASCII. The static RenderChar and RenderString work
 * on any string; Render writes the format keywords first and then the text.
 */
using System;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	//###############################################
    //##          Text that supports RTF rendering.
    //###############################################
	
	internal class RtfText : RtfRenderable
	{
		//==============================================
		//	Properties
		//==============================================
		
		private StringBuilder text;
		private RtfCharFormat format;

        //==============================================
        //! Gets or sets the internal text of object.
        //==============================================

        public StringBuilder Text
        {
            get
            {
                return text;
            }
            set
            {
                text = value;
            }
        }
		
		//==============================================
		//! Gets or sets the character format of text.
		//==============================================
		
		public RtfCharFormat Format
		{
			get
			{
				return format;
			}
			// Copies into the owned format object rather than replacing it.
			set
			{
				format.CopyFrom(value);
			}
		}

		//==============================================
		//! Gets or sets the char of text with the index.
		//==============================================
		
		public char this[int index]
		{
			get
			{
				return text[index];
			}
			set
			{
				text[index] = value;
			}
		}

		//==============================================
		//	Constructors.
		//==============================================

		internal RtfText(string text)
		{
			objectType = RtfObjectType.Text;
			this.text = new StringBuilder(text);
			format = new RtfCharFormat();
		}
		
		//#####################################################
		//###################### PARSE END ####################
		//###################### R-E-N-D-E-R ##################
		//#####################################################
		
		internal static void RenderChar(StringBuilder sb, char c, bool replaceChars)
		{
			//==============================================
			//	Escaping special characters.
			//==============================================
			
			if (replaceChars)
			{
				// With replaceChars, line breaks and tabs become RTF keywords followed by a space
				// that ends the control word. Vertical tabs are dropped, and backslash and braces
				// are escaped because they are RTF syntax.
				if (c == '\n')
				{
                    RtfKeyword.kw_line.Render(sb);
					sb.Append(' ');
					return;
				}
				if (c == (char)0x0B) return;
				if (c == '\t')
				{
					RtfKeyword.kw_tab.Render(sb);
					sb.Append(' ');
					return;
				}
				if (c == '\\')
				{
					sb.Append("\\\\");
					return;
				}
				if (c == '{')
				{
					sb.Append("\\{");
					return;
				}
				if (c == '}')
				{
					sb.Append("\\}");
					return;
				}
			}
			
			//==============================================
			//	Checking the range.
			//==============================================
			
			int i = (int)c;
			// Printable ASCII from 0x20 to 0x7F is written as is; other values up to 0xFF become a
			// two-digit hex escape. Example: 0xE9 is written as \'e9, and without replaceChars a
			// newline becomes \'0a.
			if (i <= 0xFF)
			{
				if (0x20 <= i && i < 0x80)
					sb.Append(c);
				else
					sb.Append("\\'" + String.Format("{0:x2}", i));
				return;
			}
			// Above 0xFF the u keyword carries the code, and ? is the substitute for readers that
			// cannot show the character.
			if (0xFF < i && i <= 0x8000)
			{
				RtfKeyword.kw_u.Render(sb, i);
				sb.Append(" ?");
				return;
			}
			// RTF reads the u value as a signed 16-bit number, so codes above 0x8000 are written
			// as negative numbers. Example: 0xFF0C is 65292 and is written as -244.
			if (0x8000 < i && i <= 0xFFFF)
			{
				RtfKeyword.kw_u.Render(sb, i - 0x10000);
				sb.Append(" ?");
				return;
			}
			RtfKeyword.kw_u.Render(sb, 0x25A1);
			sb.Append(" ?");
		}
		
		//==============================================
		//	Renders string
		//==============================================
		
		internal static void RenderString(StringBuilder sb, string s)
		{
			// Defaults to no replacement: braces and backslashes pass through unescaped, and tabs
			// and newlines take the hex path.
			RenderString(sb, s, false);
		}

		internal static void RenderString(StringBuilder sb, string s, bool replaceChars)
		{
			for (int i = 0; i < s.Length; i++)
				RenderChar(sb, s[i], replaceChars);
		}
		
		internal void RenderText(StringBuilder sb)
		{
			for (int i = 0; i < text.Length; i++)
				RenderChar(sb, text[i], true);
		}
		
		internal override void Render(RtfState state, StringBuilder sb)
		{
			int n = sb.Length;
			format.Render(state, sb);
			// A space is added only if the format wrote something, to end the last control word
			// before the text starts.
			if (sb.Length > n)
				sb.Append(' ');
			RenderText(sb);
		}
	}
}
