/*
 * A read-only view over a sequence of elements, usually the filtered children of a node, searched
 * deeply by default. The sequence reference is kept as given, so with a lazy filter each indexer
 * call, count or enumeration reruns the search against the current tree. Indexing is linear and
 * throws when the index is out of range.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class NodeCollection<T0>: IHtmlCollection<T0>, IEnumerable<T0>, IEnumerable where T0: class, IMeasurable
{
    private readonly IEnumerable<T0> items;

    public NodeCollection(IEnumerable<T0> items)
    {
        this.items = items;
    }

    public NodeCollection(CompletionOption source, bool deep = true, System.Func<T0, bool> predicate = null)
    {
        this.items = source.FilterChildren(deep, predicate);
    }

    public T0 this[int index] => Enumerable.ElementAt(this.items, index);

    /// <summary>
    /// Lookup follows FirstByName, so D matches are preferred over property matches.
    /// </summary>
    public T0 NamedItem(string name)
    {
        return ExtensionHelpers.FirstByName(this.items, name);
    }

    public int GetCount()
    {
        return Enumerable.Count(this.items);
    }

    public IEnumerator<T0> GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.items.GetEnumerator();
    }
}
