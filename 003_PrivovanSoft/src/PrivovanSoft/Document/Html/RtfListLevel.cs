/*
 * Holds one level of an RTF list definition: numbering type, justification, follow character,
 * start value, the level text and number templates, and the level's own character and paragraph
 * formats. During parsing, Dispatch routes character keywords to the character format and
 * paragraph, tab and border keywords to the paragraph format. Level keywords set fields directly.
 * Render writes all of this back as a listlevel group. CopyFrom keeps this level's own format
 * instances and copies values into them.
 */
using System.Text;

namespace PrivovanSoft.Document.Html
{
	internal class RtfListLevel : RtfRenderable
	{
		internal int levelstartat;
		internal bool lvltentative;
		internal int levelnfcn;
		internal AlignHorizontal leveljcn;
		internal RtfLevelFollow levelfollow;
		internal bool levellegal;
		internal bool levelnorestart;
		internal string leveltext;
		internal string levelnumbers;
		internal RtfCharFormat charFormat;
		internal RtfParagraphFormat paragraphFormat;

		public int StartAt
		{
			get
			{
				return levelstartat;
			}
			set
			{
				levelstartat = value;
			}
		}
		public bool Tentative
		{
			get
			{
				return lvltentative;
			}
			set
			{
				lvltentative = value;
			}
		}
		public int TypeNumber
		{
			get
			{
				return levelnfcn;
			}
			set
			{
				levelnfcn = value;
			}
		}
		public AlignHorizontal Justification
		{
			get
			{
				return leveljcn;
			}
			set
			{
				leveljcn = value;
			}
		}
		public RtfLevelFollow Follows
		{
			get
			{
				return levelfollow;
			}
			set
			{
				levelfollow = value;
			}
		}
		public bool Legal
		{
			get
			{
				return levellegal;
			}
			set
			{
				levellegal = value;
			}
		}
		public bool NoRestart
		{
			get
			{
				return levelnorestart;
			}
			set
			{
				levelnorestart = value;
			}
		}
		public string Text
		{
			get
			{
				return leveltext;
			}
			set
			{
				leveltext = value;
			}
		}
		public string Numbers
		{
			get
			{
				return levelnumbers;
			}
			set
			{
				levelnumbers = value;
			}
		}
		/// <summary>
		/// There is no setter; callers change the returned instance in place.
		/// </summary>
		public RtfCharFormat CharFormat
		{
			get
			{
				return charFormat;
			}
		}
		public RtfParagraphFormat ParagraphFormat
		{
			get
			{
				return paragraphFormat;
			}
		}

		/// <summary>
		/// The source level and both of its formats must be non-null. The text and number strings
		/// are copied by reference.
		/// </summary>
		public void CopyFrom(RtfListLevel level)
		{
			levelstartat = level.levelstartat;
			lvltentative = level.lvltentative;
			levelnfcn = level.levelnfcn;
			leveljcn = level.leveljcn;
			levelfollow = level.levelfollow;
			levellegal = level.levellegal;
			levelnorestart = level.levelnorestart;
			leveltext = level.leveltext;
			levelnumbers = level.levelnumbers;
			charFormat.CopyFrom(level.charFormat);
			paragraphFormat.CopyFromInt(level.paragraphFormat);
		}

		/// <summary>
		/// Level text, number templates and numbering type are left at their defaults (null, null
		/// and 0).
		/// </summary>
		internal RtfListLevel()
		{
			lvltentative = false;
			levelfollow = RtfLevelFollow.Tab;
			levelstartat = 0;
			levellegal = levelnorestart = false;
			leveljcn = AlignHorizontal.Left;
			charFormat = new RtfCharFormat();
			paragraphFormat = new RtfParagraphFormat();
		}

		/// <summary>
		/// The group tests come first, so any character, paragraph, tab or border keyword goes to a
		/// format object before the level-specific checks are reached.
		/// </summary>
		internal void Dispatch(RtfState state, RtfKeyword keyword, int value)
		{
			if (keyword.Group == RtfKeywordGroup.CharacterProperty)
				charFormat.Dispatch(state, keyword, value);
			else if (keyword.Group == RtfKeywordGroup.ParagraphProperty
		         ||	keyword.Group == RtfKeywordGroup.TabProperty
		         ||	keyword.Group == RtfKeywordGroup.BorderProperty)
				paragraphFormat.Dispatch(state, keyword, value);
			else if (keyword == RtfKeyword.kw_levelnfc
				||	keyword == RtfKeyword.kw_levelnfcn)
				levelnfcn = value;
			else if (keyword == RtfKeyword.kw_leveljc
			     ||	keyword == RtfKeyword.kw_leveljcn)
				leveljcn = (AlignHorizontal)(value);
			else if (keyword == RtfKeyword.kw_levelfollow)
				levelfollow = (RtfLevelFollow)(value);
			else if (keyword == RtfKeyword.kw_levelstartat)
				levelstartat = value;
			else if (keyword == RtfKeyword.kw_lvltentative)
				lvltentative = true;
			else if (keyword == RtfKeyword.kw_levellegal)
				levellegal = (value != 0);
			else if (keyword == RtfKeyword.kw_levelnorestart)
				levelnorestart = (value != 0);
		}

		/// <summary>
		/// Only the levelnfcn and leveljcn forms are written, whichever form was parsed.
		/// </summary>
		internal override void Render(RtfState state, StringBuilder sb)
		{
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_listlevel.Render(sb);
			RtfKeyword.kw_levelnfcn.Render(sb, levelnfcn);
			RtfKeyword.kw_leveljcn.Render(sb, (int)leveljcn);
			RtfKeyword.kw_levelfollow.Render(sb, (int)levelfollow);
			RtfKeyword.kw_levelstartat.Render(sb, levelstartat);
			if (lvltentative)
				RtfKeyword.kw_lvltentative.Render(sb);
			// The level text and number templates are each written in their own group, escaped by
			// RtfText.RenderString and ended with ';'.
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_leveltext.Render(sb);
			sb.Append(' ');
			RtfText.RenderString(sb, leveltext);
			sb.Append(';');
			RtfKeyword.kw_groupend.Render(sb);
			RtfKeyword.kw_groupbegin.Render(sb);
			RtfKeyword.kw_levelnumbers.Render(sb);
			sb.Append(' ');
			RtfText.RenderString(sb, levelnumbers);
			sb.Append(';');
			RtfKeyword.kw_groupend.Render(sb);
			RtfKeyword.kw_levellegal.Render(sb, levellegal ? 1 : 0);
			RtfKeyword.kw_levelnorestart.Render(sb, levelnorestart ? 1 : 0);
			charFormat.Render(state, sb);
			// jclisttab is written only when the paragraph format has tabs, and it must come
			// before the paragraph format's own output.
			if (paragraphFormat.TabCount > 0)
				RtfKeyword.kw_jclisttab.Render(sb);
			paragraphFormat.Render(state, sb);
			RtfKeyword.kw_groupend.Render(sb);
		}

	}
}
