/*
 * Keeps one item per hash code: GetOrAdd returns the already stored item for a repeated hash, and
 * only newly stored items get this registry as owner.
 */
using System.Collections;
using System.Collections.Generic;

internal sealed class ObjectRegistry : IEnumerable<RegistryItem>
{
    private readonly Dictionary<int, RegistryItem> items;

    public ObjectRegistry()
    {
        items = new Dictionary<int, RegistryItem>();
    }

    public RegistryItem GetOrAdd(RegistryItem item)
    {
        int key = item.GetHashCode();
        if (items.TryGetValue(key, out var existing))
            return existing;

        item.SetOwner(this);
        items[key] = item;
        return item;
    }

    public void Remove(RegistryItem item)
    {
        // Removes whatever entry has the same hash code, even if a different item with that hash
        // was stored.
        items.Remove(item.GetHashCode());
    }

    IEnumerator<RegistryItem> IEnumerable<RegistryItem>.GetEnumerator()
    {
        return items.Values.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return items.Values.GetEnumerator();
    }
}
