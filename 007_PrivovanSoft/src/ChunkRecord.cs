/*
 * Holds the fields of one EMR_PLGBLT record and fills them from a BinaryReader in a single pass.
 * WqFgZ notes where the record began, then reads a bounds header, three integer-pair segments,
 * four integers, a trailer and colour data. It then reads two groups, each a colour-usage key with
 * four unsigned sizes. Last, it builds and reads an IconImage for each group whose second size is
 * non-zero. The getters and setters only store and return fields, so the byte layout is set
 * entirely by the order of calls in WqFgZ.
 */
using System.IO;

/// <summary>
/// Associates this class with RecordType.EMR_PLGBLT.
/// </summary>
[Record(y = RecordType.EMR_PLGBLT, b = true)]
internal sealed class ChunkRecord : RecordBase5
{
	/// <summary>
	/// Stream position 8 bytes before the point where WqFgZ starts reading; it is passed to each
	/// IconImage as the last constructor argument.
	/// </summary>
	private long startOffset;

	private BoundsRecord2 header;

	/// <summary>
	/// WqFgZ writes three entries into whatever array is set here, so an array shorter than three
	/// makes it throw IndexOutOfRangeException.
	/// </summary>
	private Int32PairRecord[] segments;

	private int baseLevel;

	private int count;

	private int limit;

	private int stride;

	private Trailer trailer;

	private ColorData footer;

	private ColorUsageKind primaryKey;

	/// <summary>
	/// sizeA to sizeD are read in that order and passed to the first IconImage; a zero sizeB means
	/// no first block is read.
	/// </summary>
	private uint sizeA;

	private uint sizeB;

	private uint sizeC;

	private uint sizeD;

	private int flagA;

	private int flagB;

	private ColorUsageKind secondaryKey;

	/// <summary>
	/// valueA to valueD play the same role for the second IconImage, with valueB deciding whether
	/// that block exists.
	/// </summary>
	private uint valueA;

	private uint valueB;

	private uint valueC;

	private uint valueD;

	private IconImage firstBlock;

	private IconImage secondBlock;

	/// <summary>
	/// header, trailer and footer must exist before WqFgZ runs, because it calls ReadFrom on them
	/// in place instead of creating them.
	/// </summary>
	public ChunkRecord()
	{
		SetHeader(new BoundsRecord2());
		SetTrailer(new Trailer());
		SetFooter(new ColorData());
		SetSegments(new Int32PairRecord[3]);
	}

	public long StartOffset()
	{
		return startOffset;
	}

	public void SetStartOffset(long value)
	{
		startOffset = value;
	}

	public BoundsRecord2 Header()
	{
		return header;
	}

	public void SetHeader(BoundsRecord2 value)
	{
		header = value;
	}

	public Int32PairRecord[] Segments()
	{
		return segments;
	}

	public void SetSegments(Int32PairRecord[] value)
	{
		segments = value;
	}

	public int BaseLevel()
	{
		return baseLevel;
	}

	public void SetBaseLevel(int value)
	{
		baseLevel = value;
	}

	public int Count()
	{
		return count;
	}

	public void SetCount(int value)
	{
		count = value;
	}

	public int Limit()
	{
		return limit;
	}

	public void SetLimit(int value)
	{
		limit = value;
	}

	public int Stride()
	{
		return stride;
	}

	public void SetStride(int value)
	{
		stride = value;
	}

	public Trailer Trailer()
	{
		return trailer;
	}

	public void SetTrailer(Trailer value)
	{
		trailer = value;
	}

	public ColorData Footer()
	{
		return footer;
	}

	public void SetFooter(ColorData value)
	{
		footer = value;
	}

	public ColorUsageKind PrimaryKey()
	{
		return primaryKey;
	}

	public void SetPrimaryKey(ColorUsageKind value)
	{
		primaryKey = value;
	}

	public uint SizeA()
	{
		return sizeA;
	}

	public void SetSizeA(uint value)
	{
		sizeA = value;
	}

	public uint SizeB()
	{
		return sizeB;
	}

	public void SetSizeB(uint value)
	{
		sizeB = value;
	}

	public uint SizeC()
	{
		return sizeC;
	}

	public void SetSizeC(uint value)
	{
		sizeC = value;
	}

	public uint SizeD()
	{
		return sizeD;
	}

	public void SetSizeD(uint value)
	{
		sizeD = value;
	}

	public int FlagA()
	{
		return flagA;
	}

	public void SetFlagA(int value)
	{
		flagA = value;
	}

	public int FlagB()
	{
		return flagB;
	}

	public void SetFlagB(int value)
	{
		flagB = value;
	}

	public ColorUsageKind SecondaryKey()
	{
		return secondaryKey;
	}

	public void SetSecondaryKey(ColorUsageKind value)
	{
		secondaryKey = value;
	}

	public uint ValueA()
	{
		return valueA;
	}

	public void SetValueA(uint value)
	{
		valueA = value;
	}

	public uint ValueB()
	{
		return valueB;
	}

	public void SetValueB(uint value)
	{
		valueB = value;
	}

	public uint ValueC()
	{
		return valueC;
	}

	public void SetValueC(uint value)
	{
		valueC = value;
	}

	public uint ValueD()
	{
		return valueD;
	}

	public void SetValueD(uint value)
	{
		valueD = value;
	}

	public IconImage FirstBlock()
	{
		return firstBlock;
	}

	public void SetFirstBlock(IconImage value)
	{
		firstBlock = value;
	}

	public IconImage SecondBlock()
	{
		return secondBlock;
	}

	public void SetSecondBlock(IconImage value)
	{
		secondBlock = value;
	}

	public override void WqFgZ(BinaryReader reader)
	{
		// Assumes the reader has already consumed 8 bytes of this record; e.g. a Position of 108
		// gives a start offset of 100.
		this.SetStartOffset(reader.BaseStream.Position - 8);
		this.Header().ReadFrom(reader);
		for (int i = 0; i < 3; i++)
		{
			this.Segments()[i] = new Int32PairRecord();
			this.Segments()[i].ReadFrom(reader);
		}
		this.SetBaseLevel(reader.ReadInt32());
		this.SetCount(reader.ReadInt32());
		this.SetLimit(reader.ReadInt32());
		this.SetStride(reader.ReadInt32());
		this.Trailer().ReadFrom(reader);
		this.Footer().ReadFrom(reader);
		// The integer is cast to the enum with no range check, so values outside the enum are kept
		// as they are.
		this.SetPrimaryKey((ColorUsageKind)reader.ReadInt32());
		this.SetSizeA(reader.ReadUInt32());
		this.SetSizeB(reader.ReadUInt32());
		this.SetSizeC(reader.ReadUInt32());
		this.SetSizeD(reader.ReadUInt32());
		this.SetFlagA(reader.ReadInt32());
		this.SetFlagB(reader.ReadInt32());
		this.SetSecondaryKey((ColorUsageKind)reader.ReadInt32());
		this.SetValueA(reader.ReadUInt32());
		this.SetValueB(reader.ReadUInt32());
		this.SetValueC(reader.ReadUInt32());
		this.SetValueD(reader.ReadUInt32());
		// Zero skips the block and leaves its field unchanged, which is null on a freshly
		// constructed record.
		if (this.SizeB() != 0u)
		{
			this.SetFirstBlock(new IconImage(this.SizeA(), this.SizeB(), this.SizeC(), this.SizeD(), this.StartOffset()));
			this.FirstBlock().ReadFrom(reader);
		}
		if (this.ValueB() != 0u)
		{
			this.SetSecondBlock(new IconImage(this.ValueA(), this.ValueB(), this.ValueC(), this.ValueD(), this.StartOffset()));
			this.SecondBlock().ReadFrom(reader);
		}
	}
}
