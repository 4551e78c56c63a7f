/*
 * Sums the pages covered by a named list of page ranges, counting a range's explicit Pages array
 * when it has one and its PageCount otherwise.
 */
using System.Collections;

namespace PageSelection
{
    class PageRangeList
    {
        public string Name;
        public ArrayList Ranges;

        // Summary:
        //     Gets the total number of pages.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int GetTotalPageCount()
        {
            int res = 0;
            // The foreach casts each ArrayList item to PageRange, so any other item type throws,
            // and an empty list returns 0.
            foreach (PageSettings.PageRange range in this.Ranges)
            {
                // For example, a range listing three pages plus a range with null Pages and
                // PageCount 5 gives 8.
                if (range.Pages == null)
                    res += range.PageCount;
                else
                    res += range.Pages.Length;
            }
            return res;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PageRangeList(string name)
        {
            this.Ranges = new ArrayList();
            this.Name = name;
        }
    }
}
