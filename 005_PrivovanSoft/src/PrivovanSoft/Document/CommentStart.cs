namespace PrivovanSoft.Document
{
    /// <summary>
    /// Marks where the text a comment is about begins; the comment's Start points back at it.
    /// </summary>
    internal sealed class CommentStart : Inline
    {
        private readonly Comment comment;

        public CommentStart(DocumentCore document, Comment comment) : base(document)
        {
            this.comment = comment;
            if (comment != null)
                comment.Start = this;
        }

        public Comment Comment
        {
            get { return this.comment; }
        }

        public override ElementType ElementType
        {
            get { return ElementType.CommentStart; }
        }

        internal override bool IsRenderable
        {
            get { return false; }
        }

        protected override Element CloneElement(bool copyContent)
        {
            return new CommentStart(this.Document, this.comment);
        }

        internal override Element Export(ImportSession session, bool keepSourceStyles)
        {
            return new CommentStart(session.DestinationDocument, this.comment?.ExportOnce(session));
        }
    }
}
