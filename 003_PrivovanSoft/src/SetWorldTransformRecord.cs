using System.IO;

/// <summary>
/// Represents EMR_SETWORLDTRANSFORM record object.
/// </summary>
[EmfRecordAttribute(y = EmfRecordType.EMR_SETWORLDTRANSFORM, b = true)]
internal sealed class SetWorldTransformRecord : EmfRecordBase
{
	private TransformData transform;

	public SetWorldTransformRecord()
	{
		SetTransform(new TransformData());
	}

	/// <summary>
	/// Gets or sets world-space to page-space transformation data. 
	/// </summary>
	public new TransformData WordCount()
	{
		return transform;
	}

	/// <summary>
	/// Changes default value of world-space to page-space transformation data. 
	/// </summary>
	public void SetTransform(TransformData value)
	{
		transform = value;
	}

	/// <summary>
	/// The whole record is one transform block read from the reader.
	/// </summary>
	public override void ReadFields(BinaryReader reader)
	{
		WordCount().jWFgZ(reader);
	}
}
