/*
 * Reads a four-byte record into a 28-bit Value and a 4-bit Flags value.
 */
using System.IO;

[OptionAttribute(Priority = 12)]
internal sealed class PackedVersion : RecordBase2
{
	private int value;

	private ushort flags;

	public int Value() => this.value;

	public void Value(int value) => this.value = value;

	public ushort Flags() => this.flags;

	public void Flags(ushort flags) => this.flags = flags;

	public override void ReadFrom(BinaryReader reader)
	{
		byte[] bytes = reader.ReadBytes(4);
		// Bytes 01 02 03 45 give Value 1056820 (0x102034) and Flags 5.
		this.Value((int) bytes[0] * 16 * 256 * 256 + (int) bytes[1] * 16 * 256 + (int) bytes[2] * 16 + (((int) bytes[3] & 240) >> 4));
		this.Flags((ushort) ((int) bytes[3] & 15));
	}
}
