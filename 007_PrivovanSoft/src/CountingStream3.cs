/*
 * Wraps another stream, forwards every call to it, and keeps running totals of bytes read and
 * bytes written. Read adds the count the inner stream actually returned. Write adds the requested
 * count once the inner write returns. RewindWritten takes bytes back off the written total. Only
 * the written total has a getter.
 */
using System.IO;

internal sealed class CountingStream3 : Stream
{
    private Stream innerStream;
    private long bytesWritten;
    private long bytesRead;

    public CountingStream3(Stream innerStream)
    {
        this.innerStream = innerStream;
    }

    public override bool CanRead => innerStream.CanRead;
    public override bool CanSeek => innerStream.CanSeek;
    public override bool CanWrite => innerStream.CanWrite;
    public override void Flush() => innerStream.Flush();
    public override long Length => innerStream.Length;

    public long GetBytesWritten()
    {
        return bytesWritten;
    }

    public void RewindWritten(long count)
    {
        // There is no lower bound, so a count above the current total leaves the total negative.
        bytesWritten -= count;
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        var read = this.innerStream.Read(buffer, offset, count);
        this.bytesRead += read;
        return read;
    }

    public override long Position
    {
        get { return innerStream.Position; }
        // Setting Position seeks from the start of the inner stream and leaves both byte totals
        // unchanged.
        set { innerStream.Seek(value, SeekOrigin.Begin); }
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        return this.innerStream.Seek(offset, origin);
    }

    public override void SetLength(long value)
    {
        this.innerStream.SetLength(value);
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        this.innerStream.Write(buffer, offset, count);
        // Adds the requested count rather than a measured one, and only after the inner Write
        // returns, so a throwing write adds nothing.
        this.bytesWritten += count;
    }
}
