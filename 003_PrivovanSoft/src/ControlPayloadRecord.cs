/// <summary>
/// EMF record handler whose only field is a UIntPairRecord payload, created in the constructor and
/// filled in place when ReadFields runs.
/// </summary>
[EmfRecordAttribute(y = EmfRecordType.EMR_FORCEUFIMAPPING, U = 16U)]
internal sealed class ControlPayloadRecord : EmfRecordBase
{
    public ControlPayloadRecord()
    {
        this.Payload(new UIntPairRecord());
    }

    /// <summary>
    /// Returns the payload field, so it is the getter paired with Payload.
    /// </summary>
    public UIntPairRecord WordCount()
    {
        return this.payload;
    }

    public void Payload(UIntPairRecord value)
    {
        this.payload = value;
    }

    public override void ReadFields(System.IO.BinaryReader reader)
    {
        this.WordCount().ReadFrom(reader);
    }

    private UIntPairRecord payload;
}
