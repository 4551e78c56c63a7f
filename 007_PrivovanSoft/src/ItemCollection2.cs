/*
 * Holds BookmarkInfo items and keeps a reference count on each item's kkk() value. Attach and
 * Detach set or clear the item's cwx back-reference and adjust the count in y. The ItemList3
 * observer holds a kkk() value only while its y count is above zero.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

internal sealed class ItemCollection2 : IEnumerable<BookmarkInfo>
{
    private Collection<BookmarkInfo> items;
    private ItemList3 observer;
    internal ItemCollection2()
    {
        items = new Collection<BookmarkInfo>();
        observer = new ItemList3(this);
    }
    public int GetCount()
    {
        return items.Count;
    }
    public BookmarkInfo this[int index]
    {
        get
        {
            return items[index];
        }
    }
    public ItemList3 GetObserver()
    {
        return observer;
    }
    public IEnumerator<BookmarkInfo> GetEnumerator()
    {
        return items.GetEnumerator();
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }
    public void DetachAll()
    {
        // The loop ends only if each kkl() call removes items[0] from this collection, and
        // RemoveAll relies on u() in the same way.
        while (items.Count > 0)
        {
            items[0].kkl();
        }
    }
    public void RemoveAll()
    {
        while (items.Count > 0)
        {
            items[0].u();
        }
    }
    internal void Attach(BookmarkInfo item)
    {
        items.Add(item);
        item.cwx = this;
        if (item.kkk() == null)
        {
            return;
        }
        if (!GetObserver().Contains(item.kkk()))
        {
            GetObserver().AddItem(item.kkk());
        }
        item.kkk().y++;

    }
    internal void Detach(BookmarkInfo item)
    {
        items.Remove(item);
        item.cwx = null;
        if (item.kkk() == null)
        {
            return;
        }
        if (GetObserver().Contains(item.kkk()))
        {
            // The count is clamped at zero, and the value leaves the observer when the count
            // reaches zero. Example: two attached items give y a value of 2, and detaching both
            // removes the value.
            item.kkk().y = Math.Max(0, item.kkk().y - 1);
            if (item.kkk().y == 0)
            {
                GetObserver().RemoveItem(item.kkk());
            }
        }
    }
}
