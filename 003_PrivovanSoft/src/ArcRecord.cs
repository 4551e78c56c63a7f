/*
 * Models an arc record as three parts, a RecordHeader and two BlockRecords, and fills them from a
 * binary reader in a fixed order: WordCount(), then GetSecondPart(), then ByteSize(), each reading
 * itself through jWFgZ.
 */
using System.IO;

/// <summary>
/// Represents EMR_ARC record object.
/// </summary>
[EmfRecordAttribute(y = EmfRecordType.EMR_ARC, b = true)]
internal sealed class ArcRecord : EmfRecordBase
{
	private RecordHeader firstPart;

	private BlockRecord secondPart;

	private BlockRecord thirdPart;

	/// <summary>
	/// Every part is created here, so ReadFields has an object to read into unless a setter later
	/// replaces one.
	/// </summary>
	public ArcRecord()
	{
		SetFirstPart(new RecordHeader());
		SetSecondPart(new BlockRecord());
		SetThirdPart(new BlockRecord());
	}

	public new RecordHeader WordCount()
	{
		return firstPart;
	}

	public void SetFirstPart(RecordHeader value)
	{
		firstPart = value;
	}

	public BlockRecord GetSecondPart()
	{
		return secondPart;
	}

	public void SetSecondPart(BlockRecord value)
	{
		secondPart = value;
	}

	public new BlockRecord ByteSize()
	{
		return thirdPart;
	}

	public void SetThirdPart(BlockRecord value)
	{
		thirdPart = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		WordCount().jWFgZ(reader);
		GetSecondPart().jWFgZ(reader);
		ByteSize().jWFgZ(reader);
	}
}
