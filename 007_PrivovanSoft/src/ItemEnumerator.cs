/*
 * Gathers the cfs nodes of kind ikp from each auj in a document's agxo(), from both the item's
 * afrw() and each em's adxx(). Each node is wrapped in a gc, and the node is linked to it through
 * vpl. The object serves as its own enumerable and enumerator, so GetEnumerator returns the same
 * instance, and a second pass needs Reset. Dispose clears every node's link with vpl(null), while
 * the finalizer only marks the instance as released.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ItemEnumerator : IEnumerable<gc>, IEnumerable, IEnumerator<gc>, IDisposable, IEnumerator
{
    private List<gc> items;
    private gc current;
    private int position;
    private bool released;

    public ItemEnumerator(cfd document)
    {
        this.items = new List<gc>();
        this.released = false;
        this.Reset();
        // This cache is shared by every afrw() source in the document, while each em gets a fresh
        // dictionary.
        Dictionary<daq, int?[]> dictionary = new Dictionary<daq, int?[]>();
        foreach (auj item in document.agxo())
        {
            this.Collect(item.afrw(), dictionary);
            using (IEnumerator<em> enumerator2 = item.afrz().GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    em current2 = enumerator2.Current;
                    this.Collect(current2.adxx(), new Dictionary<daq, int?[]>());
                }
            }
        }
    }
    public bool MoveNext()
    {
        // Position starts at -1, so the first call reads index 0; past the end, Current becomes
        // null and the call returns false.
        int num = this.position + 1;
        this.position = num;
        if (num >= this.items.Count)
        {
            this.current = null;
            return false;
        }
        this.current = this.items[this.position];
        return true;
    }
    public void Reset()
    {
        this.position = -1;
        this.current = null;
    }
    public gc Current
    {
        get
        {
            return this.current;
        }
    }
    object IEnumerator.Current
    {
        get
        {
            return this.current;
        }
    }
    private void Release(bool detach)
    {
        // The released flag makes a second Dispose, or a finalizer run after Dispose, do nothing.
        if (this.released)
        {
            return;
        }
        // Only Dispose passes true; the finalizer leaves the nodes alone.
        if (detach)
        {
            using (List<gc>.Enumerator enumerator = this.items.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    gc entry = enumerator.Current;
                    entry.adzp().vpl(null);
                }
            }
        }
        this.released = true;
    }
    void IDisposable.Dispose()
    {
        this.Release(true);
        GC.SuppressFinalize(this);
    }
    IEnumerator<gc> IEnumerable<gc>.GetEnumerator()
    {
        return this;
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this;
    }
    private void Collect(daf source, Dictionary<daq, int?[]> cache)
    {
        foreach (cfs node in source.pgr(true, new rf[]
        {
            rf.ikp
        }).Where(candidate => candidate is cfs))
        {
            gc entry = new gc(node, cache);
            node.vpl(entry);
            this.items.Add(entry);
        }
    }
    ~ItemEnumerator()
    {
        this.Release(false);
    }
}
