/*
 * Holds a named list of page entries and totals their pages: an entry with a Pages array adds its
 * length, and an entry without one adds its KkSWcMZ71h value.
 */
namespace PageGroups
{
    using System.Collections;
    using System.Runtime.CompilerServices;

    internal class PageGroup
    {
        public string Name;
        public ArrayList Items;

        [MethodImpl(MethodImplOptions.NoInlining), SpecialName]
        public int PageCount()
        {
            int count = 0;
            // Every item must be a PageEntry, or the foreach cast throws InvalidCastException.
            // Example: an entry with Pages of length 3 plus a null-Pages entry with KkSWcMZ71h 5
            // gives 8.
            foreach (xwN9Z1Q0RpMpUjk6qn.PageEntry entry in this.Items)
            {
                if (entry.Pages == null)
                {
                    count += entry.KkSWcMZ71h;
                }
                else
                {
                    count += entry.Pages.Length;
                }
            }
            return count;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PageGroup(string name)
        {
            this.Items = new ArrayList();
            this.Name = name;
        }
    }
}
