/*
 * Record holding one text color. It is read as four bytes whose first three are red, green and
 * blue, and written back after the base fields with a zero fourth byte.
 */
using System;
using System.IO;
using System.Text;
using SkiaSharp;

[RecordAttribute2(RecordType = MetaRecordType.META_SETTEXTCOLOR, Options = 5u)]
internal sealed class TextColorRecord : BinaryRecord6
{
	public SKColor Type()
	{
		return this.textColor;
	}

	public void SetTextColor(SKColor value)
	{
		this.textColor = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		byte[] array = reader.ReadBytes(4);
		// The fourth byte is discarded, and the three-argument SKColor constructor makes the color
		// fully opaque.
		this.SetTextColor(new SKColor(array[0], array[1], array[2]));
	}

	public override void WriteFields(BinaryWriter writer)
	{
		base.WriteFields(writer);
		writer.Write(this.Type().Red);
		writer.Write(this.Type().Green);
		writer.Write(this.Type().Blue);
		writer.Write((byte)0);
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351792757) + this.Type().ToString());
	}

	private SKColor textColor;
}
