namespace PrivovanSoft.Document
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>
    /// This class used for perform search operations in a ContentRange. The core idea is to search a pre-collected plain text representation of a range elements. Result of the each search is a ContentRange, indicating found match.
    /// </summary>
    internal sealed partial class ContentRangeSearch
    {
        private CharBuffer textBuffer;
        private List<TextMapEntry> textMap;

        /// <summary>
        /// Constructs search associated with a ContentRange.
        /// </summary>
        public ContentRangeSearch(ContentRange contentRange)
        {
            // The text map must be built in step with the buffer: each entry records the buffer
            // offset where its text begins.
            this.textMap = new List<TextMapEntry>();
            this.textBuffer = new CharBuffer();
            Init(contentRange);
        }

        /// <summary>
        /// Gets total length of indexed representation joined from ContentRange fields.
        /// </summary>
        public int TextLength => 
            this.textBuffer.Length;

        private void Init(ContentRange cRange)
        {
            // Empty text pieces get no map entry, so every entry covers at least one character.
            foreach (object[] objArray in cRange.GetTextualContent(t.Translate(""), false, false, false, true))
            {
                string text1 = (string)objArray[0];
                if (!string.IsNullOrEmpty(text1))
                {
                    this.textMap.Add(new TextMapEntry { stringPosition = this.textBuffer.Length, contentPosition = (ContentPosition)objArray[1] });
                    this.textBuffer.Append(text1);
                }
            }
        }
        /// <param name="start">Index in the textual content</param>
        public ContentRange GetSubrange(int start, int length)
        {
            // Finds the last entry whose start is at or before start; for entries at 0, 5 and 9
            // with start 6, this picks the entry at 5, local offset 1.
            int index1 = 0;
            for (; index1 < this.textMap.Count && start >= this.textMap[index1].stringPosition; ++index1) ;
            --index1;
            TextMapEntry textMapEntry1 = this.textMap[index1];
            ContentPosition contentPosition1 = textMapEntry1.GetContentPosition(start - textMapEntry1.stringPosition);

            int end = start + length;
            for (; index1 < this.textMap.Count && end >= this.textMap[index1].stringPosition; ++index1) ;
            --index1;
            // An end that falls exactly on an entry start belongs to the previous entry's end, so
            // a match ending at 9 maps to offset 4 of the entry at 5.
            if (end == this.textMap[index1].stringPosition)
                index1 = Math.Max(0, index1 - 1);
            TextMapEntry textMapEntry2 = this.textMap[index1];
            ContentPosition contentPosition2 = textMapEntry2.GetContentPosition(end - textMapEntry2.stringPosition);
            ContentRange cRange;
            // A pair of positions that cannot form a range yields null, and Find skips that match.
            try
            {
                cRange = new ContentRange(contentPosition1, contentPosition2);
            }
            catch
            {
                cRange = null;
            }
            return cRange;
        }

        /// <summary>
        /// Enumerates all matches of the <paramref name="regex"/> as ranges in original ContentRange. If the ContentRange does not contain any match, empty enumeration is returned. 
        /// </summary>
        /// <param name="regex">Regular expression to be matched</param>
        public IEnumerable<ContentRange> Find(Regex regex)
        {
            // Matches are found on the flattened text, so a match can cross element boundaries and
            // is mapped back through the text map.
            var searchRegEx = regex;
            var match = searchRegEx.Match(this.textBuffer);
            while (match != null && match.Success)
            {
                var subrng = this.GetSubrange(match.Index, match.Length);
                if (subrng != null)
                    yield return subrng;
                match = match.NextMatch();
            }
        }

        private sealed partial class TextMapEntry
        {
            public int stringPosition;
            public ContentPosition contentPosition;
        }
    }
}
