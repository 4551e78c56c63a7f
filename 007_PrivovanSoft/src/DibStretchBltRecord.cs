/*
 * Holds one compact metafile record of type META_DIBSTRETCHBLT: a raster operation, source and
 * destination rectangles, and optionally a bitmap header with a loader for its bits. ReadFields
 * fills the fields from a reader and reads a shorter layout, without source size or bitmap, when
 * the base record type is 24.
 */
using System;
using System.IO;

[RecordAttribute2(RecordType = MetaRecordType.META_DIBSTRETCHBLT, IsCompact = true)]
internal sealed class DibStretchBltRecord : BinaryRecord6
{
    private RasterOperation rasterOp;

    private short sourceHeight;

    private short sourceWidth;

    private short sourceY;

    private short sourceX;

    private short destHeight;

    private short destWidth;

    private short destY;

    private short destX;

    private BitmapImage header;

    private DibBitmapLoader bits;

    public DibStretchBltRecord()
    {
    }

    /// <summary>
    /// Returns the raster operation; RasterOp is its setter.
    /// </summary>
    public RasterOperation Type()
    {
        return rasterOp;
    }

    public void RasterOp(RasterOperation value)
    {
        rasterOp = value;
    }

    public short SourceHeight()
    {
        return sourceHeight;
    }

    public void SourceHeight(short value)
    {
        sourceHeight = value;
    }

    /// <summary>
    /// Returns sourceWidth; SourceWidth is the matching setter.
    /// </summary>
    public short Size()
    {
        return sourceWidth;
    }

    public void SourceWidth(short value)
    {
        sourceWidth = value;
    }

    public short SourceY()
    {
        return sourceY;
    }

    public void SourceY(short value)
    {
        sourceY = value;
    }

    public short SourceX()
    {
        return sourceX;
    }

    public void SourceX(short value)
    {
        sourceX = value;
    }

    public short DestHeight()
    {
        return destHeight;
    }

    public void DestHeight(short value)
    {
        destHeight = value;
    }

    public short DestWidth()
    {
        return destWidth;
    }

    public void DestWidth(short value)
    {
        destWidth = value;
    }

    public short DestY()
    {
        return destY;
    }

    public void DestY(short value)
    {
        destY = value;
    }

    public short DestX()
    {
        return destX;
    }

    public void DestX(short value)
    {
        destX = value;
    }

    public BitmapImage Header()
    {
        return header;
    }

    public void Header(BitmapImage value)
    {
        header = value;
    }

    public DibBitmapLoader Bits()
    {
        return bits;
    }

    public void Bits(DibBitmapLoader value)
    {
        bits = value;
    }

    public override void ReadFields(BinaryReader reader)
    {
        // Type 24 selects the layout without source size and bitmap, with one extra 16-bit word
        // after the source position.
        bool flag = base.Type() == 24;
        // Fields are read in stored order: height before width and Y before X, for both
        // rectangles.
        RasterOp((RasterOperation)reader.ReadUInt32());
        if (!flag)
        {
            SourceHeight(reader.ReadInt16());
            SourceWidth(reader.ReadInt16());
        }

        SourceY(reader.ReadInt16());
        SourceX(reader.ReadInt16());
        if (flag)
        {
            // This word is read only to advance the reader; its value is dropped.
            reader.ReadInt16();
        }

        DestHeight(reader.ReadInt16());
        DestWidth(reader.ReadInt16());
        DestY(reader.ReadInt16());
        DestX(reader.ReadInt16());
        if (!flag)
        {
            // The header is read first through the generic reader extension, because the loader is
            // built from it.
            Header(BinaryReaderExtensions.Z<BitmapImage>(reader));
            Bits(new DibBitmapLoader(Header()));
        }
    }
}
