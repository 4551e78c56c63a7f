/*
 * Reads a font-creation record: a uint32 into its own length field, then the font body only when
 * the base record's length exceeds 12.
 */
using System.IO;

[Record(Owner = RecordType.EMR_EXTCREATEFONTINDIRECTW, Enabled = true)]
internal sealed class CreateFontRecord : RecordBase5
{
	private uint length;

	private VersionedRecord2 font;

	public CreateFontRecord()
	{
		Font(new VersionedRecord2());
	}

	public uint Length()
	{
		return length;
	}

	public void Length(uint value)
	{
		length = value;
	}

	public VersionedRecord2 Font()
	{
		return font;
	}

	public void Font(VersionedRecord2 value)
	{
		font = value;
	}

	public override void ReadFrom(System.IO.BinaryReader reader)
	{
		Length(reader.ReadUInt32());
		if (base.Length() > 12)
		{
			// The font version is the base length minus 12, so a base length of 104 gives version
			// 92.
			Font().SetVersion(base.Length() - 12);
			Font().ReadFrom(reader);
		}
	}
}
