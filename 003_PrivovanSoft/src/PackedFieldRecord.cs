/*
 * Splits 4 bytes, read high byte first, into a 28-bit value and a 4-bit flags field. For example,
 * bytes 01 02 03 45 give value 0x102034 and flags 5.
 */
using System.IO;

[FieldSize(C = 12)]
internal sealed class PackedFieldRecord : BinaryRecordBase
{
	private int S_Bounds_Left;

	private ushort S_Bounds_Bottom;

	public PackedFieldRecord()
	{
	}

	public int Value()
	{
		return S_Bounds_Left;
	}

	public void Value(int value)
	{
		S_Bounds_Left = value;
	}

	public ushort Flags()
	{
		return S_Bounds_Bottom;
	}

	public void Flags(ushort value)
	{
		S_Bounds_Bottom = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		byte[] array = reader.ReadBytes(4);
		Value(array[0] * 16 * 256 * 256 + array[1] * 16 * 256 + array[2] * 16 + ((array[3] & 0xF0) >> 4));
		Flags((ushort)(array[3] & 0xF));
	}
}
