internal sealed partial class BlockReader : ValidationRuleBase {
    internal CompressionFlags headers;
    internal ImageDataFlags buffer;
    internal RegenerationState connection;
    internal int sequence;
    internal int retryCount;
    internal int timeoutMs;
    internal string remoteAddress;
    internal int port;
    internal string hostName;
    internal BufferedStreamReader.FrameInfo frame;
    /// <summary>
    /// Only secondaryReader gets a value in the constructor; this field has no initializer, so it
    /// starts out null.
    /// </summary>
    private StreamReader2 primaryReader;
    private StreamReader2 secondaryReader;
    private int bytesRead;
    private int blockSize;
    private int expectedLength;
    private BlockReader.ReadState readState;
    private byte[] readBuffer;
    private int headerOffset;
    private int chunkSize;
    private int chunkIndex;
    private int[] offsets;
    private int lastError;
    private int pendingCount;
    private int flags;
    private int keepAliveTimeout;
    private int checksum;
    private int version;
    private int generation;
    private BlockReader.WriteState writeState;
    private bool isClosed;
    private byte[] outputBuffer;
    private int headerLength;
    private int priority;
    private int index;
    private byte[] scratchBuffer;
    private int sourceOffset;
    /// <summary>
    /// Passes the stream, kind and name unchanged to ValidationRuleBase, whose constructor runs
    /// before this body, so base setup is complete before secondaryReader is assigned.
    /// </summary>
    public BlockReader(BufferedStreamReader stream, CompressionKind kind, string name) : base(stream, kind, name) {
        // A FaxParameterHandler is stored in a field declared as StreamReader2, so it must be a
        // StreamReader2 or convert to one; each BlockReader gets its own new instance.
        this.secondaryReader = new FaxParameterHandler();
    }
}
