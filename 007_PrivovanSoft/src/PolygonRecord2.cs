/*
 * Reads a variable-length polygon record: a bounds header, a 32-bit point count, then that many
 * 8-byte coordinate pairs.
 */
using System.IO;

[Record(RecordKind = RecordType.EMR_POLYGON, IsVariableLength = true)]
internal sealed class PolygonRecord2 : RecordBase5
{
	private BoundsRecord2 header;

	private uint pointCount;

	private Int32PairRecord[] points;

	public PolygonRecord2()
	{
		SetHeader(new BoundsRecord2());
	}

	public BoundsRecord2 GetHeader()
	{
		return header;
	}

	public void SetHeader(BoundsRecord2 value)
	{
		header = value;
	}

	public uint GetPointCount()
	{
		return pointCount;
	}

	public void SetPointCount(uint value)
	{
		pointCount = value;
	}

	public Int32PairRecord[] GetPoints()
	{
		return points;
	}

	public void SetPoints(Int32PairRecord[] value)
	{
		points = value;
	}

	public override void Read(BinaryReader reader)
	{
		GetHeader().ReadFrom(reader);
		SetPointCount(reader.ReadUInt32());
		Stream stream = reader.BaseStream;
		// Each point takes 8 bytes, so a seekable stream with 100 bytes left accepts at most 12
		// points; other streams are capped at int.MaxValue.
		long maxPoints = stream.CanSeek ? (stream.Length - stream.Position) / 8 : int.MaxValue;
		if (GetPointCount() > maxPoints || GetPointCount() > int.MaxValue)
		{
			// Throwing before allocation stops an oversized count from requesting a huge array.
			throw new InvalidDataException();
		}
		SetPoints(new Int32PairRecord[(int)GetPointCount()]);
		for (int i = 0; i < GetPointCount(); i++)
		{
			GetPoints()[i] = new Int32PairRecord();
			GetPoints()[i].ReadFrom(reader);
		}
	}
}
