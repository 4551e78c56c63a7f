/*
 * Record type for EMR_POLYTEXTOUTA entries, read from a BinaryReader in a fixed order: a bounds
 * header, a draw mode, two scale factors, an entry count, and then that many UO entries. The
 * getters and setters only hold the decoded fields.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_POLYTEXTOUTA, b = true)]
internal sealed class PolyTextOutRecord: RecordBase5
{
    private BoundsRecord2 header;
    private hq drawMode;
    private float scaleX;
    private float scaleY;
    private uint pointCount;
    private UO[] points;

    public PolyTextOutRecord()
    {
        this.SetHeader(new BoundsRecord2());
    }

    public BoundsRecord2 GetHeader() => header;

    public void SetHeader(BoundsRecord2 value)
    {
        header = value;
    }

    public hq GetDrawMode() => drawMode;

    public void SetDrawMode(hq value)
    {
        drawMode = value;
    }

    public float GetScaleX() => this.scaleX;

    public void SetScaleX(float value)
    {
        this.scaleX = value;
    }

    public float GetScaleY() => this.scaleY;

    public void SetScaleY(float value)
    {
        this.scaleY = value;
    }

    public uint GetPointCount() => this.pointCount;

    public void SetPointCount(uint value)
    {
        this.pointCount = value;
    }

    public UO[] GetPoints() => this.points;

    public void SetPoints(UO[] value)
    {
        this.points = value;
    }

    public override void Read(BinaryReader reader)
    {
        this.GetHeader().ReadFrom(reader);
        this.SetDrawMode((hq)reader.ReadUInt32());
        this.SetScaleX(reader.ReadSingle());
        this.SetScaleY(reader.ReadSingle());
        this.SetPointCount(reader.ReadUInt32());
        Stream input = reader.BaseStream;
        // Before allocating, a seekable stream's remaining bytes are compared with the declared
        // count. A count of 1000 with 10 bytes left throws EndOfStreamException instead of
        // allocating a huge array; non-seekable streams skip this check.
        if (input.CanSeek && this.GetPointCount() > input.Length - input.Position)
        {
            throw new EndOfStreamException();
        }

        this.SetPoints(new UO[this.GetPointCount()]);
        for (int i = 0; i < this.GetPointCount(); i++)
        {
            this.GetPoints()[i] = new UO();
            this.GetPoints()[i].iqFgZ(reader);
        }
    }
}
