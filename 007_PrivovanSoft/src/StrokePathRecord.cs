/*
 * Represents an enhanced metafile EMR_STROKEPATH record whose body is read into a BoundsRecord2.
 * The constructor creates that BoundsRecord2, so ReadRecord fills a fresh instance unless SetData
 * has replaced it.
 */
using System;
using System.IO;

[Record(Type = RecordType.EMR_STROKEPATH, Supported = true)]
internal sealed class StrokePathRecord : RecordBase5
{
    private BoundsRecord2 data;

    public StrokePathRecord()
    {
        this.SetData(new BoundsRecord2());
    }

    public BoundsRecord2 GetData()
    {
        return this.data;
    }

    public void SetData(BoundsRecord2 value)
    {
        this.data = value;
    }

    public override void ReadRecord(BinaryReader reader)
    {
        this.GetData().ReadFrom(reader);
    }
}
