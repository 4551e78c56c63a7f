/*
 * Models an EMR_EXTTEXTOUTW record of the enhanced metafile format. Its fields are a bounds block,
 * a 32-bit kind, two single-precision values and a style block. ReadFrom fills them in that fixed
 * order from a little-endian BinaryReader. The constructor creates the bounds and style objects in
 * advance so that ReadFrom can populate them in place.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_EXTTEXTOUTW, b = true)]
internal sealed class DrawingRecord : RecordBase5
{
    private BoundsRecord2 bounds;

    private hq kind;

    private float width;

    private float height;

    private UO style;

    public DrawingRecord()
    {
        Bounds(new BoundsRecord2());
        Style(new UO());
    }

    public BoundsRecord2 Bounds()
    {
        return bounds;
    }

    public void Bounds(BoundsRecord2 value)
    {
        bounds = value;
    }

    public hq Kind()
    {
        return kind;
    }

    public void Kind(hq value)
    {
        kind = value;
    }

    public float Width()
    {
        return width;
    }

    public void Width(float value)
    {
        width = value;
    }

    public float Height()
    {
        return height;
    }

    public void Height(float value)
    {
        height = value;
    }

    public UO Style()
    {
        return style;
    }

    public void Style(UO value)
    {
        style = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        Bounds().ReadFrom(reader);
        Kind((hq)reader.ReadUInt32());
        Width(reader.ReadSingle());
        Height(reader.ReadSingle());
        Style().ReadFrom(reader);
    }
}
