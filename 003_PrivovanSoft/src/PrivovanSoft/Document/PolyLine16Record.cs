/*
 * Reads an EMR_POLYLINETO16 metafile record: a header, a 32-bit point count, then that many
 * points. On a seekable stream the count is checked against the bytes left before the point array
 * is allocated, so a corrupt count fails early.
 */
using System.IO;

namespace PrivovanSoft.Document;

[EmfRecord(Name = EmfRecordType.EMR_POLYLINETO16, Revised = true)]
internal sealed class PolyLine16Record : EmfRecordBase
{
    private RecordHeader header;

    private uint pointCount;

    private EmfPoint[] points;

    public PolyLine16Record()
    {
        this.Header(new RecordHeader());
    }

    public RecordHeader WordCount()
    {
        return this.header;
    }

    public void Header(RecordHeader value)
    {
        this.header = value;
    }

    public uint PointCount()
    {
        return this.pointCount;
    }

    /// <summary>
    /// Despite its name, this overload stores the point count and not the header.
    /// </summary>
    public void WordCount(uint value)
    {
        this.pointCount = value;
    }

    public EmfPoint[] Points()
    {
        return this.points;
    }

    public void Points(EmfPoint[] value)
    {
        this.points = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        this.WordCount().ReadFrom(reader);
        uint count = reader.ReadUInt32();
        Stream stream = reader.BaseStream;
        // On a stream that cannot seek there is no check, and a bad count only fails when a read
        // runs past the data.
        if (stream.CanSeek)
        {
            long remaining = stream.Length - stream.Position;
            // The check allows at least four bytes per point. For example, 40 bytes left allows up
            // to 10 points, and a count of 11 throws.
            if (remaining < 0 || (ulong)count > (ulong)remaining / 4UL)
            {
                throw new InvalidDataException();
            }
        }

        this.WordCount(count);
        this.Points(new EmfPoint[this.PointCount()]);
        // Each slot gets a new EmfPoint before its read, because the array starts out filled with
        // nulls.
        for (int i = 0; (long)i < (long)(ulong)this.PointCount(); i++)
        {
            this.Points()[i] = new EmfPoint();
            this.Points()[i].ReadFrom(reader);
        }
    }
}
