/*
 * Keeps at most one StyleBundle per SeriesKind and gives each stored bundle the collection's
 * context. The indexer creates, binds and stores a bundle on first access. Reading a missing key
 * therefore never returns null, and it adds an entry.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class EntryCollection2 : IEnumerable<StyleBundle>
{
    private Context context;
    private Dictionary<SeriesKind, StyleBundle> entries;

    internal EntryCollection2(Context context)
    {
        this.context = context;
        this.entries = new Dictionary<SeriesKind, StyleBundle>();
    }

    public StyleBundle this[SeriesKind pqb]
    {
        get
        {
            if (this.Contains(pqb))
            {
                return this.entries[pqb];
            }
            var entry = new StyleBundle(pqb);
            ((BoundNode)entry).SetContext(this.context);
            this.entries[pqb] = entry;
            return entry;
        }
    }

    internal void Add(StyleBundle pqb)
    {
        ((BoundNode)pqb).SetContext(this.context);
        // Entries are keyed by the bundle's Owner(), so adding a bundle for an existing kind
        // replaces the earlier one instead of throwing.
        this.entries[pqb.Owner()] = pqb;
    }

    public void Clear()
    {
        this.entries.Clear();
    }

    public bool Contains(SeriesKind pqb)
    {
        return this.entries.ContainsKey(pqb);
    }

    public bool Remove(SeriesKind pqb)
    {
        if (this.Contains(pqb))
        {
            this.entries.Remove(pqb);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Both enumerators yield the stored bundles in the dictionary's value order.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.entries.Values.GetEnumerator();
    }

    public IEnumerator<StyleBundle> GetEnumerator()
    {
        return this.entries.Values.GetEnumerator();
    }
}
