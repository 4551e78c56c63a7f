/*
 * Models chunks identified by four-character ASCII tags stored as ints. The static constructor
 * turns each tag string into its int once. Create reads the int at the start of a payload, builds
 * the subclass for that tag and throws for unknown tags. GetCodeName and GetTypeName turn codes
 * back into their tag strings, falling back to a fixed string when nothing matches. Each instance
 * keeps the caller's payload array, a range in it and the leading int, and ToString names both the
 * type code and that leading int.
 */
using System;
using System.Linq;
using System.Text;

internal abstract class FourCcChunk
{
    /// <summary>
    /// Kind codes are compared only with a type code, in GetTypeName. Create never uses them.
    /// </summary>
    private static readonly int kindCode01;

    private static readonly int kindCode02;

    private static readonly int kindCode03;

    private static readonly int kindCode04;

    private static readonly int kindCode05;

    private static readonly int kindCode06;

    private static readonly int kindCode07;

    private static readonly int kindCode08;

    private static readonly int kindCode09;

    private static readonly int kindCode10;

    private static readonly int kindCode11;

    private static readonly int kindCode12;

    private static readonly int kindCode13;

    private static readonly int kindCode14;

    /// <summary>
    /// Chunk codes are compared with the int at the start of a payload, by both Create and
    /// GetCodeName.
    /// </summary>
    private static readonly int chunkCode01;

    private static readonly int chunkCode02;

    private static readonly int chunkCode03;

    private static readonly int chunkCode04;

    private static readonly int chunkCode05;

    private static readonly int chunkCode06;

    private static readonly int chunkCode07;

    private static readonly int chunkCode08;

    private static readonly int chunkCode09;

    private static readonly int chunkCode10;

    public int TypeCode;

    public int Checksum;

    /// <summary>
    /// The caller's array itself is stored, not a copy. PayloadOffset and PayloadLength mark this
    /// chunk's range inside it.
    /// </summary>
    public byte[] Payload;

    public int PayloadOffset;

    public int PayloadLength;

    protected internal FourCcChunk(int typeCode, byte[] payload, int offset, int length)
    {
        TypeCode = typeCode;
        Payload = payload;
        PayloadOffset = offset;
        PayloadLength = length;
        // The payload needs at least four bytes from offset. The value read here is the same one
        // Create dispatched on, which is why ToString hands Checksum to GetCodeName.
        Checksum = RecordHeader4.ReadBigEndianInt32(payload, offset);
    }

    static FourCcChunk()
    {
        // The codes depend only on fixed strings, so they are set once before any member is used.
        // The name lookups return those same strings for a matching code.
        kindCode01 = ToCode(EmbeddedStrings.GetString(-1352118700));
        kindCode02 = ToCode(EmbeddedStrings.GetString(-1352036194));
        kindCode03 = ToCode(EmbeddedStrings.GetString(-1352118709));
        kindCode04 = ToCode(EmbeddedStrings.GetString(-1352124872));
        kindCode05 = ToCode(EmbeddedStrings.GetString(-1352118762));
        kindCode06 = ToCode(EmbeddedStrings.GetString(-1352118771));
        kindCode07 = ToCode(EmbeddedStrings.GetString(-1352118784));
        kindCode08 = ToCode(EmbeddedStrings.GetString(-1352124881));
        kindCode09 = ToCode(EmbeddedStrings.GetString(-1352118729));
        kindCode10 = ToCode(EmbeddedStrings.GetString(-1352118742));
        kindCode11 = ToCode(EmbeddedStrings.GetString(-1352118751));
        kindCode12 = ToCode(EmbeddedStrings.GetString(-1352118301));
        kindCode13 = ToCode(EmbeddedStrings.GetString(-1352124894));
        kindCode14 = ToCode(EmbeddedStrings.GetString(-1352124839));
        chunkCode01 = ToCode(EmbeddedStrings.GetString(-1352036194));
        chunkCode02 = ToCode(EmbeddedStrings.GetString(-1352015407));
        chunkCode03 = ToCode(EmbeddedStrings.GetString(-1352124852));
        chunkCode04 = ToCode(EmbeddedStrings.GetString(-1352124861));
        chunkCode05 = ToCode(EmbeddedStrings.GetString(-1352118292));
        chunkCode06 = ToCode(EmbeddedStrings.GetString(-1352124810));
        chunkCode07 = ToCode(EmbeddedStrings.GetString(-1352124819));
        chunkCode08 = ToCode(EmbeddedStrings.GetString(-1352124832));
        chunkCode09 = ToCode(EmbeddedStrings.GetString(-1352124777));
        chunkCode10 = ToCode(EmbeddedStrings.GetString(-1352025426));
    }

    /// <summary>
    /// Tests the chunk codes in order and returns the tag string of the first match. A code with no
    /// match gets a fixed fallback string.
    /// </summary>
    public static string GetCodeName(int code)
    {
        if (code == FourCcChunk.chunkCode01)
        {
            return EmbeddedStrings.GetString(-1352036194);
        }
        if (code == FourCcChunk.chunkCode02)
        {
            return EmbeddedStrings.GetString(-1352015407);
        }
        if (code == FourCcChunk.chunkCode03)
        {
            return EmbeddedStrings.GetString(-1352124852);
        }
        if (code == FourCcChunk.chunkCode04)
        {
            return EmbeddedStrings.GetString(-1352124861);
        }
        if (code == FourCcChunk.chunkCode05)
        {
            return EmbeddedStrings.GetString(-1352118292);
        }
        if (code == FourCcChunk.chunkCode06)
        {
            return EmbeddedStrings.GetString(-1352124810);
        }
        if (code == FourCcChunk.chunkCode07)
        {
            return EmbeddedStrings.GetString(-1352124819);
        }
        if (code == FourCcChunk.chunkCode08)
        {
            return EmbeddedStrings.GetString(-1352124832);
        }
        if (code == FourCcChunk.chunkCode09)
        {
            return EmbeddedStrings.GetString(-1352124777);
        }
        if (code == FourCcChunk.chunkCode10)
        {
            return EmbeddedStrings.GetString(-1352025426);
        }
        return EmbeddedStrings.GetString(-1352124790);
    }

    /// <summary>
    /// Same pattern over the kind codes, with its own fallback string.
    /// </summary>
    public static string GetTypeName(int code)
    {
        if (code == FourCcChunk.kindCode01)
        {
            return EmbeddedStrings.GetString(-1352118700);
        }
        if (code == FourCcChunk.kindCode02)
        {
            return EmbeddedStrings.GetString(-1352036194);
        }
        if (code == FourCcChunk.kindCode03)
        {
            return EmbeddedStrings.GetString(-1352118709);
        }
        if (code == FourCcChunk.kindCode04)
        {
            return EmbeddedStrings.GetString(-1352124872);
        }
        if (code == FourCcChunk.kindCode05)
        {
            return EmbeddedStrings.GetString(-1352118762);
        }
        if (code == FourCcChunk.kindCode06)
        {
            return EmbeddedStrings.GetString(-1352118771);
        }
        if (code == FourCcChunk.kindCode07)
        {
            return EmbeddedStrings.GetString(-1352118784);
        }
        if (code == FourCcChunk.kindCode09)
        {
            return EmbeddedStrings.GetString(-1352118729);
        }
        if (code == FourCcChunk.kindCode10)
        {
            return EmbeddedStrings.GetString(-1352118742);
        }
        if (code == FourCcChunk.kindCode11)
        {
            return EmbeddedStrings.GetString(-1352118751);
        }
        if (code == FourCcChunk.kindCode12)
        {
            return EmbeddedStrings.GetString(-1352118301);
        }
        if (code == FourCcChunk.kindCode13)
        {
            return EmbeddedStrings.GetString(-1352124894);
        }
        if (code == FourCcChunk.kindCode14)
        {
            return EmbeddedStrings.GetString(-1352124839);
        }
        return EmbeddedStrings.GetString(-1352124743);
    }

    /// <summary>
    /// The subclass is chosen by the payload's leading int, not by typeCode, which is only passed
    /// on. Every branch hands the same four arguments to its constructor.
    /// </summary>
    public static FourCcChunk Create(int typeCode, byte[] payload, int offset, int length)
    {
        int code = RecordHeader4.ReadBigEndianInt32(payload, offset);
        if (code == FourCcChunk.chunkCode01)
        {
            return new BinaryBlock(typeCode, payload, offset, length);
        }
        if (code == FourCcChunk.chunkCode02)
        {
            return new StringEntryRecord(typeCode, payload, offset, length);
        }
        if (code == FourCcChunk.chunkCode05)
        {
            return new PdfBoundsValue(typeCode, payload, offset, length);
        }
        if (code == FourCcChunk.chunkCode06)
        {
            return new No(typeCode, payload, offset, length);
        }
        if (code == FourCcChunk.chunkCode03)
        {
            return new ArrayShape(typeCode, payload, offset, length);
        }
        if (code == FourCcChunk.chunkCode04)
        {
            return new mo(typeCode, payload, offset, length);
        }
        if (code == FourCcChunk.chunkCode07)
        {
            return new RecordHeader5(typeCode, payload, offset, length);
        }
        if (code == FourCcChunk.chunkCode08)
        {
            return new PairRecord(typeCode, payload, offset, length);
        }
        if (code == FourCcChunk.chunkCode09)
        {
            return new Eo(typeCode, payload, offset, length);
        }
        if (code == FourCcChunk.chunkCode10)
        {
            return new PairRecord3(typeCode, payload, offset, length);
        }
        // The message carries the code both as text and as a number. BitConverter.GetBytes uses
        // machine byte order, so on a little-endian machine code 0x41424344 gives bytes 44 43 42
        // 41, which show as DCBA.
        throw new ArgumentException(EmbeddedStrings.GetString(-1352124767)
                                    + Encoding.ASCII.GetString(BitConverter.GetBytes(code))
                                    + EmbeddedStrings.GetString(-1352013637)
                                    + code.ToString()
                                    + EmbeddedStrings.GetString(-1352013645));
    }

    public override string ToString()
    {
        // Joins the kind-table name of TypeCode and the chunk-table name of Checksum with a fixed
        // separator.
        return FourCcChunk.GetTypeName(this.TypeCode) + EmbeddedStrings.GetString(-1352013753) + FourCcChunk.GetCodeName(this.Checksum);
    }

    /// <summary>
    /// Reverses the ASCII bytes before BitConverter.ToInt32 so that, on a little-endian machine,
    /// the first character lands in the high byte. For example, ABCD becomes bytes 44 43 42 41 and
    /// then the int 0x41424344. The text must yield at least four bytes, or ToInt32 throws; with
    /// more, only the last four characters count.
    /// </summary>
    private static int ToCode(string text)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(text);
        Array.Reverse<byte>(bytes);
        return BitConverter.ToInt32(bytes, 0);
    }
}
