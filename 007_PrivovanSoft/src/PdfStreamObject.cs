/*
 * Represents a PDF stream object: a dictionary, the stored bytes, and filters read from the
 * dictionary at construction. OpenStream hands out one EncodingStream at a time. Reading decodes
 * the stored bytes through each filter in order unless raw access is requested. Writing collects
 * bytes in memory; on Dispose it encodes them through the filters in reverse, stores them, and
 * updates the Length and DecodedLength entries. Visit(BitPacker) writes the dictionary, the stream
 * keyword, the stored bytes (encrypted when the writer's security flags ask for it) and the end
 * keyword.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

[DebuggerTypeProxy(typeof(PageLayers))]
internal sealed class PdfStreamObject : ClonableNode
{
    private byte[] data;
    private Stream openStream;
    private LazyNode owner;
    private readonly NameArrayList filters;

    internal PdfStreamObject(HashDictionary dictionary)
    {
        // The dictionary is visited with this object before being stored, and the filter list is
        // built from it here, once.
        dictionary.Visit(this);
        this.dictionary = dictionary;
        filters = NameArrayList.FromDictionary(dictionary);
    }

    internal override ClonableNode GetParent() => owner;

    internal override void Visit(ClonableNode node)
    {
        // An owner can be attached only once and only if it is a LazyNode; its document is then
        // applied to the dictionary. Passing null skips these checks and detaches the owner.
        if (node != null)
        {
            if (GetParent() != null)
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351774861));
            }
            if(!(node is LazyNode))
            {
                throw new ArgumentException(EmbeddedStrings.GetString(-1351774803));
            }
            ApplyValue(node.GetDocument());
        }

        owner = (LazyNode)node;
    }

    /// <summary>
    /// Null while no owner is attached.
    /// </summary>
    internal override Document4 GetDocument() => ((ClonableNode)owner)?.GetDocument();

    internal override void ApplyValue(Document4 document)
    {
        if (document == null)
        {
            return;
        }

        GetDictionary().ApplyValue(document);
    }

    public override ValueKind CanMerge() => ValueKind.Stream;

    /// <summary>
    /// Resolves DecodedLength as a number and returns null when it is missing, not an IntegerValue,
    /// or negative. For example, -1 gives null and 120 gives 120.
    /// </summary>
    public new int? GetEmpty() => !(DictionaryChain.GetResolvedValue(GetDictionary(), Symbol.DecodedLength, true, new []{ ValueKind.Number }) is IntegerValue decodedLength) || decodedLength.GetEmpty() < 0 ? new int?() : new int?(decodedLength.GetEmpty());

    public HashDictionary GetDictionary() => dictionary;

    public NameArrayList GetFilters() => filters;

    public int GetStreamLength() => DictionaryChain.GetValueOrDefault<IntegerValue>(GetDictionary(), Symbol.Length, IntegerValue.Zero2).GetEmpty();

    internal override ClonableNode WithReadOnly(bool readOnly) => base.GetEmpty() ?? LazyNode.Create(this);

    /// <summary>
    /// The clone maps the dictionary through mapper and gets its own copy of the stored bytes, so a
    /// later write to one object's stream leaves the other's data alone.
    /// </summary>
    internal override VisitableNode CloneMapped(Func<LazyNode, VisitableNode> mapper) => new PdfStreamObject((HashDictionary)GetDictionary().CloneMapped(mapper))
    {
        data = (byte[]) data.Clone()
    };

    public new PdfStreamObject SetLocked(bool locked) => (PdfStreamObject)Copy(locked);

    public new PdfStreamObject CloneWith(Func<LazyNode, VisitableNode> mapper) => (PdfStreamObject)base.CloneWith(mapper);

    public override string ToString() => $"{GetDictionary()}{EmbeddedStrings.GetString(-1351774748)}{GetStreamLength()}{EmbeddedStrings.GetString(-1351775209)}";

    public Stream OpenStream(StreamMode mode, StreamAccess access)
    {
        // The field is cleared only when the open stream is disposed, so a second call before then
        // throws.
        if (this.openStream != null)
        {
            throw new InvalidOperationException(EmbeddedStrings.GetString(-1351775228));
        }
        // WriteNew checks that the object is writable and starts from an empty buffer; the old
        // bytes are replaced only when that stream is disposed.
        if (mode == StreamMode.WriteNew)
        {
            ((ClonableNode) this).ValidateWritable();
            this.openStream = new EncodingStream(this, new MemoryStream(), access);
        }
        else
        {
            var content = data;
            // Default access decodes through each filter in listed order; any other access returns
            // the stored bytes unchanged. The buffer is created non-writable, which makes the
            // wrapper readable and seekable.
            if (access == StreamAccess.Default)
            {
                foreach (FilterBase2 filter in GetFilters())
                {
                    content = filter.Decode(content);
                }
            }
            this.openStream = new EncodingStream(this, new MemoryStream(content, false), access);
        }
        return this.openStream;
    }

    internal override void Visit(BitPacker writer)
    {
        GetDictionary().Visit(writer);
        Symbol.Stream.Visit(writer);
        writer.WriteLine(false);
        // Empty data writes the end keyword straight after the stream keyword line, with no second
        // line break.
        if (data.Length == 0)
        {
            Symbol.EndStream.Visit(writer);
            return;
        }
        var bytes = data;
        // Bytes are encrypted only when the writer's page is a PdfSecurity whose flags include
        // EncryptStreams. The result goes only to the writer, and the data field is not
        // reassigned.
        if (writer.GetPage() is PdfSecurity security && (security.GetFlags() & PdfImageFormat.EncryptStreams) == PdfImageFormat.EncryptStreams)
        {
            bytes = writer.GetPage().Encrypt(bytes);
        }
        writer.WriteBytes(bytes);
        writer.WriteLine(false);
        Symbol.EndStream.Visit(writer);
    }

    /// <summary>
    /// Starts with an empty byte array, so Visit and OpenStream have data to work with.
    /// </summary>
    public static PdfStreamObject CreateEmpty() => new PdfStreamObject(HashDictionary.CreateDefault())
    {
        data = Array.Empty<byte>()
    };

    /// <summary>
    /// Wraps a MemoryStream whose writability sets the mode: write-only and not seekable for new
    /// content, or read-only and seekable for existing content. Nulling owner in Dispose marks the
    /// stream closed, after which reads, writes and seeks throw ObjectDisposedException.
    /// </summary>
    private sealed class EncodingStream : Stream
    {
        private PdfStreamObject owner;
        private readonly StreamAccess access;
        private readonly MemoryStream buffer;

        public EncodingStream(PdfStreamObject owner, MemoryStream buffer, StreamAccess access)
        {
            this.owner = owner;
            this.access = access;
            this.buffer = buffer;
        }

        public override bool CanRead => !buffer.CanWrite;

        public override bool CanSeek => !buffer.CanWrite;

        public override bool CanWrite => buffer.CanWrite;

        public override long Length => buffer.Length;

        public override long Position
        {
            get => buffer.Position;
            set => Seek(value, SeekOrigin.Begin);
        }

        /// <summary>
        /// Nothing to flush; bytes reach the owner only in Dispose.
        /// </summary>
        public override void Flush()
        {
        }

        public override int Read(byte[] target, int offset, int count)
        {
            if (!this.buffer.CanRead)
            {
                throw new NotSupportedException();
            }
            if (owner == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }


            return this.buffer.Read(target, offset, count);
        }

        public override int ReadByte()
        {
            if (!buffer.CanRead)
            {
                throw new NotSupportedException();
            }
            if (owner == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            return buffer.ReadByte();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            if (!buffer.CanSeek)
            {
                throw new NotSupportedException();
            }
            if (this.owner == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
            return buffer.Seek(offset, origin);
        }

        /// <summary>
        /// The length can't be set in either mode.
        /// </summary>
        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }

        public override void Write(byte[] source, int offset, int count)
        {
            if (!this.buffer.CanWrite)
            {
                throw new NotSupportedException();
            }
            if (this.owner == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            this.buffer.Write(source, offset, count);
        }

        public override void WriteByte(byte value)
        {
            if (!buffer.CanWrite)
            {
                throw new NotSupportedException();
            }
            if (this.owner == null)
            {
                throw new ObjectDisposedException(GetType().Name);
            }

            buffer.WriteByte(value);
        }

        protected override void Dispose(bool disposing)
        {
            // The work runs only on the first Dispose, because owner is nulled in the finally
            // block; later calls only reach the base Dispose.
            if (this.owner != null)
            {
                try
                {
                    // Only write streams store anything; disposing a read stream just frees the
                    // owner's slot.
                    if (buffer.CanWrite)
                    {
                        if (access == StreamAccess.Raw)
                        {
                            this.owner.data = buffer.ToArray();
                        }
                        else
                        {
                            byte[] encoded = buffer.ToArray();
                            var decodedLength = encoded.Length;
                            // Filters are applied last to first, so that decoding in listed order
                            // undoes them. For example, with filters [A, B] the data is encoded by
                            // B and then A, and reading runs A.Decode and then B.Decode.
                            foreach (FilterBase2 filter in ((IEnumerable<FilterBase2>)this.owner.GetFilters()).Reverse())
                            {
                                encoded = filter.Encode(encoded);
                            }
                            this.owner.data = encoded;
                            // DecodedLength is kept only when encoding changed the size. If 100
                            // written bytes encode to 40, it is set to 100; if the size stays 100,
                            // any old entry is removed.
                            if (decodedLength != encoded.Length)
                            {
                                this.owner.GetDictionary()[Symbol.DecodedLength] = NumericValue.FromDouble(decodedLength);
                            }
                            else
                            {
                                this.owner.GetDictionary().Remove(Symbol.DecodedLength);
                            }
                        }
                        // Length is set to the stored byte count for raw and filtered writes
                        // alike.
                        this.owner.GetDictionary()[Symbol.Length] = NumericValue.FromDouble(this.owner.data.Length);
                    }
                }
                finally
                {
                    // Runs even if a filter throws, so the slot is freed and OpenStream can be
                    // called again.
                    this.owner.openStream = null;
                    this.owner = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}
