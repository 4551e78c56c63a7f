/// <summary>
/// Record that reads three big-endian 32-bit values at offsets 8, 12 and 16 past its start into
/// Timestamp, Checksum and Sequence, and prints them in ToString after the base text.
/// </summary>
internal sealed class ExtendedRecord : PdfBoundsValue
{
	public long Sequence;
	public long Checksum;
	public long Timestamp;
	protected internal ExtendedRecord(int kind, byte[] data, int offset, int length) : base(kind, data, offset, length)
	{
		this.Timestamp = RecordHeader4.ReadBigEndianInt32(data, offset + 8);
		this.Checksum = RecordHeader4.ReadBigEndianInt32(data, offset + 12);
		this.Sequence = RecordHeader4.ReadBigEndianInt32(data, offset + 16);
	}
	public override string ToString()
	{
		return "    << Description Algorithm Block (size=" + base.ToString() + ")\r\n    ReservedData1 = " + this.Sequence.ToString() + "\r\n    ReservedData2 = " + this.Checksum.ToString() + "\r\n    PolicyVersionNumber = " + this.Timestamp.ToString() + " >>";
	}
}
