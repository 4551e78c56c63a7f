/*
 * Builds a header record from a byte array by reading big-endian 32-bit fields at fixed offsets
 * from the start position, after passing the tag and range to the base chunk.
 */
using System;

internal sealed class RecordHeader5 : FourCcChunk
{
    public int Id;

    public int Size;

    public int Offset;

    public Fixed16Triple Flags;

    public int Checksum2;

    public int Version;

    public int Length;

    protected internal RecordHeader5(int tag, byte[] data, int offset, int length) : base(tag, data, offset, offset + 8)
    {
        this.Id = RecordHeader4.ReadBigEndianInt32(data, offset);
        this.Size = RecordHeader4.ReadBigEndianInt32(data, offset + 4);
        this.Offset = RecordHeader4.ReadBigEndianInt32(data, offset + 4);
        this.Flags = RecordHeader4.ReadRange(data, offset + 4);
        // Checksum2 comes from the 32 bits starting 12 bytes in.
        this.Checksum2 = RecordHeader4.ReadBigEndianInt32(data, offset + 12);
        this.Version = RecordHeader4.ReadBigEndianInt32(data, offset + 4);
        this.Length = RecordHeader4.ReadBigEndianInt32(data, offset + 4);
    }
}
