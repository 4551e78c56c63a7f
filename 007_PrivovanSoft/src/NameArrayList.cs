/*
 * Presents the filter entries of a dictionary as an IList of FilterBase2, reading and editing that
 * dictionary in place instead of holding items of its own. The Symbol.vT entry may be absent, a
 * single Symbol or a NodeList2 of names. A parallel parameter entry, under Symbol.Ng or under
 * Symbol.eB when Ng is absent, may be one HashDictionary or a NodeList2, and insertions and
 * removals keep it aligned with the names by position. Reads go through EnumerateFilters, so
 * Count, the indexer and IndexOf walk the entries on every call, and FromPropertyMap binds an
 * instance to a given dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

[ComVisible(false)]
internal abstract partial class NameArrayList : IList<FilterBase2>, ICollection<FilterBase2>, IEnumerable<FilterBase2>, IEnumerable
{
    /// <summary>
    /// Bumped once by each change made through Clear, InsertCore or RemoveAt.
    /// </summary>
    int version;

    protected NameArrayList()
    {
    }

    public int Count
    {
        // Costs a full pass over the entries, and is 0 when the filter entry is missing or is
        // neither a name nor an array.
        get { return EnumerateFilters().Count(); }
    }

    bool ICollection<FilterBase2>.IsReadOnly
    {
        get { return false; }
    }

    public FilterBase2 this[int index]
    {
        get
        {
            // A negative index skips the walk; otherwise index counts down to the matching entry,
            // and an index at or past Count falls through to the throw.
            if (index >= 0)
                foreach (FilterBase2 filter in EnumerateFilters())
                {
                    if (index-- == 0)
                        return filter;
                }

            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749910));
        }
        set
        {
            if (value == null)
                throw new ArgumentNullException(EmbeddedStrings.GetString(-1351749919));

            // The new filter's parameters are read before RemoveAt edits the filter and parameter
            // entries, then InsertCore puts the filter at the same index and copies them into its
            // slot.
            HashDictionary filterParams = value.Z(false);
            RemoveAt(index);

            InsertCore(index, value, filterParams);
        }
    }

    public void Add(FilterBase2 filter)
    {
        // Count is the past-the-end position that InsertCore accepts, so this appends.
        Insert(Count, filter);
    }

    public FilterBase2 AddFilter(FilterType type)
    {
        FilterBase2 ret;
        // The count is taken before the filter is created, so the new object is made for the
        // position it will occupy and is then inserted there, at the end. Any FilterType without a
        // case throws NotSupported.
        int count = Count;

        switch (type)
        {
            case FilterType.Zlib:
                ret = FilterBase2.Z<Ascii85Codec>(ids, count);
                break;

            case FilterType.Lzw:
                ret = FilterBase2.Z<AsciiHexFilter>(ids, count);
                break;

            case FilterType.Fax:
                ret = FilterBase2.Z<FaxFilter>(ids, count);
                break;

            case FilterType.Jbig2:
                ret = FilterBase2.Z<MarkerEntry>(ids, count);
                break;

            case FilterType.ActiveBitmap:
                ret = FilterBase2.Z<OptionalFlagDictionary>(ids, count);
                break;

            case FilterType.DCT:
                ret = FilterBase2.Z<PredictorFilter>(ids, count);
                break;

            case FilterType.Jpx:
                ret = FilterBase2.Z<ObjectStream>(ids, count);
                break;

            case FilterType.Crypt:
                ret = FilterBase2.Z<DefaultEncoding>(ids, count);
                break;

            case FilterType.Rle:
                ret = FilterBase2.Z<PredictorFilter2>(ids, count);
                break;

            case FilterType.Text:
                ret = FilterBase2.Z<RunLengthDecoder>(ids, count);
                break;

            default:
                throw ExceptionFactory.NotSupportedFormatted(EmbeddedStrings.GetString(-1352114257), EmbeddedStrings.GetString(-1351751404));
        }

        Insert(count, ret);

        return ret;
    }

    public TPdfFilter AddFilter<TPdfFilter>()
        where TPdfFilter : FilterBase2
    {
        // Each supported class maps to the FilterType whose case in AddFilter(FilterType) creates
        // that same class, so both overloads create the same class. The comparison is exact, so a
        // subclass of any of these throws like any other type.
        if (typeof(TPdfFilter) == typeof(Ascii85Codec))
        {
            return (TPdfFilter)(FilterBase2)AddFilter(FilterType.Zlib);
        }
        if (typeof(TPdfFilter) == typeof(AsciiHexFilter))
        {
            return (TPdfFilter)(FilterBase2)AddFilter(FilterType.Lzw);
        }
        if (typeof(TPdfFilter) == typeof(FaxFilter))
        {
            return (TPdfFilter)(FilterBase2)AddFilter(FilterType.Fax);
        }
        if (typeof(TPdfFilter) == typeof(MarkerEntry))
        {
            return (TPdfFilter)(FilterBase2)AddFilter(FilterType.Jbig2);
        }
        if (typeof(TPdfFilter) == typeof(OptionalFlagDictionary))
        {
            return (TPdfFilter)(FilterBase2)AddFilter(FilterType.ActiveBitmap);
        }
        if (typeof(TPdfFilter) == typeof(PredictorFilter))
        {
            return (TPdfFilter)(FilterBase2)AddFilter(FilterType.DCT);
        }
        if (typeof(TPdfFilter) == typeof(ObjectStream))
        {
            return (TPdfFilter)(FilterBase2)AddFilter(FilterType.Jpx);
        }
        if (typeof(TPdfFilter) == typeof(DefaultEncoding))
        {
            return (TPdfFilter)(FilterBase2)AddFilter(FilterType.Crypt);
        }
        if (typeof(TPdfFilter) == typeof(PredictorFilter2))
        {
            return (TPdfFilter)(FilterBase2)AddFilter(FilterType.Rle);
        }
        if (typeof(TPdfFilter) == typeof(RunLengthDecoder))
        {
            return (TPdfFilter)(FilterBase2)AddFilter(FilterType.Text);
        }
        throw ExceptionFactory.NotSupportedFormatted(EmbeddedStrings.GetString(-1352114257), EmbeddedStrings.GetString(-1351751404));
    }

    public void Clear()
    {
        // Removes the filter key and both parameter keys, so a later read sees no filters.
        ids.Remove(Symbol.vT);
        ids.Remove(Symbol.Ng);
        ids.Remove(Symbol.eB);
        version++;
    }

    public bool Contains(FilterBase2 filter)
    {
        return !(IndexOf(filter) == -1);
    }

    public void CopyTo(FilterBase2[] array, int arrayIndex)
    {
        if (array == null)
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351751424));

        // Slots are written in enumeration order from arrayIndex on; if the array runs out of
        // room, the array indexer throws after the earlier slots are filled.
        foreach (FilterBase2 filter in EnumerateFilters())
            array[arrayIndex++] = filter;
    }

    IEnumerable<FilterBase2> EnumerateFilters()
    {
        // A single Symbol stands for one filter, built without an index. A NodeList2 yields one
        // filter per element, each given its position. Anything else, including a missing entry,
        // yields nothing.
        VisitableNode item = DictionaryChain.GetResolvedValue(ids, Symbol.vT, true, ValueKind.Name, ValueKind.Array);
        if (item is Symbol)
        {
            yield return FilterBase2.Z(ids);
            yield break;
        }

        if (item is NodeList2 array)
            for (int i = 0; i < array.Count; i++)
                yield return FilterBase2.Z(ids, i);
    }

    public IEnumerator<FilterBase2> GetEnumerator()
    {
        return EnumerateFilters().GetEnumerator();
    }

    public int IndexOf(FilterBase2 filter)
    {
        int value = 0;
        foreach (FilterBase2 current in EnumerateFilters())
        {
            // The result is the first position whose filter Equals the argument, or -1.
            if (current.Equals(filter))
                return value;

            value++;
        }
        return -1;
    }

    void InsertCore(int index, FilterBase2 filter, HashDictionary parameters)
    {
        if (index < 0)
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351751369));

        // ensure /Filter
        Symbol filterName = filter.ZNFgZ();
        VisitableNode currentFilter = DictionaryChain.GetResolvedValue(ids, Symbol.vT, true, ValueKind.Name, ValueKind.Array);
        // A single name accepts index 0 or 1: it is wrapped in a one-element array and the new
        // name goes before or after it, so name A with index 1 becomes [A, B].
        if (currentFilter is Symbol)
        {
            if (index > 1)
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351751382));

            NodeList2 osa = NodeList2.FromArray(new VisitableNode[] { currentFilter });
            osa.Insert(index, filterName);
            ids[Symbol.vT] = osa;
        }
        else if (currentFilter is NodeList2 arrayFilters)
        {
            // An array accepts any index from 0 to its Count, where Count means append.
            if (index > arrayFilters.Count)
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351751391));

            arrayFilters.Insert(index, filterName);
        }
        else
        {
            // With no filter yet, only index 0 is valid, and the name is stored bare, not as an
            // array.
            if (index > 0)
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351751340));

            ids[Symbol.vT] = filterName;
        }

        // ensure filter params
        Symbol paramsName = Symbol.Ng;
        // Parameters are looked up under Symbol.Ng first and under Symbol.eB when that resolves to
        // null; whichever key is used is the one written back.
        VisitableNode currentParams = DictionaryChain.GetResolvedValue(ids, paramsName, true, ValueKind.Dictionary, ValueKind.Array);
        if (currentParams == null)
        {
            paramsName = Symbol.eB;
            currentParams = DictionaryChain.GetResolvedValue(ids, paramsName, true, ValueKind.Dictionary, ValueKind.Array);
        }

        if (currentParams is HashDictionary singleParams)
        {
            // A single parameter dictionary belongs to the first filter. Inserting at 0 wraps it,
            // locked, in an array behind an empty placeholder, so it stays with the filter that
            // moved to position 1. For example, filters A with parameters P and Insert(0, B) give
            // [B, A] and [empty, P]. Any other index leaves it alone.
            if (index == 0)
            {
                NodeList2 osa = NodeList2.FromArray(new HashDictionary[] { singleParams.SetLocked(true) });
                osa.Insert(index, VisitableNode.GetEmpty());
                ids[paramsName] = osa;
            }
        }
        else if (currentParams is NodeList2 arrayParams)
        {
            // A placeholder goes in only when index falls inside the parameter array; appending
            // past its end adds no slot.
            if (index < arrayParams.Count)
            {
                arrayParams.Insert(index, VisitableNode.GetEmpty());
            }
        }

        if (parameters.Count > 0)
        {
            // Only a non-empty parameter set is written. this[index] reads back the filter now at
            // index, Z(true) gives its parameter dictionary, and each entry is stored there, with
            // ClonableNode values stored as their Copy(true) result and other values as they are.
            HashDictionary osb = this[index].Z(true);
            using (IEnumerator<NamedValue3> entries = parameters.GetEntryEnumerator())
            {
                while (entries.MoveNext())
                {
                    NamedValue3 sH3 = entries.Current;
                    HashDictionary yh = osb;
                    Symbol h3 = sH3.Key();
                    ClonableNode osc = sH3.Value() as ClonableNode;
                    yh[h3] = ((osc != null) ? osc.Copy(true) : sH3.Value());
                }
            }
        }
        version++;
    }

    public void Insert(int index, FilterBase2 filter)
    {
        if (filter == null)
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351751349));

        // The filter's own parameters, from Z(false), are passed along so InsertCore can copy them
        // into the new slot.
        InsertCore(index, filter, filter.Z(false));
    }

    public bool Remove(FilterBase2 filter)
    {
        // Only the first match found by IndexOf is removed.
        int idx = IndexOf(filter);
        if (idx > -1)
        {
            RemoveAt(idx);
            return true;
        }
        return false;
    }

    public void RemoveAt(int index)
    {
        if (index < 0)
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351751298));

        VisitableNode jh = DictionaryChain.GetResolvedValue(ids, Symbol.vT, true, ValueKind.Name, ValueKind.Array);
        if (jh is Symbol)
        {
            // A single filter name can only be removed at index 0, and removing it clears the
            // filter key and both parameter keys.
            if (index != 0)
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351751307));

            Clear();
            return;
        }

        if (jh is NodeList2 list)
        {
            if (index >= list.Count)
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351751320));

            // Uses the same Ng-then-eB lookup as InsertCore, so the parameter entry trimmed here
            // is the one that insertion aligned.
            Symbol filterParams = Symbol.Ng;
            VisitableNode a = DictionaryChain.GetResolvedValue(ids, filterParams, true, ValueKind.Dictionary, ValueKind.Array);
            if (a == null)
            {
                filterParams = Symbol.eB;
                a = DictionaryChain.GetResolvedValue(ids, filterParams, false, ValueKind.Dictionary, ValueKind.Array);
            }

            if (a is HashDictionary)
            {
                // A single parameter dictionary belongs to filter 0, so it is dropped only when
                // that filter is removed.
                if (index == 0)
                    ids.Remove(filterParams);
            }
            else if (a is NodeList2 arrayParams)
            {
                if (index < arrayParams.Count)
                {
                    arrayParams.RemoveAt(index);
                    // A one-element array collapses to its dictionary, or the key is dropped if
                    // that element is not a dictionary, and an empty array also drops the key. For
                    // example, [PA, PB] with RemoveAt(0) becomes PB alone.
                    if (arrayParams.Count == 1)
                    {
                        if (arrayParams[0] is HashDictionary singleParams)
                            ids[filterParams] = singleParams.SetLocked(true);
                        else
                            ids.Remove(filterParams);
                    }
                    else if (arrayParams.Count == 0)
                    {
                        ids.Remove(filterParams);
                    }
                }
            }

            // The filter array stays an array even when only one name is left.
            list.RemoveAt(index);
            version++;
            return;
        }

        // A filter entry that is missing or of another kind has nothing to remove at any index.
        throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351751265));
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    /// <summary>
    /// The returned list reads and writes map itself, so changes made through it appear in that
    /// dictionary.
    /// </summary>
    internal static NameArrayList FromPropertyMap(HashDictionary map)
    {
        return new DefaultFilterList
        {
            ids = map
        };
    }

    sealed class DefaultFilterList : NameArrayList
    {
    }
}
