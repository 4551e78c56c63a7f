/*
 * Reads a record that carries one unsigned 32-bit value; ReadPayload fills it from the next four
 * bytes, which BinaryReader reads in little-endian order.
 */
using System.IO;

[Record(y = RecordType.EMR_SELECTPALETTE, U = 12u)]
internal sealed class DataRecord : RecordBase5
{
	private uint value;

	public DataRecord()
	{
	}

	public uint GetValue()
	{
		return this.value;
	}

	public void SetValue(uint value)
	{
		this.value = value;
	}

	public override void ReadPayload(BinaryReader reader)
	{
		this.SetValue(reader.ReadUInt32());
	}
}
