/*
 * Reads, writes and describes a polygon record: a 16-bit point count followed by that many pairs
 * of 16-bit coordinates. The count is kept apart from the point list, and writing requires the two
 * to agree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SkiaSharp;

[RecordAttribute2(IsCompact = true, RecordType = MetaRecordType.META_POLYGON)]
internal sealed class PolygonRecord : BinaryRecord6
{
    private short pointCount;

    private List<SKPoint> points;

    public PolygonRecord()
    {
        this.SetPoints(new List<SKPoint>());
    }

    public short Type()
    {
        return this.pointCount;
    }

    public void SetType(short value)
    {
        this.pointCount = value;
    }

    public List<SKPoint> GetPoints()
    {
        return this.points;
    }

    public void SetPoints(List<SKPoint> value)
    {
        this.points = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        // Starts a fresh list so points from an earlier read are not kept; a negative count reads
        // no points.
        this.SetPoints(new List<SKPoint>());
        this.SetType(reader.ReadInt16());
        for (int i = 0; i < this.Type(); i++)
        {
            short num = reader.ReadInt16();
            short num2 = reader.ReadInt16();
            this.GetPoints().Add(new SKPoint(num, num2));
        }
    }

    public override void WriteFields(BinaryWriter writer)
    {
        // Points added through GetPoints or SetPoints without updating the count make the write
        // fail here.
        if (this.GetPoints().Count != this.Type())
        {
            throw new RenderException(this.Kind() + EmbeddedStrings.GetString(-1351793986));
        }
        // Grows by 4 per point, the two 16-bit coordinates written below; 3 points give 8 + 12 =
        // 20.
        this.u((uint)(8 + 4 * this.Type()));
        base.WriteFields(writer);
        writer.Write(this.Type());
        foreach (SKPoint current in this.GetPoints())
        {
            // The cast to short cuts off fractional coordinates.
            writer.Write((short)current.X);
            writer.Write((short)current.Y);
        }
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351793923) + this.Type().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793948));
        for (int i = 0; i < this.GetPoints().Count; i++)
        {
            SKPoint sKPoint = this.GetPoints()[i];
            builder.AppendFormat(EmbeddedStrings.GetString(-1351794033), sKPoint.X, sKPoint.Y).AppendLine();
        }
    }
}
