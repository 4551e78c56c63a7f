using System;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a bookmark end element.
    /// </summary>
    /// <seealso cref="BookmarkStart"/>
    internal sealed class BookmarkEnd : Inline
    {
        private readonly string name;

        public BookmarkEnd(DocumentCore document, string name)
            : base(document)
        {
            // A bookmark needs a name that has at least one non-whitespace character. Empty, null
            // or whitespace-only names throw.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException(t.afc(946050237));

            this.name = name;
        }

        #region public properties

        /// <summary>
        /// Gets the bookmark name.
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets the element type.
        /// </summary>
        public override ElementType ElementType
        {
            get { return ElementType.BookmarkEnd; }
        }

        #endregion

        #region overriden methods

        /// <summary>
        /// Creates a deep copy of the <see cref="BookmarkEnd"/> object.
        /// </summary>
        /// <param name="copyContent">Specifies whether to clone the content of the field. When this parameter is set to <c>false</c>, no content is cloned.</param>
        /// <returns>Returns a new <see cref="BookmarkEnd"/>, that is an exact copy of the current <see cref="BookmarkEnd"/>.</returns>
        protected override Element CloneElement(bool copyContent)
        {
            // Only the name and revision carry over. Because Revision uses ?., a null revision
            // stays null.
            return new BookmarkEnd(this.Document, this.Name) { Revision = this.Revision?.Clone() };
        }

        /// <summary>
        /// Creates a deep copy of the <see cref="BookmarkEnd"/> object.
        /// </summary>
        /// <returns>Returns a new <see cref="BookmarkEnd"/>, that is an exact copy of the current <see cref="BookmarkEnd"/>, including the children.</returns>
        public new BookmarkEnd Clone()
        {
            return (BookmarkEnd)this.CloneElement(true);
        }

        internal override bool IsRenderable
        {
            get { return false; }
        }

        /// <summary>
        /// session.Bookmarks maps source names to destination names. BookmarkStart shares this map,
        /// so both markers of a pair get the same renamed name. The first marker exported picks a
        /// unique name, and the second reuses it.
        /// </summary>
        internal override Element Export(ImportSession session, bool keepSourceStyles)
        {
            if (!session.Bookmarks.TryGetValue(this.Name, out var destBookmarkName))
            {
                destBookmarkName = session.DestinationDocument.Bookmarks.GenerateUniqueName(this.Name);
                session.Bookmarks[this.Name] = destBookmarkName;
            }

            return new BookmarkEnd(session.DestinationDocument, destBookmarkName);
        }
        #endregion
    }
}
