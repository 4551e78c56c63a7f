/// <summary>
/// Keeps a typed, ordered list of child nodes in a private Collection. Reads go straight to that
/// collection, while Add, Insert, Remove and the indexer setter go through the inherited
/// InsertChildAt, RemoveChildAt and non-generic IList indexer. InternTable stores one item per hash
/// code: Intern returns the stored item when the hash is already present, and otherwise attaches
/// the new item and stores it. DmlChildList accepts the Drawing kind and, when it is still empty,
/// wraps certain element-like nodes in a new DmlNode before adding them.
/// </summary>
internal abstract class ChildList<T0> : Parent, global::System.Collections.Generic.IList<T0>, global::System.Collections.Generic.ICollection<T0>, global::System.Collections.Generic.IEnumerable<T0>, global::System.Collections.IEnumerable where T0 : Node
{
    private global::System.Collections.ObjectModel.Collection<T0> items;

    internal ChildList(Node owner, params NodeKind[] kinds) : base(owner, kinds)
    {
        items = new global::System.Collections.ObjectModel.Collection<T0>();
    }

    /// <summary>
    /// Hands the private collection to the base class, so the base mutation methods change the same
    /// storage that the getters read.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    protected override global::System.Collections.IList GetBackingList()
    {
        return items;
    }

    public T0 this[int index]
    {
        get
        {
            return items[index];
        }
        // Writes through the non-generic IList indexer rather than assigning into items directly.
        set
        {
            ((global::System.Collections.IList)this)[index] = value;
        }
    }

    bool global::System.Collections.Generic.ICollection<T0>.IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public bool Remove(T0 item)
    {
        int index = IndexOf(item);
        // IndexOf gives -1 for an absent item, so nothing is removed and false is returned.
        if (index > -1)
        {
            RemoveChildAt(index);
            return true;
        }
        return false;
    }

    public void Insert(int index, T0 item)
    {
        InsertChildAt(index, item);
    }

    public int IndexOf(T0 item)
    {
        return items.IndexOf(item);
    }

    public void CopyTo(T0[] array, int arrayIndex)
    {
        items.CopyTo(array, arrayIndex);
    }

    public bool Contains(T0 item)
    {
        return (IndexOf(item) >= 0);
    }

    public void Add(T0 item)
    {
        // Inserting at Count appends, so with 3 children the item goes in at index 3.
        InsertChildAt(Count, item);
    }

    public global::System.Collections.Generic.IEnumerator<T0> GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
internal sealed class InternTable : global::System.Collections.Generic.IEnumerable<InternedItem>, global::System.Collections.IEnumerable
{
    private global::System.Collections.Generic.Dictionary<int, InternedItem> entries;

    public InternTable()
    {
        entries = new global::System.Collections.Generic.Dictionary<int, InternedItem>();
    }

    public InternedItem Intern(InternedItem item)
    {
        // Entries are keyed only by hash code, so two different items with equal hashes count as
        // one, and the first one stored wins.
        int hash = item.GetHashCode();
        InternedItem existing;
        if (entries.TryGetValue(hash, out existing))
        {
            return existing;
        }
        // Only an item that is actually stored gets attached.
        item.AttachTo(this);
        entries[hash] = item;
        return item;
    }

    public void Evict(InternedItem item)
    {
        // Removes whichever entry has this hash, which may be a different item with the same hash.
        entries.Remove(item.GetHashCode());
    }

    global::System.Collections.Generic.IEnumerator<InternedItem> global::System.Collections.Generic.IEnumerable<InternedItem>.GetEnumerator()
    {
        return entries.Values.GetEnumerator();
    }

    global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
    {
        return entries.Values.GetEnumerator();
    }
}
internal sealed class DmlChildList : ChildList<DmlNode>
{
    internal DmlChildList(Node owner) : base(owner, new NodeKind[] { NodeKind.Drawing })
    {
    }

    internal override Result InsertChild(Node node, Scope scope)
    {
        // Wrapping applies only to the first child, and later inserts use the base behavior.
        if (Count > 0)
        {
            return base.InsertChild(node, scope);
        }

        if (node is DmlNode)
        {
            Add((DmlNode)node);
            return node.ToResult();
        }

        // These node types get a new DmlNode from the node's owner, and the node is appended
        // inside it.
        if (node is ElementNode || node is ChainNode || node is ElementTypeMarker || node is ElementNode2)
        {
            var item = new DmlNode(node.GetOwner());
            Add(item);
            return item.AppendChild(node, item.ToResult().ToScope());
        }

        // Any other node is appended to the container instead of this list.
        return GetContainer().AppendChild(node, scope);
    }
}
