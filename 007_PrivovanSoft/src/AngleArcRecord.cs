/*
 * Holds the center, radius, start angle and sweep angle of an EMR_ANGLEARC record and fills them
 * from a binary stream. ReadFrom reads them in this fixed order: the center pair first, then an
 * unsigned 32-bit radius, then two 32-bit floats.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_ANGLEARC, b = true)]
internal sealed class AngleArcRecord : RecordBase5
{
    private Int32PairRecord center;
    private uint radius;
    private float startAngle;
    private float sweepAngle;

    public AngleArcRecord()
    {
        // Center must exist before ReadFrom runs, because ReadFrom fills the pair in place; a null
        // center would throw there.
        this.Center(new Int32PairRecord());
    }

    public Int32PairRecord Center()
    {
        return this.center;
    }

    public void Center(Int32PairRecord value)
    {
        this.center = value;
    }

    public uint Radius()
    {
        return this.radius;
    }

    public void Radius(uint value)
    {
        this.radius = value;
    }

    public float StartAngle()
    {
        return this.startAngle;
    }

    public void StartAngle(float value)
    {
        this.startAngle = value;
    }

    public float SweepAngle()
    {
        return this.sweepAngle;
    }

    public void SweepAngle(float value)
    {
        this.sweepAngle = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        this.Center().ReadFrom(reader);
        this.Radius(reader.ReadUInt32());
        this.StartAngle(reader.ReadSingle());
        this.SweepAngle(reader.ReadSingle());
    }
}
