/*
 * Extension helpers that read ElementFlags3 items through their y name and b flag, over IC
 * collections and CompletionOption trees. The name queries build on EnumerateNames, which yields
 * names lazily, and DisableAllExcept rewrites the b flags in place. The CompletionOption helpers
 * share EnumerateItems, which flattens two levels of the tree into qualifying grandchildren. Wrap
 * and ToNameCollection each consume that sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

internal static class CollectionExtensions2
{
    #region Public Methods

    /// <summary>
    /// Yields the y value of every item in order, including null or empty names and duplicates.
    /// </summary>
    public static IEnumerable<string> EnumerateNames(this IC items)
    {
        foreach (ElementFlags3 item in items)
        {
            yield return item.y;
        }
        yield break;
    }

    /// <summary>
    /// The excluded list is built when this is called, but the names are read again from items when
    /// the result is enumerated. Example: items a (b true), a (b false) and c (b false) give an
    /// excluded list of a, so the result is just c. Except also returns each remaining name only
    /// once.
    /// </summary>
    public static IEnumerable<string> ExceptEnabledNames(this IC items)
    {
        List<string> list = new List<string>();
        foreach (ElementFlags3 item in items)
        {
            string name = item.y;
            if (!string.IsNullOrEmpty(name) && !list.Contains(name) && item.b)
            {
                list.Add(name);
            }
        }
        return CollectionExtensions2.EnumerateNames(items).Except(list);
    }

    /// <summary>
    /// Sets b to true on every named item whose name differs from keep, and to false on those equal
    /// to it. Items with null or empty names are left unchanged.
    /// </summary>
    public static void DisableAllExcept(this IC items, string keep)
    {
        foreach (ElementFlags3 item in items)
        {
            string name = item.y;
            if (!string.IsNullOrEmpty(name))
            {
                item.b = name != keep;
            }
        }
    }

    public static IC Wrap(this CompletionOption option) => new Zw(CollectionExtensions2.EnumerateItems(option));

    /// <summary>
    /// Empty names pass the filter; only null names are dropped.
    /// </summary>
    public static DomStringList ToNameCollection(this CompletionOption option) => new WrappedStringList(from item in CollectionExtensions2.EnumerateItems(option)
                                                                                                      select item.y into name
                                                                                                      where name != null
                                                                                                      select name);

    public static IEnumerable<ElementFlags3> EnumerateItems(this CompletionOption option)
    {
        foreach (ElementFlags3 group in option.k())
        {
            foreach (ElementFlags3 child in group.WxFgZ())
            {
                if (!child.I && child.WxFgZ().Any())
                {
                    yield return child;
                }
            }
        }
    }

    /// <summary>
    /// Returns the first non-null MxFgZ result for key, stopping as soon as one is found. An empty
    /// collection, or results that are all null, give null.
    /// </summary>
    public static string FindFirstValue(this IC items, string key)
    {
        string result = null;
        int count = items.u;
        for (int i = 0; i < count && result == null; i++)
        {
            result = items[i].MxFgZ(key);
        }
        return result;
    }

    #endregion Public Methods
}
