/*
 * Reads a fixed-layout binary record made of a 32-bit kind value followed by a nested header
 * record and a nested body record. The constructor creates both nested records, so ReadFrom can
 * fill them in place.
 */
using System.IO;

[FieldSizeAttribute(C = 12)]
internal sealed class CompositeRecord : BinaryRecordBase
{
    public CompositeRecord()
    {
        this.Body(new RgbColorRecord());
        this.Header(new BlockRecord());
    }

    public StrokeFlags Kind()
    {
        return this.kind;
    }

    public void Kind(StrokeFlags value)
    {
        this.kind = value;
    }

    public BlockRecord Header()
    {
        return this.header;
    }

    public void Header(BlockRecord value)
    {
        this.header = value;
    }

    public RgbColorRecord Body()
    {
        return this.body;
    }

    public void Body(RgbColorRecord value)
    {
        this.body = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        // This call order is the stream layout: four bytes of kind, then whatever the header
        // consumes, then the body. Swapping the calls would misalign every later field. The header
        // and body objects are filled in place, so replacing them through the setters before
        // reading changes which instances receive the data.
        this.Kind((StrokeFlags)reader.ReadUInt32());
        this.Header().ReadFrom(reader);
        this.Body().ReadFrom(reader);
    }

    private StrokeFlags kind;

    private BlockRecord header;

    private RgbColorRecord body;
}
