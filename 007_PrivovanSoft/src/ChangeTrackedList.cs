/*
 * Presents a list of PathSegment values tied to one Edge and backed by a private List. Every
 * member that changes the contents calls owner.jrj() first and then makes the change. Reads,
 * searches, copying and enumeration go straight to the inner list and never touch the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ChangeTrackedList : IList<PathSegment>, ICollection<PathSegment>, IEnumerable<PathSegment>, IEnumerable
{
    private readonly Edge owner;

    private readonly List<PathSegment> items = new List<PathSegment>();

    internal ChangeTrackedList(Edge owner)
    {
        this.owner = owner;
    }

    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }

    /// <summary>
    /// Read-only state comes from the owner's Z() edge collection, not from the inner list. When
    /// Z() returns null the list reports itself writable.
    /// </summary>
    bool ICollection<PathSegment>.IsReadOnly
    {
        get
        {
            ICollection<Edge> collection = owner.Z();
            if (collection == null)
            {
                return false;
            }
            return collection.IsReadOnly;
        }
    }

    public PathSegment this[int index]
    {
        get
        {
            return this.items[index];
        }
        set
        {
            // jrj() runs before the assignment, so it has already been called when a bad index
            // then makes the list throw. Insert and RemoveAt keep the same order.
            owner.jrj();
            this.items[index] = value;
        }
    }

    public void Add(PathSegment item)
    {
        owner.jrj();
        this.items.Add(item);
    }

    public void Insert(int index, PathSegment item)
    {
        this.owner.jrj();
        this.items.Insert(index, item);
    }

    public void RemoveAt(int index)
    {
        owner.jrj();
        this.items.RemoveAt(index);
    }

    public bool Remove(PathSegment item)
    {
        // jrj() is called even when the item is absent and Remove returns false.
        owner.jrj();
        return this.items.Remove(item);
    }

    public void Clear()
    {
        owner.jrj();
        this.items.Clear();
    }

    public bool Contains(PathSegment item)
    {
        return this.items.Contains(item);
    }

    public int IndexOf(PathSegment item)
    {
        return this.items.IndexOf(item);
    }

    public void CopyTo(PathSegment[] array, int arrayIndex)
    {
        this.items.CopyTo(array, arrayIndex);
    }

    public IEnumerator<PathSegment> GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return ((IEnumerable)this.items).GetEnumerator();
    }
}
