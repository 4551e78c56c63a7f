/*
 * Holds the state for reading one archive, such as entry headers, offsets, block and segment
 * tables, decoders and the underlying stream. The private constructor sets the starting context
 * and read mode, calls Initialize, creates the instance's bit reader and makes sure the static
 * shared pool exists.
 */
using System;

internal sealed partial class ArchiveReader : IDisposable{
  /// <summary>
  /// Static, so a single pool is shared by every ArchiveReader instance.
  /// </summary>
  private static SharedPool sharedPool;
  private static ArchiveReader.ChunkTable chunkTable;
  private ulong archiveLength;
  internal string fileName;
  internal int fileIndex;
  internal EntryHeader header;
  internal ulong dataOffset;
  internal ByteBuffer3 buffer;
  internal int blockCount;
  internal int blockSize;
  internal int nameLength;
  internal int extraLength;
  internal IBlockDecoder blockDecoder;
  internal int flags;
  internal byte[] readBuffer;
  internal int position;
  internal int entryCount;
  internal int headerSize;
  internal object context;
  internal ArchiveReader.ReadMode readMode;
  internal BitReader reader;
  private ulong directoryOffset;
  private ulong[] entryOffsets;
  private int currentEntry;
  private short version;
  private Directory2 directory;
  private int[] entryPositions;
  private uint[] checksums;
  private short diskNumber;
  private ulong dataStart;
  private ulong dataEnd;
  private short method;
  private ulong compressedSize;
  private int currentBlock;
  private bool isOpen;
  private Segment[] segments;
  private int segmentCount;
  private Segment currentSegment;
  private ArchiveReader.HeaderInfo headerInfo;
  private IBlockDecoder[] decoders;
  private ArchiveReader.BlockIndex blockIndex;
  private BitReader bitReader;
  private bool leaveOpen;
  private System.IO.Stream stream;
  private StreamSource streamSource;

  /// <summary>
  /// Being private, this constructor can only be called from code inside ArchiveReader.
  /// </summary>
  private ArchiveReader() {
    // The int 0 is boxed into the object field, so context starts as a boxed zero rather than
    // null.
    context = 0;
    readMode = ReadMode.None;
    // Initialize runs before bitReader is assigned on the next line.
    Initialize();
    bitReader = new BitReader();

    // The pool is created only on the first construction; later instances reuse it.
    if (sharedPool == null)
      sharedPool = new SharedPool();
  }
}
