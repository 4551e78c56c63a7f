/*
 * Reads an EMR_POLYPOLYGON16 record in order: a bounds header, then PointCount and PolygonCount.
 * It then reads PointCount 32-bit values into PointCounts and PolygonCount PointEntry items into
 * Polygons. Before each array is allocated, EnsureAvailable checks that a seekable stream still
 * holds enough bytes for the declared count.
 */
using System.IO;


[RecordAttribute(y = RecordType.EMR_POLYPOLYGON16, b = true)]
internal sealed class PolyPolygonRecord : RecordBase5
{
	private BoundsRecord2 header;

	private uint pointCount;

	private uint polygonCount;

	private uint[] pointCounts;

	private PointEntry[] polygons;

	public PolyPolygonRecord()
	{
		RecordHeader(new BoundsRecord2());
	}

	public BoundsRecord2 RecordHeader()
	{
		return header;
	}

	public void RecordHeader(BoundsRecord2 value)
	{
		header = value;
	}

	public uint PointCount()
	{
		return pointCount;
	}

	public void PointCount(uint value)
	{
		pointCount = value;
	}

	public uint PolygonCount()
	{
		return polygonCount;
	}

	public void PolygonCount(uint value)
	{
		polygonCount = value;
	}

	public uint[] PointCounts()
	{
		return pointCounts;
	}

	public void PointCounts(uint[] value)
	{
		pointCounts = value;
	}

	public PointEntry[] Polygons()
	{
		return polygons;
	}

	public void Polygons(PointEntry[] value)
	{
		polygons = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		RecordHeader().ReadFrom(reader);
		PointCount(reader.ReadUInt32());
		PolygonCount(reader.ReadUInt32());
		// Four bytes per value: a declared count of 1000 needs 4000 bytes left, otherwise
		// EndOfStreamException is thrown before any allocation.
		EnsureAvailable(reader, PointCount(), 4);
		PointCounts(new uint[PointCount()]);
		for (int i = 0; i < PointCount(); i++)
		{
			PointCounts()[i] = reader.ReadUInt32();
		}
		// Only one byte per PointEntry is assumed, so this check is a lower bound.
		EnsureAvailable(reader, PolygonCount(), 1);
		Polygons(new PointEntry[PolygonCount()]);
		for (int i = 0; i < PolygonCount(); i++)
		{
			Polygons()[i] = new PointEntry();
			Polygons()[i].ReadFrom(reader);
		}
	}

	private static void EnsureAvailable(BinaryReader reader, uint count, int itemSize)
	{
		Stream stream = reader.BaseStream;
		// The long product cannot overflow for any uint count; for non-seekable streams the check
		// is skipped entirely.
		if (stream.CanSeek && (long)count * itemSize > stream.Length - stream.Position)
		{
			throw new EndOfStreamException();
		}
	}
}
