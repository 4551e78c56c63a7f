/*
 * Wraps a ContentTree sequence by reference without copying it, so indexing, counting and
 * enumeration each walk the source again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class MxSequence : IC, IEnumerable<ContentTree>
{
    private readonly IEnumerable<ContentTree> items;

    internal MxSequence(IEnumerable<ContentTree> source)
    {
        items = source;
    }

    public ContentTree this[int index]
    {
        // Skip treats a negative index as zero, and an index past the end yields the default
        // value.
        get { return items.Skip(index).FirstOrDefault(); }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Count()
    {
        return items.Count();
    }

    #region additional realization

    public IEnumerator<ContentTree> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    #endregion
}
