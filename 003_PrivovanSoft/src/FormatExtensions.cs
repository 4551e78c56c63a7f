/*
 * Memoizing helpers that build a style, a tab-stop array or a border array once per key and keep
 * it in a dictionary the caller passes in. The caller owns the cache and decides how long it
 * lives.
 */
using System.Collections.Generic;
using System.Linq;
using PrivovanSoft.Document;

internal static class FormatExtensions
{
    public static T GetCachedFormat<T>(this Format format, Dictionary<Format, T> cache) where T : StyleBase
    {
        T style;
        if (cache.TryGetValue(format, out style))
        {
            return style;
        }
        // The cast assumes CreateStyle returns a T. Any other type throws before anything is
        // cached.
        style = (T)format.CreateStyle();
        cache.Add(format, style);
        return style;
    }

    public static TabStop[] GetCachedTabStops(this TabStopCollection tabStops, Dictionary<TabStopCollection, TabStop[]> cache)
    {
        TabStop[] items;
        if (cache.TryGetValue(tabStops, out items))
        {
            // A shallow copy is returned so callers can replace entries without changing the
            // cached array.
            return (TabStop[])items.Clone();
        }
        items = tabStops.ToArray();
        cache.Add(tabStops, items);
        return (TabStop[])items.Clone();
    }

    public static SingleBorder[] GetCachedBorders(this MultipleBorders borders, Dictionary<MultipleBorders, SingleBorder[]> cache)
    {
        SingleBorder[] items;
        if (cache.TryGetValue(borders, out items))
        {
            return (SingleBorder[])items.Clone();
        }
        // One slot for each supported border type, filled in the order SupportedBorderTypes
        // enumerates them.
        items = new SingleBorder[borders.SupportedBorderTypes.Count()];
        int index = 0;
        foreach (SingleBorderType borderType in borders.SupportedBorderTypes)
        {
            items[index++] = borders[borderType];
        }
        cache.Add(borders, items);
        return (SingleBorder[])items.Clone();
    }
}
