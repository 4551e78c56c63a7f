/*
 * Holds an RGB color read from four bytes: red, green, blue, and a fourth byte that is read and
 * discarded.
 */
using System.IO;

[Option(Priority = 12)]
internal sealed class ColorData : RecordBase2
{
    private byte red;

    private byte green;

    private byte blue;

    public byte Red()
    {
        return red;
    }

    public void SetRed(byte value)
    {
        red = value;
    }

    public byte Green()
    {
        return green;
    }

    public void SetGreen(byte value)
    {
        green = value;
    }

    public byte Blue()
    {
        return blue;
    }

    public void SetBlue(byte value)
    {
        blue = value;
    }

    /// <summary>
    /// Always returns 0. The fourth byte consumed by ReadFrom is not kept.
    /// </summary>
    public byte Reserved()
    {
        return 0;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        this.SetRed(reader.ReadByte());
        this.SetGreen(reader.ReadByte());
        this.SetBlue(reader.ReadByte());
        reader.ReadByte();
    }
}
