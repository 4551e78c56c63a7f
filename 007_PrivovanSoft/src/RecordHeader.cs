/*
 * Reads and writes a fixed binary header that holds a length, two 16-bit coordinates, a constant
 * marker and a bit-count mode. The default length of 12 equals the bytes Write emits: a 32-bit
 * length plus four 16-bit fields.
 */
using System.IO;
using System.Text;

[Processing(Priority = 12)]
internal sealed class RecordHeader : VersionedRecord, IHeaderRecord, IBinaryRecord
{
	private uint length;

	private ushort left;

	private ushort top;

	private BitmapBitCount mode;

	public RecordHeader()
	{
		SetLength(12u);
	}

	public uint Length()
	{
		return length;
	}

	public void SetLength(uint value)
	{
		length = value;
	}

	public ushort Left()
	{
		return left;
	}

	public void SetLeft(ushort value)
	{
		left = value;
	}

	public ushort Top()
	{
		return top;
	}

	public void SetTop(ushort value)
	{
		top = value;
	}

	public ushort Marker()
	{
		return 1;
	}

	public BitmapBitCount Mode()
	{
		return mode;
	}

	public void SetMode(BitmapBitCount value)
	{
		mode = value;
	}

	public override void Read(BinaryReader reader)
	{
		ReadFields(reader, true);
	}

	/// <summary>
	/// With includeLength false the length is left unchanged and the stream must start at Left. A
	/// marker other than 1 stops the read with RenderException before Mode is read.
	/// </summary>
	public void ReadFields(BinaryReader reader, bool includeLength)
	{
		if (includeLength)
		{
			SetLength(reader.ReadUInt32());
		}
		SetLeft(reader.ReadUInt16());
		SetTop(reader.ReadUInt16());
		if (reader.ReadUInt16() != Marker())
		{
			throw new RenderException(EmbeddedStrings.GetString(-1351786806));
		}
		SetMode((BitmapBitCount)reader.ReadUInt16());
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(Length());
		writer.Write(Left());
		writer.Write(Top());
		writer.Write(Marker());
		writer.Write((ushort)Mode());
	}

	public override void AppendDescription(StringBuilder builder)
	{
		// Appends one labelled line per field, in write order, after the base description.
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351788276) + Length().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351786898) + Left().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351786911) + Top().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351786819) + Marker().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351788232) + Mode().ToString());
	}
}
