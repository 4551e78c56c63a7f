/// <summary>
/// Record whose ReadFrom reads one unsigned 32-bit value into miterLimit; both Length overloads get
/// and set that same field.
/// </summary>
[Record(Type = RecordType.EMR_SETMITERLIMIT, Size = 12U)]
internal sealed class SetMiterLimitRecord : RecordBase5
{
	public uint Length()
	{
		return this.miterLimit;
	}
	public void Length(uint value)
	{
		this.miterLimit = value;
	}
	public SetMiterLimitRecord()
	{
	}
	public override void ReadFrom(System.IO.BinaryReader reader)
	{
		this.Length(reader.ReadUInt32());
	}
	private uint miterLimit;
}
