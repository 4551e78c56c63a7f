/*
 * Models one flood-fill metafile record: a fill mode, a color and a 16-bit point. The record is
 * read from and written to binary in the same field order and can also be rendered as labeled text
 * lines.
 */
using System;
using System.IO;
using System.Text;

[RecordAttribute2(Type = MetaRecordType.META_EXTFLOODFILL, Size = 8u)]
internal sealed class ExtFloodFillRecord : RecordBase
{
    private FloodFillMode fillType;
    private ColorRef color;
    private short xCoord;
    private short yCoord;

    public ExtFloodFillRecord()
    {
        color = new ColorRef();
    }

    public FloodFillMode FillType()
    {
        return fillType;
    }

    public void FillType(FloodFillMode value)
    {
        fillType = value;
    }

    public ColorRef Color()
    {
        return color;
    }

    public void Color(ColorRef value)
    {
        color = value;
    }

    public short XCoord()
    {
        return xCoord;
    }

    public void XCoord(short value)
    {
        xCoord = value;
    }

    public short YCoord()
    {
        return yCoord;
    }

    public void YCoord(short value)
    {
        yCoord = value;
    }

    /// <summary>
    /// Reads the mode as an unsigned 16-bit value and then the color, X and Y, in the same order
    /// that WriteFields uses. Reordering either method breaks the round trip.
    /// </summary>
    public override void ReadFields(BinaryReader reader)
    {
        FillType((FloodFillMode)reader.ReadUInt16());
        Color(ReaderHelper.Read<ColorRef>(reader));
        XCoord(reader.ReadInt16());
        YCoord(reader.ReadInt16());
    }

    public override void WriteFields(BinaryWriter writer)
    {
        // The base fields go first, ahead of this record's own fields.
        base.WriteFields(writer);
        writer.Write((ushort)FillType());
        BinaryWriterExtensions.WriteTo<ColorRef>(writer, Color());
        writer.Write(XCoord());
        writer.Write(YCoord());
    }

    /// <summary>
    /// Adds one labeled line per field after the base text, in the same order as the binary layout.
    /// </summary>
    protected override void AppendText(StringBuilder builder)
    {
        base.AppendText(builder);
        builder.AppendLine("Flood Type: " + FillType());
        builder.AppendLine("Color: " + ((Describable)Color()).GetVersion());
        builder.AppendLine("X: " + XCoord());
        builder.AppendLine("Y: " + YCoord());
    }
}
