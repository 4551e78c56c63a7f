using System.IO;

/// <summary>
/// Wraps another stream and forwards every call to it, counting the bytes read and written as they
/// pass through. Callers can read the write count with BytesWritten and lower it with
/// RewindWritten.
/// </summary>
internal sealed class CountingStream : Stream
{
    private Stream inner;

    private long bytesWritten;

    private long bytesRead;

    public CountingStream(Stream inner)
    {
        this.inner = inner;
    }

    public long BytesWritten()
    {
        return this.bytesWritten;
    }

    public void RewindWritten(long count)
    {
        // Subtracts with no floor, so rewinding more than was written leaves a negative count.
        this.bytesWritten -= count;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        int read = this.inner.Read(buffer, offset, count);
        // Adds the count the inner read actually returned, which can be less than requested and is
        // 0 at the end of the stream.
        this.bytesRead += read;
        return read;
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        this.inner.Write(buffer, offset, count);
        // The count is added only after the inner write returns, so a write that throws leaves the
        // tally unchanged.
        this.bytesWritten += count;
    }

    public override bool CanRead
    {
        get
        {
            return this.inner.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return this.inner.CanSeek;
        }
    }

    public override bool CanWrite
    {
        get
        {
            return this.inner.CanWrite;
        }
    }

    public override void Flush()
    {
        this.inner.Flush();
    }

    public override long Length
    {
        get
        {
            return this.inner.Length;
        }
    }

    public override long Position
    {
        get
        {
            return this.inner.Position;
        }

        set
        {
            // Setting Position becomes an absolute seek on the inner stream and changes neither
            // counter.
            this.inner.Seek(value, SeekOrigin.Begin);
        }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return this.inner.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        this.inner.SetLength(value);
    }
}
