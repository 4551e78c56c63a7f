/*
 * Reads and writes a fixed 8-byte body of two unsigned and two signed 16-bit fields, in one shared
 * order, through BinaryReader and BinaryWriter. Type() and Size() return the first and second
 * words, which the setters SetFirstWord and SetSecondWord fill. AppendDescription adds one
 * labelled line per field after the base description.
 */
using System;
using System.IO;
using System.Text;

[RecordAttribute2(RecordType = MetaRecordType.META_FRAMEREGION, Options = 7u)]
internal sealed class MetaFrameRegionRecord : BinaryRecord6
{
	private ushort firstWord;

	private ushort secondWord;

	private short firstOffset;

	private short secondOffset;

	public MetaFrameRegionRecord()
	{
	}

	public ushort Type()
	{
		return firstWord;
	}

	public void SetFirstWord(ushort value)
	{
		firstWord = value;
	}

	public ushort Size()
	{
		return secondWord;
	}

	public void SetSecondWord(ushort value)
	{
		secondWord = value;
	}

	public short GetFirstOffset()
	{
		return firstOffset;
	}

	public void SetFirstOffset(short value)
	{
		firstOffset = value;
	}

	public short GetSecondOffset()
	{
		return secondOffset;
	}

	public void SetSecondOffset(short value)
	{
		secondOffset = value;
	}

	/// <summary>
	/// The field order here must match WriteFields, or round-tripped records would swap values.
	/// </summary>
	public override void ReadFields(BinaryReader reader)
	{
		SetFirstWord(reader.ReadUInt16());
		SetSecondWord(reader.ReadUInt16());
		SetFirstOffset(reader.ReadInt16());
		SetSecondOffset(reader.ReadInt16());
	}

	public override void WriteFields(BinaryWriter writer)
	{
		// Base fields are written before the four 16-bit values, little-endian as BinaryWriter
		// always writes.
		base.WriteFields(writer);
		writer.Write(Type());
		writer.Write(Size());
		writer.Write(GetFirstOffset());
		writer.Write(GetSecondOffset());
	}

	protected override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351794254) + Type().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351794619) + Size().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793463) + GetFirstOffset().ToString());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793416) + GetSecondOffset().ToString());
	}
}
