/*
 * Enumerates a CellRange's rows by 1-based position through its IRangeRows indexer. The row count
 * is fixed when the enumerator is created. Current throws unless the last MoveNext succeeded.
 */
namespace cyvera.Core
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Collections;

    /// <summary>
    /// Enumerates all rows in a range.
    /// </summary>
    public class RangeRowsEnumerator : IEnumerator
    {
        private CellRange range;
        private int currentIndex;
        /// <summary>
        /// The row count is read only at construction, so later changes to the range are ignored.
        /// </summary>
        private int count;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RangeRowsEnumerator(CellRange range)
        {
            this.range = range;
            this.currentIndex = 0;
            this.count = ((IRange) range).Rows.Count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            this.currentIndex = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool MoveNext()
        {
            // Moving from 0 to 1 on the first call makes the walk 1-based. A range of 2 rows
            // yields true, true, then false.
            this.currentIndex++;
            if (this.currentIndex > this.count)
            {
                // Clamped at count + 1 so extra calls after the end stay finished instead of
                // counting on.
                this.currentIndex = this.count + 1;
                return false;
            }
            return true;
        }

        public object Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Covers a fresh or reset enumerator, where the index is still 0.
                if (this.currentIndex <= 0)
                {
                    throw new InvalidOperationException();
                }
                if (this.currentIndex > this.count)
                {
                    throw new InvalidOperationException();
                }
                return ((IRangeRows) this.range)[this.currentIndex];
            }
        }
    }
}
