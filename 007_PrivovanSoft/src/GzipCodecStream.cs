/*
 * Wraps a DeflateStream engine to write or read gzip data. On the first write, a gzip header
 * carrying the optional file name, comment and modification time goes straight to the underlying
 * stream, and later bytes pass through the engine. When reading, the engine's name and comment are
 * copied in after the first Read. Flush mode and buffer size live on the engine and can be changed
 * only before disposal, and buffer size also only before the engine allocates its buffer. Dispose
 * closes the engine and keeps its checksum for GetChecksum. The static helpers compress or
 * decompress whole strings and byte arrays in memory.
 */
using System;
using System.IO;
using System.Text;

internal sealed class GzipCodecStream : System.IO.Stream
{
    /// <summary>
    /// Stored in the header as whole seconds since UnixEpoch. If it is still null when the header
    /// is built, the current local time is filled in.
    /// </summary>
    public System.Nullable<System.DateTime> ModifiedTime;

    /// <summary>
    /// Size in bytes of the header written by EmitHeader, added to the writer's Position.
    /// </summary>
    private int headerBytes;

    internal DeflateStream engine;

    private bool disposed;

    /// <summary>
    /// Ensures the name and comment are copied from the engine only once, after the first Read.
    /// </summary>
    private bool firstReadDone;

    private string fileName;

    private string comment;

    /// <summary>
    /// Stays zero until Dispose copies the engine's checksum.
    /// </summary>
    private int crc;

    public GzipCodecStream(System.IO.Stream stream, CompressionMode2 mode)
        : this(stream, mode, CompressionLevel.Default, false)
    {
    }

    public GzipCodecStream(System.IO.Stream stream, CompressionMode2 mode, CompressionLevel level)
        : this(stream, mode, level, false)
    {
    }

    public GzipCodecStream(System.IO.Stream stream, CompressionMode2 mode, bool leaveOpen)
        : this(stream, mode, CompressionLevel.Default, leaveOpen)
    {
    }

    public GzipCodecStream(System.IO.Stream stream, CompressionMode2 mode, CompressionLevel level, bool leaveOpen)
    {
        this.engine = new DeflateStream(stream, mode, level, BufferSize.Gzip, leaveOpen);
    }

    internal static readonly System.DateTime UnixEpoch = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);

    /// <summary>
    /// Encoding for the file name and comment bytes, looked up by an embedded name when the type is
    /// first used. Encoding.GetEncoding throws for an unknown name, which makes the type
    /// initializer fail.
    /// </summary>
    internal static readonly System.Text.Encoding HeaderEncoding = System.Text.Encoding.GetEncoding(EmbeddedStrings.GetString(-1352085955));

    public string GetComment()
    {
        return this.comment;
    }

    public void SetComment(string value)
    {
        if (this.disposed)
        {
            throw new System.ObjectDisposedException(EmbeddedStrings.GetString(-1351902756));
        }
        this.comment = value;
    }

    public string GetFileName()
    {
        return this.fileName;
    }

    public void SetFileName(string value)
    {
        if (this.disposed)
        {
            throw new System.ObjectDisposedException(EmbeddedStrings.GetString(-1351902756));
        }
        this.fileName = value;
        if (this.fileName == null)
        {
            return;
        }
        // If the name contains the first embedded marker, every forward slash becomes a backslash,
        // before the checks below.
        if (this.fileName.IndexOf(EmbeddedStrings.GetString(-1352030071)) != -1)
        {
            this.fileName = this.fileName.Replace('/', '\\');
        }
        // A name ending with the second embedded marker is rejected. A name containing it
        // elsewhere is cut to the result of Path.GetFileName.
        if (this.fileName.EndsWith(EmbeddedStrings.GetString(-1351902771)))
        {
            throw new System.Exception(EmbeddedStrings.GetString(-1351902779));
        }
        if (this.fileName.IndexOf(EmbeddedStrings.GetString(-1351902771)) != -1)
        {
            this.fileName = System.IO.Path.GetFileName(this.fileName);
        }
    }

    public int GetChecksum()
    {
        return this.crc;
    }

    public Dictionary2 GetMode()
    {
        return this.engine.flushMode;
    }

    public void SetMode(Dictionary2 value)
    {
        if (this.disposed)
        {
            throw new System.ObjectDisposedException(EmbeddedStrings.GetString(-1351902756));
        }
        this.engine.flushMode = value;
    }

    public int GetBufferSize()
    {
        return this.engine.bufferSize;
    }

    public void SetBufferSize(int size)
    {
        if (this.disposed)
        {
            throw new System.ObjectDisposedException(EmbeddedStrings.GetString(-1351902756));
        }
        // Once the engine's buffer exists, the size is fixed and this throws.
        if (this.engine.buffer != null)
        {
            throw new ProcessingException(EmbeddedStrings.GetString(-1351902902));
        }
        // Sizes below 1024 are rejected. For example, 512 fails with a message formatted with 512
        // and 1024.
        if (size < 1024)
        {
            throw new ProcessingException(string.Format(EmbeddedStrings.GetString(-1351902877), (object)size, (object)1024));
        }
        this.engine.bufferSize = size;
    }

    public long GetCompressedSize()
    {
        return this.engine.codec.TotalBytesOut;
    }

    public long GetInputSize()
    {
        return this.engine.codec.TotalBytesIn;
    }

    protected override void Dispose(bool disposing)
    {
        try
        {
            if (!this.disposed)
            {
                if (disposing && this.engine != null)
                {
                    this.engine.Close();
                    // The checksum is read after Close, and only when disposing with an engine
                    // present.
                    this.crc = this.engine.GetChecksum();
                }
                // Set even when disposing is false, so later calls throw ObjectDisposedException.
                // base.Dispose runs in finally even if Close throws.
                this.disposed = true;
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
            if (this.disposed)
            {
                throw new System.ObjectDisposedException(EmbeddedStrings.GetString(-1351902756));
            }
            return this.engine.baseStream.CanRead;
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
            if (this.disposed)
            {
                throw new System.ObjectDisposedException(EmbeddedStrings.GetString(-1351902756));
            }
            return this.engine.baseStream.CanWrite;
        }
    }

    public override void Flush()
    {
        if (this.disposed)
        {
            throw new System.ObjectDisposedException(EmbeddedStrings.GetString(-1351902756));
        }
        this.engine.Flush();
    }

    public override long Length
    {
        get
        {
            throw new System.NotSupportedException();
        }
    }

    public override long Position
    {
        get
        {
            // In Writer state, the position is the uncompressed bytes accepted plus the header
            // size. In Reader state, it is the bytes produced plus the engine's header length. Any
            // other state gives 0.
            if (this.engine.state == DeflateStream.DeflateMode.Writer)
            {
                return this.engine.codec.TotalBytesIn + headerBytes;
            }
            if (this.engine.state == DeflateStream.DeflateMode.Reader)
            {
                return this.engine.codec.TotalBytesOut + this.engine.headerLength;
            }
            return 0L;
        }
        set
        {
            throw new System.NotSupportedException();
        }
    }

    public override int Read(byte[] buffer, int offset, int count)
    {
        if (this.disposed)
        {
            throw new System.ObjectDisposedException(EmbeddedStrings.GetString(-1351902756));
        }
        int read = this.engine.Read(buffer, offset, count);
        // Runs after the first Read returns and goes through the setters, so SetFileName's
        // rewriting and its exception for a rejected name also apply to names read from the
        // stream.
        if (!this.firstReadDone)
        {
            this.firstReadDone = true;
            SetFileName(this.engine.fileName);
            SetComment(this.engine.comment);
        }
        return read;
    }

    public override long Seek(long offset, System.IO.SeekOrigin origin)
    {
        throw new System.NotSupportedException();
    }

    public override void SetLength(long value)
    {
        throw new System.NotSupportedException();
    }

    public override void Write(byte[] buffer, int offset, int count)
    {
        if (this.disposed)
        {
            throw new System.ObjectDisposedException(EmbeddedStrings.GetString(-1351902756));
        }
        // The header is written once, while the engine state is still Undefined, and only when
        // IsDecompressing returns true. Otherwise the first Write throws InvalidOperationException
        // before anything is written.
        if (this.engine.state == DeflateStream.DeflateMode.Undefined)
        {
            if (this.engine.IsDecompressing())
            {
                headerBytes = this.EmitHeader();
            }
            else
            {
                throw new System.InvalidOperationException();
            }
        }
        this.engine.Write(buffer, offset, count);
    }

    private int EmitHeader()
    {
        int position;
        byte[] header;
        byte flags;
        int commentLength, nameLength;
        // Each present string is encoded once. Its length gets one extra byte for the zero
        // terminator, and an absent string counts as 0.
        byte[] commentBytes = ((this.GetComment() == null) ? null : HeaderEncoding.GetBytes(this.GetComment()));
        byte[] nameBytes = ((this.GetFileName() == null) ? null : HeaderEncoding.GetBytes(this.GetFileName()));
        commentLength = ((this.GetComment() == null) ? 0 : (commentBytes.Length + 1));
        nameLength = ((this.GetFileName() == null) ? 0 : (nameBytes.Length + 1));
        // The header is 10 fixed bytes plus each present string with its terminator. A 5-byte name
        // and no comment gives 16 bytes.
        header = new byte[10 + commentLength + nameLength];
        position = 0;
        // Gzip magic bytes 31 and 139 come first, then compression method 8 for deflate.
        header[position++] = 31;
        header[position++] = 139;
        header[position++] = 8;
        flags = 0;
        // Flag bit 16 marks a comment and bit 8 a file name. Since flags starts at 0, each XOR
        // just sets its bit.
        if (this.GetComment() != null)
        {
            flags ^= 16;
        }
        if (this.GetFileName() != null)
        {
            flags ^= 8;
        }
        header[position++] = flags;
        if (!this.ModifiedTime.HasValue)
        {
            this.ModifiedTime = new System.Nullable<System.DateTime>(System.DateTime.Now);
        }
        // The seconds are truncated to int and copied in the machine byte order given by
        // BitConverter.
        System.Array.Copy((System.Array)System.BitConverter.GetBytes((int)(this.ModifiedTime.Value - UnixEpoch).TotalSeconds), 0, (System.Array)header, position, 4);
        position += 4;
        // Extra-flags byte 0 and operating-system byte 255.
        header[position++] = 0;
        header[position++] = 255;
        // The name goes before the comment, each followed by a zero byte, as the gzip header
        // layout orders them.
        if (nameLength != 0)
        {
            System.Array.Copy((System.Array)nameBytes, 0, (System.Array)header, position, nameLength - 1);
            position += nameLength - 1;
            header[position++] = 0;
        }
        if (commentLength != 0)
        {
            System.Array.Copy((System.Array)commentBytes, 0, (System.Array)header, position, commentLength - 1);
            position += commentLength - 1;
            header[position++] = 0;
        }
        // Written to the base stream directly, bypassing the engine, so the header is not
        // compressed.
        this.engine.baseStream.Write(header, 0, header.Length);
        return header.Length;
    }

    public static byte[] CompressString(string text)
    {
        System.IO.MemoryStream output = new System.IO.MemoryStream();
        try
        {
            // Uses BestCompression. The memory stream is disposed in finally after its bytes are
            // copied out with ToArray.
            System.IO.Stream compressor = new GzipCodecStream((System.IO.Stream)output, CompressionMode2.Compress, CompressionLevel.BestCompression);
            DeflateStream.WriteAllText(text, compressor);
            return output.ToArray();
        }
        finally
        {
            ((System.IDisposable)output).Dispose();
        }
    }

    public static byte[] CompressBytes(byte[] data)
    {
        System.IO.MemoryStream output = new System.IO.MemoryStream();
        try
        {
            System.IO.Stream compressor = new GzipCodecStream((System.IO.Stream)output, CompressionMode2.Compress, CompressionLevel.BestCompression);
            DeflateStream.WriteAllBytes(data, compressor);
            return output.ToArray();
        }
        finally
        {
            ((System.IDisposable)output).Dispose();
        }
    }

    public static string DecompressToString(byte[] data)
    {
        System.IO.MemoryStream input = new System.IO.MemoryStream(data);
        try
        {
            // Decompression uses the default level, and both the raw data and the wrapping stream
            // are handed to ReadAllText.
            System.IO.Stream decompressor = new GzipCodecStream((System.IO.Stream)input, CompressionMode2.Decompress);
            return DeflateStream.ReadAllText(data, decompressor);
        }
        finally
        {
            ((System.IDisposable)input).Dispose();
        }
    }

    public static byte[] DecompressBytes(byte[] data)
    {
        System.IO.MemoryStream input = new System.IO.MemoryStream(data);
        try
        {
            System.IO.Stream decompressor = new GzipCodecStream((System.IO.Stream)input, CompressionMode2.Decompress);
            return DeflateStream.ReadAllBytes(data, decompressor);
        }
        finally
        {
            ((System.IDisposable)input).Dispose();
        }
    }
}
