/*
 * Reads a poly-Bezier-to record: bounds, a 32-bit point count, then that many PointEntry items
 * each read by its own ReadFrom. Before allocating the array, the count is checked against the
 * bytes left in the stream, so an impossible count fails early.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_POLYBEZIERTO16, b = true)]
internal sealed class PolyBezierTo16Record : RecordBase5
{
	public PolyBezierTo16Record()
	{
		this.Bounds(new BoundsRecord2());
	}

	public BoundsRecord2 Bounds()
	{
		return this.bounds;
	}

	public void Bounds(BoundsRecord2 value)
	{
		this.bounds = value;
	}

	public uint PointCount()
	{
		return this.pointCount;
	}

	public void PointCount(uint value)
	{
		this.pointCount = value;
	}

	public PointEntry[] Points()
	{
		return this.points;
	}

	public void Points(PointEntry[] value)
	{
		this.points = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		this.Bounds().ReadFrom(reader);
		this.PointCount(reader.ReadUInt32());
		Stream stream = reader.BaseStream;
		// Each point takes at least one byte, so a count larger than the remaining bytes cannot be
		// satisfied; for example, a count of 1000 with 500 bytes left throws before any
		// allocation.
		if ((long)this.PointCount() > stream.Length - stream.Position)
		{
			throw new EndOfStreamException();
		}
		this.Points(new PointEntry[(int)this.PointCount()]);
		for (int i = 0; i < (int)this.PointCount(); i++)
		{
			this.Points()[i] = new PointEntry();
			this.Points()[i].ReadFrom(reader);
		}
	}

	private BoundsRecord2 bounds;

	private uint pointCount;

	private PointEntry[] points;
}
