/*
 * Bookmarks are kept in a list that can be looked up by position or by name. Removing a bookmark
 * also removes its start and end markers from the collections holding them. Remove and Clear both
 * go through RemoveAt. GenerateUniqueName probes the name lookup until it finds a free name.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PrivovanSoft.Document
{
    internal sealed class BookmarkCollection : ICollection<Bookmark>
    {
        private Collection<Bookmark> _collection;

        internal BookmarkCollection()
        {
            _collection = new Collection<Bookmark>();
        }

        public int Count
        {
            get { return _collection.Count; }
        }

        public Bookmark this[int index]
        {
            get
            {
                return _collection[index];
            }
        }

        public Bookmark this[string name]
        {
			get
			{
                // Linear search that returns the first bookmark with the given name, or null if
                // none matches.
                return this.FirstOrDefault(b => b.Name == name);
			}
        }

        bool ICollection<Bookmark>.IsReadOnly
        {
            get { return false; }
        }

        public bool Contains(Bookmark item)
        {
            return _collection.Contains(item);
        }

        public void CopyTo(Bookmark[] array, int arrayIndex)
        {
            _collection.CopyTo(array, arrayIndex);
        }

        public IEnumerator<Bookmark> GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        /// <summary>
        /// Explicit implementation, so adding is only reachable through the
        /// ICollection&lt;Bookmark&gt; interface; name uniqueness is not checked here.
        /// </summary>
        void ICollection<Bookmark>.Add(Bookmark item)
        {
            _collection.Add(item);
        }

        public int IndexOf(Bookmark item)
        {
            return _collection.IndexOf(item);
        }

        public bool Remove(Bookmark item)
        {
            int idx = IndexOf(item);
            if (idx > -1)
            {
                this.RemoveAt(idx);
                return true;
            }

            return false;
        }

		internal string GenerateUniqueName(string name)
		{
            // Appends 1, 2, 3 and so on until the name is free. For example, if "Mark" and "Mark1"
            // are taken, "Mark2" is returned; a name that is already free comes back unchanged.
            int oneiter = 0;
            string genName = name;
            while (this[genName] != null)
            {
                oneiter++;
                genName = name + oneiter.ToString();
            }

            return genName;
		}

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _collection.GetEnumerator();
        }

        public void RemoveAt(int index)
        {
            // Read before removal so its markers can still be reached afterwards; a marker without
            // a parent collection is skipped.
            Bookmark bookmark = this[index];
            _collection.RemoveAt(index);
            if (bookmark.Start != null)
            {
                BookmarkStart bs = bookmark.Start;
                if (bs.ParentCollection != null)
                    bs.ParentCollection.Remove(bs);
            }

            if (bookmark.End != null)
            {
                BookmarkEnd be = bookmark.End;
                if (be.ParentCollection != null)
                    be.ParentCollection.Remove(be);
            }
        }

        /// <summary> 
        /// Clears the all <see cref="Bookmark"/> items list.
        /// </summary>
        public void Clear()
        {
            // Goes through RemoveAt so each bookmark's start and end markers are removed as well.
            while (this.Count > 0)
                this.RemoveAt(0);
        }
    }
}
