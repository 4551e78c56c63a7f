/// <summary>
/// A chunk that reads three big-endian 32-bit integers at offset, offset + 4 and offset + 8, and
/// passes offset + 8 to the base constructor as its bound.
/// </summary>
internal sealed class PairRecord3 : FourCcChunk
{
    public int FirstValue;
    public int SecondValue;
    public int ThirdValue;

    protected internal PairRecord3(int typeCode, byte[] data, int offset, int end) : base(typeCode, data, offset, offset + 8)
    {
        FirstValue = RecordHeader4.ReadBigEndianInt32(data, offset);
        SecondValue = RecordHeader4.ReadBigEndianInt32(data, offset + 4);
        ThirdValue = RecordHeader4.ReadBigEndianInt32(data, offset + 8);
    }
}
