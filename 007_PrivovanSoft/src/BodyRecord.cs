[Option(Priority = 8)]
internal sealed class BodyRecord : RecordBase2
{
	public BodyRecord()
	{
	}
	public uint GetMinValue()
	{
		return this.minValue;
	}
	public void SetMinValue(uint value)
	{
		this.minValue = value;
	}
	public uint GetMaxValue()
	{
		return this.maxValue;
	}
	public void SetMaxValue(uint value)
	{
		this.maxValue = value;
	}
	/// <summary>
	/// Reads two little-endian 32-bit values, minimum first; the order must match the stream.
	/// </summary>
	public override void ReadFrom(System.IO.BinaryReader reader)
	{
		this.SetMinValue(reader.ReadUInt32());
		this.SetMaxValue(reader.ReadUInt32());
	}
	private uint minValue;
	private uint maxValue;
}
