/*
 * Holds a fixed-size META_PIE record: a bounding rectangle and two points as 16-bit values, kept
 * in record order of end point, start point, then bottom, right, top and left.
 * SetFromRectAndPoints fills it from SkiaSharp floats, ReadFields and WriteFields move the eight
 * shorts in the same order, and AppendDescription prints one labelled line per field.
 */
using SkiaSharp;
using System;
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_PIE, Options = 11u)]
internal sealed class PointRect : BinaryRecord6
{
	/// <summary>
	/// Type() and Size() return the point1Y and point1X fields, which SetFromRectAndPoints fills
	/// from the end point.
	/// </summary>
	public short Type()
	{
		return this.point1Y;
	}

	public void SetPoint1Y(short value)
	{
		this.point1Y = value;
	}

	public short Size()
	{
		return this.point1X;
	}

	public void SetPoint1X(short value)
	{
		this.point1X = value;
	}

	public short GetPoint2Y()
	{
		return this.point2Y;
	}

	public void SetPoint2Y(short value)
	{
		this.point2Y = value;
	}

	public short GetPoint2X()
	{
		return this.point2X;
	}

	public void SetPoint2X(short value)
	{
		this.point2X = value;
	}

	public short GetBottom()
	{
		return this.bottom;
	}

	public void SetBottom(short value)
	{
		this.bottom = value;
	}

	public short GetRight()
	{
		return this.right;
	}

	public void SetRight(short value)
	{
		this.right = value;
	}

	public short GetTop()
	{
		return this.top;
	}

	public void SetTop(short value)
	{
		this.top = value;
	}

	public short GetLeft()
	{
		return this.left;
	}

	public void SetLeft(short value)
	{
		this.left = value;
	}

	/// <summary>
	/// Casts truncate toward zero, e.g. a Y of 12.7 becomes 12 and -3.9 becomes -3; the end point
	/// goes into the point1 fields and the start point into point2.
	/// </summary>
	public void SetFromRectAndPoints(SKRect rect, SKPoint startPoint, SKPoint endPoint)
	{
		this.SetPoint1Y((short)endPoint.Y);
		this.SetPoint1X((short)endPoint.X);
		this.SetPoint2Y((short)startPoint.Y);
		this.SetPoint2X((short)startPoint.X);
		this.SetBottom((short)rect.Bottom);
		this.SetRight((short)rect.Right);
		this.SetTop((short)rect.Top);
		this.SetLeft((short)rect.Left);
	}

	/// <summary>
	/// Reads eight little-endian Int16 values, 16 bytes, in the order WriteFields writes them after
	/// its base part.
	/// </summary>
	public override void ReadFields(BinaryReader reader)
	{
		this.SetPoint1Y(reader.ReadInt16());
		this.SetPoint1X(reader.ReadInt16());
		this.SetPoint2Y(reader.ReadInt16());
		this.SetPoint2X(reader.ReadInt16());
		this.SetBottom(reader.ReadInt16());
		this.SetRight(reader.ReadInt16());
		this.SetTop(reader.ReadInt16());
		this.SetLeft(reader.ReadInt16());
	}

	public override void WriteFields(BinaryWriter writer)
	{
		// The base part goes out first, then the eight fields.
		base.WriteFields(writer);
		writer.Write(this.Type());
		writer.Write(this.Size());
		writer.Write(this.GetPoint2Y());
		writer.Write(this.GetPoint2X());
		writer.Write(this.GetBottom());
		writer.Write(this.GetRight());
		writer.Write(this.GetTop());
		writer.Write(this.GetLeft());
	}

	/// <summary>
	/// Labels come from embedded strings; each line ends with the field's decimal value.
	/// </summary>
	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351792864) + this.Type().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351792815) + this.Size().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351792770) + this.GetPoint2Y().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351792785) + this.GetPoint2X().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793599) + this.GetBottom().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793556) + this.GetRight().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793510) + this.GetTop().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793526) + this.GetLeft().ToString());
	}

	private short point1Y;

	private short point1X;

	private short point2Y;

	private short point2X;

	private short bottom;

	private short right;

	private short top;

	private short left;
}
