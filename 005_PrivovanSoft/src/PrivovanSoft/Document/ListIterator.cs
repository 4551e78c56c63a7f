/*
 * Walks an IList with a cursor, in the manner of a Java list iterator, and can remove the element
 * last returned by Next or Previous. lastRet records that index and is reset to -1 after each
 * removal, so Remove must follow a Next or Previous call. After Next the cursor moves back one
 * step so the element after the removed one is not skipped.
 */
using System;
using System.Collections.Generic;

namespace PrivovanSoft.Document
{
    internal class ListIterator<T>
    {
        private IList<T> list;
        private Int32 cursor;
        private Int32 lastRet = -1;

        public ListIterator(IList<T> list) { this.list = list; }

        public Boolean HasNext()
        {
            return cursor != list.Count;
        }

        public T Next()
        {
            var elem = this.list[cursor];
            this.lastRet = cursor++;
            return elem;
        }

        public T Previous()
        {
            var i = cursor - 1;
            var elem = this.list[i];
            this.lastRet = cursor = i;
            return elem;
        }
        public void Remove()
        {
            if (this.lastRet == -1)
                throw new InvalidOperationException();

            this.list.RemoveAt(this.lastRet);

            if (this.lastRet < this.cursor)
                this.cursor--;
            
            this.lastRet = -1;
        }
    }
}
