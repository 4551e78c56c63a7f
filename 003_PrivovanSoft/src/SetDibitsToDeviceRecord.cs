/*
 * Reads an EMF SETDIBITSTODEVICE record: its header, destination and source-rectangle values, the
 * offsets and sizes of the bitmap info and pixel bits, a usage value and two further words, then
 * the bitmap itself when one is present. The record's start position is captured first because the
 * bitmap is built from the offsets together with that start.
 */
using System.IO;

[EmfRecord(y = EmfRecordType.EMR_SETDIBITSTODEVICE, b = true)]
internal sealed class SetDibitsToDeviceRecord : EmfRecordBase
{
    #region Fields

    /// <summary>
    /// Stream position of the record's first byte, passed with the offsets when the bitmap is
    /// built.
    /// </summary>
    private long startOffset;

    private RecordHeader header;

    private int xDest;

    private int yDest;

    private int xSrc;

    private int ySrc;

    private int cxSrc;

    private int cySrc;

    private uint bmiOffset;

    private uint bmiSize;

    private uint bitsOffset;

    private uint bitsSize;

    private RecordMode2 usage;

    private uint reservedA;

    private uint reservedB;

    /// <summary>
    /// Stays null unless the record declares a non-zero BmiSize.
    /// </summary>
    private DibBitmap bits;

    #endregion

    #region Constructors

    public SetDibitsToDeviceRecord()
    {
        // Created up front because ReadFields fills the existing header in place rather than
        // assigning a new one.
        this.Header(new RecordHeader());
    }

    #endregion

    #region Public Methods

    public long StartOffset()
    {
        return this.startOffset;
    }

    public void StartOffset(long value)
    {
        this.startOffset = value;
    }

    public RecordHeader Header()
    {
        return this.header;
    }

    public void Header(RecordHeader value)
    {
        this.header = value;
    }

    public int XDest()
    {
        return this.xDest;
    }

    public void XDest(int value)
    {
        this.xDest = value;
    }

    public int YDest()
    {
        return this.yDest;
    }

    public void YDest(int value)
    {
        this.yDest = value;
    }

    public int XSrc()
    {
        return this.xSrc;
    }

    public void XSrc(int value)
    {
        this.xSrc = value;
    }

    public int YSrc()
    {
        return this.ySrc;
    }

    public void YSrc(int value)
    {
        this.ySrc = value;
    }

    public int CxSrc()
    {
        return this.cxSrc;
    }

    public void CxSrc(int value)
    {
        this.cxSrc = value;
    }

    public int CySrc()
    {
        return this.cySrc;
    }

    public void CySrc(int value)
    {
        this.cySrc = value;
    }

    public uint BmiOffset()
    {
        return this.bmiOffset;
    }

    public void BmiOffset(uint value)
    {
        this.bmiOffset = value;
    }

    public uint BmiSize()
    {
        return this.bmiSize;
    }

    public void BmiSize(uint value)
    {
        this.bmiSize = value;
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

    public RecordMode2 Usage()
    {
        return this.usage;
    }

    public void Usage(RecordMode2 value)
    {
        this.usage = value;
    }

    public uint ReservedA()
    {
        return this.reservedA;
    }

    public void ReservedA(uint value)
    {
        this.reservedA = value;
    }

    public uint ReservedB()
    {
        return this.reservedB;
    }

    public void ReservedB(uint value)
    {
        this.reservedB = value;
    }

    public DibBitmap Bits()
    {
        return this.bits;
    }

    public void Bits(DibBitmap value)
    {
        this.bits = value;
    }

    public override void ReadFields(BinaryReader binaryReader)
    {
        // Steps back 8 bytes because the record's type and size words have already been consumed
        // when this runs; a record whose fields start at position 1008 therefore gets StartOffset
        // 1000.
        this.StartOffset(binaryReader.BaseStream.Position - 8L);
        this.Header().ReadFields(binaryReader);
        // After the header, thirteen 4-byte values follow in fixed order, 52 bytes in all;
        // reordering these lines would shift every later field.
        this.XDest(binaryReader.ReadInt32());
        this.YDest(binaryReader.ReadInt32());
        this.XSrc(binaryReader.ReadInt32());
        this.YSrc(binaryReader.ReadInt32());
        this.CxSrc(binaryReader.ReadInt32());
        this.CySrc(binaryReader.ReadInt32());
        this.BmiOffset(binaryReader.ReadUInt32());
        this.BmiSize(binaryReader.ReadUInt32());
        this.BitsOffset(binaryReader.ReadUInt32());
        this.BitsSize(binaryReader.ReadUInt32());
        this.Usage((RecordMode2)binaryReader.ReadInt32());
        this.ReservedA(binaryReader.ReadUInt32());
        this.ReservedB(binaryReader.ReadUInt32());
        // A zero BmiSize means no bitmap is read and Bits stays null; otherwise the bitmap is
        // built from both offset and size pairs plus StartOffset, and its pixel data is read from
        // the same reader.
        if (this.BmiSize() != 0u)
        {
            this.Bits(new DibBitmap(this.BmiOffset(), this.BmiSize(), this.BitsOffset(), this.BitsSize(), this.StartOffset()));
            this.Bits().ReadPixelData(binaryReader);
        }
    }

    #endregion
}
