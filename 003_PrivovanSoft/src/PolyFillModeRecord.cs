/*
 * Reads, writes and describes a record that carries one 16-bit fill mode.
 */
using System.IO;
using System.Text;

[RecordAttribute2(Type = MetaRecordType.META_SETPOLYFILLMODE, MinSize = 4u)]
internal sealed class PolyFillModeRecord : RecordBase
{
	private FillMode fillMode;

	public FillMode FillMode()
	{
		return fillMode;
	}

	public void FillMode(FillMode value)
	{
		fillMode = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		FillMode((FillMode)reader.ReadUInt16());
		// The ByteSize() - 8 bytes after the mode are skipped, so a ByteSize() of 10 skips 2
		// bytes.
		ReaderHelper.Skip(reader, (int)ByteSize() - 8);
	}

	public override void WriteFields(BinaryWriter writer)
	{
		// Base fields are written first, then the mode as a 16-bit value.
		base.WriteFields(writer);
		writer.Write((ushort)FillMode());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		// The format receives the numeric mode and its enum name.
		builder.AppendFormat(StringTable.Get(-1807015212), new object[2]
		{
			(ushort)FillMode(),
			FillMode().ToString()
		}).AppendLine();
	}
}
