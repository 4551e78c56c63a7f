/*
 * Keeps string-keyed entries in a tree of dictionaries. A node is read through its Names array of
 * alternating key and value items, or, when it has none, through a Kids array of child
 * dictionaries taken in order. Reading walks the tree lazily and recursively, and removal deletes
 * the first matching pair found depth-first. Each write first snapshots all entries and sorts them
 * by decoded key text. It then collapses the root into one flat Names array with Kids removed.
 * Values pass through nodeToValue when read and valueToNode when written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class PropertyMap<TValue> : MappedCollection<StringValue, TValue>, IList, ICollection, IEnumerable
{
    private IEnumerable<KeyValuePair<StringValue, TValue>> EnumerateEntries(HashDictionary node)
    {
        if (node == null)
        {
            yield break;
        }
        // Captured at the first MoveNext, since the iterator body runs lazily. A later change to
        // version or to the array length aborts the walk with InvalidStateDefault.
        var expectedVersion = version;
        NodeList2 names = DictionaryChain.GetResolvedValue(node, Symbol.Names, true, new ValueKind[] { ValueKind.Array }) as NodeList2;
        if (names != null)
        {
            int count = names.Count;
            // Rounds down to an even count so a trailing unpaired item is ignored. For example, 5
            // items give a limit of 4, so pairs (0,1) and (2,3) are read.
            int limit = count / 2 * 2;
            for (int i = 0; i < limit; i += 2)
            {
                if (expectedVersion != version || count != names.Count)
                {
                    throw ExceptionFactory.InvalidStateDefault();
                }
                StringValue key = ValueHelpers.GetResolvedItem(names, i, true, new ValueKind[] { ValueKind.String }) as StringValue;
                // A pair whose key is not a string, or whose value is not a ClonableNode, is
                // skipped instead of failing the walk.
                if (key == null)
                {
                    continue;
                }
                ClonableNode value = ValueHelpers.GetResolvedItem(names, i + 1, true, Array.Empty<ValueKind>()) as ClonableNode;
                if (value == null)
                {
                    continue;
                }
                yield return new KeyValuePair<StringValue, TValue>(key, nodeToValue(value));
            }
            // A node with Names is treated as a leaf; its Kids array, if any, is not visited.
            yield break;
        }
        NodeList2 kids = DictionaryChain.GetResolvedValue(node, Symbol.Kids, true, new ValueKind[] { ValueKind.Array }) as NodeList2;
        if (kids == null)
        {
            yield break;
        }
        int kidCount = kids.Count;
        for (int i = 0; i < kidCount; i++)
        {
            if (expectedVersion != version || kidCount != kids.Count)
            {
                throw ExceptionFactory.InvalidStateDefault();
            }
            // Each kid must resolve to a dictionary, through the required lookup and a hard cast.
            // RemoveFromNode instead skips kids that are not dictionaries.
            HashDictionary kid = (HashDictionary)ValueHelpers.GetResolvedRequiredItem(kids, i, new ValueKind[] { ValueKind.Dictionary });
            foreach (KeyValuePair<StringValue, TValue> entry in EnumerateEntries(kid))
            {
                yield return entry;
            }
        }
    }

    private protected override IEnumerable<KeyValuePair<StringValue, TValue>> GetEntries()
    {
        // A null root gives an empty sequence through the null check in EnumerateEntries.
        return this.EnumerateEntries(ElementExtensions2.AsYhElement(this));
    }

    private static bool RemoveFromNode(HashDictionary node, StringValue key)
    {
        NodeList2 names = DictionaryChain.GetResolvedValue(node, Symbol.Names, true, new ValueKind[] { ValueKind.Array }) as NodeList2;
        if (names != null)
        {
            int limit = names.Count / 2 * 2;
            for (int i = 0; i < limit; i += 2)
            {
                if (key.Equals(ValueHelpers.GetResolvedItem(names, i, true, Array.Empty<ValueKind>())))
                {
                    // Removing at i twice drops the key and then the value that shifted into i;
                    // only the first match is removed.
                    names.RemoveAt(i);
                    names.RemoveAt(i);
                    return true;
                }
            }
        }
        else
        {
            NodeList2 kids = DictionaryChain.GetResolvedValue(node, Symbol.Kids, true, new ValueKind[] { ValueKind.Array }) as NodeList2;
            if (kids != null)
            {
                // OfType filters out kids that are not dictionaries, and the search stops at the
                // first kid that reports a removal.
                foreach (HashDictionary kid in Enumerable.Range(0, kids.Count).Select(i => ValueHelpers.GetResolvedObject(kids, i, true, new ValueKind[] { ValueKind.Dictionary })).OfType<HashDictionary>())
                {
                    if (RemoveFromNode(kid, key))
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    private protected override bool RemoveKey(StringValue key)
    {
        // When GetOrCreateResult gives null, false is returned without walking the tree.
        if (((DeferredBase)this).GetOrCreateResult() == null)
        {
            return false;
        }
        return RemoveFromNode(ElementExtensions2.AsYhElement(this), key);
    }

    private protected override void SetEntry(StringValue key, TValue value)
    {
        NodeList2 names;
        HashDictionary dictionary;
        (string Text, StringValue Key, TValue Value)[] sorted = GetEntries()
            .Concat(new KeyValuePair<StringValue, TValue>[] { new KeyValuePair<StringValue, TValue>(key, value) })
            .Select(p => (p.Key.Decode((ICodec)CMapType.GetDefault()), p.Key, p.Value))
            .ToArray();
        // ToArray has already read every entry, so the later names.Clear cannot empty the array
        // being read. Ordinal comparison of the decoded text puts "B" before "a".
        Array.Sort(sorted, (x, y) => string.Compare(x.Text, y.Text, StringComparison.Ordinal));
        dictionary = ((DeferredBase)this).GetOrCreateResult() as HashDictionary;
        if (dictionary == null)
        {
            dictionary = (HashDictionary)Secondary();
        }
        else
        {
            // Kids is dropped because the rebuilt Names array holds every entry gathered from the
            // whole tree.
            dictionary.Remove(Symbol.Kids);
        }
        names = (NodeList2)DictionaryChain.GetResolvedValue(dictionary, Symbol.Names, true, new ValueKind[] { ValueKind.Array });
        if (names == null)
        {
            names = NodeList2.GetEmpty();
            dictionary[Symbol.Names] = names;
        }
        else
        {
            names.Clear();
        }
        foreach ((string Text, StringValue Key, TValue Value) entry in sorted)
        {
            names.Add(entry.Key);
            names.Add(valueToNode(entry.Value));
        }
    }

    /// <summary>
    /// Rewrites the map as a sorted, flat Names array. When merge is false the given entries
    /// replace the current ones; when true they are added, a current entry keeping its value over a
    /// given one with the same key.
    /// </summary>
    internal void ReplaceEntries(IEnumerable<KeyValuePair<StringValue, TValue>> entries, bool merge)
    {
        // Distinct keeps the first occurrence of each key, and the current entries come first. For
        // example, current {A:1} merged with {A:2, B:3} gives A:1, B:3. Without merge the given
        // entries are used as they are, duplicates included.
        NodeList2 names;
        HashDictionary dictionary;
        (string Text, StringValue Key, TValue Value)[] sorted = (merge ? GetEntries().Concat(entries).Distinct(new KeyComparer()) : entries)
            .Select(p => (p.Key.Decode((ICodec)CMapType.GetDefault()), p.Key, p.Value))
            .ToArray();
        Array.Sort(sorted, (x, y) => string.Compare(x.Text, y.Text, StringComparison.Ordinal));
        dictionary = ((DeferredBase)this).GetOrCreateResult() as HashDictionary;
        if (dictionary == null)
        {
            dictionary = (HashDictionary)Secondary();
        }
        else
        {
            dictionary.Remove(Symbol.Kids);
        }
        names = (NodeList2)DictionaryChain.GetResolvedValue(dictionary, Symbol.Names, true, new ValueKind[] { ValueKind.Array });
        if (names == null)
        {
            names = NodeList2.GetEmpty();
            dictionary[Symbol.Names] = names;
        }
        else
        {
            names.Clear();
        }
        foreach ((string Text, StringValue Key, TValue Value) entry in sorted)
        {
            names.Add(entry.Key);
            names.Add(valueToNode(entry.Value));
        }
    }

    /// <summary>
    /// Compares pairs by key alone, so Distinct ignores values; equality and hash both use the key,
    /// which keeps them consistent.
    /// </summary>
    private sealed class KeyComparer : IEqualityComparer<KeyValuePair<StringValue, TValue>>
    {
        public bool Equals(KeyValuePair<StringValue, TValue> x, KeyValuePair<StringValue, TValue> y)
        {
            return x.Key.Equals(y.Key);
        }

        public int GetHashCode(KeyValuePair<StringValue, TValue> pair)
        {
            return pair.Key.GetHashCode();
        }
    }
}
