/*
 * Record tagged for META_SETPIXEL holding a color, a 16-bit index and 16-bit flags: ReadFields
 * fills them, WriteFields emits them after the base record's fields, and AppendDescription adds
 * one labelled line for each.
 */
using System;
using System.IO;
using System.Text;
using SkiaSharp;

[RecordAttribute2(RecordType = MetaRecordType.META_SETPIXEL, Options = 7u)]
internal sealed class ColorRecord2 : BinaryRecord6
{
    private SKColor color;

    private short index;

    private short flags;

    public SKColor Type()
    {
        return color;
    }

    public void SetColor(SKColor value)
    {
        color = value;
    }

    public short GetIndex()
    {
        return index;
    }

    public void SetIndex(short value)
    {
        index = value;
    }

    public short Size()
    {
        return flags;
    }

    public void SetFlags(short value)
    {
        flags = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        // The color occupies four bytes: the first three become red, green and blue with SKColor's
        // default opaque alpha, and the fourth is skipped; the two shorts then follow in the
        // reader's byte order.
        byte[] array = reader.ReadBytes(4);
        SetColor(new SKColor(array[0], array[1], array[2]));
        SetIndex(reader.ReadInt16());
        SetFlags(reader.ReadInt16());
    }

    public override void WriteFields(BinaryWriter writer)
    {
        base.WriteFields(writer);
        writer.Write(Type().Red);
        writer.Write(Type().Green);
        writer.Write(Type().Blue);
        // Zero padding keeps the color at four bytes, matching the layout ReadFields expects.
        writer.Write((byte)0);
        writer.Write(GetIndex());
        writer.Write(Size());
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351792757) + Type());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794205) + GetIndex());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794663) + Size());
    }
}
