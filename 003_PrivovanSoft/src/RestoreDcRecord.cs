/*
 * Reader for the META_RESTOREDC record, whose only content is one signed 16-bit value read in
 * oiFgZ.
 */
using System.IO;

[RecordAttribute2(y = MetaRecordType.META_RESTOREDC, U = 4u)]
internal sealed class RestoreDcRecord : RecordBase
{
	private short value;

	public RestoreDcRecord()
	{
	}

	public short GetValue()
	{
		return value;
	}

	public void SetValue(short value)
	{
		this.value = value;
	}

	public override void oiFgZ(BinaryReader reader)
	{
		SetValue(reader.ReadInt16());
	}
}
