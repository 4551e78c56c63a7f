namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a DOCX bookmark.
    /// </summary>
    internal sealed class Bookmark
    {
        private readonly string name;

        internal Bookmark(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Gets the name of the bookmark.
        /// </summary>
        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// Gets the start of the bookmark.
        /// </summary>
        public BookmarkStart Start { get; internal set; }

        /// <summary>
        /// Gets the end of the bookmark.
        /// </summary>
        public BookmarkEnd End { get; internal set; }

        /// <summary>
        /// Gets the content of the bookmark.
        /// </summary>
        /// <param name="searchBlocks">Indicates if the search must include document blocks or only inline elements.</param>
        public ContentRange GetContent(bool searchBlocks)
        {
            if (this.Start == null || this.End == null)
                return null;

            if (searchBlocks)
                return new ContentRange(this.Start.Content.Start, this.End.Content.End);

            // Without block search, the range lies between the markers and excludes them. If
            // nothing lies between them, the range is the empty point after Start.
            var startNextSibling = this.Start.NextSibling;
            var endPreviousSibling = this.End.PreviousSibling;
            var start = startNextSibling == null || startNextSibling == this.End ? this.Start.Content.End : startNextSibling.Content.Start;
            var end = endPreviousSibling == null || endPreviousSibling == this.Start ? this.End.Content.Start : endPreviousSibling.Content.End;
            return new ContentRange(start, end);
        }
    }
}
