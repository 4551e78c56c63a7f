/*
 * Record tied by its attribute to EMR_OFFSETCLIPRGN. Reading passes straight to an Int32PairRecord
 * payload, which the constructor creates empty.
 */
using System.IO;

[Record(y = RecordType.EMR_OFFSETCLIPRGN, b = true)]
internal sealed class BinaryRecord : RecordBase5
{
	public BinaryRecord()
	{
		this.SetPayload(new Int32PairRecord());
	}

	public Int32PairRecord GetPayload()
	{
		return this.payload;
	}

	public void SetPayload(Int32PairRecord payload)
	{
		this.payload = payload;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		this.GetPayload().ReadFrom(reader);
	}

	private Int32PairRecord payload;
}
