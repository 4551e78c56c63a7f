/*
 * Models a record tagged EMR_FRAMERGN made of a BoundsRecord2, two 32-bit unsigned values, two
 * 32-bit signed values and a SectionRecord, read in that order by ReadFrom.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_FRAMERGN, b = true)]
internal sealed class FrameRegionRecord : RecordBase5
{
	private BoundsRecord2 region;
	private uint brushIndex;
	private uint reserved;
	private int width;
	private int height;
	private SectionRecord brush;

	public FrameRegionRecord()
	{
		// Both nested records are created up front because ReadFrom fills them in place rather
		// than replacing them.
		Region(new BoundsRecord2());
		Brush(new SectionRecord());
	}

	public BoundsRecord2 Region()
	{
		return region;
	}

	public void Region(BoundsRecord2 value)
	{
		region = value;
	}

	public uint BrushIndex()
	{
		return brushIndex;
	}

	public void BrushIndex(uint value)
	{
		brushIndex = value;
	}

	public uint Reserved()
	{
		return reserved;
	}

	public void Reserved(uint value)
	{
		reserved = value;
	}

	public int Width()
	{
		return width;
	}

	public void Width(int value)
	{
		width = value;
	}

	public int Height()
	{
		return height;
	}

	public void Height(int value)
	{
		height = value;
	}

	public SectionRecord Brush()
	{
		return brush;
	}

	public void Brush(SectionRecord value)
	{
		brush = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		// The read order is the byte layout; swapping any two steps would misread every later
		// field.
		Region().ReadFrom(reader);
		BrushIndex(reader.ReadUInt32());
		Reserved(reader.ReadUInt32());
		Width(reader.ReadInt32());
		Height(reader.ReadInt32());
		Brush().ReadFrom(reader);
	}
}
