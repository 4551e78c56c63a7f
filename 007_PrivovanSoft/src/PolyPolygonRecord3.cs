/*
 * Reads, writes and describes a compact poly-polygon record. The layout is a 16-bit polygon count,
 * one unsigned 16-bit point count per polygon, then the points of every polygon as one flat run of
 * 16-bit x/y pairs. The counts and the points are held in two separate lists. WriteFields checks
 * that the counts agree with the polygon count, sets the record size, and writes the base fields
 * before this layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_POLYPOLYGON, IsCompact = true)]
internal sealed class PolyPolygonRecord3 : BinaryRecord6
{
    private short polyCount;
    private List<int> pointCounts;
    private List<SkiaSharp.SKPoint> points;

    public PolyPolygonRecord3()
    {
        SetPolyCount(0);
        SetPointCounts(new List<int>());
        // This overload takes SKPoint items, so it sets the point list, not the per-polygon
        // counts.
        SetPointCounts(new List<SkiaSharp.SKPoint>());
    }

    public short Type()
    {
        return polyCount;
    }

    public void SetPolyCount(short count)
    {
        polyCount = count;
    }

    public List<int> GetPointCounts()
    {
        return pointCounts;
    }

    public void SetPointCounts(List<int> counts)
    {
        pointCounts = counts;
    }

    public List<SkiaSharp.SKPoint> GetPoints()
    {
        return points;
    }

    public void SetPointCounts(List<SkiaSharp.SKPoint> values)
    {
        points = values;
    }

    /// <summary>
    /// The sum of the per-polygon counts, not points.Count, sets both how many points ReadFields
    /// reads and how WriteFields sizes the record.
    /// </summary>
    public int GetTotalPoints()
    {
        return GetPointCounts().Sum(count => count);
    }

    public override void ReadFields(BinaryReader reader)
    {
        // Both lists are replaced first, so reading a second time does not append to data from an
        // earlier read.
        SetPointCounts(new List<SkiaSharp.SKPoint>());
        SetPointCounts(new List<int>());
        SetPolyCount(reader.ReadInt16());
        int total = 0;
        // A negative polygon count read from the stream makes this loop run zero times, and then
        // no points are read.
        for (int i = 0; i < Type(); i++)
        {
            ushort count = reader.ReadUInt16();
            GetPointCounts().Add(count);
            total += count;
        }
        // Points are read as one flat run of total pairs, and polygon boundaries exist only in the
        // counts list.
        for (int j = 0; j < total; j++)
        {
            short x = reader.ReadInt16();
            short y = reader.ReadInt16();
            GetPoints().Add(new SkiaSharp.SKPoint(x, y));
        }
    }

    public override void WriteFields(BinaryWriter writer)
    {
        if (GetPointCounts().Count != Type())
        {
            throw new RenderException(Kind().ToString() + EmbeddedStrings.GetString(-1351794155));
        }
        // Size is 8 fixed bytes, plus 2 per count, plus 4 per point. For example, two polygons of
        // 3 and 4 points give 8 + 4 + 28 = 40.
        u((uint)(8 + (2 * Type()) + (4 * GetTotalPoints())));
        base.WriteFields(writer);
        writer.Write(Type());
        foreach (int count in GetPointCounts())
        {
            writer.Write((ushort)count);
        }
        foreach (SkiaSharp.SKPoint point in GetPoints())
        {
            // The casts to short drop any fractional part of the SKPoint coordinates.
            writer.Write((short)point.X);
            writer.Write((short)point.Y);
        }
    }

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(EmbeddedStrings.GetString(-1351794100) + Type());
        builder.AppendLine(EmbeddedStrings.GetString(-1351794059));
        for (int i = 0; i < GetPointCounts().Count; i++)
        {
            builder.AppendFormat(EmbeddedStrings.GetString(-1352100247), GetPointCounts()[i]).AppendLine();
        }
        builder.AppendLine(EmbeddedStrings.GetString(-1351794019));
        for (int j = 0; j < GetPoints().Count; j++)
        {
            SkiaSharp.SKPoint point = GetPoints()[j];
            builder.AppendFormat(EmbeddedStrings.GetString(-1351794033), point.X, point.Y).AppendLine();
        }
    }
}
