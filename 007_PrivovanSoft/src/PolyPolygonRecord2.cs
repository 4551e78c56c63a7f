/*
 * Holds an EMR_POLYPOLYGON record: a bounds header, a polygon count, a total point count, one
 * point count per polygon, and the points as pairs of 32-bit integers. Read fills these fields in
 * that order, and the getters and setters expose them.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_POLYPOLYGON, b = true)]
internal sealed class PolyPolygonRecord2 : RecordBase5
{
    private BoundsRecord2 header;

    private uint polygonCount;

    private uint pointCount;

    private uint[] pointCounts;

    private Int32PairRecord[] points;

    public PolyPolygonRecord2()
    {
        SetHeader(new BoundsRecord2());
    }

    public BoundsRecord2 GetHeader()
    {
        return header;
    }

    public void SetHeader(BoundsRecord2 value)
    {
        header = value;
    }

    public uint GetPolygonCount()
    {
        return polygonCount;
    }

    public void SetPolygonCount(uint value)
    {
        polygonCount = value;
    }

    public uint GetPointCount()
    {
        return pointCount;
    }

    public void SetPointCount(uint value)
    {
        pointCount = value;
    }

    public uint[] GetPointCounts()
    {
        return pointCounts;
    }

    public void SetPointCounts(uint[] value)
    {
        pointCounts = value;
    }

    public Int32PairRecord[] GetPoints()
    {
        return points;
    }

    public void SetPoints(Int32PairRecord[] value)
    {
        points = value;
    }

    public override void Read(BinaryReader reader)
    {
        GetHeader().ReadFrom(reader);
        SetPolygonCount(reader.ReadUInt32());
        SetPointCount(reader.ReadUInt32());
        // Before allocating, checks that polygonCount four-byte counts fit in the rest of a
        // seekable stream. A bogus count then fails with EndOfStreamException instead of causing a
        // huge allocation.
        EnsureAvailable(reader, GetPolygonCount(), sizeof(uint));
        SetPointCounts(new uint[GetPolygonCount()]);
        for (int i = 0; i < GetPolygonCount(); i++)
        {
            GetPointCounts()[i] = reader.ReadUInt32();
        }
        // Applies the same check to the points at eight bytes each, so 1000 points need 8000 bytes
        // left.
        EnsureAvailable(reader, GetPointCount(), sizeof(int) * 2);
        SetPoints(new Int32PairRecord[GetPointCount()]);
        for (int i = 0; i < GetPointCount(); i++)
        {
            GetPoints()[i] = new Int32PairRecord();
            GetPoints()[i].ReadFrom(reader);
        }
    }

    private static void EnsureAvailable(BinaryReader reader, uint count, int itemSize)
    {
        Stream stream = reader.BaseStream;
        // The product is computed as long, because a uint near its maximum times 8 overflows int.
        // Streams that cannot seek skip the check.
        if (stream.CanSeek && (long)count * itemSize > stream.Length - stream.Position)
        {
            throw new EndOfStreamException();
        }
    }
}
