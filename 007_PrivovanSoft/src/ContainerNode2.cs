/// <summary>
/// Holds an ordered list of named entries, among them nested ContainerNode2 groups and
/// ContentStream items, with names found by linear search. Traverse walks the tree depth first and
/// hands the visitor a Gp for each entry. Each Gp carries a path list with one slot per depth,
/// which a visitor may write and its children read. AttachTo uses that path to rebuild a source
/// tree's shape here, adding streams that fetch their bytes from the source's streams. SaveToStream
/// attaches this tree lazily to a new tI and then writes it.
/// </summary>
internal sealed class ContainerNode2 : MI, System.Collections.IEnumerable {
    private System.Collections.ArrayList entries = new System.Collections.ArrayList();
    internal ContainerNode2(string name) : base(name) {
    }
    /// <summary>
    /// Returns the first entry whose Z() equals the name, using ordinal, case-sensitive string
    /// equality. An absent name throws rather than returning null.
    /// </summary>
    public MI this[string name] {
        get {
            foreach (MI entry in entries) {
                if (entry.Z() == name) {
                    return entry;
                }
            }
            throw new ProcessingException2(EmbeddedStrings.GetString(-1351747738));
        }
    }
    public MI GetChild(int index) {
        return (MI)entries[index];
    }
    /// <summary>
    /// Only the first entry with a matching name is removed; if none matches, it throws like the
    /// indexer.
    /// </summary>
    public void RemoveByName(string name) {
        for (int i = 0; i < entries.Count; i++) {
            if (((MI)entries[i]).Z() == name) {
                RemoveAt(i);
                return;
            }
        }
        throw new ProcessingException2(EmbeddedStrings.GetString(-1351747738));
    }
    public void RemoveAt(int index) {
        entries.RemoveAt(index);
    }
    public int GetCount() {
        return entries.Count;
    }
    public System.Collections.IEnumerator GetEnumerator() {
        return entries.GetEnumerator();
    }
    public ContainerNode2 AddGroup(string name) {
        ContainerNode2 group = new ContainerNode2(name);
        entries.Add(group);
        return group;
    }
    public ContentStream AddStream(string name, byte[] data) {
        ContentStream stream = new ContentStream(name, data);
        entries.Add(stream);
        return stream;
    }
    public ContentStream AddReference(string name, int length, Q5 provider) {
        ContentStream stream = new ContentStream(name, length, provider);
        entries.Add(stream);
        return stream;
    }
    public void Visit(Kp visitor) {
        VisitWithState(visitor, null);
    }
    /// <summary>
    /// Slot 0 of the path holds the caller's state and slot 1 starts empty for the top level. A
    /// visitor at depth n therefore reads its parent's value at index n−1 and may store its own at
    /// index n.
    /// </summary>
    public void VisitWithState(Kp visitor, object state) {
        System.Collections.ArrayList path = new System.Collections.ArrayList();
        path.Add(state);
        path.Add(null);
        Traverse(1, visitor, path);
    }
    /// <summary>
    /// Copies the source's shape into this node; when lazy is false, VisitAll then calls LoadData
    /// on every ContentStream here, including the new copies.
    /// </summary>
    public void AttachTo(ContainerNode2 source, bool lazy) {
        if (source == null) {
            throw new ProcessingException2(EmbeddedStrings.GetString(-1351747650));
        }
        source.VisitWithState(new Kp(ContainerNode2.CopyEntry), this);
        if (!lazy) {
            VisitAll();
        }
    }
    public void VisitAll() {
        Visit(new Kp(ContainerNode2.LoadEntry));
    }
    internal void AddChild(MI entry) {
        entries.Add(entry);
    }
    /// <summary>
    /// Returns false as soon as a context's C() is false, and each enclosing level passes that
    /// false up and stops too. A false jwl() only ends this level's loop over siblings, and the
    /// method still returns true.
    /// </summary>
    internal bool Traverse(int level, Kp visitor, System.Collections.ArrayList path) {
        foreach (MI entry in this) {
            // The path is passed as a fixed-size wrapper so visitors can overwrite slots but
            // cannot add or remove them; only this method changes its length.
            Gp context = new Gp(entry, this, level, true, true, true, System.Collections.ArrayList.FixedSize(path));
            visitor(context);
            if (!context.C()) {
                return false;
            }
            if (context.jwn()) {
                ContainerNode2 group = entry as ContainerNode2;
                if (group != null) {
                    // A slot is added for the child level and removed afterwards, keeping the
                    // path's length at the current level plus one.
                    path.Add(null);
                    bool completed = group.Traverse(level + 1, visitor, path);
                    path.RemoveAt(path.Count - 1);
                    if (!completed) {
                        return false;
                    }
                }
            }
            if (!context.jwl()) {
                break;
            }
        }
        return true;
    }
    private static void LoadEntry(Gp context) {
        ContentStream stream = context.Z() as ContentStream;
        if (stream != null) {
            stream.LoadData();
        }
    }
    private static void CopyEntry(Gp context) {
        // The parent's copy sits one slot below this entry's level. For example, a top-level entry
        // at level 1 reads slot 0, the target passed as state to VisitWithState.
        ContainerNode2 target = (ContainerNode2)context.jwm()[context.jwk() - 1];
        ContentStream stream = context.Z() as ContentStream;
        ContainerNode2.ContentReader reader;
        if (stream != null) {
            reader = new ContainerNode2.ContentReader(stream);
            target.AddReference(stream.Z(), stream.Length(), new Q5(reader.GetBytes));
            return;
        }
        ContainerNode2 group = context.Z() as ContainerNode2;
        // Any entry that is not a stream is cast as a group. Its new copy is stored in this
        // level's slot so that its children, one level deeper, find it as their target.
        context.jwm()[context.jwk()] = target.AddGroup(group.Z());
    }
    public void SaveToFile(string path) {
        // FileMode.Create replaces an existing file, and the file stream is disposed even when
        // saving throws.
        System.IO.FileStream file = new System.IO.FileStream(path, System.IO.FileMode.Create);
        try {
            SaveToStream(file);
        } finally {
            file.Dispose();
        }
    }
    public void SaveToStream(System.IO.Stream output) {
        tI document = new tI();
        try {
            // Lazy attachment means the copies hold providers reading this tree's streams, so the
            // data is taken only when requested, not at attach time; the tI is disposed whether or
            // not writing succeeds.
            document.oam().AttachTo(this, true);
            document.Z(output);
        } finally {
            ((System.IDisposable)document).Dispose();
        }
    }
    private sealed class ContentReader {
        private ContentStream stream;
        public ContentReader(ContentStream stream) {
            this.stream = stream;
        }
        /// <summary>
        /// Ignores the requested stream and returns the data of the stream captured at
        /// construction.
        /// </summary>
        public byte[] GetBytes(ContentStream requested) {
            return stream.GetData();
        }
    }
}
