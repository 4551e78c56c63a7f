/*
 * Reads the body of one brush record: six unsigned 32-bit values in a fixed order, plus the stream
 * position where the record began. It wraps these in an IconImage payload only when the data
 * length is nonzero. Each get/set pair is plain field access, and Read fills every field through
 * them.
 */
using System.IO;

[Record(RecordKind = RecordType.EMR_CREATEBRUSHINDIRECT, Size = 24u)]
internal sealed class BrushRecord3 : RecordBase5
{
	private long startOffset;

	private uint brushHandle;

	private uint brushStyle;

	private uint colorRef;

	private uint dataLength;

	private uint dataOffset;

	private uint hatchStyle;

	private IconImage payload;

	public long GetStartOffset()
	{
		return startOffset;
	}

	public void SetStartOffset(long value)
	{
		startOffset = value;
	}

	public uint GetBrushHandle()
	{
		return brushHandle;
	}

	public void SetBrushHandle(uint value)
	{
		brushHandle = value;
	}

	public uint GetBrushStyle()
	{
		return brushStyle;
	}

	public void SetBrushStyle(uint value)
	{
		brushStyle = value;
	}

	public uint GetColorRef()
	{
		return colorRef;
	}

	public void SetColorRef(uint value)
	{
		colorRef = value;
	}

	public uint GetDataLength()
	{
		return dataLength;
	}

	public void SetDataLength(uint value)
	{
		dataLength = value;
	}

	public uint GetDataOffset()
	{
		return dataOffset;
	}

	public void SetDataOffset(uint value)
	{
		dataOffset = value;
	}

	public uint GetHatchStyle()
	{
		return hatchStyle;
	}

	public void SetHatchStyle(uint value)
	{
		hatchStyle = value;
	}

	public IconImage GetPayload()
	{
		return payload;
	}

	public void SetPayload(IconImage value)
	{
		payload = value;
	}

	public override void Read(BinaryReader reader)
	{
		// The reader is expected to sit just past an 8-byte type-and-size header, so stepping back
		// 8 gives the position of the record's own first byte.
		SetStartOffset(reader.BaseStream.Position - 8);
		SetBrushHandle(reader.ReadUInt32());
		SetBrushStyle(reader.ReadUInt32());
		SetColorRef(reader.ReadUInt32());
		SetDataLength(reader.ReadUInt32());
		SetDataOffset(reader.ReadUInt32());
		SetHatchStyle(reader.ReadUInt32());
		// With a zero data length the payload is left untouched (null on a fresh record), so
		// callers must check it before use.
		if (GetDataLength() != 0)
		{
			SetPayload(new IconImage(GetColorRef(), GetDataLength(), GetDataOffset(), GetHatchStyle(), GetStartOffset()));
		}
	}
}
