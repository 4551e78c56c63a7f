/*
 * Models RTF fields, each with an instruction, optional binary data and a result text, written as
 * a field group containing fldinst and fldrslt parts. RtfField keeps the raw instruction text, and
 * its constructor calls the virtual ParseFldInst so subclasses can pull values out of that text.
 * RenderInstructions writes the field type name and then the raw instruction tokens. When the raw
 * text is empty, the symbol and hyperlink subclasses instead build the instruction from their
 * properties. SplitString is the shared tokenizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfField : RtfRenderable
	{
		protected bool forceCharFormat;

		private byte[] datafield;
		public byte[] DataField
		{
			get { return this.datafield; }
			set
			{
				datafield = value;
			}
		}

		internal RtfFieldMode fieldMode;
		public RtfFieldMode FieldMode
		{
			get { return this.fieldMode; }
			set { this.fieldMode = value; }
		}

		protected internal RtfFieldType fieldType;
		public RtfFieldType FieldType
		{
			get { return this.fieldType; }
		}

		internal RtfCharFormat defCharFormat;
		public RtfCharFormat DefCharFormat
		{
			get { return this.defCharFormat; }
		}

		internal string fieldInstr;

		internal RtfTextContent fieldResult;
		public RtfTextContent FieldResult
		{
			get { return fieldResult; }
		}

		protected string[] SplitString(string s)
		{
			// Splits on spaces outside double quotes, and runs of spaces collapse. Example:
			// `HYPERLINK  "a b" \l x` gives HYPERLINK, "a b" with its quotes, \l and x.
			s = s.Trim();
			List<string> arr = new List<string>();
			StringBuilder sb = new StringBuilder();
			bool quote = false;
			foreach (char c in s)
			{
				if (c == ' ' && !quote)
				{
					if (sb.Length > 0)
					{
						arr.Add(sb.ToString());
						sb.Length = 0;
					}
				}
				else
				{
					// Quote characters toggle quoting and stay in the token.
					if (c == '"')
						quote = !quote;
					sb.Append(c);
				}
			}
			// Only non-empty buffers are added, so every token has at least one character and a[0]
			// in RenderInstructions always exists.
			if (sb.Length > 0)
				arr.Add(sb.ToString());
			return arr.ToArray();
		}

		internal void RenderBaseInstructions(RtfState state, StringBuilder sb, bool charformat)
		{
			// When charformat is true, the default character format is written ahead of the type
			// name.
			if (charformat)
			{
				DefCharFormat.Render(state, sb);
				sb.Append(' ');
			}

			// A type not listed writes no name but still gets the trailing space.
			switch (this.FieldType)
			{
				case RtfFieldType.HYPERLINK:
					sb.Append("HYPERLINK");
					break;
				case RtfFieldType.INCLUDEPICTURE:
					sb.Append("INCLUDEPICTURE");
					break;
				case RtfFieldType.SYMBOL:
					sb.Append("SYMBOL");
					break;
				case RtfFieldType.SHAPE:
					sb.Append("SHAPE");
					break;
				case RtfFieldType.PAGEREF:
					sb.Append("PAGEREF");
					break;
				case RtfFieldType.PAGE:
					sb.Append("PAGE");
					break;
				case RtfFieldType.NUMPAGES:
					sb.Append("NUMPAGES");
					break;
				case RtfFieldType.TOC:
					sb.Append("TOC");
					break;
			}

			sb.Append(' ');
		}

		internal virtual void RenderInstructions(RtfState state, StringBuilder sb)
		{
			this.RenderBaseInstructions(state, sb, this.forceCharFormat);
			string[] arr = this.SplitString(this.fieldInstr);
			foreach (string a in arr)
			{
				// Quoted tokens are passed with false and unquoted ones with true.
				RtfText.RenderString(sb, a, a[0] != '"');
				sb.Append(' ');
			}
		}

		internal override void Render(RtfState state, StringBuilder sb)
		{
			RtfKeyword.kw_groupbegin.Render(sb);

			RtfKeyword.kw_field.Render(sb);

			RtfKeyword.kw_groupbegin.Render(sb); // BEGIN fldinst
			RtfKeyword.kw_star.Render(sb);
			RtfKeyword.kw_fldinst.Render(sb);
			sb.Append(' ');

			// Save and Restore bracket the reset, so formatting inside the instruction does not
			// change the state seen by the text after the field. The two calls must stay paired.
			state.Save();
			state.CharFormat.Reset();

			RenderInstructions(state, sb);
			if (this.datafield != null)
			{
				RtfKeyword.kw_groupbegin.Render(sb);
				RtfKeyword.kw_star.Render(sb);
				RtfKeyword.kw_datafield.Render(sb);
				sb.Append(' ');
				for (int i = 0; i < this.datafield.Length; i++)
				{
					// Two lowercase hex digits per byte. Example: bytes 0x0A, 0xFF give 0aff.
					sb.Append(this.datafield[i].ToString("x2"));
				}
				RtfKeyword.kw_groupend.Render(sb);
			}

			state.Restore();

			RtfKeyword.kw_groupend.Render(sb); // END fldinst

			// The result group is written only when the result has content.
			if (this.FieldResult.ItemCount > 0)
			{
				RtfKeyword.kw_groupbegin.Render(sb); // BEGIN fldrslt
				RtfKeyword.kw_fldrslt.Render(sb);
				sb.Append(' ');
				state.Save();
				state.CharFormat.Reset();
				this.FieldResult.Render(state, sb);
				state.Restore();
				RtfKeyword.kw_groupend.Render(sb); // END fldrslt
			}

			RtfKeyword.kw_groupend.Render(sb);
		}

		/// <summary>
		/// Called from the base constructor, so an override runs before the subclass constructor
		/// body and cannot rely on anything set there.
		/// </summary>
		protected virtual void ParseFldInst(string fldinst)
		{
		}

		internal RtfField(RtfFieldType fieldtype, string fldinstr, bool forcecharformat)
			: base()
		{
			this.objectType = RtfObjectType.Field;
			this.fieldMode = RtfFieldMode.None;
			this.fieldType = fieldtype;
			this.forceCharFormat = forcecharformat;
			this.fieldInstr = fldinstr;

			this.datafield = null;
			this.fieldResult = new RtfTextContent();
			this.defCharFormat = new RtfCharFormat();

			this.ParseFldInst(fldinstr);
		}

		/// <summary>
		/// This form turns forceCharFormat on.
		/// </summary>
		internal RtfField(RtfFieldType fieldtype, string fldinst)
			: this(fieldtype, fldinst, true)
		{
		}
	}

	internal class RtfSymbolField : RtfField
	{
		private char _symbol;
		public char Symbol
		{
			get { return _symbol; }
			set { _symbol = value; }
		}

		private string _fontFamily;
		public string FontFamily
		{
			get { return _fontFamily; }
			set { _fontFamily = value; }
		}

		private int _fontSize;
		public int FontSize
		{
			get { return _fontSize; }
			set { _fontSize = value; }
		}

		internal override void RenderInstructions(RtfState state, StringBuilder sb)
		{
			// Non-empty instruction text takes priority over the Symbol, FontFamily and FontSize
			// properties.
			if (fieldInstr.Length > 0)
			{
				base.RenderInstructions(state, sb);
				return;
			}

			this.RenderBaseInstructions(state, sb, forceCharFormat);

			// Example: symbol 'A', family Symbol and FontSize 24 give `65 \\f "Symbol" \\s 12`
			// after the type name. The doubled backslash is RTF's escape for one backslash in
			// text.
			sb.Append((int)this._symbol);
			sb.Append(" \\\\f \"");
			sb.Append(this._fontFamily);
			sb.Append("\" \\\\s ");
			sb.Append(this._fontSize / 2);
		}

		protected override void ParseFldInst(string fldinst)
		{
			//
			// Initialize to default values
			//
			this._symbol = (char)0;
			// 22 is in half-points, which is 11 points.
			this._fontFamily = "";
			this._fontSize = 22;

			string[] arr = this.SplitString(fldinst);
			if (arr.Length == 0)
				return;

			int value = 0;
			// Parsing is by position: arr[0] is the character code, arr[2] the font name and
			// arr[4] the size in points. arr[1] and arr[3] are not checked.
			if (Int32.TryParse(arr[0], out value))
				this._symbol = (char)value;

			if (arr.Length <= 2)
				return;

			this._fontFamily = arr[2].Trim(new char[] { '"' });

			if (arr.Length <= 4)
				return;

			// A failed parse sets the size to 0, which stays 0 after doubling. A size of "12" is
			// stored as 24.
			Int32.TryParse(arr[4], out this._fontSize);
			this._fontSize *= 2;
		}

		internal RtfSymbolField(string fldinst)
			: base(RtfFieldType.SYMBOL, fldinst)
		{
			// This runs after ParseFldInst, which the base constructor has already called.
			this.forceCharFormat = false;
		}

		public RtfSymbolField()
			: base(RtfFieldType.SYMBOL, "")
		{
			this.forceCharFormat = false;
		}
	}

	internal class RtfHyperlinkField : RtfField
	{
		private string hyperlink;
		public string Hyperlink
		{
			get { return this.hyperlink; }
			set { this.hyperlink = value; }
		}

		internal override void RenderInstructions(RtfState state, StringBuilder sb)
		{
			if (fieldInstr.Length > 0)
			{
				base.RenderInstructions(state, sb);
				return;
			}

			this.RenderBaseInstructions(state, sb, this.forceCharFormat);
			// The hyperlink is written in quotes as is. If it is null, an empty pair of quotes is
			// written.
			sb.Append("\"" + this.hyperlink + "\"");
		}

		protected override void ParseFldInst(string fldinst)
		{
			string[] arr = this.SplitString(fldinst);
			if (arr.Length == 0)
				return;

			// The first token that is neither a switch nor a switch argument is taken as the
			// target. If there is none, the last token is used.
			string target = arr[arr.Length - 1];
			for (int i = 0; i < arr.Length; i++)
			{
				if (arr[i].StartsWith("\\"))
				{
					string sw = arr[i].TrimStart('\\').ToLowerInvariant();
					// The argument after \l, \o or \t is skipped only if it is not the last token.
					// Example: `\l "x"` does not skip "x", so it becomes the target. In `\o "tip"
					// "page"`, "tip" is skipped and "page" is the target.
					if ((sw == "l" || sw == "o" || sw == "t") && i + 1 < arr.Length - 1)
						i++;
					continue;
				}
				target = arr[i];
				break;
			}
			// Trim removes every leading and trailing quote. An empty instruction leaves hyperlink
			// null.
			this.hyperlink = target.Trim(new char[] { '"' });
		}

		internal RtfHyperlinkField(string fldinst)
			: base(RtfFieldType.HYPERLINK, fldinst)
		{
		}

		public RtfHyperlinkField()
			: base(RtfFieldType.HYPERLINK, "")
		{
		}
	}
}
