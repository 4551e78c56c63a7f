/*
 * Memoizes results per key in dictionaries the caller supplies. It caches a bound node's cleared
 * binding and arrays built from an ordered list or a flag set. The array helpers return clones, so
 * a caller can change the returned array without touching the cached copy.
 */
using System.Collections.Generic;
using System.Linq;

internal static class CacheExtensions
{
    public static T GetOrCreate<T>(this BoundNode node, Dictionary<BoundNode, T> dictionary) where T : ReferenceCounted
    {
        if (dictionary.TryGetValue(node, out var value))
        {
            return value;
        }

        // The ClearBinding result is cast to T. A mismatched type throws InvalidCastException
        // before anything is cached.
        value = (T)node.ClearBinding();
        dictionary.Add(node, value);
        return value;
    }

    public static AngleValue[] GetCachedArray(this OrderedItemList list, Dictionary<OrderedItemList, AngleValue[]> cache)
    {
        if (cache.TryGetValue(list, out var value))
        {
            return (AngleValue[])value.Clone();
        }

        value = list.ToArray();
        cache.Add(list, value);
        return (AngleValue[])value.Clone();
    }

    public static Border2[] GetCachedWcArray(this FlagValueSet set, Dictionary<FlagValueSet, Border2[]> cache)
    {
        if (cache.TryGetValue(set, out var value))
        {
            return (Border2[])value.Clone();
        }

        // The keys are enumerated twice, once to size the array and once to fill it. The set must
        // therefore yield the same keys in the same order both times.
        value = new Border2[set.GetKeys().Count()];
        var num = 0;
        foreach (var item in set.GetKeys())
        {
            value[num++] = set[item];
        }

        cache.Add(set, value);
        return (Border2[])value.Clone();
    }
}
