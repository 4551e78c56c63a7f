/*
 * Reads an EMR_COMMENT metafile record: it takes the 32-bit data size, skips that many bytes of
 * the reader, and keeps only the size.
 */
using System.IO;


[RecordAttribute(y = RecordType.EMR_COMMENT, b = true)]
internal sealed class CommentRecord : RecordBase5
{
	private uint dataSize;

	public CommentRecord()
	{
		DataSize(0u);
	}

	public uint DataSize()
	{
		return dataSize;
	}

	public void DataSize(uint value)
	{
		dataSize = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		DataSize(reader.ReadUInt32());
		StreamSkipper.Z(reader, (int)DataSize());
	}
}
