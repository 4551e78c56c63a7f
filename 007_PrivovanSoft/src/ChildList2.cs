/*
 * Presents a lazily created NodeList2 of dictionaries as a list of ClonedObject wrappers. The
 * backing list is made only when the first item is appended or inserted. Each stored item is a
 * read-only reference to the item's dictionary, and the item gets a Symbol.Page entry pointing
 * back at the owner. Removing an item clears that back-link, and removing the last item also drops
 * Symbol.Annots from the owner. The Add helpers build an annotation, add it to this list, and only
 * then set its bounds and appearance.
 */
using System;
using System.Collections.Generic;

internal sealed class ChildList2 : DynamicList<ClonedObject>
{
    private protected override IEnumerable<ClonedObject> GetItems()
    {
        // GetOrCreateResult gives null when no backing list exists yet, so enumerating an unbacked
        // list yields nothing instead of failing.
        NodeList2 list = ((DeferredBase)this).GetOrCreateResult() as NodeList2;
        if (list == null)
        {
            yield break;
        }
        // Version and count are captured once, so any change to the list during enumeration is
        // caught on the next step and raised as an invalid-state exception rather than reading
        // shifted or missing entries.
        int expectedVersion = version;
        int count = list.Count;
        for (int index = 0; index < count; index++)
        {
            if (expectedVersion != version || count != list.Count)
            {
                throw ExceptionFactory.InvalidStateDefault();
            }
            // Each entry must read as a dictionary, which is then wrapped through FromDictionary.
            yield return ClonedObject.FromDictionary((HashDictionary)ValueHelpers.GetItem(list, index, ValueKind.Dictionary));
        }
    }

    private protected override ClonedObject GetItemAt(int index)
    {
        // With no backing list, every index is treated as out of range.
        NodeList2 list = ElementExtensions2.AsQhFromOi(this);
        if (list == null)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351747893));
        }
        return ClonedObject.FromDictionary((HashDictionary)ValueHelpers.GetItem(list, index, ValueKind.Dictionary));
    }

    private protected override void AppendItem(ClonedObject item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351747842));
        }
        // An item that already has a parent is rejected, so one item never sits in two lists.
        if (item.GetParent() != null)
        {
            throw ExceptionFactory.InvalidOperationFormatted(new object[]
            {
                EmbeddedStrings.GetString(-1351747851),
                EmbeddedStrings.GetString(-1351747871)
            });
        }
        NodeList2 list = ((DeferredBase)this).GetOrCreateResult() as NodeList2;
        if (list == null)
        {
            // The first append creates the backing list through GetSecondary.
            list = (NodeList2)GetSecondary();
        }
        // The list and the item end up linked both ways: the list holds the item read-only, and
        // the item's Page entry holds the owner read-only.
        list.Add(ElementExtensions2.AsYhElement(item).WithReadOnly(true));
        ElementExtensions2.AsYhElement(item)[Symbol.Page] = ElementExtensions2.AsYhElement((DeferredBase)owner).WithReadOnly(true);
    }

    private protected override void InsertItem(int index, ClonedObject item)
    {
        if (item == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351749373));
        }
        if (item.GetParent() != null)
        {
            throw ExceptionFactory.InvalidOperationFormatted(new object[]
            {
                EmbeddedStrings.GetString(-1351747851),
                EmbeddedStrings.GetString(-1351747871)
            });
        }
        NodeList2 list = ((DeferredBase)this).GetOrCreateResult() as NodeList2;
        if (list == null)
        {
            // With no backing list, 0 is the only valid position, just as it is for an empty list.
            if (index != 0)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749322));
            }
            list = (NodeList2)GetSecondary();
        }
        list.Insert(index, ElementExtensions2.AsYhElement(item).WithReadOnly(true));
        ElementExtensions2.AsYhElement(item)[Symbol.Page] = ElementExtensions2.AsYhElement((DeferredBase)owner).WithReadOnly(true);
    }

    private protected override void RemoveAt2(int index)
    {
        // The item is fetched before it is removed so its Page back-link can still be cleared.
        ClonedObject item = this[index];
        ElementExtensions2.AsYhElement(item).Remove(Symbol.Page);
        NodeList2 list = ElementExtensions2.AsQhFromOi(this);
        list.RemoveAt(index);
        // Emptying the list removes the owner's Annots entry, so no empty entry is left behind.
        if (list.Count == 0)
        {
            ElementExtensions2.AsYhElement((DeferredBase)owner).Remove(Symbol.Annots);
        }
        // A removed KeyNode gets its defaults filled in. A SignatureField also resets the owner's
        // annotation count to 0 through a writable result.
        KeyNode field = item as KeyNode;
        if (field != null)
        {
            field.EnsureDefaults();
            if (field is SignatureField)
            {
                ((ClonableNode)((DeferredBase)owner).GetOrCreateResult()).ValidateWritable().GetAnnotations().SetCount(0);
            }
        }
    }

    public ColorStyle2 AddEllipse(double x, double y, double width, double height)
    {
        // The box starts at offset (x, y) and has the given size. For example, AddEllipse(10, 20,
        // 30, 40) gives a 30 by 40 box at 10, 20.
        BoundingBox bounds = BoundingBox.FromOffsetSize(x, y, new Size2D2(width, height));
        ColorStyle2 annotation = ColorStyle2.CreateDefault();
        // The annotation joins the list before its bounds and styling are set. Release follows the
        // three style calls.
        Add(annotation);
        annotation.SetBounds(bounds);
        annotation.Document().SetBorderWidth(0.0);
        annotation.Document().SetBackgroundColor(PresetVectors.Highlight);
        annotation.Document().SetBorderStyleKind(AlignmentKind2.Dashed);
        annotation.Document().Release();
        return annotation;
    }

    public Annotation2 AddLabel(double x, double y, string text)
    {
        // The label has zero size, so its box is only the point (x, y).
        BoundingBox bounds = BoundingBox.FromOffsetSize(x, y, new Size2D2(0.0, 0.0));
        Annotation2 annotation = Annotation2.CreateDefault();
        ((NamedPropertyBase)annotation).Summary(EmbeddedStrings.GetString(-1351749331));
        Add(annotation);
        annotation.SetFlags(true, 28);
        annotation.SetBounds(bounds);
        // Here the destination is built from text and committed. AddStyledLabel instead wraps the
        // text in a DictionaryBackedMap and assigns it, and the rest of its setup is identical.
        annotation.CreateDestination(text).Commit();
        annotation.Caption().SetIcon(AttachmentIcon.Paperclip);
        annotation.Caption().SetBackgroundColor(new ColorValue(TypedValue.Scalar(), 0.25, 0.333328, 1.0));
        annotation.Caption().Release();
        return annotation;
    }

    public Annotation2 AddStyledLabel(double x, double y, string text)
    {
        BoundingBox bounds = BoundingBox.FromOffsetSize(x, y, new Size2D2(0.0, 0.0));
        DictionaryBackedMap destination = DictionaryBackedMap.FromText(text);
        Annotation2 annotation = Annotation2.CreateDefault();
        ((NamedPropertyBase)annotation).Summary(EmbeddedStrings.GetString(-1351749331));
        Add(annotation);
        annotation.SetFlags(true, 28);
        annotation.SetBounds(bounds);
        annotation.SetDestination(destination);
        annotation.Caption().SetIcon(AttachmentIcon.Paperclip);
        annotation.Caption().SetBackgroundColor(new ColorValue(TypedValue.Scalar(), 0.25, 0.333328, 1.0));
        annotation.Caption().Release();
        return annotation;
    }
}
