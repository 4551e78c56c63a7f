/// <summary>
/// A record of two unsigned 32-bit values, read in order: first, then second.
/// </summary>
[Option(Priority = 8)]
internal sealed class PointPairRecord : RecordBase2
{
	private uint first;

	private uint second;

	public PointPairRecord()
	{
	}

	public uint First()
	{
		return first;
	}

	public void First(uint value)
	{
		first = value;
	}

	public uint Second()
	{
		return second;
	}

	public void Second(uint value)
	{
		second = value;
	}

	public override void ReadFrom(System.IO.BinaryReader reader)
	{
		// BinaryReader is little-endian, so this consumes eight bytes: first from bytes 0-3,
		// second from 4-7.
		First(reader.ReadUInt32());
		Second(reader.ReadUInt32());
	}
}
