/*
 * Holds a three-component float position whose ReadFrom fills X, Y and then Z from a binary
 * reader, consuming twelve bytes.
 */
using System.IO;

[Option(Priority = 12)]
internal sealed class Position3 : RecordBase2
{
    public Position3()
    {
    }

    public float X()
    {
        return this.x;
    }

    public void X(float value)
    {
        this.x = value;
    }

    public float Y()
    {
        return this.y;
    }

    public void Y(float value)
    {
        this.y = value;
    }

    public float Z4()
    {
        return this.z;
    }

    public void Z3(float value)
    {
        this.z = value;
    }

    /// <summary>
    /// The order of reads fixes the record layout: X, Y, Z, each a little-endian 4-byte float.
    /// </summary>
    public override void ReadFrom(BinaryReader binaryReader)
    {
        this.X(binaryReader.ReadSingle());
        this.Y(binaryReader.ReadSingle());
        this.Z3(binaryReader.ReadSingle());
    }

    private float x;

    private float y;

    private float z;
}
