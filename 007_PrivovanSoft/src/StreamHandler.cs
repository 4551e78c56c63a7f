/// <summary>
/// Serves as a BitReader2 whose buffer is replaced in whole chunks taken from a JpegMetadata
/// source. FillBuffer calls Source.Z for a data array and length. When that returns false, it calls
/// BufferedStreamReader.Z on the reader from Source.njp(). Either way it then sets the buffer to
/// the returned array and length and returns true. Skip and ProcessEscape only make that same kind
/// of call, and ProcessEscape returns false. Flush and EnsureAvailable do nothing.
/// </summary>
internal sealed class StreamHandler : BitReader2
{
    protected JpegMetadata Source;
    public StreamHandler(JpegMetadata source)
    {
        this.SetBuffer(null, 0);
        this.Source = source;
    }
    public override void Flush()
    {
    }
    public override bool FillBuffer()
    {
        BufferedStreamReader reader = this.Source.njp();
        byte[] data = null;
        uint length = 0u;
        if (!this.Source.Z(out data, out length))
        {
            BufferedStreamReader.Z(reader, reader.Tag, EmbeddedStrings.GetString(-1352104461), EmbeddedStrings.GetString(-1352104475), new object[0]);
        }
        this.SetBuffer(data, (int)length);
        bool result = true;
        return result;
    }
    public override void Skip(int count)
    {
        BufferedStreamReader reader = this.Source.njp();
        BufferedStreamReader.Z(reader, reader.Tag, EmbeddedStrings.GetString(-1352104461), EmbeddedStrings.GetString(-1352104958), new object[0]);
    }
    public override bool ProcessEscape(DeviceContext context, int value)
    {
        BufferedStreamReader reader = this.Source.njp();
        BufferedStreamReader.Z(reader, reader.Tag, EmbeddedStrings.GetString(-1352104461), EmbeddedStrings.GetString(-1352104958), new object[0]);
        return false;
    }
    public override void EnsureAvailable()
    {
    }
}
