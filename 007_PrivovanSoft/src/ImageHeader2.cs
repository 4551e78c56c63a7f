/*
 * Holds a versioned binary header and fills it from a stream in a fixed field order. Two bounds
 * records and two body records are read in place among the scalar fields. The version read from
 * the stream decides how many trailing fields follow the body records.
 */
using System.IO;

internal sealed class ImageHeader2 : RecordData
{
    private RecordType palette;

    private uint version;

    private BoundsRecord2 firstBlock;

    private BoundsRecord2 secondBlock;

    private ushort flags;

    private ushort itemCount;

    /// <summary>
    /// Read as a raw 32-bit integer and cast to nq. An enum cast does not validate, so values
    /// outside the declared members are kept as they are.
    /// </summary>
    private nq kind;

    private uint width;

    private uint height;

    private uint offsetX;

    private uint offsetY;

    private BodyRecord thirdBlock;

    private BodyRecord fourthBlock;

    private uint extraA;

    private uint extraB;

    private uint extraC;

    private uint extraD;

    private uint extraE;

    private uint extraF;

    private uint extraG;

    /// <summary>
    /// ReadFrom fills the nested records in place rather than creating them, so they must exist
    /// before it runs.
    /// </summary>
    public ImageHeader2()
        : base()
    {
        // Version 88 is the highest value that skips the optional tail. ReadFrom overwrites it
        // from the stream in any case.
        Version(88u);
        FirstBlock(new BoundsRecord2());
        SecondBlock(new BoundsRecord2());
        ThirdBlock(new BodyRecord());
        FourthBlock(new BodyRecord());
    }

    public RecordType Palette()
    {
        return palette;
    }

    public void Palette(RecordType value)
    {
        palette = value;
    }

    public uint Version()
    {
        return version;
    }

    public void Version(uint value)
    {
        version = value;
    }

    public BoundsRecord2 FirstBlock()
    {
        return firstBlock;
    }

    public void FirstBlock(BoundsRecord2 value)
    {
        firstBlock = value;
    }

    public BoundsRecord2 SecondBlock()
    {
        return secondBlock;
    }

    public void SecondBlock(BoundsRecord2 value)
    {
        secondBlock = value;
    }

    public ushort Flags()
    {
        return flags;
    }

    public void Flags(ushort value)
    {
        flags = value;
    }

    public ushort ItemCount()
    {
        return itemCount;
    }

    public void ItemCount(ushort value)
    {
        itemCount = value;
    }

    public nq Kind()
    {
        return kind;
    }

    public void Kind(nq value)
    {
        kind = value;
    }

    public uint Width()
    {
        return width;
    }

    public void Width(uint value)
    {
        width = value;
    }

    public uint Height()
    {
        return height;
    }

    public void Height(uint value)
    {
        height = value;
    }

    public uint OffsetX()
    {
        return offsetX;
    }

    public void OffsetX(uint value)
    {
        offsetX = value;
    }

    public uint OffsetY()
    {
        return offsetY;
    }

    public void OffsetY(uint value)
    {
        offsetY = value;
    }

    public BodyRecord ThirdBlock()
    {
        return thirdBlock;
    }

    public void ThirdBlock(BodyRecord value)
    {
        thirdBlock = value;
    }

    public BodyRecord FourthBlock()
    {
        return fourthBlock;
    }

    public void FourthBlock(BodyRecord value)
    {
        fourthBlock = value;
    }

    public uint ExtraA()
    {
        return extraA;
    }

    public void ExtraA(uint value)
    {
        extraA = value;
    }

    public uint ExtraB()
    {
        return extraB;
    }

    public void ExtraB(uint value)
    {
        extraB = value;
    }

    public uint ExtraC()
    {
        return extraC;
    }

    public void ExtraC(uint value)
    {
        extraC = value;
    }

    public uint ExtraD()
    {
        return extraD;
    }

    public void ExtraD(uint value)
    {
        extraD = value;
    }

    public uint ExtraE()
    {
        return extraE;
    }

    public void ExtraE(uint value)
    {
        extraE = value;
    }

    public uint ExtraF()
    {
        return extraF;
    }

    public void ExtraF(uint value)
    {
        extraF = value;
    }

    public uint ExtraG()
    {
        return extraG;
    }

    public void ExtraG(uint value)
    {
        extraG = value;
    }

    /// <summary>
    /// The stream order differs from declaration order: ExtraF and ExtraG sit between Width and
    /// Flags, and Height follows ItemCount. Moving any read shifts every field after it.
    /// </summary>
    public void ReadFrom(BinaryReader br)
    {
        Version(br.ReadUInt32());
        FirstBlock().ReadFrom(br);
        SecondBlock().ReadFrom(br);
        Kind((nq)br.ReadInt32());
        Width(br.ReadUInt32());
        ExtraF(br.ReadUInt32());
        ExtraG(br.ReadUInt32());
        Flags(br.ReadUInt16());
        ItemCount(br.ReadUInt16());
        Height(br.ReadUInt32());
        OffsetX(br.ReadUInt32());
        OffsetY(br.ReadUInt32());
        // Before this point 68 bytes have been consumed. That is 4 for version, 32 for the two
        // bounds records, 4 for kind, 12 for Width, ExtraF and ExtraG, 4 for Flags and ItemCount,
        // and 12 for Height and the offsets.
        ThirdBlock().ReadFrom(br);
        FourthBlock().ReadFrom(br);
        // The version gates the tail. A version of 88 or less reads nothing more, 89 to 100 reads
        // ExtraA through ExtraC (12 bytes), and above 100 also reads ExtraD and ExtraE (20 bytes
        // in all). Version 101, for example, consumes all five fields.
        if (Version() > 88)
        {
            ExtraA(br.ReadUInt32());
            ExtraB(br.ReadUInt32());
            ExtraC(br.ReadUInt32());
            if (Version() > 100)
            {
                ExtraD(br.ReadUInt32());
                ExtraE(br.ReadUInt32());
            }
        }
    }
}
