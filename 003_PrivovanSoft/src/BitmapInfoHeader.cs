/*
 * Holds a bitmap information header and converts it to and from its little-endian binary layout,
 * and to a text description. ReadFrom reads the whole block including the leading size field,
 * while ReadFields can also start just after that field when a caller has already consumed it.
 * WriteTo always emits the size field first, followed by the other fields in the same order
 * ReadFields reads them. The fields total 40 bytes: three 4-byte values, two 2-byte values, then
 * six 4-byte values (12 + 4 + 24 = 40). Planes is not stored: it is fixed at 1, checked on read
 * and written as a constant.
 */
using System.IO;
using System.Text;

[Record(C = 40)]
internal sealed class BitmapInfoHeader : Describable, IRecord, IBinaryRecord
{
    #region Fields

    /// <summary>
    /// Byte length of the header as recorded in the data; the constructor sets 40, and ReadFields
    /// overwrites it only when readSize is true.
    /// </summary>
    private uint headerSize;

    private int width;

    private int height;

    private BitmapCompression bitCount;

    private Vi compression;

    private uint imageSize;

    private int xPelsPerMeter;

    private int yPelsPerMeter;

    private uint colorsUsed;

    private uint colorsImportant;

    #endregion

    #region Constructors

    public BitmapInfoHeader()
    {
        // A header built in code and written with WriteTo therefore carries the 40-byte length
        // without the caller setting it.
        this.HeaderSize(40u);
    }

    #endregion

    #region Public Methods

    public uint HeaderSize()
    {
        return headerSize;
    }

    public void HeaderSize(uint value)
    {
        headerSize = value;
    }

    public int Width()
    {
        return width;
    }

    public void Width(int value)
    {
        width = value;
    }

    public int Height()
    {
        return height;
    }

    public void Height(int value)
    {
        height = value;
    }

    /// <summary>
    /// ReadFields rejects any other value, so a header that reads without error keeps this field
    /// unchanged when it is written back.
    /// </summary>
    public ushort Planes()
    {
        return 1;
    }

    public BitmapCompression BitCount()
    {
        return bitCount;
    }

    public void BitCount(BitmapCompression value)
    {
        bitCount = value;
    }

    public Vi Compression()
    {
        return compression;
    }

    public void Compression(Vi value)
    {
        compression = value;
    }

    public uint ImageSize()
    {
        return imageSize;
    }

    public void ImageSize(uint value)
    {
        imageSize = value;
    }

    public int XPelsPerMeter()
    {
        return xPelsPerMeter;
    }

    public void XPelsPerMeter(int value)
    {
        xPelsPerMeter = value;
    }

    public int YPelsPerMeter()
    {
        return yPelsPerMeter;
    }

    public void YPelsPerMeter(int value)
    {
        yPelsPerMeter = value;
    }

    public uint ColorsUsed()
    {
        return colorsUsed;
    }

    public void ColorsUsed(uint value)
    {
        colorsUsed = value;
    }

    public uint ColorsImportant()
    {
        return colorsImportant;
    }

    public void ColorsImportant(uint value)
    {
        colorsImportant = value;
    }

    public override void ReadFrom(BinaryReader binaryReader)
    {
        // Passes readSize as true, so the first four bytes read are taken as HeaderSize.
        this.ReadFields(binaryReader, true);
    }

    /// <summary>
    /// With readSize false, the stream must already be positioned just past the size field, and
    /// HeaderSize keeps its previous value (40 on a new instance); the remaining 36 bytes are then
    /// read, and a stream that ends early makes the reader throw partway through.
    /// </summary>
    public void ReadFields(BinaryReader binaryReader, bool readSize)
    {
        if (readSize)
        {
            this.HeaderSize(binaryReader.ReadUInt32());
        }

        this.Width(binaryReader.ReadInt32());
        this.Height(binaryReader.ReadInt32());

        // A planes value other than 1 stops the read with BX; the size, width and height read
        // before this check stay set on the object.
        if (binaryReader.ReadUInt16() != this.Planes())
        {
            throw new BX(StringTable.Z(-1807009945));
        }

        // The 16-bit value goes straight into the BitmapCompression enum and the next 32-bit value
        // into Vi; these casts do not check that the number names a defined member.
        this.BitCount((BitmapCompression)binaryReader.ReadUInt16());
        this.Compression((Vi)binaryReader.ReadUInt32());
        this.ImageSize(binaryReader.ReadUInt32());
        this.XPelsPerMeter(binaryReader.ReadInt32());
        this.YPelsPerMeter(binaryReader.ReadInt32());
        this.ColorsUsed(binaryReader.ReadUInt32());
        this.ColorsImportant(binaryReader.ReadUInt32());
    }

    public override void WriteTo(BinaryWriter binaryWriter)
    {
        binaryWriter.Write(this.HeaderSize());
        binaryWriter.Write(this.Width());
        binaryWriter.Write(this.Height());
        binaryWriter.Write(this.Planes());
        // Enum values are narrowed back to the same widths they were read with, 2 bytes and 4
        // bytes, so the written layout stays at 40 bytes.
        binaryWriter.Write((ushort)this.BitCount());
        binaryWriter.Write((uint)this.Compression());
        binaryWriter.Write(this.ImageSize());
        binaryWriter.Write(this.XPelsPerMeter());
        binaryWriter.Write(this.YPelsPerMeter());
        binaryWriter.Write(this.ColorsUsed());
        binaryWriter.Write(this.ColorsImportant());
    }

    public override void AppendDescription(StringBuilder builder)
    {
        // Base text comes first; each following line is a label from the string table followed by
        // that field's value, with Planes always shown as 1.
        base.AppendDescription(builder);
        builder.AppendLine(StringTable.Z(-1807010035) + this.HeaderSize());
        builder.AppendLine(StringTable.Z(-1807009873) + this.Width());
        builder.AppendLine(StringTable.Z(-1807009888) + this.Height());
        builder.AppendLine(StringTable.Z(-1807009796) + this.Planes());
        builder.AppendLine(StringTable.Z(-1807009927) + this.BitCount());
        builder.AppendLine(StringTable.Z(-1807010135) + this.Compression());
        builder.AppendLine(StringTable.Z(-1807010156) + this.ImageSize());
        builder.AppendLine(StringTable.Z(-1807010175) + this.XPelsPerMeter());
        builder.AppendLine(StringTable.Z(-1807010070) + this.YPelsPerMeter());
        builder.AppendLine(StringTable.Z(-1807010093) + this.ColorsUsed());
        builder.AppendLine(StringTable.Z(-1807010112) + this.ColorsImportant());
    }

    #endregion
}
