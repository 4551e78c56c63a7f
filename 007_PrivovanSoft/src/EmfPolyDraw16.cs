/*
 * EMF POLYDRAW16 record. Read takes a bounds record, a 32-bit point count, that many PointEntry
 * values, and then that many one-byte KO types. On seekable streams the count is checked against
 * the remaining length before any array is allocated.
 */
using System.IO;

[Record(y = RecordType.EMR_POLYDRAW16, b = true)]
internal sealed class EmfPolyDraw16 : RecordBase5
{
    private BoundsRecord2 bounds;

    private uint pointCount;

    private PointEntry[] points;

    private KO[] pointTypes;

    public EmfPolyDraw16()
    {
        this.Bounds(new BoundsRecord2());
    }

    public BoundsRecord2 Bounds()
    {
        return this.bounds;
    }

    public void Bounds(BoundsRecord2 value)
    {
        this.bounds = value;
    }

    public uint PointCount()
    {
        return this.pointCount;
    }

    public void PointCount(uint value)
    {
        this.pointCount = value;
    }

    public PointEntry[] Points()
    {
        return this.points;
    }

    public void Points(PointEntry[] value)
    {
        this.points = value;
    }

    public KO[] PointTypes()
    {
        return this.pointTypes;
    }

    public void PointTypes(KO[] value)
    {
        this.pointTypes = value;
    }

    public override void Read(BinaryReader reader)
    {
        this.Bounds().ReadFrom(reader);
        this.PointCount(reader.ReadUInt32());
        Stream stream = reader.BaseStream;
        // The type bytes alone need one byte per point, so a larger count cannot fit. For example,
        // a count of 1000 with 200 bytes left throws here before allocating. Non-seekable streams
        // skip this check.
        if (stream.CanSeek && this.PointCount() > stream.Length - stream.Position)
        {
            throw new EndOfStreamException();
        }
        this.Points(new PointEntry[(int)this.PointCount()]);
        for (int i = 0; i < this.PointCount(); i++)
        {
            this.Points()[i] = new PointEntry();
            this.Points()[i].ReadFrom(reader);
        }
        // Types follow all the points, one byte each, cast directly to KO.
        this.PointTypes(new KO[(int)this.PointCount()]);
        for (int j = 0; j < this.PointCount(); j++)
        {
            this.PointTypes()[j] = (KO)reader.ReadByte();
        }
    }
}
