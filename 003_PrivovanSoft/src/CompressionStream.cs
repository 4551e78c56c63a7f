/*
 * Wraps another stream so that bytes written are compressed into it, or bytes read are
 * decompressed from it, with all real work done by a CompressorEngine built once in the
 * four-argument constructor. The other constructors fill in default level and leaveOpen false.
 * Every read, write and flush passes straight to the engine after a disposed check. Seeking,
 * length and setting position are refused, so the stream is forward-only. The static helpers run a
 * whole string or byte array through a temporary instance backed by a MemoryStream.
 */
using System;
using System.IO;

internal sealed class CompressionStream : Stream
{
    /// <summary>
    /// Created in the constructor and never replaced, so every member after construction can use it
    /// without a null check.
    /// </summary>
    internal CompressorEngine Engine;

    /// <summary>
    /// Set once by Dispose; most members then throw ObjectDisposedException, but Position, the Get
    /// accessors and the unsupported members do not look at it.
    /// </summary>
    private bool disposed;

    public CompressionStream(Stream stream, CompressionDirection direction)
        : this(stream, direction, CompressionLevel.Default, false)
    {
    }

    public CompressionStream(Stream stream, CompressionDirection direction, CompressionLevel level)
        : this(stream, direction, level, false)
    {
    }

    public CompressionStream(Stream stream, CompressionDirection direction, bool leaveOpen)
        : this(stream, direction, CompressionLevel.Default, leaveOpen)
    {
    }

    public CompressionStream(Stream stream, CompressionDirection direction, CompressionLevel level, bool leaveOpen)
    {
        this.Engine = new CompressorEngine(stream, direction, level, WindowSize.Default, leaveOpen);
    }

    public FlushMode GetMode()
    {
        return Engine.FlushMode;
    }

    public void SetMode(FlushMode mode)
    {
        if (disposed)
            throw new ObjectDisposedException(StringTable.Get(-1806865160));
        this.Engine.FlushMode = mode;
    }

    public int GetBufferSize()
    {
        return Engine.BufferSize;
    }

    public void SetBufferSize(int size)
    {
        if (disposed)
            throw new ObjectDisposedException(StringTable.Get(-1806865160));
        // The size can only change before the engine has allocated its working buffer, so it must
        // be set before the first read or write.
        if (Engine.WorkingBuffer != null)
            throw new CompressionException(StringTable.Get(-1806862974));
        // The size must be at least 1024 bytes; for example, 512 throws with 512 and 1024 in the
        // message, while 1024 is accepted.
        if (size < 1024)
            throw new CompressionException(string.Format(StringTable.Get(-1806862887), size, 1024));
        this.Engine.BufferSize = size;
    }

    public long GetInputPosition()
    {
        return Engine.Codec.TotalBytesIn;
    }

    public long GetOutputPosition()
    {
        return Engine.Codec.TotalBytesOut;
    }

    protected override void Dispose(bool disposing)
    {
        // The finally lets the base class clean up even if closing the engine throws; in that case
        // disposed stays false, so a later Dispose tries to close the engine again.
        try
        {
            if (!disposed)
            {
                // The engine is closed only on an explicit Dispose, not from a finalizer, where
                // disposing is false.
                if (disposing && Engine != null)
                    Engine.Close();

                disposed = true;
            }
        }
        finally
        {
            base.Dispose(disposing);
        }
    }

    public override bool CanRead
    {
        get
        {
            // The capabilities come from the wrapped stream, so a compressing instance over a
            // read-only stream reports CanWrite false.
            if (disposed)
                throw new ObjectDisposedException(StringTable.Get(-1806865160));
            return Engine.BaseStream.CanRead;
        }
    }

    public override bool CanSeek
    {
        get
        {
            return false;
        }
    }

    public override bool CanWrite
    {
        get
        {
            if (disposed)
                throw new ObjectDisposedException(StringTable.Get(-1806865160));
            return Engine.BaseStream.CanWrite;
        }
    }

    public override void Flush()
    {
        if (disposed)
            throw new ObjectDisposedException(StringTable.Get(-1806865160));
        Engine.Flush();
    }

    public override long Length
    {
        get
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Reports the codec's output count when the engine's position source is Writer, its input
    /// count when the source is Reader, and 0 otherwise.
    /// </summary>
    public override long Position
    {
        get
        {
            if (Engine.Source == CompressorEngine.PositionSource.Writer)
            {
                return Engine.Codec.TotalBytesOut;
            }

            if (Engine.Source == CompressorEngine.PositionSource.Reader)
            {
                return Engine.Codec.TotalBytesIn;
            }

            return 0L;
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (disposed)
            throw new ObjectDisposedException(StringTable.Get(-1806865160));
        return this.Engine.Read(buffer, offset, count);
    }

    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (disposed)
            throw new ObjectDisposedException(StringTable.Get(-1806865160));
        this.Engine.Write(buffer, offset, count);
    }

    /// <summary>
    /// Uses BestCompression and gathers all compressed bytes in the MemoryStream, whose array is
    /// taken before the finally disposes it.
    /// </summary>
    public static byte[] Compress(string text)
    {
        var memoryStream = new MemoryStream();
        byte[] result;
        try
        {
            Stream stream = new CompressionStream(memoryStream, CompressionDirection.Compress, CompressionLevel.BestCompression);
            CompressorEngine.CompressString(text, stream);
            result = memoryStream.ToArray();
        }
        finally
        {
            if (memoryStream != null)
                memoryStream.Dispose();
        }

        return result;
    }

    /// <summary>
    /// Same steps as the string overload, passing the raw bytes to the engine instead.
    /// </summary>
    public static byte[] Compress(byte[] data)
    {
        var memoryStream = new MemoryStream();
        byte[] result;
        try
        {
            Stream stream = new CompressionStream(memoryStream, CompressionDirection.Compress, CompressionLevel.BestCompression);
            CompressorEngine.CompressBuffer(data, stream);
            result = memoryStream.ToArray();
        }
        finally
        {
            if (memoryStream != null)
                memoryStream.Dispose();
        }

        return result;
    }

    public static string DecompressToString(byte[] data)
    {
        // The input array backs the MemoryStream that the decompressing stream reads from; the
        // default level and leaveOpen false are used.
        var memoryStream = new MemoryStream(data);
        string result;
        try
        {
            Stream stream = new CompressionStream(memoryStream, CompressionDirection.Decompress);
            result = CompressorEngine.DecompressString(data, stream);
        }
        finally
        {
            if (memoryStream != null)
                memoryStream.Dispose();
        }

        return result;
    }

    public static byte[] Decompress(byte[] data)
    {
        var memoryStream = new MemoryStream(data);
        byte[] result;
        try
        {
            Stream stream = new CompressionStream(memoryStream, CompressionDirection.Decompress);
            result = CompressorEngine.DecompressBuffer(data, stream);
        }
        finally
        {
            if (memoryStream != null)
                memoryStream.Dispose();
        }

        return result;
    }
}
