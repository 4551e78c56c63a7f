internal sealed partial class BufferedSource : IBlockDecoder
{
    internal ChunkHeader Header;
    internal ChunkTrailer Trailer;
    internal ChunkOptions Options;
    internal int Width;
    internal int Height;
    internal int Depth;
    internal string Title;
    internal int Revision;
    internal string Label;
    internal ArchiveReader.Stamp Created;
    /// <summary>
    /// Only buffer is created in the constructor, so inputReader is still null right after
    /// construction.
    /// </summary>
    private BitReader inputReader;
    private BitReader buffer;
    private int bitOffset;
    private int bitCount;
    private int bitValue;
    private BufferedSource.ReadState readState;
    private byte[] inputData;
    private int inputOffset;
    private int inputLength;
    private int inputCount;
    private int[] lookupTable;
    private int tableBits;
    private int tableSize;
    private int blockLength;
    private int blockOffset;
    private int blockType;
    private int symbolCount;
    private int symbolIndex;
    private BufferedSource.WriteState writeState;
    private bool isFinalBlock;
    /// <summary>
    /// No array is allocated here, so window (like inputData, lookupTable and outputData) is null
    /// after construction.
    /// </summary>
    private byte[] window;
    private int windowSize;
    private int windowStart;
    private int windowEnd;
    private byte[] outputData;
    private int outputCount;
    /// <summary>
    /// Passes reader, source and name unchanged to the base constructor, then creates buffer. No
    /// field has an initializer, so every other field starts at its default: null, zero or false.
    /// </summary>
    public BufferedSource(ArchiveReader reader, SourceInfo source, string name) : base(reader, source, name)
    {
        buffer = new ByteBuffer();
    }
}
