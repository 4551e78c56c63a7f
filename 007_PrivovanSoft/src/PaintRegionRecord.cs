/*
 * Models the EMR_PAINTRGN record as a bounds header, a 32-bit flags word and a trailing section,
 * read from a binary stream in that order.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_PAINTRGN, b = true)]
internal sealed class PaintRegionRecord : RecordBase5
{
	private BoundsRecord2 header;

	private uint flags;

	private SectionRecord trailer;

	public PaintRegionRecord()
	{
		// Both parts are created up front because reading fills the existing objects rather than
		// replacing them.
		SetHeader(new BoundsRecord2());
		SetTrailer(new SectionRecord());
	}

	public BoundsRecord2 GetHeader()
	{
		return header;
	}

	public void SetHeader(BoundsRecord2 value)
	{
		header = value;
	}

	public uint GetFlags()
	{
		return flags;
	}

	public void SetFlags(uint value)
	{
		flags = value;
	}

	public SectionRecord GetTrailer()
	{
		return trailer;
	}

	public void SetTrailer(SectionRecord value)
	{
		trailer = value;
	}

	public override void WqFgZ(BinaryReader reader)
	{
		GetHeader().ReadFrom(reader);
		SetFlags(reader.ReadUInt32());
		GetTrailer().ReadFrom(reader);
	}
}
