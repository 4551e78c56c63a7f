/// <summary>
/// Holds an EMF SETCOLORSPACE record's color space value, which ReadContent takes from the stream
/// as one unsigned 32-bit integer.
/// </summary>
[RecordAttribute(y = EmfRecordType.EMR_SETCOLORSPACE, U = 12u)]
internal sealed class SetColorSpaceRecord : MetafileRecord
{
	private uint colorSpace;

	public SetColorSpaceRecord()
	{
	}

	public uint ColorSpace()
	{
		return colorSpace;
	}

	public void ColorSpace(uint value)
	{
		colorSpace = value;
	}

	public override void ReadContent(System.IO.BinaryReader reader)
	{
		this.ColorSpace(reader.ReadUInt32());
	}
}
