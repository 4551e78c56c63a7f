using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace PrivovanSoft.Document
{
    /// <summary>
    /// Provides access to the bookmarks of a DOCX document.
    /// </summary>
    /// <seealso cref="ICollection{T}"/>
    internal sealed class BookmarkCollection : ICollection<Bookmark>
    {
        private Collection<Bookmark> bookmarks;

        internal BookmarkCollection()
        {
            this.bookmarks = new Collection<Bookmark>();
        }

        /// <summary>
        /// Gets the number of elements contained in the collection.
        /// </summary>
        public int Count
        {
            get { return this.bookmarks.Count; }
        }

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the element to get.</param>
        public Bookmark this[int index]
        {
            get { return this.bookmarks[index]; }
        }

        /// <summary>
        /// Gets the <see cref="Bookmark"/> for the specified bookmark name.
        /// </summary>
        /// <param name="bookmarkName">The name of the bookmark.</param>
        /// <returns>If bookmark is not found - <c>null</c> is returned,</returns>
        public Bookmark this[string bookmarkName]
        {
            get
            {
                // Returns the first bookmark with a matching name, so a later bookmark with a
                // duplicate name is never returned here.
                return this.FirstOrDefault(b => b.Name.Equals(bookmarkName));
            }
        }

        #region ICollection<Bookmark>

        bool ICollection<Bookmark>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Determines whether the collection contains a specific value.
        /// </summary>
        /// <param name="item">The object to locate in the collection.</param>
        public bool Contains(Bookmark item)
        {
            return this.bookmarks.Contains(item);
        }

        /// <summary>
        /// Copies the elements of the collection to an <see cref="Array"/>, starting at a particular <see cref="Array"/> index.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="Array"/> that is the destination of the elements copied from the collection. The <see cref="Array"/> must have zero-based indexing.</param>
        /// <param name="arrayIndex">The zero-based index in array at which copying begins</param>
        public void CopyTo(Bookmark[] array, int arrayIndex)
        {
            this.bookmarks.CopyTo(array, arrayIndex);
        }

		/// <summary>
        /// Returns an enumerator that iterates through the collection.
        /// </summary>
        public IEnumerator<Bookmark> GetEnumerator()
        {
            return this.bookmarks.GetEnumerator();
        }

        /// <summary>
        /// Reachable only through an ICollection&lt;Bookmark&gt; cast. There is no duplicate-name
        /// check here, which is why GenerateUniqueName exists.
        /// </summary>
        void ICollection<Bookmark>.Add(Bookmark item)
        {
            this.bookmarks.Add(item);
        }

        /// <summary>
        /// Determines the index of a specific item in the collection.
        /// </summary>
        /// <param name="item">The object to locate in the collection.</param>
        /// <returns>The index of item if found in the collection; otherwise, -1.</returns>
        public int IndexOf(Bookmark item)
        {
            return this.bookmarks.IndexOf(item);
        }

        /// <summary>
        /// Removes the first occurrence of a specific object from the collection.
        /// </summary>
        /// <param name="item">The object to remove from the collection.</param>
        /// <returns><c>true</c> if the object is removed from the collection; otherwise, false.</returns>
        public bool Remove(Bookmark item)
        {
            int index = this.IndexOf(item);
            if (index > -1)
            {
                this.RemoveAt(index);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends 1, 2, 3 and so on until the name is free. Example: if "Intro" and "Intro1"
        /// exist, the result is "Intro2". An unused name is returned unchanged.
        /// </summary>
        internal string GenerateUniqueName(string name)
        {
            int i = 0;
            string newName = name;
            while (this[newName] != null)
            {
                ++i;
                newName = name + i.ToString();
            }

            return newName;
        }
        #endregion

        #region IEnumerable

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.bookmarks.GetEnumerator();
        }

        #endregion

        #region public methods

        /// <summary>
        /// Removes the collection item at the specified index.
        /// </summary>
        /// <param name="index">The zero-based index of the collection item to remove.</param>
        public void RemoveAt(int index)
        {
            Bookmark b = this[index];
            // The bookmark leaves the list first. Then each marker is removed from the collection
            // that holds it, if it is still attached to one.
            this.bookmarks.RemoveAt(index);

            // Remove start and end tags of the bookmark
            if (b.Start != null)
            {
                var start = b.Start;
                if (start.ParentCollection != null)
                    start.ParentCollection.Remove(start);
            }

            if (b.End != null)
            {
                var end = b.End;
                if (end.ParentCollection != null)
                    end.ParentCollection.Remove(end);
            }
        }

        /// <summary>
        /// Removes all bookmarks.
        /// </summary>
        public void Clear()
        {
            while (this.Count > 0)
                this.RemoveAt(0);
        }

        #endregion
    }
}
