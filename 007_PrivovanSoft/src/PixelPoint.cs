/*
 * Holds a move-to metafile record made of two 16-bit coordinates. It reads and writes them as
 * binary with y before x, and converts them to and from SKPoint. Type() returns x and Size()
 * returns y.
 */
using System;
using System.IO;
using System.Text;
using SkiaSharp;

[RecordAttribute2(RecordType = MetaRecordType.META_MOVETO, Options = 5u)]
internal sealed class PixelPoint : BinaryRecord6
{
    private short x;

    private short y;

    public PixelPoint()
    {
    }

    public short Type()
    {
        return x;
    }

    public void SetX(short value)
    {
        x = value;
    }

    public short Size()
    {
        return y;
    }

    public void SetY(short value)
    {
        y = value;
    }

    public void SetPoint(SKPoint point)
    {
        // Convert.ToInt16 rounds to the nearest whole number, sending halves to the even one. It
        // throws OverflowException outside the short range.
        SetX(Convert.ToInt16(point.X));
        SetY(Convert.ToInt16(point.Y));
    }

    public SKPoint ToPoint()
    {
        return new SKPoint((float)Type(), (float)Size());
    }

    public override void ReadFields(BinaryReader reader)
    {
        // Reads y first, matching the order WriteFields uses after the base fields.
        SetY(reader.ReadInt16());
        SetX(reader.ReadInt16());
    }

    public override void WriteFields(BinaryWriter writer)
    {
        base.WriteFields(writer);
        writer.Write(Size());
        writer.Write(Type());
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.Append(EmbeddedStrings.GetString(-1351794663) + Type().ToString());
        builder.Append(EmbeddedStrings.GetString(-1351794205) + Size().ToString());
    }
}
