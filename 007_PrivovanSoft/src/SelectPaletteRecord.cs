/*
 * Record marked META_SELECTPALETTE that carries one 16-bit value. ReadFields stores the value,
 * WriteFields writes the base fields and then the value, and AppendDescription adds it after the
 * base description. Type() returns that stored value.
 */
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_SELECTPALETTE, Options = 4u)]
internal sealed class SelectPaletteRecord : BinaryRecord6
{
	private ushort index;

	public SelectPaletteRecord()
	{
	}
	public ushort Type()
	{
		return index;
	}
	public void Index(ushort index)
	{
		this.index = index;
	}
	public override void ReadFields(BinaryReader reader)
	{
		this.Index(reader.ReadUInt16());
	}
	public override void WriteFields(BinaryWriter writer)
	{
		base.WriteFields(writer);
		writer.Write(this.Type());
	}
	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351791337) + this.Type().ToString());
	}
}
