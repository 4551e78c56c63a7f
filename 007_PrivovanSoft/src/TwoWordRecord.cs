/*
 * Holds two unsigned 32-bit words, either given directly or read in order from a BinaryReader, and
 * writes them back out as 8 bytes.
 */
using System;
using System.IO;

internal sealed class TwoWordRecord
{
    public TwoWordRecord(uint first, uint second)
    {
        this.first = first;
        this.second = second;
    }

    public TwoWordRecord(BinaryReader reader)
    {
        first = reader.ReadUInt32();
        second = reader.ReadUInt32();
    }

    public byte[] ToBytes()
    {
        byte[] array = new byte[8];
        // The first word fills bytes 0 to 3 and the second fills bytes 4 to 7, in BitConverter's
        // machine byte order.
        BitConverter.GetBytes(first).CopyTo(array, 0);
        BitConverter.GetBytes(second).CopyTo(array, 4);
        return array;
    }

    private uint first;

    private uint second;
}
