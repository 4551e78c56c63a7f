/*
 * Stores an ordered list of PdfObject values as an array node and pairs every change with calls on
 * the items: Add, Insert and the setter run hIFgZ() and then rIFgZ(this) on the incoming item,
 * while removal and replacement call rIFgZ(null) on the outgoing one. The non-generic IList
 * members convert with as and forward to the typed methods, so both views share one backing List.
 * Static factories build lists empty, presized or from a sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ElementList : IPdfContainer, IList<PdfObject>, ICollection<PdfObject>, IEnumerable<PdfObject>, IEnumerable, IList, ICollection
{
    /// <summary>
    /// Shared empty instance built in the static constructor, with Z(true) applied to it once.
    /// </summary>
    internal static readonly ElementList EmptyReadOnly;

    private readonly List<PdfObject> items;

    private ElementList(int Z)
    {
        items = new List<PdfObject>(Z);
    }

    static ElementList()
    {
        ElementList list = new ElementList(0);
        ((PdfStreamable)list).Z(true);
        EmptyReadOnly = list;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override PdfTypeKind GetNodeKind()
    {
        return PdfTypeKind.Array;
    }

    public override int Count
    {
        get
        {
            return items.Count;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override void SetContext(CopyContext Z)
    {
        if (Z == null)
        {
            return;
        }

        // Only PdfStreamable items receive the context; a null context leaves every item
        // untouched.
        foreach (PdfStreamable item in this.OfType<PdfStreamable>())
        {
            item.SetContext(Z);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal override bool ContainsRenderable()
    {
        // Returns true at the first item that is an SI or a container reporting the same,
        // searching nested arrays recursively; an empty list gives false.
        foreach (PdfObject item in this)
        {
            if (!(item is SI))
            {
                if (!(item is IPdfContainer container) || !container.ContainsRenderable())
                {
                    continue;
                }
            }

            return true;
        }

        return false;
    }

    bool IList.IsFixedSize
    {
        get
        {
            return IsReadOnly;
        }
    }

    object IList.this[int Z]
    {
        get
        {
            return items[Z];
        }
        set
        {
            // A value that is not a PdfObject becomes null here and the typed setter throws
            // ArgumentNullException.
            this[Z] = value as PdfObject;
        }
    }

    public PdfObject this[int Z]
    {
        get
        {
            return items[Z];
        }
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            if (Z < 0 || Z >= Count)
            {
                throw new ArgumentOutOfRangeException("index", Z, "index < 0 || index >= Count");
            }

            // hIFgZ() runs only after both checks pass; the incoming item is attached before the
            // old one is detached.
            hIFgZ();
            value.rIFgZ(this);
            items[Z].rIFgZ(null);
            items[Z] = value;
        }
    }

    public void Add(PdfObject Z)
    {
        hIFgZ();
        Z.rIFgZ(this);
        items.Add(Z);
    }

    public void Clear()
    {
        // Goes through RemoveAt so each removed item gets rIFgZ(null) too.
        while (Count > 0)
        {
            RemoveAt(0);
        }
    }

    internal override PdfObject MapItems(Func<SI, PdfObject> Z)
    {
        // Presized to Count; PdfStreamable items are mapped recursively with the same function,
        // other items are added unchanged.
        ElementList list = CreateWithCapacity(Count);
        foreach (PdfObject item in this.Select(x => x is PdfStreamable streamable ? streamable.MapItems(Z) : x))
        {
            list.Add(item);
        }

        return list;
    }

    public ElementList CopyOf(bool Z)
    {
        return (ElementList)u(Z);
    }

    public ElementList Map(Func<SI, PdfObject> Z)
    {
        return (ElementList)base.Z(Z);
    }

    public bool Contains(PdfObject Z)
    {
        return items.Contains(Z);
    }

    public void CopyTo(PdfObject[] Z, int u)
    {
        items.CopyTo(Z, u);
    }

    public int IndexOf(PdfObject Z)
    {
        return items.IndexOf(Z);
    }

    public void Insert(int Z, PdfObject u)
    {
        if (Z < 0 || Z > Count)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        hIFgZ();
        u.rIFgZ(this);
        items.Insert(Z, u);
    }

    public bool Remove(PdfObject Z)
    {
        int num = IndexOf(Z);
        if (num == -1)
        {
            return false;
        }

        RemoveAt(num);
        return true;
    }

    public void RemoveAt(int Z)
    {
        if (Z < 0 || Z >= Count)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        hIFgZ();
        items[Z].rIFgZ(null);
        items.RemoveAt(Z);
    }

    public override string ToString()
    {
        // Only the first item's kind is shown: three names give Array {Name} [3], an empty list
        // gives Array {} [0].
        return string.Format("Array {{{0}}} [{1}]", (Count == 0) ? string.Empty : this.First().GetNodeKind().ToString(), Count.ToString());
    }

    public IEnumerator<PdfObject> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return items.GetEnumerator();
    }

    int IList.Add(object Z)
    {
        Insert(Count, Z as PdfObject);
        // Insert at Count leaves the new item at Count - 1, the index IList.Add reports.
        return Count - 1;
    }

    bool IList.Contains(object Z)
    {
        return Contains(Z as PdfObject);
    }

    int IList.IndexOf(object Z)
    {
        return IndexOf(Z as PdfObject);
    }

    void IList.Insert(int Z, object u)
    {
        Insert(Z, u as PdfObject);
    }

    void IList.Remove(object Z)
    {
        Remove(Z as PdfObject);
    }

    internal override void Accept(vI Z)
    {
        // Z.y() comes before the items and Z.U() after. Z.Z() goes between neighbours unless the
        // current item's rIFgZ() or the previous item's rIFgu() is true, and never before the
        // first; three items with both false give y, A, Z, B, Z, C, U.
        Z.y();
        PdfObject previous = null;
        for (int i = 0; i < items.Count; i++)
        {
            PdfObject current = items[i];
            if (previous != null && !current.rIFgZ() && !previous.rIFgu())
            {
                Z.Z();
            }

            current.Accept(Z);
            previous = current;
        }

        Z.U();
    }

    public static ElementList Create()
    {
        return new ElementList(0);
    }

    public static ElementList CreateWithCapacity(int Z)
    {
        return new ElementList(Z);
    }

    public static ElementList FromItems<T>(IEnumerable<T> Z) where T : PdfObject
    {
        if (Z == null)
        {
            throw new ArgumentNullException("collection");
        }

        ElementList list = Create();
        foreach (T item in Z)
        {
            PdfStreamable streamable = item as PdfStreamable;
            // An item whose rIFgZ() is already non-null is replaced by its u(true) result before
            // adding.
            list.Add(streamable != null && ((PdfObject)streamable).rIFgZ() != null ? streamable.u(true) : (PdfObject)item);
        }

        return list;
    }

    public static ElementList FromArray<T>(T[] Z) where T : PdfObject
    {
        return FromItems<T>(Z);
    }
}
