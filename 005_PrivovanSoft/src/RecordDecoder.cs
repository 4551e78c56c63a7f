internal sealed partial class RecordDecoder : DecoderBase {
    /// <summary>
    /// Any code in the same assembly can read and set these internal fields, and the constructor
    /// sets none of them, so they start as null or zero.
    /// </summary>
    internal BlockSource Blocks;
    internal ValueTable Values;
    internal StateMachine States;
    internal int Width;
    internal int Height;
    internal int Depth;
    internal string Title;
    internal int Version;
    internal string Label;
    internal ArchiveReader.HostOptions Options;
    private FrameBuffer sourceBuffer;
    private FrameBuffer workBuffer;
    private int blockIndex;
    private int blockCount;
    private int bitPosition;
    private RecordDecoder.DecodeState state;
    private byte[] data;
    private int dataLength;
    private int dataOffset;
    private int codeSize;
    private int[] codeTable;
    private int firstCode;
    private int lastCode;
    private int codeMask;
    private int clearCode;
    private int endCode;
    private int nextCode;
    private int pendingCount;
    private RecordDecoder.DecodeMode mode;
    private bool finished;
    private byte[] pixelBuffer;
    private int pixelIndex;
    private int row;
    private int column;
    private byte[] palette;
    private int paletteSize;
    /// <summary>
    /// The reader, sourceInfo and name go unchanged to the base constructor, which runs before this
    /// body.
    /// </summary>
    public RecordDecoder(ArchiveReader reader, SourceInfo sourceInfo, string name) : base(reader, sourceInfo, name) {
        // Only the work buffer is created here, so sourceBuffer, data, codeTable, pixelBuffer and
        // palette stay null, every counter stays zero and finished stays false.
        this.workBuffer = new MemoryBuffer();
    }
}
