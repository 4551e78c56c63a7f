/*
 * Wraps a PDF dictionary describing a file, exposing its relationship kind, description,
 * platform-specific names, content streams, thumbnail and flags as get/set method pairs over keys
 * in that dictionary. An owning list of Edge items refreshes its PathBuilder4 owner before each
 * change, and a node type keeps string properties in PropertyStore. A one-direction stream XORs
 * data with an AES counter keystream while feeding ciphertext to HMAC-SHA1. On write it holds back
 * up to one block so the final block is finished only at Close, after which ComputeTag yields a
 * 10-byte tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;

internal sealed partial class DictionaryBackedMap : DeferredBase
{
    /// <summary>
    /// Wrapped dictionary; every accessor reads or writes it directly.
    /// </summary>
    private readonly HashDictionary dictionary;
    private readonly SettingsDictionary settings;
    private readonly EntryCollection entries;

    /// <summary>
    /// Marks the dictionary as owned by this wrapper before building the entries and settings views
    /// over it; within this class, Wrap and CreateEmpty call it.
    /// </summary>
    private DictionaryBackedMap(HashDictionary dictionary)
    {
        this.dictionary = dictionary;
        ((TreeNodeBase)this.dictionary).Owner(this);
        this.entries = new EntryCollection(this);
        this.settings = new SettingsDictionary(this.dictionary);
    }
    internal override TreeNodeBase GetOrCreateResult()
    {
        return this.dictionary;
    }
    /// <summary>
    /// A missing value, Symbol.KU, or any name not listed all map to Unspecified.
    /// </summary>
    public ItemKind ResolveValue()
    {
        Symbol relationship = (Symbol)DictionaryChain.GetResolvedValue(this.dictionary, Symbol.UA, true, new ValueKind[] { ValueKind.Name });
        if (relationship == null || Symbol.KU.Equals(relationship))
        {
            return ItemKind.Unspecified;
        }
        if (Symbol.dC.Equals(relationship))
        {
            return ItemKind.FormData;
        }
        if (Symbol.Ig.Equals(relationship))
        {
            return ItemKind.Data;
        }
        if (Symbol.EA.Equals(relationship))
        {
            return ItemKind.Source;
        }
        if (Symbol.tw.Equals(relationship))
        {
            return ItemKind.Schema;
        }
        if (Symbol.jB.Equals(relationship))
        {
            return ItemKind.EncryptedPayload;
        }
        if (Symbol.mn.Equals(relationship))
        {
            return ItemKind.Alternative;
        }
        if (Symbol.gS.Equals(relationship))
        {
            return ItemKind.Supplement;
        }
        return ItemKind.Unspecified;
    }
    /// <summary>
    /// Inverse of ResolveValue; Unspecified or any unlisted value removes Symbol.UA. Source can be
    /// read but not written: asking for it throws NotSupportedException and leaves the dictionary
    /// unchanged.
    /// </summary>
    public void Kind(ItemKind kind)
    {
        switch (kind)
        {
            case ItemKind.FormData:
                this.dictionary[Symbol.UA] = Symbol.dC;
                break;
            case ItemKind.Data:
                this.dictionary[Symbol.UA] = Symbol.Ig;
                break;
            case ItemKind.Schema:
                this.dictionary[Symbol.UA] = Symbol.tw;
                break;
            case ItemKind.EncryptedPayload:
                this.dictionary[Symbol.UA] = Symbol.jB;
                // Creates a child under Symbol.VB from TypedEntry.CreateDefault only if GetChild
                // finds none, so an existing child is kept.
                if (this.GetChild() == null)
                {
                    this.dictionary[Symbol.VB] = ElementExtensions2.AsYhElement(TypedEntry.CreateDefault());
                }
                break;
            case ItemKind.Alternative:
                this.dictionary[Symbol.UA] = Symbol.mn;
                break;
            case ItemKind.Supplement:
                this.dictionary[Symbol.UA] = Symbol.gS;
                break;
            case ItemKind.Source:
                throw ExceptionFactory.NotSupportedFormatted(new object[] { "Linearized PDF cannot be edited", "Use 'PdfFocus.LinearizePdf' method after editing" });
            default:
                this.dictionary.Remove(Symbol.UA);
                break;
        }
    }
    public string Label()
    {
        StringValue description = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.Tg, true, new ValueKind[] { ValueKind.String }) as StringValue;
        if (description == null)
        {
            return null;
        }
        return description.ToString();
    }
    /// <summary>
    /// Null or empty removes the key, so Label() then returns null rather than an empty string.
    /// </summary>
    public void Label(string label)
    {
        if (string.IsNullOrEmpty(label))
        {
            this.dictionary.Remove(Symbol.Tg);
        }
        else
        {
            this.dictionary[Symbol.Tg] = StringValue.Z(label);
        }
    }
    /// <summary>
    /// Looks in the Symbol.XB dictionary for a stream under Symbol.AU, then Symbol.eT, then three
    /// keys in host-OS order: macOS F0, tB, PU; Linux PU, tB, F0; otherwise tB, F0, PU. Returns the
    /// first found, or null when XB is absent or no key holds a stream.
    /// </summary>
    public EntryProperties OpenContent()
    {
        HashDictionary files = (HashDictionary)DictionaryChain.GetResolvedValue(this.dictionary, Symbol.XB, true, new ValueKind[] { ValueKind.Dictionary });
        if (files == null)
        {
            return null;
        }
        PdfStreamObject unicodeStream = DictionaryChain.GetResolvedValue(files, Symbol.AU, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
        if (unicodeStream != null)
        {
            return EntryProperties.Wrap(unicodeStream.GetDictionary());
        }
        PdfStreamObject fileStream = DictionaryChain.GetResolvedValue(files, Symbol.eT, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
        if (fileStream != null)
        {
            return EntryProperties.Wrap(fileStream.GetDictionary());
        }
        if (FontSources.IsMacOs())
        {
            PdfStreamObject macStream = DictionaryChain.GetResolvedValue(files, Symbol.F0, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
            if (macStream != null)
            {
                return EntryProperties.Wrap(macStream.GetDictionary());
            }
            PdfStreamObject dosStream = DictionaryChain.GetResolvedValue(files, Symbol.tB, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
            if (dosStream != null)
            {
                return EntryProperties.Wrap(dosStream.GetDictionary());
            }
            PdfStreamObject unixStream = DictionaryChain.GetResolvedValue(files, Symbol.PU, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
            if (unixStream != null)
            {
                return EntryProperties.Wrap(unixStream.GetDictionary());
            }
        }
        else if (FontSources.IsLinux())
        {
            PdfStreamObject unixStream = DictionaryChain.GetResolvedValue(files, Symbol.PU, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
            if (unixStream != null)
            {
                return EntryProperties.Wrap(unixStream.GetDictionary());
            }
            PdfStreamObject dosStream = DictionaryChain.GetResolvedValue(files, Symbol.tB, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
            if (dosStream != null)
            {
                return EntryProperties.Wrap(dosStream.GetDictionary());
            }
            PdfStreamObject macStream = DictionaryChain.GetResolvedValue(files, Symbol.F0, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
            if (macStream != null)
            {
                return EntryProperties.Wrap(macStream.GetDictionary());
            }
        }
        else
        {
            PdfStreamObject dosStream = DictionaryChain.GetResolvedValue(files, Symbol.tB, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
            if (dosStream != null)
            {
                return EntryProperties.Wrap(dosStream.GetDictionary());
            }
            PdfStreamObject macStream = DictionaryChain.GetResolvedValue(files, Symbol.F0, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
            if (macStream != null)
            {
                return EntryProperties.Wrap(macStream.GetDictionary());
            }
            PdfStreamObject unixStream = DictionaryChain.GetResolvedValue(files, Symbol.PU, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
            if (unixStream != null)
            {
                return EntryProperties.Wrap(unixStream.GetDictionary());
            }
        }
        return null;
    }
    /// <summary>
    /// Resolves Symbol.VB on every call, so changes made to the dictionary show at once; null when
    /// absent or not a dictionary.
    /// </summary>
    public TypedEntry GetChild()
    {
        HashDictionary child = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.VB, true, new ValueKind[] { ValueKind.Dictionary }) as HashDictionary;
        if (child != null)
        {
            return TypedEntry.Wrap(child);
        }
        return null;
    }
    public bool IsMarked()
    {
        // Any value other than Symbol.QU, including a missing key, reads as false.
        return Symbol.QU.Equals(DictionaryChain.GetValueOrDefault<Symbol>(this.dictionary, Symbol.xn, Symbol.Empty));
    }
    public void IsMarked(bool marked)
    {
        if (marked)
        {
            this.dictionary[Symbol.xn] = Symbol.QU;
        }
        else
        {
            this.dictionary.Remove(Symbol.xn);
        }
    }
    public bool IsPinned()
    {
        // A missing Symbol.Ud entry reads as false; the setter removes the key rather than storing
        // false.
        return DictionaryChain.GetValueOrDefault<BooleanValue>(this.dictionary, Symbol.Ud, BooleanValue.GetFalse()).GetValue();
    }
    public void IsPinned(bool pinned)
    {
        if (pinned)
        {
            this.dictionary[Symbol.Ud] = BooleanValue.GetTrue();
        }
        else
        {
            this.dictionary.Remove(Symbol.Ud);
        }
    }
    /// <summary>
    /// Same key priority as OpenContent but over string entries of this dictionary; Symbol.AU is
    /// converted through jlh, the others with the CMapType.u() encoding. Null when no name is
    /// present.
    /// </summary>
    public string FilePath()
    {
        StringValue unicodeName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.AU, true, new ValueKind[] { ValueKind.String }) as StringValue;
        if (unicodeName != null)
        {
            return StringValue.Z(unicodeName.jlh());
        }
        StringValue fileName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.eT, true, new ValueKind[] { ValueKind.String }) as StringValue;
        if (fileName != null)
        {
            return fileName.Z(CMapType.u());
        }
        if (FontSources.IsMacOs())
        {
            StringValue macName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.F0, true, new ValueKind[] { ValueKind.String }) as StringValue;
            if (macName != null)
            {
                return macName.Z(CMapType.u());
            }
            StringValue dosName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.tB, true, new ValueKind[] { ValueKind.String }) as StringValue;
            if (dosName != null)
            {
                return dosName.Z(CMapType.u());
            }
            StringValue unixName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.PU, true, new ValueKind[] { ValueKind.String }) as StringValue;
            if (unixName != null)
            {
                return unixName.Z(CMapType.u());
            }
        }
        else if (FontSources.IsLinux())
        {
            StringValue unixName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.PU, true, new ValueKind[] { ValueKind.String }) as StringValue;
            if (unixName != null)
            {
                return unixName.Z(CMapType.u());
            }
            StringValue dosName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.tB, true, new ValueKind[] { ValueKind.String }) as StringValue;
            if (dosName != null)
            {
                return dosName.Z(CMapType.u());
            }
            StringValue macName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.F0, true, new ValueKind[] { ValueKind.String }) as StringValue;
            if (macName != null)
            {
                return macName.Z(CMapType.u());
            }
        }
        else
        {
            StringValue dosName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.tB, true, new ValueKind[] { ValueKind.String }) as StringValue;
            if (dosName != null)
            {
                return dosName.Z(CMapType.u());
            }
            StringValue macName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.F0, true, new ValueKind[] { ValueKind.String }) as StringValue;
            if (macName != null)
            {
                return macName.Z(CMapType.u());
            }
            StringValue unixName = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.PU, true, new ValueKind[] { ValueKind.String }) as StringValue;
            if (unixName != null)
            {
                return unixName.Z(CMapType.u());
            }
        }
        return null;
    }
    /// <summary>
    /// Writes the path as text under Symbol.AU and as hexadecimal bytes in the CMapType.Z()
    /// encoding under Symbol.eT, then removes the three platform keys so the getter cannot fall
    /// back to an older name.
    /// </summary>
    public void FilePath(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentNullException("FileName");
        }
        this.dictionary[Symbol.AU] = StringValue.Z(path);
        this.dictionary[Symbol.eT] = StringValue.Z(EncodingExtensions.GetBytes(CMapType.Z(), path), StringFormat.Hexadecimal);
        this.dictionary.Remove(Symbol.tB);
        this.dictionary.Remove(Symbol.F0);
        this.dictionary.Remove(Symbol.PU);
    }
    public SettingsDictionary GetStorage()
    {
        return this.settings;
    }
    /// <summary>
    /// Locates this wrapper's key in the map from nce(), reads an integer from a key shaped like
    /// &lt;n&gt;, and returns the set in the parent dictionary whose GetIndex equals n; any missing
    /// link gives null.
    /// </summary>
    public PropertySet FindParent()
    {
        if (((ClonableNode)this.dictionary).ValidateWritable() == null || ((ClonableNode)this.dictionary).ValidateWritable().ncn() == null)
        {
            return null;
        }
        HashDictionary parent = ((ClonableNode)this.dictionary).ValidateWritable().ncn().lyk();
        if (parent == null)
        {
            return null;
        }
        // FirstOrDefault yields a default pair when no value is this wrapper; comparing with
        // default detects that.
        KeyValuePair<StringValue, DictionaryBackedMap> entry = ((ClonableNode)this.dictionary).ValidateWritable().nce().FirstOrDefault(pair => pair.Value == this);
        if (entry.Equals(default(KeyValuePair<StringValue, DictionaryBackedMap>)))
        {
            return null;
        }
        int? index = null;
        // Leading spaces are trimmed; for " <12>" the text between < and the first > is "12", so
        // index is 12. Other shapes or non-numeric text like <a> give null.
        string key = entry.Key.ToString().TrimStart();
        if (key.StartsWith("<"))
        {
            int end = key.IndexOf('>');
            if (end > 0 && int.TryParse(key.Substring(1, end - 1), out int value))
            {
                index = value;
            }
        }
        if (!index.HasValue)
        {
            return null;
        }
        return PropertySet.Wrap(parent).Enumerate(false).FirstOrDefault(set => set.GetIndex() == index);
    }
    public ListBase<KeyValuePair<StringValue, EntryProperties>> Entries()
    {
        return this.entries;
    }
    public ImageResource Preview()
    {
        PdfStreamObject thumbnail = DictionaryChain.GetResolvedValue(this.dictionary, Symbol.Qw, true, new ValueKind[] { ValueKind.Stream }) as PdfStreamObject;
        if (thumbnail == null)
        {
            return null;
        }
        return ImageResource.Z(thumbnail);
    }
    public void Preview(ImageResource preview)
    {
        if (preview == null)
        {
            this.dictionary.Remove(Symbol.Qw);
        }
        else
        {
            this.dictionary[Symbol.Qw] = ((ClonableNode)ElementExtensions2.AsYhElement(preview)).GetEmpty();
        }
    }
    /// <summary>
    /// Requires existing content, else InvalidOperationException. The new EntryProperties is added
    /// to Entries under name and returned for the caller to fill.
    /// </summary>
    public EntryProperties AddEntry(StringValue name)
    {
        if (name == null)
        {
            throw new ArgumentNullException("fileName");
        }
        if (this.OpenContent() == null)
        {
            throw new InvalidOperationException("Create embedded file stream through 'Pdf.Attachments'");
        }
        EntryProperties entry = EntryProperties.CreateNew();
        this.Entries().Add(new KeyValuePair<StringValue, EntryProperties>(name, entry));
        return entry;
    }
    /// <summary>
    /// Reuses the Symbol.XB dictionary but clears it first, so streams under AU or the platform
    /// keys are dropped and only the new content under Symbol.eT remains.
    /// </summary>
    private void AttachContent(EntryProperties content)
    {
        HashDictionary files = (HashDictionary)DictionaryChain.GetResolvedValue(this.dictionary, Symbol.XB, true, new ValueKind[] { ValueKind.Dictionary });
        if (files == null)
        {
            files = HashDictionary.CreateDefault();
            this.dictionary[Symbol.XB] = files;
        }
        else
        {
            files.Clear();
        }
        files[Symbol.eT] = ((ClonableNode)ElementExtensions2.AsYhElement(content).GetEmpty()).GetEmpty();
    }
    public EntryProperties CreateContent()
    {
        EntryProperties content = EntryProperties.CreateNew();
        this.AttachContent(content);
        return content;
    }
    /// <summary>
    /// Copies the whole file into new content before attaching it, so failing to open or read the
    /// file leaves existing content untouched.
    /// </summary>
    public EntryProperties ImportFile(string path)
    {
        using (FileStream file = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            EntryProperties content = EntryProperties.CreateNew();
            using (Stream output = content.OpenWrite(true))
            {
                file.CopyTo(output);
            }
            this.AttachContent(content);
            return content;
        }
    }
    /// <summary>
    /// Creates an empty Symbol.VB dictionary when none exists, then sets its type name and clears
    /// its subtype on a freshly wrapped child each time.
    /// </summary>
    public TypedEntry SetAlternate(string typeName)
    {
        if (this.GetChild() == null)
        {
            this.dictionary[Symbol.VB] = HashDictionary.CreateDefault();
        }
        this.GetChild().SetTypeName(typeName);
        this.GetChild().SetSubtypeName(null);
        return this.GetChild();
    }
    /// <summary>
    /// Shows the resolved file name, which may be null.
    /// </summary>
    public override string ToString()
    {
        return this.FilePath();
    }
    /// <summary>
    /// Goes through ElementExtensions2.GetOrCreate with the constructor as factory.
    /// </summary>
    internal static DictionaryBackedMap Wrap(HashDictionary dictionary)
    {
        return ElementExtensions2.GetOrCreate<DictionaryBackedMap>(dictionary, () => new DictionaryBackedMap(dictionary));
    }
    /// <summary>
    /// Stores only the file-name part, imports the bytes, and copies length, creation and
    /// last-write times from FileInfo onto the content. The string AttributeValues.Z derives from
    /// the extension becomes the content's Name unless it equals AttributeValues.p.
    /// </summary>
    internal static DictionaryBackedMap FromFile(string path)
    {
        if (string.IsNullOrEmpty(path))
        {
            throw new ArgumentNullException("path");
        }
        DictionaryBackedMap map = DictionaryBackedMap.CreateEmpty();
        map.FilePath(System.IO.Path.GetFileName(path));
        EntryProperties content = map.ImportFile(path);
        FileInfo info = new FileInfo(path);
        content.Created((int)info.Length);
        content.Created((DateTimeOffset)info.CreationTime);
        content.Modified((DateTimeOffset)info.LastWriteTime);
        string mimeType = AttributeValues.Z(System.IO.Path.GetExtension(path));
        if (!string.Equals(mimeType, AttributeValues.p))
        {
            content.Name(mimeType);
        }
        return map;
    }
    /// <summary>
    /// Only Symbol.IU is set; there is no name or content until FilePath and CreateContent or
    /// ImportFile run.
    /// </summary>
    internal static DictionaryBackedMap CreateEmpty()
    {
        HashDictionary dictionary = HashDictionary.CreateDefault();
        dictionary.GetFrameOrDefault();
        dictionary[Symbol.IU] = Symbol.ET;
        return new DictionaryBackedMap(dictionary);
    }
}
/// <summary>
/// Each item records this collection as owner, and only unowned items can be added, so an item sits
/// in one collection at a time. Each mutation calls Refresh on the owner before changing the list.
/// </summary>
internal sealed class ItemCollection5 : System.Collections.Generic.IList<Edge>, System.Collections.Generic.ICollection<Edge>, System.Collections.Generic.IEnumerable<Edge>, System.Collections.IEnumerable
{
    private readonly PathBuilder4 owner;
    private readonly List<Edge> items;
    internal ItemCollection5(PathBuilder4 owner)
    {
        this.owner = owner;
        this.items = new List<Edge>();
    }
    internal PathBuilder4 GetOwner()
    {
        return this.owner;
    }
    public int Count
    {
        get
        {
            return this.items.Count;
        }
    }
    /// <summary>
    /// True only when the owner's last descendant is a Document3 whose CannotWrite is true.
    /// </summary>
    bool System.Collections.Generic.ICollection<Edge>.IsReadOnly
    {
        get
        {
            Document3 document = ((LayoutNode3)this.GetOwner()).Descendants(false).LastOrDefault() as Document3;
            return document != null && document.CannotWrite();
        }
    }
    public Edge this[int index]
    {
        get
        {
            return this.items[index];
        }
        // The value must be unowned, so reassigning the item already in this slot throws; the old
        // item's owner is cleared before the new one is stored.
        set
        {
            if (value == null)
            {
                throw new ArgumentNullException();
            }
            if (value.Owner() != null)
            {
                throw ExceptionFactory.InvalidOperationFormatted(new object[] { "Documents can't vibrate between different collections", "Remove item from existing collection" });
            }
            ((LayoutNode3)this.GetOwner()).Refresh();
            this.items[index].Owner(null);
            value.Owner(this);
            this.items[index] = value;
        }
    }
    public void Add(Edge item)
    {
        this.Insert(this.Count, item);
    }
    public void Insert(int index, Edge item)
    {
        if (item == null)
        {
            throw new ArgumentNullException();
        }
        if (item.Owner() != null)
        {
            throw ExceptionFactory.InvalidOperationFormatted(new object[] { "Documents can't vibrate between different collections", "Remove item from existing collection" });
        }
        ((LayoutNode3)this.GetOwner()).Refresh();
        item.Owner(this);
        this.items.Insert(index, item);
    }
    public void RemoveAt(int index)
    {
        ((LayoutNode3)this.GetOwner()).Refresh();
        this[index].Owner(null);
        this.items.RemoveAt(index);
    }
    /// <summary>
    /// Refresh runs even when the item is absent; the owner is cleared only after a real removal.
    /// </summary>
    public bool Remove(Edge item)
    {
        ((LayoutNode3)this.GetOwner()).Refresh();
        if (this.items.Remove(item))
        {
            item.Owner(null);
            return true;
        }
        return false;
    }
    public void Clear()
    {
        // An empty list returns before Refresh, so the owner is not notified.
        if (this.Count == 0)
        {
            return;
        }
        ((LayoutNode3)this.GetOwner()).Refresh();
        foreach (Edge edge in this.items)
        {
            edge.Owner(null);
        }
        this.items.Clear();
    }
    public bool Contains(Edge item)
    {
        return this.items.Contains(item);
    }
    public int IndexOf(Edge item)
    {
        return this.items.IndexOf(item);
    }
    public void CopyTo(Edge[] array, int arrayIndex)
    {
        this.items.CopyTo(array, arrayIndex);
    }
    IEnumerator IEnumerable.GetEnumerator()
    {
        return this.items.GetEnumerator();
    }
    public System.Collections.Generic.IEnumerator<Edge> GetEnumerator()
    {
        return this.items.GetEnumerator();
    }
    /// <summary>
    /// Transforms edges in place: each style value point and every child segment, replaced by a new
    /// PathSegment. When ocr() is true it is rebuilt from the transformed u(), C() and Z() values,
    /// otherwise from the transformed Z() alone; Refresh is not called.
    /// </summary>
    public void ApplyTransform(Matrix2D matrix)
    {
        foreach (Edge edge in this.items)
        {
            edge.SetStyleValue(matrix.TransformPoint(edge.GetStyleValue()));
            for (int index = 0; index < edge.GetChildren().Count; index++)
            {
                PathSegment segment = edge.GetChildren()[index];
                edge.GetChildren()[index] = segment.ocr() ? new PathSegment(matrix.TransformPoint(segment.u()), matrix.TransformPoint(segment.C()), matrix.TransformPoint(segment.Z())) : new PathSegment(matrix.TransformPoint(segment.Z()));
            }
        }
    }
}
/// <summary>
/// Node created under KeyNames.wA whose string properties live in PropertyStore under PropertyKeys
/// entries; Caption reads through PropertyStore.u, the others through PropertyStore.Z, and every
/// setter passes false as the last argument.
/// </summary>
internal sealed class DocumentInfo2 : NodeBase3, ElementNode, StyledNode, IMeasurable, CompletionOption, EventTarget, ITextSerializer, IParentNode, IVersioned, IAnchor, IDescribed
{
    public DocumentInfo2(DocumentContext context, string name = null) : base(context, KeyNames.wA, name, ElementFlags2.Default)
    {
    }
    [SpecialName]
    public string Caption()
    {
        return PropertyStore.u(this, PropertyKeys.i);
    }
    [SpecialName]
    public void Caption(string value)
    {
        PropertyStore.Z(this, PropertyKeys.i, value, false);
    }
    [SpecialName]
    public string Description9()
    {
        return PropertyStore.Z(this, PropertyKeys.q);
    }
    [SpecialName]
    public void Description(string value)
    {
        PropertyStore.Z(this, PropertyKeys.q, value, false);
    }
    [SpecialName]
    public string Notes()
    {
        return PropertyStore.Z(this, PropertyKeys.x);
    }
    [SpecialName]
    public void Notes(string value)
    {
        PropertyStore.Z(this, PropertyKeys.x, value, false);
    }
    [SpecialName]
    public string Location()
    {
        return PropertyStore.Z(this, PropertyKeys.W);
    }
    [SpecialName]
    public void Location(string value)
    {
        PropertyStore.Z(this, PropertyKeys.W, value, false);
    }
    [SpecialName]
    public string Category()
    {
        return PropertyStore.Z(this, PropertyKeys.mA);
    }
    [SpecialName]
    public void Category(string value)
    {
        PropertyStore.Z(this, PropertyKeys.mA, value, false);
    }
}
/// <summary>
/// Encrypts on write or decrypts on read by XORing data with AES-ECB encryptions of a counter
/// block, running HMAC-SHA1 over the ciphertext both ways. The last block goes through the final
/// transforms, which makes ComputeTag available: on write in Close, on read when length is reached.
/// </summary>
internal sealed class EncryptedStream : Stream
{
    private AesKeyDerivation keys;
    private Stream baseStream;
    private StreamDirection direction;
    /// <summary>
    /// Counter for the next keystream block; starts at 1 and rises once per 16-byte chunk
    /// processed.
    /// </summary>
    private int counter;
    /// <summary>
    /// Set by Close on write, or by DecryptBlock when reading reaches length, to send the next
    /// chunk through the final transforms.
    /// </summary>
    private bool isLastBlock;
    /// <summary>
    /// True once the final block is processed; further block calls throw, and ComputeTag reads the
    /// HMAC only then.
    /// </summary>
    private bool finished;
    internal HMACSHA1 hmac;
    internal RijndaelManaged aes;
    internal ICryptoTransform encryptor;
    /// <summary>
    /// Ciphertext length to read; only the four-argument constructor sets it, so with the other
    /// Read always returns 0.
    /// </summary>
    private long length;
    private long position;
    /// <summary>
    /// Write-only holdback of up to 16 plaintext bytes, bufferedCount of them in use.
    /// </summary>
    private byte[] buffer;
    private int bufferedCount;
    internal EncryptedStream(Stream stream, AesKeyDerivation keys, long length, StreamDirection direction) : this(stream, keys, direction)
    {
        this.length = length;
    }
    /// <summary>
    /// Only the first four bytes vary, holding the counter in BitConverter's byte order; the other
    /// 12 stay zero.
    /// </summary>
    private byte[] counterBlock = new byte[16];
    private byte[] keyStream = new byte[16];
    internal EncryptedStream(Stream stream, AesKeyDerivation keys, StreamDirection direction)
    {
        this.keys = keys;
        this.baseStream = stream;
        this.direction = direction;
        this.counter = 1;
        if (this.keys == null)
        {
            throw new ValidationException2("External encryption/decryption plugin is not found in the handler");
        }
        // Encryption keys of 16, 24 or 32 bytes are accepted; any other length throws.
        int keySize = this.keys.GetEncryptionKey().Length * 8;
        if (keySize != 256 && keySize != 128 && keySize != 192)
        {
            throw new Exception("for RC4 key length assume only from 40bit to 128bit and by 8 bit increment");
        }
        this.hmac = new HMACSHA1(this.keys.GetAuthenticationKey());
        this.aes = new RijndaelManaged();
        this.aes.BlockSize = 128;
        this.aes.KeySize = keySize;
        this.aes.Mode = CipherMode.ECB;
        this.aes.Padding = PaddingMode.None;
        // ECB ignores the IV; the zero array only satisfies CreateEncryptor.
        byte[] iv = new byte[16];
        this.encryptor = this.aes.CreateEncryptor(this.keys.GetEncryptionKey(), iv);
        if (this.direction == StreamDirection.Write)
        {
            this.buffer = new byte[16];
        }
    }
    /// <summary>
    /// Encrypts at most 16 bytes at offset, end marking the end of the caller's data. If this is
    /// the last chunk before end and the stream is not finishing, the plaintext is copied into
    /// buffer, the counter rolled back and 0 returned, unless it is a full 16-byte chunk already in
    /// buffer. That holdback leaves bytes for Close to put through the final HMAC and AES
    /// transforms.
    /// </summary>
    private int EncryptBlock(byte[] data, int offset, int end)
    {
        if (this.finished)
        {
            throw new Exception("you're trying to read from the stream but there's only 10 number of bytes left so you're already at the end!");
        }
        int remaining = end - offset;
        int blockLength = (remaining > 16) ? 16 : remaining;
        var counterBytes = BitConverter.GetBytes(this.counter++);
        Array.Copy(counterBytes, 0, this.counterBlock, 0, 4);
        if (blockLength == end - offset)
        {
            if (this.isLastBlock)
            {
                this.keyStream = this.encryptor.TransformFinalBlock(this.counterBlock, 0, 16);
                this.finished = true;
            }
            else if (data != this.buffer || blockLength != 16)
            {
                Array.Copy(data, offset, this.buffer, this.bufferedCount, blockLength);
                this.bufferedCount += blockLength;
                this.counter--;
                return 0;
            }
        }
        if (!this.finished)
        {
            this.encryptor.TransformBlock(this.counterBlock, 0, 16, this.keyStream, 0);
        }
        // The ciphertext replaces the plaintext in the caller's array.
        for (int index = 0; index < blockLength; index++)
        {
            data[offset + index] = (byte)(this.keyStream[index] ^ data[offset + index]);
        }
        // The HMAC covers ciphertext; the last chunk finalises it so hmac.Hash becomes readable.
        if (this.finished)
        {
            this.hmac.TransformFinalBlock(data, offset, blockLength);
        }
        else
        {
            this.hmac.TransformBlock(data, offset, blockLength, null, 0);
        }
        return blockLength;
    }
    /// <summary>
    /// Read-side mirror without holdback: the HMAC takes the ciphertext before it is XORed back. A
    /// chunk is final when length is set, Read has already moved position to length, and the chunk
    /// reaches the end of this call's data.
    /// </summary>
    private int DecryptBlock(byte[] data, int offset, int end)
    {
        if (this.finished)
        {
            throw new NotSupportedException();
        }
        int remaining = end - offset;
        int blockLength = (remaining > 16) ? 16 : remaining;
        if (this.length > 0L && this.position == this.length && blockLength == remaining)
        {
            this.isLastBlock = true;
        }
        var counterBytes = BitConverter.GetBytes(this.counter++);
        Array.Copy(counterBytes, 0, this.counterBlock, 0, 4);
        if (this.isLastBlock && blockLength == end - offset)
        {
            this.hmac.TransformFinalBlock(data, offset, blockLength);
            this.keyStream = this.encryptor.TransformFinalBlock(this.counterBlock, 0, 16);
            this.finished = true;
        }
        else
        {
            this.hmac.TransformBlock(data, offset, blockLength, null, 0);
            this.encryptor.TransformBlock(this.counterBlock, 0, 16, this.keyStream, 0);
        }
        for (int index = 0; index < blockLength; index++)
        {
            data[offset + index] = (byte)(this.keyStream[index] ^ data[offset + index]);
        }
        return blockLength;
    }
    /// <summary>
    /// Steps 16 bytes from offset, so each call uses a fresh counter value per started chunk; reads
    /// must therefore come in multiples of 16 bytes, except the last, to stay aligned with the
    /// written keystream.
    /// </summary>
    private void TransformBuffer(byte[] data, int offset, int count)
    {
        for (int blockStart = offset; blockStart < data.Length && blockStart < count + offset; blockStart = blockStart + 16)
        {
            if (this.direction == StreamDirection.Write)
            {
                this.EncryptBlock(data, blockStart, count + offset);
            }
            else
            {
                this.DecryptBlock(data, blockStart, count + offset);
            }
        }
    }
    /// <summary>
    /// Reads up to count bytes, capped at what remains before length, looping until that many
    /// arrive or the base stream ends, then decrypts in place. position is updated first because
    /// DecryptBlock compares it with length to spot the final chunk.
    /// </summary>
    public override int Read(byte[] data, int offset,
    int count)
    {
        if (this.direction == StreamDirection.Write)
        {
            throw new NotSupportedException();
        }
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        if (offset < 0 || count < 0)
        {
            throw new ArgumentException();
        }
        if (data.Length < offset + count)
        {
            throw new ArgumentException();
        }
        int toRead = count;
        if (this.position >= this.length)
        {
            return 0;
        }
        long left = this.length - this.position;
        if (left < count)
        {
            toRead = (int)left;
        }
        int read = 0;
        while (read < toRead)
        {
            int chunk = this.baseStream.Read(data, offset + read, toRead - read);
            if (chunk == 0)
            {
                // Base stream ended early: position never reaches length, so finished stays false
                // and ComputeTag throws.
                break;
            }
            read += chunk;
        }
        this.position += read;
        this.TransformBuffer(data, offset, read);
        return read;
    }
    /// <summary>
    /// Once the final block is processed, returns the first 10 HMAC bytes; before that, a stream
    /// with nothing written or read returns 10 zero bytes and any other throws.
    /// </summary>
    public byte[] ComputeTag()
    {
        if (!this.finished)
        {
            if (this.position != 0L)
            {
                throw new Exception("The stream doesn't have the 10 byte stream authentication code at the end. Probably not encrypted so the said authentication chould could not be computed.");
            }
            return new byte[10];
        }
        byte[] tag = new byte[10];
        Array.Copy(this.hmac.Hash, 0, tag, 0, 10);
        return tag;
    }
    /// <summary>
    /// Encrypts the caller's array in place and writes ciphertext, holding back the final 1 to 16
    /// bytes of each non-empty call. From empty: 40 bytes write 32 and keep 8; then 5 bytes just
    /// append (13 held); then 20 bytes add 3 to finish that block, write it, and treat the other 17
    /// as a fresh call, writing 16 and keeping 1.
    /// </summary>
    public override void Write(byte[] data, int offset,
    int count)
    {
        if (this.direction == StreamDirection.Read)
        {
            throw new NotSupportedException();
        }
        if (data == null)
        {
            throw new ArgumentNullException();
        }
        if (offset < 0 || count < 0)
        {
            throw new ArgumentException();
        }
        if (data.Length < offset + count)
        {
            throw new ArgumentException();
        }
        if (count == 0)
        {
            return;
        }
        if (this.bufferedCount != 0)
        {
            // Too little to finish the pending block: append and return without writing.
            if (count + this.bufferedCount <= 16)
            {
                Array.Copy(data, offset, this.buffer, this.bufferedCount, count);
                this.bufferedCount += count;
                return;
            }
            // Finish the pending block from the new data, then encrypt and write it before the
            // rest.
            int fill = 16 - this.bufferedCount;
            Array.Copy(data, offset, this.buffer, this.bufferedCount, fill);
            this.bufferedCount = 0;
            offset += fill;
            count -= fill;
            this.EncryptBlock(this.buffer, 0, 16);
            this.baseStream.Write(this.buffer, 0, 16);
            this.position += 16L;
        }
        this.TransformBuffer(data, offset, count);
        // The held-back tail was copied to buffer and is still plaintext in data, so it is
        // excluded here.
        this.baseStream.Write(data, offset, count - this.bufferedCount);
        this.position += (long)(count - this.bufferedCount);
    }
    /// <summary>
    /// Encrypts and writes any held-back tail as the final block, finalising the HMAC; if nothing
    /// was ever written no final block occurs. The base stream is then closed.
    /// </summary>
    public override void Close()
    {
        if (this.bufferedCount != 0)
        {
            this.isLastBlock = true;
            this.EncryptBlock(this.buffer, 0, this.bufferedCount);
            this.baseStream.Write(this.buffer, 0, this.bufferedCount);
            this.position += (long)this.bufferedCount;
            this.bufferedCount = 0;
        }
        this.baseStream.Close();
    }
    public override bool CanRead
    {
        get
        {
            if (this.direction != StreamDirection.Read)
            {
                return false;
            }
            return true;
        }
    }
    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }
    public override bool CanWrite
    {
        get
        {
            return this.direction == StreamDirection.Write;
        }
    }
    public override void Flush()
    {
        this.baseStream.Flush();
    }
    /// <summary>
    /// Length, position and seeking are unavailable because the keystream counter only advances in
    /// sequence.
    /// </summary>
    public override long Length
    {
        get
        {
            throw new NotSupportedException();
        }
    }
    public override long Position
    {
        get
        {
            throw new NotSupportedException();
        }
        set
        {
            throw new NotSupportedException();
        }
    }
    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }
    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }
}
