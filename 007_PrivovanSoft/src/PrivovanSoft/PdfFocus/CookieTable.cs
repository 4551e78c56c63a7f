using System;
using System.Collections;
using System.IO;
using System.Text;


/// <summary>
/// ROD TOC.
/// </summary>
internal sealed class CookieTable : Hashtable
{
    /// <summary>
    /// Number of index entries read from the size field; Save writes the entries list count
    /// instead.
    /// </summary>
    private readonly int count;
    private ArrayList entries = ArrayList.Synchronized(new ArrayList(10));

    #region Constants

    /// <summary>
    ///The new line string.
    /// </summary>
    private static readonly string NewLine = Environment.NewLine;

    /// <summary>
    /// TOC_SIZE within the ROD is 4 bytes!
    /// </summary>
    private static readonly int SizeOffset = FileHeader3.RecordSize;

    /// <summary>
    /// TOC_INDEXENTRIES within the ROD
    /// </summary>
    private static readonly int EntriesOffset = SizeOffset + 4;
    #endregion Constants

    /// <summary>
    /// Parses the serialized TOC from a byte array.
    /// </summary>
    protected internal CookieTable(byte[] data)
    {
        //Parse TOC_SIZE
        this.count = RecordHeader4.ReadBigEndianInt32(data, SizeOffset);
        // The count must fit the bytes after the size field at 12 per entry, e.g. 100 data bytes
        // past the header allow at most 8 entries.
        if (this.count < 0 || this.count > (data.Length - EntriesOffset) / EntryRecord.RecordSize)
        {
            throw new InvalidDataException();
        }
        //Parse TOC_EntryIndexes
        int position = EntriesOffset;
        for (int index = 0; index < this.count; index++)
        {
            // Each index entry is three big-endian 32-bit values: key, offset and length.
            int key = RecordHeader4.ReadBigEndianInt32(data, position);
            int offset = RecordHeader4.ReadBigEndianInt32(data, position + 4);
            int length = RecordHeader4.ReadBigEndianInt32(data, position + 8);
            // Written as offset > Length - length so the bound check cannot overflow when offset +
            // length exceeds int range.
            if (offset < 0 || length < 0 || offset > data.Length - length)
            {
                throw new InvalidDataException();
            }
            this.entries.Add(new EntryRecord(key, offset, length));
            // Twelve bytes per entry, matching EntryRecord.RecordSize.
            position = position + 12;
        }
        // Chunks are built only after every entry is validated, so a bad entry rejects the whole
        // index before any chunk is stored.
        var enumerator = this.entries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var entry = (EntryRecord)enumerator.Current;
            FourCcChunk chunk = FourCcChunk.Create(entry.Key, data, entry.Offset, entry.Length);
            // Chunks are keyed by their own type code, so a later entry with the same code
            // replaces an earlier one.
            this[chunk.TypeCode] = chunk;
        }
    }

    /// <summary>
    /// Returns a String-representation for the ROD TOC
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder(EmbeddedStrings.GetString(-1352124726) + this.count.ToString() + EmbeddedStrings.GetString(-1352124691));
        StringBuilder lines = new StringBuilder(EmbeddedStrings.GetString(-1352114549));
        var keys = Keys.GetEnumerator();
        while (keys.MoveNext())
        {
            int key = (int)keys.Current;
            FourCcChunk chunk = (FourCcChunk)this[key];
            lines.Append(NewLine).Append(chunk.ToString());
        }
        builder.Append(ExtraChunkReader.Z(EmbeddedStrings.GetString(-1352114549), lines));
        return builder.Append(']').ToString();
    }
    /// <summary>
    /// read the content from a file used ROD
    /// </summary>
    public static CookieTable Load(byte[] data)
    {
        return new CookieTable(data);
    }
    /// <summary>
    /// Layout: size field after the file header, then 12-byte entries, then payloads packed in
    /// entry order.
    /// </summary>
    public void Save(FileStream stream)
    {
        int entryCount = this.entries.Count;
        //system position
        int sizePosition = FileHeader3.RecordSize;
        int indexPosition = sizePosition + 4;
        // Payloads start right after the index, e.g. 3 entries put the first payload at header
        // size + 4 + 36.
        int dataPosition = indexPosition + 3 * entryCount * 4;
        stream.Seek(sizePosition, SeekOrigin.Begin);
        // Values are written big-endian, matching what the constructor reads.
        FileHeader3.WriteBigEndianInt32(stream, entryCount);

        int entryPosition = indexPosition;
        int chunkPosition = dataPosition;

        var enumerator = this.entries.GetEnumerator();
        while (enumerator.MoveNext())
        {
            EntryRecord entry = (EntryRecord)enumerator.Current;
            // Looks up by the entry key, which must equal the chunk type code used as the table
            // key when parsing.
            FourCcChunk chunk = (FourCcChunk)this[entry.Key];
            stream.Seek(entryPosition, SeekOrigin.Begin);
            FileHeader3.WriteBigEndianInt32(stream, chunk.TypeCode);
            FileHeader3.WriteBigEndianInt32(stream, chunkPosition);
            FileHeader3.WriteBigEndianInt32(stream, chunk.PayloadLength);
            entryPosition += EntryRecord.RecordSize;//write 12 bytes ;
            stream.Seek(chunkPosition, SeekOrigin.Begin);
            stream.Write(chunk.Payload, chunk.PayloadOffset, chunk.PayloadLength);
            // Each payload follows the previous one with no padding.
            chunkPosition = chunkPosition + chunk.PayloadLength;
        }
    }

    /// <summary>
    /// ROD Specific class (12 bytes)
    /// </summary>
    private sealed class EntryRecord
    {
        /// <summary>
        /// Hashcode of the serializable data object [JWORD].
        /// </summary>
        internal int Key;

        /// <summary>
        /// Offset of the object relative to the start of the reference dataset
        /// [LWORD].
        /// </summary>
        internal int Offset;

        /// <summary>
        /// Size of the serialized object in bytes [LWORD].
        /// </summary>
        internal int Length;

        /// <summary>
        /// Size of an serialized index-entry
        /// </summary>
        public static readonly int RecordSize;

        /// <summary>
        /// Constructor of the <code>EntryRecord</code> class.
        /// </summary>
        internal EntryRecord(int key, int offset, int length)
        {
            //12 bytes here
            this.Key = key;
            this.Offset = offset;
            this.Length = length;
        }

        static EntryRecord()
        {
            RecordSize = 12;
        }
    }
}
