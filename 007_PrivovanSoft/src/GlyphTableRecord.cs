/*
 * Record whose body is either the bytes supplied when it was read or a block of five 16-bit values
 * built from its setters. Description and WriteBody both use existing bytes first. Otherwise they
 * build the block once and reuse it, so the reported length and the written body come from the
 * same array.
 */
using System.IO;

internal sealed class GlyphTableRecord : BinaryBlob
{
    private static ErrorRecord definition;

    private bool flagsEnabled;

    private ushort recordType;

    private ushort firstValue;

    private ushort lastValue;

    private byte[] data;

    static GlyphTableRecord()
    {
        // The record definition is looked up by name once and shared by every instance.
        definition = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985502));
    }

    public GlyphTableRecord(int id, BinaryReader reader, BiffRecord parent, Binding2 binding)
        : base(definition, id, reader)
    {
    }

    public GlyphTableRecord()
        : base(definition)
    {
        // Clearing the bytes makes Description and WriteBody build the body from the fields.
        base.SetBytes(null);
    }

    public void SetFlagsEnabled(bool value)
    {
        this.flagsEnabled = value;
    }

    public void SetRecordType(ushort value)
    {
        this.recordType = value;
    }

    public void SetFirstValue(ushort value)
    {
        this.firstValue = value;
    }

    public void SetLastValue(ushort value)
    {
        this.lastValue = value;
    }

    protected override int Description()
    {
        if (Bytes() == null)
        {
            this.BuildData();
            return this.data.Length;
        }
        return Bytes().Length;
    }

    protected override void WriteBody(BinaryWriter writer)
    {
        if (Bytes() != null)
        {
            writer.Write(Bytes());
            return;
        }
        this.BuildData();
        writer.Write(this.data);
    }

    private void BuildData()
    {
        // Once built, the block is cached, so setter calls made after the first Description or
        // WriteBody are not reflected.
        if (this.data != null)
        {
            return;
        }
        BufferWriter buffer = new BufferWriter();
        // The flags slot at offset 4 holds only 2 (enabled) or 0; offset 8 is always written as
        // zero.
        ushort flags = (ushort)(flagsEnabled ? 2 : 0);
        buffer.WriteUInt16(this.recordType, 0);
        buffer.WriteUInt16(firstValue, 2);
        buffer.WriteUInt16(flags, 4);
        buffer.WriteUInt16(lastValue, 6);
        buffer.WriteUInt16((ushort)0, 8);
        data = buffer.ToByteArray();
    }
}
