/*
 * Exposes the IMeasurable children filtered from a document as an HTML collection. The filtered
 * sequence is taken once, in the constructor. The indexer, name lookup, Count and both enumerators
 * all read that one sequence. Count uses LINQ Count, so it may walk the whole sequence on each
 * call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class NodeList3 : NodeCollectionBase, IHtmlCollection<IMeasurable>, IEnumerable<IMeasurable>, IEnumerable
{
    private readonly IEnumerable<IMeasurable> items;

    public NodeList3(IDocument document)
    {
        items = ExtensionHelpers.FilterChildren<IMeasurable>((CompletionOption)document, true, (Func<IMeasurable, bool>)null);
    }

    public IMeasurable this[int index]
    {
        get
        {
            return CollectionExtensions.ElementAt<IMeasurable>(items, index);
        }
    }

    public IMeasurable NamedItem(string name)
    {
        return ExtensionHelpers.FirstByName<IMeasurable>(items, name);
    }

    public int Count
    {
        get { return items.Count(); }
    }

    public IEnumerator<IMeasurable> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
