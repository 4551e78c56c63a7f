/*
 * Provides three helpers for a document model: an ordering check between two tree nodes that walks
 * their parent chains, a plain holder of per-page data, and a collection of drawing elements for a
 * worksheet. The collection registers each image's property record in the parent book's list and
 * keeps the images and annotations in its own element list. WriteContent later turns the elements
 * into a nested drawing container, splits its serialized bytes into records, and appends them to a
 * record list, followed by queued content objects. Shape ids come from one counter that keeps
 * growing across calls, so the drawing order of images decides their ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;

internal static class NodePathComparer {
    /// <summary>
    /// Walks each node up to its root, recording at every level the collection holding it and its
    /// index there; a stack makes the pops run from the root down. Returns true when first sits at
    /// or before second in that order, and false when the paths split into different collections or
    /// first has the higher index. Example: paths [0,2] and [0,3] give true; [1] and [0,5] give
    /// false.
    /// </summary>
    public static bool IsSameNodePath(TreeNode2 first, TreeNode2 second) {
        if (object.ReferenceEquals(first, second)) {
            return true;
        }
        Stack<NodePathComparer.PathStep> firstPath = new Stack<NodePathComparer.PathStep>();
        Stack<NodePathComparer.PathStep> secondPath;
        NodePathComparer.PathStep firstStep, secondStep;
        for (; first != null && first.Parent() != null; first = first.ParentOwner()) {
            ChildCollection2 collection = first.Parent();
            firstPath.Push(new NodePathComparer.PathStep(){Collection = collection, Index = ((IList)collection).IndexOf(first)});
        }
        secondPath = new Stack<NodePathComparer.PathStep>();
        for (; second != null && second.Parent() != null; second = second.ParentOwner()) {
            ChildCollection2 collection = second.Parent();
            secondPath.Push(new NodePathComparer.PathStep(){Collection = collection, Index = ((IList)collection).IndexOf(second)});
        }
        // A node with no parent collection has an empty path and is ordered against nothing,
        // unless both arguments are the same object.
        if (firstPath.Count == 0 || secondPath.Count == 0) {
            return false;
        }
        while (firstPath.Count > 0 && secondPath.Count > 0) {
            firstStep = firstPath.Pop();
            secondStep = secondPath.Pop();
            // Equal indices send both walks one level deeper; a different collection at this level
            // ends the check as false.
            if (!object.ReferenceEquals(firstStep.Collection, secondStep.Collection) || firstStep.Index > secondStep.Index) {
                return false;
            }
            if (firstStep.Index < secondStep.Index) {
                return true;
            }
        }
        // Reached when one path runs out with every shared level equal, so one node is an ancestor
        // of the other.
        return true;
    }
    /// <summary>
    /// One level of a node path: the owning child collection and the node's index in it.
    /// </summary>
    private sealed class PathStep {
        public ChildCollection2 Collection;
        public int Index;
    }
}
/// <summary>
/// Holds one page's data stream with its index, label and hidden flag; a new entry starts with an
/// empty label, not hidden, and index 0 until SetPageIndex is called.
/// </summary>
internal sealed class PageEntry {
    private int pageIndex;
    private DocumentModel document;
    private Stream dataStream;
    private string label;
    private bool isHidden;
    internal PageEntry(DocumentModel document, Stream dataStream) {
        this.document = document;
        this.SetDataStream(dataStream);
        this.SetLabel(string.Empty);
        this.SetIsHidden(false);
    }
    internal int GetPageIndex() {
        return pageIndex;
    }
    internal void SetPageIndex(int value) {
        pageIndex = value;
    }
    internal DocumentModel GetContext() {
        return this.document;
    }
    public Stream GetDataStream() {
        return this.dataStream;
    }
    public void SetDataStream(Stream value) {
        this.dataStream = value;
    }
    public string GetLabel() {
        return this.label;
    }
    public void SetLabel(string value) {
        this.label = value;
    }
    public bool GetIsHidden() {
        return this.isHidden;
    }
    public void SetIsHidden(bool value) {
        this.isHidden = value;
    }
}
internal sealed class ElementCollection : IEnumerable {
    /// <summary>
    /// Last id handed out by NextId; it is never reset, so ids keep increasing over repeated
    /// WriteContent calls.
    /// </summary>
    private uint lastId;
    private Worksheet worksheet;
    /// <summary>
    /// Records queued by AddContentObject, written after the drawing container in insertion order.
    /// </summary>
    private ArrayList contentObjects = new ArrayList();
    internal ArrayList Elements = new ArrayList();
    internal ElementCollection(Worksheet worksheet) {
        this.worksheet = worksheet;
    }
    /// <summary>
    /// Only BlipRecord elements of the source are carried over, each re-added as a cropped PNG;
    /// annotations are not copied.
    /// </summary>
    internal ElementCollection(Worksheet worksheet, ElementCollection source) : this(worksheet) {
        for (int i = 0; i < source.GetElementCount(); i++) {
            BlipRecord blip = source[i] as BlipRecord;
            if (blip != null) {
                DoubleRect bounds = new DoubleRect(blip.GetOffsetY(), blip.GetSizeX(), blip.GetWidth(), blip.GetHeight());
                this.AddCroppedPng(new MemoryStream(blip.GetOffsetX()), bounds);
            }
        }
    }
    /// <summary>
    /// Returns null for an entry that is not a CellLayout; an index outside the list throws from
    /// ArrayList.
    /// </summary>
    public CellLayout this[int index] {
        get {
            return this.Elements[index] as CellLayout;
        }
    }
    public Worksheet GetDocument() {
        return worksheet;
    }
    public int GetElementCount() {
        return this.Elements.Count;
    }
    /// <summary>
    /// Zero when empty, otherwise the count plus one: three elements give 4.
    /// </summary>
    public uint GetLastElementNumber() {
        if (GetElementCount() <= 0) {
            return 0u;
        }
        return (uint)(GetElementCount() + 1);
    }
    public void WriteContent(RecordList records) {
        if (GetElementCount() == 0) {
            return;
        }
        ContainerRecord2 groupContainer, shapeContainer, drawing;
        int shapeCount = 1;
        KeyedRecord header;
        uint shapeId;
        ContainerRecord group;
        PaddedBlock padding;
        // The count starts at 1 and adds each row of the worksheet's row store that is not a
        // TextRecord2; two such rows give 3, and with none nothing is written.
        foreach (object row in this.GetDocument().GetRowStore()) {
            if (!(row is TextRecord2)) {
                shapeCount++;
            }
        }
        if (shapeCount == 1) {
            return;
        }
        // Builds the record tree: header and group container under the drawing, a shape container
        // under the group container, then padding and a group record carrying the first shape id;
        // each pair is linked from both sides.
        drawing = RecordFactory2.CreateByKind(RecordKind.DgContainer);
        header = new KeyedRecord();
        header.Parent(drawing);
        groupContainer = RecordFactory2.CreateByKind(RecordKind.SpgrContainer);
        ((FlaggedRecord)groupContainer).Parent(drawing);
        shapeContainer = RecordFactory2.CreateByKind(RecordKind.SpContainer);
        ((FlaggedRecord)shapeContainer).Parent(groupContainer);
        padding = new PaddedBlock();
        padding.Parent(shapeContainer);
        shapeId = this.NextId();
        group = new ContainerRecord();
        group.Parent(padding);
        group.Z(shapeId);
        group.Z(true);
        drawing.Parent(header);
        drawing.Parent(groupContainer);
        groupContainer.Parent(shapeContainer);
        shapeContainer.Parent(padding);
        shapeContainer.Parent(group);
        ((FlaggedRecord)shapeContainer).Parent(groupContainer);
        // Images take ids following the group's; the id returned is stored as the header's second
        // word beside the shape count.
        shapeId = this.DrawImages(groupContainer, shapeId);
        header.SetFirstWord((uint)shapeCount);
        header.SetSecondWord(shapeId);
        this.WriteContainer(records, drawing);
        this.WriteContentObjects(records);
    }
    public BlipRecord AddPng(MemoryStream stream) {
        BlipRecord blip = this.AddImage(stream, ImageFormat2.Png);
        blip.Properties().Payload().SetActive(false);
        return blip;
    }
    public BlipRecord AddImage(MemoryStream stream, ImageFormat2 format) {
        return this.AddImageCore(stream, format, false);
    }
    /// <summary>
    /// The property record's payload holds the whole stream's bytes and is appended to the parent
    /// book's list before the BlipRecord is created and added to Elements.
    /// </summary>
    public BlipRecord AddImageCore(MemoryStream stream, ImageFormat2 format, bool active) {
        PropertyRecord properties = new PropertyRecord();
        properties.Kind(format);
        properties.SetLowBits(2);
        properties.Flags((byte)6);
        properties.Payload(new EncodedImageBlock());
        properties.Payload().SetActive(active);
        properties.Payload().Parent(properties);
        properties.Payload().SetBytes(stream.ToArray());
        this.GetDocument().GetParentBook().Z().Add(properties);
        BlipRecord blip = new BlipRecord(this, stream);
        blip.Properties(properties);
        // Decode reads from the stream's current position; if SkiaSharp cannot decode it, it
        // returns null and the Width access throws after the property record was already added to
        // the book.
        SKBitmap bitmap = SKBitmap.Decode(stream);
        blip.SetSizeY(bitmap.Width);
        blip.SetSpacingX(bitmap.Height);
        // OffsetX is the book list's count after the append, the 1-based position of this image's
        // property record: with two records already present it becomes 3.
        blip.SetOffsetX(this.GetDocument().GetParentBook().Z().Count);
        this.Elements.Add(blip);
        return blip;
    }
    public BlipRecord AddCroppedPng(MemoryStream stream, DoubleRect bounds) {
        BlipRecord blip = this.AddCroppedImage(stream, bounds, ImageFormat2.Png);
        blip.Properties().Payload().SetActive(false);
        return blip;
    }
    /// <summary>
    /// The four bounds, truncated toward zero (10.7 becomes 10), overwrite OffsetY, SizeX, SizeY
    /// and SpacingX, replacing the decoded size; AddCroppedPng then marks the payload inactive.
    /// </summary>
    public BlipRecord AddCroppedImage(MemoryStream stream, DoubleRect bounds, ImageFormat2 format) {
        BlipRecord blip = this.AddImageCore(stream, format, true);
        blip.SetOffsetY((int)bounds.Left());
        blip.SetSizeX((int)bounds.Top());
        blip.SetSizeY((int)bounds.Right());
        blip.SetSpacingX((int)bounds.Bottom());
        return blip;
    }
    public TextRecord2 AddAnnotation(ShapeAdapter adapter) {
        TextRecord2 shape = new TextRecord2(this);
        adapter.SetShape(shape);
        this.Elements.Add(shape);
        return shape;
    }
    /// <summary>
    /// There is no duplicate check, so a shape already in Elements is added a second time.
    /// </summary>
    public TextRecord2 AddAnnotationTo(ShapeAdapter adapter, TextRecord2 shape) {
        adapter.SetShape(shape);
        this.Elements.Add(shape);
        return shape;
    }
    public IEnumerator GetEnumerator() {
        return this.Elements.GetEnumerator();
    }
    private void WriteContainer(RecordList records, ContainerRecord2 container) {
        ListGroup group = new ListGroup();
        group.Level(8);
        BinaryBlob record;
        int index;
        byte[] chunk;
        MemoryStream buffer;
        int extraIndex;
        // After serializing at level 8, group holds split offsets in Extras and, per offset,
        // records to follow that chunk in Items; the first data byte is then set to 15.
        byte[] data = container.Serialize(group);
        data[0] = 15;
        int start = 0;
        if (group.Extras().Count > 0) {
            {
                index = 0;
                int length;
                ArrayList attached;
                int count = group.Extras().Count;
                for (; index < count; index++) {
                    int end = (int)group.Extras()[index];
                    attached = (ArrayList)group.Items()[index];
                    length = end - start;
                    chunk = new byte[length];
                    Array.Copy(data, start, chunk, 0, length);
                    // A chunk ending past byte 8224 becomes a type-60 record with a two-byte
                    // length prefix, otherwise a Descriptor. Example: offsets 100 and 9000 give a
                    // 100-byte Descriptor, then a type-60 record of 8902 bytes.
                    if (end > 8224) {
                        buffer = new MemoryStream();
                        buffer.Write(BitConverter.GetBytes((ushort)length), 0, 2);
                        buffer.Write(chunk, 0, chunk.Length);
                        buffer.Position = 0L;
                        record = new BinaryBlob(60, chunk.Length + 2, new BinaryReader(buffer));
                        buffer.Close();
                    } else {
                        record = new Descriptor();
                        (record as Descriptor).SetBytes(chunk);
                    }
                    start = end;
                    records.Add(record);
                    // Records attached to this offset are written right after its chunk.
                    for (extraIndex = 0; extraIndex < attached.Count; extraIndex++) {
                        BinaryBlob extra = (BinaryBlob)attached[extraIndex];
                        records.Add(extra);
                    }
                }
            }
            return;
        }
        // Without split offsets the whole serialized container is one Descriptor.
        record = new Descriptor();
        (record as Descriptor).SetBytes(data);
        records.Add(record);
    }
    private void WriteContentObjects(RecordList records) {
        for (int i = 0; i < this.contentObjects.Count; i++) {
            GlyphTableRecord contentObject = (GlyphTableRecord)this.contentObjects[i];
            records.Add(contentObject);
        }
    }
    /// <summary>
    /// Each image is drawn with the id current at its turn, then a fresh id is taken; non-image
    /// elements are skipped and consume no id.
    /// </summary>
    private uint DrawImages(ContainerRecord2 container, uint id) {
        foreach (CellLayout element in this.Elements) {
            if (element is BlipRecord) {
                element.Draw(container, id);
                id = this.NextId();
            }
        }
        return id;
    }
    /// <summary>
    /// Pre-increments, so the first id handed out is 1.
    /// </summary>
    private uint NextId() {
        lastId++;
        return lastId;
    }
    internal void AddContentObject(GlyphTableRecord contentObject) {
        this.contentObjects.Add(contentObject);
    }
    /// <summary>
    /// Later elements shift down one index; RemoveElement below does nothing for an element not in
    /// the list.
    /// </summary>
    internal void RemoveElementAt(int index) {
        this.Elements.RemoveAt(index);
    }
    internal void RemoveElement(CellLayout element) {
        this.Elements.Remove(element);
    }
}
