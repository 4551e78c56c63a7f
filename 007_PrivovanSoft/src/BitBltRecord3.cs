/*
 * Reads and writes one compact metafile bit-block record: a raster operation, a height and a
 * width, four edge coordinates and an optional nested BoundsRecord3 payload. ReadFields picks the
 * layout from the base record's Type() value. WriteFields picks it from whether Payload() is null,
 * and it sets the base size before writing the fields. AppendDescription prints every field, then
 * either the payload's own description or a single placeholder line.
 */
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_BITBLT, IsCompact = true)]
internal sealed class BitBltRecord3 : BinaryRecord6
{
	private RasterOperation rasterOperation;
	private short height;
	private short width;
	private short top;
	private short left;
	private short bottom;
	private short right;
	private BoundsRecord3 payload;

	/// <summary>
	/// Type() returns the raster operation and Size() further down returns the width. The base
	/// class's Type() and Size(uint) are different members.
	/// </summary>
	public RasterOperation Type()
	{
		return rasterOperation;
	}

	public void RasterOp(RasterOperation value)
	{
		rasterOperation = value;
	}

	public short Height()
	{
		return height;
	}

	public void Height(short value)
	{
		height = value;
	}

	public short Size()
	{
		return width;
	}

	public void Width(short value)
	{
		width = value;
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

	public BoundsRecord3 Payload()
	{
		return payload;
	}

	public void Payload(BoundsRecord3 value)
	{
		payload = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		// When base.Type() is 24, an extra 16-bit value after the width is read and discarded, and
		// no payload is read. For any other value, nothing extra is skipped and a BoundsRecord3 is
		// read after the four coordinates.
		bool withoutBitmap = base.Type() == 24u;
		RasterOp((RasterOperation)reader.ReadUInt32());
		Height(reader.ReadInt16());
		Width(reader.ReadInt16());
		if (withoutBitmap)
		{
			reader.ReadInt16();
		}
		Top(reader.ReadInt16());
		Left(reader.ReadInt16());
		Bottom(reader.ReadInt16());
		Right(reader.ReadInt16());
		if (!withoutBitmap)
		{
			Payload(BinaryReaderExtensions.ReadRecord<BoundsRecord3>(reader));
		}
	}

	public override void WriteFields(BinaryWriter writer)
	{
		// The size is 24 plus either 2 for the zero filler written below or the payload's record
		// size, so a record with no payload gets 26. It is set before base.WriteFields runs.
		base.Size((uint)(24 + ((Payload() == null) ? 2 : Payload().GetRecordSize())));
		base.WriteFields(writer);
		writer.Write((uint)Type());
		writer.Write(Height());
		writer.Write(Size());
		if (Payload() == null)
		{
			writer.Write((short)0);
		}
		writer.Write(Top());
		writer.Write(Left());
		writer.Write(Bottom());
		writer.Write(Right());
		if (Payload() != null)
		{
			Payload().Write(writer);
		}
	}

	protected override void AppendDescription(StringBuilder stringBuilder)
	{
		base.AppendDescription(stringBuilder);
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351793477) + Type().ToString());
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351793501) + Height().ToString());
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351793452) + Size().ToString());
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351793463) + Top().ToString());
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351793416) + Left().ToString());
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351793430) + Bottom().ToString());
		stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351792868) + Right().ToString());
		if (Payload() != null)
		{
			stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351792882));
			Payload().AppendDescription(stringBuilder);
		}
		else
		{
			stringBuilder.AppendLine(EmbeddedStrings.GetString(-1351792895));
		}
	}
}
