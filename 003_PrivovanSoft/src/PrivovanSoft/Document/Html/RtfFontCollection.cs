/*
 * Keeps the RTF font table as a list of RtfFont entries and finds fonts by list position, RTF
 * number, Font or family name. New fonts get one more than the highest existing number. The
 * AddFont overloads taking a Font or a family name first search for a match and return it instead
 * of adding a duplicate. The internal overloads append without checking. The constructor seeds the
 * list with Times New Roman, and Render writes the whole table as one group.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Drawing;


namespace PrivovanSoft.Document.Html
{
    // This is fonttbl of rtf
    internal class RtfFontCollection : RtfRenderable, IEnumerable<RtfFont>, IEnumerable
    {
        private List<RtfFont> fonts;
        public int Count
        {
            get
            {
                return this.fonts.Count;
            }
        }

        //
        // to get a font (Index)

        public RtfFont this[int index]
        {
            get
            {
                // Reading out of range returns null. Writing out of range lets the List indexer
                // throw ArgumentOutOfRangeException.
                if (index <= -1 || index >= this.Count)
                {
                    return null;
                }
                return this.fonts[index];
            }
            set
            {
                this.fonts[index] = value;
            }
        }

        //
        // Getting the highest number of existing fonts
        //
        internal int GetMaxFontNumber()
        {
            // Starts at -1 so an empty table yields -1 and the next font gets number 0. Example:
            // numbers 0, 3, 1 give 3, so the next font is 4.
            int num = -1;
            for (int i = 0; i < this.Count; i++)
            {
                if (num < this[i].Number)
                {
                    num = this[i].Number;
                }
            }
            return num;
        }

        //
        // Get font(number)
        //
        public RtfFont GetFont(int number)
        {
            // Scans from the end, so when two entries share a number the later one is returned.
            for (int i = this.Count - 1; i >= 0; i--)
            {
                if (this[i].Number == number)
                {
                    return this[i];
                }
            }
            return null;
        }

        //
        // Get font(font)
        //
        public RtfFont GetFont(RtfFont font)
        {
            foreach (RtfFont f1 in this.fonts)
            {
                if (f1.Equals(font))
                {
                    return f1;
                }
            }
            return null;
        }

        public RtfFont GetFont(Font font)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Reading FontFamily may trigger the lazy lookup for name-only entries. The first
                // entry matching by family or by family name wins.
                if (this[i].FontFamily == font.FontFamily || this[i].Name == font.FontFamily.Name)
                {
                    return this[i];
                }
            }
            return null;
        }

        public RtfFont GetFont(string fontFamilyName)
        {
            for (int i = 0; i < this.Count; i++)
            {
                // Uses string ==, an exact, case-sensitive comparison.
                if (this[i].Name == fontFamilyName)
                {
                    return this[i];
                }
            }
            return null;
        }

        public RtfFont AddFont(Font font)
        {
            RtfFont rtfFont = this.GetFont(font);
            if (rtfFont != null)
            {
                return rtfFont;
            }
            // Numbers come from the highest existing number, not from Count, so gaps in numbering
            // are kept.
            rtfFont = new RtfFont(this.GetMaxFontNumber() + 1, font);
            this.fonts.Add(rtfFont);
            return rtfFont;
        }

        public RtfFont AddFont(string fontFamilyName)
        {
            RtfFont rtfFont = this.GetFont(fontFamilyName);
            if (rtfFont != null)
            {
                return rtfFont;
            }
            rtfFont = new RtfFont(this.GetMaxFontNumber() + 1, fontFamilyName);
            this.fonts.Add(rtfFont);
            return rtfFont;
        }

        public void Clear()
        {
            this.fonts.Clear();
        }

        internal RtfFont AddFont()
        {
            // No duplicate check; a new blank entry is always appended.
            RtfFont rtfFont = new RtfFont(this.GetMaxFontNumber() + 1);
            this.fonts.Add(rtfFont);
            return rtfFont;
        }

        internal void AddFont(RtfFont font)
        {
            // Appended with its own number, which may equal an existing one.
            this.fonts.Add(font);
        }

        internal void AddDefaultFont()
        {
            this.AddFont(new Font("Times New Roman", 1f));
        }

        public RtfFontCollection()
        {
            this.fonts = new List<RtfFont>();
            // The list is empty at this point, so the default font gets number 0.
            this.AddDefaultFont();
        }

        internal override void Render(RtfState state, StringBuilder sb)
        {
            // After Clear empties the table, nothing is written, not even an empty group.
            if (this.Count == 0)
            {
                return;
            }
            RtfKeyword.kw_groupbegin.Render(sb);
            RtfKeyword.kw_fonttbl.Render(sb);
            for (int i = 0; i < this.Count; i++)
            {
                this[i].Render(state, sb);
            }
            RtfKeyword.kw_groupend.Render(sb);
            sb.Append('\n');
        }

        public IEnumerator<RtfFont> GetEnumerator()
        {
            return this.fonts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.fonts.GetEnumerator();
        }
	}
}
