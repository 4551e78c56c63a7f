/*
 * Declares the state for one archive entry: public header fields, private offset, segment,
 * checksum and stream bookkeeping, and a static resource cache shared by every instance. The
 * private constructor marks Owner with a boxed zero, resets Mode, calls Initialize, gives the
 * entry its own Options, and creates the shared cache only if none exists yet.
 */
using System;

internal sealed partial class ArchiveEntry : IDisposable {
    /// <summary>
    /// Static, so one cache serves all entries; the constructor fills it on first use and later
    /// entries reuse it.
    /// </summary>
    private static ResourceCache resourceCache;
    private static SharedState sharedState;
    private ulong dataOffset;

    internal string Name;

    internal int Flags;

    internal EntryHeader Header;

    internal ulong Length;

    internal TimeStamp Timestamp;

    internal int Crc;

    internal int Version;

    internal int Method;

    internal int Attributes;

    internal Checksum Checksum;

    internal int Index;

    internal byte[] Buffer;

    internal int Size;

    internal int Position;

    internal int Capacity;

    internal object Owner;

    internal StreamMode Mode;

    internal Options Options;

    private ulong startOffset;

    private ulong[] offsets;

    private int count;

    private short headerSize;

    private BlockInfo blockInfo;

    private int[] table;

    private uint[] words;

    private short nameLength;

    private ulong compressedSize;

    private ulong uncompressedSize;

    private short extraLength;

    private ulong localHeaderOffset;

    private int segmentIndex;

    private bool isOpen;

    private Segment[] segments;

    private int segmentCount;

    private Segment currentSegment;

    private ReadState readState;

    private Checksum[] checksums;

    private WriteState writeState;

    private Options localOptions;

    private bool disposed;

    private System.IO.Stream stream;

    private BufferPool bufferPool;

    /// <summary>
    /// Private, so entries can only be created from code inside this class.
    /// </summary>
    private ArchiveEntry()
    {
        // Owner is an object, so this stores a boxed int zero rather than leaving it null.
        this.Owner = 0;
        this.Mode = default(StreamMode);
        // Initialize runs before localOptions is assigned, so during that call localOptions is
        // still null.
        Initialize();
        localOptions = new Options();
        if (ArchiveEntry.resourceCache == null)
        {
            ArchiveEntry.resourceCache = new ResourceCache();
        }
    }
}
