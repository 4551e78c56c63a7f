/*
 * Reads one alpha-blend metafile record from a BinaryReader into private fields, each exposed
 * through a getter/setter method pair. The constructor creates the bounds, transform and
 * background-colour objects up front, because ReadFrom fills them in place rather than creating
 * them. ReadFrom reads every field in a fixed order that must match the byte layout of the record.
 * After the fixed part, it reads an embedded image only when the bitmap-info size is nonzero; that
 * image is built from the offset/size fields and the record's start position.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_ALPHABLEND, b = true)]
internal sealed class AlphaBlendRecord : RecordBase5
{
	public AlphaBlendRecord()
	{
		this.Bounds(new BoundsRecord2());
		this.SourceTransform(new Trailer());
		this.BackgroundColor(new ColorData());
	}

	public long RecordOffset()
	{
		return this.recordOffset;
	}

	public void RecordOffset(long value)
	{
		this.recordOffset = value;
	}

	public BoundsRecord2 Bounds()
	{
		return this.bounds;
	}

	public void Bounds(BoundsRecord2 value)
	{
		this.bounds = value;
	}

	public int DestX()
	{
		return this.destX;
	}

	public void DestX(int value)
	{
		this.destX = value;
	}

	public int DestY()
	{
		return this.destY;
	}

	public void DestY(int value)
	{
		this.destY = value;
	}

	public int DestWidth()
	{
		return this.destWidth;
	}

	public void DestWidth(int value)
	{
		this.destWidth = value;
	}

	public int DestHeight()
	{
		return this.destHeight;
	}

	public void DestHeight(int value)
	{
		this.destHeight = value;
	}

	public byte BlendOperation()
	{
		return this.blendOperation;
	}

	public void BlendOperation(byte value)
	{
		this.blendOperation = value;
	}

	public byte BlendFlags()
	{
		return this.blendFlags;
	}

	public void BlendFlags(byte value)
	{
		this.blendFlags = value;
	}

	public byte SourceConstantAlpha()
	{
		return this.sourceConstantAlpha;
	}

	public void SourceConstantAlpha(byte value)
	{
		this.sourceConstantAlpha = value;
	}

	public byte AlphaFormat()
	{
		return this.alphaFormat;
	}

	public void AlphaFormat(byte value)
	{
		this.alphaFormat = value;
	}

	public int SourceX()
	{
		return this.sourceX;
	}

	public void SourceX(int value)
	{
		this.sourceX = value;
	}

	public int SourceY()
	{
		return this.sourceY;
	}

	public void SourceY(int value)
	{
		this.sourceY = value;
	}

	public Trailer SourceTransform()
	{
		return this.sourceTransform;
	}

	public void SourceTransform(Trailer value)
	{
		this.sourceTransform = value;
	}

	public ColorData BackgroundColor()
	{
		return this.backgroundColor;
	}

	public void BackgroundColor(ColorData value)
	{
		this.backgroundColor = value;
	}

	public ColorUsageKind ColorUsage()
	{
		return this.colorUsage;
	}

	public void ColorUsage(ColorUsageKind value)
	{
		this.colorUsage = value;
	}

	public uint BitmapInfoOffset()
	{
		return this.bitmapInfoOffset;
	}

	public void BitmapInfoOffset(uint value)
	{
		this.bitmapInfoOffset = value;
	}

	public uint BitmapInfoSize()
	{
		return this.bitmapInfoSize;
	}

	public void BitmapInfoSize(uint value)
	{
		this.bitmapInfoSize = value;
	}

	public uint BitsOffset()
	{
		return this.bitsOffset;
	}

	public void BitsOffset(uint value)
	{
		this.bitsOffset = value;
	}

	public uint BitsSize()
	{
		return this.bitsSize;
	}

	public void BitsSize(uint value)
	{
		this.bitsSize = value;
	}

	public int SourceWidth()
	{
		return this.sourceWidth;
	}

	public void SourceWidth(int value)
	{
		this.sourceWidth = value;
	}

	public int SourceHeight()
	{
		return this.sourceHeight;
	}

	public void SourceHeight(int value)
	{
		this.sourceHeight = value;
	}

	public IconImage Bitmap()
	{
		return this.bitmap;
	}

	public void Bitmap(IconImage value)
	{
		this.bitmap = value;
	}

	public override void ReadFrom(BinaryReader reader)
	{
		// The 8 bytes that the caller consumed before ReadFrom (in EMF, the record type and size)
		// are subtracted, so the stored offset is where the record begins; for example, with the
		// reader at 108 the offset becomes 100.
		this.RecordOffset(reader.BaseStream.Position - 8L);
		// Bounds, SourceTransform and BackgroundColor must already exist here, which is why the
		// constructor creates them; ReadFrom would fail on a null if a setter had replaced one
		// with null.
		this.Bounds().ReadFrom(reader);
		this.DestX(reader.ReadInt32());
		this.DestY(reader.ReadInt32());
		this.DestWidth(reader.ReadInt32());
		this.DestHeight(reader.ReadInt32());
		// These four single bytes are read in sequence with no padding between them, so reordering
		// these calls would shift every later field.
		this.BlendOperation(reader.ReadByte());
		this.BlendFlags(reader.ReadByte());
		this.SourceConstantAlpha(reader.ReadByte());
		this.AlphaFormat(reader.ReadByte());
		this.SourceX(reader.ReadInt32());
		this.SourceY(reader.ReadInt32());
		this.SourceTransform().ReadFrom(reader);
		this.BackgroundColor().ReadFrom(reader);
		// The raw 32-bit value is cast straight to the enum, so a number with no named member is
		// stored as it is.
		this.ColorUsage((ColorUsageKind)reader.ReadInt32());
		this.BitmapInfoOffset(reader.ReadUInt32());
		this.BitmapInfoSize(reader.ReadUInt32());
		this.BitsOffset(reader.ReadUInt32());
		this.BitsSize(reader.ReadUInt32());
		this.SourceWidth(reader.ReadInt32());
		this.SourceHeight(reader.ReadInt32());
		// With a zero bitmap-info size no image is read and Bitmap stays null, so callers must
		// check it before use.
		if (this.BitmapInfoSize() != 0U)
		{
			this.Bitmap(new IconImage(this.BitmapInfoOffset(), this.BitmapInfoSize(), this.BitsOffset(), this.BitsSize(), this.RecordOffset()));
			this.Bitmap().ReadFrom(reader);
		}
	}

	/// <summary>
	/// Stream position where this record begins, set by ReadFrom; it stays 0 until ReadFrom has
	/// run.
	/// </summary>
	private long recordOffset;

	private BoundsRecord2 bounds;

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

	private Trailer sourceTransform;

	private ColorData backgroundColor;

	private ColorUsageKind colorUsage;

	private uint bitmapInfoOffset;

	private uint bitmapInfoSize;

	private uint bitsOffset;

	private uint bitsSize;

	private int sourceWidth;

	private int sourceHeight;

	/// <summary>
	/// Null unless ReadFrom saw a nonzero bitmap-info size.
	/// </summary>
	private IconImage bitmap;
}
