/*
 * Presents any string sequence as a DomStringList by forwarding to LINQ. Nothing is cached, so
 * each index lookup and each Count walks the sequence again, and ElementAt throws for an index
 * outside 0 to Count-1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

internal sealed class WrappedStringList : DomStringList, IEnumerable<string>
{
    private readonly IEnumerable<string> items;
    internal WrappedStringList(IEnumerable<string> items)
    {
        this.items = items;
    }

    [IndexerName("Item")]
    public string this[int index] => Enumerable.ElementAt<string>(items, index);
    public int Count() => items.Count();

    public bool Contains(string value) => items.Contains(value);

    public IEnumerator<string> GetEnumerator() => items.GetEnumerator();

    IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
}
