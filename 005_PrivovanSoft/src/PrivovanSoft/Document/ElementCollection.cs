/*
 * Base for typed element collections that keep a doubly linked sibling chain in step with a
 * backing list. Subclasses supply the list through EC; inserts and removals made through the
 * public members or the IList interface go through InsertItem and RemoveItem, which check the
 * element and patch PreviousSibling, NextSibling and ParentCollection. Typed subclasses override
 * those two to add their own rules before calling the base. The collection also walks its members
 * and, optionally, their descendants, and forwards content insertion to its first or last member.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using PrivovanSoft.Document.Pagination;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Represents the basic class of all Element collections
    /// </summary>
    internal abstract partial class ElementCollection : IList
    {
        /// <summary>
        /// supportedTypes fixes which element types this collection accepts; InsertItem and the
        /// indexer setter reject any other type.
        /// </summary>
        protected ElementCollection(Element parent, ElementType[] supportedTypes)
        {
            this.Parent = parent;
            this.SupportedElementTypes = supportedTypes;
        }

        /// <summary>
        /// The element that owns this collection; when null, InsertItem skips the document match
        /// check.
        /// </summary>
        internal Element Parent
        { get; private set; }

        /// <summary>
        /// The list that holds the elements; each typed collection gives its own.
        /// </summary>
        protected abstract IList EC { get; }

        public IEnumerable<ElementType> SupportedElementTypes { get; }

        public Element this[int index]
        {
            get { return (Element)EC[index]; }
        }

        object IList.this[int index]
        {
            get
            {
                return EC[index];
            }
            set
            {
                // Replacing removes the old element and inserts the new one, so the insert checks and sibling links apply.
                Element element = (Element)value;
                if (!IsSupportedElementType(element.ElementType))
                    throw new NotSupportedException(t.trc("UnsupportedType", "Unsupported type of the element"));
                Element previous = this[index];
                this.RemoveItem(index);
                try
                {
                    this.InsertItem(index, element);
                }
                catch
                {
                    // If inserting the new element throws, the removed element is put back at the
                    // same index before the exception is rethrown.
                    this.InsertItem(index, previous);
                    throw;
                }
            }
        }

        internal bool IsSupportedElementType(ElementType elementType)
        {
            return this.SupportedElementTypes.Contains(elementType);
        }

        #region Collection Members

        bool ICollection.IsSynchronized
        {
            get { return EC.IsSynchronized; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return EC.SyncRoot; }
        }

        public int Count
        {
            get { return EC.Count; }
        }

        /// <summary>
        /// Built on the collection itself rather than on any member, so the range exists even when
        /// the collection is empty.
        /// </summary>
        public ContentRange Content
        {
            get
            {
                return new ContentRange(
                    new ContentPosition(this, ContentPositionType.Before),
                    new ContentPosition(this, ContentPositionType.After));
            }
        }

        public void RemoveAt(int index)
        {
            this.RemoveItem(index);
        }

        void IList.RemoveAt(int index)
        {
            this.RemoveItem(index);
        }

        /// <summary>
        /// Index of the element in the collection, or -1.
        /// </summary>
        public int IndexOf(Element value)
        {
            return EC.IndexOf(value);
        }

        /// <summary>
        /// Returns false, and changes nothing, when the element is not in the collection.
        /// </summary>
        public bool Remove(Element value)
        {
            var index = EC.IndexOf(value);
            if (index < 0)
                return false;
            this.RemoveItem(index);
            return true;
        }

        /// <summary>
        /// Unlike Remove(Element), this reports nothing and silently ignores an element that is not
        /// present.
        /// </summary>
        void IList.Remove(object value)
        {
            var index = EC.IndexOf((Element)value);
            if (index > -1)
                this.RemoveItem(index);
        }

        void IList.Insert(int index, object value)
        {
            this.InsertItem(index, (Element)value);
        }

        int IList.Add(object value)
        {
            this.InsertItem(Count, (Element)value);
            // InsertItem appended at the old Count, so Count - 1 afterwards is the new element's
            // index.
            return Count - 1;
        }

        /// <summary>
        /// Splices the element out of the sibling chain by joining its neighbours; removing B from
        /// A,B,C leaves A.NextSibling = C and C.PreviousSibling = A. Its own links and
        /// ParentCollection are then cleared so it can be inserted into another collection.
        /// </summary>
        protected virtual void RemoveItem(int index)
        {
            Element current = this[index];
            if (current.PreviousSibling != null)
                current.PreviousSibling.NextSibling = current.NextSibling;
            if (current.NextSibling != null)
                current.NextSibling.PreviousSibling = current.PreviousSibling;
            current.ParentCollection = null;
            current.PreviousSibling = null;
            current.NextSibling = null;
            this.EC.RemoveAt(index);
        }

        protected virtual void InsertItem(int index, Element item)
        {
            // An element belongs to at most one collection; it must be removed, which clears
            // ParentCollection, before being added elsewhere.
            if (item.ParentCollection != null)
                throw new ArgumentException(t.trc("ElementCannotBeAdded", "One element cannot be added to different collections"));
            // Without a parent there is no document to compare, so the check is skipped.
            if (this.Parent != null && item.Document != Parent.Document)
                throw new ArgumentException(t.trc("ParentsDocumentsNotMatched", "The element and collection parent DocumentModels don't match"));
            if (!this.IsSupportedElementType(item.ElementType))
                throw new NotSupportedException(t.trc("UnsupportedType", "Unsupported type of the element"));

            // Links are set before the list insert, while this[index] still names the element
            // being displaced; an empty collection needs no links.
            if (Count > 0) //adjust the order
            {
                if (index < Count)
                {
                    // Inserting X at index 1 of A,B: current is B, X gets previous A and next B,
                    // then A's next and B's previous point to X, giving A,X,B.
                    Element current = this[index];
                    item.PreviousSibling = current.PreviousSibling;
                    item.NextSibling = current;
                    if (current.PreviousSibling != null)
                        current.PreviousSibling.NextSibling = item;
                    current.PreviousSibling = item;
                }
                else if (index == Count)
                {
                    // Appending at Count links the current last member forward to the new one and
                    // back from it.
                    Element current = GetLastElement();
                    current.NextSibling = item;
                    item.PreviousSibling = current;
                }
            }
            item.ParentCollection = this;
            this.EC.Insert(index, item);
        }

        internal virtual ContentRange InsertElement(Element element, ContentPosition position)
        {
            // Before inserts at the start of the first member; any other position type inserts at
            // the end of the last member, with that member's own InsertElement doing the work.
            if (position.Type == ContentPositionType.Before)
            {
                Element first = GetFirstElement();
                return first.InsertElement(element, first.Content.Start);
            }

            Element last = GetLastElement();
            return last.InsertElement(element, last.Content.End);
        }

        /// <summary>
        /// Both this and GetLastElement return null on an empty collection.
        /// </summary>
        internal Element GetFirstElement()
        {
            return Count > 0 ? (Element)EC[0] : null;
        }

        internal Element GetLastElement()
        {
            return Count > 0 ? (Element)this.EC[Count - 1] : null;
        }

        /// <summary>
        /// Pre-order: each member is yielded before its descendants, which GetChildElements
        /// supplies only when includeCollectionParent is true.
        /// </summary>
        internal IEnumerable<Element> GetElements(bool includeCollectionParent)
        {
            foreach (var element in this)
            {
                yield return element;
                if (includeCollectionParent)
                {
                    foreach (Element childElement in element.GetChildElements(includeCollectionParent))
                        yield return childElement;
                }
            }
        }

        internal IEnumerable<Element> GetElements(bool includeCollectionParent, params ElementType[] searchedElementTypes)
        {
            foreach (var element in this)
            {
                // A member of an unlisted type is not yielded, but its children are still
                // searched.
                if (searchedElementTypes.Contains(element.ElementType))
                    yield return element;
                if (includeCollectionParent)
                {
                    foreach (Element childElement in element.GetChildElements(includeCollectionParent, searchedElementTypes))
                        yield return childElement;
                }
            }
        }

        int IList.IndexOf(object value)
        {
            return EC.IndexOf((Element)value);
        }

        bool IList.Contains(object value)
        {
            return EC.Contains((Element)value);
        }

        public void Clear()
        {
            // Removes from the front one at a time so every member is unlinked and detached
            // through RemoveItem, rather than only emptying the list.
            while (this.Count > 0)
                this.RemoveItem(0);
        }

        void ICollection.CopyTo(Array array, int index)
        {
            EC.CopyTo((Element[])array, index);
        }

        public void CopyTo(Element[] array, int index)
        {
            EC.CopyTo(array, index);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return EC.GetEnumerator();
        }

        public IEnumerator<Element> GetEnumerator()
        {
            // When EC is the Collection<T> of ElementCollection<T>, its enumerator implements
            // IEnumerator<T>, which the cast accepts because IEnumerator<out T> is covariant for
            // reference types.
            return (IEnumerator<Element>)EC.GetEnumerator();
        }

        #endregion
    }

    /// <summary>
    /// Typed collection backed by a Collection&lt;T&gt;; its typed members route changes through
    /// the base InsertItem and RemoveItem, so checks and sibling links apply whether callers use
    /// the typed or untyped API.
    /// </summary>
    internal abstract class ElementCollection<T> : ElementCollection, IList<T>
        where T : Element
    {
        private readonly Collection<T> Nodes;

        internal ElementCollection(Element parent, params ElementType[] supportedTypes)
            : base(parent, supportedTypes)
        {
            Nodes = new Collection<T>();
        }

        protected override IList EC
        {
            get { return Nodes; }
        }

        public new T this[int index]
        {
            get
            {
                return Nodes[index];
            }
            // Assignment goes through the untyped IList setter, so replacement keeps its type
            // check, sibling relinking and restore on failure.
            set
            {
                ((IList)this)[index] = value;
            }
        }

        bool ICollection<T>.IsReadOnly
        {
            get { return ((IList)this).IsReadOnly; }
        }

        /// <summary>
        /// Looks up the index first so removal still unlinks siblings via RemoveItem; an absent
        /// element gives false.
        /// </summary>
        public bool Remove(T value)
        {
            int index = this.IndexOf(value);
            if (index > -1)
            {
                this.RemoveItem(index);
                return true;
            }
            return false;
        }

        public void Insert(int index, T value)
        {
            this.InsertItem(index, value);
        }

        public int IndexOf(T value)
        {
            return Nodes.IndexOf(value);
        }

        public void CopyTo(T[] array, int index)
        {
            Nodes.CopyTo(array, index);
        }

        public bool Contains(T value)
        {
            return this.IndexOf(value) > -1;
        }

        /// <summary>
        /// Appends at Count, the index that InsertItem links after the current last member.
        /// </summary>
        public void Add(T value)
        {
            this.InsertItem(Count, value);
        }

        public new IEnumerator<T> GetEnumerator()
        {
            return Nodes.GetEnumerator();
        }
    }
}
