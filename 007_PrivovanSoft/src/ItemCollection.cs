using System;
using System.Collections.Generic;
using System.Linq;

[System.Runtime.InteropServices.ComVisible(false)]
internal sealed class ItemCollection : ItemList<PdfWidget>, System.Collections.IList, System.Collections.ICollection, System.Collections.IEnumerable, IList<PdfWidget>, ICollection<PdfWidget>, IEnumerable<PdfWidget>
{
    private readonly ChildList owner;

    internal ItemCollection(ChildList owner)
    {
        this.owner = owner;
    }

    internal override IPdfContainer ItemsArray => (ElementList)PdfDictionaryHelper.C(PdfConverter.Z((IPdfElement)owner), PdfNames.ax, new PdfTypeKind[] { PdfTypeKind.Array });

    private protected override IEnumerable<PdfWidget> GetItems() => this.EnumerateItems(true);

    internal IEnumerable<PdfWidget> EnumerateItems(bool recursive)
    {
        ElementList itemsArray = (ElementList)((IPdfElement)this).xXFgZ();
        int version = this.hlw;
        int count = itemsArray.Count;
        // The counting pass runs only when CopyContext.Z() is not zero.
        if (recursive && (int)CopyContext.Z() != 0)
        {
            int counter = 0;
            for (int index = 0; index < count; index++)
            {
                if (version != this.hlw || count != itemsArray.Count)
                    throw ErrorFactory.luc();
                PdfWidget item = PdfWidget.Z((ChainedDictionary)PdfArrayHelper.Z(itemsArray, index, new PdfTypeKind[] { PdfTypeKind.Dictionary }));
                PdfFormField field = item as PdfFormField;
                if (field != null)
                {
                    if (((PdfStreamable)PdfConverter.Z((IPdfElement)field)).Z().jvc() != VisibilityKind.Hidden)
                    {
                        counter = counter + 1;
                        // A counter of type int can never exceed int.MaxValue, so this check never
                        // fires.
                        if (counter > int.MaxValue)
                            throw new CountOverflowException();
                    }
                }
                else
                {
                    // A subtree adds all of its non-hidden form fields at once, which it gets by
                    // enumerating it without recursion.
                    counter += ((ChildList)item).Enumerate(false).OfType<PdfFormField>().Count(child => ((PdfStreamable)PdfConverter.Z((IPdfElement)child)).Z().jvc() != VisibilityKind.Hidden);
                    if (counter > int.MaxValue)
                        throw new CountOverflowException();
                }
                yield return item;
            }
        }
        else
        {
            for (int index = 0; index < count; index++)
            {
                if (version != this.hlw || count != itemsArray.Count)
                    throw ErrorFactory.luc();
                yield return PdfWidget.Z((ChainedDictionary)PdfArrayHelper.Z(itemsArray, index, new PdfTypeKind[] { PdfTypeKind.Dictionary }));
            }
        }
    }

    /// <summary>
    /// When the context flag is zero, items are read straight from the array and the base lookup is
    /// bypassed.
    /// </summary>
    private protected override PdfWidget GetItemAt(int index) => (int)CopyContext.Z() == 0 ? PdfWidget.Z((ChainedDictionary)PdfArrayHelper.Z(PdfConverter.Z((IPdfArrayElement)this), index, new PdfTypeKind[] { PdfTypeKind.Dictionary })) : base.GetItemAt(index);

    private protected override void SetItemAt(int index, PdfWidget item)
    {
        if (item == null)
            throw new ArgumentNullException(ResourceStrings.Z(1309178716));
        // An item that already has a parent is rejected, so one widget never appears in two
        // collections.
        if (item.Z() != null)
            throw ErrorFactory.ltt(item.GetType().Name, ResourceStrings.Z(1309178711));
        PdfConverter.Z((IPdfArrayElement)this).Insert(index, PdfConverter.Z((IPdfElement)item).hIFgZ(true));
        // The parent link is set after the array insert, so both sides of the link point at the
        // same owner.
        PdfConverter.Z((IPdfElement)item)[PdfNames.My] = PdfConverter.Z((IPdfElement)this.owner).hIFgZ(true);
        ChildList parent = this.owner;
        ChildList child = item as ChildList;
        // The owner's size grows by the number of entries in a subtree, or by 1 for a single
        // widget.
        parent.AddToSize((child != null) ? child.Enumerate(false).Count() : 1);
    }

    private protected override void RemoveItemAt(int index)
    {
        // The item is read before it is removed, so its parent link can be cleared and its size
        // taken off the owner.
        PdfWidget item = this.GetItemAt(index);
        PdfConverter.Z((IPdfElement)item).Remove(PdfNames.My);
        PdfConverter.Z((IPdfArrayElement)this).RemoveAt(index);
        ChildList parent = this.owner;
        ChildList child = item as ChildList;
        parent.AddToSize(child != null ? -child.Enumerate(false).Count() : -1);
    }

    /// <summary>Creates a new form field and appends it to this collection.</summary>
    /// <returns>The new form field.</returns>
    public PdfFormField AddNewItem()
    {
        return this.InsertNewItem(this.Count);
    }

    /// <summary>Creates a new form field and inserts it at a given position.</summary>
    /// <param name="index">The position of the new form field.</param>
    /// <returns>The new form field.</returns>
    public PdfFormField InsertNewItem(int index)
    {
        PdfFormField field = PdfFormField.jbn();
        Insert(index, field);
        return field;
    }

    /// <summary>Creates a new, empty subtree and appends it to this collection.</summary>
    /// <returns>The new subtree.</returns>
    public ChildList AddSubtree()
    {
        return InsertSubtree(this.Count);
    }

    /// <summary>Creates a new, empty subtree and inserts it at a given position.</summary>
    /// <param name="index">The position of the new subtree.</param>
    /// <returns>The new subtree.</returns>
    public ChildList InsertSubtree(int index)
    {
        ChildList subtree = ChildList.CreateEmpty(false);
        Insert(index, subtree);
        return subtree;
    }

    /// <summary>Appends a copy of a given item to this collection.</summary>
    /// <param name="item">The item to copy.</param>
    /// <returns>The copy that was added.</returns>
    public PdfWidget AddItem(PdfWidget item) => this.InsertItem(this.Count, item);

    /// <summary>Inserts a copy of a given item at a given position.</summary>
    /// <param name="index">The position of the copy.</param>
    /// <param name="item">The item to copy.</param>
    /// <returns>The copy that was inserted.</returns>
    public PdfWidget InsertItem(int index, PdfWidget item)
    {
        if (item == null)
            throw new ArgumentNullException(ResourceStrings.Z(1309434504));
        // The copy is made for this collection's document before it is inserted.
        PdfWidget copy = item.CopyFor(((PdfStreamable)((IPdfElement)this).xXFgZ()).hIFgZ(), true);
        Insert(index, copy);
        // After the copy is inserted, these three properties are set again from the source
        // wherever they differ.
        if (!object.Equals((object)copy.jzf(), (object)item.jzf()))
            copy.Z(item.jzf());
        if (!object.Equals((object)copy.u(), (object)item.u()))
            copy.u(item.u());
        if (copy.jze() != item.jze())
            copy.Z(item.jze());
        return copy;
    }
}
