namespace PrivovanSoft.Document
{
    /// <summary>
    /// Marks where the text a comment is about ends; the comment's End points back at it.
    /// </summary>
    internal sealed class CommentEnd : Inline
    {
        private readonly Comment comment;

        public CommentEnd(DocumentCore document, Comment comment) : base(document)
        {
            this.comment = comment;
            if (comment != null)
                comment.End = this;
        }

        public Comment Comment
        {
            get { return this.comment; }
        }

        public override ElementType ElementType
        {
            get { return ElementType.CommentEnd; }
        }

        internal override bool IsRenderable
        {
            get { return false; }
        }

        protected override Element CloneElement(bool copyContent)
        {
            return new CommentEnd(this.Document, this.comment);
        }

        internal override Element Export(ImportSession session, bool keepSourceStyles)
        {
            return new CommentEnd(session.DestinationDocument, this.comment?.ExportOnce(session));
        }
    }
}
