/*
 * Holds an EMF SETSTRETCHBLTMODE record, whose one field is read as a 32-bit unsigned integer and
 * stored as the mode.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_SETSTRETCHBLTMODE, U = 12u)]
internal sealed class SetStretchBltModeRecord : RecordBase5
{
	private aJ mode;

	public SetStretchBltModeRecord()
	{
	}

	public aJ Mode()
	{
		return mode;
	}

	public void Mode(aJ value)
	{
		mode = value;
	}

	public override void WqFgZ(System.IO.BinaryReader reader)
	{
		Mode((aJ)reader.ReadUInt32());
	}
}
