/// <summary>
/// Record type tagged EMR_EXTTEXTOUTW. It reads a header, a kind, an X and Y origin as floats, and
/// a payload from a binary reader, keeping each in a field with get and set overloads.
/// </summary>
[Eq(y = cO.EMR_EXTTEXTOUTW, b = true)]
internal sealed class PositionedTextRecord : AO
{
    private RecordHeader header;

    private RecordKind kind;

    private float originX;

    private float originY;

    private RecordPayload payload;

    public PositionedTextRecord()
    {
        // Header and payload are created here so that JqFgZ can fill them in place.
        this.Header(new RecordHeader());
        this.Payload(new RecordPayload());
    }

    public RecordHeader Header()
    {
        return header;
    }

    public void Header(RecordHeader value)
    {
        header = value;
    }

    public RecordKind Kind()
    {
        return kind;
    }

    public void Kind(RecordKind value)
    {
        kind = value;
    }

    public float OriginX()
    {
        return this.originX;
    }

    public void OriginX(float value)
    {
        this.originX = value;
    }

    public float OriginY()
    {
        return this.originY;
    }

    public void OriginY(float value)
    {
        this.originY = value;
    }

    public RecordPayload Payload()
    {
        return this.payload;
    }

    public void Payload(RecordPayload value)
    {
        this.payload = value;
    }

    /// <summary>
    /// Reads in a fixed order: header, a 32-bit kind, two little-endian 32-bit floats, then the
    /// payload. Reordering these calls shifts every field that follows.
    /// </summary>
    public override void JqFgZ(System.IO.BinaryReader reader)
    {
        this.Header().TqFgZ(reader);
        this.Kind((RecordKind)(int)reader.ReadUInt32());
        this.OriginX(reader.ReadSingle());
        this.OriginY(reader.ReadSingle());
        Payload().TqFgZ(reader);
    }
}
