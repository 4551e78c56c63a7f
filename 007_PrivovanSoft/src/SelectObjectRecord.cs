/// <summary>
/// A record whose body is one unsigned 32-bit value, read little-endian into its length field.
/// </summary>
[Record(Owner = RecordType.EMR_SELECTOBJECT, Version = 12u)]
internal sealed class SelectObjectRecord : RecordBase5
{
	private uint length;

	public SelectObjectRecord()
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

	public override void ReadFrom(System.IO.BinaryReader reader)
	{
		Length(reader.ReadUInt32());
	}
}
