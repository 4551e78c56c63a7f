/*
 * Reads and writes a polygon as a 16-bit point count followed by 16-bit x and y pairs, and also
 * describes it as text. WriteBody refuses to write when the point list and the stored count
 * disagree, so callers who edit GetPoints must update the count as well.
 */
using SkiaSharp;
using System.Collections.Generic;
using System.IO;
using System.Text;

[ql(y = te.META_POLYGON, b = true)]
internal sealed class PolygonRecord : ee
{
	private short pointCount;

	private List<SKPoint> points;

	public PolygonRecord()
	{
		SetPoints(new List<SKPoint>());
	}

	public short GetPointCount()
	{
		return pointCount;
	}

	public void SetPointCount(short value)
	{
		pointCount = value;
	}

	public List<SKPoint> GetPoints()
	{
		return points;
	}

	public void SetPoints(List<SKPoint> value)
	{
		points = value;
	}

	public override void ReadBody(BinaryReader reader)
	{
		SetPoints(new List<SKPoint>());
		// A zero or negative count leaves the point list empty, because the loop runs only while i
		// is below the count.
		SetPointCount(reader.ReadInt16());
		for (int i = 0; i < GetPointCount(); i++)
		{
			short num = reader.ReadInt16();
			short num2 = reader.ReadInt16();
			GetPoints().Add(new SKPoint(num, num2));
		}
	}

	public override void WriteBody(BinaryWriter writer)
	{
		if (GetPoints().Count != GetPointCount())
		{
			throw new El(mka().ToString() + StringDecoder.Z(-1320989924));
		}
		// For 3 points, this passes 8 + 4 × 3 = 20 to u before the base part is written.
		u((uint)(8 + 4 * GetPointCount()));
		base.WriteBody(writer);
		writer.Write(GetPointCount());
		foreach (SKPoint item in GetPoints())
		{
			// Float coordinates are cast to short, which drops the fraction: 3.7 is written as 3.
			writer.Write((short)item.X);
			writer.Write((short)item.Y);
		}
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(StringDecoder.Z(-1320989743) + GetPointCount());
		builder.AppendLine(StringDecoder.Z(-1320989702));
		for (int i = 0; i < GetPoints().Count; i++)
		{
			SKPoint sKPoint = GetPoints()[i];
			builder.AppendFormat(StringDecoder.Z(-1320989949), sKPoint.X, sKPoint.Y).AppendLine();
		}
	}
}
