/*
 * Reads a four-byte color entry from a binary stream into separate red, green and blue components.
 */
using System.IO;

[FieldSize(C = 12)]
internal sealed class ColorEntry : BinaryRecordBase
{
    #region Fields

    private byte red;

    private byte green;

    private byte blue;

    #endregion

    #region Constructors

    public ColorEntry()
    {
    }

    #endregion

    #region Public Methods

    public byte Red()
    {
        return red;
    }

    public void Red(byte value)
    {
        red = value;
    }

    public byte Green()
    {
        return green;
    }

    public void Green(byte value)
    {
        green = value;
    }

    public byte Blue()
    {
        return blue;
    }

    public void Blue(byte value)
    {
        blue = value;
    }

    /// <summary>
    /// Always 0; the matching byte in the stream is skipped, not stored.
    /// </summary>
    public byte Reserved()
    {
        return 0;
    }

    public override void ReadFields(BinaryReader binaryReader)
    {
        // The first byte is discarded before the colors, so the stream order is: skipped byte,
        // blue, green, red.
        binaryReader.ReadByte();

        this.Blue(binaryReader.ReadByte());
        this.Green(binaryReader.ReadByte());
        this.Red(binaryReader.ReadByte());
    }

    #endregion
}
