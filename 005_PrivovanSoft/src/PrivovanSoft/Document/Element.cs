/*
 * Base of every document node. Each element keeps its owning document, links to its previous and
 * next siblings, and the collection it sits in; Parent is read through that collection, so an
 * element outside any collection has no parent. The base provides sibling and ancestor walks,
 * insertion at a ContentPosition, format resolving through the document, and child listing through
 * IContentElement. Cloning and export throw unless a subclass overrides them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document.Drawing;
using Table = PrivovanSoft.Document.Tables.Table;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document
{
    internal abstract partial class Element : IFormatResolving
    {
        DocumentCore document;
        Element previousSibling;
        Element nextSibling;
        /// <summary>
        /// Null until the element is added to a collection. Parent and both insert methods depend
        /// on it.
        /// </summary>
        internal ElementCollection _parentCollection;

        public abstract ElementType ElementType { get; }

        /// <summary>
        /// Whether the element stands among blocks or inside a paragraph.
        /// </summary>
        internal ElementNesting Nesting
        {
            // Block is tested first, and a type that is neither Block nor Inline gets None.
            get { return this is Block ? ElementNesting.Block : this is Inline ? ElementNesting.Inline : ElementNesting.None; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Element"/> class.
        /// </summary>
        /// <exception cref="ArgumentNullException">If the specified document is null.</exception>
        protected Element(DocumentCore document)
        {
            // ElementType is the derived override, read before the derived constructor body runs,
            // so it must not rely on derived fields. The document element owns itself and ignores
            // the argument; any other element needs a non-null document.
            if (this.ElementType == ElementType.Document)
            {
                document = this as DocumentCore;
            }
            else if (document == null)
            {
                throw new ArgumentNullException();
            }
            this.document = document;

            _parentCollection = null;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ContentRange"/> class
        /// that spans this element.
        /// </summary>
        /// <returns>A new instance of the <see cref="ContentRange"/> class.</returns>
        /// <remarks>ContentRange can be used to modify or delete Word elements.</remarks>
        protected virtual ContentRange GetContentRange()
        {
            // Both ends refer to this element, Before and After, so the range covers the element
            // whole.
            return new ContentRange(
                new ContentPosition(this, ContentPositionType.Before),
                new ContentPosition(this, ContentPositionType.After));
        }

        /// <summary>
        /// Gets the <see cref="ContentRange"/> that spans this element.
        /// </summary>
        public ContentRange Content
        {
            get { return this.GetContentRange(); }
        }

        /// <summary>
        /// Gets the owner of the current element.
        /// </summary>
        public DocumentCore Document
        {
            get { return this.document; }
        }

        public Element Parent
        {
            get
            {
                // Without a collection there is no parent, even when the element is the document
                // itself.
                return this._parentCollection == null ? null : this._parentCollection.Parent;
            }
        }
        public ElementCollection ParentCollection
        {
            get { return this._parentCollection; }
            internal set { this._parentCollection = value; }
        }
        public Element PreviousSibling
        {
            get { return this.previousSibling; }
            internal set { this.previousSibling = value; }
        }
        public Element NextSibling
        {
            get { return this.nextSibling; }
            internal set { this.nextSibling = value; }
        }


        public IEnumerable<Element> Ancestors(bool inclusive)
        {
            // When inclusive is true the walk starts at this element itself. It then climbs
            // through Parent until it reaches an element that sits in no collection.
            Element parent = inclusive ? this : this.Parent;
            while (parent != null)
            {
                yield return parent;
                parent = parent.Parent;
            }
        }

        internal IEnumerable<Element> SiblingsBefore(bool inclusive)
        {
            // Follows the PreviousSibling links, nearest first, until the first element of the
            // chain.
            Element prev = inclusive ? this : this.PreviousSibling;
            while (prev != null)
            {
                yield return prev;
                prev = prev.PreviousSibling;
            }
        }

        internal IEnumerable<Element> SiblingsAfter(bool inclusive)
        {
            Element next = inclusive ? this : this.NextSibling;
            while (next != null)
            {
                yield return next;
                next = next.NextSibling;
            }
        }


        internal virtual FrameBase CreateFrame(FramesContainer container, FormatState state)
        {
            // The base returns null, so an element type that does not override this yields no
            // frame.
            return null;
        }

        protected ContentRange InsertParentElement(Element item, ContentPosition position)
        {
            if (this._parentCollection == null)
            {
                throw new InvalidOperationException("Cannot insert an element that is not added to any collection.");
            }

            // A position on this element's own edge moves to the parent's edge when this element
            // is first (for Before) or last (for After) in its collection, and the parent then
            // performs the insert. Example: Before on the first child becomes the start of the
            // parent's content.
            ContentPosition target = position;
            if (position.Parent == this)
            {
                // Distribute positions of adjacent edges in descendants to the sibling edges.
                switch (position.Type)
                {
                    case ContentPositionType.Before:
                        if (this._parentCollection.GetFirstElement() == this)
                            target = this.Parent.Content.Start;
                        break;
                    case ContentPositionType.After:
                        if (this._parentCollection.GetLastElement() == this)
                            target = this.Parent.Content.End;
                        break;
                }
            }

            return this.Parent.InsertElement(item, target);
        }

        internal virtual ContentRange InsertElement(Element item, ContentPosition position)
        {
            if (this._parentCollection == null)
            {
                throw new InvalidOperationException("Cannot insert an element that is not added to any collection.");
            }

            // The item goes into the same collection as this element, as its sibling.
            IList list = this._parentCollection;
            int index;

            // Insert between child elements.
            if (position.Type == ContentPositionType.Inside || position.Parent != this)
            {
                // A position inside this element, or on a descendant, first places item directly
                // after this element through the After branch below.
                ContentRange childRange = this.InsertElement(item, this.Content.End);

                // Move all inlines after the position into the list of inlines to mantain a correct document structure.
                ContentRange moveRange = new ContentRange(position, this.Content.End);
                // Content from the position to this element's end is copied. If any exists, a
                // contentless clone of this element goes after item and receives the copy, and the
                // original range is deleted, so this element is split around item. Example:
                // inserting X in a run "abcdef" after "abc" leaves "abc", then X, then a clone
                // holding "def".
                IEnumerable<Element> moveContent = moveRange.GetClonedContent();
                if (moveContent.Count() > 0)
                {
                    // Move inlines after position to cloned element.
                    Element e = this.Clone(false);
                    if (e is Run)
                    {
                        // A cloned Run gets this element's collection and has its characters
                        // emptied before the copied content goes in.
                        e.ParentCollection = this.ParentCollection;
                        (e as Run).Chars.Clear();
                    }
                    item.InsertElement(e, childRange.End);
                    e.Content.Start.Insert(moveContent);
                    moveRange.Delete();
                }

                return childRange;
            }
            else
            {
                item.ParentCollection = null; // Only to void an exception.

                if (position.Type == ContentPositionType.Before)
                {
                    // Insert immediately before the element.
                    index = list.IndexOf(this);
                    // With Before, item takes this element's index, which pushes this element one
                    // place later.
                    list.Insert(index, item);
                    return item.Content;
                }
                else
                {
                    // Insert immediately after the element.
                    index = list.IndexOf(this) + 1;
                    // With After, item is inserted at the next index, or appended when this
                    // element is last.
                    if (index < list.Count)
                        list.Insert(index, item);
                    else
                        list.Add(item);
                    return item.Content;
                }
            }
        }


        #region IFormatResolving

        DocumentCore IFormatResolving.GetDocument()
        {
            return this.document;
        }

        T1 IFormatResolving.TryResolve<T1>(Format format, ResolveMethod<T1> method, object[] args)
        {
            // Format lookups go straight to the document's default resolving; this base adds no
            // element-specific step.
            return this.document.DefaultTryResolve<T1>(format, method, args);
        }

        bool? IFormatResolving.ToggleTryResolve(Format format, ResolveMethod<bool?> method, object[] args)
        {
            return this.document.DefaultTryResolve<bool?>(format, method, args);
        }

        #endregion

        protected virtual Element CloneElement(bool withContent)
        {
            // The base cannot clone. Clone calls this method and so throws NotSupportedException
            // unless a subclass overrides it; Export below behaves the same way.
            throw new NotSupportedException();
        }

        public Element Clone(bool withContent)
        {
            return CloneElement(withContent);
        }

        /// <remarks>Does not affect source element.</remarks>
        internal virtual Element Export(ImportSession session, bool withContent)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Gets all child elements, optionally recursively.
        /// </summary>
        public IEnumerable<Element> GetChildElements(bool recursive)
        {
            // Results are copied into a new list at call time, so later edits to the tree do not
            // change the returned sequence. Children come in collection order, each followed by
            // its descendants when recursive is true.
            var list = new List<Element>();
            GetChildElements(this, recursive, list);
            if (!recursive)
            {
                list.Remove(this);
            }
            return list;
        }
        /// <summary>
        /// Adds the elements of the element's content collections to list, each followed by its
        /// own descendants when recursive is true.
        /// </summary>
        private static void GetChildElements(Element element, bool recursive, List<Element> list)
        {
            IContentElement content = element as IContentElement;
            if (content == null)
                return;
            foreach (ElementCollection collection in content.Content)
            {
                foreach (Element child in collection)
                {
                    list.Add(child);
                    if (recursive)
                        GetChildElements(child, true, list);
                }
            }
        }

        /// <exception cref="ArgumentNullException"><paramref name="types"/> for GetChildElements is null.</exception>
        public IEnumerable<Element> GetChildElements(bool recursive, params ElementType[] types)
        {
            // A null array throws, while an empty array gives an empty result.
            if (types == null)
            {
                throw new ArgumentNullException();
            }

            var list = new List<Element>();

            foreach (var child in GetChildElements(recursive))
            {
                // Keeps each child whose ElementType appears in types, in the same order as the
                // unfiltered walk.
                if (Array.IndexOf<ElementType>(types, child.ElementType) >= 0)
                {
                    list.Add(child);
                }
            }
            return list;
        }
    }
}
