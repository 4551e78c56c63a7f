/*
 * Reads and writes a fixed-layout record: a RecordHeader2 struct followed by four 32-bit unsigned
 * values, namely kind, sequence, first index and last index. ReadFields and WriteFields use the
 * same order, so a written record reads back field for field. DescribeFields prints each value on
 * its own line.
 */
using System.IO;
using System.Text;

[RecordAttribute(C = 124)]
internal sealed class PropertyRecord : RecordBase
{
	private RecordHeader2 header;

	private RecordType kind;

	private uint sequence;

	private uint firstIndex;

	private uint lastIndex;

	public PropertyRecord()
	{
		SetHeader(new RecordHeader2());
	}

	public RecordHeader2 GetHeader()
	{
		return header;
	}

	public void SetHeader(RecordHeader2 value)
	{
		header = value;
	}

	public RecordType GetKind()
	{
		return kind;
	}

	public void SetKind(RecordType value)
	{
		kind = value;
	}

	public uint GetSequence()
	{
		return sequence;
	}

	public void SetSequence(uint value)
	{
		sequence = value;
	}

	public uint GetFirstIndex()
	{
		return firstIndex;
	}

	public void SetFirstIndex(uint value)
	{
		firstIndex = value;
	}

	public uint GetLastIndex()
	{
		return lastIndex;
	}

	public void SetLastIndex(uint value)
	{
		lastIndex = value;
	}

	/// <summary>
	/// Kind is read as a raw uint32 and cast to RecordType without checking it against the enum's
	/// members.
	/// </summary>
	public override void ReadFields(BinaryReader reader)
	{
		SetHeader(StructReader.Z<RecordHeader2>(reader));
		SetKind((RecordType)reader.ReadUInt32());
		SetSequence(reader.ReadUInt32());
		SetFirstIndex(reader.ReadUInt32());
		SetLastIndex(reader.ReadUInt32());
	}

	public override void WriteFields(BinaryWriter writer)
	{
		StructWriter.Z<RecordHeader2>(writer, GetHeader());
		writer.Write((uint)GetKind());
		writer.Write(GetSequence());
		writer.Write(GetFirstIndex());
		writer.Write(GetLastIndex());
	}

	/// <summary>
	/// Field labels differ from the property names. The header is described by its own vpFgZ()
	/// output.
	/// </summary>
	public override void DescribeFields(StringBuilder builder)
	{
		base.DescribeFields(builder);
		builder.AppendLine("BoundingBox: ").Append(((RecordBase)GetHeader()).vpFgZ());
		builder.AppendLine("Type: " + GetKind().ToString());
		builder.AppendLine("Data ID: " + GetSequence().ToString());
		builder.AppendLine("FileNameLength: " + GetFirstIndex().ToString());
		builder.AppendLine("Reserved: " + GetLastIndex().ToString());
	}
}
