using System.Text;

namespace PrivovanSoft.Document
{
    /// <summary>Describes a bookmark in an RTF document.</summary>
    internal class RtfBookmark : RtfRenderable
    {
        /// <summary>Gets or sets the index of the first column where this
        /// reference is effective.</summary>
        /// <value>Zero-based index</value>
        public int FirstColumn { get { return _bkmkcolf; } set { _bkmkcolf = value; } }

        /// <summary>Gets or sets the index of the lasst column where this
        /// reference is effective.</summary>
        /// <value>Zero-based index</value>
        public int LastColumn { get { return _bkmkcoll; } set { _bkmkcoll = value; } }

        /// <summary>Gets or sets the tag (name) of this bookmark.</summary>
        /// <value>Text</value>
        public string Tag { get { return _tag; } set { _tag = value; } }

        /// <summary>Copy all the settings of a bookmark from an existing bookmark, 
        /// into this bookmark.</summary>
        /// <param name="bookmark">The bookmark to copy 
        /// the settings from.</param>
        internal void CopyFrom(RtfBookmark bookmark)
        {
            // A null source leaves every setting unchanged.
            if (bookmark == null)
                return;

            _bkmkcolf = bookmark._bkmkcolf;
            _bkmkcoll = bookmark._bkmkcoll;
            _tag = bookmark._tag;
        }

        /// <summary>Dispatches the specified keyword to populate the fields 
        /// on this bookmark.</summary>
        /// <param name="keyword">The keyword to dispatch.</param>
        /// <param name="value">The value of the keyword.</param>
        internal void Dispatch(RtfKeyword keyword, int value)
        {
            // Keywords other than the two column keywords are ignored.
            if (keyword == RtfKeyword.kw_bkmkcolf)
                FirstColumn = value;
            else if (keyword == RtfKeyword.kw_bkmkcoll)
                LastColumn = value;
        }

        /// <summary>Outputs this bookmark to the specified stream as RTF.</summary>
        /// <param name="state">The current writing state.</param>
        /// <param name="sb">The destination stream.</param>
        /// <param name="start">True if we should render the start of the bookmark;
        /// false to render the end of the bookmark.</param>
        internal void Render(RtfState state, StringBuilder sb, bool start)
        {
            // The start form carries the column range; the end form carries only the tag. Both are
            // written as an ignorable destination group, so readers that do not know the keyword
            // skip it.
            if (start)
            {
                RtfKeyword.kw_groupbegin.Render(sb);
                RtfKeyword.kw_star.Render(sb);
                RtfKeyword.kw_bkmkstart.Render(sb);
                RtfKeyword.kw_bkmkcolf.Render(sb, FirstColumn);
                RtfKeyword.kw_bkmkcoll.Render(sb, LastColumn);

                // The space ends the preceding control word, so the tag text is not read as part
                // of it.
                sb.Append(' ');
                sb.Append(Tag);
                RtfKeyword.kw_groupend.Render(sb);
            }
            else
            {
                RtfKeyword.kw_groupbegin.Render(sb);
                RtfKeyword.kw_star.Render(sb);
                RtfKeyword.kw_bkmkend.Render(sb);

                sb.Append(' ');
                sb.Append(Tag);
                RtfKeyword.kw_groupend.Render(sb);
            }
        }

        /// <summary>
        /// Always renders the start of the bookmark. The end is written only through Render with
        /// start set to false.
        /// </summary>
        internal override void Render(RtfState state, StringBuilder sb)
        {
            Render(state, sb, true);
        }

        #region Private variables
        private int _bkmkcolf = 0;              // \bkmkcolf
        private int _bkmkcoll = 0;              // \bkmkcoll
        private string _tag = "";               // {\*\bkmkstart/end tag}
        #endregion
    }
}
