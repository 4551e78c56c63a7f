/*
 * Reads the body of an EMF StretchDIBits record: the bounds rectangle, then fourteen 32-bit fields
 * in the standard's order, then the image data when a bitmap header size is given. Several
 * accessor names differ from the field they reach, so go by their bodies. The record's start
 * offset is kept and passed to the image together with the header and bits offsets and sizes.
 */
using System.IO;

[RecordAttribute(Owner = RecordType.EMR_STRETCHDIBITS, Enabled = true)]
internal sealed class StretchDibitsRecord : RecordBase5
{
    long recordOffset;
    BoundsRecord2 bounds;
    int destX;
    int destY;
    int srcX;
    int srcY;
    int srcWidth;
    int srcHeight;

    uint bmiOffset;
    uint bmiSize;
    uint bitsOffset;
    uint bitsSize;
    ColorUsageKind usage;
    RasterOperationCode rasterOp;
    int destWidth;
    int destHeight;
    IconImage bitmap;

    public StretchDibitsRecord()
    {
        // ReadFrom fills this bounds object in place, so it must exist before reading starts.
        SetBounds(new BoundsRecord2());
    }

    /// <summary>
    /// Returns the record start offset, not a length.
    /// </summary>
    public long Length()
    {
        return this.recordOffset;
    }

    public void SetRecordOffset(long x)
    {
        this.recordOffset = x;
    }

    public BoundsRecord2 GetBounds()
    {
        return this.bounds;
    }

    public void SetBounds(BoundsRecord2 value)
    {
        this.bounds = value;
    }

    public int GetDestX()
    {
        return this.destX;
    }

    public void SetDestX(int value)
    {
        this.destX = value;
    }

    /// <summary>
    /// Returns the destination y, not a byte size.
    /// </summary>
    public int ByteSize()
    {
        return this.destY;
    }

    public void SetDestY(int y)
    {
        this.destY = y;
    }

    public int GetSrcX()
    {
        return this.srcX;
    }

    public void SetSrcX(int value)
    {
        this.srcX = value;
    }

    public int GetSrcY()
    {
        return this.srcY;
    }

    public void SetSrcY(int value)
    {
        this.srcY = value;
    }

    public int GetSrcWidth()
    {
        return this.srcWidth;
    }

    public void SetSrcWidth(int value)
    {
        this.srcWidth = value;
    }

    public int GetSrcHeight()
    {
        return this.srcHeight;
    }

    public void SetSrcHeight(int i)
    {
        this.srcHeight = i;
    }

    public uint GetBmiOffset()
    {
        return this.bmiOffset;
    }

    /// <summary>
    /// Sets the bitmap header offset.
    /// </summary>
    public void Length(uint value)
    {
        this.bmiOffset = value;
    }

    public uint GetBmiSize()
    {
        return this.bmiSize;
    }

    /// <summary>
    /// Sets the bitmap header size, which ReadFrom tests to decide whether image data follows.
    /// </summary>
    public void ByteSize(uint v)
    {
        this.bmiSize = v;
    }

    public uint GetBitsOffset()
    {
        return this.bitsOffset;
    }

    public void SetBitsOffset(uint value)
    {
        this.bitsOffset = value;
    }

    public uint GetBitsSize()
    {
        return this.bitsSize;
    }

    public void SetBitsSize(uint value)
    {
        this.bitsSize = value;
    }

    public ColorUsageKind GetUsage()
    {
        return this.usage;
    }

    public void SetUsage(ColorUsageKind value)
    {
        this.usage = value;
    }

    public RasterOperationCode GetRasterOp()
    {
        return this.rasterOp;
    }

    public void SetRasterOp(RasterOperationCode value)
    {
        this.rasterOp = value;
    }

    public int GetDestWidth()
    {
        return this.destWidth;
    }

    public void SetDestWidth(int value)
    {
        this.destWidth = value;
    }

    public int GetDestHeight()
    {
        return this.destHeight;
    }

    public void SetDestHeight(int value)
    {
        this.destHeight = value;
    }

    public IconImage GetBitmapData()
    {
        return this.bitmap;
    }

    public void SetBitmapData(IconImage image)
    {
        this.bitmap = image;
    }

    public override void ReadFrom(BinaryReader sr)
    {
        // The type and size fields, 4 bytes each, were read before this body, so the record starts
        // 8 bytes back: a body starting at 108 means the record began at 100.
        SetRecordOffset(sr.BaseStream.Position - 8L);
        // The reads below must follow the standard layout: 16 bytes of bounds plus 14 four-byte
        // fields make a 72-byte fixed body, or 80 bytes with the header.
        GetBounds().ReadFrom(sr);
        SetDestX(sr.ReadInt32());
        SetDestY(sr.ReadInt32());
        SetSrcX(sr.ReadInt32());
        SetSrcY(sr.ReadInt32());
        SetSrcWidth(sr.ReadInt32());
        SetSrcHeight(sr.ReadInt32());
        Length(sr.ReadUInt32());
        ByteSize(sr.ReadUInt32());
        SetBitsOffset(sr.ReadUInt32());
        SetBitsSize(sr.ReadUInt32());
        SetUsage((ColorUsageKind)sr.ReadInt32());
        SetRasterOp((RasterOperationCode)sr.ReadInt32());
        SetDestWidth(sr.ReadInt32());
        SetDestHeight(sr.ReadInt32());
        // A zero header size means there is no bitmap: nothing more is read and GetBitmapData
        // stays null.
        if (GetBmiSize() != 0)
        {
            SetBitmapData(new IconImage(GetBmiOffset(), GetBmiSize(), bitsOffset, bitsSize, Length()));
            GetBitmapData().ReadFrom(sr);
        }
    }
}
