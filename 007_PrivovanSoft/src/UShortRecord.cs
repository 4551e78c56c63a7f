/*
 * Metafile record for META_SETTEXTCHAREXTRA that holds one unsigned 16-bit value. The value is
 * read as a little-endian UInt16, written after the base fields, and appended as one line of the
 * description.
 */
using System;
using System.Text;

#nullable disable

[RecordAttribute2(RecordType = MetaRecordType.META_SETTEXTCHAREXTRA, Options = 4u)]
internal sealed class UShortRecord : BinaryRecord6
{
	public UShortRecord()
	{
	}

	public ushort Type()
	{
		return this.value;
	}

	public void SetType(ushort value)
	{
		this.value = value;
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		this.SetType(reader.ReadUInt16());
	}

	public override void WriteFields(System.IO.BinaryWriter writer)
	{
		base.WriteFields(writer);
		writer.Write(this.Type());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351791573) + this.Type().ToString());
	}

	private ushort value;
}
