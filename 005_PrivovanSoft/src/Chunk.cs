/// <summary>
/// Reads an EMF record body made of four unsigned 32-bit fields (kind, version, header size,
/// payload size), then a byte block holding header plus payload. Read fills every field through the
/// setters, and the accessors expose them afterwards.
/// </summary>
[EmrSerialisable(RecordType = EMR_RECORD_TYPE.EMR_COLORMATCHTOTARGETW, Serialisable = true)]
internal sealed class Chunk : EmrBase
{
    public Chunk()
    {
    }

    public uint GetKind()
    {
        return kind;
    }

    public void SetKind(uint value)
    {
        kind = value;
    }

    public uint GetVersion()
    {
        return version;
    }

    public void SetVersion(uint value)
    {
        version = value;
    }

    public uint GetHeaderSize()
    {
        return headerSize;
    }

    public void SetHeaderSize(uint value)
    {
        headerSize = value;
    }

    public uint GetPayloadSize()
    {
        return payloadSize;
    }

    public void SetPayloadSize(uint value)
    {
        payloadSize = value;
    }

    public byte[] GetData()
    {
        return data;
    }

    public void SetData(byte[] value)
    {
        data = value;
    }

    public override void Read(System.IO.BinaryReader br)
    {
        SetKind(br.ReadUInt32());
        SetVersion(br.ReadUInt32());
        SetHeaderSize(br.ReadUInt32());
        SetPayloadSize(br.ReadUInt32());
        // The cast to long comes before the addition, so two large uint values cannot wrap:
        // 0xFFFFFFFF + 1 gives 4294967296, not 0.
        long count = (long)GetHeaderSize() + GetPayloadSize();
        System.IO.Stream stream = br.BaseStream;
        if (stream.CanSeek)
        {
            // On a seekable stream, the count shrinks to the bytes left: 300 requested with 100
            // remaining reads 100. Max keeps a position past the end from giving a negative count.
            count = System.Math.Min(count, System.Math.Max(0L, stream.Length - stream.Position));
        }
        // Only a non-seekable stream skips that limit, and ReadBytes takes an int.
        if (count > int.MaxValue)
        {
            throw new System.IO.InvalidDataException("Record data size is out of range.");
        }
        SetData(br.ReadBytes((int)count));
    }

    private uint kind;
    private uint version;
    private uint headerSize;
    private uint payloadSize;
    private byte[] data;
}
