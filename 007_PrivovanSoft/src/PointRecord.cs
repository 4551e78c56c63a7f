/*
 * Line-to metafile record that holds two 16-bit coordinates and converts them to and from an
 * SKPoint.
 */
using System;
using System.IO;
using System.Text;
using SkiaSharp;

[RecordAttribute2(RecordType = MetaRecordType.META_LINETO, Options = 5u)]
internal sealed class PointRecord : BinaryRecord6
{
    private short x;
    private short y;

    public PointRecord()
    {
    }

    public short Type()
    {
        return x;
    }

    public short X
    {
        set { x = value; }
    }

    public short Size()
    {
        return y;
    }

    public short Y
    {
        set { y = value; }
    }

    public void SetPoint(SKPoint point)
    {
        // Convert.ToInt16 rounds each float to the nearest integer and throws OverflowException
        // outside -32768..32767, for example at 40000f.
        X = Convert.ToInt16(point.X);
        Y = Convert.ToInt16(point.Y);
    }

    public SKPoint GetPoint()
    {
        // Type returns x and Size returns y, so the point comes out as (x, y).
        return new SKPoint(Type(), Size());
    }

    public override void ReadFields(BinaryReader reader)
    {
        // The stream order is y first, then x; WriteFields writes in the same order after the base
        // fields.
        Y = reader.ReadInt16();
        X = reader.ReadInt16();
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
        // The description lists x first, then y, each after its own label string.
        builder.Append(EmbeddedStrings.GetString(-1351794663) + Type().ToString());
        builder.Append(EmbeddedStrings.GetString(-1351794205) + Size().ToString());
    }
}
