/*
 * Holds one rounded-rectangle metafile record as six 16-bit fields and moves them between a binary
 * stream, a SkiaSharp rectangle and a text listing. ReadFields and WriteFields handle the fields
 * in the same order: code, extra, bottom, right, top, left. WriteFields first lets the base class
 * write its own part. Some getter names differ from their fields: Type reads code and Size reads
 * extra.
 */
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_ROUNDRECT, Options = 9u)]
sealed class BoundsRecord4: BinaryRecord6
{
	private short code;

	private short extra;

	private short bottom;

	private short right;

	private short top;

	private short left;

	public BoundsRecord4()
	{
	}

	public short Type()
	{
		return code;
	}

	public void Code(short value)
	{
		code = value;
	}

	public short Size()
	{
		return extra;
	}

	public void Extra(short value)
	{
		extra = value;
	}

	public short Bottom()
	{
		return bottom;
	}

	public void Bottom(short value)
	{
		bottom = value;
	}

	public short Right()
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

	public void SetFromRect(SkiaSharp.SKRect rect, int value)
	{
		// Code and extra both receive the same value, truncated to 16 bits. The rectangle edges
		// are also cast to short, so an edge at 10.7 is stored as 10.
		Code((short)value);
		Extra((short)value);
		Top((short)rect.Top);
		Left((short)rect.Left);
		Bottom((short)rect.Bottom);
		Right((short)rect.Right);
	}

	public SkiaSharp.SKRect ToRect()
	{
		return new SkiaSharp.SKRect((float)Left(), (float)Top(), (float)Right(), (float)Bottom());
	}

	public int CodeAsInt()
	{
		return Type();
	}

	/// <summary>
	/// Reads exactly 12 bytes as six little-endian shorts, which is how BinaryReader.ReadInt16
	/// always decodes them.
	/// </summary>
	public override void ReadFields(BinaryReader reader)
	{
		Code(reader.ReadInt16());
		Extra(reader.ReadInt16());
		Bottom(reader.ReadInt16());
		Right(reader.ReadInt16());
		Top(reader.ReadInt16());
		Left(reader.ReadInt16());
	}

	public override void WriteFields(BinaryWriter writer)
	{
		base.WriteFields(writer);
		writer.Write(Type());
		writer.Write(Size());
		writer.Write(Bottom());
		writer.Write(Right());
		writer.Write(Top());
		writer.Write(Left());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351793416) + Type().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793463) + Size().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793599) + Bottom().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793556) + Right().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793510) + Top().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793526) + Left().ToString());
	}
}
