/*
 * Holds four signed 32-bit bounds, minimum and maximum X and Y, and fills them from a binary
 * stream.
 */
using System.IO;

[Option(Priority = 16)]
internal sealed class BoundsRecord2 : RecordBase2
{
    private int minX;
    private int minY;
    private int maxX;
    private int maxY;

    public BoundsRecord2()
    {
    }

    public int MinX()
    {
        return this.minX;
    }

    public void MinX(int value)
    {
        this.minX = value;
    }

    public int MinY2()
    {
        return this.minY;
    }

    public void MinY2(int value)
    {
        this.minY = value;
    }

    public int MaxX()
    {
        return this.maxX;
    }

    public void MaxX(int value)
    {
        this.maxX = value;
    }

    public int MaxY2()
    {
        return this.maxY;
    }

    public void MaxY2(int value)
    {
        this.maxY = value;
    }

    /// <summary>
    /// Consumes exactly sixteen bytes in the order min X, min Y, max X, max Y. The stream fixes
    /// this order, so swapping two reads would swap coordinates silently.
    /// </summary>
    public override void ReadFrom(BinaryReader br)
    {
        this.MinX(br.ReadInt32());
        this.MinY2(br.ReadInt32());
        this.MaxX(br.ReadInt32());
        this.MaxY2(br.ReadInt32());
    }
}
