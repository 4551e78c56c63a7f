/// <summary>
/// Stores XML elements in a metadata stream kept under the Metadata key of a dictionary, which
/// ownerProvider supplies afresh on every call, so nothing is cached between calls. FindStream
/// finds that stream, and FindContainer parses it and picks the first descendant with a fixed
/// qualified name. Enumeration yields the children of that container's wrapper elements. Add and
/// RemoveElement edit a freshly parsed document and write the whole document back over the stream,
/// while WriteText replaces the stream's content directly. With no owner, reads give null or
/// nothing.
/// </summary>
internal sealed class XmlSettingsStore : DeferredBase, System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement>, System.Collections.IEnumerable {
    private readonly System.Func<HashDictionary> ownerProvider;
    internal XmlSettingsStore(System.Func<HashDictionary> ownerProvider) {
        this.ownerProvider = ownerProvider;
    }
    /// <summary>
    /// Returns the existing stream's dictionary, or null if there is none; unlike GetNativeHandle,
    /// this never creates a stream.
    /// </summary>
    internal override TreeNodeBase GetOrCreateResult {
        get {
            PdfStreamObject stream = FindStream();
            if (stream == null) {
                return null;
            }
            return stream.GetDictionary();
        }
    }
    /// <summary>
    /// Builds a new empty stream tagged with the Metadata type and the Xml subtype, and puts it
    /// under the owner's Metadata key, replacing any earlier entry. Returns null when there is no
    /// owner.
    /// </summary>
    internal override TreeNodeBase GetNativeHandle() {
        HashDictionary owner = ownerProvider();
        if (owner == null) {
            return null;
        }
        PdfStreamObject stream = PdfStreamObject.CreateEmpty();
        stream.GetDictionary()[Symbol.Type] = Symbol.Metadata;
        stream.GetDictionary()[Symbol.Subtype] = Symbol.Xml;
        owner[Symbol.Metadata] = stream.WithReadOnly(true);
        return stream.GetDictionary();
    }
    /// <summary>
    /// Parses the stream again on every call, by walking the whole enumeration.
    /// </summary>
    public int Count() {
        return System.Linq.Enumerable.Count<System.Xml.Linq.XElement>(this);
    }
    public bool HasDocument() {
        return FindContainer(FindStream()) != null;
    }
    public System.Xml.Linq.XElement this[System.Xml.Linq.XName name] {
        get {
            return System.Linq.Enumerable.FirstOrDefault<System.Xml.Linq.XElement>(this, element => element.Name.Equals(name));
        }
    }
    public override XmlSettingsStore Metadata {
        get {
            return null;
        }
    }
    /// <summary>
    /// Returns the raw stream content decoded as UTF-8, or null when there is no stream. The
    /// encoding is built so that it does not throw on invalid bytes.
    /// </summary>
    public string ReadText() {
        PdfStreamObject stream = FindStream();
        byte[] buffer;
        string text;
        if (stream != null) {
            using (System.IO.Stream data = stream.OpenStream(StreamMode.Read, StreamAccess.Default)) {
                buffer = new byte[data.Length];
                data.Read(buffer, 0, buffer.Length);
                text = new System.Text.UTF8Encoding(false, false).GetString(buffer);
            }
        } else {
            return null;
        }
        return text;
    }
    public void WriteText(string text) {
        // Null or empty text deletes the metadata entry rather than leaving an empty stream.
        if (string.IsNullOrEmpty(text)) {
            Clear();
            return;
        }
        PdfStreamObject stream = FindStream();
        // When there is no stream yet, one is created through GetNativeHandle before writing.
        if (stream == null) {
            stream = ((HashDictionary)GetNativeHandle()).GetEmpty();
        }
        // The text is written as given, with no check that it is well-formed XML.
        using (System.IO.Stream data = stream.OpenStream(StreamMode.Write, StreamAccess.Default)) {
            byte[] bytes = new System.Text.UTF8Encoding(false, false).GetBytes(text);
            data.Write(bytes, 0, bytes.Length);
        }
    }
    private PdfStreamObject FindStream() {
        HashDictionary owner = ownerProvider();
        if (owner == null) {
            return null;
        }
        return (PdfStreamObject)DictionaryChain.GetResolvedValue(owner, Symbol.Metadata, true, new ValueKind[] { ValueKind.Stream });
    }
    private System.Xml.Linq.XElement FindContainer(PdfStreamObject stream) {
        if (stream != null) {
            using (System.IO.Stream data = stream.OpenStream(StreamMode.Read, StreamAccess.Default)) {
                // Any failure while loading or searching, such as malformed XML, gives null, so a
                // corrupt stream reads as having no container.
                try {
                    return System.Linq.Enumerable.FirstOrDefault<System.Xml.Linq.XElement>(System.Xml.Linq.XDocument.Load(data).Root.Descendants(System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1351775435), EmbeddedStrings.GetString(-1351776025))));
                } catch {
                    return null;
                }
            }
        }
        return null;
    }
    public void Add(System.Xml.Linq.XElement item) {
        if (item == null) {
            throw new System.ArgumentNullException(EmbeddedStrings.GetString(-1351775445));
        }
        PdfStreamObject stream = FindStream();
        System.Xml.Linq.XElement container = FindContainer(stream);
        // Without a container, a template document is parsed and its declaration dropped. An
        // existing stream that failed to parse is then overwritten with this template.
        if (container == null) {
            if (stream == null) {
                stream = ((HashDictionary)GetNativeHandle()).GetEmpty();
            }
            System.Xml.Linq.XDocument document = System.Xml.Linq.XDocument.Parse(EmbeddedStrings.GetString(-1351775394));
            document.Declaration = null;
            container = System.Linq.Enumerable.FirstOrDefault<System.Xml.Linq.XElement>(document.Root.Descendants(System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1351775435), EmbeddedStrings.GetString(-1351776025))));
        }
        // Each added item gets its own new wrapper element, with one attribute set to the empty
        // string.
        System.Xml.Linq.XElement description = new System.Xml.Linq.XElement(System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1351776007), EmbeddedStrings.GetString(-1351776025)));
        description.SetAttributeValue(System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1351775560), EmbeddedStrings.GetString(-1351776025)), string.Empty);
        description.Add(item);
        container.Add(description);
        // The whole document is saved without a declaration, indented, and as UTF-8 without a byte
        // order mark.
        using (System.IO.Stream data = stream.OpenStream(StreamMode.Write, StreamAccess.Default)) {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings(){OmitXmlDeclaration = true, Indent = true, Encoding = new System.Text.UTF8Encoding(false, false)};
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(data, settings)) {
                container.Document.Save(writer);
            }
            // This is written after the writer is disposed, so the newline comes after the flushed
            // XML.
            data.WriteByte((byte)10);
        }
    }
    public void Clear() {
        HashDictionary owner = ownerProvider();
        if (owner != null) {
            owner.Remove(Symbol.Metadata);
        }
    }
    public bool RemoveElement(System.Xml.Linq.XName name) {
        if (name == null) {
            return false;
        }
        // The match comes from a document that the enumerator parsed, and that same document is
        // what gets saved back below.
        System.Xml.Linq.XElement element = System.Linq.Enumerable.FirstOrDefault<System.Xml.Linq.XElement>(this, candidate => candidate.Name.Equals(name));
        if (element == null) {
            return false;
        }
        System.Xml.Linq.XDocument document = element.Document;
        System.Xml.Linq.XElement parent = element.Parent;
        element.Remove();
        // A wrapper left with no child elements is removed as well, so the wrappers made by Add do
        // not pile up empty.
        if (!parent.HasElements) {
            parent.Remove();
        }
        // This relies on FindStream still returning the stream the element was read from.
        using (System.IO.Stream data = FindStream().OpenStream(StreamMode.Write, StreamAccess.Default)) {
            System.Xml.XmlWriterSettings settings = new System.Xml.XmlWriterSettings(){OmitXmlDeclaration = true, Indent = true, Encoding = new System.Text.UTF8Encoding(false, false)};
            using (System.Xml.XmlWriter writer = System.Xml.XmlWriter.Create(data, settings)) {
                document.Save(writer);
            }
            data.WriteByte((byte)10);
        }
        return true;
    }
    /// <summary>
    /// Each enumeration parses the stream anew, so changes to yielded elements are not stored
    /// unless they are written back. The children of each wrapper come out in document order.
    /// </summary>
    System.Collections.Generic.IEnumerator<System.Xml.Linq.XElement> System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement>.GetEnumerator() {
        System.Xml.Linq.XElement container = FindContainer(FindStream());
        if (container == null) {
            yield break;
        }
        System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement> descriptions = container.Elements(System.Xml.Linq.XName.Get(EmbeddedStrings.GetString(-1351776007), EmbeddedStrings.GetString(-1351776025)));
        foreach (System.Xml.Linq.XElement child in System.Linq.Enumerable.SelectMany<System.Xml.Linq.XElement, System.Xml.Linq.XElement>(descriptions, description => description.Elements())) {
            yield return child;
        }
    }
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return ((System.Collections.Generic.IEnumerable<System.Xml.Linq.XElement>)this).GetEnumerator();
    }
}
