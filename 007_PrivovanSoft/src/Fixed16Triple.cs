/*
 * Holds three ints and converts between doubles and fixed-point values scaled by 65536, so 1.0
 * maps to 65536. WriteToStream emits the three ints as 12 bytes, the count kept in Size.
 */
using System;
using System.Buffers.Binary;
using System.IO;

internal sealed class Fixed16Triple
{
    public static readonly int Size;
    public int First;
    public int Second;
    public int Third;

    public Fixed16Triple(int first, int second, int third)
    {
        this.First = first;
        this.Second = second;
        this.Third = third;
    }

    static Fixed16Triple()
    {
        Size = 12;
    }

    public static int ToFixed(double value)
    {
        // Rounds half up before truncating: 1.5 gives 98304, and 0.25 gives 16384.
        return (int)Math.Floor(value * 65536d + 0.5);
    }

    public static double FromFixed(int value)
    {
        // Inverse of ToFixed for values it can represent: 98304 gives 1.5.
        return value / 65536d;
    }

    /// <summary>
    /// Writes three big-endian ints, as RecordHeader4.ReadRange reads them. The writers are not
    /// disposed, so the stream stays open.
    /// </summary>
    public void WriteToStream(FileStream stream)
    {
        // BinaryWriter writes little-endian, so each int is byte-reversed first to land big-endian
        // in the stream.
        new BinaryWriter(stream).Write(BinaryPrimitives.ReverseEndianness(this.First));
        new BinaryWriter(stream).Write(BinaryPrimitives.ReverseEndianness(this.Second));
        new BinaryWriter(stream).Write(BinaryPrimitives.ReverseEndianness(this.Third));
    }

    public override string ToString()
    {
        return EmbeddedStrings.GetString(-1352013737) + this.First.ToString() + EmbeddedStrings.GetString(-1352013694) + this.Second.ToString() + EmbeddedStrings.GetString(-1352013694) + this.Third.ToString() + EmbeddedStrings.GetString(-1352013745);
    }
}
