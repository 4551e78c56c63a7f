/*
 * Reads a record tagged EMR_POLYLINE from a BinaryReader. It reads a BoundsRecord2 header, then a
 * uint count, then that many Int32PairRecord entries, and stores them as an array through the
 * setters.
 */
using System.Collections.Generic;
using System.IO;

[Record(y = RecordType.EMR_POLYLINE, b = true)]
internal sealed class RecordBlock2 : RecordBase5
{
    private BoundsRecord2 header;

    private uint recordCount;

    private Int32PairRecord[] records;

    /// <summary>
    /// The header is created here because ReadPayload fills it in place with ReadFrom instead of
    /// replacing it.
    /// </summary>
    public RecordBlock2()
    {
        SetHeader(new BoundsRecord2());
    }

    public BoundsRecord2 Header()
    {
        return header;
    }

    public void SetHeader(BoundsRecord2 value)
    {
        header = value;
    }

    public uint RecordCount()
    {
        return recordCount;
    }

    public void SetRecordCount(uint value)
    {
        recordCount = value;
    }

    public Int32PairRecord[] Records()
    {
        return records;
    }

    public void SetRecords(Int32PairRecord[] value)
    {
        records = value;
    }

    /// <summary>
    /// The read order is fixed: header, then count, then records, matching the stream layout.
    /// </summary>
    public override void ReadPayload(BinaryReader reader)
    {
        Header().ReadFrom(reader);
        SetRecordCount(reader.ReadUInt32());
        List<Int32PairRecord> list = new List<Int32PairRecord>();
        // The count comes from the stream unchecked; if it exceeds the data present, BinaryReader
        // throws EndOfStreamException partway through and records stays unset.
        for (uint i = 0; i < RecordCount(); i++)
        {
            Int32PairRecord record = new Int32PairRecord();
            record.ReadFrom(reader);
            list.Add(record);
        }
        SetRecords(list.ToArray());
    }
}
