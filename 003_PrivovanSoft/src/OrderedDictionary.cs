/*
 * Keeps string-keyed entries in a tree of dictionaries, where each node holds either a flat array
 * of alternating keys and values under g2 or a list of child nodes under ax. Enumeration walks
 * these nodes depth-first, yields each well-formed pair, and throws if the collection changes
 * partway through. Saving joins the existing pairs with the new one, sorts them by key text and
 * writes them all into the root's single flat array, dropping any child nodes. AddNamed and
 * AddValued build a value and a key, then pass both to y.
 */
using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A name tree that maps string keys to values and keeps its entries sorted by key.
/// </summary>
internal sealed class OrderedDictionary : nK<ObjectNode, rK>, System.Collections.IList
{
    private IEnumerable<KeyValuePair<ObjectNode, rK>> EnumeratePairs(CurveContext dictionary)
    {
        if (dictionary == null) {
            yield break;
        }
        // Captures the version counter so that a change to ckq during lazy enumeration is detected
        // on the next step and raises the error from ErrorFactory.ivi.
        int version = this.ckq;
        ItemKey names = DictionaryAccess.C(dictionary, CurveProperties.g2, true, DataTag.Array) as ItemKey;
        if (names != null) {
            int count = names.Count;
            // Rounds down to an even count so a trailing unpaired element is ignored; with 5
            // elements end is 4, giving pairs at indices 0/1 and 2/3.
            int end = count / 2 * 2;
            for (int index = 0; index < end; index += 2) {
                // The count comparison also catches edits to this node's array that did not change
                // the version counter.
                if (version != this.ckq || count != names.Count) {
                    throw ErrorFactory.ivi();
                }
                ObjectNode key = ArrayAccess.C(names, index, true, DataTag.String) as ObjectNode;
                // A pair whose key is not a string, or whose value is not a dictionary, is skipped
                // instead of stopping the enumeration.
                if (key == null) {
                    continue;
                }
                CurveContext value = ArrayAccess.C(names, index + 1, true, DataTag.Dictionary) as CurveContext;
                if (value == null) {
                    continue;
                }
                yield return new KeyValuePair<ObjectNode, rK>(key, rK.Z(value));
            }
            yield break;
        }

        // A node without a g2 array is treated as an inner node; its ax children are visited in
        // order and their pairs are yielded recursively, so results come out depth-first.
        ItemKey kids = DictionaryAccess.C(dictionary, CurveProperties.ax, true, DataTag.Array) as ItemKey;
        if (kids == null) {
            yield break;
        }
        int kidCount = kids.Count;
        for (int index = 0; index < kidCount; index++) {
            if (version != this.ckq || kidCount != kids.Count) {
                throw ErrorFactory.ivi();
            }
            foreach (KeyValuePair<ObjectNode, rK> pair in this.EnumeratePairs((CurveContext)ArrayAccess.C(kids, index, DataTag.Dictionary))) {
                yield return pair;
            }
        }
    }

    private protected override IEnumerable<KeyValuePair<ObjectNode, rK>> GetPairs()
    {
        return this.EnumeratePairs(NodeResolver.Z((LazyNode)this));
    }

    private static bool RemoveKey(CurveContext dictionary, ObjectNode key)
    {
        ItemKey names = DictionaryAccess.C(dictionary, CurveProperties.g2, true, DataTag.Array) as ItemKey;
        if (names != null) {
            int end = names.Count / 2 * 2;
            for (int index = 0; index < end; index += 2) {
                // Compares the key against each even slot with Equals; only the first match, in
                // the first node that has one, is affected.
                if (key.Equals(ArrayAccess.C(names, index, true, Array.Empty<DataTag>()))) {
                    // Removing twice at the same index drops the key first and then the value that
                    // shifted into its slot.
                    names.RemoveAt(index);
                    names.RemoveAt(index);
                    return true;
                }
            }
            return false;
        }

        ItemKey kids = DictionaryAccess.C(dictionary, CurveProperties.ax, true, DataTag.Array) as ItemKey;
        if (kids == null) {
            return false;
        }

        // Each element is resolved first, and children that are not dictionaries are passed over
        // by OfType.
        foreach (CurveContext kid in Enumerable.Select<CurvePoint, CurvePoint>(kids, point => point.fJFgZ()).OfType<CurveContext>()) {
            if (OrderedDictionary.RemoveKey(kid, key)) {
                return true;
            }
        }
        return false;
    }

    private protected override bool ContainsKey(ObjectNode key)
    {
        if (((LazyNode)this).GetLazyValue() == null) {
            return false;
        }

        return OrderedDictionary.RemoveKey(NodeResolver.Z((LazyNode)this), key);
    }

    private protected override void SaveSorted(ObjectNode key, rK value)
    {
        (string, ObjectNode, rK)[] array = Enumerable.ToArray<(string, ObjectNode, rK)>(Enumerable.Select<KeyValuePair<ObjectNode, rK>, (string, ObjectNode, rK)>(Enumerable.Concat<KeyValuePair<ObjectNode, rK>>(GetPairs(),
            new KeyValuePair<ObjectNode, rK>[] { new KeyValuePair<ObjectNode, rK>(key, value) }),
            pair => (pair.Key.Z((ResourceHolder)ResourceLoader.u()), pair.Key, pair.Value)));
        // Sorts on the text form of each key with ordinal comparison, so order follows character
        // codes rather than culture rules; the list holds the existing pairs plus the new one.
        Array.Sort<(string, ObjectNode, rK)>(array, (a, b) => string.Compare(a.Item1, b.Item1, StringComparison.Ordinal));

        CurveContext dictionary = ((LazyNode)this).GetLazyValue() as CurveContext;
        if (dictionary == null) {
            // With no backing node, one is created; otherwise the ax child list is removed, so the
            // whole tree collapses into this single flat node.
            dictionary = (CurveContext)((LazyNode)this).CreateNode();
        } else {
            dictionary.Remove(CurveProperties.ax);
        }

        ItemKey names = DictionaryAccess.C(dictionary, CurveProperties.g2, true, DataTag.Array) as ItemKey;
        if (names == null) {
            names = ItemKey.Z();
            dictionary[CurveProperties.g2] = names;
        } else {
            // The existing array is kept but emptied, then refilled from the sorted list as
            // alternating key and value entries.
            names.Clear();
        }
        (string, ObjectNode, rK)[] entries = array;
        for (int index = 0; index < entries.Length; index++) {
            (string, ObjectNode, rK) valueTuple = entries[index];
            names.Add(valueTuple.Item2);
            names.Add(NodeResolver.Z((LazyNode)valueTuple.Item3).LJFgZ(true));
        }
    }

    /// <summary>
    /// Adds an entry under the given <paramref name="name"/> and returns the corresponding key-value pair.
    /// </summary>
    /// <param name="name">The key of the new entry.</param>
    /// <returns>The key-value pair for the newly created dictionary entry.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="name"/> was null or empty.</exception>
    public KeyValuePair<ObjectNode, rK> AddNamed(string name)
    {
        // Empty strings are rejected as well, although the exception type names only null.
        if (string.IsNullOrEmpty(name)) throw new ArgumentNullException(StringTable.Z(-1806899560));
        rK value = rK.lcm();
        value.lcr();
        value.u(name);
        ObjectNode key = ObjectNode.Z(name, (ResourceHolder)ResourceLoader.t(), vK.Text);
        this.y(key, value);
        return new KeyValuePair<ObjectNode, rK>(key, value);
    }

    /// <summary>
    /// Creates a new value, adds it under a key taken from that value
    /// and returns the corresponding key-value pair.
    /// </summary>
    public KeyValuePair<ObjectNode, rK> AddValued(string source)
    {
        // The key text comes from the lcq result of the new value, not directly from the caller's
        // string.
        rK value = rK.lcp(source);
        string name = value.lcq();
        ObjectNode key = ObjectNode.Z(name, (ResourceHolder)ResourceLoader.t(), vK.Text);
        this.y(key, value);
        return new KeyValuePair<ObjectNode, rK>(key, value);
    }
}
