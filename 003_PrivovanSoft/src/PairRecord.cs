/*
 * An eight-byte record holding two unsigned 32-bit values. ReadFields reads them first then
 * second, as little-endian integers through BinaryReader.
 */
using System.IO;

[FieldSizeAttribute(C = 8)]
internal sealed class PairRecord : BinaryRecordBase
{
	private uint firstValue;

	private uint secondValue;

	public uint GetFirstValue()
	{
		return firstValue;
	}

	public void SetFirstValue(uint value)
	{
		firstValue = value;
	}

	public uint GetSecondValue()
	{
		return secondValue;
	}

	public void SetSecondValue(uint value)
	{
		secondValue = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		SetFirstValue(reader.ReadUInt32());
		SetSecondValue(reader.ReadUInt32());
	}
}
