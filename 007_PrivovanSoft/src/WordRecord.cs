/*
 * Holds a single ushort field that round-trips through a binary stream. ReadFields reads only that
 * word, while WriteFields writes the base fields before it. Type() returns the word and hides the
 * base member of that name.
 */
using System;

[RecordAttribute2(RecordType = MetaRecordType.META_SELECTOBJECT, Options = 4u)]
internal sealed class WordRecord : BinaryRecord6
{
	private ushort word;

	public WordRecord()
		: base()
	{ }

	public new ushort Type()
	{
		return word;
	}

	public void SetWord(ushort value)
	{
		word = value;
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		this.SetWord(reader.ReadUInt16());
	}

	public override void WriteFields(System.IO.BinaryWriter writer)
	{
		base.WriteFields(writer);
		writer.Write(this.Type());
	}

	protected override void AppendDescription(System.Text.StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351794238) + this.Type().ToString());
	}
}
