/*
 * Keeps a list of strings in the order they were first added, with no two entries equal when case
 * is ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrivovanSoft.Document.Html
{
    class UniqueCollection
    {
        private List<string> theCollection;
        public UniqueCollection()
        {
            theCollection = new List<string>();
        }
        public string this[int i]
        {
            get
            {
                // An index at or past Count returns null instead of throwing.
                if (i < theCollection.Count)
                    return theCollection[i];
                return null;
            }
        }
        public int Count
        {
            get
            {
                return theCollection.Count;
            }
        }
       
        /// <summary>
        /// A linear scan with ordinal case-insensitive comparison: a name that differs from a
        /// stored one only in case is dropped, and the first spelling is kept.
        /// </summary>
        public void AddItem(string name)
        {
            for (int i = 0; i < theCollection.Count; ++i)
                if (theCollection[i].Equals(name, StringComparison.OrdinalIgnoreCase))
                    return; // exist - not adding
            theCollection.Add(name);
        }

        /// <summary>
        /// Returns the live internal list; items added through it skip AddItem's duplicate check.
        /// </summary>
        public List<string> TheCollection
        {
            get
            {
                return this.theCollection;
            }
        }
    }
}
