/*
 * Lazily yields one filter object for each name in the owner dictionary's Filter entry, which may
 * be a single name or an array of names. A single name yields one filter at index 0. An array
 * yields one filter per element, in order, with its index. Each pass re-reads the entry and throws
 * if the entry object, the array length or this.version changed since enumeration began.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
internal abstract partial class NameArrayList : IList<FilterBase2>
{
    /// <summary>
    /// Enumerates the filters of the owner dictionary, given either as one name or as an array of names.
    /// </summary>
    private IEnumerable<FilterBase2> EnumerateFilters()
    {
        var startVersion = this.version;
        var count = -1;
        var index = -1;
        VisitableNode filter = null;

        while (true)
        {
            // Resolving again on every pass is what lets the checks below detect a replaced or
            // removed entry; when no entry was ever found, both values are null and enumeration
            // ends.
            var current = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.Filter, true,
                ValueKind.Name, ValueKind.Array);
            if (!ReferenceEquals(filter, current))
            {
                if (filter != null) throw ExceptionFactory.InvalidStateDefault();
                filter = current;
            }
            else if (current == null)
            {
                yield break;
            }

            if (filter is Symbol name)
            {
                yield return FilterBase2.Create(name, this.dictionary, 0);
                yield break;
            }

            var array = (NodeList2)filter;
            if (count != array.Count)
            {
                if (count != -1) throw ExceptionFactory.InvalidStateDefault();
                count = array.Count;
            }

            if (startVersion != this.version) throw ExceptionFactory.InvalidStateDefault();

            if (++index >= count) yield break;

            // Every array element must resolve to a name; otherwise an exception built from the
            // array, the index and the value found is thrown.
            if (!(array[index].CanMerge() is Symbol item))
            {
                throw BoundCall.CreateOrdered(array, index, array[index].CanMerge(), ValueKind.Name);
            }

            yield return FilterBase2.Create(item, this.dictionary, index);
        }
    }
}
