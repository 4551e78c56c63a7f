/*
 * Holds a start and end offset as unsigned 32-bit values, reads and writes them as two consecutive
 * UInt32 fields, and appends both after the base record's description.
 */
using System.IO;
using System.Text;

[ProcessingAttribute(Priority = 8)]
internal sealed class RangeRecord : VersionedRecord
{
	public RangeRecord()
	{
	}

	public uint StartOffset()
	{
		return this._startOffset;
	}

	public void StartOffset(uint value)
	{
		this._startOffset = value;
	}

	public uint EndOffset()
	{
		return this._endOffset;
	}

	public void EndOffset(uint value)
	{
		this._endOffset = value;
	}

	public override void Read(BinaryReader reader)
	{
		// The read order must match Write, start then end, eight bytes in all; swapping either
		// side would exchange the two offsets on a round trip.
		this.StartOffset(reader.ReadUInt32());
		this.EndOffset(reader.ReadUInt32());
	}

	public override void Write(BinaryWriter writer)
	{
		writer.Write(this.StartOffset());
		writer.Write(this.EndOffset());
	}

	public override void AppendDescription(StringBuilder builder)
	{
		base.AppendDescription(builder);
		builder.AppendLine(EmbeddedStrings.GetString(-1351793172) + this.StartOffset());
		builder.AppendLine(EmbeddedStrings.GetString(-1351793184) + this.EndOffset());
	}

	private uint _startOffset;

	private uint _endOffset;
}
