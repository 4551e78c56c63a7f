/*
 * Reads an EMF record that creates a DIB pattern brush. It takes six 32-bit fields after the
 * record header, in this order: handle, usage, bitmap-info offset and size, then bits offset and
 * size. When bitmap info is present, it builds a DibBitmap from those offsets and sizes.
 */
using System.IO;

[EmfRecord(y = EmfRecordType.EMR_CREATEDIBPATTERNBRUSHPT, b = true)]
internal sealed class CreateDibPatternBrushPtRecord : EmfRecordBase
{
	/// <summary>
	/// Stream position where this record starts. DibBitmap needs it because the offsets in the
	/// record are counted from the record start.
	/// </summary>
	private long recordOffset;

	private uint brushHandle;

	private uint usage;

	private uint bitmapInfoOffset;

	private uint bitmapInfoSize;

	private uint bitmapBitsOffset;

	private uint bitmapBitsSize;

	private DibBitmap bitmap;

	public CreateDibPatternBrushPtRecord()
	{
	}

	public long WordCount()
	{
		return recordOffset;
	}

	public void RecordOffset(long value)
	{
		recordOffset = value;
	}

	public uint BrushHandle()
	{
		return brushHandle;
	}

	public void WordCount(uint value)
	{
		brushHandle = value;
	}

	public uint ByteSize()
	{
		return usage;
	}

	public void ByteSize(uint value)
	{
		usage = value;
	}

	public uint BitmapInfoOffset()
	{
		return bitmapInfoOffset;
	}

	public void BitmapInfoOffset(uint value)
	{
		bitmapInfoOffset = value;
	}

	public uint BitmapInfoSize()
	{
		return bitmapInfoSize;
	}

	public void BitmapInfoSize(uint value)
	{
		bitmapInfoSize = value;
	}

	public uint BitmapBitsOffset()
	{
		return bitmapBitsOffset;
	}

	public void BitmapBitsOffset(uint value)
	{
		bitmapBitsOffset = value;
	}

	public uint BitmapBitsSize()
	{
		return bitmapBitsSize;
	}

	public void BitmapBitsSize(uint value)
	{
		bitmapBitsSize = value;
	}

	public DibBitmap Bitmap()
	{
		return bitmap;
	}

	public void Bitmap(DibBitmap value)
	{
		bitmap = value;
	}

	public override void ReadFields(BinaryReader reader)
	{
		// The 8-byte record type and size have already been read, so the record began 8 bytes
		// before the current position.
		RecordOffset(reader.BaseStream.Position - 8L);
		// WordCount(uint) stores the brush handle, and ByteSize(uint) stores the usage value.
		WordCount(reader.ReadUInt32());
		ByteSize(reader.ReadUInt32());
		BitmapInfoOffset(reader.ReadUInt32());
		BitmapInfoSize(reader.ReadUInt32());
		BitmapBitsOffset(reader.ReadUInt32());
		BitmapBitsSize(reader.ReadUInt32());
		// With a zero info size no bitmap is built, and Bitmap() stays null.
		if (BitmapInfoSize() != 0)
		{
			Bitmap(new DibBitmap(BitmapInfoOffset(), BitmapInfoSize(), BitmapBitsOffset(), BitmapBitsSize(), WordCount()));
		}
	}
}
