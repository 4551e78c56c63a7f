/*
 * Exposes a lazily evaluated sequence as an indexable list without copying it. The indexer walks
 * the first i items on every call and returns default when i is out of range. Count enumerates the
 * whole source each time it is read.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemSequence : IItemList, IEnumerable<ElementFlags3>
{
    private readonly IEnumerable<ElementFlags3> _items;

    internal ItemSequence(IEnumerable<ElementFlags3> items)
    {
        _items = items;
    }

    public ElementFlags3 this[int i] => _items.Skip(i).FirstOrDefault();

    public int Count => _items.Count();

    public IEnumerator<ElementFlags3> GetEnumerator() => _items.GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
