/*
 * Stores a name and two arrays split from a sequence of pairs, and returns the name as both
 * display name and key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal sealed class CachedResult : INamedValue, INode
{
    readonly string name;
    readonly RangePair[] firsts;
    readonly ItemValue[] seconds;

    public CachedResult(string name, IEnumerable<Tuple<RangePair, ItemValue>> items)
    {
        this.name = name;
        // Each array comes from its own pass over items, so index i in both holds the parts of the
        // i-th pair.
        firsts = (from item in items
                     select item.Item1).ToArray();
        seconds = (from item in items
                select item.Item2).ToArray();
    }

    public string GetDisplayName()
    {
        return name;
    }

    public RangePair[] GetFirsts()
    {
        return firsts;
    }

    public ItemValue[] GetSeconds()
    {
        return seconds;
    }

    public string GetKey()
    {
        return name;
    }
}
