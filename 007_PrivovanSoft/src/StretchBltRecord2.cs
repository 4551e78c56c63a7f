/*
 * Parses a variable-length stretch-blit metafile record from a BinaryReader into fields exposed as
 * get and set pairs. ReadFrom reads, in order: a header block, seven 32-bit integers, two nested
 * structures, an operation value, and six more 32-bit values. When the height value is nonzero, it
 * then reads an IconImage built from the stride, height, offset, size and the record's start
 * offset. Several accessors differ from their names: Length() returns startOffset, Length(uint)
 * sets stride, ByteSize() returns top, and ByteSize(uint) sets height. All four use new to hide
 * base members.
 */
using System;
using System.IO;



[Record(Type = RecordType.EMR_STRETCHBLT, VariableLength = true)]
internal sealed class StretchBltRecord2 : RecordBase5
{
    /// <summary>
    /// Stream position where the record begins. ReadFrom expects the reader to be 8 bytes past that
    /// point.
    /// </summary>
    private long startOffset;

    private BoundsRecord2 header;

    private int left;

    private int top;

    private int right;

    private int bottom;

    private RasterOperationCode mode;

    private int flags;

    private int width;

    private Trailer source;

    private ColorData target;

    private ColorUsageKind operation;

    private uint stride;

    private uint height;

    private uint dataOffset;

    private uint dataSize;

    private int colorUsage;

    private int extraFlags;

    private IconImage optionalData;

    /// <summary>
    /// Header, source and target are created up front because ReadFrom fills them in place through
    /// their getters and does not replace them.
    /// </summary>
    public StretchBltRecord2()
    {
        this.SetHeader(new BoundsRecord2());
        this.SetSource(new Trailer());
        this.SetTarget(new ColorData());
    }

    
    public new long Length()
    {
        return this.startOffset;
    }

    
    public void StartOffset(long value)
    {
        this.startOffset = value;
    }

    
    public BoundsRecord2 GetHeader()
    {
        return this.header;
    }

    
    public void SetHeader(BoundsRecord2 value)
    {
        this.header = value;
    }

    
    public int GetLeft()
    {
        return this.left;
    }

    
    public void SetLeft(int value)
    {
        this.left = value;
    }

    
    public new int ByteSize()
    {
        return this.top;
    }

    
    public void SetTop(int value)
    {
        this.top = value;
    }

    
    public int GetRight()
    {
        return this.right;
    }

    
    public void SetRight(int value)
    {
        this.right = value;
    }

    
    public int GetBottom()
    {
        return this.bottom;
    }

    
    public void SetBottom(int value)
    {
        this.bottom = value;
    }

    
    public RasterOperationCode GetMode()
    {
        return this.mode;
    }

    
    public void SetMode(RasterOperationCode value)
    {
        this.mode = value;
    }

    
    public int GetFlags()
    {
        return this.flags;
    }

    public void SetFlags(int value)
    {
        this.flags = value;
    }

    
    public int GetWidth()
    {
        return this.width;
    }

    
    public void SetWidth(int value)
    {
        this.width = value;
    }

    public Trailer GetSource()
    {
        return this.source;
    }

    
    public void SetSource(Trailer value)
    {
        this.source = value;
    }

    
    public ColorData GetTarget()
    {
        return this.target;
    }

    
    public void SetTarget(ColorData value)
    {
        this.target = value;
    }

    public ColorUsageKind GetOperation()
    {
        return this.operation;
    }

    
    public void SetOperation(ColorUsageKind value)
    {
        this.operation = value;
    }

    
    public uint GetStride()
    {
        return this.stride;
    }

    
    public new void Length(uint value)
    {
        this.stride = value;
    }

    
    public uint GetHeight()
    {
        return this.height;
    }

    
    public new void ByteSize(uint value)
    {
        this.height = value;
    }

    
    public uint GetDataOffset()
    {
        return this.dataOffset;
    }

    
    public void SetDataOffset(uint value)
    {
        this.dataOffset = value;
    }

    
    public uint GetDataSize()
    {
        return this.dataSize;
    }

    
    public void SetDataSize(uint value)
    {
        this.dataSize = value;
    }

    
    public int GetColorUsage()
    {
        return this.colorUsage;
    }

    
    public void SetColorUsage(int value)
    {
        this.colorUsage = value;
    }

    
    public int GetExtraFlags()
    {
        return this.extraFlags;
    }

    
    public void SetExtraFlags(int value)
    {
        this.extraFlags = value;
    }

    
    public IconImage GetOptionalData()
    {
        return this.optionalData;
    }

    
    public void SetOptionalData(IconImage value)
    {
        this.optionalData = value;
    }

    public override void ReadFrom(BinaryReader reader)
    {
        // Example: a reader at position 1000 on entry gives a start offset of 992.
        this.StartOffset(reader.BaseStream.Position - 8L);
        this.GetHeader().ReadFrom(reader);
        this.SetLeft(reader.ReadInt32());
        this.SetTop(reader.ReadInt32());
        this.SetRight(reader.ReadInt32());
        this.SetBottom(reader.ReadInt32());
        this.SetMode((RasterOperationCode)reader.ReadInt32());
        this.SetFlags(reader.ReadInt32());
        this.SetWidth(reader.ReadInt32());
        this.GetSource().ReadFrom(reader);
        this.GetTarget().ReadFrom(reader);
        this.SetOperation((ColorUsageKind)reader.ReadInt32());
        // This call stores stride, and the next one stores height; the check on height below
        // relies on them being read here.
        this.Length(reader.ReadUInt32());
        this.ByteSize(reader.ReadUInt32());
        this.SetDataOffset(reader.ReadUInt32());
        this.SetDataSize(reader.ReadUInt32());
        this.SetColorUsage(reader.ReadInt32());
        this.SetExtraFlags(reader.ReadInt32());
        // A zero height skips the optional data, so optionalData keeps its earlier value, which is
        // null for a new record.
        if (this.GetHeight() != 0U)
        {
            // Arguments go in this order: stride, height, data offset, data size, then the start
            // offset that Length() returns.
            this.SetOptionalData(new IconImage(this.GetStride(), this.GetHeight(), this.GetDataOffset(), this.GetDataSize(), this.Length()));
            this.GetOptionalData().ReadFrom(reader);
        }
    }
}
