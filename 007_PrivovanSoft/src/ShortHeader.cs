/*
 * Holds six signed 16-bit values and writes them to a file stream as a 12-byte big-endian record,
 * with a text form that joins them using separators from EmbeddedStrings.
 */
using System;
using System.Buffers.Binary;
using System.IO;

internal sealed class ShortHeader
{
    /// <summary>
    /// Size of the record WriteTo emits: six shorts at two bytes each.
    /// </summary>
    public static readonly int Length = 12;

    public short FirstValue;
    public short SecondValue;
    public short ThirdValue;
    public short FourthValue;
    public short FifthValue;
    public short SixthValue;

    public ShortHeader(short first, short second, short third, short fourth, short fifth, short sixth)
    {
        FirstValue = first;
        SecondValue = second;
        ThirdValue = third;
        FourthValue = fourth;
        FifthValue = fifth;
        SixthValue = sixth;
    }

    public void WriteTo(FileStream stream)
    {
        // BinaryWriter writes little-endian, so each value is byte-swapped first: 0x0102 becomes
        // 0x0201, written as bytes 01 02, which is big-endian order. Fields go out in declaration
        // order from the stream's current position.
        BinaryWriter writer = new BinaryWriter(stream);
        writer.Write(BinaryPrimitives.ReverseEndianness(FirstValue));
        writer.Write(BinaryPrimitives.ReverseEndianness(SecondValue));
        writer.Write(BinaryPrimitives.ReverseEndianness(ThirdValue));
        writer.Write(BinaryPrimitives.ReverseEndianness(FourthValue));
        writer.Write(BinaryPrimitives.ReverseEndianness(FifthValue));
        writer.Write(BinaryPrimitives.ReverseEndianness(SixthValue));
    }

    public override string ToString()
    {
        // The first two gaps share one separator id, the last two share another, and the middle
        // gap uses a third.
        return Convert.ToString(FirstValue) + EmbeddedStrings.GetString(-1352030071)
            + Convert.ToString(SecondValue) + EmbeddedStrings.GetString(-1352030071)
            + Convert.ToString(ThirdValue) + EmbeddedStrings.GetString(-1352011435)
            + Convert.ToString(FourthValue) + EmbeddedStrings.GetString(-1352013753)
            + Convert.ToString(FifthValue) + EmbeddedStrings.GetString(-1352013753)
            + Convert.ToString(SixthValue);
    }
}
