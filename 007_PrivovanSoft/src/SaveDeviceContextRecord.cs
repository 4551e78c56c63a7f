/*
 * The metafile save-device-context record has no fields, so reading it consumes no bytes.
 */
using System.IO;

[RecordAttribute2(RecordType = MetaRecordType.META_SAVEDC, Options = 2u)]
internal sealed class SaveDeviceContextRecord : BinaryRecord6
{
	public SaveDeviceContextRecord()
	{
	}

	public override void ReadFields(BinaryReader reader)
	{
	}
}
