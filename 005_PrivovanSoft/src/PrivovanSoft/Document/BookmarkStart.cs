using System;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents a bookmark start element.
    /// </summary>
    /// <seealso cref="BookmarkEnd"/>
    internal sealed class BookmarkStart : Inline
    {
        private readonly string name;
        public BookmarkStart(DocumentCore document, string name)
            : base(document)
        {
            // A bookmark needs a name that has at least one non-whitespace character. Empty, null
            // or whitespace-only names throw.
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException(t.afc(946050404));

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
            get { return ElementType.BookmarkStart; }
        }

        #endregion

        #region overriden methods

        /// <summary>
        /// Creates a deep copy of the <see cref="BookmarkStart"/> object.
        /// </summary>
        /// <param name="copyContent">Specifies whether to clone the content of the field. When this parameter is set to <c>false</c>, no content is cloned.</param>
        /// <returns>Returns a new <see cref="BookmarkStart"/>, that is an exact copy of the current <see cref="BookmarkStart"/>.</returns>
        protected override Element CloneElement(bool copyContent)
        {
            // Only the name and revision carry over. Because Revision uses ?., a null revision
            // stays null.
            return new BookmarkStart(this.Document, this.Name) { Revision = this.Revision?.Clone() };
        }

        /// <summary>
        /// Creates a deep copy of the <see cref="BookmarkStart"/> object.
        /// </summary>
        /// <returns>Returns a new <see cref="BookmarkStart"/>, that is an exact copy of the current <see cref="BookmarkStart"/>, including the children.</returns>
        public new BookmarkStart Clone()
        {
            return (BookmarkStart)this.CloneElement(true);
        }

        internal override bool IsRenderable
        {
            get { return false; }
        }

        /// <summary>
        /// session.Bookmarks maps source names to destination names. BookmarkEnd shares this map,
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

            return new BookmarkStart(session.DestinationDocument, destBookmarkName);
        }

        #endregion
    }
}
