/*
 * A record holding two unsigned 32-bit values, which jWFgZ reads in order as first and then
 * second, 8 bytes in total.
 */
using System.IO;

[FieldSizeAttribute(C = 8)]
internal sealed class UIntPairRecord : BinaryRecordBase
{
	private uint first;

	private uint second;

	public UIntPairRecord()
	{
	}

	public uint GetFirst()
	{
		return first;
	}

	public void SetFirst(uint value)
	{
		first = value;
	}

	public uint GetSecond()
	{
		return second;
	}

	public void SetSecond(uint value)
	{
		second = value;
	}

	public override void jWFgZ(BinaryReader reader)
	{
		SetFirst(reader.ReadUInt32());
		SetSecond(reader.ReadUInt32());
	}
}
