/*
 * Wraps a RecordData payload as the metafile record for EMR_STROKEANDFILLPATH and hands reading of
 * its content to that payload.
 */
using System.IO;

[Record(b = true, y = EmfRecordType.EMR_STROKEANDFILLPATH)]
internal sealed class BinaryRecord : MetafileRecord
{
	private RecordData record;

	public BinaryRecord()
	{
		// A fresh payload is set here so ReadContent has a record to call even if SetRecord is
		// never used.
		this.SetRecord(new RecordData());
	}

	public RecordData GetRecord()
	{
		return record;
	}

	public void SetRecord(RecordData value)
	{
		record = value;
	}

	public override void ReadContent(BinaryReader reader)
	{
		this.GetRecord().KqFgZ(reader);
	}
}
