/*
 * Parses an EMF polyline-to record: ReadFields reads the header, then a 32-bit point count, then
 * that many point blocks, which it stores as an array.
 */
using System.Collections.Generic;
using System.IO;

[EmfRecordAttribute(TypeRecord = EmfRecordType.EMR_POLYLINETO, VariableSize = true)]
internal sealed class PolylineToRecord : EmfRecordBase
{
    private RecordHeader _header;

    private uint _count;

    private BlockRecord[] _points;

    public PolylineToRecord()
    {
        // The header is created here because ReadFields calls ReadFrom on it, and a null header
        // would throw.
        SetRecord(new RecordHeader());
    }

    public RecordHeader WordCount()
    {
        return _header;
    }

    public void SetRecord(RecordHeader value)
    {
        _header = value;
    }

    public uint GetCount()
    {
        return _count;
    }

    public void WordCount(uint value)
    {
        _count = value;
    }

    public BlockRecord[] GetPoints()
    {
        return _points;
    }

    public void SetPoints(BlockRecord[] value)
    {
        _points = value;
    }

    public override void ReadFields(BinaryReader sr)
    {
        WordCount().ReadFrom(sr);
        // The count comes from the stream. With a count of 3, three BlockRecords are read after
        // the header and the count.
        WordCount(sr.ReadUInt32());
        List<BlockRecord> points = new List<BlockRecord>();
        for (uint i = 0; i < GetCount(); i++)
        {
            BlockRecord point = new BlockRecord();
            point.ReadFrom(sr);
            points.Add(point);
        }
        // The points array is replaced as a whole. A count of 0 gives an empty array, not null.
        SetPoints(points.ToArray());
    }
}
