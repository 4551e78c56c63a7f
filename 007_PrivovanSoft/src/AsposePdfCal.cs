/*
 * Exposes arrays and entries stored in dictionary-backed nodes as typed lists, and classifies one
 * kind of dictionary as a node. ItemProjectionEnumerable lazily passes each position of a node
 * list through a selector. TypedNode reads the symbol under Symbol.bw and looks it up in a fixed
 * table. StringList, three nested lists of BlobCollections and MatrixList each read their backing
 * array from an owner's dictionary on every access, and create the array only when something is
 * written. The blob lists and MatrixList also remove the array's key once their last item is
 * removed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

internal static partial class ValueHelpers
{
    /// <summary>
    /// Lazy sequence that yields selector(list, i) for i from 0 up to list.Count - 1. In state -2
    /// it is an enumerable not yet started; 0 is an enumerator before its first MoveNext, 1 is an
    /// enumerator positioned on an item, and -1 follows a MoveNext that returned false.
    /// </summary>
    private sealed class ItemProjectionEnumerable : IEnumerable<VisitableNode>, IEnumerable, IEnumerator<VisitableNode>, IEnumerator, IDisposable
    {
        private int state;
        /// <summary>
        /// Thread that created the instance. GetEnumerator hands out this same object only on that
        /// thread and only while state is -2.
        /// </summary>
        private readonly int initialThreadId;
        private VisitableNode current;
        private int index;
        private NodeList2 list;
        private Func<NodeList2, int, VisitableNode> selector;
        /// <summary>
        /// Set by the creator. Each GetEnumerator copies these into list and selector, so every
        /// enumerator it returns carries the arguments.
        /// </summary>
        internal NodeList2 listArgument;
        internal Func<NodeList2, int, VisitableNode> selectorArgument;

        [DebuggerHidden]
        public ItemProjectionEnumerable(int state)
        {
            this.state = state;
            this.initialThreadId = Environment.CurrentManagedThreadId;
        }

        [DebuggerHidden]
        void IDisposable.Dispose()
        {
            // After Dispose the state is -2, so MoveNext falls to its default branch and returns
            // false.
            this.state = -2;
        }

        bool IEnumerator.MoveNext()
        {
            switch (this.state)
            {
            // First call. A null list gives an empty sequence; otherwise iteration starts at
            // position 0.
            case 0:
                this.state = -1;
                if (list == null) return false;
                this.index = 0;
                break;
            // Later calls move one position past the item last returned.
            case 1:
                this.state = -1;
                this.index++;
                break;
            default:
                return false;
            }

            // Count is read again on each call, so the bound follows the list's current size.
            // Example: with 2 items this yields selector(list, 0), then selector(list, 1), then
            // false.
            if (this.index < list.Count)
            {
                this.current = this.selector(list, this.index);
                this.state = 1;
                return true;
            }

            return false;
        }

        VisitableNode IEnumerator<VisitableNode>.Current
        {
            [DebuggerHidden]
            get { return this.current; }
        }

        [DebuggerHidden]
        void IEnumerator.Reset()
        {
            // Reset is not supported; call GetEnumerator again to get a new pass.
            throw new NotSupportedException();
        }

        object IEnumerator.Current
        {
            [DebuggerHidden]
            get { return this.current; }
        }

        [DebuggerHidden]
        IEnumerator<VisitableNode> IEnumerable<VisitableNode>.GetEnumerator()
        {
            ItemProjectionEnumerable enumerator;
            // This instance is reused only for the first request on its creating thread. Any other
            // request gets a new enumerator in state 0, so two passes never share index or
            // current.
            if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
            {
                this.state = 0;
                enumerator = this;
            }
            else
            {
                enumerator = new ItemProjectionEnumerable(0);
            }

            enumerator.list = this.listArgument;
            enumerator.selector = this.selectorArgument;
            return enumerator;
        }

        [DebuggerHidden]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<VisitableNode>)this).GetEnumerator();
        }
    }
}

/// <summary>
/// Node over a dictionary whose Symbol.bw entry is one of the symbols in kinds. Its Kind is the
/// KeyType mapped from that symbol.
/// </summary>
internal sealed class TypedNode : NamedPropertyBase
{
    /// <summary>
    /// Filled once by the static constructor and only read afterwards. Its keys are also the test
    /// TryCreate uses to accept a dictionary.
    /// </summary>
    private static readonly Dictionary<Symbol, KeyType> kinds;

    private TypedNode(HashDictionary dictionary) : base(dictionary)
    {
        fre = new nI(this);
    }

    static TypedNode()
    {
        kinds = new Dictionary<Symbol, KeyType>
        {
            { Symbol.qw, KeyType.GoTo }, { Symbol.On, KeyType.GoToE }, { Symbol.v0, KeyType.Launch }, { Symbol.HC, KeyType.Thread }, { Symbol.q9, KeyType.Uri }, { Symbol.hy, KeyType.Sound }, { Symbol.jy, KeyType.Movie }, { Symbol.yx, KeyType.Hide }, { Symbol.XU, KeyType.Named }, { Symbol.qC, KeyType.SubmitForm }, { Symbol.VC, KeyType.ResetForm }, { Symbol.XC, KeyType.ImportData }, { Symbol.u9, KeyType.JavaScript }, { Symbol.nx, KeyType.SetOcgState }, { Symbol.pC, KeyType.GoTo3DView }
        };
    }

    public override KeyType Kind
    {
        get
        {
            KeyType kind;
            // Symbol.Empty is used when the Symbol.bw entry is absent. Any symbol that is not a
            // key of kinds gives KeyType.Unknown.
            if (kinds.TryGetValue(DictionaryChain.GetValueOrDefault<Symbol>(ElementExtensions2.AsYhElement(this), Symbol.bw, Symbol.Empty), out kind))
            {
                return kind;
            }

            return KeyType.Unknown;
        }
    }

    /// <summary>
    /// Returns null when the dictionary's Symbol.bw symbol has no entry in kinds. Otherwise it goes
    /// through ElementExtensions2.GetOrCreate with a factory, which is the only call to the private
    /// constructor in this code.
    /// </summary>
    internal static TypedNode TryCreate(HashDictionary dictionary)
    {
        if (kinds.ContainsKey(DictionaryChain.GetValueOrDefault<Symbol>(dictionary, Symbol.bw, Symbol.Empty)))
        {
            return ElementExtensions2.GetOrCreate<TypedNode>(dictionary, () => new TypedNode(dictionary));
        }

        return null;
    }
}

/// <summary>
/// Strings backed by the array under Symbol.OT in the owner's dictionary. A dictionary element
/// reads as the full name of a KeyNode built from it, and any other element as its ToString text;
/// writes always store string values.
/// </summary>
internal sealed class StringList : ListBase<string>, IList, ICollection, IEnumerable, IList<string>, ICollection<string>, IEnumerable<string>
{
    private readonly TypedObjectBase owner;

    internal StringList(TypedObjectBase owner)
    {
        this.owner = owner;
    }

    /// <summary>
    /// Resolved again on each access, so the list follows direct changes to the owner's dictionary.
    /// It is null while the key is absent.
    /// </summary>
    internal override TreeNodeBase Node
    {
        get
        {
            return (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(owner), Symbol.OT, true, new ValueKind[]
{ValueKind.Array});
        }
    }

    /// <summary>
    /// Replaces any value under Symbol.OT with a new empty array and returns that array.
    /// </summary>
    internal override TreeNodeBase CreateNode()
    {
        NodeList2 list = NodeList2.GetEmpty();
        ElementExtensions2.AsYhElement(owner)[Symbol.OT] = list;
        return list;
    }

    private protected override int GetCount()
    {
        // An absent array counts as zero items rather than an error; Node is resolved twice here.
        if (Node == null) return 0;
        return Node.Count;
    }

    private protected override bool IsReadOnly()
    {
        return false;
    }

    public bool IsNull()
    {
        return Node == null;
    }

    /// <summary>
    /// Passing true removes the Symbol.OT entry, so IsNull becomes true. Passing false makes sure
    /// an array exists, but keeps an existing one with its items.
    /// </summary>
    public void SetMissing(bool missing)
    {
        if (missing)
        {
            ElementExtensions2.AsYhElement(owner).Remove(Symbol.OT);
            return;
        }
        if (Node == null)
        {
            ElementExtensions2.AsYhElement(owner)[Symbol.OT] = NodeList2.GetEmpty();
        }
    }

    /// <summary>
    /// Tests bit 0 of the integer under Symbol.VT, which reads as 0 when the entry is absent.
    /// </summary>
    public bool IsFlagSet()
    {
        return (DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement(owner), Symbol.VT, IntegerValue.Zero2).GetEmpty() & 1) != 0;
    }

    public void SetFlag(bool value)
    {
        int flags = DictionaryChain.GetValueOrDefault<IntegerValue>(ElementExtensions2.AsYhElement(owner), Symbol.VT, IntegerValue.Zero2).GetEmpty();
        // Sets or clears only bit 0 and keeps the other bits. With flags 6, SetFlag(true) stores
        // 7; with flags 7, SetFlag(false) stores 7 & -2 = 6. The entry is written even when
        // nothing changes.
        ElementExtensions2.AsYhElement(owner)[Symbol.VT] = IntegerValue.Create(value ? flags | 1 : flags & -2);
    }

    /// <summary>
    /// Runs lazily. The count and the version in dkm are captured when enumeration starts, and a
    /// change to either between items throws, so the list must not be modified while it is
    /// enumerated.
    /// </summary>
    private protected override IEnumerable<string> EnumerateItems()
    {
        NodeList2 list = Node as NodeList2;
        if (list == null) yield break;
        int version = dkm;
        int count = list.Count;
        for (int index = 0; index < count; index++)
        {
            if (version != dkm || count != list.Count)
            {
                throw ExceptionFactory.InvalidStateDefault();
            }

            // ValueHelpers.C is asked for the element at index, with string and dictionary as the
            // accepted kinds.
            VisitableNode item = ValueHelpers.C(list, index, new ValueKind[]
{ValueKind.String, ValueKind.Dictionary});
            HashDictionary dictionary = item as HashDictionary;
            if (dictionary != null)
            {
                yield return KeyNode.Create(dictionary).GetFullName();
            }
            else
            {
                yield return item.ToString();
            }
        }
    }

    private protected override string GetItemAt(int index)
    {
        // Reads through ElementExtensions2.AsQhFromOi rather than Node. With no array, every index
        // is out of range.
        NodeList2 list = ElementExtensions2.AsQhFromOi(this);
        if (list == null)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351756709));
        }

        VisitableNode item = ValueHelpers.C(list, index, new ValueKind[]
{ValueKind.String, ValueKind.Dictionary});
        HashDictionary dictionary = item as HashDictionary;
        if (dictionary != null)
        {
            return KeyNode.Create(dictionary).GetFullName();
        }

        return item.ToString();
    }

    private protected override void AppendItem(string item)
    {
        // Null and empty strings are both refused with ArgumentNullException.
        if (string.IsNullOrEmpty(item))
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351756722));
        }

        NodeList2 list = Node as NodeList2;
        if (list == null)
        {
            // The array is created on the first append.
            list = (NodeList2)CreateNode();
        }

        list.Add(StringValue.Z(item));
    }

    private protected override void InsertItem(int index, string item)
    {
        if (string.IsNullOrEmpty(item))
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351756731));
        }

        NodeList2 list = Node as NodeList2;
        if (list == null)
        {
            // With no array yet, only position 0 is valid. Any other index throws before an array
            // is created.
            if (index != 0) throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351756680));
            list = (NodeList2)CreateNode();
        }

        list.Insert(index, StringValue.Z(item));
    }

    private protected override void RemoveItemAt(int index)
    {
        // Unlike ClearItems, removing the last element leaves an empty array under Symbol.OT, so
        // IsNull stays false.
        NodeList2 list = ElementExtensions2.AsQhFromOi(this);
        if (list == null)
        {
            throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351756689));
        }

        list.RemoveAt(index);
    }

    private protected override void ClearItems()
    {
        // Removes the key instead of emptying the array, so IsNull is true afterwards.
        ElementExtensions2.AsYhElement(owner).Remove(Symbol.OT);
    }

    public void AddValue(KeyNode value)
    {
        if (value == null)
        {
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351756702));
        }

        // Stores the KeyNode's full name as a string through Add; a null value is refused before
        // any name is read.
        Add(value.GetFullName());
    }
}

internal sealed partial class BlobCollections : DeferredBase
{
    /// <summary>
    /// Certificates kept in the Symbol.M9 array of the owner's metadata dictionary. Each is stored
    /// as a Flate-filtered stream of its encoded bytes marked read-only, and read back by building
    /// a Certificate from the opened stream.
    /// </summary>
    private sealed class StreamBlobList : ListBase<Certificate>
    {
        private readonly BlobCollections owner;

        public StreamBlobList(BlobCollections owner)
        {
            this.owner = owner;
        }

        internal override TreeNodeBase Node
        {
            get { return this.GetOrCreateNode(false); }
        }

        internal override TreeNodeBase CreateNode()
        {
            return this.GetOrCreateNode(true);
        }

        private protected override int GetCount()
        {
            if (Node == null) return 0;
            return Node.Count;
        }

        private protected override bool IsReadOnly()
        {
            // Follows the backing array's own read-only flag. An absent array is reported as
            // writable, because writing creates it.
            return Node != null && Node.IsReadOnly;
        }

        /// <summary>
        /// With create false, nothing is changed and null is returned when either the metadata
        /// dictionary or the Symbol.M9 array does not resolve. With create true, GetMetadata is
        /// asked to create the dictionary, and a new empty array is stored if none resolves.
        /// </summary>
        private NodeList2 GetOrCreateNode(bool create)
        {
            HashDictionary metadata = owner.GetMetadata(create);
            if (metadata == null) return null;
            NodeList2 list = DictionaryChain.GetResolvedValue(metadata, Symbol.M9, true, new ValueKind[]
{ValueKind.Array}) as NodeList2;
            if (list == null)
            {
                if (!create) return null;
                list = NodeList2.GetEmpty();
                metadata[Symbol.M9] = list;
            }

            return list;
        }

        /// <summary>
        /// Count and dkm are captured at the start, and a change between items throws. The using
        /// block spans the yield, so each stream stays open until the caller advances or disposes
        /// the enumerator.
        /// </summary>
        private protected override IEnumerable<Certificate> EnumerateItems()
        {
            NodeList2 list = ElementExtensions2.AsQhFromOi(this);
            if (list == null) yield break;
            int version = dkm;
            int count = list.Count;
            for (int index = 0; index < count; index++)
            {
                if (version != dkm || count != list.Count)
                {
                    throw ExceptionFactory.InvalidStateDefault();
                }

                using (Stream stream = ((PdfStreamObject)ValueHelpers.C(list, index, new ValueKind[]
{ValueKind.Stream})).OpenStream(StreamMode.Read, StreamAccess.Default))
                {
                    yield return new Certificate(stream);
                }
            }
        }

        private protected override Certificate GetItemAt(int index)
        {
            NodeList2 list = ElementExtensions2.AsQhFromOi(this);
            if (list == null)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351782230));
            }

            // The stream is disposed as soon as the Certificate has been built from it.
            using (Stream stream = ((PdfStreamObject)ValueHelpers.C(list, index, new ValueKind[]
{ValueKind.Stream})).OpenStream(StreamMode.Read, StreamAccess.Default))
            {
                return new Certificate(stream);
            }
        }

        private protected override void AppendItem(Certificate item)
        {
            // Creates the array if it is absent, then writes the encoded certificate through a
            // Flate filter into a new stream object.
            NodeList2 list = this.GetOrCreateNode(true);
            PdfStreamObject streamObject = PdfStreamObject.CreateEmpty();
            streamObject.GetFilters().Z(FilterType.FlateDecode);
            using (Stream output = streamObject.OpenStream(StreamMode.Write, StreamAccess.Default))
            {
                byte[] data = item.GetEncoded();
                output.Write(data, 0, data.Length);
            }

            // Added only after the write stream is closed, as the result of WithReadOnly(true).
            list.Add(streamObject.WithReadOnly(true));
        }

        private protected override void InsertItem(int index, Certificate item)
        {
            // Same encoding steps as AppendItem; index is passed straight to Insert.
            NodeList2 list = this.GetOrCreateNode(true);
            PdfStreamObject streamObject = PdfStreamObject.CreateEmpty();
            streamObject.GetFilters().Z(FilterType.FlateDecode);
            using (Stream output = streamObject.OpenStream(StreamMode.Write, StreamAccess.Default))
            {
                byte[] data = item.GetEncoded();
                output.Write(data, 0, data.Length);
            }

            list.Insert(index, streamObject.WithReadOnly(true));
        }

        private protected override void RemoveItemAt(int index)
        {
            NodeList2 list = ElementExtensions2.AsQhFromOi(this);
            if (list == null)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351782239));
            }

            list.RemoveAt(index);
            // Removing the last certificate also removes the Symbol.M9 key. If that leaves the
            // metadata dictionary empty, Symbol.dB is then removed from owner.store.nbu().
            if (list.Count == 0)
            {
                HashDictionary metadata = owner.GetMetadata(false);
                if (metadata == null) return;
                metadata.Remove(Symbol.M9);
                if (metadata.Count == 0)
                {
                    owner.store.nbu().Remove(Symbol.dB);
                }
            }
        }
    }

    private sealed partial class ByteBlobList : ListBase<BytePayload>
    {
        /// <summary>
        /// Byte payloads kept as Flate-filtered read-only streams in the Symbol.ug array of the
        /// owner's metadata. The rules for creation, read-only and cleanup match the certificate
        /// list, with Symbol.ug in place of Symbol.M9.
        /// </summary>
        private readonly BlobCollections owner;

        public ByteBlobList(BlobCollections owner)
        {
            this.owner = owner;
        }

        internal override TreeNodeBase Node
        {
            get { return this.GetOrCreateNode(false); }
        }

        internal override TreeNodeBase CreateNode()
        {
            return this.GetOrCreateNode(true);
        }

        private protected override int GetCount()
        {
            if (Node == null) return 0;
            return Node.Count;
        }

        private protected override bool IsReadOnly()
        {
            return Node != null && Node.IsReadOnly;
        }

        private NodeList2 GetOrCreateNode(bool create)
        {
            HashDictionary metadata = owner.GetMetadata(create);
            if (metadata == null) return null;
            NodeList2 list = DictionaryChain.GetResolvedValue(metadata, Symbol.ug, true, new ValueKind[]
{ValueKind.Array}) as NodeList2;
            if (list == null)
            {
                if (!create) return null;
                list = NodeList2.GetEmpty();
                metadata[Symbol.ug] = list;
            }

            return list;
        }

        private protected override IEnumerable<BytePayload> EnumerateItems()
        {
            // Returns an enumerable in state -2 bound to this list. Nothing is read until
            // GetEnumerator is called and enumeration begins.
            return new ByteBlobEnumerator(-2)
{owner = this};
        }

        private protected override BytePayload GetItemAt(int index)
        {
            NodeList2 list = ElementExtensions2.AsQhFromOi(this);
            if (list == null)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351782272));
            }

            using (Stream stream = ((PdfStreamObject)ValueHelpers.C(list, index, new ValueKind[]
{ValueKind.Stream})).OpenStream(StreamMode.Read, StreamAccess.Default))
            {
                // The buffer is sized from the stream's Length and filled with a single Read call;
                // the payload wraps that buffer.
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return new BytePayload(data);
            }
        }

        private protected override void AppendItem(BytePayload item)
        {
            NodeList2 list = this.GetOrCreateNode(true);
            PdfStreamObject streamObject = PdfStreamObject.CreateEmpty();
            streamObject.GetFilters().Z(FilterType.FlateDecode);
            using (Stream output = streamObject.OpenStream(StreamMode.Write, StreamAccess.Default))
            {
                // Bytes come from item.CopyBytes() and are written whole before the stream is
                // closed.
                byte[] data = item.CopyBytes();
                output.Write(data, 0, data.Length);
            }

            list.Add(streamObject.WithReadOnly(true));
        }

        private protected override void InsertItem(int index, BytePayload item)
        {
            NodeList2 list = this.GetOrCreateNode(true);
            PdfStreamObject streamObject = PdfStreamObject.CreateEmpty();
            streamObject.GetFilters().Z(FilterType.FlateDecode);
            using (Stream output = streamObject.OpenStream(StreamMode.Write, StreamAccess.Default))
            {
                byte[] data = item.CopyBytes();
                output.Write(data, 0, data.Length);
            }

            list.Insert(index, streamObject.WithReadOnly(true));
        }

        private protected override void RemoveItemAt(int index)
        {
            NodeList2 list = ElementExtensions2.AsQhFromOi(this);
            if (list == null)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351782217));
            }

            list.RemoveAt(index);
            // Emptying the array removes Symbol.ug. If the metadata dictionary is then empty,
            // Symbol.dB is removed as well.
            if (list.Count == 0)
            {
                HashDictionary metadata = owner.GetMetadata(false);
                if (metadata == null) return;
                metadata.Remove(Symbol.ug);
                if (metadata.Count == 0)
                {
                    owner.store.nbu().Remove(Symbol.dB);
                }
            }
        }

        private sealed partial class ByteBlobEnumerator : IEnumerable<BytePayload>, IEnumerable, IEnumerator<BytePayload>, IEnumerator, IDisposable
        {
            /// <summary>
            /// Starts at -2 as an unstarted enumerable and is set to 0 by GetEnumerator. Dispose
            /// closes the held stream only in states 1 and -3.
            /// </summary>
            private int state;
            private readonly int initialThreadId;
            private BytePayload current;
            private NodeList2 list;
            /// <summary>
            /// Stream held for the current element; DisposeCurrent closes it.
            /// </summary>
            private Stream stream;
            internal ByteBlobList owner;

            [DebuggerHidden]
            public ByteBlobEnumerator(int state)
            {
                this.state = state;
                this.initialThreadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                // Only in states -3 and 1 is the stream closed. After that, list and stream are
                // cleared and the state returns to -2.
                if (this.state == -3 || this.state == 1)
                {
                    this.DisposeCurrent();
                }

                this.list = null;
                this.stream = null;
                this.state = -2;
            }

            private void DisposeCurrent()
            {
                // The state becomes -1 before the stream is disposed. If that dispose throws, a
                // second Dispose call does not try to close the stream again.
                this.state = -1;
                if (this.stream != null) this.stream.Dispose();
            }

            BytePayload IEnumerator<BytePayload>.Current
            {
                [DebuggerHidden]
                get { return this.current; }
            }

            [DebuggerHidden]
            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                [DebuggerHidden]
                get { return this.current; }
            }

            [DebuggerHidden]
            IEnumerator<BytePayload> IEnumerable<BytePayload>.GetEnumerator()
            {
                ByteBlobEnumerator enumerator;
                // Same rule as ItemProjectionEnumerable: the instance is reused only for the first
                // request on its creating thread. Otherwise a new enumerator gets the same owner,
                // so two passes never share a stream or position.
                if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
                {
                    this.state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new ByteBlobEnumerator(0);
                    enumerator.owner = this.owner;
                }

                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<BytePayload>)this).GetEnumerator();
            }
        }
    }

    private sealed partial class RawBlobList : ListBase<RevocationOcsp>
    {
        /// <summary>
        /// Revocation responses in the Symbol.xL array. Bytes are written from item.Z() and read
        /// back into a buffer sized from the stream's Length; other rules match the byte payload
        /// list.
        /// </summary>
        private readonly BlobCollections owner;

        public RawBlobList(BlobCollections owner)
        {
            this.owner = owner;
        }

        internal override TreeNodeBase Node
        {
            get { return this.GetOrCreateNode(false); }
        }

        internal override TreeNodeBase CreateNode()
        {
            return this.GetOrCreateNode(true);
        }

        private protected override int GetCount()
        {
            if (Node == null) return 0;
            return Node.Count;
        }

        private protected override bool IsReadOnly()
        {
            return Node != null && Node.IsReadOnly;
        }

        private NodeList2 GetOrCreateNode(bool create)
        {
            HashDictionary metadata = owner.GetMetadata(create);
            if (metadata == null) return null;
            NodeList2 list = DictionaryChain.GetResolvedValue(metadata, Symbol.xL, true, new ValueKind[]
{ValueKind.Array}) as NodeList2;
            if (list == null)
            {
                if (!create) return null;
                list = NodeList2.GetEmpty();
                metadata[Symbol.xL] = list;
            }

            return list;
        }

        private protected override IEnumerable<RevocationOcsp> EnumerateItems()
        {
            // Returns an enumerable in state -2 bound to this list; reading starts only when it is
            // enumerated.
            return new RawBlobEnumerator(-2)
{owner = this};
        }

        private protected override RevocationOcsp GetItemAt(int index)
        {
            NodeList2 list = ElementExtensions2.AsQhFromOi(this);
            if (list == null)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351782188));
            }

            using (Stream stream = ((PdfStreamObject)ValueHelpers.C(list, index, new ValueKind[]
{ValueKind.Stream})).OpenStream(StreamMode.Read, StreamAccess.Default))
            {
                // Sized from Length and filled with one Read call before the RevocationOcsp is
                // built from it.
                byte[] data = new byte[stream.Length];
                stream.Read(data, 0, data.Length);
                return new RevocationOcsp(data);
            }
        }

        private protected override void AppendItem(RevocationOcsp item)
        {
            NodeList2 list = this.GetOrCreateNode(true);
            PdfStreamObject streamObject = PdfStreamObject.CreateEmpty();
            streamObject.GetFilters().Z(FilterType.FlateDecode);
            using (Stream output = streamObject.OpenStream(StreamMode.Write, StreamAccess.Default))
            {
                byte[] data = item.Z();
                output.Write(data, 0, data.Length);
            }

            list.Add(streamObject.WithReadOnly(true));
        }

        private protected override void InsertItem(int index, RevocationOcsp item)
        {
            NodeList2 list = this.GetOrCreateNode(true);
            PdfStreamObject streamObject = PdfStreamObject.CreateEmpty();
            streamObject.GetFilters().Z(FilterType.FlateDecode);
            using (Stream output = streamObject.OpenStream(StreamMode.Write, StreamAccess.Default))
            {
                byte[] data = item.Z();
                output.Write(data, 0, data.Length);
            }

            list.Insert(index, streamObject.WithReadOnly(true));
        }

        private protected override void RemoveItemAt(int index)
        {
            NodeList2 list = ElementExtensions2.AsQhFromOi(this);
            if (list == null)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351782197));
            }

            list.RemoveAt(index);
            // Emptying the array removes Symbol.xL. If the metadata dictionary is then empty,
            // Symbol.dB is removed too.
            if (list.Count == 0)
            {
                HashDictionary metadata = owner.GetMetadata(false);
                if (metadata == null) return;
                metadata.Remove(Symbol.xL);
                if (metadata.Count == 0)
                {
                    owner.store.nbu().Remove(Symbol.dB);
                }
            }
        }

        private sealed partial class RawBlobEnumerator : IEnumerable<RevocationOcsp>, IEnumerable, IEnumerator<RevocationOcsp>, IEnumerator, IDisposable
        {
            private int state;
            private readonly int initialThreadId;
            private RevocationOcsp current;
            private NodeList2 list;
            private Stream stream;
            internal RawBlobList owner;

            [DebuggerHidden]
            public RawBlobEnumerator(int state)
            {
                this.state = state;
                this.initialThreadId = Environment.CurrentManagedThreadId;
            }

            [DebuggerHidden]
            void IDisposable.Dispose()
            {
                // Only in states -3 and 1 is the held stream closed before the fields are cleared
                // and the state returns to -2.
                if (this.state == -3 || this.state == 1)
                {
                    this.DisposeCurrent();
                }

                this.list = null;
                this.stream = null;
                this.state = -2;
            }

            private void DisposeCurrent()
            {
                // Set to -1 before disposing, so a throwing stream dispose is not repeated by a
                // second Dispose.
                this.state = -1;
                if (this.stream != null) this.stream.Dispose();
            }

            RevocationOcsp IEnumerator<RevocationOcsp>.Current
            {
                [DebuggerHidden]
                get { return this.current; }
            }

            [DebuggerHidden]
            void IEnumerator.Reset()
            {
                throw new NotSupportedException();
            }

            object IEnumerator.Current
            {
                [DebuggerHidden]
                get { return this.current; }
            }

            [DebuggerHidden]
            IEnumerator<RevocationOcsp> IEnumerable<RevocationOcsp>.GetEnumerator()
            {
                RawBlobEnumerator enumerator;
                // Reused only for the first request on the creating thread; any other request gets
                // a new enumerator with the same owner.
                if (this.state == -2 && this.initialThreadId == Environment.CurrentManagedThreadId)
                {
                    this.state = 0;
                    enumerator = this;
                }
                else
                {
                    enumerator = new RawBlobEnumerator(0);
                    enumerator.owner = this.owner;
                }

                return enumerator;
            }

            [DebuggerHidden]
            IEnumerator IEnumerable.GetEnumerator()
            {
                return ((IEnumerable<RevocationOcsp>)this).GetEnumerator();
            }
        }
    }
}

internal sealed partial class ColorStyle2 : ClonedObject
{
    private sealed partial class MatrixList : DynamicList<Rectangle>
    {
        /// <summary>
        /// Each quadrilateral takes eight numbers in the Symbol.dR array, so the count is the
        /// integer quotient. For example, 17 numbers give 2 items, and the trailing number is
        /// ignored.
        /// </summary>
        private protected override int GetCount()
        {
            NodeList2 list = GetOrCreateResult as NodeList2;
            if (list == null) return 0;
            return list.Count / 8;
        }

        /// <summary>
        /// Visits whole groups of eight only. With 17 numbers, limit is 16 and the offsets are 0
        /// and 8. Count and dkm are captured at the start, and any change between items throws.
        /// </summary>
        private protected override IEnumerable<Rectangle> EnumerateMatrices()
        {
            NodeList2 list = GetOrCreateResult as NodeList2;
            if (list == null) yield break;
            int version = dkm;
            int count = list.Count;
            int limit = count / 8 * 8;
            for (int offset = 0; offset < limit; offset += 8)
            {
                if (version != dkm || count != list.Count)
                {
                    throw ExceptionFactory.InvalidStateDefault();
                }

                // Each value is read with NumericValue.Zero as the fallback. The pairs at offset,
                // offset+2, offset+4 and offset+6 become the four PageSize points in order.
                double x1 = ValueHelpers.Z<NumericValue>(list, offset, NumericValue.Zero).GetEmpty();
                double y1 = ValueHelpers.Z<NumericValue>(list, offset + 1, NumericValue.Zero).GetEmpty();
                double x2 = ValueHelpers.Z<NumericValue>(list, offset + 2, NumericValue.Zero).GetEmpty();
                double y2 = ValueHelpers.Z<NumericValue>(list, offset + 3, NumericValue.Zero).GetEmpty();
                double x3 = ValueHelpers.Z<NumericValue>(list, offset + 4, NumericValue.Zero).GetEmpty();
                double y3 = ValueHelpers.Z<NumericValue>(list, offset + 5, NumericValue.Zero).GetEmpty();
                double x4 = ValueHelpers.Z<NumericValue>(list, offset + 6, NumericValue.Zero).GetEmpty();
                double y4 = ValueHelpers.Z<NumericValue>(list, offset + 7, NumericValue.Zero).GetEmpty();
                yield return new Rectangle(new PageSize(x1, y1), new PageSize(x2, y2), new PageSize(x3, y3), new PageSize(x4, y4));
            }
        }

        private protected override void InsertMatrix(int index, Rectangle quad)
        {
            NodeList2 list = GetOrCreateResult as NodeList2;
            // With no array yet, only index 0 is allowed, and GetSecondary supplies the new array.
            if (list == null)
            {
                if (index != 0) throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749546));
                list = (NodeList2)GetSecondary();
            }

            // The item index becomes an array position, so item 2 starts at position 16. The eight
            // inserts go to consecutive positions in x, y order, which is the order
            // EnumerateMatrices reads them back.
            index *= 8;
            list.Insert(index, NumericValue.FromDouble(quad.Z().GetWidth()));
            list.Insert(index + 1, NumericValue.FromDouble(quad.Z().GetHeight()));
            list.Insert(index + 2, NumericValue.FromDouble(quad.u().GetWidth()));
            list.Insert(index + 3, NumericValue.FromDouble(quad.u().GetHeight()));
            list.Insert(index + 4, NumericValue.FromDouble(quad.C().GetWidth()));
            list.Insert(index + 5, NumericValue.FromDouble(quad.C().GetHeight()));
            list.Insert(index + 6, NumericValue.FromDouble(quad.y().GetWidth()));
            list.Insert(index + 7, NumericValue.FromDouble(quad.y().GetHeight()));
        }

        private protected override void RemoveAt2(int index)
        {
            // Checked against Count, the number of whole quadrilaterals, before conversion to an
            // array position.
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351749555));
            }

            index *= 8;
            NodeList2 list = (NodeList2)GetOrCreateResult;
            int remaining = 8;
            while (remaining-- > 0) list.RemoveAt(index);
            // An emptied array also removes the Symbol.dR key, the same state ClearItems leaves.
            if (list.Count == 0)
            {
                ElementExtensions2.AsYhElement(owner).Remove(Symbol.dR);
            }
        }

        private protected override void ClearItems()
        {
            ElementExtensions2.AsYhElement(owner).Remove(Symbol.dR);
        }

        /// <summary>
        /// Works on the Symbol.dR array of its owner.
        /// </summary>
        private sealed class MatrixNodeFactory
        {
            internal ColorStyle2 owner;

            public MatrixNodeFactory()
            {
            }

            internal TreeNodeBase GetNode()
            {
                // Resolves the Symbol.dR entry with array as the accepted kind.
                return (NodeList2)DictionaryChain.GetResolvedValue(ElementExtensions2.AsYhElement(owner), Symbol.dR, true, new ValueKind[]
{ValueKind.Array});
            }

            internal TreeNodeBase CreateNode()
            {
                // Stores a new empty array under Symbol.dR, replacing any existing value, and
                // returns it.
                NodeList2 list = NodeList2.GetEmpty();
                ElementExtensions2.AsYhElement(owner)[Symbol.dR] = list;
                return list;
            }
        }
    }
}
