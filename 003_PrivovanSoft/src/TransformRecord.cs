/*
 * Reads an EMR_MODIFYWORLDTRANSFORM record: first the transform data, then a 32-bit value stored
 * as the ImageKind.
 */
using System.IO;

[EmfRecordAttribute(y = EmfRecordType.EMR_MODIFYWORLDTRANSFORM, b = true)]
internal sealed class TransformRecord : EmfRecordBase
{
	private TransformData transform;

	private ImageKind recordType;

	public TransformRecord()
	{
		// The transform object is created in the constructor so that ReadFields always has an
		// instance to fill.
		SetRecord(new TransformData());
	}

	public TransformData WordCount()
	{
		return transform;
	}

	public void SetRecord(TransformData value)
	{
		transform = value;
	}

	public ImageKind GetRecordType()
	{
		return recordType;
	}

	public void SetRecordType(ImageKind value)
	{
		recordType = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		// The order is fixed: the transform fields come first, and the trailing UInt32 comes after
		// them.
		WordCount().jWFgZ(reader);
		SetRecordType((ImageKind)(int)reader.ReadUInt32());
	}
}
