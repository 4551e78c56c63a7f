/// <summary>
/// Reads two big-endian 32-bit integers from the eight bytes at offset into FirstValue and
/// SecondValue; ThirdValue stays zero.
/// </summary>
internal sealed class PairRecord : FourCcChunk
{
    public int FirstValue;
    public int SecondValue;
    public int ThirdValue;

    protected internal PairRecord(int type, byte[] data, int offset, int length)
        : base(type, data, offset, offset + 8)
    {
        FirstValue = RecordHeader4.ReadBigEndianInt32(data, offset);
        SecondValue = RecordHeader4.ReadBigEndianInt32(data, offset + 4);
    }
}
