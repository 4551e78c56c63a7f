/*
 * Reads a record body as an unsigned 32-bit length followed by exactly that many raw bytes,
 * keeping both through paired get and set methods.
 */
using System.IO;

[Record(Type = RecordType.EMR_GLSRECORD, IsHandled = true)]
internal sealed class BinaryPayload : RecordBase5
{
	private uint length;
	private byte[] data;

	public BinaryPayload()
	{
	}

	public uint Length()
	{
		return length;
	}

	public void Length(uint value)
	{
		length = value;
	}

	public byte[] Data()
	{
		return data;
	}

	public void Data(byte[] value)
	{
		data = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		Length(reader.ReadUInt32());
		Data(reader.ReadBytes((int)Length()));
	}
}
