/*
 * Stream adapter that forwards reads, writes, flushes and closes to a CompressionStream4 built
 * over the given stream. CanRead and CanWrite come from the wrapped stream underneath. The wrapper
 * cannot seek, and Length, Position, Seek and SetLength all throw NotSupportedException.
 */
using System;
using System.IO;

internal sealed class StreamWrapper : Stream {
    internal CompressionStream4 Inner;
    /// <summary>
    /// The shorter constructor passes BufferMode.Default as the level.
    /// </summary>
    public StreamWrapper(Stream input, ByteBufferPool mode, bool leaveOpen) : this(input, mode, BufferMode.Default, leaveOpen) { }

    public StreamWrapper(Stream input, ByteBufferPool mode, BufferMode level, bool leaveOpen) {
        this.Inner = new CompressionStream4(input, mode, level, false, leaveOpen);
    }

    /// <summary>
    /// Reads and writes the inner object's flushMode field directly, with no range check.
    /// </summary>
    public int GetBufferOffset() {
        return this.Inner.flushMode;
    }
    public void SetBufferOffset(int value) {
        this.Inner.flushMode = value;
    }
    /// <summary>
    /// Both byte counters come straight from the inner codec's y and t fields.
    /// </summary>
    public long GetBytesIn() {
        return this.Inner.codec.y;
    }
    public long GetBytesOut() {
        return this.Inner.codec.t;
    }

    /// <summary>
    /// Only the inner object is closed; leaveOpen from the constructor is passed on to it.
    /// </summary>
    public override void Close() {
        this.Inner.Close();
    }

    public override bool CanRead {
        get { return this.Inner.innerStream.CanRead; }
    }

    public override bool CanSeek {
        get { return false; }
    }

    public override bool CanWrite {
        get { return this.Inner.innerStream.CanWrite; }
    }

    public override void Flush() {
        this.Inner.Flush();
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    public override long Length {
        get { throw new NotSupportedException(); }
    }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
    public override long Position {
        get {
            throw new NotSupportedException();
        }
        set {
            throw new NotSupportedException();
        }
    }


    public override int Read(byte[] buffer, int offset, int count) {
        return this.Inner.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin) {
        throw new NotSupportedException();
    }

    public override void SetLength(long value) {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count) {
        this.Inner.Write(buffer, offset, count);
    }
}
