/*
 * Presents a tree of dictionary nodes as a collection with StringValue keys and
 * DictionaryBackedMap values. A node holds either a flat Symbol.g2 array of alternating keys and
 * values or a Symbol.ax array of child nodes, and reading walks the tree depth-first in stored
 * order. Removal deletes the first matching pair found in that walk. Setting an entry rebuilds all
 * content as one sorted g2 array on the root and drops the child list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ObjectDictionary : MappedCollection<StringValue, DictionaryBackedMap>, IList, ICollection, IEnumerable
{
    /// <summary>
    /// A null node yields nothing, and when a g2 array exists the ax children are never read.
    /// </summary>
    private IEnumerable<KeyValuePair<StringValue, DictionaryBackedMap>> EnumerateEntries(HashDictionary node)
    {
        if (node == null)
        {
            yield break;
        }
        // The dkm version and the array count are captured once and checked again before each
        // step, so a change during enumeration throws instead of yielding shifted pairs.
        int version = dkm;
        NodeList2 names = DictionaryChain.GetResolvedValue(node, Symbol.g2, true, new ValueKind[]
        {
            ValueKind.Array
        }) as NodeList2;
        if (names != null)
        {
            int count = names.Count;
            // An odd trailing element has no partner and is skipped; with 5 elements the limit is
            // 4, which gives the pairs 0-1 and 2-3.
            int limit = count / 2 * 2;
            for (int i = 0; i < limit; i += 2)
            {
                if (version != dkm || count != names.Count)
                {
                    throw ExceptionFactory.InvalidStateDefault();
                }
                StringValue key = ValueHelpers.GetResolvedObject(names, i, true, new ValueKind[]
                {
                    ValueKind.String
                }) as StringValue;
                // A pair whose key is not a string, or whose value is not a dictionary, is
                // skipped.
                if (key != null)
                {
                    HashDictionary value = ValueHelpers.GetResolvedObject(names, i + 1, true, new ValueKind[]
                    {
                        ValueKind.Dictionary
                    }) as HashDictionary;
                    if (value != null)
                    {
                        yield return new KeyValuePair<StringValue, DictionaryBackedMap>(key, DictionaryBackedMap.Wrap(value));
                    }
                }
            }
            yield break;
        }
        NodeList2 kids = DictionaryChain.GetResolvedValue(node, Symbol.ax, true, new ValueKind[]
        {
            ValueKind.Array
        }) as NodeList2;
        if (kids == null)
        {
            yield break;
        }
        int kidCount = kids.Count;
        for (int i = 0; i < kidCount; i++)
        {
            if (version != dkm || kidCount != kids.Count)
            {
                throw ExceptionFactory.InvalidStateDefault();
            }
            foreach (KeyValuePair<StringValue, DictionaryBackedMap> entry in EnumerateEntries((HashDictionary)ValueHelpers.GetResolvedObject(kids, i, new ValueKind[]
            {
                ValueKind.Dictionary
            })))
            {
                yield return entry;
            }
        }
    }

    private protected override IEnumerable<KeyValuePair<StringValue, DictionaryBackedMap>> GetEntries()
    {
        return this.EnumerateEntries(ElementExtensions2.AsYhElement(this));
    }

    private static bool RemoveKeyFrom(HashDictionary node, StringValue key)
    {
        NodeList2 names = DictionaryChain.GetResolvedValue(node, Symbol.g2, true, new ValueKind[]
        {
            ValueKind.Array
        }) as NodeList2;
        if (names != null)
        {
            int num = names.Count / 2 * 2;
            for (int i = 0; i < num; i += 2)
            {
                // Matching goes through StringValue.Equals, so the format kind must match as well
                // as the bytes; a Hex key never matches a Literal key with the same bytes.
                if (key.Equals(ValueHelpers.GetResolvedObject(names, i, true, Array.Empty<ValueKind>())))
                {
                    // Both calls use index i because the value moves into slot i once the key is
                    // removed, so the pair goes together.
                    names.RemoveAt(i);
                    names.RemoveAt(i);
                    return true;
                }
            }
        }
        else
        {
            NodeList2 kids = DictionaryChain.GetResolvedValue(node, Symbol.ax, true, new ValueKind[]
            {
                ValueKind.Array
            }) as NodeList2;
            if (kids != null)
            {
                // The query is lazy and the loop returns at the first child whose subtree removed
                // the key, so later children are not searched.
                foreach (HashDictionary kid in from child in Enumerable.Range(0, kids.Count).Select(delegate (int index)
                {
                    return ValueHelpers.GetResolvedObject(kids, index, true, new ValueKind[]
                    {
                        ValueKind.Dictionary
                    });
                }).OfType<HashDictionary>()
                                               where ObjectDictionary.RemoveKeyFrom(child, key)
                                               select child)
                {
                    return true;
                }
            }
        }
        return false;
    }

    private protected override bool RemoveKey(StringValue key)
    {
        // Nothing is removed when GetOrCreateResult yields null.
        return ((DeferredBase)this).GetOrCreateResult() != null && ObjectDictionary.RemoveKeyFrom(ElementExtensions2.AsYhElement(this), key);
    }

    /// <summary>
    /// Reads all current entries before anything changes, because removing ax below would hide the
    /// entries in child nodes. It then appends the new pair and sorts every pair ordinally by its
    /// key decoded with CMapType.u().
    /// </summary>
    private protected override void SetEntry(StringValue key, DictionaryBackedMap value)
    {
        (string, StringValue, DictionaryBackedMap)[] array = this.GetEntries().Concat(new KeyValuePair<StringValue, DictionaryBackedMap>[]
        {
            new KeyValuePair<StringValue, DictionaryBackedMap>(key, value)
        }).Select(delegate (KeyValuePair<StringValue, DictionaryBackedMap> entry)
        {
            return new ValueTuple<string, StringValue, DictionaryBackedMap>(entry.Key.Decode(CMapType.u()), entry.Key, entry.Value);
        }).ToArray<(string, StringValue, DictionaryBackedMap)>();
        Array.Sort<(string, StringValue, DictionaryBackedMap)>(array, (ValueTuple<string, StringValue, DictionaryBackedMap> first, ValueTuple<string, StringValue, DictionaryBackedMap> second) => string.Compare(first.Item1, second.Item1, StringComparison.Ordinal));
        HashDictionary dictionary = ((DeferredBase)this).GetOrCreateResult() as HashDictionary;
        if (dictionary == null)
        {
            dictionary = (HashDictionary)Secondary();
        }
        else
        {
            // The child list can be dropped because its entries were gathered above; the tree
            // collapses into one g2 array on this node.
            dictionary.Remove(Symbol.ax);
        }
        NodeList2 names = DictionaryChain.GetResolvedValue(dictionary, Symbol.g2, true, new ValueKind[]
        {
            ValueKind.Array
        }) as NodeList2 ?? ((NodeList2)(dictionary[Symbol.g2] = NodeList2.GetEmpty()));
        // The array is refilled in sorted order, with each key followed by its value's element
        // marked read-only.
        names.Clear();
        foreach ((string, StringValue, DictionaryBackedMap) item in array)
        {
            names.Add(item.Item2);
            names.Add(ElementExtensions2.AsYhElement(item.Item3).WithReadOnly(true));
        }
    }

    public KeyValuePair<StringValue, DictionaryBackedMap> CreateEntry(string name)
    {
        // An empty name also throws ArgumentNullException, not only null.
        if (string.IsNullOrEmpty(name))
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775907));
        }
        // The new map gets content and takes the name as its FilePath, then is stored under a
        // Literal key encoded with CMapType.t().
        DictionaryBackedMap map = DictionaryBackedMap.CreateEmpty();
        map.CreateContent();
        map.FilePath(name);
        StringValue key = StringValue.FromEncoded(name, CMapType.t(), StringFormat.Literal);
        this.Add3(key, map);
        return new KeyValuePair<StringValue, DictionaryBackedMap>(key, map);
    }

    public KeyValuePair<StringValue, DictionaryBackedMap> WrapEntry(string path)
    {
        // The key comes from the FilePath that the loaded map reports, not from the path argument.
        DictionaryBackedMap map = DictionaryBackedMap.FromFile(path);
        StringValue key = StringValue.FromEncoded(map.FilePath(), CMapType.t(), StringFormat.Literal);
        this.Add3(key, map);
        return new KeyValuePair<StringValue, DictionaryBackedMap>(key, map);
    }
}
