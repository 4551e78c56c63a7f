using System;

internal sealed partial class ArchiveReader : IDisposable
{
	/// <summary>
	/// Static, so one DecoderContext is shared by every ArchiveReader; the first constructor that
	/// finds it null creates it, and later instances reuse it.
	/// </summary>
	private static DecoderContext sharedContext;

	private static CacheSlot cacheSlot;

	private ulong streamOffset;

	internal string sourceName;

	internal int rowCount;

	internal ChunkTable chunkTable;

	internal ulong dataLength;

	internal EntryIndex entryIndex;

	internal int segmentCount;

	internal int pageSize;

	internal int pageCount;

	internal int columnCount;

	internal DecoderBase segmentInfo;

	internal int recordCount;

	internal byte[] buffer;

	internal int position;

	internal int length;

	internal int version;

	internal object owner;

	internal RecordKind kind;

	internal FrameBuffer frameBuffer;

	private ulong currentValue;

	private ulong[] valueTable;

	private int bitCount;

	private short headerFlags;

	private HuffmanTable2 huffmanTable;

	private int[] indexTable;

	private uint[] wordTable;

	private short blockType;

	private ulong readOffset;

	private ulong blockStart;

	private short mode;

	private ulong blockEnd;

	private int blockIndex;

	private bool isFinished;

	private PageBlock[] pageBlocks;

	private int pageBlockCount;

	private PageBlock currentBlock;

	private BlockHeader blockHeader;

	private DecoderBase[] decoders;

	private ReadState readState;

	private FrameBuffer outputBuffer;

	private bool disposed;

	private System.IO.Stream stream;

	private StreamSource source;

	/// <summary>
	/// Private, so only code inside ArchiveReader can create instances.
	/// </summary>
	private ArchiveReader()
	{
		// Stores a boxed int zero, so owner is a non-null object once construction ends.
		owner = 0;
		kind = default(RecordKind);
		// Runs before outputBuffer is assigned, so any value Initialize puts there is replaced by
		// the fresh FrameBuffer in the next statement.
		Initialize();
		outputBuffer = new FrameBuffer();
		if (sharedContext == null)
		{
			sharedContext = new DecoderContext();
		}
	}
}
