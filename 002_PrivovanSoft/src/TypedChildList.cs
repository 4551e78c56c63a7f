/*
 * Stores T0 items in a Collection and hands that collection to the akb base through Attach(). Add,
 * Insert and Remove do not touch the collection directly; they go through InsertItem and RemoveAt,
 * which subclasses override to keep side registries in step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;

/// <summary>
/// Represents a collection of objects.
/// </summary>
/// <typeparam name="T0">The object's type</typeparam>
internal abstract class TypedChildList<T0> : akb, IList<T0> where T0 : Token
{
    private readonly Collection<T0> items;

    internal TypedChildList(Token owner, params ScopeFlag[] flags) : base(owner, flags)
    {
        items = new Collection<T0>();
    }
    /// <summary>
    /// Returns the backing collection itself rather than a copy, so the base reads and changes the
    /// same items.
    /// </summary>
    protected override IList Attach() { return items; }
    public T0 this[int a]
    {
        get { return items[a]; }
        // The setter goes through the non-generic IList path of this object, not straight to
        // items.
        set { ((IList)this)[a] = value; }
    }
    bool ICollection<T0>.IsReadOnly
    {
        get { return false; }
    }
    public bool Remove(T0 au)
    {
        // Only the first match found by IndexOf is removed; when the item is absent nothing
        // changes and false is returned.
        var av = IndexOf(au);
        if (av > -1)
        {
            RemoveAt(av);
            return true;
        }
        return false;
    }
    public void Insert(int a, T0 aw)
    {
        InsertItem(a, aw);
    }
    public int IndexOf(T0 ax)
    {
        return items.IndexOf(ax);
    }
    public void CopyTo(T0[] ay, int az)
    {
        items.CopyTo(ay, az);
    }
    public bool Contains(T0 ba)
    {
        return IndexOf(ba) > -1;
    }
    public void Add(T0 bb)
    {
        // Appending through InsertItem at position Count means subclass insert hooks run for Add
        // as well as for Insert.
        InsertItem(Count, bb);
    }
    public IEnumerator<T0> GetEnumerator()
    {
        return items.GetEnumerator();
    }
}
