/*
 * Record tagged EMR_ELLIPSE whose body is a single BoundsRecord2. It is created in the constructor
 * and filled by ReadFrom, and Length() returns that same instance.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_ELLIPSE, b = true)]
internal sealed class HeaderRecord : RecordBase5
{
    private BoundsRecord2 bounds;

    public HeaderRecord()
    {
        Payload(new BoundsRecord2());
    }

    public BoundsRecord2 Length()
    {
        return bounds;
    }

    public void Payload(BoundsRecord2 value)
    {
        bounds = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        this.Length().ReadFrom(reader);
    }
}
