/*
 * A realize-palette metafile record with no payload fields: reading consumes nothing, and writing
 * and description defer to the base.
 */
using System.IO;
using System.Text;

[RecordAttribute2(y = MetaRecordType.META_REALIZEPALETTE, U = 3u)]
internal sealed class PaletteRecord2 : RecordBase
{
	public override void ReadPayload(BinaryReader reader)
	{
	}

	public override void WritePayload(BinaryWriter writer)
	{
		base.WritePayload(writer);
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
	}
}
