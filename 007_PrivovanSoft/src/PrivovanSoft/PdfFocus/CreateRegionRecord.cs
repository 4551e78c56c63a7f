/*
 * Reads and writes a META_CREATEREGION record whose body is one PaletteTable. Reading makes a
 * fresh table and fills it from the stream. Writing first stores a size of 6 plus the table's
 * record size, then writes the base fields, then the table.
 */
using System.IO;
using System.Text;


[RecordAttribute2(RecordType = MetaRecordType.META_CREATEREGION, IsCompact = true)]
internal sealed class CreateRegionRecord : BinaryRecord6
{
	private PaletteTable palette;

	public new PaletteTable Type()
	{
		return palette;
	}

	public void Payload(PaletteTable value)
	{
		palette = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		Payload(new PaletteTable());
		Type().Read(reader);
	}

	public override void WriteFields(BinaryWriter writer)
	{
		u((uint)(6 + ((VersionedRecord)Type()).GetRecordSize()));
		base.WriteFields(writer);
		BinaryWriterExtensions.WriteValue(writer, Type());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		// A fixed heading line goes before the table's own description.
		builder.AppendLine(EmbeddedStrings.GetString(-1351794254));
		Type().AppendDescription(builder);
	}
}
