/*
 * Keeps the document's styles in a list in insertion order, finds them by name or number, assigns
 * numbers to new styles and writes the whole set as the RTF stylesheet group. Entries are rendered
 * in list order, and each one brackets its own output with a state save and restore.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;

namespace PrivovanSoft.Document.Html
{
	//###############################################
    //##      StyleSheet
    //###############################################

	internal class RtfStyleSheet : RtfRenderable, IEnumerable<RtfStyle>
	{
		//==============================================
		//	private members
		//==============================================
		
		private List<RtfStyle> styles;
		
		//==============================================
		//	public properties
		//==============================================
		
		//==============================================
		//! Gets the number of the child styles.
		//==============================================
		
		public int Count
		{
			get
			{
				return styles.Count;
			}
		}

		//==============================================
		//	Gets the indexed style (zero-based)
		//==============================================

		public RtfStyle this[int index]
		{
			get
			{
				// Out-of-range indexes return null instead of throwing.
				if (index < 0 || index >= Count)
					return null;
				return styles[index];
			}
		}

		//==============================================
		//	Methods
		//==============================================

		internal void AddStyle(RtfStyle style)
		{
			// Adds without any check, so duplicate numbers or names are kept, and lookups then
			// return the earlier entry.
			styles.Add(style);
		}

		private int GetMaxStyleNumber()
		{
			// Starting at 0 means an empty sheet, or one with only negative numbers, yields 0.
			int maxn = 0;
			foreach (RtfStyle s in styles)
				maxn = Math.Max(maxn, s.Number);
			return maxn;
		}
		
		public RtfStyle AddStyle(RtfStyleType type, string name)
		{
			// Numbers the new style one above the highest so far, so it cannot clash with an
			// existing number. Example: styles numbered 0, 2 and 5 give the new style 6; an empty
			// sheet gives 1.
			int number = GetMaxStyleNumber();
			RtfStyle style = new RtfStyle(type, number + 1, name);
			AddStyle(style);
			return style;
		}
		
		public int? GetStyleNumber(string name)
		{
			RtfStyle style = GetStyle(name);
			if (style == null)
				return null;
			return style.Number;
		}

		public RtfStyle GetStyle(string name)
		{
			// Returns the first style whose name matches exactly, or null if none does.
			return styles.Find(s => s.StyleName == name);
		}

		public RtfStyle GetStyle(int number)
		{
			return styles.Find(s => s.Number == number);

		}
		
		//==============================================
		//! Removes all the styles.
		//==============================================
		
		public void Clear()
		{
			styles.Clear();
		}

		//==============================================
		// Constructors
		//==============================================
		
		internal RtfStyleSheet()
		{
			styles = new List<RtfStyle>();
		}
		
		//============================================================
		//! Renders the object
		//============================================================
		
		internal override void Render(RtfState state, StringBuilder sb)
		{
			// An empty sheet writes nothing at all, not even an empty group.
			if (Count == 0)
				return;
            RtfKeyword.kw_groupbegin.Render(sb);
            RtfKeyword.kw_stylesheet.Render(sb);
            for (int i = 0; i < Count; i++)
                this[i].Render(state, sb);
            RtfKeyword.kw_groupend.Render(sb);
            sb.Append('\n');
		}

        public IEnumerator<RtfStyle> GetEnumerator()
        {
            return styles.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return styles.GetEnumerator();
        }
	}
}
