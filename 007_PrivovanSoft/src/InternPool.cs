/// <summary>
/// Keeps one shared instance for each equal ReferenceCounted value. Intern returns an equal item
/// that is already stored, or else stores the given item with this pool as its owner and returns
/// it. Remove drops an entry, and enumeration yields the stored instances. Equality is whatever the
/// item type's own equality and hashing define.
/// </summary>
internal sealed class InternPool : System.Collections.Generic.IEnumerable<ReferenceCounted>, System.Collections.IEnumerable {
    private readonly System.Collections.Concurrent.ConcurrentDictionary<ReferenceCounted, ReferenceCounted> items;
    public InternPool() {
        items = new System.Collections.Concurrent.ConcurrentDictionary<ReferenceCounted, ReferenceCounted>();
    }
    public ReferenceCounted Intern(ReferenceCounted item) {
        ReferenceCounted existing;
        // The lookup and insert are done under one lock, so two threads interning equal items at
        // once receive the same instance.
        lock (items) {
            if (items.TryGetValue(item, out existing)) {
                return existing;
            }
            item.SetOwner(this);
            items[item] = item;
            return item;
        }
    }
    public void Remove(ReferenceCounted item) {
        ReferenceCounted removed;
        // Removing an item that is not in the pool does nothing.
        items.TryRemove(item, out removed);
    }
    System.Collections.Generic.IEnumerator<ReferenceCounted> System.Collections.Generic.IEnumerable<ReferenceCounted>.GetEnumerator() {
        return items.Values.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return items.Values.GetEnumerator();
    }
}
