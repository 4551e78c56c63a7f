/*
 * Holds the fields of a META_SETDIBTODEV metafile record: a jp value, eight ushorts and a trailing
 * BitmapImage. ReadFields and WriteFields move them in the same fixed order, nine 2-byte values
 * (18 bytes) followed by the bitmap. AppendDescription prints one labelled line per field, then
 * the bitmap's own description.
 */
using System;
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_SETDIBTODEV, IsCompact = true)]
internal sealed class SetDibToDevRecord : BinaryRecord6
{
    /// <summary>
    /// Read and written as a ushort, so only values that fit in 16 bits round-trip.
    /// </summary>
    private jp function;
    private ushort colorUsage;
    private ushort startScan;
    private ushort scanCount;
    private ushort sourceX;
    private ushort sourceY;
    private ushort destWidth;
    private ushort destHeight;

    private ushort destX;
    private BitmapImage extraData;

    public SetDibToDevRecord()
    {
    }

    public jp Type()
    {
        return this.function;
    }

    public void SetFunction(jp value)
    {
        this.function = value;
    }

    public ushort GetColorUsage()
    {
        return this.colorUsage;
    }

    public void SetColorUsage(ushort value)
    {
        this.colorUsage = value;
    }

    /// <summary>
    /// Size returns startScan; WriteFields and AppendDescription use it for the start-scan slot.
    /// </summary>
    public ushort Size()
    {
        return this.startScan;
    }

    public void SetStartScan(ushort value)
    {
        this.startScan = value;
    }

    public ushort GetScanCount()
    {
        return this.scanCount;
    }

    public void SetScanCount(ushort value)
    {
        this.scanCount = value;
    }

    public ushort GetSourceX()
    {
        return this.sourceX;
    }

    public void SetSourceX(ushort value)
    {
        this.sourceX = value;
    }

    public ushort GetSourceY()
    {
        return this.sourceY;
    }

    public void SetSourceY(ushort value)
    {
        this.sourceY = value;
    }

    public ushort GetDestWidth()
    {
        return this.destWidth;
    }

    public void SetDestWidth(ushort value)
    {
        this.destWidth = value;
    }

    public ushort GetDestHeight()
    {
        return this.destHeight;
    }

    public void SetDestHeight(ushort value)
    {
        this.destHeight = value;
    }

    public ushort GetDestX()
    {
        return this.destX;
    }

    public void SetDestX(ushort value)
    {
        this.destX = value;
    }

    public BitmapImage GetExtraData()
    {
        return this.extraData;
    }

    public void SetExtraData(BitmapImage value)
    {
        this.extraData = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        // Field order must match WriteFields: function, color usage, start scan, scan count,
        // source x and y, destination width and height, destination x, then the bitmap.
        this.SetFunction((jp)reader.ReadUInt16());
        this.SetColorUsage(reader.ReadUInt16());
        this.SetStartScan(reader.ReadUInt16());
        this.SetScanCount(reader.ReadUInt16());
        this.SetSourceX(reader.ReadUInt16());
        this.SetSourceY(reader.ReadUInt16());
        this.SetDestWidth(reader.ReadUInt16());
        this.SetDestHeight(reader.ReadUInt16());
        this.SetDestX(reader.ReadUInt16());
        // The bitmap is read by BinaryReaderExtensions.Z right after the 18 fixed bytes.
        this.SetExtraData(BinaryReaderExtensions.Z<BitmapImage>(reader));
    }

    public override void WriteFields(BinaryWriter writer)
    {
        // The base class's fields precede this record's own fields.
        base.WriteFields(writer);

        writer.Write((ushort)this.Type());
        writer.Write(this.GetColorUsage());
        writer.Write(this.Size());
        writer.Write(this.GetScanCount());
        writer.Write(this.GetSourceX());
        writer.Write(this.GetSourceY());
        writer.Write(this.GetDestWidth());
        writer.Write(this.GetDestHeight());
        writer.Write(this.GetDestX());
        // The bitmap goes last, matching its position in ReadFields.
        BinaryWriterExtensions.WriteValue<BitmapImage>(writer, this.GetExtraData());
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        // Each field gets a label from EmbeddedStrings followed by its value.
        builder.AppendLine(EmbeddedStrings.GetString(-1351794217) + this.Type().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351791327) + this.GetColorUsage().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351791281) + this.Size().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351791235) + this.GetScanCount().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351791250) + this.GetSourceX().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793463) + this.GetSourceY().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793416) + this.GetDestWidth().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351791261) + this.GetDestHeight().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351791211) + this.GetDestX().ToString());
        // A heading line precedes the bitmap's own lines.
        builder.AppendLine(EmbeddedStrings.GetString(-1351791225));
        this.GetExtraData().AppendDescription(builder);
    }

}
