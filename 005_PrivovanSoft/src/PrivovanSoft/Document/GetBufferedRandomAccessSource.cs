using System;

namespace PrivovanSoft.Document {
    /// <summary>
/// A wrapper class that takes an existing <code>RandomAccessSource</code> and wraps it in a buffered layer.  This permanently 'attathes' the source to this object.  When close is called (or when this object is GC'ed)
/// the underlying source will have close called as well.
/// <para>
/// This class does NOT guarantee thread safety.  Even though the abstract contract for RandomAccessSource indicates that it is thread safe, it is not thread safe due to the internal buffering.
/// </para>
/// </summary>
   internal class GetBufferedRandomAccessSource : IRandomAccessSource, IDisposable
{

	/** the underlying source */
    private readonly IRandomAccessSource source;
    /** the buffer being used */
    private readonly byte[] buffer;
    /** position in the buffer of the stream */
    private long startPosInSource = -1;

    /** position in the buffer of the stream (-1 if empty) */
    private long endPosInSource = -1;

	/**
	 * Creates a new GetBufferedRandomAccessSource from an existing RandomAccessSource.  This object will ultimately take ownership of the source.  
	 * @param source	the source to take ownership of and whose contents will be buffered
	 */
	public GetBufferedRandomAccessSource(IRandomAccessSource source) {
		this.source = source;
        // A quarter of the source length clamped to 1..4096 bytes. For example, 10000 gives 2500,
        // 100000 gives 4096 and 0 gives 1.
        this.buffer = new byte[(int)Math.Min(Math.Max(source.Length / 4, 1), 4096)]; // creates a buffer which between 1 and 4096 bytes, and is usually 25% of the length of the underlying source
        this.startPosInSource = -1;
        this.endPosInSource = -1;
	}

    public virtual int Get(long position)
    {
        int tmpPosition;

        // The buffered window is inclusive. Both bounds start at -1, so the first read at any
        // non-negative position refills.
        if (position < this.startPosInSource || position > this.endPosInSource)
        {
            int got = source.Get(position, this.buffer, 0, this.buffer.Length);
            // End of source is passed through as -1 and leaves the window unchanged.
            if (got == -1) { return -1; }
            this.startPosInSource = position;
            this.endPosInSource = position+got-1;
        }
        // A refill always starts at the requested position, so after one the offset is 0.
        tmpPosition = (int)(position - this.startPosInSource);
        // Results are 0..255, which keeps -1 distinct as the end marker.
        return 0xff & this.buffer[tmpPosition];
    }

    public virtual int Get(long position, byte[] bytes, int off, int len) {
        // Bulk reads go straight to the source and neither use nor change the buffered window.
        return source.Get(position, bytes, off, len);
    }

    public virtual long Length {
        get { return source.Length; }
    }

    public virtual void Close() {
        source.Close();
        // Resetting the window stops later single-byte reads from returning bytes buffered before
        // Close.
        startPosInSource = -1;
        endPosInSource = -1;
    }

	/**
	 * Calls close()
	 */
	public virtual void Dispose() {
		this.Close();
	}

}
}
