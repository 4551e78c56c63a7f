/// <summary>
/// Holds one brush-creation metafile record made of a brush style, an RGB color and a hatch style,
/// which default to solid black with horizontal hatch. ReadFields fills these from a binary stream.
/// WriteFields writes the base output and then the same three fields. AppendDescription adds one
/// labeled line per field to a text dump.
/// </summary>
[RecordAttribute2(Type = MetaRecordType.META_CREATEBRUSHINDIRECT, Size = 7u)]
internal sealed class CreateBrushRecord : RecordBase
{
	private BrushStyle brushStyle;

	private SkiaSharp.SKColor brushColor;

	private HatchStyle hatchStyle;

	public CreateBrushRecord()
	{
		SetBrushColor(SkiaSharp.SKColors.Black);
		SetBrushStyle(BrushStyle.BS_SOLID);
		SetHatchStyle(HatchStyle.HS_HORIZONTAL);
	}

	public BrushStyle GetBrushStyle()
	{
		return brushStyle;
	}

	public void SetBrushStyle(BrushStyle value)
	{
		brushStyle = value;
	}

	public SkiaSharp.SKColor GetBrushColor()
	{
		return brushColor;
	}

	public void SetBrushColor(SkiaSharp.SKColor value)
	{
		brushColor = value;
	}

	public HatchStyle GetHatchStyle()
	{
		return hatchStyle;
	}

	public void SetHatchStyle(HatchStyle value)
	{
		hatchStyle = value;
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		SetBrushStyle((BrushStyle)reader.ReadUInt16());
		// The color takes four bytes: red, green, blue and a fourth byte that is dropped. The
		// three-byte SKColor constructor sets alpha to 255. If the stream ends early, ReadBytes
		// returns a shorter array and the indexing throws IndexOutOfRangeException.
		byte[] array = reader.ReadBytes(4);
		SetBrushColor(new SkiaSharp.SKColor(array[0], array[1], array[2]));
		SetHatchStyle((HatchStyle)reader.ReadUInt16());
	}

	public override void WriteFields(System.IO.BinaryWriter writer)
	{
		base.WriteFields(writer);
		writer.Write((ushort)GetBrushStyle());
		writer.Write(GetBrushColor().Red);
		writer.Write(GetBrushColor().Green);
		writer.Write(GetBrushColor().Blue);
		// Pads the color back to four bytes, writing zero where ReadFields drops a byte.
		writer.Write((byte)0);
		writer.Write((ushort)GetHatchStyle());
	}

	protected override void AppendDescription(System.Text.StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(StringTable.Get(-1807012707) + GetBrushStyle().ToString());
		builder.AppendLine(StringTable.Get(-1807012726) + GetBrushColor().ToString());
		builder.AppendLine(StringTable.Get(-1807012615) + GetHatchStyle().ToString());
	}
}
