using System.Diagnostics.CodeAnalysis;

/// <summary>
/// An EMF record that describes the EMR_STROKEANDFILLPATH drawing operation.
/// </summary>
[Record(y = RecordType.EMR_STROKEANDFILLPATH, b = true)]
internal sealed class StrokeAndFillPathRecord : RecordBase5
{
	private BoundsRecord2 record;

	/// <summary>
	/// A bounds record is created up front, so ReadRecord can fill it without a null check.
	/// </summary>
	public StrokeAndFillPathRecord()
	{
		Record(new BoundsRecord2());
	}

	public BoundsRecord2 Record()
	{
		return record;
	}

	public void Record(BoundsRecord2 value)
	{
		record = value;
	}

	public override void ReadRecord(System.IO.BinaryReader reader)
	{
		Record().ReadFrom(reader);
	}
}
