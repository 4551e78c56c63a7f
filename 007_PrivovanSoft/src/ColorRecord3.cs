/*
 * Stores an RGB colour as three bytes followed by one reserved byte. It reads and writes the four
 * bytes in red, green, blue, reserved order and appends each channel as a line of a text
 * description.
 */
using System.IO;
using System.Text;

[ProcessingAttribute(Priority = 4)]
internal sealed class ColorRecord3 : VersionedRecord
{
	private byte red;

	private byte green;

	private byte blue;

	public ColorRecord3()
	{
	}

	public byte Red()
	{
		return this.red;
	}

	public void Red(byte value)
	{
		this.red = value;
	}

	public byte Green()
	{
		return this.green;
	}

	public void Green(byte value)
	{
		this.green = value;
	}

	public byte Blue()
	{
		return this.blue;
	}

	public void Blue(byte value)
	{
		this.blue = value;
	}

	/// <summary>
	/// Always returns zero, so a written record carries zero in the fourth byte whatever value was
	/// read.
	/// </summary>
	public byte Reserved()
	{
		return 0;
	}

	public override void Read(BinaryReader reader)
	{
		this.Red(reader.ReadByte());
		this.Green(reader.ReadByte());
		this.Blue(reader.ReadByte());
		// Consumes the reserved fourth byte and discards it, so the reader stays on the four-byte
		// boundary of the next record.
		reader.ReadByte();
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(this.Red());
		writer.Write(this.Green());
		writer.Write(this.Blue());
		writer.Write(this.Reserved());
	}

	public override void AppendDescription(StringBuilder builder)
	{
		// The base description lines come first, followed by one line per channel, including the
		// reserved byte.
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351787618) + this.Red().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351787665) + this.Green().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351787654) + this.Blue().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351788291) + this.Reserved().ToString());
	}
}
