/*
 * Record marked EMR_INVERTRGN that holds a BoundsRecord2 header, a 32-bit flags word and a
 * SectionRecord footer. The constructor creates both sub-records so ReadFields can fill them in
 * place.
 */
using System.IO;

[RecordAttribute(RecordType = RecordType.EMR_INVERTRGN, IsCompact = true)]
internal sealed class RegionRecord : RecordBase5
{
	private BoundsRecord2 header;
	private uint flags;
	private SectionRecord footer;

	public RegionRecord()
	{
		this.Header(new BoundsRecord2());
		this.Footer(new SectionRecord());
	}
	public BoundsRecord2 Header()
	{
		return header;
	}
	public void Header(BoundsRecord2 header)
	{
		this.header = header;
	}
	public uint Flags()
	{
		return this.flags;
	}
	public void Flags(uint flags)
	{
		this.flags = flags;
	}
	public SectionRecord Footer()
	{
		return this.footer;
	}
	public void Footer(SectionRecord footer)
	{
		this.footer = footer;
	}
	/// <summary>
	/// Header, flags and footer are read in this order, and each sub-record fills itself from the
	/// reader.
	/// </summary>
	public override void ReadFields(BinaryReader reader)
	{
		this.Header().ReadFrom(reader);
		this.Flags(reader.ReadUInt32());
		Footer().ReadFrom(reader);
	}
}
