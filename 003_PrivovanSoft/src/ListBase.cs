/*
 * Implements both the generic and the non-generic list interfaces on top of a few abstract
 * operations. Items are read by enumerating TjFgt, inserted through TjFgb, and counted through the
 * lazy value's Count. Each mutation made here increments version after the change. Value lookups
 * go through the non-generic IList.IndexOf, so Contains, IndexOf and Remove share one comparison.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal abstract partial class ListBase<T> : Kj, IList, ICollection, IEnumerable, IList<T>, ICollection<T>, IEnumerable<T>
{
    private protected ListBase()
    {
    }

    object IList.this[int index]
    {
        get
        {
            return GetItemAt(index);
        }
        set
        {
            SetItemAt(index, (T)value);
        }
    }

    private protected virtual T GetItemAt(int index)
    {
        // Lookup is linear: the index counts down during enumeration, so index 2 returns the third
        // item. A negative index, or one past the end, throws ArgumentOutOfRangeException.
        if (index >= 0)
        {
            foreach (T item in TjFgt())
            {
                if (index-- == 0)
                {
                    return item;
                }
            }
        }

        throw new ArgumentOutOfRangeException("index");
    }

    private protected virtual void SetItemAt(int index, T value)
    {
        if (value == null) throw new ArgumentNullException("value");
        // Null is rejected before anything changes. KjFgZ gets the index first, and then TjFgb
        // inserts the new value at that same position.
        KjFgZ(index);
        TjFgb(index, value);
        version++;

    }

    public T this[int index]
    {
        get { return GetItemAt(index); }
        set { SetItemAt(index, value); }
    }

    bool ICollection<T>.IsReadOnly { get { return KjFgy(); } }

    private protected override int GetCount()
    {
        return ((LazyNode)this).GetLazyValue().Count;
    }

    private protected virtual void AppendItem(T item)
    {
        TjFgb(Count, item);
    }

    void IList.Insert(int index, object value)
    {
        Insert(index, (T)value);
    }

    public void Add(T item)
    {
        AppendItem(item);
        version++;

    }

    public void Insert(int index, T value)
    {
        TjFgb(index, value);
        version++;

    }

    public bool Contains(T value)
    {
        return (((IList)this).IndexOf((object)value) != -1);
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        ((ICollection)this).CopyTo((Array)array, arrayIndex);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return TjFgt().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return TjFgt().GetEnumerator();
    }

    public int IndexOf(T value)
    {
        return ((IList)this).IndexOf((object)value);
    }

    public bool Remove(T value)
    {
        // Only the first occurrence found by IndexOf is removed; a missing value returns false and
        // leaves the list as it is.
        int index = ((IList)this).IndexOf((object)value);

        if (index > -1)
        {
            RemoveAt(index);
            return true;
        }

        return false;
    }
}
