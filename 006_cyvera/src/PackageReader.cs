/*
 * Holds the state of a package reader that only code inside this class can create, because its
 * constructor is private. Construction clears the context and access mode, calls Reset, gives each
 * reader its own ByteSink, and creates a ResourceLoader once, which every reader then shares.
 */
using System;
using System.IO;

internal sealed partial class PackageReader : IDisposable
{
    private ulong baseOffset;

    internal string Name;

    internal int Version;

    internal Header Header;

    internal ulong Length;

    internal Index Index;

    internal int EntryCount;

    internal int Position;

    internal int Capacity;

    internal int BlockSize;

    internal Block CurrentBlock;

    internal int Width;

    internal byte[] Buffer;

    internal int Offset;

    internal int Total;

    internal int Size;

    internal object Context;

    internal ReadMode AccessMode;

    internal ByteSink ActiveDecoder;

    private ulong dataOffset;

    private ulong[] offsets;

    private int offsetCount;

    private short flags;

    private Checksum checksum;

    private int[] indices;

    private uint[] values;

    private short method;

    private ulong compressedSize;

    private ulong uncompressedSize;

    private short compression;

    private ulong entryOffset;

    private int entryIndex;

    private bool isOpen;

    private Chunk[] chunks;

    private int chunkCount;

    private Chunk currentChunk;

    private ScanState scanState;

    private Block[] blocks;

    private Walker walker;

    private ByteSink sink;

    private bool disposed;

    private Stream stream;

    private ReaderOptions options;

    /// <summary>
    /// Static, so one loader serves every PackageReader; only the first constructor call allocates
    /// it.
    /// </summary>
    private static ResourceLoader loader;

    private static CacheState cacheState;

    private PackageReader()
    {
        // Context is typed object, so this stores a boxed zero rather than null.
        Context = 0;
        AccessMode = default(ReadMode);
        Reset();
        // Allocated per instance, so readers never share one sink object.
        sink = new ByteSink();
        if (loader == null)
        {
            loader = new ResourceLoader();
        }
    }
}
