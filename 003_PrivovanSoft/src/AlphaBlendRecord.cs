/// <summary>
/// Holds one alpha-blend record from an enhanced metafile and fills itself from a BinaryReader.
/// ReadFields reads the fixed fields in stream order through the setters and remembers where the
/// record began. When a bitmap-info block is present, it builds a DibBitmap from the offsets and
/// sizes and lets that object read its pixels. The nested Bounds, SourceTransform and
/// BackgroundColor objects are created by the constructor and then filled in place.
/// </summary>
[EmfRecordAttribute(y = EmfRecordType.EMR_ALPHABLEND, b = true)]
internal sealed class AlphaBlendRecord : EmfRecordBase
{
	/// <summary>
	/// Stream position where this record starts; set first in ReadFields and returned by
	/// WordCount().
	/// </summary>
	private long recordOffset;

	private RecordHeader bounds;

	private int destX;

	private int destY;

	private int destWidth;

	private int destHeight;

	private byte blendOperation;

	private byte blendFlags;

	private byte sourceConstantAlpha;

	private byte alphaFormat;

	private int sourceX;

	private int sourceY;

	private TransformData sourceTransform;

	private RgbColorRecord backgroundColor;

	private RecordMode2 usage;

	private uint bitmapInfoOffset;

	private uint bitmapInfoSize;

	private uint bitmapOffset;

	private uint bitmapSize;

	private int sourceWidth;

	private int sourceHeight;

	private DibBitmap bitmap;

	/// <summary>
	/// The nested objects must exist before ReadFields runs, because it reads into them rather than
	/// replacing them; without them Bounds() would return null.
	/// </summary>
	public AlphaBlendRecord()
	{
		Bounds(new RecordHeader());
		SourceTransform(new TransformData());
		BackgroundColor(new RgbColorRecord());
	}

	/// <summary>
	/// Returns the record start offset, not a count; the new modifier hides the base member with
	/// the same name.
	/// </summary>
	public new long WordCount()
	{
		return recordOffset;
	}

	public void RecordOffset(long value)
	{
		recordOffset = value;
	}

	public RecordHeader Bounds()
	{
		return bounds;
	}

	public void Bounds(RecordHeader value)
	{
		bounds = value;
	}

	public int DestX()
	{
		return destX;
	}

	public void DestX(int value)
	{
		destX = value;
	}

	/// <summary>
	/// Returns destY; it hides a base member and is the only getter for that field.
	/// </summary>
	public new int ByteSize()
	{
		return destY;
	}

	public void DestY(int value)
	{
		destY = value;
	}

	public int DestWidth()
	{
		return destWidth;
	}

	public void DestWidth(int value)
	{
		destWidth = value;
	}

	public int DestHeight()
	{
		return destHeight;
	}

	public void DestHeight(int value)
	{
		destHeight = value;
	}

	public byte BlendOperation()
	{
		return blendOperation;
	}

	public void BlendOperation(byte value)
	{
		blendOperation = value;
	}

	public byte BlendFlags()
	{
		return blendFlags;
	}

	public void BlendFlags(byte value)
	{
		blendFlags = value;
	}

	public byte SourceConstantAlpha()
	{
		return sourceConstantAlpha;
	}

	public void SourceConstantAlpha(byte value)
	{
		sourceConstantAlpha = value;
	}

	public byte AlphaFormat()
	{
		return alphaFormat;
	}

	public void AlphaFormat(byte value)
	{
		alphaFormat = value;
	}

	public int SourceX()
	{
		return sourceX;
	}

	public void SourceX(int value)
	{
		sourceX = value;
	}

	public int SourceY()
	{
		return sourceY;
	}

	public void SourceY(int value)
	{
		sourceY = value;
	}

	public TransformData SourceTransform()
	{
		return sourceTransform;
	}

	public void SourceTransform(TransformData value)
	{
		sourceTransform = value;
	}

	public RgbColorRecord BackgroundColor()
	{
		return backgroundColor;
	}

	public void BackgroundColor(RgbColorRecord value)
	{
		backgroundColor = value;
	}

	public RecordMode2 Usage()
	{
		return usage;
	}

	public void Usage(RecordMode2 value)
	{
		usage = value;
	}

	public uint BitmapInfoOffset()
	{
		return bitmapInfoOffset;
	}

	/// <summary>
	/// Stores the bitmap-info offset read from the record; BitmapInfoOffset() reads it back.
	/// </summary>
	public new void WordCount(uint value)
	{
		bitmapInfoOffset = value;
	}

	public uint BitmapInfoSize()
	{
		return bitmapInfoSize;
	}

	/// <summary>
	/// Stores the bitmap-info size, which BitmapInfoSize() reads back and ReadFields tests before
	/// building the bitmap.
	/// </summary>
	public new void ByteSize(uint value)
	{
		bitmapInfoSize = value;
	}

	public uint BitmapOffset()
	{
		return bitmapOffset;
	}

	public void BitmapOffset(uint value)
	{
		bitmapOffset = value;
	}

	public uint BitmapSize()
	{
		return bitmapSize;
	}

	public void BitmapSize(uint value)
	{
		bitmapSize = value;
	}

	public int SourceWidth()
	{
		return sourceWidth;
	}

	public void SourceWidth(int value)
	{
		sourceWidth = value;
	}

	public int SourceHeight()
	{
		return sourceHeight;
	}

	public void SourceHeight(int value)
	{
		sourceHeight = value;
	}

	public DibBitmap Bitmap()
	{
		return bitmap;
	}

	public void Bitmap(DibBitmap value)
	{
		bitmap = value;
	}

	public override void ReadFields(System.IO.BinaryReader reader)
	{
		// The start is the current position minus the 8 bytes read before the fields, so fields
		// that begin at 108 give a record start of 100.
		RecordOffset(reader.BaseStream.Position - 8);
		Bounds().jWFgZ(reader);
		DestX(reader.ReadInt32());
		DestY(reader.ReadInt32());
		DestWidth(reader.ReadInt32());
		DestHeight(reader.ReadInt32());
		// These four bytes are read as operation, flags, constant alpha and alpha format; changing
		// their order would shift every later field.
		BlendOperation(reader.ReadByte());
		BlendFlags(reader.ReadByte());
		SourceConstantAlpha(reader.ReadByte());
		AlphaFormat(reader.ReadByte());
		SourceX(reader.ReadInt32());
		SourceY(reader.ReadInt32());
		SourceTransform().jWFgZ(reader);
		BackgroundColor().jWFgZ(reader);
		Usage((RecordMode2)reader.ReadInt32());
		// Through the overloads, this value lands in bitmapInfoOffset and the next one in
		// bitmapInfoSize.
		WordCount(reader.ReadUInt32());
		ByteSize(reader.ReadUInt32());
		BitmapOffset(reader.ReadUInt32());
		BitmapSize(reader.ReadUInt32());
		SourceWidth(reader.ReadInt32());
		SourceHeight(reader.ReadInt32());
		// A zero bitmap-info size means the record has no bitmap, and Bitmap() stays null.
		if (BitmapInfoSize() != 0)
		{
			// WordCount() here is the record start offset; the format measures these offsets from
			// the start of the record, so that start is passed along with them.
			Bitmap(new DibBitmap(BitmapInfoOffset(), BitmapInfoSize(), BitmapOffset(), BitmapSize(), WordCount()));
			Bitmap().ReadPixelData(reader);
		}
	}
}
