/*
 * Reads a 4-byte body into a 28-bit value and a 4-bit remainder.
 */
using System.IO;

[dq(C = 12)]
internal sealed class PackedValueRecord : Yq
{
	private int value;

	private ushort extraBits;

	public PackedValueRecord()
	{
	}

	public int GetValue()
	{
		return value;
	}

	public void SetValue(int value)
	{
		this.value = value;
	}

	public ushort GetExtraBits()
	{
		return extraBits;
	}

	public void SetExtraBits(ushort value)
	{
		extraBits = value;
	}

	public override void ReadBody(BinaryReader reader)
	{
		byte[] array = reader.ReadBytes(4);
		// The first three bytes and the high nibble of the fourth form a big-endian value. For
		// example, bytes 01 02 03 45 give 0x102034, and 5 is left as extraBits.
		SetValue(array[0] * 16 * 256 * 256 + array[1] * 16 * 256 + array[2] * 16 + ((array[3] & 0xF0) >> 4));
		SetExtraBits((ushort)(array[3] & 0xF));
	}
}
