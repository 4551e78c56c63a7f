/*
 * Holds the state of one reader block: chunk header, read options, stream handle, offset, length,
 * position, plus private counters and buffers for chunk, bit and output handling. The constructor
 * passes reader, host and name to the Block base and creates the memory sink.
 */
#nullable disable

internal sealed partial class BufferedReader : Block
{
  internal ChunkHeader Header;
  internal ReadOptions Options;
  internal StreamHandle Handle;
  internal int Offset;
  internal int Length;
  internal int Position;
  internal string Label;
  internal int Version;
  internal string Tag;
  internal PackageReader.ContextKind Kind;
  private ByteSink _sourceSink;
  private ByteSink _memorySink;
  private int _readIndex;
  private int _readCount;
  private int _chunkIndex;
  private BufferedReader.ChunkState _chunkState;
  private byte[] _chunkBuffer;
  private int _chunkSize;
  private int _chunkOffset;
  private int _chunkRemaining;
  private int[] _table;
  private int _tableIndex;
  private int _bitBuffer;
  private int _bitCount;
  private int _blockLength;
  private int _blockOffset;
  private int _blockCount;
  private int _mode;
  private BufferedReader.ReadState _readState;
  private bool _finished;
  private byte[] _outputBuffer;
  private int _outputStart;
  private int _outputEnd;
  private int _outputLength;
  private byte[] _scratch;
  private int _scratchLength;
  /// <summary>
  /// Passes reader, host and name straight to the Block base without checking them here.
  /// </summary>
  public BufferedReader(PackageReader reader, ReaderHost host, string name)
    : base(reader, host, name)
  {
    // Of the two sinks, this constructor assigns only the memory sink; _sourceSink is not set
    // here.
    this._memorySink = new MemoryByteSink();
  }
}
