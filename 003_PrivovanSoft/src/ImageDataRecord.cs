/*
 * Holds one metafile record's four 32-bit counts and its payload bytes. ReadFields fills them in
 * field order from a binary reader, and the other members only get and set the stored values.
 */
using System.IO;

/// <summary>
/// EMR_COLORMATCHTOTARGETW Record
/// </summary>
[EmfRecordAttribute(RecordType = EmfRecordType.EMR_COLORMATCHTOTARGETW, Supported = true)]
internal sealed class ImageDataRecord : EmfRecordBase
{
	public uint WordCount()
	{
		return this.wordCount;
	}
	public void WordCount(uint value)
	{
		this.wordCount = value;
	}
	public uint ByteSize()
	{
		return this.byteSize;
	}
	public void ByteSize(uint value)
	{
		this.byteSize = value;
	}
	public uint GetHeaderSize()
	{
		return this.headerSize;
	}
	public void SetHeaderSize(uint value)
	{
		this.headerSize = value;
	}
	public uint GetImageSize()
	{
		return this.imageSize;
	}
	public void SetImageSize(uint value)
	{
		this.imageSize = value;
	}
	public byte[] GetData()
	{
		return this.data;
	}
	public void SetData(byte[] value)
	{
		this.data = value;
	}
	public override void ReadFields(System.IO.BinaryReader reader)
	{
		this.WordCount(reader.ReadUInt32());
		this.ByteSize(reader.ReadUInt32());
		this.SetHeaderSize(reader.ReadUInt32());
		this.SetImageSize(reader.ReadUInt32());
		// The sum is taken as long so that two large uint sizes cannot wrap around.
		long count = (long)this.GetHeaderSize() + (long)this.GetImageSize();
		Stream stream = reader.BaseStream;
		if (stream.CanSeek)
		{
			// On a seekable stream, the read is limited to the bytes left: a request of 40 + 1000
			// with 600 bytes remaining reads 600.
			count = System.Math.Min(count, System.Math.Max(0L, stream.Length - stream.Position));
		}
		// ReadBytes takes an int count, so totals above int.MaxValue are rejected.
		if (count > int.MaxValue)
		{
			throw new InvalidDataException("EMR_COLORMATCHTOTARGETW record data size is too large.");
		}
		this.SetData(reader.ReadBytes((int)count));
	}

	private uint wordCount;
	private uint byteSize;
	private uint headerSize;
	private uint imageSize;
	private byte[] data;
}
