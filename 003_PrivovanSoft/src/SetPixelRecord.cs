/*
 * A metafile set-pixel record holding a colour and y and x coordinates. The record data is four
 * colour bytes, of which the first three are red, green and blue, followed by y and then x as
 * 16-bit values. AppendText adds one labelled line for each field after the base text.
 */
using System.Text;
using SkiaSharp;

[RecordAttribute2(y = MetaRecordType.META_SETPIXEL, U = 7u)]
internal sealed class SetPixelRecord : RecordBase
{
	private SKColor color;

	private short yCoord;

	private short xCoord;

	public SetPixelRecord()
	{
	}

	public SKColor Color()
	{
		return color;
	}

	public void Color(SKColor value)
	{
		color = value;
	}

	public short YCoord()
	{
		return yCoord;
	}

	public void YCoord(short value)
	{
		yCoord = value;
	}

	public short XCoord()
	{
		return xCoord;
	}

	public void XCoord(short value)
	{
		xCoord = value;
	}

	public override void Read(System.IO.BinaryReader reader)
	{
		// Of the four bytes read, only the first three are used.
		byte[] array = reader.ReadBytes(4);
		Color(new SKColor(array[0], array[1], array[2]));
		YCoord(reader.ReadInt16());
		XCoord(reader.ReadInt16());
	}

	public override void Write(System.IO.BinaryWriter writer)
	{
		base.Write(writer);
		writer.Write(Color().Red);
		writer.Write(Color().Green);
		writer.Write(Color().Blue);
		// The zero pad keeps the colour at four bytes, so y lands where Read expects it.
		writer.Write((byte)0);
		writer.Write(YCoord());
		writer.Write(XCoord());
	}

	protected override void AppendText(StringBuilder builder)
	{
		base.AppendText(builder);
		builder.AppendLine(StringTable.Z(-1807012726) + Color().ToString());
		builder.AppendLine(StringTable.Z(-1807012318) + YCoord().ToString());
		builder.AppendLine(StringTable.Z(-1807012328) + XCoord().ToString());
	}
}
