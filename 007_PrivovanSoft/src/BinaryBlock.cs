/*
 * Parses a chunk whose body begins with three big-endian 32-bit integers, Count, Offset and Size,
 * followed by Size - 1 bytes that are copied into Payload2. ToString shows that payload decoded as
 * ASCII between fixed strings.
 */
using System;

internal sealed class BinaryBlock : FourCcChunk
{
    public int Count;

    public int Offset;

    public int Size;

    public byte[] Payload2;

    protected internal BinaryBlock(int type, byte[] data, int offset, int length) : base(type, data, offset, length)
    {
        this.Count = RecordHeader4.ReadBigEndianInt32(data, offset);
        offset = offset + 4;
        this.Offset = RecordHeader4.ReadBigEndianInt32(data, offset);
        offset = offset + 4;
        this.Size = RecordHeader4.ReadBigEndianInt32(data, offset);
        offset = offset + 4;
        // Size counts one more than the payload, so Size 5 copies 4 bytes. A Size below 1, or a
        // payload longer than what remains of data after the 12 header bytes, throws before
        // Payload2 is allocated.
        if (this.Size < 1 || this.Size - 1 > data.Length - offset)
        {
            throw new ArgumentOutOfRangeException(nameof(data));
        }
        this.Payload2 = new byte[this.Size - 1];
        System.Array.Copy(data, offset, this.Payload2, 0, this.Size - 1);
    }

    public override string ToString()
    {
        return EmbeddedStrings.GetString(-1352013737) + base.ToString() + EmbeddedStrings.GetString(-1352126178) + System.Text.Encoding.ASCII.GetString(this.Payload2) + EmbeddedStrings.GetString(-1352126185);
    }
}
