// Stand-in for the context shared with linked workbooks, which no part holds: it keeps the
// names taken over from another workbook, each with the given prefix.
using System.Collections.Generic;

internal sealed class SharedWorkbookContext
{
    private List<string> names = new List<string>();

    internal void AddNamesFrom(SharedWorkbookContext other, string prefix)
    {
        foreach (string name in other.names)
        {
            names.Add(prefix + name);
        }
    }
}
