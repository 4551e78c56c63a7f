/*
 * Presents the owner's stored selection in two ways: as indices into the owner's item list and as
 * the items themselves. Both views decode the same value from ReadAlternateValue. A string array
 * of names is read first, then a single name, and if neither is present, the first Indices array
 * found through DictionaryChain.WalkParents. Index edits rewrite the stored value as a string
 * array of each chosen item's first string. ItemCollection sends its Add and Remove through the
 * owner's index collection. Every query re-enumerates live state, because nothing is cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed partial class ItemGroup
{
    private sealed partial class IndexCollection : ICollection<int>, IEnumerable<int>, IEnumerable
    {
        public IndexCollection(ItemGroup owner)
        {
            // The owner supplies both the item list and the stored value, so every member reads
            // current state through it.
            this.owner = owner;
        }

        /// <summary>
        /// Each call walks the full enumeration, so its cost grows with the selection and with the
        /// item list.
        /// </summary>
        public int Count => Enumerate().Count();

        bool ICollection<int>.IsReadOnly => false;

        public void Add(int index)
        {
            int count = owner.GetItems().Count;
            if (index >= 0 && index < count)
            {
                // Current indices outside the list range are dropped, the new index is appended,
                // duplicates are removed, and each index is turned into its item's first string;
                // for example, names resolving to {1,3} plus Add(2) writes the names of items 1, 3
                // and 2, and Enumerate sorts them on read.
                owner.WriteAlternateValue((object)Enumerate().Where<int>(i => i >= 0 && i < count).Concat<int>((IEnumerable<int>)new int[1] { index })
                    .Distinct<int>()
                    .Select<int, string>(i => owner.GetItems()[i].GetFirst())
                    .ToArray());
                return;
            }
            // Thrown for negative indices and for any index at or beyond the item count.
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351755948));
        }

        public void Clear()
        {
            // A null value makes the next enumeration skip both name branches and fall through to
            // the Indices lookup.
            owner.WriteAlternateValue((object)null);
        }

        public bool Contains(int index)
        {
            return Enumerate().Any<int>(i => i == index);
        }

        public void CopyTo(int[] array, int arrayIndex)
        {
            if (array == null)
            {
                throw new ArgumentNullException(EmbeddedStrings.GetString(-1351755957));
            }
            // There is no capacity check here, so the array indexer throws if the array is too
            // short.
            foreach (int item in Enumerate())
            {
                array[arrayIndex++] = item;
            }
        }

        public IEnumerator<int> GetEnumerator()
        {
            return Enumerate().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Enumerate().GetEnumerator();
        }

        public bool Remove(int index)
        {
            // The value is only rewritten when the index is present, and the rewrite always stores
            // names, even when the selection came from an Indices array.
            if (Contains(index))
            {
                int count = owner.GetItems().Count;
                owner.WriteAlternateValue((object)Enumerate().Where<int>(i => i >= 0 && i < count && i != index)
                    .Distinct<int>()
                    .Select<int, string>(i => owner.GetItems()[i].GetFirst())
                    .ToArray());
                return true;
            }
            return false;
        }

        private int IndexOfName(string name)
        {
            // Returns the first match or -1, so items that share a first string all map to the
            // lowest index.
            return ElementExtensions2.FirstIndexWhere<FirstSecondPair>((IEnumerable<FirstSecondPair>)owner.GetItems(), item => string.Equals(item.GetFirst(), name));
        }

        private IEnumerable<int> Enumerate()
        {
            object value = owner.ReadAlternateValue();
            string[] names = value as string[];
            if (names != null)
            {
                // Unknown names are dropped and the rest are sorted ascending; duplicate names
                // yield the same index twice.
                foreach (int index in names.Select<string, int>(n => IndexOfName(n)).Where<int>(i => i > -1).OrderBy<int, int>(i => i))
                {
                    yield return index;
                }
                yield break;
            }
            string name = value as string;
            if (name != null)
            {
                // A single name yields at most one index.
                int index = ElementExtensions2.FirstIndexWhere<FirstSecondPair>((IEnumerable<FirstSecondPair>)owner.GetItems(), item => string.Equals(item.GetFirst(), name));
                if (index > -1)
                {
                    yield return index;
                }
                yield break;
            }
            // Takes the first dictionary in the WalkParents sequence whose Indices entry resolves
            // to an array.
            NodeList2 indices = DictionaryChain.WalkParents(ElementExtensions2.AsYhElement((DeferredBase)owner), true)
                .Select<HashDictionary, VisitableNode>(d => DictionaryChain.GetResolvedValue(d, Symbol.Indices, true, new ValueKind[1] { ValueKind.Array }))
                .OfType<NodeList2>()
                .FirstOrDefault<NodeList2>();
            if (indices == null)
            {
                yield break;
            }
            int count = owner.GetItems().Count;
            // Non-integer entries are skipped and out-of-range values are dropped, in stored
            // order; with 3 items, [4, -1, 1] yields only 1.
            foreach (int index in ((IEnumerable)indices).OfType<IntegerValue>().Select<IntegerValue, int>(v => v.GetEmpty()).Where<int>(i => i >= 0 && i < count))
            {
                yield return index;
            }
        }
    }

    private sealed partial class ItemCollection : ICollection<FirstSecondPair>, IEnumerable<FirstSecondPair>, IEnumerable
    {
        public ItemCollection(ItemGroup owner)
        {
            this.owner = owner;
        }

        public int Count => Enumerate().Count();

        bool ICollection<FirstSecondPair>.IsReadOnly => false;

        public void Add(FirstSecondPair item)
        {
            // Uses the list's own equality, so the item must already be in the owner's item list.
            int index = owner.GetItems().IndexOf(item);
            if (index == -1)
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351755906));
            }
            // Routing through the index collection keeps a single storage format for both views.
            owner.GetSelectedIndices().Add(index);
        }

        public void Clear()
        {
            owner.WriteAlternateValue((object)null);
        }

        public bool Contains(FirstSecondPair item)
        {
            // Uses each entry's Equals against the given item.
            return Enumerate().Any<FirstSecondPair>(entry => entry.Equals(item));
        }

        public void CopyTo(FirstSecondPair[] array, int arrayIndex)
        {
            foreach (FirstSecondPair item in Enumerate())
            {
                array[arrayIndex++] = item;
            }
        }

        public IEnumerator<FirstSecondPair> GetEnumerator()
        {
            return Enumerate().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return Enumerate().GetEnumerator();
        }

        public bool Remove(FirstSecondPair item)
        {
            // Matching is by second string rather than equality, and the first matching item's
            // index is removed from the selection.
            int index = ElementExtensions2.FirstIndexWhere<FirstSecondPair>((IEnumerable<FirstSecondPair>)owner.GetItems(), entry => string.Equals(entry.GetSecond(), item.GetSecond()));
            return index >= 0 && owner.GetSelectedIndices().Remove(index);
        }

        private int IndexOfName(string name)
        {
            return ElementExtensions2.FirstIndexWhere<FirstSecondPair>((IEnumerable<FirstSecondPair>)owner.GetItems(), item => string.Equals(item.GetFirst(), name));
        }

        private FirstSecondPair ItemAt(int index)
        {
            return owner.GetItems()[index];
        }

        private FirstSecondPair ItemFromIndex(int index)
        {
            return owner.GetItems()[index];
        }

        private IEnumerable<FirstSecondPair> Enumerate()
        {
            object value = owner.ReadAlternateValue();
            string[] names = value as string[];
            if (names != null)
            {
                // Names resolve exactly as in IndexCollection, then each sorted index is mapped to
                // its item.
                foreach (FirstSecondPair item in names.Select<string, int>(n => IndexOfName(n)).Where<int>(i => i > -1).OrderBy<int, int>(i => i).Select<int, FirstSecondPair>(i => ItemAt(i)))
                {
                    yield return item;
                }
                yield break;
            }
            string name = value as string;
            if (name != null)
            {
                int index = ElementExtensions2.FirstIndexWhere<FirstSecondPair>((IEnumerable<FirstSecondPair>)owner.GetItems(), entry => string.Equals(entry.GetFirst(), name));
                if (index > -1)
                {
                    yield return owner.GetItems()[index];
                }
                yield break;
            }
            NodeList2 indices = DictionaryChain.WalkParents(ElementExtensions2.AsYhElement((DeferredBase)owner), true)
                .Select<HashDictionary, VisitableNode>(d => DictionaryChain.GetResolvedValue(d, Symbol.Indices, true, new ValueKind[1] { ValueKind.Array }))
                .OfType<NodeList2>()
                .FirstOrDefault<NodeList2>();
            if (indices == null)
            {
                yield break;
            }
            int count = owner.GetItems().Count;
            // The same integer and range filtering as IndexCollection, with each kept index mapped
            // to its item.
            foreach (FirstSecondPair item in ((IEnumerable)indices).OfType<IntegerValue>().Select<IntegerValue, int>(v => v.GetEmpty()).Where<int>(i => i >= 0 && i < count).Select<int, FirstSecondPair>(i => ItemFromIndex(i)))
            {
                yield return item;
            }
        }
    }
}
