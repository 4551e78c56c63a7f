/*
 * Four-byte colour record of red, green and blue followed by a reserved byte, with implicit
 * conversions to and from SkiaSharp's SKColor.
 */
using System.IO;
using System.Text;

[ProcessingAttribute(Priority = 12)]
internal sealed class RgbColor : VersionedRecord
{
	public byte GetRed()
	{
		return this.red;
	}

	public void SetRed(byte value)
	{
		this.red = value;
	}

	public byte GetGreen()
	{
		return this.green;
	}

	public void SetGreen(byte value)
	{
		this.green = value;
	}

	public byte GetBlue()
	{
		return this.blue;
	}

	public void SetBlue(byte value)
	{
		this.blue = value;
	}

	public byte GetReserved()
	{
		return 0;
	}

	/// <summary>
	/// The fourth byte is read and discarded, so its value is lost; Write always emits 0 there
	/// through GetReserved.
	/// </summary>
	public override void Read(BinaryReader reader)
	{
		this.SetRed(reader.ReadByte());
		this.SetGreen(reader.ReadByte());
		this.SetBlue(reader.ReadByte());
		reader.ReadByte();
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(this.GetRed());
		writer.Write(this.GetGreen());
		writer.Write(this.GetBlue());
		writer.Write(this.GetReserved());
	}

	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351787654) + this.GetRed().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351787665) + this.GetGreen().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351787618) + this.GetBlue().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351788291) + this.GetReserved().ToString());
	}

	/// <summary>
	/// SKColor's three-byte constructor makes the colour fully opaque, alpha 255.
	/// </summary>
	public static implicit operator SkiaSharp.SKColor(RgbColor color)
	{
		return new SkiaSharp.SKColor(color.GetRed(), color.GetGreen(), color.GetBlue());
	}

	/// <summary>
	/// Alpha is dropped, so an SKColor with alpha 128 comes back with alpha 255 after a round trip
	/// through this record.
	/// </summary>
	public static implicit operator RgbColor(SkiaSharp.SKColor color)
	{
		RgbColor result = new RgbColor();
		result.SetRed(color.Red);
		result.SetGreen(color.Green);
		result.SetBlue(color.Blue);
		return result;
	}

	private byte red;

	private byte green;

	private byte blue;
}
