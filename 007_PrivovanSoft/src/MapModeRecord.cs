/*
 * Record for EMR_SETMAPMODE with a fixed size of 12 bytes; ReadBody reads one unsigned 32-bit
 * value and casts it to MapMode without checking its range.
 */
using System.IO;

[RecordAttribute(Type = RecordType.EMR_SETMAPMODE, Size = 12u)]
internal sealed class MapModeRecord : RecordBase5
{
	private MapMode mode;

	public MapModeRecord()
	{
	}

	public MapMode GetMode()
	{
		return mode;
	}

	public void SetMode(MapMode value)
	{
		mode = value;
	}

	public override void ReadBody(BinaryReader reader)
	{
		SetMode((MapMode)reader.ReadUInt32());
	}
}
