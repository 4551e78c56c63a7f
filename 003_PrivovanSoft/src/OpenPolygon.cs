/// <summary>
/// Reads an EMR_POLYGON record from a binary stream: its header, then a 32-bit point count, then
/// that many point records, in that order.
/// </summary>
[EmfRecord(y = EmfRecordType.EMR_POLYGON, b = true)]
internal sealed class OpenPolygon : EmfRecordBase
{
	private RecordHeader header;

	private uint pointCount;

	private BlockRecord[] points;

	public OpenPolygon()
	{
		// The header exists before ReadFields, which fills it in place.
		this.SetHeader(new RecordHeader());
	}

	public new RecordHeader WordCount()
	{
		return this.header;
	}

	public void SetHeader(RecordHeader value)
	{
		this.header = value;
	}

	public uint GetPointCount()
	{
		return this.pointCount;
	}

	public new void WordCount(uint value)
	{
		this.pointCount = value;
	}

	public BlockRecord[] GetPoints()
	{
		return this.points;
	}

	public void SetPoints(BlockRecord[] value)
	{
		this.points = value;
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		this.WordCount().jWFgZ(reader);
		this.WordCount(reader.ReadUInt32());
		System.Collections.Generic.List<BlockRecord> points = new System.Collections.Generic.List<BlockRecord>();
		// A long counter compares cleanly with the unsigned count; a count of zero yields an empty
		// array.
		for (long index = 0; index < this.GetPointCount(); index++)
		{
			BlockRecord point = new BlockRecord();
			point.jWFgZ(reader);
			points.Add(point);
		}
		this.SetPoints(points.ToArray());
	}
}
