/// <summary>
/// Decodes a fixed big-endian layout from data at position: offset in bytes 0–3, length in 4–7, two
/// Fixed16Triple values read at 8 and 20, and flags in 32–35.
/// </summary>
sealed class IndexRecord: FourCcChunk
{
	public int offset;

	public int length;

	public Fixed16Triple startAddress;

	public Fixed16Triple endAddress;

	public int flags;

	protected internal IndexRecord(int typeCode, byte[] data, int position, int size): base(typeCode, data, position, position + 8)
	{
		offset = RecordHeader4.ReadBigEndianInt32(data, position);
		length = RecordHeader4.ReadBigEndianInt32(data, position + 4);
		startAddress = RecordHeader4.ReadRange(data, position + 8);
		endAddress = RecordHeader4.ReadRange(data, position + 20);
		flags = RecordHeader4.ReadBigEndianInt32(data, position + 32);
	}
}
