/*
 * Record that holds one BoundsRecord2, created by the constructor, and fills it in place from the
 * reader; Length() returns that payload.
 */
using System.IO;

#pragma warning disable 1591

[Record(Owner = RecordType.EMR_EXCLUDECLIPRECT, Enabled = true)]
internal sealed class PayloadRecord4 : RecordBase5
{
    private BoundsRecord2 payload;

    public PayloadRecord4()
    {
        this.SetPayload(new BoundsRecord2());
    }

    public BoundsRecord2 Length()
    {
        return this.payload;
    }

    public void SetPayload(BoundsRecord2 value)
    {
        this.payload = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        this.Length().ReadFrom(reader);
    }
}
