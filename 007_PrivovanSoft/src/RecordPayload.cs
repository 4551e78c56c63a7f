using System;
using System.IO;

[Record(Type = RecordType.EMR_FILLRGN, IsSupported = true)]
internal sealed class RecordPayload : RecordBase5
{
    private BoundsRecord2 header;
    private uint size;
    private uint offset;
    private SectionRecord body;

    /// <summary>
    /// Header and body exist from construction, so ReadRecord fills them in place.
    /// </summary>
    public RecordPayload()
    {
        this.SetHeader(new BoundsRecord2());
        this.SetBody(new SectionRecord());
    }

    public BoundsRecord2 GetHeader() => this.header;

    public void SetHeader(BoundsRecord2 value)
    {
        this.header = value;
    }

    public uint GetSize() => this.size;

    public void SetSize(uint value)
    {
        this.size = value;
    }

    public uint GetOffset() => this.offset;

    public void SetOffset(uint value)
    {
        this.offset = value;
    }

    public SectionRecord GetBody() => this.body;

    public void SetBody(SectionRecord value)
    {
        this.body = value;
    }

    /// <summary>
    /// Fields are read in stream order: header, two 32-bit little-endian values, then body.
    /// Changing the order shifts every later field.
    /// </summary>
    public override void ReadRecord(BinaryReader reader)
    {
        this.GetHeader().ReadFrom(reader);
        this.SetSize(reader.ReadUInt32());
        this.SetOffset(reader.ReadUInt32());
        this.GetBody().ReadFrom(reader);
    }
}
