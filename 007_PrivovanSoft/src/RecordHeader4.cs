/*
 * Loads a header and a tag-keyed cookie table from one byte array, checks the header's fields
 * against constant tags, and exposes the table's shape entries as FontMetrics. The static
 * constructor turns embedded four-character strings into 32-bit tags once per process. Those tags
 * are used both for the header checks and as cookie keys. The class also carries static byte
 * helpers: big-endian and selectable-order integer readers, little-endian integer writers,
 * fixed-width hex formatters and a 16-bytes-per-row hex dump. Save writes the header first and
 * then the cookie table.
 */
using System;
using System.IO;
using System.Text;

internal abstract class RecordHeader4
{
    private static readonly string LineBreak;

    /// <summary>
    /// Set once in the static constructor. Parse compares header fields against ExpectedVersion,
    /// TagTwo, TagThree and TagSix. FontMetrics uses TagSeven through TagThirteen as cookie keys.
    /// </summary>
    public static readonly int ExpectedVersion;
    public static readonly int TagOne;
    public static readonly int TagTwo;
    public static readonly int TagThree;
    public static readonly int TagFour;
    public static readonly int TagFive;
    public static readonly int TagSix;
    public static readonly int TagSeven;
    public static readonly int TagEight;
    public static readonly int TagNine;
    public static readonly int TagTen;
    public static readonly int TagEleven;
    public static readonly int TagTwelve;
    public static readonly int TagThirteen;
    public static readonly int TagFourteen;
    public static readonly int TagFifteen;
    public static readonly int TagSixteen;
    private FileHeader3 header;
    private CookieTable cookies;
    private byte[] data;

    /// <summary>
    /// Parsing happens inside construction, so a rejected header makes the constructor throw
    /// LabelKey.
    /// </summary>
    protected internal RecordHeader4(ExtraChunkReader reader)
    {
        data = reader.XvFgZ();
        Parse(data);
    }

    /// <summary>
    /// Each tag is the int that ParseTag builds from an embedded string.
    /// </summary>
    static RecordHeader4()
    {
        LineBreak = Environment.NewLine;
        ExpectedVersion = ParseTag(EmbeddedStrings.GetString(-1352118354));
        TagOne = ParseTag(EmbeddedStrings.GetString(-1352118363));
        TagTwo = ParseTag(EmbeddedStrings.GetString(-1352118312));
        TagThree = ParseTag(EmbeddedStrings.GetString(-1352118321));
        TagFour = ParseTag(EmbeddedStrings.GetString(-1352118334));
        TagFive = ParseTag(EmbeddedStrings.GetString(-1352118279));
        TagSix = ParseTag(EmbeddedStrings.GetString(-1352118292));
        TagSeven = ParseTag(EmbeddedStrings.GetString(-1352118301));
        TagEight = ParseTag(EmbeddedStrings.GetString(-1352118762));
        TagNine = ParseTag(EmbeddedStrings.GetString(-1352118771));
        TagTen = ParseTag(EmbeddedStrings.GetString(-1352118784));
        TagEleven = ParseTag(EmbeddedStrings.GetString(-1352118729));
        TagTwelve = ParseTag(EmbeddedStrings.GetString(-1352118742));
        TagThirteen = ParseTag(EmbeddedStrings.GetString(-1352118751));
        TagFourteen = ParseTag(EmbeddedStrings.GetString(-1352118700));
        TagFifteen = ParseTag(EmbeddedStrings.GetString(-1352118709));
        TagSixteen = ParseTag(EmbeddedStrings.GetString(-1352036194));
    }

    private int GetChecksum() => header.Checksum;

    private int GetModeCode() => header.ModeCode;

    private int GetFlagBits() => header.FlagBits;

    public virtual FileHeader3 GetHeader() => header;

    public virtual CookieTable GetCookieTable() => cookies;

    /// <summary>
    /// Reads the first four UTF-8 bytes big-endian, so a text such as "abcd" gives 0x61626364.
    /// </summary>
    public static int ToFourCC(string text) => ReadBigEndianInt32(ByteHelper.EncodeUtf8(text), 0);

    /// <summary>
    /// Reads three consecutive big-endian 32-bit values at offset, offset + 4 and offset + 8. That
    /// is 12 bytes in all.
    /// </summary>
    public static Fixed16Triple ReadRange(byte[] data, int offset)
    {
        var first = ReadBigEndianInt32(data, offset);
        var second = ReadBigEndianInt32(data, offset + 4);
        var third = ReadBigEndianInt32(data, offset + 8);
        return new Fixed16Triple(first, second, third);
    }

    /// <summary>
    /// Copies four raw bytes without any byte-order conversion.
    /// </summary>
    public static Tag2 ReadTag(byte[] data, int offset)
    {
        var num1 = data[offset];
        var num2 = data[offset + 1];
        var num3 = data[offset + 2];
        var num4 = data[offset + 3];
        return new Tag2(num1, num2, num3, num4);
    }

    /// <summary>
    /// Reads six consecutive big-endian 16-bit values. That is 12 bytes starting at offset.
    /// </summary>
    public static ShortHeader ReadBounds(byte[] data, int offset)
    {
        var int16 = ReadBigEndianInt16(data, offset);
        var int16_1 = ReadBigEndianInt16(data, offset + 2);
        var int16_2 = ReadBigEndianInt16(data, offset + 4);
        var int16_3 = ReadBigEndianInt16(data, offset + 6);
        var int16_4 = ReadBigEndianInt16(data, offset + 8);
        var int16_5 = ReadBigEndianInt16(data, offset + 10);
        return new ShortHeader(int16, int16_1, int16_2, int16_3, int16_4, int16_5);
    }

    /// <summary>
    /// With reversed set, the length bytes are copied from last to first, so source bytes A B C
    /// come out as C B A before conversion to characters.
    /// </summary>
    public static string ReadReversedString(byte[] data, int offset, int length, bool reversed)
    {
        var bytes = new byte[length];
        var step = reversed ? -1 : 1;
        var start = reversed ? offset + length - 1 : offset;
        var index1 = 0;
        var index2 = start;
        for (; index1 < length; ++index1)
        {
            bytes[index1] = data[index2];
            index2 += step;
        }
        return new string(ByteHelper.ToCharsFromBytes(bytes));
    }

    /// <summary>
    /// Bytes 0x12 0x34 give 0x1234 in big-endian order and 0x3412 when littleEndian is true.
    /// </summary>
    public static short ReadInt16(byte[] data, int offset, bool littleEndian)
    {
        var num1 = data[offset] & byte.MaxValue;
        var num2 = data[offset + 1] & byte.MaxValue;
        return (short)(littleEndian ? num2 << 8 | num1 : num1 << 8 | num2);
    }

    public static short ReadBigEndianInt16(byte[] data, int offset)
    {
        var num1 = data[offset] & byte.MaxValue;
        var num2 = data[offset + 1] & byte.MaxValue;
        return (short)(num1 << 8 | num2);
    }

    public static byte[] IntToBytes(int value) => WriteInt(value, new byte[4]);

    /// <summary>
    /// Writes the value least significant byte first, so 0x01020304 becomes 04 03 02 01. A null
    /// buffer is replaced by a new 4-byte array, and a supplied buffer needs at least 4 bytes.
    /// </summary>
    public static byte[] WriteInt(int value, byte[] buffer)
    {
        if (buffer == null)
            buffer = new byte[4];
        for (var index = 0; index < 4; ++index)
        {
            buffer[index] = (byte)value;
            value >>= 8;
        }
        return buffer;
    }

    public static byte[] LongToBytes(long value) => WriteLong(value, new byte[8]);

    /// <summary>
    /// Same little-endian layout as WriteInt, over 8 bytes.
    /// </summary>
    public static byte[] WriteLong(long value, byte[] buffer)
    {
        if (buffer == null)
            buffer = new byte[8];
        for (var index = 0; index < 8; ++index)
        {
            buffer[index] = (byte)value;
            value >>= 8;
        }
        return buffer;
    }

    /// <summary>
    /// Masking each half with 0xFFFF keeps a negative 16-bit value from sign-extending into the
    /// upper bits. In big-endian order, bytes FF FF 00 01 give 0xFFFF0001. In little-endian order
    /// the second half becomes the high word.
    /// </summary>
    public static int ReadInt32Order(byte[] data, int offset, bool littleEndian)
    {
        var num1 = ReadInt16(data, offset, littleEndian) & ushort.MaxValue;
        var num2 = ReadInt16(data, offset + 2, littleEndian) & ushort.MaxValue;
        return !littleEndian ? num1 << 16 | num2 : num2 << 16 | num1;
    }

    public static int ReadBigEndianInt32(byte[] data, int offset)
    {
        var num1 = ReadBigEndianInt16(data, offset) & ushort.MaxValue;
        var num2 = ReadBigEndianInt16(data, offset + 2) & ushort.MaxValue;
        return num1 << 16 | num2;
    }

    /// <summary>
    /// The uint mask stops the low half from sign-extending over the high 32 bits.
    /// </summary>
    public static long ReadBigEndianInt64(byte[] data, int offset)
    {
        long num1 = ReadBigEndianInt32(data, offset) & uint.MaxValue;
        long num2 = ReadBigEndianInt32(data, offset + 4) & uint.MaxValue;
        return num1 << 32 | num2;
    }

    private void Parse(byte[] bytes)
    {
        // The header and the cookie table are both built from the same byte array.
        header = new FileHeader3(bytes);
        cookies = CookieTable.Load(bytes);
        // A header value equal to TagThree is still accepted by the check below, but it is first
        // reported through HandlerRegistry4.CurrentFormat().FMFgZ with code 2.
        if (GetChecksum() == TagThree)
        {
            var str = EmbeddedStrings.GetString(-1352118658);
            HandlerRegistry4.CurrentFormat().FMFgZ(2, str);
        }
        // The header is accepted only when FlagBits equals ExpectedVersion, Checksum is TagTwo or
        // TagThree, and ModeCode equals TagSix. Any other combination throws LabelKey.
        if (GetFlagBits() != ExpectedVersion || (GetChecksum() != TagTwo && GetChecksum() != TagThree || GetModeCode() != TagSix))
            throw new LabelKey();
    }

    public override string ToString()
    {
        // Combines an embedded prefix, the header and the cookie table on separate lines, then
        // closes with ']'.
        var stringBuilder1 = new StringBuilder(EmbeddedStrings.GetString(-1352119963));
        var stringBuilder2 = new StringBuilder();
        stringBuilder2.Append(LineBreak).Append(header);
        stringBuilder2.Append(LineBreak).Append(LineBreak).Append(cookies);
        stringBuilder1.Append(ExtraChunkReader.Z(EmbeddedStrings.GetString(-1352114549), stringBuilder2));
        return stringBuilder1.Append(']').ToString();
    }

    public static string ToHexByte(byte value)
    {
        // A byte is never negative, so every value below 16 gets the embedded prefix. The result
        // is then cut to its last two characters at most.
        var str = (value >= 0 && value < 16 ? EmbeddedStrings.GetString(-1352016283) : string.Empty) + Convert.ToString(value, 16);
        if (str.Length > 2)
            str = str.Substring(str.Length - 2);
        return str;
    }

    public static string ToHex16(short value)
    {
        string str;
        // The prefix is chosen by magnitude band. A negative short falls to the last branch, where
        // Convert.ToString gives its 16-bit two's-complement digits, so -1 becomes "ffff". The
        // result is then cut to the last four characters.
        if (value >= 0 && value < 16)
            str = EmbeddedStrings.GetString(-1352119920) + Convert.ToString(value, 16);
        else if (value >= 0 && value < 256)
            str = EmbeddedStrings.GetString(-1352119930) + Convert.ToString(value, 16);
        else if (value >= 0 && value < 4096)
            str = EmbeddedStrings.GetString(-1352016283) + Convert.ToString(value, 16);
        else
            str = Convert.ToString(value, 16) ?? string.Empty;
        if (str.Length > 4)
            str = str.Substring(str.Length - 4);
        return str;
    }

    public static string ToHex32(int value)
    {
        string str;
        // Seven bands choose an embedded prefix by how many hex digits the value has. Negative
        // values take the last branch and print as eight two's-complement digits. The result is
        // limited to eight characters.
        if (value >= 0 && value < 16)
            str = EmbeddedStrings.GetString(-1352119873) + Convert.ToString(value, 16);
        else if (value >= 0 && value < 256)
            str = EmbeddedStrings.GetString(-1352119887) + Convert.ToString(value, 16);
        else if (value >= 0 && value < 4096)
            str = EmbeddedStrings.GetString(-1352119902) + Convert.ToString(value, 16);
        else if (value >= 0 && value < 65536)
            str = EmbeddedStrings.GetString(-1352119850) + Convert.ToString(value, 16);
        else if (value >= 0 && value < 1048576)
            str = EmbeddedStrings.GetString(-1352119920) + Convert.ToString(value, 16);
        else if (value >= 0 && value < 16777216)
            str = EmbeddedStrings.GetString(-1352119930) + Convert.ToString(value, 16);
        else if (value >= 0 && value < 268435456)
            str = EmbeddedStrings.GetString(-1352016283) + Convert.ToString(value, 16);
        else
            str = Convert.ToString(value, 16) ?? string.Empty;
        if (str.Length > 8)
            str = str.Substring(str.Length - 8);
        return str;
    }

    public static string FormatHexDump(byte[] data)
    {
        var result = new StringBuilder();
        StringBuilder hexPart;
        StringBuilder textPart;
        StringBuilder offsetPart;
        byte value;
        // Full 16-byte rows are written first, followed by one more row for the leftover bytes.
        // That last row is written even when there are no leftover bytes, including for an empty
        // array.
        var bytesPerRow = 16;
        var rowCount = data.Length / bytesPerRow;
        var remainder = data.Length % bytesPerRow;
        var offsetBytes = new byte[8];
        var position = 0;
        var row = 0;
        for (; row < rowCount; ++row)
        {
            hexPart = new StringBuilder();
            textPart = new StringBuilder();
            for (var index = 0; index < 8; ++index)
                offsetBytes[index] = 0;
            // The row's start offset in hex is written right-aligned into an 8-byte buffer whose
            // unused leading bytes stay zero. Row 1 writes "10" into the last two positions.
            var digits = Encoding.ASCII.GetBytes(Convert.ToString(row * 16, 16));
            var target = offsetBytes.Length - digits.Length;
            for (var index = 0; index < digits.Length; ++index)
            {
                offsetBytes[target] = digits[index];
                ++target;
            }
            offsetPart = new StringBuilder(new string(ByteHelper.ToCharsFromBytes(offsetBytes)));
            for (var column = 0; column < bytesPerRow; ++column)
            {
                value = data[position++];
                // A separator string follows every second byte. In the text column, only letters,
                // '$' and '_' are shown as themselves and every other byte prints as '.'.
                hexPart.Append(ToHexByte(value)).Append(position % 2 == 0 ? EmbeddedStrings.GetString(-1352011435) : string.Empty);
                if (char.IsLetter((char)value) || value == '$' || value == '_')
                    textPart.Append((char)value);
                else
                    textPart.Append('.');
            }
            result.Append(offsetPart).Append(EmbeddedStrings.GetString(-1352119859)).Append(hexPart).Append(EmbeddedStrings.GetString(-1352119872)).Append(textPart).Append(LineBreak);
        }
        hexPart = new StringBuilder();
        textPart = new StringBuilder();
        for (var index = 0; index < 8; ++index)
            offsetBytes[index] = 0;
        // Here row equals the number of full rows, so the last row's offset follows on from the
        // final full row. For example, 20 bytes give one full row and a last row at 0x10 with 4
        // bytes.
        var lastDigits = Encoding.ASCII.GetBytes(Convert.ToString(row * 16, 16));
        var lastTarget = offsetBytes.Length - lastDigits.Length;
        for (var index = 0; index < lastDigits.Length; ++index)
        {
            offsetBytes[lastTarget] = lastDigits[index];
            ++lastTarget;
        }
        offsetPart = new StringBuilder(Encoding.ASCII.GetString(offsetBytes));
        for (var column = 0; column < remainder; ++column)
        {
            value = data[position++];
            hexPart.Append(ToHexByte(value)).Append(position % 2 == 0 ? EmbeddedStrings.GetString(-1352011435) : string.Empty);
            if (char.IsLetter((char)value) || value == '$' || value == '_')
                textPart.Append((char)value);
            else
                textPart.Append('.');
        }
        // Fills the unused columns of the last row with an embedded string so its text column
        // lines up with the full rows.
        for (var column = remainder; column < bytesPerRow; ++column)
            hexPart.Append(EmbeddedStrings.GetString(-1352114549)).Append(column % 2 == 0 ? EmbeddedStrings.GetString(-1352011435) : string.Empty);
        result.Append(offsetPart).Append(EmbeddedStrings.GetString(-1352119859)).Append(hexPart).Append(EmbeddedStrings.GetString(-1352119872)).Append(textPart).Append(LineBreak);
        return result.ToString();
    }

    public virtual FontMetrics FontMetrics()
    {
        // A single shape under TagSeven is preferred. If it is missing, the TagEleven shape is
        // required, together with the TagTwelve and TagThirteen shapes and the three bounds under
        // TagEight to TagTen. If neither key yields a value, LabelKey is thrown. An entry of the
        // wrong type makes the cast throw.
        var shape = (ArrayShape)cookies[TagSeven];
        if (shape != null)
            return global::FontMetrics.Z(shape);
        var firstShape = (ArrayShape)cookies[TagEleven];
        if (firstShape != null)
        {
            var secondShape = (ArrayShape)cookies[TagTwelve];
            var thirdShape = (ArrayShape)cookies[TagThirteen];
            var firstBounds = (PdfBoundsValue)cookies[TagEight];
            var secondBounds = (PdfBoundsValue)cookies[TagNine];
            var thirdBounds = (PdfBoundsValue)cookies[TagTen];
            return global::FontMetrics.Z(firstShape, secondShape, thirdShape, firstBounds, secondBounds, thirdBounds);
        }
        throw new LabelKey(EmbeddedStrings.GetString(-1352119818));
    }

    public virtual void Save(FileStream stream)
    {
        // The header is written before the cookie table, the same order in which Parse reads them.
        GetHeader().Save(stream);
        GetCookieTable().Save(stream);
    }

    /// <summary>
    /// Reverses the ASCII bytes before BitConverter reads them. For a four-character string on a
    /// little-endian machine, this gives the same big-endian value as ToFourCC.
    /// </summary>
    private static int ParseTag(string text)
    {
        var bytes = Encoding.ASCII.GetBytes(text);
        Array.Reverse(bytes);
        return BitConverter.ToInt32(bytes, 0);
    }
}
