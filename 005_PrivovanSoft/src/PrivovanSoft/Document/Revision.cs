/*
 * Represents one tracked change on a document element, with its kind, author, time and optional
 * group, and lets it be accepted or rejected. Depending on the kind, accepting or rejecting either
 * clears the revision mark and keeps the content, or removes the element from its parent
 * collection. A paragraph whose inlines do not all carry this same kind of revision is kept and
 * only unmarked. In each case the revision then removes itself from its owning collection, which
 * also lowers its group's reference count.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal sealed class Revision
	{
		/// <summary>
		/// Set by RevisionCollection.Add and cleared by Remove; it is null while the revision is
		/// not in a collection.
		/// </summary>
		internal RevisionCollection ParentCollection;

		private RevisionType revisionType;
		private string author;
		private DateTime dateTime;
		private Element parentElement;
		private RevisionGroup group;

		internal Revision()
		{
			this.ParentCollection = null;
			this.revisionType = RevisionType.Insertion;
			this.author = string.Empty;
			this.dateTime = DateTime.MinValue;
			this.parentElement = null;
			this.group = null;
		}

		public RevisionType RevisionType
		{
			get { return this.revisionType; }
			internal set { this.revisionType = value; }
		}

		public string Author
		{
			get { return this.author; }
			internal set { this.author = value; }
		}

		public DateTime DateTime
		{
			get { return this.dateTime; }
			internal set { this.dateTime = value; }
		}

		public Element ParentElement
		{
			get { return this.parentElement; }
			internal set { this.parentElement = value; }
		}

		public RevisionGroup Group
		{
			get { return this.group; }
			internal set { this.group = value; }
		}

		public void Accept()
		{
			switch (this.RevisionType)
			{
				case RevisionType.Insertion:
				case RevisionType.MovedTo:
					// Accepted insertions keep their content and lose only the mark; elements that
					// are neither Inline nor Paragraph are left unchanged.
					if (this.ParentElement is Inline)
						((Inline)this.ParentElement).Revision = null;
					else if (this.ParentElement is Paragraph)
						((Paragraph)this.ParentElement).Revision = null;
					break;
				case RevisionType.Deletion:
				case RevisionType.MovedFrom:
					if (this.ParentElement != null && this.ParentElement.ParentCollection != null)
					{
						// If any inline has no revision or a different kind, the paragraph still
						// holds content that survives, so only its mark is dropped instead of
						// removing it.
						if (this.ParentElement is Paragraph &&
							(this.ParentElement as Paragraph).Inlines.Any(a => a.Revision == null || a.Revision.RevisionType != this.RevisionType))
							((Paragraph)this.ParentElement).Revision = null;
						else
							this.ParentElement.ParentCollection.Remove(this.ParentElement);
					}
					break;
			}
			if (this.ParentCollection != null)
				this.ParentCollection.Remove(this);
		}

		public void Reject()
		{
			switch (this.RevisionType)
			{
				case RevisionType.Insertion:
				case RevisionType.MovedTo:
					if (this.ParentElement != null && this.ParentElement.ParentCollection != null)
					{
						if (this.ParentElement is Paragraph &&
							(this.ParentElement as Paragraph).Inlines.Any(a => a.Revision == null || a.Revision.RevisionType != this.RevisionType))
							((Paragraph)this.ParentElement).Revision = null;
						else
							this.ParentElement.ParentCollection.Remove(this.ParentElement);
					}
					break;
				case RevisionType.Deletion:
				case RevisionType.MovedFrom:
					if (this.ParentElement is Inline)
						((Inline)this.ParentElement).Revision = null;
					else if (this.ParentElement is Paragraph)
						((Paragraph)this.ParentElement).Revision = null;
					break;
			}
			if (this.ParentCollection != null)
				this.ParentCollection.Remove(this);
		}

        /// <summary>
        /// The copy keeps the group but not the parent element or collection; adding it to a
        /// collection counts it toward the group again.
        /// </summary>
        internal Revision Clone()
        {
            return new Revision
            {
                revisionType = this.revisionType,
                author = this.author,
                dateTime = this.dateTime,
                group = this.group
            };
        }
    }
}
