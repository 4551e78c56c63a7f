/*
 * Reads a palette-creation record from a binary stream: a 32-bit flags word and then a ShapeRecord
 * payload, which the constructor creates so ReadFrom always has one to fill.
 */
using System.IO;

[Record(Type = RecordType.EMR_CREATEPALETTE, Supported = true)]
internal sealed class CreatePaletteRecord : RecordBase5
{
    public CreatePaletteRecord()
    {
        this.SetPayload(new ShapeRecord());
    }

    public uint GetFlags()
    {
        return flags;
    }

    public void SetFlags(uint value)
    {
        flags = value;
    }

    public ShapeRecord GetPayload()
    {
        return this.payload;
    }

    public void SetPayload(ShapeRecord value)
    {
        this.payload = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        // The flags word comes first in the stream, so it must be read before the payload takes
        // its bytes.
        this.SetFlags(reader.ReadUInt32());
        this.GetPayload().ReadFrom(reader);
    }

    private uint flags;

    private ShapeRecord payload;
}
