/*
 * Walks an IList forward or backward by index and remembers the last returned position, so that
 * Remove can delete that element and keep the cursor aligned.
 */
using System;
using System.Collections.Generic;

namespace sources.util
{
    /// <summary>
    /// Walks over a list and allows removing the element returned last.
    /// </summary>
    internal class ListIterator<T>
    {
        private IList<T> col;
        private int cursor=0;
        private int lastRet = -1;// -1 means illegal 
        public ListIterator(IList<T> col)
        {
            this.col = col;
        }
        public bool HasNext() { return cursor != col.Count; }
        public T Next() { return col[lastRet = cursor++]; }
        /// <summary>
        /// The cursor moves back first, so afterwards lastRet equals cursor.
        /// </summary>
        public T Previous() { T temp = col[--cursor]; lastRet = cursor; return temp; }
        public void Remove()
        {
            if (lastRet == -1) throw new InvalidOperationException();
            col.RemoveAt(lastRet);
            // After Next, lastRet is cursor minus one, so the removal shifts the cursor back; for
            // example, cursor 3 and lastRet 2 give cursor 2. After Previous, lastRet equals
            // cursor, so the cursor stays.
            if (lastRet < cursor)cursor--;
            lastRet = -1;
        }
    }
}
