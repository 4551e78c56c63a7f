/*
 * Reads an EMR_PIXELFORMAT record, declared as 48 bytes, by passing the reader to its
 * FontHeaderRecord; the constructor creates that header so a new record has one to read into.
 */
using System.IO;

[Record(Type = RecordType.EMR_PIXELFORMAT, Size = 48u)]
internal sealed class PixelFormatRecord : RecordBase5
{
    private FontHeaderRecord header;

    public PixelFormatRecord()
    {
        SetHeader(new FontHeaderRecord());
    }

    public FontHeaderRecord GetHeader()
    {
        return header;
    }

    public void SetHeader(FontHeaderRecord header)
    {
        this.header = header;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        GetHeader().ReadFrom(reader);
    }
}
