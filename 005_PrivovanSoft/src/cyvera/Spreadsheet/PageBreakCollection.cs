using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

namespace cyvera.Spreadsheet
{
    /// <summary>
    /// Represents an abstract page break collection
    /// </summary>
    public abstract class PageBreakCollection : IEnumerable
    {
        internal ArrayList m_Breaks;
        /// <summary>
        /// Each derived collection creates its own break type here, so the shared deserialization
        /// code can rebuild breaks without knowing the direction.
        /// </summary>
        internal abstract PageBreak InstanceCreator(int breakIndex, int firstLimit, int lastLimit);

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal PageBreakCollection()
        {
            this.m_Breaks = new ArrayList();
        }

        /// <summary>
        /// Internal method to add new page breaks from storage
        /// </summary>
        /// <param name="pgb">PageBreak to add</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InternalAdd(PageBreak pgb)
        {
            // No check for duplicates or range is made, so the same index can be added twice.
            m_Breaks.Add(pgb);
        }

        /// <summary>
        /// Gets a list with page breaks to be serialized
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal object[] GetForSerialization()
        {
            ArrayList values = new ArrayList();
            foreach (PageBreak pgb in this.m_Breaks)
            {
                // Each break is flattened into three consecutive values in the order index, first
                // limit, last limit, which SetAfterDeserialization reads back at offsets i*3,
                // i*3+1 and i*3+2.
                values.AddRange(new object[]{
                    (UInt16)pgb.m_breakIndex,
                    (UInt16)pgb.dependsOnFirstLimit,
                    (UInt16)pgb.dependsOnLastLimit
                });
            }

            // The count goes first so the reader knows how many triples to take. Both the count
            // and each value are cast to UInt16, so anything above 65535 wraps when stored.
            return new object[]{
                (UInt16)m_Breaks.Count,
                (object[])values.ToArray(typeof(object))
            };
        }

        /// <summary>
        /// Sets the deserialized page break values
        /// </summary>
        /// <param name="values">The values to use</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void SetAfterDeserialization(object[] values)
        {
            // Expects the exact layout written by GetForSerialization: a UInt16 count, then an
            // object array of UInt16 triples. Any other boxed type fails the unboxing casts.
            UInt16 count = (UInt16)values[0];
            object[] breaks = (object[])values[1];
            for (int i = 0; i < count; ++i)
            {
                UInt16 index = (UInt16)breaks[i * 3 + 0];
                UInt16 firstLimit = (UInt16)breaks[i * 3 + 1];
                UInt16 lastLimit = (UInt16)breaks[i * 3 + 2];

                // The breaks are appended to any already held, so the collection is not cleared
                // before restoring.
                m_Breaks.Add(this.InstanceCreator(index, firstLimit, lastLimit));
            }
        }

        /// <summary>
        /// Gets the number of page breaks
        /// </summary>
        public int Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return m_Breaks.Count; }
        }

        /// <summary>
        /// Clears all the page breaks
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            this.m_Breaks.Clear();
        }

        /// <summary>
        /// Removes the page break at the given index
        /// </summary>
        /// <param name="index">The index of the page break to remove</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAt(int index)
        {
            this.m_Breaks.RemoveAt(index);
        }

        /// <summary>
        /// Returns an enumerator that can iterate through the collection of PageBreaks.
        /// </summary>
        /// <returns>An System.Collections.IEnumerator that can be used to iterate through the collection.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerator GetEnumerator()
        {
            return this.m_Breaks.GetEnumerator();
        }
        
        /// <summary>
        /// Compares only the break index. The first and last limits are ignored when deciding
        /// whether a break exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal bool Exists(int option)
        {
            foreach (PageBreak pgb in this.m_Breaks)
            {
                if (pgb.m_breakIndex == option)
                    return true;
            }
            return false;
        }     
    }
}
