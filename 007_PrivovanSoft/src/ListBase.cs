/*
 * Backs a generic list with virtual hooks, so a subclass supplies enumeration (IIFgt), insertion
 * (IIFgb) and the count source. Reads by index scan the enumeration, so they are linear in the
 * index. Add, Insert and the indexer setter each increment dkm once after their change. Contains,
 * IndexOf and Remove all go through the non-generic IList.IndexOf.
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal abstract partial class ListBase<T> : OI, IList, ICollection, IEnumerable, IList<T>, ICollection<T>, IEnumerable<T>
{
    object IList.this[int index]
    {
        get
        {
            return this.GetItemAt(index);
        }
        set
        {
            this.SetItemAt(index, (T)value);
        }
    }

    /// <summary>
    /// Counts down through the enumeration: index 2 returns the third item. A negative index, or
    /// one past the end, throws ArgumentOutOfRangeException.
    /// </summary>
    private protected virtual T GetItemAt(int index)
    {
        if (index >= 0)
        {
            foreach (T item in this.IIFgt())
            {
                if (index-- == 0)
                {
                    return item;
                }
            }
        }
        throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351775051));
    }

    private protected virtual void SetItemAt(int index, T item)
    {
        // Null is rejected before anything changes. Then OIFgZ and IIFgb run on the same index, in
        // that order.
        if (item == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351775064));
        }
        this.OIFgZ(index);
        this.IIFgb(index, item);
        this.dkm++;
    }

    public T this[int index]
    {
        get
        {
            return this.GetItemAt(index);
        }
        set
        {
            this.SetItemAt(index, value);
        }
    }

    bool ICollection<T>.IsReadOnly
    {
        get
        {
            return this.OIFgy();
        }
    }

    /// <summary>
    /// The count comes from GetOrCreateResult rather than from enumerating the items.
    /// </summary>
    private protected override int GetCount()
    {
        return this.GetOrCreateResult().Count;
    }

    private protected virtual void AppendItem(T item)
    {
        // Appending is an insert at the current Count, so it goes through the same IIFgb hook as
        // Insert.
        this.IIFgb(this.Count, item);
    }

    void IList.Insert(int index, object item)
    {
        this.Insert(index, (T)item);
    }

    public void Add(T item)
    {
        this.AppendItem(item);
        this.dkm++;
    }

    public void Insert(int index, T item)
    {
        this.IIFgb(index, item);
        this.dkm++;
    }

    public bool Contains(T item)
    {
        return !(((IList)this).IndexOf(item) == -1);
    }

    public void CopyTo(T[] array, int arrayIndex)
    {
        ((ICollection)this).CopyTo(array, arrayIndex);
    }

    public IEnumerator<T> GetEnumerator()
    {
        return this.IIFgt().GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.IIFgt().GetEnumerator();
    }

    public int IndexOf(T item)
    {
        return ((IList)this).IndexOf(item);
    }

    public bool Remove(T item)
    {
        int index = ((IList)this).IndexOf(item);
        // Only the first match is removed. False means IndexOf returned -1 and nothing changed.
        if (index > -1)
        {
            this.RemoveAt(index);
            return true;
        }
        return false;
    }

    private protected ListBase()
    {
    }
}
