/*
 * Decodes a byte stream into text on demand and keeps all decoded characters in a pooled
 * StringBuilder, with a read position. Text arrives in 4096-byte chunks, either synchronously from
 * ReadChar and ReadString or asynchronously through FillAsync and ReadToEndAsync. The first read
 * checks for a byte-order mark to choose the encoding. While the encoding is still tentative, the
 * raw bytes are kept, so ChangeEncoding can decode everything read so far again. Dispose returns
 * the builder to the pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal sealed partial class EventSource : IDisposable
{
    private readonly Stream stream;

    /// <summary>
    /// Holds every byte decoded while the state is not Certain, so that ChangeEncoding can decode
    /// again from the first byte.
    /// </summary>
    private readonly MemoryStream rawBytes;

    private readonly byte[] byteBuffer;

    private readonly char[] charBuffer;

    private StringBuilder content;

    private EventSource.ReaderState state;

    private bool endOfStream;

    private Encoding encoding;

    private Decoder decoder;

    private int position;

    private EventSource(Encoding initialEncoding)
    {
        this.byteBuffer = new byte[4096];
        this.charBuffer = new char[4097];
        this.rawBytes = new MemoryStream();
        this.position = 0;
        this.encoding = initialEncoding ?? TextEncodings.Utf8NoBom;
        this.decoder = this.encoding.GetDecoder();
    }

    
    /// <summary>
    /// Runs through the stream constructor with a null stream so the builder gets rented. Setting
    /// endOfStream to true keeps every fill path from reading that null stream, and the Irrelevant
    /// state makes ChangeEncoding do nothing.
    /// </summary>
    public EventSource(string str) : this((Stream)null, TextEncodings.Utf8NoBom)
    {
        this.endOfStream = true;
        this.content.Append(str);
        this.state = EventSource.ReaderState.Irrelevant;
    }

    
    public EventSource(Stream source, Encoding defaultEncoding = null)
        : this(defaultEncoding)
    {
        this.stream = source;
        this.content = BuilderPool.RentBuilder();
        this.state = EventSource.ReaderState.Tentative;
    }

    
    public string GetText()
    {
        return this.content.ToString();
    }

    
    /// <summary>
    /// Reads only text that is already decoded and triggers no fill; an index at or past
    /// GetLength() throws from the StringBuilder.
    /// </summary>
    public char this[int index]
    {
        get
        {
            return EventSource.Sanitize(this.content[index]);
        }
    }

    
    public int GetLength()
    {
        return this.content.Length;
    }

    
    public Encoding GetEncoding()
    {
        return this.encoding;
    }

    
    /// <summary>
    /// Acts only while the state is Tentative. A current Unicode encoding is kept and becomes
    /// Certain, and a requested Unicode encoding is replaced by UTF-8. Otherwise the saved bytes
    /// are decoded again and compared with the content up to the read position.
    /// </summary>
    public void ChangeEncoding(Encoding newEncoding)
    {
        if (this.state != EventSource.ReaderState.Tentative)
        {
            return;
        }
        if (TextEncodings.IsUnicode(this.encoding))
        {
            this.state = EventSource.ReaderState.Certain;
            return;
        }
        if (TextEncodings.IsUnicode(newEncoding))
        {
            newEncoding = TextEncodings.Utf8NoBom;
        }
        if (newEncoding == this.encoding)
        {
            this.state = EventSource.ReaderState.Certain;
            return;
        }
        this.encoding = newEncoding;
        this.decoder = newEncoding.GetDecoder();
        byte[] array = this.rawBytes.ToArray();
        char[] array2 = new char[this.encoding.GetMaxCharCount(array.Length)];
        int chars = this.decoder.GetChars(array, 0, array.Length, array2, 0);
        string text = new string(array2, 0, chars);
        // Example: position 10 with 8 newly decoded characters compares only the first 8.
        int num = Math.Min(this.position, text.Length);
        if (StringUtil.EqualsOrdinal(text.Substring(0, num), this.content.ToString(0, num)))
        {
            this.state = EventSource.ReaderState.Certain;
            // On a match, content past the compared prefix is dropped before the new decoding is
            // appended.
            this.content.Remove(num, this.content.Length - num);
            TextHelpers.AppendFrom(this.content, text, num);
            return;
        }
        // On a mismatch, content is replaced by the new decoding and position goes back to 0
        // before the throw. The new encoding and decoder stay in place, and the state stays
        // Tentative.
        this.position = 0;
        this.content.Clear().Append(text);
        throw new NotSupportedException();
    }

    
    public int GetPosition()
    {
        return this.position;
    }

    
    public void SetPosition(int value)
    {
        this.position = value;
    }

    
    /// <summary>
    /// A null content marks the object as disposed, so a second call does nothing; the builder is
    /// cleared before it goes back to the pool.
    /// </summary>
    public void Dispose()
    {
        if (this.content != null)
        {
            this.rawBytes.Dispose();
            BuilderPool.ReturnBuilder(this.content.Clear());
            this.content = null;
        }
    }

    
    public char ReadChar()
    {
        if (this.position < this.content.Length)
        {
            return EventSource.Sanitize(this.content[this.position++]);
        }
        this.FillToPosition(4096L);
        int num = this.position++;
        if (num >= this.content.Length)
        {
            return '\uffff';
        }
        return EventSource.Sanitize(this.content[num]);
    }

    
    /// <summary>
    /// Position always advances by the full length, but the result is clipped to what exists.
    /// Example: with 5 characters left at the end of the stream, length 8 returns 5 characters and
    /// moves the position by 8. A position already past the end returns an empty string.
    /// </summary>
    public string ReadString(int length)
    {
        int num = this.position;
        if (num + length <= this.content.Length)
        {
            this.position += length;
            return this.content.ToString(num, length);
        }
        this.FillToPosition((long)Math.Max(4096, length));
        this.position += length;
        num = Math.Min(num, this.content.Length);
        length = Math.Min(length, this.content.Length - num);
        return this.content.ToString(num, length);
    }

    
    /// <summary>
    /// count is the number of characters wanted past the current position.
    /// </summary>
    public Task FillAsync(int count, CancellationToken cancellationToken)
    {
        return this.FillToPositionAsync((long)count, cancellationToken);
    }

    
    /// <summary>
    /// Mark detection runs only if nothing has been decoded yet; chunks are then read until a read
    /// returns zero bytes.
    /// </summary>
    public async Task ReadToEndAsync(CancellationToken cancellationToken)
    {
        if (this.stream != null && this.content.Length == 0)
        {
            await this.DetectEncodingAsync(cancellationToken).ConfigureAwait(false);
        }
        while (!this.endOfStream)
        {
            await this.ReadChunkAsync(cancellationToken).ConfigureAwait(false);
        }
    }

    
    /// <summary>
    /// A position outside the content (negative or at or past the end) appends instead of
    /// inserting; in both cases the position moves past the new text.
    /// </summary>
    public void InsertText(string value)
    {
        if (this.position >= 0 && this.position < this.content.Length)
        {
            this.content.Insert(this.position, value);
        }
        else
        {
            this.content.Append(value);
        }
        this.position += value.Length;
    }

    
    private static char Sanitize(char value)
    {
        char result;
        if (value == '\uffff')
        {
            result = '�';
        }
        else
        {
            result = value;
        }
        return result;
    }

    
    /// <summary>
    /// Checks the first chunk for byte-order marks. UTF-32 little-endian is tested before UTF-16
    /// little-endian because both marks begin with the same two bytes.
    /// </summary>
    private async Task DetectEncodingAsync(CancellationToken cancellationToken)
    {
        int count = await this.stream.ReadAsync(this.byteBuffer, 0, 4096).ConfigureAwait(false);
        int bomLength = 0;
        if (count > 2 && this.byteBuffer[0] == 239 && this.byteBuffer[1] == 187 && this.byteBuffer[2] == 191)
        {
            this.encoding = TextEncodings.Utf8NoBom;
            bomLength = 3;
        }
        else if (count > 3 && this.byteBuffer[0] == 255 && this.byteBuffer[1] == 254 && this.byteBuffer[2] == 0 && this.byteBuffer[3] == 0)
        {
            this.encoding = TextEncodings.Utf32LittleEndian;
            bomLength = 4;
        }
        else if (count > 3 && this.byteBuffer[0] == 0 && this.byteBuffer[1] == 0 && this.byteBuffer[2] == 254 && this.byteBuffer[3] == 255)
        {
            this.encoding = TextEncodings.Utf32BigEndian;
            bomLength = 4;
        }
        else if (count > 1 && this.byteBuffer[0] == 254 && this.byteBuffer[1] == 255)
        {
            this.encoding = TextEncodings.BigEndianUnicode;
            bomLength = 2;
        }
        else if (count > 1 && this.byteBuffer[0] == 255 && this.byteBuffer[1] == 254)
        {
            this.encoding = TextEncodings.LittleEndianUnicode;
            bomLength = 2;
        }
        else if (count > 3 && this.byteBuffer[0] == 132 && this.byteBuffer[1] == 49 && this.byteBuffer[2] == 149 && this.byteBuffer[3] == 51)
        {
            this.encoding = TextEncodings.Gb18030;
            bomLength = 4;
        }
        // A found mark is removed by shifting the buffer left, and a fresh decoder is created. The
        // state becomes Certain, so later ChangeEncoding calls are ignored and the raw bytes are
        // no longer saved.
        if (bomLength > 0)
        {
            count -= bomLength;
            Array.Copy(this.byteBuffer, bomLength, this.byteBuffer, 0, count);
            this.decoder = this.encoding.GetDecoder();
            this.state = EventSource.ReaderState.Certain;
        }
        this.AppendDecoded(count);
    }

    
    /// <summary>
    /// Example: position 100, content length 2000 and count 4096 give 4196 &gt; 2000, so chunks are
    /// read until the content reaches 4196 characters or the stream ends.
    /// </summary>
    private async Task FillToPositionAsync(long count, CancellationToken cancellationToken)
    {
        if (!this.endOfStream && this.content.Length == 0)
        {
            await this.DetectEncodingAsync(cancellationToken).ConfigureAwait(false);
        }
        while (!this.endOfStream && (count + (long)this.position > (long)this.content.Length))
        {
            await this.ReadChunkAsync(cancellationToken).ConfigureAwait(false);
        }
    }

    
    private async Task ReadChunkAsync(CancellationToken cancellationToken)
    {
        int count = await this.stream.ReadAsync(this.byteBuffer, 0, 4096, cancellationToken).ConfigureAwait(false);
        this.AppendDecoded(count);
    }

    
    /// <summary>
    /// Synchronous form of FillToPositionAsync; the first chunk goes through the async detection,
    /// blocked on with Wait.
    /// </summary>
    private void FillToPosition(long count)
    {
        if (!this.endOfStream && this.content.Length == 0)
        {
            this.DetectEncodingAsync(CancellationToken.None).Wait();
        }
        while (!this.endOfStream && (count + (long)this.position > (long)this.content.Length))
        {
            this.ReadChunk();
        }
    }

    
    private void ReadChunk()
    {
        int count = this.stream.Read(this.byteBuffer, 0, 4096);
        this.AppendDecoded(count);
    }

    
    /// <summary>
    /// A zero-byte read marks the end of the stream. The decoder keeps incomplete multi-byte
    /// sequences between calls, so a character split across two chunks still decodes.
    /// </summary>
    private void AppendDecoded(int count)
    {
        this.endOfStream = (count == 0);
        int chars = this.decoder.GetChars(this.byteBuffer, 0, count, this.charBuffer, 0);
        if (this.state != EventSource.ReaderState.Certain)
        {
            this.rawBytes.Write(this.byteBuffer, 0, count);
        }
        this.content.Append(this.charBuffer, 0, chars);
    }
}
