using System.Collections;
using System.Collections.Generic;

internal sealed class InternedSet : IEnumerable<CacheItem>, IEnumerable
{
    /// <summary>
    /// Keyed by hash code only, so items with equal hashes share one slot.
    /// </summary>
    private readonly Dictionary<int, CacheItem> items;

    public InternedSet()
    {
        items = new Dictionary<int, CacheItem>();
    }

    public CacheItem Intern(CacheItem item)
    {
        int hash = item.GetHashCode();
        CacheItem existing;
        // The first item stored for a hash is returned for every later equal item with that hash. The
        // later item is not stored.
        if (items.TryGetValue(hash, out existing))
        {
            return item.Equals(existing) ? existing : item;
        }
        item.SetOwner(this);
        items[hash] = item;
        return item;
    }

    public void Forget(CacheItem item)
    {
        // This removes whatever entry has this hash, even if it is a different instance.
        items.Remove(item.GetHashCode());
    }

    IEnumerator<CacheItem> IEnumerable<CacheItem>.GetEnumerator()
    {
        return items.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return items.Values.GetEnumerator();
    }
}
