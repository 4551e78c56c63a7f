/*
 * Reads one EMR_BITBLT record of an enhanced metafile from a BinaryReader into get/set pairs, one
 * field at a time in stored order. WqFgZ fills the nested header, transform and background colour
 * objects that the constructor creates. When the record carries a bitmap info block, WqFgZ builds
 * an IconImage from the four source offset and size values plus the record start, and lets that
 * object read the bitmap.
 */
using System.IO;

[RecordAttribute(y = RecordType.EMR_BITBLT, b = true)]
internal sealed class BitBltRecord : RecordBase5
{
	/// <summary>
	/// Stream position of the record's first byte. In EMF, offBmiSrc and offBitsSrc count from the
	/// record start, which is why this value is passed to IconImage along with them.
	/// </summary>
	private long offset;

	private BoundsRecord2 header;

	private int destX;

	private int destY;

	private int destWidth;

	private int destHeight;

	private RasterOperationCode rasterOperation;

	private int srcX;

	private int srcY;

	private Trailer xformSrc;

	private ColorData bkColorSrc;

	private ColorUsageKind usageSrc;

	private uint offBmiSrc;

	private uint cbBmiSrc;

	private uint offBitsSrc;

	private uint cbBitsSrc;

	private IconImage payload;

	public BitBltRecord()
	{
		// These three objects must exist before WqFgZ runs, because it calls ReadFrom on them
		// instead of replacing them; a read without them would hit a null reference.
		Header(new BoundsRecord2());
		XformSrc(new Trailer());
		BkColorSrc(new ColorData());
	}

	public long Offset()
	{
		return offset;
	}

	public void Offset(long value)
	{
		offset = value;
	}

	public BoundsRecord2 Header()
	{
		return header;
	}

	public void Header(BoundsRecord2 value)
	{
		header = value;
	}

	public int DestX()
	{
		return destX;
	}

	public void DestX(int value)
	{
		destX = value;
	}

	public int DestY()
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

	public RasterOperationCode RasterOperation()
	{
		return rasterOperation;
	}

	public void RasterOperation(RasterOperationCode value)
	{
		rasterOperation = value;
	}

	public int SrcX()
	{
		return srcX;
	}

	public void SrcX(int value)
	{
		srcX = value;
	}

	public int SrcY()
	{
		return srcY;
	}

	public void SrcY(int value)
	{
		srcY = value;
	}

	public Trailer XformSrc()
	{
		return xformSrc;
	}

	public void XformSrc(Trailer value)
	{
		xformSrc = value;
	}

	public ColorData BkColorSrc()
	{
		return bkColorSrc;
	}

	public void BkColorSrc(ColorData value)
	{
		bkColorSrc = value;
	}

	public ColorUsageKind UsageSrc()
	{
		return usageSrc;
	}

	public void UsageSrc(ColorUsageKind value)
	{
		usageSrc = value;
	}

	public uint OffBmiSrc()
	{
		return offBmiSrc;
	}

	public void OffBmiSrc(uint value)
	{
		offBmiSrc = value;
	}

	public uint CbBmiSrc()
	{
		return cbBmiSrc;
	}

	public void CbBmiSrc(uint value)
	{
		cbBmiSrc = value;
	}

	public uint OffBitsSrc()
	{
		return offBitsSrc;
	}

	public void OffBitsSrc(uint value)
	{
		offBitsSrc = value;
	}

	public uint CbBitsSrc()
	{
		return cbBitsSrc;
	}

	public void CbBitsSrc(uint value)
	{
		cbBitsSrc = value;
	}

	public IconImage Payload()
	{
		return payload;
	}

	public void Payload(IconImage value)
	{
		payload = value;
	}

	public override void WqFgZ(BinaryReader reader)
	{
		// Steps back over the 8 bytes of record type and size that come before these fields, so
		// Offset marks the start of the record.
		Offset(reader.BaseStream.Position - 8L);
		// Each read advances the stream, so these calls must keep exactly this order; swapping any
		// two would shift every later value.
		Header().ReadFrom(reader);
		DestX(reader.ReadInt32());
		DestY(reader.ReadInt32());
		DestWidth(reader.ReadInt32());
		DestHeight(reader.ReadInt32());
		RasterOperation((RasterOperationCode)reader.ReadInt32());
		SrcX(reader.ReadInt32());
		SrcY(reader.ReadInt32());
		XformSrc().ReadFrom(reader);
		BkColorSrc().ReadFrom(reader);
		UsageSrc((ColorUsageKind)reader.ReadInt32());
		OffBmiSrc(reader.ReadUInt32());
		CbBmiSrc(reader.ReadUInt32());
		OffBitsSrc(reader.ReadUInt32());
		CbBitsSrc(reader.ReadUInt32());
		// A zero bitmap info size means there is no source bitmap, so Payload stays null and
		// nothing more is read.
		if (CbBmiSrc() != 0u)
		{
			Payload(new IconImage(OffBmiSrc(), CbBmiSrc(), OffBitsSrc(), CbBitsSrc(), Offset()));
			Payload().ReadFrom(reader);
		}
	}
}
