/*
 * Flattens the range's text into one character buffer and records, for each non-empty text piece,
 * the buffer index where it starts and its document position. Find runs a regex over the flattened
 * text, and GetSubrange maps each match's index and length back through those records to a
 * ContentRange. The buffer and records are filled once, in the constructor.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

#pragma warning disable 1591
namespace PrivovanSoft.Document
{
    /// <summary>
    /// Utility class that uses for supporting for Find operations on a given range.
    /// </summary>
    internal sealed partial class ContentRangeSearch
    {
        #region fields
        private CharBuffer _buffer;
        private List<BookmarkTextItem> _parts;
        #endregion

        #region constructors
        public ContentRangeSearch(ContentRange contentRange)
        {
            _parts = new List<BookmarkTextItem>();
            _buffer = new CharBuffer();

            PopulateBuffer(contentRange);
        }
        #endregion

        #region properties
        public int TextLength
        {
            get { return _buffer.Length; }
        }
        #endregion

        #region private methods

        /// <summary>
        /// Flatten the structure into a list of text elements.
        /// </summary>
        private void PopulateBuffer(ContentRange contentRange)
        {
            foreach (object[] oTextItem in contentRange.GetTextualContent("", false, false, false, true))
            {
                string itemText = (string)oTextItem[0];
                ContentPosition itemPosition = (ContentPosition)oTextItem[1];

                if (!string.IsNullOrEmpty(itemText))
                {
                    _parts.Add(new BookmarkTextItem()
                    {
                        StartIndex = _buffer.Length,
                        Position = itemPosition
                    });
                    _buffer.Append(itemText);
                }
            }
        }
        #endregion

        #region public methods
        public ContentRange GetSubrange(int index, int length)
        {
            // Finds the last part whose StartIndex is not greater than index. Example: with parts
            // starting at 0 and 5 and index 7, the loop stops at i = 2, so i becomes 1 and the
            // start is 2 characters into the second part.
            int i = 0;
            while (i < this._parts.Count && index >= this._parts[i].StartIndex) i++;
            i--;
            BookmarkTextItem oStartBookmarkTextItem = this._parts[i];

			ContentPosition start = oStartBookmarkTextItem.GetPosition(index - oStartBookmarkTextItem.StartIndex);
            int j = index + length;
            while (i < this._parts.Count && j >= this._parts[i].StartIndex) i++;
            i--;
            // An end that falls exactly on a part's start is moved to the tail of the previous
            // part. Example: with parts at 0 and 5, index 2 and length 3 give j = 5, so i drops
            // from 1 to 0 and the end is offset 5 into the first part.
            if (j == this._parts[i].StartIndex)
                i = System.Math.Max(0, i - 1);

			BookmarkTextItem oEndBookmarkTextItem = this._parts[i];
			ContentPosition end = oEndBookmarkTextItem.GetPosition(j - oEndBookmarkTextItem.StartIndex);

            ContentRange contentRange;
            // The ContentRange constructor throws when start and end lie under different Inline
            // parents; such matches become null, and Find skips them.
            try
            {
                contentRange = new ContentRange(start, end);
            }
            catch
            {
                contentRange = null;
            }

            return contentRange;
        }

        public IEnumerable<ContentRange> Find(Regex find)
        {
            Match match;
            match = find.Match(_buffer.ToString());
            while (match != null)
            {
                if (match.Index == 0 && match.Length == 0)
                    break;   // if Regex allow empty strings, then we should avoid this infinitive loop.
                ContentRange range = GetSubrange(match.Index, match.Length);
                if (range != null)
                    yield return range;
                match = match.NextMatch();
            }
        }
        #endregion

        private sealed partial class BookmarkTextItem
        {
            /// <summary>
            /// Buffer offset of this part's first character; GetPosition receives offsets relative
            /// to it.
            /// </summary>
            public int StartIndex;
            public ContentPosition Position;
        }
    }
}
