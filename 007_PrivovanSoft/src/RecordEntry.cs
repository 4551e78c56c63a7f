using System.IO;

/// <summary>
/// The attribute fixes this record at 24 bytes. The payload is the bounds read into the held
/// record.
/// </summary>
[RecordAttribute(RecordType = RecordType.EMR_INTERSECTCLIPRECT, Size = 24u)]
internal sealed class RecordEntry : RecordBase5
{
	BoundsRecord2 bounds;

	/// <summary>
	/// The record is never null after construction, so ReadData can read into it without a check.
	/// </summary>
	public RecordEntry()
	{
		this.SetRecord(new BoundsRecord2());
	}

	public BoundsRecord2 GetRecord()
	{
		return bounds;
	}
	public void SetRecord(BoundsRecord2 record)
	{
		bounds = record;
	}

	/// <summary>
	/// Reads the record content from the stream, given a BinaryReader.
	/// </summary>
	/// <param name="reader">A BinaryReader that contains the stream to
	/// read the record from.</param>
	public override void ReadData(BinaryReader reader)
	{
		this.GetRecord().ReadFrom(reader);
	}
}
