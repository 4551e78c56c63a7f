/*
 * Reads a polygon record: a bounds header, a 32-bit point count, then that many points, each read
 * in turn.
 */
using System.IO;

[EmfRecord(y = EmfRecordType.EMR_POLYGON16, b = true)]
internal sealed class PolyPolygon16Record : EmfRecordBase
{
	private RecordHeader Bound;

	private uint NumberofPoints;

	private EmfPoint[] aPointS;

	public PolyPolygon16Record()
	{
		// The bounds object is created here so that ReadFields can fill it in place through
		// WordCount().
		Bounds(new RecordHeader());
	}

	public RecordHeader WordCount()
	{
		return Bound;
	}

	public void Bounds(RecordHeader value)
	{
		Bound = value;
	}

	public uint PointCount()
	{
		return NumberofPoints;
	}

	/// <summary>
	/// WordCount(uint) stores the point count, while WordCount() returns the bounds.
	/// </summary>
	public void WordCount(uint value)
	{
		NumberofPoints = value;
	}

	public EmfPoint[] Points()
	{
		return aPointS;
	}

	public void Points(EmfPoint[] value)
	{
		aPointS = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		WordCount().ReadFrom(reader);
		WordCount(reader.ReadUInt32());
		// On seekable streams, a count larger than the remaining bytes fails before the array is
		// allocated. On non-seekable streams this check is skipped.
		if (reader.BaseStream.CanSeek && PointCount() > reader.BaseStream.Length - reader.BaseStream.Position)
		{
			throw new EndOfStreamException();
		}
		Points(new EmfPoint[PointCount()]);
		for (int i = 0; i < PointCount(); i++)
		{
			Points()[i] = new EmfPoint();
			Points()[i].ReadFrom(reader);
		}
	}
}
