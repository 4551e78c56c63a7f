/*
 * A paragraph of content items, such as text runs and fields, with its own paragraph format, a
 * default character format and list text. The text-adding methods merge consecutive text with an
 * equal format into one run. Render writes the list text, resets paragraph state with pard, writes
 * the format and items, then the paragraph break.
 */
using System;
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfParagraph : RtfContent
	{
		internal RtfParagraphBreak paragraphBreak;
		private RtfParagraphFormat format;
		private RtfCharFormat defcharformat;
		internal RtfListText listtext;

		public RtfParagraphFormat Format {
			get {
				return format;
			}
			// Values are copied into the existing format, but the table flags _intbl and _itap are
			// kept, so assigning a format cannot move the paragraph into or out of a table.
			set {
				bool _intbl = format._intbl;
				int _itap = format._itap;
				format.CopyFromInt(value);
				format._intbl = _intbl;
				format._itap = _itap;
			}
		}

		public RtfCharFormat DefaultCharFormat {
			get {
				return defcharformat;
			}
			set {
				defcharformat = value;
			}
		}
		
		public RtfListText ListText {
			get {
				return listtext;
			}
		}

		internal RtfText GetLastText() {
			for (int i = ItemCount - 1; i >= 0; i--) {
				RtfRenderable item = GetItem(i);
				if (item is RtfText)
					return item as RtfText;
			}
			return null;
		}
		
		public RtfText AddText(string s)
		{
			RtfText text = new RtfText(s);
			AddItem(text);
			// A new run starts with the default character format. The overloads below then
			// overwrite it with the given format.
			text.Format.CopyFrom(DefaultCharFormat);
			return text;
		}

		/// <summary>
		/// If the last item is text with an equal format, the character is appended to it, so
		/// adding 'b' after run "a" gives "ab". Otherwise a new run is started.
		/// </summary>
		public RtfText AddChar(char c, RtfCharFormat charformat)
		{
			if (LastItem is RtfText && (LastItem as RtfText).Format.Equals(charformat)) {
				RtfText text = (LastItem as RtfText);
				text.Text.Append(c);
				return text;
			}
			else {
				RtfText text = AddText(c.ToString());
				text.Format.CopyFrom(charformat);
				return text;
			}
		}
		
		public RtfText AddText(string s, RtfCharFormat charformat)
		{
			if (LastItem is RtfText && (LastItem as RtfText).Format.Equals(charformat)) {
				RtfText text = (LastItem as RtfText);
				text.Text.Append(s);
				return text;
			}
			else {
				RtfText text = AddText(s);
				text.Format.CopyFrom(charformat);
				return text;
			}
		}
				
		public void AddField(RtfField field)
		{
			AddItem(field);
		}

		internal RtfParagraph()
		{
			objectType = RtfObjectType.Paragraph;
			format = new RtfParagraphFormat();
			defcharformat = new RtfCharFormat();
			listtext = new RtfListText();
			paragraphBreak = RtfParagraphBreak.par;
		}
		
		internal override void Render(RtfState state, StringBuilder sb)
		{
			if (listtext.ItemCount > 0)
				listtext.Render(state, sb);
			RtfKeyword.kw_pard.Render(sb);
			// State is reset here to match what pard does in the output, so the following format
			// is written against defaults.
			state.ParagraphFormat.Reset();
			// plain is written at most once, and then the flag is cleared.
			if (state.CharFormat.Plain)
			{
				RtfKeyword.kw_plain.Render(sb);
				state.CharFormat.Plain = false;
			}
			format.Render(state, sb);
			// A space separates a trailing control word from the text, but it is not needed after
			// a closing brace. At least pard has already been written, so sb is never empty here.
			if (sb[sb.Length - 1] != '}')
				sb.Append(' ');
			if (ItemCount > 0)
				base.Render (state, sb);
			defcharformat.Render(state, sb);
			// Only the par break type writes \par; any other value ends the paragraph without it.
			if (paragraphBreak == RtfParagraphBreak.par)
				RtfKeyword.kw_par.Render(sb);
		}
	}
}
