/*
 * Holds a polyline as a 16-bit point count plus a list of points, read and written as pairs of
 * 16-bit x and y values. The count is read through Type and set through PointCount. ReadFields
 * replaces the list and reads as many pairs as the count gives. WriteFields checks that the list
 * and the count agree, sets the size from the count, writes the base fields, and then writes the
 * count and the points.
 */
using System.Collections.Generic;
using SkiaSharp;
using System;
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_POLYLINE, IsCompact = true)]
internal sealed class PolylineRecord : BinaryRecord6
{
    #region Fields and Properties

    #region PointCount
    short pointCount;

    public short Type()
    {
        return pointCount;
    }

    public void PointCount(short value)
    {
        pointCount = value;
    }
    #endregion PointCount

    #region Points
    List<SKPoint> points;

    public List<SKPoint> GetPoints()
    {
        return points;
    }

    public void SetPoints(List<SKPoint> value)
    {
        points = value;
    }
    #endregion Points

    #endregion Fields and Properties

    public PolylineRecord()
    {
        SetPoints(new List<SKPoint>());
    }

    #region Serialization

    public override void ReadFields(BinaryReader reader)
    {
        // A fresh list is created, so reading into a reused record never appends to earlier
        // points.
        SetPoints(new List<SKPoint>());

        PointCount(reader.ReadInt16());
        for (int V = 0; V < Type(); V++)
        {
            short X = reader.ReadInt16();
            short Y = reader.ReadInt16();
            GetPoints().Add(new SKPoint(X, Y));
        }
    }

    public override void WriteFields(BinaryWriter writer)
    {
        // A mismatch between the list and the count throws RenderException before anything is
        // written.
        if (GetPoints().Count != Type())
            throw new RenderException(Kind().ToString() + EmbeddedStrings.GetString(-1351793986));

        // Passes 8 plus four bytes per point to u before base.WriteFields runs; for example, 3
        // points give 20.
        u((uint)(8 + 2 * 2 * Type()));

        base.WriteFields(writer);

        writer.Write(Type());

        foreach (SKPoint V in GetPoints())
        {
            // The short casts drop any fractional part of the coordinates.
            writer.Write((short)(V.X));
            writer.Write((short)(V.Y));
        }
    }

    #endregion

    #region Description

    protected override void AppendDescription(StringBuilder builder)
    {
        base.AppendDescription(builder);

        builder.AppendLine(EmbeddedStrings.GetString(-1351793923) + Type().ToString());
        builder.AppendLine(EmbeddedStrings.GetString(-1351793948));
        for (int V = 0; V < GetPoints().Count; V++)
        {
            SKPoint X = GetPoints()[V];
            builder.AppendFormat(EmbeddedStrings.GetString(-1351794033), X.X, X.Y).AppendLine();
        }
    }

    #endregion
}
