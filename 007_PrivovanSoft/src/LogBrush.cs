/// <summary>
/// Holds a kind, a ColorData payload and a length read from a binary stream, with plain getters and
/// setters; the constructor supplies a payload so ReadFrom can fill it in place.
/// </summary>
[Option(Priority = 12)]
internal sealed class LogBrush : RecordBase2
{
    RecordKind2 kind;

    ColorData payload;
    uint length;

    public LogBrush()
    {
        SetPayload(new ColorData());
    }

    public RecordKind2 GetKind()
    {
        return kind;
    }

    public void SetKind(RecordKind2 value)
    {
        kind = value;
    }

    public ColorData GetPayload()
    {
        return payload;
    }

    public void SetPayload(ColorData value)
    {
        payload = value;
    }

    public uint GetLength()
    {
        return length;
    }

    public void SetLength(uint value)
    {
        length = value;
    }

    public override void ReadFrom(System.IO.BinaryReader reader)
    {
        // The fields are read in a fixed order: a 32-bit kind, the payload's own data, then a
        // 32-bit length, with each integer read little-endian by BinaryReader.
        SetKind((RecordKind2)reader.ReadUInt32());
        GetPayload().ReadFrom(reader);
        SetLength(reader.ReadUInt32());
    }
}
