/*
 * A binary record tagged META_FILLREGION that carries two 16-bit unsigned fields, Type and Size,
 * and reads, writes and describes them.
 */
using System;
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_FILLREGION, Options = 5U)]
internal sealed class ShortPairRecord2 : BinaryRecord6
{
	public ShortPairRecord2()
	{
	}

	public ushort Type()
	{
		return this.type;
	}

	public void SetType(ushort value)
	{
		this.type = value;
	}

	public ushort Size()
	{
		return this.size;
	}

	public void SetSize(ushort value)
	{
		this.size = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		// Reads four bytes, Type then Size, little-endian as BinaryReader always reads.
		this.SetType(reader.ReadUInt16());
		this.SetSize(reader.ReadUInt16());
	}

	public override void WriteFields(BinaryWriter writer)
	{
		// The base part is written first, then Type and Size in the order ReadFields reads them.
		base.WriteFields(writer);
		writer.Write(this.Type());
		writer.Write(this.Size());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351794254) + this.Type().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351794619) + this.Size().ToString());
	}

	private ushort type;

	private ushort size;
}
