/*
 * Metafile record holding a point as two 16-bit values, converting it to and from SkiaSharp's
 * SKPoint and moving it through binary streams.
 */
using System;
using System.IO;
using System.Text;
using SkiaSharp;

[RecordAttribute2(y = MetaRecordType.META_LINETO, U = 5U)]
internal sealed class PointRecord2 : RecordBase
{
    public short Left()
    {
        return this.left;
    }

    public void Left(short value)
    {
        this.left = value;
    }

    public short Top()
    {
        return this.top;
    }

    public void Top(short value)
    {
        this.top = value;
    }

    public void SetPoint(SKPoint point)
    {
        // Convert.ToInt16 rounds the float to the nearest integer, with halves going to even, so
        // 10.5 becomes 10 and 11.5 becomes 12. Values outside -32768..32767 throw
        // OverflowException.
        this.Left(Convert.ToInt16(point.X));
        this.Top(Convert.ToInt16(point.Y));
    }

    public SKPoint ToPoint()
    {
        return new SKPoint((float)this.Left(), (float)this.Top());
    }

    public override void ReadFrom(BinaryReader reader)
    {
        // On the stream, top (y) comes before left (x); reading left first would swap the
        // coordinates.
        this.Top(reader.ReadInt16());
        this.Left(reader.ReadInt16());
    }

    public override void WriteTo(BinaryWriter writer)
    {
        // The base output comes first, then the two coordinates in the same top-then-left order
        // that ReadFrom expects.
        base.WriteTo(writer);
        writer.Write(this.Top());
        writer.Write(this.Left());
    }

    protected override void AppendDetails(StringBuilder builder)
    {
        base.AppendDetails(builder);
        builder.Append(StringTable.Z(-1807012328) + this.Left().ToString());
        builder.Append(StringTable.Z(-1807012318) + this.Top().ToString());
    }

    private short left;

    private short top;
}
