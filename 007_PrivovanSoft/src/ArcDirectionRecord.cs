/*
 * Holds one 32-bit unsigned value, which ReadFrom reads from the record body and stores through
 * the Length setter.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_SETARCDIRECTION, U = 12u)]
sealed class ArcDirectionRecord : RecordBase5
{
	private uint arcDirection;
	public ArcDirectionRecord()
	{
	}

	public uint Length()
	{
		return this.arcDirection;
	}

	public void Length(uint value)
	{
		this.arcDirection = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		this.Length(reader.ReadUInt32());
	}
}
