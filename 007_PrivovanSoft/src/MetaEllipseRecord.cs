/// <summary>
/// Holds an ellipse's bounding box as four 16-bit coordinates, read in the order bottom, right,
/// top, left, and converts it to and from an SKRect. Type() returns the bottom value and Size()
/// returns the right value.
/// </summary>
[RecordAttribute2(RecordType = MetaRecordType.META_ELLIPSE, Options = 7u)]
internal sealed class MetaEllipseRecord : BinaryRecord6
{
	private short bottom;

	private short right;

	private short top;

	private short left;

	public short Type()
	{
		return bottom;
	}

	public void Bottom(short value)
	{
		bottom = value;
	}

	public short Size()
	{
		return right;
	}

	public void Right(short value)
	{
		right = value;
	}

	public short Top()
	{
		return top;
	}

	public void Top(short value)
	{
		top = value;
	}

	public short Left()
	{
		return left;
	}

	public void Left(short value)
	{
		left = value;
	}

	public void SetFromCenterAndRadius(SkiaSharp.SKPoint center, SkiaSharp.SKPoint radius)
	{
		// For example, center (10, 20) and radius (5, 3) give left 5, top 17, right 15 and bottom
		// 23.
		SetBounds(new SkiaSharp.SKRect(center.X - radius.X, center.Y - radius.Y, center.X + radius.X, center.Y + radius.Y));
	}

	public void SetBounds(SkiaSharp.SKRect rect)
	{
		// The casts to short drop any fractional part.
		Top((short)rect.Top);
		Left((short)rect.Left);
		Bottom((short)rect.Bottom);
		Right((short)rect.Right);
	}

	public SkiaSharp.SKRect GetBounds()
	{
		return new SkiaSharp.SKRect(Left(), Top(), Size(), Type());
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		Bottom(reader.ReadInt16());
		Right(reader.ReadInt16());
		Top(reader.ReadInt16());
		Left(reader.ReadInt16());
	}

	public override void WriteFields(System.IO.BinaryWriter writer)
	{
		// The base fields come first, then the four coordinates in the same order ReadFields reads
		// them.
		base.WriteFields(writer);
		writer.Write(Type());
		writer.Write(Size());
		writer.Write(Top());
		writer.Write(Left());
	}

	protected override void AppendDescription(System.Text.StringBuilder builder)
	{
		base.AppendDescription(builder);
		// Writes one labeled line per coordinate, with the labels taken from the embedded string
		// table.
		builder.AppendLine(EmbeddedStrings.GetString(-1351793599) + Type());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793556) + Size());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793510) + Top());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793526) + Left());
	}
}
