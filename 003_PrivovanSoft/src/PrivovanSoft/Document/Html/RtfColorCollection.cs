using System;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Collections;


namespace PrivovanSoft.Document.Html
{
    /// <summary>
    /// Collection of Colors, with default entry color[0] = Color.Black
    /// </summary>
    internal class RtfColorCollection:RtfRenderable, IEnumerable<RtfColor> 
    {
        private List<RtfColor> colors;
        
        /// <summary>
        /// Number of Colors in collection
        /// </summary>
        public int Count
        {
            get
            {
                return colors.Count;
            }
        }
                
        /// <summary>
        /// Fetches the Colour at given index
        /// </summary>
        public RtfColor this[int index]
        {
            get
            {
                // Out of range indexes give null instead of throwing, so Dispatch looks-ups with a
                // bad colour number store null.
                if (index > -1 && index < Count)
                    return colors[index];
                else
                    return null;
            }
        }

        /// <summary>
        /// Determines whether the specified Color exists in the collection
        /// </summary>
        public bool Exists(Color color)
        {
            for (int i = 0; i < this.Count; i++)
                if (this[i].Color.ToArgb() == color.ToArgb())
                    return true;
            return false;
        }

        internal int GetMaxColorNumber()
        {
            // Starts at -1 so that an empty collection gives 0 as the next colour number in
            // AddColor.
            int n=-1;
            for (int i = 0; i < Count; i++)
                if (n < this[i].Number)
                    n = this[i].Number;
            return n;
        }

        internal RtfColor GetColor(RtfColor color)
        {
            return GetColor(color.Color);
        }
        /// <summary>
        /// Fetches the specified color from the collection
        /// </summary>
        public RtfColor GetColor(Color color)
        {
            // Colours are matched by ARGB value, so a named colour and an equal unnamed one count
            // as the same entry.
            for (int i = 0; i < this.Count; i++)
                if (this[i].Color.ToArgb() == color.ToArgb())
                    return this[i];
            return null;
        }
        
        public RtfColor GetColor(int number)
        {
            // Searches from the end so that, if numbers repeat, the most recently added entry
            // wins.
            for (int i = this.Count - 1; i >= 0; i--)
                if (this[i].Number == number)
                    return this[i];
            return null;
        }

        /// <summary>
        /// Adds new colour if not exists in the collection
        /// </summary>
        /// <returns>Colour added or existing colour</returns>
        public RtfColor AddColor(Color color)
        {
            RtfColor c = GetColor(color); 
            if (c != null)
                return c;
            // The new number is one above the highest in use, not the count, so numbering stays
            // unique after colours are added with explicit numbers.
            c = new RtfColor(GetMaxColorNumber() + 1, color); 
            AddColor(c);
            return c;
        }

        /// <summary>
        /// Removes all colors from the collection
        /// </summary>
        public void Clear()
        {
            colors.Clear();
        }
        
        internal void AddColor(RtfColor color)
        {
            // Adds without checking for duplicates; the public overload that takes a Color is the
            // one that avoids duplicates.
            colors.Add(color);
        }

        internal void AddDefaultColor()
        {
            AddColor(Color.Black);
        }

        /// <summary>
        /// Create a collection of Colors with a default member Color.Black at index 0
        /// </summary>
        public RtfColorCollection()
        {
            this.colors = new List<RtfColor>();
            this.AddDefaultColor();
        }
        
        internal override void Render(RtfState state,System.Text.StringBuilder sb)
        {
            // With only the default black entry there is nothing to write, so the table is left
            // out.
            if (this.Count < 2)
                return;
            RtfKeyword.kw_groupbegin.Render(sb);
            RtfKeyword.kw_colortbl.Render(sb);
            // The leading empty entry stands for colour 0, which is why entry 0 itself is never
            // rendered.
            sb.Append(';');
            for (int i = 1; i < this.Count; i++)
            {
                this[i].Render(state, sb);
                sb.Append(';');
            }
            RtfKeyword.kw_groupend.Render(sb);
            sb.Append('\n');
        }

        #region IEnumerable<RtfColor> Members

        public IEnumerator<RtfColor> GetEnumerator()
        {
            return colors.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return colors.GetEnumerator();
        }
        #endregion
    }
}
