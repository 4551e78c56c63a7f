/*
 * A string-keyed map over a tree of dictionaries. A node either holds ink, a flat array of
 * alternating key and value, or ikc, an array of child nodes. Reading walks the tree depth-first
 * and yields the pairs in stored order. Each loop checks ymt and the array count, and throws
 * through ExceptionFactory.aksj() if either changed. Writing collects every pair plus the new one,
 * sorts them, and rewrites the root as one flat ink array with no children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

internal sealed class NameTree<TValue> : TagMapBase<StringValue, TValue> where TValue : DataValue
{
    private IEnumerable<KeyValuePair<StringValue, TValue>> EnumeratePairs(ChainedHashMap node)
    {
        if (node == null)
        {
            yield break;
        }
        // This value of ymt is compared on every step, so changes made through this map during
        // enumeration are detected.
        var version = ymt;
        var names = PropertyLookup.acds(node, PropertyKey.ink, true, new ValueKind[] { ValueKind.Array }) as TokenArray;
        if (names != null)
        {
            int count = names.Count;
            // An odd trailing item has no value and is ignored: count 5 gives limit 4, so the
            // pairs are (0,1) and (2,3).
            int limit = count / 2 * 2;
            for (int index = 0; index < limit; index += 2)
            {
                if (version != ymt || count != names.Count)
                {
                    throw ExceptionFactory.aksj();
                }
                // Pairs whose key is not a string, or whose value is not a TValue, are skipped
                // rather than failing.
                var key = TagHelpers.mht(names, index, true, new ValueKind[] { ValueKind.String }) as StringValue;
                if (key == null)
                {
                    continue;
                }
                var value = TagHelpers.mht(names, index + 1, true, Array.Empty<ValueKind>()) as TValue;
                if (value == null)
                {
                    continue;
                }
                yield return new KeyValuePair<StringValue, TValue>(key, value);
            }
        }
        else
        {
            var kids = PropertyLookup.acds(node, PropertyKey.ikc, true, new ValueKind[] { ValueKind.Array }) as TokenArray;
            if (kids != null)
            {
                int count = kids.Count;
                for (int index = 0; index < count; index++)
                {
                    if (version != ymt || count != kids.Count)
                    {
                        throw ExceptionFactory.aksj();
                    }
                    // Each child must be a dictionary. Its pairs, and those of its descendants,
                    // come out in place, before the next child.
                    var pairs = EnumeratePairs((ChainedHashMap)TagHelpers.mht(kids, index, new ValueKind[] { ValueKind.Dictionary }));
                    foreach (var pair in pairs)
                    {
                        yield return pair;
                    }
                }
            }
        }
    }
    private protected override IEnumerable<KeyValuePair<StringValue, TValue>> GetPairs()
    {
        return EnumeratePairs(PropertyAccess.mfh((ChartNode)this));
    }
    /// <summary>
    /// Searches leaves depth-first and removes only the first matching pair. Both RemoveAt calls
    /// use the same index, because removing the key moves its value down into that slot.
    /// </summary>
    private bool RemoveName(ChainedHashMap node, StringValue name)
    {
        var names = PropertyLookup.acds(node, PropertyKey.ink, true, new ValueKind[] { ValueKind.Array }) as TokenArray;
        if (names != null)
        {
            int limit = names.Count / 2 * 2;
            for (int index = 0; index < limit; index += 2)
            {
                if (name.Equals(TagHelpers.mht(names, index, true, Array.Empty<ValueKind>())))
                {
                    names.RemoveAt(index);
                    names.RemoveAt(index);
                    return true;
                }
            }
        }
        else
        {
            var kids = PropertyLookup.acds(node, PropertyKey.ikc, true, new ValueKind[] { ValueKind.Array }) as TokenArray;
            if (kids != null)
            {
                foreach (var kid in Enumerable.Range(0, kids.Count).Select(index => TagHelpers.mht(kids, index, true, new ValueKind[] { ValueKind.Dictionary })).OfType<ChainedHashMap>())
                {
                    if (RemoveName(kid, name))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }
    private protected override bool ContainsKey(StringValue key)
    {
        // With no raw array there is no tree, so the answer is false without walking anything.
        if (GetRawArray() == null)
        {
            return false;
        }
        return RemoveName(PropertyAccess.mfh((ChartNode)this), key);
    }
    private protected override void SetEntry(StringValue key, TValue value)
    {
        // ToArray reads every existing pair before the node is cleared below. Reading lazily would
        // scan the names array while it is being emptied. Sort keys come from pjm with the khz()
        // name table and are compared ordinally.
        var entries = GetPairs().Concat(new KeyValuePair<StringValue, TValue>[] { new KeyValuePair<StringValue, TValue>(key, value) }).Select(pair => new { Sortkey = pair.Key.pjm((NameTable)EncodingProvider.khz()), Key = pair.Key, Value = pair.Value }).ToArray();
        Array.Sort(entries, (left, right) => string.Compare(left.Sortkey, right.Sortkey, StringComparison.Ordinal));
        var node = GetRawArray() as ChainedHashMap;
        if (node == null)
        {
            node = (ChainedHashMap)CreateRawArray();
        }
        else
        {
            // Child links are dropped because the rewritten root holds every pair itself.
            node.Remove(PropertyKey.ikc);
        }
        var names = (TokenArray)PropertyLookup.acds(node, PropertyKey.ink, true, new ValueKind[] { ValueKind.Array });
        if (names == null)
        {
            names = TokenArray.CreateEmpty();
            node[PropertyKey.ink] = names;
        }
        else
        {
            names.Clear();
        }
        foreach (var entry in entries)
        {
            names.Add(entry.Key);
            var child = entry.Value as PdfNode;
            // Node values are stored through GetContainerOrWrap(false); other values are stored as
            // they are.
            names.Add(child != null ? child.GetContainerOrWrap(false) : (DataValue)entry.Value);
        }
    }
}
