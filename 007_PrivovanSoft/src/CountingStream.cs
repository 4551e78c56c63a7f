using System;
using System.IO;

/// <summary>
/// Lets you count how many bytes have been sent over a Stream
/// </summary>
internal sealed class CountingStream : Stream, IDisposable
{
    internal Stream InnerStream;

    /// <summary>
    /// Sentinel meaning no length limit; the public constructors reject any negative length, so
    /// only the private path can store it.
    /// </summary>
    private const long UnknownLength = -99L;

    private long knownLength = -99L;

    private CountingStream(bool leaveOpen, long knownLength, Stream destination, z6 position)
    {
        InnerStream = destination;
        counter = position ?? new z6();
        this.knownLength = knownLength;
        this.leaveOpen = leaveOpen;
    }

    private z6 counter;

    private bool leaveOpen;

    /// <summary>
    /// Initializes a new instance of the <see cref="CountingStream"/> class.
    /// </summary>
    /// <param name="s">The underlying stream</param>
    /// <remarks>Default constructor expects a valid stream that can be read from</remarks>
    public CountingStream(Stream s)
        : this(true, -99L, s, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CountingStream"/> class.
    /// </summary>
    /// <param name="s">The underlying stream.</param>
    /// <param name="leaveOpen">
    /// if set to <c>true</c> [leave open].
    /// </param>
    public CountingStream(Stream s, bool leaveOpen)
        : this(leaveOpen, -99L, s, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CountingStream"/> class.
    /// </summary>
    /// <param name="s">The underlying stream.</param>
    /// <param name="knownLength">Known length of the stream.</param>
    /// <remarks>An exception is raised when length is smaller than 0</remarks>
    public CountingStream(Stream s, long knownLength)
        : this(true, knownLength, s, null)
    {
        if (knownLength < 0)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351901256));
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CountingStream"/> class.
    /// </summary>
    /// <param name="s">The underlying stream.</param>
    /// <param name="knownLength">The known length for the underlying stream. This can be used with sockets, for example, where we know the length of incoming data</param>
    /// <param name="leaveOpen">if set to <c>true</c>, the underlying stream is left open when this stream is closed.</param>
    public CountingStream(Stream s, long knownLength, bool leaveOpen)
        : this(leaveOpen, knownLength, s, null)
    {
        if (knownLength < 0)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351901256));
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="CountingStream" /> class.
    /// </summary>
    /// <param name="s">The underlying stream.</param>
    /// <param name="knownLength">The known length for the underlying stream. This can be used with sockets, for example, where we know the length of incoming data</param>
    /// <param name="leaveOpen">if set to <c>true</c>, the underlying stream is left open when this stream is closed.</param>
    /// <param name="position">The position counter, if required.</param>
    public CountingStream(Stream s, long knownLength, bool leaveOpen, z6 position)
        : this(leaveOpen, knownLength, s, position)
    {
        if (knownLength < 0)
        {
            throw new ArgumentException(EmbeddedStrings.GetString(-1351901256));
        }
    }

    /// <summary>
    /// Reports the amount of bytes counted so far.
    /// </summary>
    public long GetBytesRead()
    {
        return counter.Z();
    }

    public int GetBufferedCount()
    {
        return counter.opd();
    }

    /// <summary>
    /// Gets a value indicating whether the underlying stream is left open when this stream is closed.
    /// </summary>
    /// <returns>true if the underlying stream is left open; otherwise, false.</returns>
    public bool IsLeaveOpen()
    {
        return leaveOpen;
    }

    /// <summary>
    /// Sets a value indicating whether the underlying stream is left open when this stream is closed.
    /// </summary>
    /// <param name="leaveOpen">if set to <c>true</c>, the underlying stream is left open.</param>
    public void SetLeaveOpen(bool leaveOpen)
    {
        this.leaveOpen = leaveOpen;
    }

    /// <summary>
    /// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the position within the stream by the number of bytes read.
    /// </summary>
    /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte array with the values between offset and (offset + count - 1) replaced by the bytes read from the current source.</param>
    /// <param name="offset">The zero-based byte offset in <paramref name="buffer" /> at which to begin storing the data read from the current stream.</param>
    /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
    /// <returns>
    /// The total number of bytes read into the buffer. This can be less than the number of bytes requested if that many bytes are not currently available, or zero (0) if the end of the stream has been reached.
    /// </returns>
    public override int Read(byte[] buffer, int offset, int count)
    {
        int num = count;
        // With a known length, reads are capped at the bytes still left, for example length 100
        // with 90 counted allows at most 10, and return 0 once the cap is reached.
        if (knownLength != UnknownLength)
        {
            if (counter.Z() >= knownLength)
            {
                return 0;
            }
            long num2 = knownLength - counter.Z();
            if (num2 < count)
            {
                num = (int)num2;
            }
        }
        int num3 = InnerStream.Read(buffer, offset, num);
        if (num3 > 0)
        {
            // Only bytes actually returned are counted, so short reads keep the count exact.
            counter.Z(buffer, offset, num3);
        }
        return num3;
    }

    /// <summary>
    /// When overridden in a derived class, writes a sequence of bytes to the current stream and advances the current position within this stream by the number of bytes written.
    /// </summary>
    /// <param name="buffer">An array of bytes. This method copies <paramref name="count" /> bytes from <paramref name="buffer" /> to the current stream.</param>
    /// <param name="offset">The zero-based byte offset in <paramref name="buffer" /> at which to begin copying bytes to the current stream.</param>
    /// <param name="count">The number of bytes to be written to the current stream.</param>
    /// <exception cref="T:System.ArgumentException">The sum of <paramref name="offset" /> and <paramref name="count" /> is greater than the buffer length.</exception>
    /// <exception cref="T:System.ArgumentNullException">
    /// <paramref name="buffer" /> is null.
    /// </exception>
    /// <exception cref="T:System.ArgumentOutOfRangeException">
    /// <paramref name="offset" /> or <paramref name="count" /> is negative.
    /// </exception>
    /// <exception cref="T:System.IO.IOException">
    /// An I/O error occurred.
    /// </exception>
    /// <exception cref="T:System.NotSupportedException">
    /// The stream does not support writing.
    /// </exception>
    /// <exception cref="T:System.ObjectDisposedException">
    /// Methods were called after the stream was closed.
    /// </exception>
    public override void Write(byte[] buffer, int offset, int count)
    {
        // Bytes are counted before the inner write, so a failed write still leaves them counted.
        if (count > 0)
        {
            counter.Z(buffer, offset, count);
        }
        InnerStream.Write(buffer, offset, count);
    }

    /// <summary>
    /// Gets a value indicating whether the current stream supports reading.
    /// </summary>
    /// <value><c>true</c> if this instance can read; otherwise, <c>false</c>.</value>
    public override bool CanRead => InnerStream.CanRead;

    /// <summary>
    /// Gets a value indicating whether the current stream supports seeking.
    /// </summary>
    /// <value><c>true</c> if this instance can seek; otherwise, <c>false</c>.</value>
    public override bool CanSeek => false;

    /// <summary>
    /// Gets a value indicating whether the current stream supports writing.
    /// </summary>
    /// <value><c>true</c> if this instance can write; otherwise, <c>false</c>.</value>
    public override bool CanWrite => InnerStream.CanWrite;

    /// <summary>
    /// When overridden in a derived class, clears all buffers for this stream and causes any buffered data to be written to the underlying device.
    /// </summary>
    /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
    public override void Flush()
    {
        InnerStream.Flush();
    }

    /// <summary>
    /// When overridden in a derived class, gets the length in bytes of the stream.
    /// </summary>
    /// <value>A long value representing the length of the stream in bytes.</value>
    /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
    /// <exception cref="T:System.NotSupportedException">A class derived from Stream does not support seeking. </exception>
    /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed.</exception>
    public override long Length
    {
        get
        {
            if (knownLength == UnknownLength)
            {
                // With no known length this defers to the inner stream, which may throw when it
                // cannot seek.
                return InnerStream.Length;
            }
            return knownLength;
        }
    }

    /// <summary>
    /// When overridden in a derived class, gets or sets the position within the current stream.
    /// </summary>
    /// <value>The current position within the stream.</value>
    /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
    /// <exception cref="T:System.NotSupportedException">The stream does not support seeking. </exception>
    /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed.</exception>
    public override long Position
    {
        get
        {
            return counter.Z();
        }
        set
        {
            throw new NotSupportedException();
        }
    }

    /// <summary>
    /// When overridden in a derived class, sets the position within the current stream.
    /// </summary>
    /// <param name="offset">A byte offset relative to the <paramref name="origin" /> parameter.</param>
    /// <param name="origin">A value of type <see cref="T:System.IO.SeekOrigin" /> indicating the reference point used to obtain the new position.</param>
    /// <returns>The new position within the current stream.</returns>
    /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
    /// <exception cref="T:System.NotSupportedException">The stream does not support seeking, such as if the stream is constructed from a pipe or console output. </exception>
    /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed.</exception>
    public override long Seek(long offset, SeekOrigin origin)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// When overridden in a derived class, sets the length of the current stream.
    /// </summary>
    /// <param name="value">The desired length of the current stream in bytes.</param>
    /// <exception cref="T:System.IO.IOException">An I/O error occurs.</exception>
    /// <exception cref="T:System.NotSupportedException">The stream does not support seeking, such as if the stream is constructed from a pipe or console output. </exception>
    /// <exception cref="T:System.ObjectDisposedException">Methods were called after the stream was closed.</exception>
    public override void SetLength(long value)
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Disposing closes the inner stream only when leaveOpen is false.
    /// </summary>
    void IDisposable.Dispose()
    {
        Close();
    }

    public override void Close()
    {
        // The base is closed first, then the inner stream when this wrapper owns it.
        base.Close();
        if (!leaveOpen)
        {
            InnerStream.Close();
        }
    }
}
