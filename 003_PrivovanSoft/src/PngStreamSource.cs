/// <summary>
/// Feeds a DataSource from a Stream in reads of 4096 bytes. At the end of the data it reports to
/// the chunk source and supplies two fixed bytes instead.
/// </summary>
internal sealed class PngStreamSource : DataSource
{
	private ChunkSource chunkSource;

	private System.IO.Stream stream;

	private byte[] buffer;

	private bool startOfFile;

	public PngStreamSource(ChunkSource chunkSource)
	{
		this.chunkSource = chunkSource;
		buffer = new byte[4096];
	}

	public void SetSource(System.IO.Stream stream)
	{
		this.stream = stream;
		this.stream.Seek(0L, System.IO.SeekOrigin.Begin);
		// The stream is rewound to offset 0, so a stream that was already read is read again from
		// its beginning.
		Z(null, 0);
	}

	public override void InitSource()
	{
		startOfFile = true;
	}

	public override bool FillBuffer()
	{
		int num = stream.Read(buffer, 0, 4096);
		if (num <= 0)
		{
			// A stream that is empty on the very first fill also reports BufferError.h before
			// BufferError.d.
			if (startOfFile)
			{
				((ChunkStoreFactory)chunkSource).Z(BufferError.h);
			}
			((ChunkStoreFactory)chunkSource).u(BufferError.d);
			buffer[0] = byte.MaxValue;
			buffer[1] = 217;
			num = 2;
		}
		Z(buffer, num);
		startOfFile = false;
		// Always returns true; at the end of the data the two fixed bytes are delivered, not an
		// empty buffer.
		return true;
	}
}
