using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// A place in the content of a document: before or after an element, at the start or end of a
    /// collection of elements, or inside a run at a character offset. Content is inserted there
    /// through the element (or collection) that owns the position.
    /// </summary>
    internal sealed class ContentPosition
    {
        private readonly Element parent;
        private readonly ElementCollection linkedCollection;
        private readonly ContentPositionType type;
        private readonly int offset;

        /// <summary>
        /// A position before or after an element.
        /// </summary>
        public ContentPosition(Element parent, ContentPositionType type)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            this.parent = parent;
            this.type = type;
        }

        /// <summary>
        /// A position at the start (Before) or end (After) of a collection; its parent is the
        /// element that holds the collection.
        /// </summary>
        public ContentPosition(ElementCollection collection, ContentPositionType type)
        {
            if (collection == null) throw new ArgumentNullException("collection");
            this.linkedCollection = collection;
            this.parent = collection.Parent;
            this.type = type;
        }

        /// <summary>
        /// A position inside an element (a run) before the character at offset.
        /// </summary>
        public ContentPosition(Element parent, int offset)
        {
            if (parent == null) throw new ArgumentNullException("parent");
            this.parent = parent;
            this.type = ContentPositionType.Inside;
            this.offset = offset;
        }

        public Element Parent
        {
            get { return this.parent; }
        }

        /// <summary>
        /// The collection the position is tied to, or null for a position beside an element.
        /// </summary>
        public ElementCollection LinkedCollection
        {
            get { return this.linkedCollection; }
        }

        public ContentPositionType Type
        {
            get { return this.type; }
        }

        /// <summary>
        /// Character offset of an Inside position; 0 otherwise.
        /// </summary>
        public int Offset
        {
            get { return this.offset; }
        }

        /// <summary>
        /// The character format that new text at this position takes: that of the run the
        /// position is in or beside, else the document default.
        /// </summary>
        public CharacterFormat GetCharacterFormat()
        {
            Run run = this.parent as Run;
            if (run != null)
                return run.CharacterFormat.Clone();
            return new CharacterFormat();
        }

        /// <summary>
        /// Inserts an element here and returns the range it covers.
        /// </summary>
        public ContentRange Insert(Element element)
        {
            if (this.linkedCollection != null)
                return this.linkedCollection.InsertElement(element, this);
            return this.parent.InsertElement(element, this);
        }

        /// <summary>
        /// Inserts the elements one after another and returns the range from the start of the
        /// first to the end of the last; with no elements, the empty range at this position.
        /// </summary>
        public ContentRange Insert(IEnumerable<Element> elements)
        {
            ContentPosition position = this;
            ContentPosition start = null;
            foreach (Element element in elements.ToList())
            {
                ContentRange inserted = position.Insert(element);
                if (start == null)
                    start = inserted.Start;
                position = inserted.End;
            }
            return new ContentRange(start ?? this, position);
        }

        /// <summary>
        /// Inserts a copy of the content of a range and returns the position after it.
        /// </summary>
        public ContentPosition Insert(ContentRange range)
        {
            return this.Insert(range.GetClonedContent()).End;
        }

        /// <summary>
        /// Inserts the text as a run of the given format and returns the position after it.
        /// </summary>
        public ContentPosition Insert(string text, CharacterFormat format)
        {
            Run run = new Run(this.parent.Document, text, format);
            return this.Insert(run).End;
        }

        public override bool Equals(object obj)
        {
            ContentPosition other = obj as ContentPosition;
            return other != null && other.parent == this.parent && other.linkedCollection == this.linkedCollection
                && other.type == this.type && other.offset == this.offset;
        }

        public override int GetHashCode()
        {
            return (this.parent != null ? this.parent.GetHashCode() : 0) ^ (int)this.type ^ this.offset;
        }
    }
}
