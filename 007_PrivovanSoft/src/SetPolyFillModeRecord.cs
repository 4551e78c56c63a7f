/*
 * Parses a polygon fill mode record, declared as 12 bytes, by reading one 32-bit value and storing
 * it as a PolyFillMode.
 */
using System.IO;

[RecordAttribute(Kind = global::RecordType.EMR_SETPOLYFILLMODE, Size = 12u)]
internal sealed class SetPolyFillModeRecord : RecordBase5
{
	private PolyFillMode fillMode;

	public PolyFillMode RecordType()
	{
		return fillMode;
	}

	public void RecordType(PolyFillMode value)
	{
		fillMode = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		RecordType((PolyFillMode)reader.ReadUInt32());
	}
}
