/*
 * A record with a 16-bit pen style, a ShortPairRecord and an RgbColor, serialized in that order
 * and described as labelled lines.
 */
using System.IO;
using System.Text;

[Processing(Priority = 10)]
internal sealed class TaggedRecord : VersionedRecord
{
	private PenStyle kind;
	private ShortPairRecord payload;
	private RgbColor footer;

	public PenStyle Kind()
	{
		return kind;
	}

	public void Kind(PenStyle value)
	{
		kind = value;
	}

	public ShortPairRecord Payload()
	{
		return payload;
	}

	public void Payload(ShortPairRecord value)
	{
		payload = value;
	}

	public RgbColor Footer()
	{
		return footer;
	}

	public void Footer(RgbColor value)
	{
		footer = value;
	}

	public override void Read(BinaryReader reader)
	{
		// The order here must match Write, or the payload and footer would be read from the wrong
		// bytes.
		Kind((PenStyle)reader.ReadUInt16());
		Payload(BinaryReaderExtensions.Z<ShortPairRecord>(reader));
		Footer(BinaryReaderExtensions.Z<RgbColor>(reader));
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write((ushort)Kind());
		BinaryWriterExtensions.WriteValue<ShortPairRecord>(writer, Payload());
		BinaryWriterExtensions.WriteValue<RgbColor>(writer, Footer());
	}

	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351787991) + Kind().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351786898));
		// Each nested record appends its own lines after its heading.
		Payload().AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351787577));
		Footer().AppendDescription(builder);
	}
}
