/*
 * Holds the one point of a META_MOVETO record as two 16-bit values, stored Y first, then X, both
 * when read and when written.
 */
using System;
using System.IO;
using System.Text;
using SkiaSharp;

[RecordAttribute2(Type = MetaRecordType.META_MOVETO, Size = 5u)]
internal sealed class PointRecord : RecordBase
{
	private short x;
	private short y;

	public PointRecord()
	{
	}

	public short GetX()
	{
		return x;
	}

	public void SetX(short value)
	{
		x = value;
	}

	public short GetY()
	{
		return y;
	}

	public void SetY(short value)
	{
		y = value;
	}

	public void SetPoint(SKPoint point)
	{
		// Convert.ToInt16 rounds ties to even, so 10.5 gives 10 and 11.5 gives 12, and it throws
		// OverflowException outside -32768 to 32767.
		SetX(Convert.ToInt16(point.X));
		SetY(Convert.ToInt16(point.Y));
	}

	public SKPoint GetPoint()
	{
		return new SKPoint(GetX(), GetY());
	}

	public override void ReadFrom(BinaryReader reader)
	{
		SetY(reader.ReadInt16());
		SetX(reader.ReadInt16());
	}

	public override void WriteTo(BinaryWriter writer)
	{
		// The base record's output precedes the coordinates.
		base.WriteTo(writer);
		writer.Write(GetY());
		writer.Write(GetX());
	}

	protected override void AppendText(StringBuilder builder)
	{
		base.AppendText(builder);
		builder.Append(StringTable.Get(-1807012328) + GetX().ToString());
		builder.Append(StringTable.Get(-1807012318) + GetY().ToString());
	}
}
