using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// A comment of the document (DocumentCore.Comments): who wrote it and when, the comment it
    /// answers, whether it is resolved, and its blocks. CommentStart and CommentEnd mark the text
    /// it is about.
    /// </summary>
    internal sealed class Comment : Element, IContentElement
    {
        private readonly BlockCollection blocks;

        public Comment(DocumentCore document) : base(document)
        {
            this.blocks = new BlockCollection(this, Array.Empty<ElementType>());
            this.Date = DateTime.Now;
        }

        public override ElementType ElementType
        {
            get { return ElementType.Comment; }
        }

        public string Author { get; set; }

        public string Initials { get; set; }

        public DateTime Date { get; set; }

        /// <summary>
        /// The comment this one answers, or null.
        /// </summary>
        public Comment ReplyTo { get; set; }

        public bool Resolved { get; set; }

        /// <summary>
        /// The marker where the commented text begins, or null.
        /// </summary>
        public CommentStart Start { get; internal set; }

        /// <summary>
        /// The marker where the commented text ends, or null.
        /// </summary>
        public CommentEnd End { get; internal set; }

        public BlockCollection Blocks
        {
            get { return this.blocks; }
        }

        IEnumerable<ElementCollection> IContentElement.Content
        {
            get { return new ElementCollection[] { this.blocks }; }
        }

        protected override Element CloneElement(bool cloneBlocks)
        {
            Comment comment = new Comment(this.Document) { Author = this.Author, Initials = this.Initials, Date = this.Date, ReplyTo = this.ReplyTo, Resolved = this.Resolved };
            if (cloneBlocks)
            {
                foreach (Block block in this.blocks)
                    comment.Blocks.Add(block.Clone(true));
            }
            return comment;
        }

        internal override Element Export(ImportSession session, bool cloneBlocks)
        {
            Comment comment = new Comment(session.DestinationDocument) { Author = this.Author, Initials = this.Initials, Date = this.Date, Resolved = this.Resolved };
            // Known to the session, so its markers and DocumentCore's import map to this one copy.
            session.Comments[this] = comment;
            if (cloneBlocks)
            {
                foreach (Block block in this.blocks)
                    comment.Blocks.Add((Block)block.Export(session, true));
            }
            return comment;
        }

        /// <summary>
        /// The copy of this comment in the session's destination document: the one the session
        /// already holds, else a new one, added to that document's comments.
        /// </summary>
        internal Comment ExportOnce(ImportSession session)
        {
            if (!session.Comments.TryGetValue(this, out Comment destination))
            {
                destination = (Comment)this.Export(session, true);
                session.DestinationDocument.Comments.Add(destination);
            }
            return destination;
        }
    }
}
