/*
 * Enumerates pages across the four flag combinations that FindPage and PageTable accept, always
 * visiting them in the order (false,false), (true,false), (false,true), (true,true). ScanPages
 * takes at most one page from FindPage per combination. AllPages returns every value from all four
 * PageTable results.
 */
using System.Collections.Generic;

internal partial class PageIndex
{
    internal IEnumerable<Page> ScanPages()
    {
        return this.ScanPages(false);
    }

    private IEnumerable<Page> ScanPages(bool option)
    {
        // At most four pages come out, one for each flag pair; a null from FindPage is skipped, so
        // fewer pages may be yielded.
        Page page = this.FindPage(option, false, false, false, null);
        if (page != null)
        {
            yield return page;
        }
        page = this.FindPage(option, true, false, false, null);
        if (page != null)
        {
            yield return page;
        }
        page = this.FindPage(option, false, true, false, null);
        if (page != null)
        {
            yield return page;
        }
        page = this.FindPage(option, true, true, false, null);
        if (page != null)
        {
            yield return page;
        }
    }

    internal IEnumerable<Page> NamedPages(bool firstFlag, bool secondFlag)
    {
        // Only the values are yielded, and the string keys are dropped.
        foreach (KeyValuePair<string, Page> entry in this.PageTable(firstFlag, secondFlag))
        {
            yield return entry.Value;
        }
    }

    internal IEnumerable<Page> AllPages()
    {
        foreach (KeyValuePair<string, Page> entry in this.PageTable(false, false))
        {
            yield return entry.Value;
        }
        foreach (KeyValuePair<string, Page> entry in this.PageTable(true, false))
        {
            yield return entry.Value;
        }
        foreach (KeyValuePair<string, Page> entry in this.PageTable(false, true))
        {
            yield return entry.Value;
        }
        foreach (KeyValuePair<string, Page> entry in this.PageTable(true, true))
        {
            yield return entry.Value;
        }
    }
}
