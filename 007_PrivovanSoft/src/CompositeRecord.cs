/// <summary>
/// Record tied to EMR_ROUNDRECT that reads a bounds header and then a body; the constructor creates
/// both parts so ReadFields works without the setters being called.
/// </summary>
[RecordAttribute(y = RecordType.EMR_ROUNDRECT, b = true)]
internal sealed class CompositeRecord : RecordBase5 {
    private BoundsRecord2 header;
    private BodyRecord body;

    public CompositeRecord() {
        SetHeader(new BoundsRecord2());
        SetBody(new BodyRecord());
    }

    public BoundsRecord2 GetHeader() {
        return header;
    }

    public void SetHeader(BoundsRecord2 value) {
        header = value;
    }

    public BodyRecord GetBody() {
        return body;
    }

    public void SetBody(BodyRecord value) {
        body = value;
    }

    public override void ReadFields(System.IO.BinaryReader binaryReader) {
        // Both parts consume the same reader in sequence, so the header must be read first.
        GetHeader().ReadFrom(binaryReader);
        GetBody().ReadFrom(binaryReader);
    }
}
