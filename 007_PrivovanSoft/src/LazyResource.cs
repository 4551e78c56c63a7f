/*
 * Defers reading a PDF stream object until its content is first requested, then keeps the bytes, a
 * decoded string and a ByteSequence built from them. Both derived values read _bytes.Value, so the
 * stream is opened and read at most once, whichever getter runs first.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class LazyResource
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly StreamAccess _access;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Lazy<byte[]> _bytes;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Lazy<ByteSequence> _parsed;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Lazy<string> _text;

    public LazyResource(PdfStreamObject source, StreamAccess access)
    {
        _access = access;
        _bytes = new Lazy<byte[]>(() =>
        {
            using (Stream stream = source.OpenStream(StreamMode.Read, access))
            {
                // The buffer is sized from stream.Length, so the stream must report its length; if
                // the stream ends early, the unread tail stays zero.
                byte[] bytes = new byte[stream.Length];
                // Reads repeatedly until the whole length has been filled or the stream ends.
                int offset = 0;
                int read;
                while (offset < bytes.Length && (read = stream.Read(bytes, offset, bytes.Length - offset)) > 0)
                    offset += read;
                return bytes;
            }
        });
        _text = new Lazy<string>(() => EncodingExtensions.GetString(CMapType.u(), _bytes.Value));
        _parsed = new Lazy<ByteSequence>(() => new ByteSequence(_bytes.Value));
    }

    public ByteSequence GetParsed()
    {
        return _parsed.Value;
    }

    public string GetText()
    {
        return _text.Value;
    }
}
