/*
 * Presents the form fields under a tree of nested groups as one flat IList in depth-first order:
 * Enumerate yields each PdfFormField child and descends into any other child as a ChildList. Each
 * index-based operation first finds the field at that flat position and then acts on the ChildList
 * returned by that field's Z(), so inserts and removals land at the right nesting level. Count and
 * the indexer re-walk the tree on every call; no size or index is cached. CopyFor and CreateEmpty
 * build whole group dictionaries, and AddToSize updates l9 here and repeats on each ChildList
 * reached through Z().
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

internal sealed class ChildList : PdfWidget, IList<PdfFormField>, ICollection<PdfFormField>, IEnumerable<PdfFormField>, IEnumerable
{
    /// <summary>
    /// Wrapper over this group's direct items, built once in the constructor with this instance and
    /// handed out by Children().
    /// </summary>
    private readonly ItemCollection children;

    private ChildList(ChainedDictionary Z)
      : base(Z)
    {
        children = new ItemCollection(this);
    }

    public int Count
    {
        get
        {
            // Walks the whole tree each time; nested groups contribute only their fields, never
            // themselves.
            return Enumerate(false).Count();
        }
    }

    public PdfFormField this[int Z]
    {
        get
        {
            // A negative index skips the loop and reaches the throw, as does one at or past the
            // end. Z counts down as fields go by, so Z = 2 returns the third flattened field.
            if (Z >= 0)
            {
                foreach (PdfFormField item in this)
                {
                    if (Z-- == 0)
                    {
                        return item;
                    }
                }
            }

            throw new ArgumentOutOfRangeException(ResourceStrings.Z(1309178534));
        }
        set
        {
            // Replacing removes the field at Z and inserts the new one at the same flat index; Z
            // equal to Count just appends, and a negative Z fails in the getter that RemoveAt
            // calls.
            if (Z < Count)
            {
                RemoveAt(Z);
            }

            InsertField(Z, value);
        }
    }

    public ItemCollection Children()
    {
        return children;
    }

    bool ICollection<PdfFormField>.IsReadOnly
    {
        get
        {
            return ((IPdfElement)this).ItemsArray().IsReadOnly;
        }
    }

    void ICollection<PdfFormField>.Add(PdfFormField Z)
    {
        InsertField(Count, Z);
    }

    void IList<PdfFormField>.Insert(int Z, PdfFormField u)
    {
        InsertField(Z, u);
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return Enumerate(true).GetEnumerator();
    }

    internal IEnumerable<PdfFormField> Enumerate(bool Z)
    {
        // Both branches yield the same fields in the same order; the first only also counts fields
        // whose jvc() is not VisibilityKind.epy, and it runs for GetEnumerator calls while
        // CopyContext.Z() is non-zero.
        if (Z && CopyContext.Z() != 0)
        {
            int count = 0;
            foreach (PdfWidget item in Children().EnumerateItems(false))
            {
                if (item is PdfFormField field)
                {
                    if (((PdfStreamable)PdfConverter.Z((IPdfElement)field)).Z().jvc() != VisibilityKind.epy && ++count > int.MaxValue)
                    {
                        throw new CountOverflowException();
                    }

                    yield return field;
                    continue;
                }

                // Every child that is not a PdfFormField is treated as a ChildList and flattened
                // recursively.
                foreach (PdfFormField child in ((ChildList)item).Enumerate(false))
                {
                    if (((PdfStreamable)PdfConverter.Z((IPdfElement)child)).Z().jvc() != VisibilityKind.epy && ++count > int.MaxValue)
                    {
                        throw new CountOverflowException();
                    }

                    yield return child;
                }
            }
        }
        else
        {
            foreach (PdfWidget item in Children().EnumerateItems(false))
            {
                if (item is PdfFormField field)
                {
                    yield return field;
                    continue;
                }

                foreach (PdfFormField child in ((ChildList)item).Enumerate(false))
                {
                    yield return child;
                }
            }
        }
    }

    /// <summary>
    /// Maps a flat index to a group and a local position so the new field becomes the Z-th
    /// flattened field. Example: this holds [A, G] with G = [B, C], flattened A, B, C; Z = 2 finds
    /// C in G at position 1, giving G = [B, X, C]; Z = 3 takes the append branch and gives G = [B,
    /// C, X].
    /// </summary>
    private void InsertField(int Z, PdfFormField u)
    {
        int num = Count;
        if (Z < 0 || Z > num)
        {
            throw new ArgumentOutOfRangeException("index");
        }

        ChildList parent;
        if (Z < num)
        {
            PdfFormField target = Enumerate(false).Skip(Z).First();
            parent = ((PdfWidget)target).Z();
            // PdfConverter.u locates the target by reference among that group's items, so the new
            // field goes directly before the target inside the target's own group.
            Z = PdfConverter.u<PdfWidget>(parent.Children().EnumerateItems(false), new Predicate<PdfWidget>(x => (object)x == target));
        }
        else if (num > 0)
        {
            PdfFormField last = Enumerate(false).Skip(num - 1).First();
            parent = ((PdfWidget)last).Z();
            // Appending goes after the last field within that field's group, hence the + 1, not at
            // the end of this top-level group.
            Z = PdfConverter.u<PdfWidget>(parent.Children().EnumerateItems(false), new Predicate<PdfWidget>(x => (object)x == last)) + 1;
        }
        else
        {
            // With no fields anywhere below, the field goes into this group at position 0.
            parent = this;
        }

        parent.Children().Insert(Z, u);
    }

    /// <summary>
    /// Reads the l9 number of this group's dictionary, adds Z and stores the sum, then repeats on
    /// the ChildList from Z() until that is null; l9 = 3 and Z = 2 stores 5 here.
    /// </summary>
    internal void AddToSize(int Z)
    {
        PdfConverter.Z((IPdfElement)this)[PdfNames.l9] = BI.Z(PdfDictionaryHelper.Z<BI>(PdfConverter.Z((IPdfElement)this), PdfNames.l9, BI.u).Z() + Z);
        base.Z()?.AddToSize(Z);
    }

    public PdfFormField AppendNew()
    {
        return CreateAt(Count);
    }

    public PdfFormField Append(PdfFormField Z)
    {
        return InsertCopy(Count, Z);
    }

    public void Clear()
    {
        // Always removes the current first field until the flattened count is zero; nested groups
        // stay in place, emptied.
        while (Count > 0)
        {
            RemoveAt(0);
        }
    }

    public bool Contains(PdfFormField Z)
    {
        return IndexOf(Z) != -1;
    }

    /// <summary>
    /// Writes from index u in enumeration order; a too-short array throws IndexOutOfRangeException
    /// after earlier slots are filled.
    /// </summary>
    public void CopyTo(PdfFormField[] Z, int u)
    {
        foreach (PdfFormField item in this)
        {
            Z[u++] = item;
        }
    }

    public IEnumerator<PdfFormField> GetEnumerator()
    {
        return Enumerate(true).GetEnumerator();
    }

    public int IndexOf(PdfFormField Z)
    {
        // Matches by reference, not Equals, counting in flattened order; -1 means the field is
        // nowhere beneath this group.
        return PdfConverter.u<PdfFormField>(Enumerate(false), new Predicate<PdfFormField>(((x) => { return (object)x == Z; })));
    }

    public PdfFormField CreateAt(int Z)
    {
        // The new field is inserted as is, so the caller gets back the very instance now in the
        // tree.
        PdfFormField jf = PdfFormField.jbn();
        InsertField(Z, jf);
        return jf;
    }

    public PdfFormField InsertCopy(int Z, PdfFormField u)
    {
        if (u == null)
        {
            throw new ArgumentNullException("value");
        }

        // The copy is made with the context taken from this group's ItemsArray; u itself stays
        // where it was.
        PdfFormField jf = (PdfFormField)u.CopyFor(((PdfStreamable)((IPdfElement)this).ItemsArray()).hIFgZ(), true);
        InsertField(Z, jf);
        // These checks run after InsertField, so any value of the copy that differs from the
        // source once placed in its new group is set back to the source's.
        if (!object.Equals(jf.jzf(), u.jzf()))
        {
            jf.Z(u.jzf());
        }

        if (!object.Equals(((PdfWidget)jf).u(), ((PdfWidget)u).u()))
        {
            jf.u(((PdfWidget)u).u());
        }

        if (jf.jze() != u.jze())
        {
            ((PdfWidget)jf).Z(u.jze());
        }

        return jf;
    }

    /// <summary>
    /// Moves by inserting a copy and removing the original, so the moved field is a new instance.
    /// Moving forward inserts one past u because the original still holds its slot: A, B, C, D with
    /// MoveItem(0, 2) becomes A, B, C, A', D, then B, C, A', D.
    /// </summary>
    public void MoveItem(int Z, int u)
    {
        if (Z != u)
        {
            PdfFormField item = this[Z];
            InsertCopy(u > Z ? u + 1 : u, item);
            // Reference matching removes the original, not the copy just inserted.
            Remove(item);
        }
    }

    public bool Remove(PdfFormField Z)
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
        // Removal goes through the ChildList that the field's Z() returns, which lets flat removal
        // reach nested groups.
        PdfFormField jf = this[Z];
        ((PdfWidget)jf).Z().Children().Remove(jf);
    }

    internal override PdfWidget CopyFor(CopyContext Z, bool u = true)
    {
        ChainedDictionary fi;
        ChainedDictionary fi2;
        // The copy starts from CreateEmpty(false), so only IU, ax and l9 are present before the
        // entries below are carried over.
        ChildList copy = CreateEmpty(false);
        fi2 = PdfConverter.Z((IPdfElement)this);
        fi = PdfConverter.Z((IPdfElement)copy);
        ((PdfStreamable)fi).Z().hIFgZ(Z);
        ChainedDictionary object2 = PdfDictionaryHelper.C(fi2, PdfNames.VR, true, PdfTypeKind.Dictionary) as ChainedDictionary;
        if (object2 != null)
        {
            // Once VR is present, every child copy below gets u = false.
            u = false;
            fi[PdfNames.VR] = ContentResourceLoader.Z((PdfStreamable)object2, Z).hIFgZ(false);
        }

        ElementList object3 = PdfDictionaryHelper.C(fi2, PdfNames.e2, true, PdfTypeKind.Array) as ElementList;
        if (object3 != null)
        {
            fi[PdfNames.e2] = ContentResourceLoader.Z((PdfStreamable)object3, Z).hIFgZ(false);
        }

        ElementList object4 = PdfDictionaryHelper.C(fi2, PdfNames.bg, true, PdfTypeKind.Array) as ElementList;
        if (object4 != null)
        {
            fi[PdfNames.bg] = ContentResourceLoader.Z((PdfStreamable)object4, Z).hIFgZ(false);
        }

        BI object5 = PdfDictionaryHelper.C(fi2, PdfNames.kS, true, PdfTypeKind.Number) as BI;
        if (object5 != null)
        {
            // kS is assigned directly, without passing through ContentResourceLoader like the
            // entries above.
            fi[PdfNames.kS] = object5;
        }

        foreach (PdfWidget item in Children())
        {
            copy.Children().Add(item.CopyFor(Z, u));
        }

        return copy;
    }

    internal static ChildList FromElement(ChainedDictionary Z)
    {
        return PdfConverter.Z<ChildList>((IPdfContainer)Z, () => new ChildList(Z));
    }

    internal static ChildList CreateEmpty(bool Z)
    {
        ChainedDictionary fi = ChainedDictionary.CreateDefault();
        fi.hIFgu();
        // A new group dictionary holds the IU name, an empty ax array and l9 set to BI.u; e2 is
        // added only when Z is true.
        fi[PdfNames.IU] = PdfNames.Cy;
        fi[PdfNames.ax] = ElementList.Create();
        fi[PdfNames.l9] = BI.u;
        if (Z)
        {
            fi[PdfNames.e2] = PdfConverter.knf((IPdfElement)jf.Z(CopyContext.ezo));
        }

        return new ChildList(fi);
    }
}
