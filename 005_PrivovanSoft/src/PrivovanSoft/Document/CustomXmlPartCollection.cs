/*
 * Keeps a document's custom XML parts in order and enforces ownership: each part belongs to at
 * most one collection, tracked through its ParentCollection, and non-null IDs stay unique.
 * Collection<T> routes Add, Insert, the int indexer setter and Remove through the overrides below,
 * which set or clear that link.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal sealed class CustomXmlPartCollection : Collection<CustomXmlPart>
    {
        private readonly DocumentCore doc;
        internal CustomXmlPartCollection(DocumentCore doc)
        {
            this.doc = doc;
        }

        internal DocumentCore Document { get { return this.doc; } }

        public CustomXmlPart this[string id]
        {
            get
            {
                // Null or empty IDs never match, even a part whose ID is empty; otherwise this
                // returns the first part with that ID, or null.
                if (string.IsNullOrEmpty(id)) return null;
                return this.FirstOrDefault(x => x.Id == id);
            }
        }

        protected override void InsertItem(int index, CustomXmlPart item)
        {
            if (item == null) throw new ArgumentNullException();
            // Any owned part is rejected, including one already in this collection, so the same
            // part can't be added twice; remove it first or add a Clone.
            if (item.ParentCollection != null)
                throw new ArgumentException("The specified item already belongs to another collection.");
            if (item.Id != null && this.Any<CustomXmlPart>(x => x.Id == item.Id))
                throw new ArgumentException("CustomXmlPart with the same ID already exists in the collection.");

            item.ParentCollection = this;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, CustomXmlPart item)
        {
            if (item == null) throw new ArgumentNullException();
            if (item.ParentCollection != null)
                throw new ArgumentException("The specified item already belongs to another collection.");

            var oldItem = this[index];
            if (item.Id != null && this.Any<CustomXmlPart>(x => x != oldItem && x.Id == item.Id))
                throw new ArgumentException("CustomXmlPart with the same ID already exists in the collection.");

            oldItem.ParentCollection = null;
            item.ParentCollection = this;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].ParentCollection = null;
            base.RemoveItem(index);
        }
    }
}
