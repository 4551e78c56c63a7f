using System.IO;

/// <summary>
/// Rectangle record whose body is a bounds record read from the stream.
/// </summary>
[Record(Type = RecordType.EMR_RECTANGLE, Supported = true)]
internal sealed class PayloadRecord : RecordBase5
{
    private BoundsRecord2 payload;

    /// <summary>
    /// A fresh bounds record is created up front so reading works without a prior SetPayload call.
    /// </summary>
    public PayloadRecord()
    {
        this.SetPayload(new BoundsRecord2());
    }

    /// <summary>Returns the bounds record.</summary>
    public BoundsRecord2 GetPayload()
    {
        return payload;
    }

    /// <summary>Sets the bounds record.</summary>
    public void SetPayload(BoundsRecord2 payload)
    {
        this.payload = payload;
    }

    /// <summary>
    /// Reads the record body by delegating to the underlying <see cref="BoundsRecord2"/>.
    /// </summary>
    public override void ReadFrom(BinaryReader reader)
    {
        // The whole body is read by the bounds record; replacing it with null through SetPayload
        // makes this throw.
        this.GetPayload().ReadFrom(reader);
    }
}
