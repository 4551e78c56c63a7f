/*
 * Holds four byte components and writes them to a file stream in red, green, blue, alpha order;
 * ByteCount matches that size.
 */
using System.IO;

internal sealed class Tag2
{
    public static readonly int ByteCount;

    public byte Red;

    public byte Green;

    private byte blue;

    private byte alpha;

    public Tag2(byte red, byte green, byte blue, byte alpha)
    {
        this.Red = red;
        this.Green = green;
        this.blue = blue;
        this.alpha = alpha;
    }

    static Tag2()
    {
        // Set to 4, the number of bytes WriteTo emits.
        ByteCount = 4;
    }
    public void WriteTo(FileStream stream)
    {
        stream.WriteByte(Red);
        stream.WriteByte(Green);
        stream.WriteByte(blue);
        stream.WriteByte(alpha);
    }
    public override string ToString()
    {
        // Only Red and Green are included in the text.
        return EmbeddedStrings.GetString(-1352126238) + Red + EmbeddedStrings.GetString(-1352013666) + Green;
    }
}
