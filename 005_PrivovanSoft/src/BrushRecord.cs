/*
 * Stores a brush's style, color and hatch and converts them to and from an 8-byte body. The body
 * is a 16-bit style, three color bytes plus one spare byte, then a 16-bit hatch. Reading and
 * writing use the same layout, so a body that is read and written back keeps its fields. The spare
 * byte is dropped on read and written as zero.
 */
using SkiaSharp;
using System.IO;
using System.Text;

[RecordAttribute(C = 8)]
internal sealed class BrushRecord : RecordBase
{
	private tp brushStyle;

	private SKColor color;

	private Ep hatchStyle;

	/// <summary>
	/// A new brush is solid black with a horizontal hatch until ReadBody or the setters change it.
	/// </summary>
	public BrushRecord()
	{
		SetColor(SKColors.Black);
		SetBrushStyle(tp.BS_SOLID);
		SetHatchStyle(Ep.HS_HORIZONTAL);
	}

	public tp GetBrushStyle()
	{
		return brushStyle;
	}

	public void SetBrushStyle(tp value)
	{
		brushStyle = value;
	}

	public SKColor GetColor()
	{
		return color;
	}

	public void SetColor(SKColor value)
	{
		color = value;
	}

	public Ep GetHatchStyle()
	{
		return hatchStyle;
	}

	public void SetHatchStyle(Ep value)
	{
		hatchStyle = value;
	}

	public override void ReadBody(BinaryReader reader)
	{
		SetBrushStyle((tp)reader.ReadUInt16());
		byte[] rgb = reader.ReadBytes(4);
		// The three-byte SKColor constructor sets alpha to 255, and WriteBody writes only red,
		// green and blue, so alpha never reaches the body.
		SetColor(new SKColor(rgb[0], rgb[1], rgb[2]));
		SetHatchStyle((Ep)reader.ReadUInt16());
	}

	public override void WriteBody(BinaryWriter writer)
	{
		writer.Write((ushort)GetBrushStyle());
		writer.Write(GetColor().Red);
		writer.Write(GetColor().Green);
		writer.Write(GetColor().Blue);
		writer.Write((byte)0);
		writer.Write((ushort)GetHatchStyle());
	}

	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(StringDecoder.Z(-1320991689) + GetBrushStyle().ToString());
		builder.AppendLine(StringDecoder.Z(-1320991525) + GetColor().ToString());
		builder.AppendLine(StringDecoder.Z(-1320991511) + GetHatchStyle().ToString());
	}
}
