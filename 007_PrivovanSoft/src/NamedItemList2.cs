/*
 * Copies the pseudo-elements into an array once, so later changes to the source do not show. The
 * indexer returns null outside 0 to Count - 1. FindByName returns the first element whose Type
 * equals the name exactly, or null if none does.
 */
using System.Collections.Generic;
using System.Linq;

sealed class NamedItemList2 : CssPseudoElementList
{
    private readonly ICssPseudoElement[] _items;
    public NamedItemList2(IEnumerable<ICssPseudoElement> items)
    {
        _items = items.ToArray();
    }

    public ICssPseudoElement this[int index]
    {
        get
        {
            if (index < 0 || index >= _items.Length)
                return null;

            return _items[index];
        }
    }

    public ICssPseudoElement FindByName(string name) => _items.FirstOrDefault(e => e.Type == name);

    public int Count => _items.Length;
}
