// Stand-in for the context shared with linked workbooks (HJ), which no part holds: it keeps the
// names taken over from another workbook, each with the given prefix.
using System.Collections.Generic;

internal sealed class HJ
{
    private List<string> names = new List<string>();

    internal void Z(HJ other, string prefix)
    {
        foreach (string name in other.names)
        {
            names.Add(prefix + name);
        }
    }
}
