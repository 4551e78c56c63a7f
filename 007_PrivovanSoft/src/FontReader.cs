/*
 * Reads a TrueType-style font from a stream and rewrites it as new in-memory fonts. Load calls the
 * factory, and ParseTables fills tableDirectory with every table's offset, length and checksum
 * before ReadNameTable and ReadHeaderTables use it. Character maps, glyph bounds, advance widths
 * and kerning are read either at once (loadMetrics) or on first use through EnsureLoaded, which
 * opens a fresh stream under a lock. Metric getters turn raw font units into em fractions by
 * dividing by UnitsPerEm. BuildStream, BuildFontWithName and SubsetGlyphs lay out a table
 * directory plus 4-byte-aligned table data in a byte buffer, and the last two reload that buffer
 * through Load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

internal sealed partial class FontReader
{
    /// <summary>
    /// Lock object for EnsureLoaded, so concurrent first calls open the stream and read the lazily
    /// loaded tables only once.
    /// </summary>
    private readonly object syncRoot = new object();
    /// <summary>
    /// Called again each time data is needed: by Load, EnsureLoaded, BuildStream, BuildFontWithName
    /// and SubsetGlyphs. Each returned stream must be seekable, because table offsets are applied
    /// with SeekOrigin.Begin and so are absolute positions in that stream.
    /// </summary>
    private readonly Func<Stream> streamFactory;
    /// <summary>
    /// Maps each four-character ASCII tag to an int[3]: [0] is the table's offset, [1] its length
    /// and [2] its checksum. ParseTables fills it, and all readers and writers depend on that
    /// layout.
    /// </summary>
    private readonly Dictionary<string, int[]> tableDirectory;

    private readonly HeadTable headTable;
    private readonly HorizontalHeaderTable horizontalHeaderTable;
    private readonly Os2Table os2Table;
    /// <summary>
    /// Resolved on the first GetCharacterMap call through CreateCharacterMap and
    /// SelectCharacterMap, which can trigger EnsureLoaded. The default Lazy mode runs the factory
    /// once even when threads race.
    /// </summary>
    private readonly Lazy<IntKeyHashMap> lazyCharacterMap;

    /// <summary>
    /// Fixed tag list, and its order, used by SubsetGlyphs. Tables not in this list are left out of
    /// a subset, and the list order sets both the directory order and the data layout of the subset
    /// buffer.
    /// </summary>
    private static readonly string[] KnownTables = {
        EmbeddedStrings.GetString(-1351911996),
        EmbeddedStrings.GetString(-1351911941),
        EmbeddedStrings.GetString(-1351911954),
        EmbeddedStrings.GetString(-1352034915),
        EmbeddedStrings.GetString(-1351911963),
        EmbeddedStrings.GetString(-1351912424),
        EmbeddedStrings.GetString(-1351912433),
        EmbeddedStrings.GetString(-1351912446),
        EmbeddedStrings.GetString(-1351912391),
        EmbeddedStrings.GetString(-1351912404),
        EmbeddedStrings.GetString(-1351912413),
    };

    private string preferredFamily;
    private String familyName;
    private String subfamilyName;
    private String fullName;
    private Uri sourceUri;

    private double[] advanceWidths;
    /// <summary>
    /// Stays null until ReadCharacterMaps runs, and EnsureLoaded uses that null as its "not loaded
    /// yet" test. Keys are HashCombiner.Combine of a platform ID and an encoding ID, computed the
    /// same way in GetCharacterMapByPlatform.
    /// </summary>
    private Dictionary<int, IntKeyHashMap> characterMaps;
    /// <summary>
    /// Key is the left and right glyph pair read as one 32-bit value, (left &lt;&lt; 16) + right.
    /// The value is already divided by UnitsPerEm.
    /// </summary>
    private Dictionary<int, double> kerningAdjustments;
    /// <summary>
    /// One entry per glyph, holding {xMin, yMin, xMax, yMax} in em units. An entry is null for an
    /// empty glyph, and also for glyphs after the point where ReadGlyphBounds stops on a decreasing
    /// offset.
    /// </summary>
    private double[][] glyphBounds;
    private bool isSymbolFont;
    private bool isItalic;
    private bool isBold;
    /// <summary>
    /// Raw font-unit values read from the optional table at the end of ReadHeaderTables. They stay
    /// 0 when that table is absent.
    /// </summary>
    private int underlinePositionRaw;
    private int underlineThicknessRaw;
    private double italicAngleValue;
    /// <summary>
    /// Set only by ParseTables, when the stream's first 32-bit value matches a fixed constant.
    /// </summary>
    private bool useTypoMetricsOverride;

    /// <summary>
    /// Stores the factory and URI and sets empty names without touching the stream. Load must call
    /// ParseTables before the metric getters return meaningful values.
    /// </summary>
    private FontReader(Func<Stream> factory, Uri uri)
    {
        streamFactory = factory;
        tableDirectory = new Dictionary<string, int[]>();
        headTable = new HeadTable();
        horizontalHeaderTable = new HorizontalHeaderTable();
        os2Table = new Os2Table();
        // The lambda defers map selection, so building a reader does not force the character maps
        // to be read.
        lazyCharacterMap = new Lazy<IntKeyHashMap>(() => CreateCharacterMap());

        SetPreferredFamily(string.Empty);
        FamilyName(string.Empty);
        SetSubfamilyName(string.Empty);
        SetFullName(string.Empty);
        SetSourceUri(uri);
    }

    /// <summary>
    /// Builds the error thrown when a required table tag is absent, with the tag placed between two
    /// fixed message parts. Load catches it and returns null.
    /// </summary>
    private IOException CreateException(string tableName)
    {
        return new IOException(
            EmbeddedStrings.GetString(-1351912362)
                + tableName
            + EmbeddedStrings.GetString(-1351912326));
    }

    /// <summary>
    /// Big-endian 16-bit read. ReadByte returns -1 at end of stream, so ORing the two results is
    /// negative if either byte is missing. Bytes 0x00, 0x41 give (0 &lt;&lt; 8) + 65 = 'A'.
    /// </summary>
    private static char ReadChar(Stream stream)
    {
        int high = stream.ReadByte();
        int low = stream.ReadByte();
        if ((high | low) < 0)
            throw new EndOfStreamException();
        return (char)((high << 8) + low);
    }
    private static int ReadUInt8(Stream stream)
    {
        int value = stream.ReadByte();
        if (value < 0)
            throw new EndOfStreamException();
        return value;
    }
    /// <summary>
    /// The short cast wraps the unsigned result, so bytes 0xFF, 0xFE (65534) become -2.
    /// </summary>
    private static short ReadInt16(Stream stream)
    {
        int high = stream.ReadByte();
        int low = stream.ReadByte();
        if ((high | low) < 0)
            throw new EndOfStreamException();
        return (short)((high << 8) + low);
    }
    /// <summary>
    /// Same read as ReadInt16 but without the cast, giving 0 to 65535.
    /// </summary>
    private static int ReadUInt16(Stream stream)
    {
        int high = stream.ReadByte();
        int low = stream.ReadByte();
        if ((high | low) < 0)
            throw new EndOfStreamException();
        return (high << 8) + low;
    }
    /// <summary>
    /// Shifting b1 into the top byte sets the sign bit when b1 is 128 or more, so four 0xFF bytes
    /// give -1. This makes the result a signed big-endian value.
    /// </summary>
    private static int ReadInt32(Stream stream)
    {
        int b1 = stream.ReadByte();
        int b2 = stream.ReadByte();
        int b3 = stream.ReadByte();
        int b4 = stream.ReadByte();
        if ((b1 | b2 | b3 | b4) < 0)
            throw new EndOfStreamException();
        return (b1 << 24) + (b2 << 16) + (b3 << 8) + b4;
    }
    /// <summary>
    /// Consumes two 32-bit reads, eight bytes in all. The first value becomes the high half, and
    /// the second is masked with 0xFFFFFFFF so it is added as unsigned.
    /// </summary>
    private static long ReadUInt32(Stream stream)
    {
        return ((long)(ReadInt32(stream)) << 32) + (ReadInt32(stream) & 4294967295L);
    }
    /// <summary>
    /// Relative seek with no bounds check, so it needs a seekable stream. Seeking past the end
    /// fails only on the next read.
    /// </summary>
    private static void SkipBytes(Stream stream, long count)
    {
        stream.Seek(count, SeekOrigin.Current);
    }
    /// <summary>
    /// Makes one Read call and throws EndOfStreamException unless the whole buffer was filled by
    /// that call.
    /// </summary>
    private static void ReadExactly(Stream stream, byte[] buffer)
    {
        if (stream.Read(buffer, 0, buffer.Length) != buffer.Length)
            throw new EndOfStreamException();
    }
    /// <summary>
    /// Fills count bytes of buffer starting at offset. The font writers use it to copy table data
    /// straight into their output buffer.
    /// </summary>
    private static void ReadExactlyAt(Stream stream, byte[] buffer, int offset, int count)
    {
        if (stream.Read(buffer, offset, count) != count)
            throw new EndOfStreamException();
    }
    private static string ReadAsciiString(Stream stream, int length)
    {
        byte[] bytes = new byte[length];
        stream.Read(bytes, 0, length);
        return System.Text.Encoding.ASCII.GetString(bytes);
    }
    /// <summary>
    /// length is a byte count, halved to a number of big-endian UTF-16 code units. For length 10,
    /// five chars are read; an odd trailing byte is left unread.
    /// </summary>
    private static string ReadUtf16String(Stream stream, int length)
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        length /= 2;
        for (int i = 0; i < length; i++)
            builder.Append(ReadChar(stream));
        return builder.ToString();
    }
    /// <summary>
    /// Called after the format word has been read. It skips the 16-bit length and language fields,
    /// then maps codes 0 to 255 to the 256 single-byte glyph IDs that follow in order.
    /// </summary>
    private static IntKeyHashMap ReadFormat0Subtable(Stream stream)
    {
        IntKeyHashMap map = new IntKeyHashMap();
        SkipBytes(stream, 4L);
        for (int code = 0; code < 256; code++)
        {
            int glyph = ReadUInt8(stream);
            map[code] = glyph;
        }
        return map;
    }
    /// <summary>
    /// Format 4 segment mapping, read after the format word. Each segment is a code range
    /// [startCode, endCode] mapped by a delta or through the glyph ID array. The six skipped bytes
    /// are the search fields, and the two-byte skip between the end and start arrays is the
    /// reserved pad.
    /// </summary>
    private static IntKeyHashMap ReadFormat4Subtable(Stream stream, bool isSymbolEncoding)
    {
        IntKeyHashMap map = new IntKeyHashMap();
        int length = ReadUInt16(stream);
        SkipBytes(stream, 2L);
        int segmentCount = ReadUInt16(stream) / 2;
        SkipBytes(stream, 6L);
        int[] endCodes = new int[segmentCount];
        for (int i = 0; i < segmentCount; i++)
            endCodes[i] = ReadUInt16(stream);
        SkipBytes(stream, 2L);
        int[] startCodes = new int[segmentCount];
        for (int i = 0; i < segmentCount; i++)
            startCodes[i] = ReadUInt16(stream);
        int[] deltas = new int[segmentCount];
        for (int i = 0; i < segmentCount; i++)
            deltas[i] = ReadUInt16(stream);
        int[] rangeOffsets = new int[segmentCount];
        for (int i = 0; i < segmentCount; i++)
            rangeOffsets[i] = ReadUInt16(stream);
        // length is in bytes, so length / 2 is the subtable's word count. Subtracting 8 header
        // words and the four per-segment arrays leaves the glyph ID array. Example: length 48 with
        // 2 segments gives 24 - 8 - 8 = 8 glyph IDs.
        int[] glyphIds = new int[length / 2 - 8 - segmentCount * 4];
        for (int i = 0; i < glyphIds.Length; i++)
            glyphIds[i] = ReadUInt16(stream);
        for (int segment = 0; segment < segmentCount; segment++)
        {
            // Code 65535 stops the loop, so the closing 0xFFFF sentinel segment adds no entry.
            for (int code = startCodes[segment]; code <= endCodes[segment] && code != 65535; code++)
            {
                int glyph;
                // + binds tighter than &, so this is (code + delta) mod 65536, and a delta stored
                // as 65507 acts as -29. Example: code 65 gives (65 + 65507) & 65535 = 36.
                if (rangeOffsets[segment] == 0)
                    glyph = code + deltas[segment] & 65535;
                else
                {
                    // The range offset is a byte distance from this segment's slot in
                    // rangeOffsets. Halving it gives words, and subtracting segmentCount - segment
                    // moves the base to the start of glyphIds. Example: segmentCount 3, segment 1,
                    // range offset 4 and the start code give 1 + 2 - 3 + 0 = 0.
                    int index = segment + rangeOffsets[segment] / 2 - segmentCount + code - startCodes[segment];
                    // An index outside the glyph ID array is skipped, so that code gets no entry.
                    if (index >= glyphIds.Length || index < 0)
                        continue;
                    glyph = glyphIds[index] + deltas[segment] & 65535;
                }
                map[code] = glyph;
                // With a symbol encoding, codes 0xF000 to 0xF0FF are also stored under their low
                // byte. For example, 0xF041 is reachable as 0x41.
                if (isSymbolEncoding && (code & 65280) == 61440)
                    map[code & 255] = glyph;
            }
        }
        return map;
    }
    /// <summary>
    /// Format 6: skips length and language, then maps entryCount consecutive codes starting at
    /// firstCode to the 16-bit glyph IDs that follow.
    /// </summary>
    private static IntKeyHashMap ReadFormat6Subtable(Stream stream)
    {
        IntKeyHashMap map = new IntKeyHashMap();
        SkipBytes(stream, 4L);
        int firstCode = ReadUInt16(stream);
        int entryCount = ReadUInt16(stream);
        for (int i = 0; i < entryCount; i++)
        {
            int glyph = ReadUInt16(stream);
            map[i + firstCode] = glyph;
        }
        return map;
    }
    /// <summary>
    /// Format 12: skips the reserved word, reads and discards the 32-bit length, and skips the
    /// language field. Each group of 32-bit values is then (startCode, endCode, startGlyph), with
    /// glyphs assigned consecutively.
    /// </summary>
    private static IntKeyHashMap ReadFormat12Subtable(Stream stream)
    {
        int code, group, glyph;
        IntKeyHashMap map = new IntKeyHashMap();
        SkipBytes(stream, 2L);
        ReadInt32(stream);
        SkipBytes(stream, 4L);
        int groupCount = ReadInt32(stream);
        int nextCode = 0;
        for (group = 0; group < groupCount; group++)
        {
            int startCode = ReadInt32(stream);
            int endCode = ReadInt32(stream);
            glyph = ReadInt32(stream);
            // Ends are clamped to 0x10FFFF, and groups with a negative start are ignored.
            if (endCode > 0x10FFFF)
                endCode = 0x10FFFF;
            if (startCode < 0)
                continue;
            // A group that overlaps codes an earlier group already mapped is trimmed to start at
            // nextCode, and its glyph is moved forward by the same amount. Example: nextCode 0x51
            // and a group 0x4E to 0x60 with glyph 10 become 0x51 to 0x60 with glyph 13.
            if (startCode < nextCode)
            {
                glyph += nextCode - startCode;
                startCode = nextCode;
            }
            if (startCode > endCode)
                continue;
            for (code = startCode; code <= endCode; code++)
            {
                map[code] = glyph;
                glyph++;
            }
            // A later group lying wholly below this point ends up with startCode > endCode after
            // trimming and is skipped.
            nextCode = endCode + 1;
        }
        return map;
    }
    /// <summary>
    /// Adds each byte into one of four lanes by its position in a 4-byte word, then shifts the
    /// lanes into place. This equals the sum of big-endian 32-bit words mod 2^32, since int
    /// overflow wraps in the default unchecked context. Bytes beyond the last whole word are not
    /// counted.
    /// </summary>
    private static int ComputeChecksum(byte[] data)
    {
        int index, sum0, sum1, sum2, sum3, word;
        int wordCount = data.Length / 4;
        sum0 = 0;
        sum1 = 0;
        sum2 = 0;
        sum3 = 0;
        index = 0;
        for (word = 0; word < wordCount; word++)
        {
            sum3 += data[index++] & 255;
            sum2 += data[index++] & 255;
            sum1 += data[index++] & 255;
            sum0 += data[index++] & 255;
        }
        return sum0 + (sum1 << 8) + (sum2 << 16) + (sum3 << 24);
    }

    /// <summary>
    /// The first call selects a map, which may open the stream through EnsureLoaded. Later calls
    /// return the cached result, which may be null.
    /// </summary>
    public IntKeyHashMap GetCharacterMap()
    {
        return lazyCharacterMap.Value;
    }
    public string PreferredFamily()
    {
        return preferredFamily;
    }
    void SetPreferredFamily(string value)
    {
        preferredFamily = value;
    }
    public string FamilyName()
    {
        return familyName;
    }
    public void FamilyName(string value)
    {
        familyName = value;
    }
    public string SubfamilyName()
    {
        return subfamilyName;
    }
    void SetSubfamilyName(string value)
    {
        subfamilyName = value;
    }
    public string FullName()
    {
        return fullName;
    }
    void SetFullName(string value)
    {
        fullName = value;
    }
    public Uri SourceUri()
    {
        return sourceUri;
    }
    void SetSourceUri(Uri value)
    {
        sourceUri = value;
    }
    public bool IsSymbolFont()
    {
        return isSymbolFont;
    }
    public void SetSymbolFont(bool value)
    {
        isSymbolFont = value;
    }
    public bool IsItalic()
    {
        return isItalic;
    }
    public void SetItalic(bool value)
    {
        isItalic = value;
    }
    public bool IsBold()
    {
        return isBold;
    }
    void SetBold(bool value)
    {
        isBold = value;
    }
    /// <summary>
    /// Every metric below is a raw value divided by this as a double. A UnitsPerEm of 0 therefore
    /// gives infinity or NaN rather than throwing.
    /// </summary>
    public int UnitsPerEm()
    {
        return headTable.UnitsPerEm;
    }
    /// <summary>
    /// The sign is forced negative whatever the stored sign. With UnitsPerEm 1000, a raw value of
    /// 100 or -100 both give -0.1.
    /// </summary>
    public double UnderlinePosition()
    {
        return -Math.Abs(underlinePositionRaw) / (double)headTable.UnitsPerEm;
    }
    public double UnderlineThickness()
    {
        return underlineThicknessRaw / (double)headTable.UnitsPerEm;
    }
    public double TypoAscender()
    {
        return os2Table.TypoAscenderRaw / (double)headTable.UnitsPerEm;
    }
    public double TypoDescender()
    {
        return os2Table.TypoDescenderRaw / (double)headTable.UnitsPerEm;
    }
    public double TypoLineGap()
    {
        return os2Table.TypoLineGapRaw / (double)headTable.UnitsPerEm;
    }
    /// <summary>
    /// Uses the same sign forcing as UnderlinePosition, so the result is not positive when
    /// UnitsPerEm is positive.
    /// </summary>
    public double WinDescender()
    {
        return -Math.Abs(os2Table.WinDescenderRaw) / (double)headTable.UnitsPerEm;
    }
    public double WinAscender()
    {
        return os2Table.WinAscenderRaw / (double)headTable.UnitsPerEm;
    }
    public double StrikeoutSize()
    {
        return os2Table.StrikeoutSizeRaw / (double)headTable.UnitsPerEm;
    }
    public double StrikeoutPosition()
    {
        return os2Table.StrikeoutPositionRaw / (double)headTable.UnitsPerEm;
    }
    public double SubscriptXSize()
    {
        return os2Table.SubscriptXSizeRaw / (double)headTable.UnitsPerEm;
    }
    public double SubscriptYSize()
    {
        return os2Table.SubscriptYOffsetRaw / (double)headTable.UnitsPerEm;
    }
    public double SubscriptYOffset()
    {
        return os2Table.SuperscriptYSize / (double)headTable.UnitsPerEm;
    }
    public double CapHeight()
    {
        return os2Table.CapHeightRaw / (double)headTable.UnitsPerEm;
    }
    /// <summary>
    /// DescenderRaw was already made non-positive in ReadHeaderTables, and -Abs keeps it so.
    /// </summary>
    public double Descender()
    {
        return -Math.Abs(os2Table.DescenderRaw) / (double)headTable.UnitsPerEm;
    }
    public double Leading()
    {
        return os2Table.LeadingRaw / (double)headTable.UnitsPerEm;
    }
    /// <summary>
    /// Example: CapHeight 0.7, Descender -0.2 and Leading 0.1 give 0.7 + 0.2 + 0.1 = 1.0.
    /// </summary>
    public double TotalHeight()
    {
        return CapHeight() - Descender() + Leading();
    }
    public double Ascender()
    {
        return os2Table.AscenderRaw / (double)headTable.UnitsPerEm;
    }
    public double DescenderMetric()
    {
        return -Math.Abs(os2Table.DescenderMetricRaw) / (double)headTable.UnitsPerEm;
    }
    /// <summary>
    /// DescenderMetric is not positive, so subtracting it adds the descent depth to the ascent.
    /// </summary>
    public double AscentDescentSpan()
    {
        return Ascender() - DescenderMetric();
    }
    /// <summary>
    /// Bit 7 (value 128) of FsSelection switches both this and PreferredDescender from the
    /// AscenderRaw/DescenderMetricRaw pair to CapHeightRaw/DescenderRaw.
    /// </summary>
    public double PreferredAscender()
    {
        if (!HasUseTypoMetricsFlag())
            return Ascender();
        return CapHeight();
    }
    public double PreferredDescender()
    {
        if (!HasUseTypoMetricsFlag())
            return DescenderMetric();
        return Descender();
    }
    public double PreferredLineGap()
    {
        // Without the flag, the line gap from the horizontal header is reduced by how much
        // AscenderRaw + DescenderMetricRaw exceeds that header's ascender minus descender, with a
        // floor of 0. Example: LineGap 200, ascent 900 + descent 300 = 1200 against 800 - (-200) =
        // 1000 gives 200 - 200 = 0.
        if (!HasUseTypoMetricsFlag())
            return Math.Max(0, horizontalHeaderTable.LineGap - (os2Table.AscenderRaw + os2Table.DescenderMetricRaw - (horizontalHeaderTable.Ascender - horizontalHeaderTable.Descender))) / (double)headTable.UnitsPerEm;
        return Leading();
    }
    public double PreferredHeight()
    {
        // Both descender variants are not positive, so subtracting them adds their depth to the
        // total.
        return PreferredAscender() - PreferredDescender() + PreferredLineGap();
    }
    public bool HasUseTypoMetricsFlag()
    {
        return (os2Table.FsSelection & 128) != 0;
    }
    public double ItalicAngle()
    {
        return italicAngleValue;
    }
    void SetItalicAngle(double value)
    {
        italicAngleValue = value;
    }
    public double XHeight()
    {
        return os2Table.XHeightRaw / (double)headTable.UnitsPerEm;
    }
    /// <summary>
    /// Fixed value that no font data changes.
    /// </summary>
    public double DefaultStemWeight()
    {
        return 0.08;
    }
    /// <summary>
    /// Converts the header's bounding box to em units and returns a new array each call, ordered
    /// {xMin, yMin, xMax, yMax} even though the locals are computed in another order.
    /// </summary>
    public double[] GetBoundingBox()
    {
        double xMin = headTable.XMin / (double)headTable.UnitsPerEm;
        double yMax = headTable.YMax / (double)headTable.UnitsPerEm;
        double xMax = headTable.XMax / (double)headTable.UnitsPerEm;
        double yMin = headTable.YMin / (double)headTable.UnitsPerEm;
        return new[] {
    xMin,
    yMin,
    xMax,
    yMax
  };
    }
    /// <summary>
    /// The first matching test wins: FsSelection bit 0 gives 1, bit 9 (512) gives 2, then MacStyle
    /// bit 1 gives 1; otherwise 0. Example: FsSelection 513 returns 1.
    /// </summary>
    public int GetEmbeddingKind()
    {
        if ((os2Table.FsSelection & 1) == 1)
            return 1;
        if ((os2Table.FsSelection & 512) == 512)
            return 2;
        if ((headTable.MacStyle & 2) == 2)
            return 1;
        return 0;
    }
    /// <summary>
    /// XAvgCharWidth is used only when it is a multiple of 100 between 100 and 900, so 600 passes
    /// and 550 falls through. After that, MacStyle bit 0 or FsSelection bit 5 gives 700, and
    /// anything else gives 400.
    /// </summary>
    public int GetWeightClass()
    {
        if (os2Table.XAvgCharWidth % 100 == 0 && os2Table.XAvgCharWidth > 0 && os2Table.XAvgCharWidth < 1000)
            return os2Table.XAvgCharWidth;
        if ((headTable.MacStyle & 1) == 1 || (os2Table.FsSelection & 32) == 32)
            return 700;
        return 400;
    }
    /// <summary>
    /// WeightClass is returned as is when it lies from 1 to 9. Otherwise MacStyle bit 5 gives 3,
    /// bit 6 gives 7, and the default is 5.
    /// </summary>
    public int GetWidthClass()
    {
        if (os2Table.WeightClass >= 1 && os2Table.WeightClass <= 9)
            return os2Table.WeightClass;
        if ((headTable.MacStyle & 32) == 32)
            return 3;
        if ((headTable.MacStyle & 64) == 64)
            return 7;
        return 5;
    }
    public bool IsUseTypoOverride()
    {
        return useTypoMetricsOverride;
    }
    void SetUseTypoOverride(bool value)
    {
        useTypoMetricsOverride = value;
    }
    /// <summary>
    /// The 700 fallback from GetWeightClass also counts as bold here.
    /// </summary>
    public bool IsBoldWeight()
    {
        return GetWeightClass() >= 700;
    }
    public bool HasEmbeddingRestriction()
    {
        return GetEmbeddingKind() != 0;
    }
    /// <summary>
    /// Triggers EnsureLoaded, since it looks up the loaded character maps.
    /// </summary>
    public bool HasSymbolCMap()
    {
        return GetCharacterMapByPlatform(3, 0) != null;
    }
    /// <summary>
    /// Looks only at the first two PANOSE bytes. These stay zero when the table was absent, so the
    /// result is then false.
    /// </summary>
    public bool HasPanoseSignature()
    {
        return GetPanose()[0] == 2 && GetPanose()[1] == 0;
    }
    /// <summary>
    /// Returns the reader's own array, not a copy, so callers that change it change this reader.
    /// </summary>
    public byte[] GetPanose()
    {
        return os2Table.Panose;
    }
    public int GetFamilyClass()
    {
        return os2Table.FirstCharIndex;
    }
    public int GetStretch()
    {
        return os2Table.WidthClass;
    }
    public bool HasUnicodeRanges()
    {
        return os2Table.UnicodeRange1 != 0 || os2Table.UnicodeRange2 != 0 || os2Table.UnicodeRange3 != 0 || os2Table.UnicodeRange4 != 0;
    }
    public int[] GetUnicodeRanges()
    {
        return new[] { os2Table.UnicodeRange1, os2Table.UnicodeRange2, os2Table.UnicodeRange3, os2Table.UnicodeRange4 };
    }
    public int[] GetCodePageRanges()
    {
        return new[] { os2Table.CodePageRange1, os2Table.CodePageRange2 };
    }
    /// <summary>
    /// Reads the name records that have platform 3 with language 1033, or platform 1 with language
    /// 0, into an array indexed by name ID. Later matching records overwrite earlier ones. Returns
    /// null if the table is absent; the +2 skips the format word.
    /// </summary>
    string[] ReadNameTable(Stream stream)
    {
        int platformId;
        string[] names;
        int record;
        int[] entry;
        tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1352025810), out entry);
        if (entry == null)
            return null;
        stream.Seek(entry[0] + 2,
          SeekOrigin.Begin);
        int languageId, nameId, length;
        string value;
        int count = ReadUInt16(stream);
        int stringOffset = ReadUInt16(stream);
        names = new string[18];
        for (record = 0; record < count; record++)
        {
            platformId = ReadUInt16(stream);
            int encodingId = ReadUInt16(stream);
            languageId = ReadUInt16(stream);
            nameId = ReadUInt16(stream);
            length = ReadUInt16(stream);
            int offset = ReadUInt16(stream);
            /// <summary>
            /// Name IDs 18 and above do not fit the array and are ignored.
            /// </summary>
            if (nameId < names.Length)
            {
                if (((platformId == 3) && (languageId == 1033)) || ((platformId == 1) && (languageId == 0)))
                {
                    // The string is read from the storage area at entry + stringOffset + offset.
                    // The record position is saved so the loop can continue with the next record.
                    int position = (int)stream.Position;
                    stream.Seek(entry[0] + stringOffset + offset, SeekOrigin.Begin);
                    // Platforms 0 and 3 are decoded as big-endian UTF-16. Other platforms use
                    // ASCII unless the platform is 2 and the encoding is 1.
                    switch (platformId)
                    {
                        case 0:
                        case 3:
                            value = ReadUtf16String(stream, length);
                            break;
                        default:
                            if (platformId == 2 && encodingId == 1)
                                value = ReadUtf16String(stream, length);
                            else
                                value = ReadAsciiString(stream, length);
                            break;
                    }
                    names[nameId] = value;
                    stream.Seek(position, SeekOrigin.Begin);
                }
            }
        }
        return names;
    }
    /// <summary>
    /// The tables for headTable and horizontalHeaderTable are required, and their absence throws
    /// through CreateException. The os2Table source is optional: missing values are derived from
    /// the horizontal header. A last optional table supplies the italic angle, underline values and
    /// the bold flag; without it the angle comes from the caret slope.
    /// </summary>
    void ReadHeaderTables(Stream stream)
    {
        int[] entry;
        tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1352034915), out entry);
        if (entry == null)
            throw CreateException(EmbeddedStrings.GetString(-1352034915));
        // Field reads follow the table's byte layout exactly, so no read here may be reordered or
        // removed without shifting every later field.
        stream.Seek(entry[0], SeekOrigin.Begin);
        headTable.MajorVersion = (ushort)ReadUInt16(stream);
        headTable.MinorVersion = (ushort)ReadUInt16(stream);
        headTable.FontRevision = ReadInt32(stream);
        headTable.ChecksumAdjustment = ReadInt32(stream);
        headTable.MagicNumber = ReadInt32(stream);
        headTable.HeadFlags = ReadUInt16(stream);
        headTable.UnitsPerEm = ReadUInt16(stream);
        headTable.Created = ReadUInt32(stream);
        headTable.Modified = ReadUInt32(stream);
        headTable.XMin = ReadInt16(stream);
        headTable.YMin = ReadInt16(stream);
        headTable.XMax = ReadInt16(stream);
        headTable.YMax = ReadInt16(stream);
        headTable.MacStyle = ReadUInt16(stream);
        headTable.LowestRecPpem = (ushort)ReadUInt16(stream);
        headTable.FontDirectionHint = ReadInt16(stream);
        headTable.IndexToLocFormat = ReadInt16(stream);
        headTable.GlyphDataFormat = ReadInt16(stream);
        tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1351911963), out entry);
        if (entry == null)
            throw CreateException(EmbeddedStrings.GetString(-1351911963));
        // +4 skips the version field. The twelve bytes skipped after the caret slope fields lie
        // before the metric count that ReadAdvanceWidths depends on.
        stream.Seek(entry[0] + 4, SeekOrigin.Begin);
        horizontalHeaderTable.Ascender = ReadInt16(stream);
        horizontalHeaderTable.Descender = ReadInt16(stream);
        horizontalHeaderTable.LineGap = ReadInt16(stream);
        horizontalHeaderTable.AdvanceWidthMax = ReadUInt16(stream);
        horizontalHeaderTable.MinLeftSideBearing = ReadInt16(stream);
        horizontalHeaderTable.MinRightSideBearing = ReadInt16(stream);
        horizontalHeaderTable.XMaxExtent = ReadInt16(stream);
        horizontalHeaderTable.CaretSlopeRise = ReadInt16(stream);
        horizontalHeaderTable.CaretSlopeRun = ReadInt16(stream);
        SkipBytes(stream, 12L);
        horizontalHeaderTable.NumberOfHMetrics = ReadUInt16(stream);
        tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1351912413), out entry);
        if (entry != null)
        {
            stream.Seek(entry[0], SeekOrigin.Begin);
            // The first word goes into the local version, which decides below which extra fields
            // exist. The next word is the one stored as os2Table.Version.
            int version = ReadUInt16(stream);
            os2Table.Version = ReadInt16(stream);
            os2Table.XAvgCharWidth = ReadUInt16(stream);
            os2Table.WeightClass = ReadUInt16(stream);
            os2Table.WidthClass = ReadInt16(stream);
            os2Table.TypoAscenderRaw = ReadInt16(stream);
            os2Table.TypoDescenderRaw = ReadInt16(stream);
            os2Table.TypoLineGapRaw = ReadInt16(stream);
            os2Table.WinDescenderRaw = ReadInt16(stream);
            os2Table.WinAscenderRaw = ReadInt16(stream);
            os2Table.StrikeoutSizeRaw = ReadInt16(stream);
            os2Table.StrikeoutPositionRaw = ReadInt16(stream);
            os2Table.SubscriptXSizeRaw = ReadInt16(stream);
            os2Table.SubscriptYOffsetRaw = ReadInt16(stream);
            os2Table.SuperscriptYSize = ReadInt16(stream);
            os2Table.FirstCharIndex = ReadInt16(stream);
            // Exactly 10 and 4 bytes are read here, because that is how Os2Table sizes these
            // arrays.
            ReadExactly(stream, os2Table.Panose);
            os2Table.UnicodeRange1 = ReadInt32(stream);
            os2Table.UnicodeRange2 = ReadInt32(stream);
            os2Table.UnicodeRange3 = ReadInt32(stream);
            os2Table.UnicodeRange4 = ReadInt32(stream);
            ReadExactly(stream, os2Table.VendorTag);
            os2Table.FsSelection = ReadUInt16(stream);
            os2Table.FirstPpem = ReadUInt16(stream);
            os2Table.LastPpem = ReadUInt16(stream);
            os2Table.CapHeightRaw = ReadInt16(stream);
            os2Table.DescenderRaw = ReadInt16(stream);
            // Stores the descender as non-positive whatever sign the file uses.
            if (os2Table.DescenderRaw > 0)
                os2Table.DescenderRaw = (short)(-os2Table.DescenderRaw);
            os2Table.LeadingRaw = ReadInt16(stream);
            // When both are zero, values are derived from the horizontal header and truncated to
            // short. Example: Ascender 1000, Descender -250 and LineGap 90 give CapHeight 790,
            // Descender -(250 - 17.5) = -232, and Leading 180.
            if (os2Table.CapHeightRaw == 0 && os2Table.DescenderRaw == 0)
            {
                os2Table.CapHeightRaw = (short)(horizontalHeaderTable.Ascender - (0.21 * horizontalHeaderTable.Ascender));
                os2Table.DescenderRaw = (short)-(Math.Abs(horizontalHeaderTable.Descender) - (Math.Abs(horizontalHeaderTable.Descender) * 0.07));
                os2Table.LeadingRaw = (short)(horizontalHeaderTable.LineGap * 2);
            }
            os2Table.AscenderRaw = ReadUInt16(stream);
            os2Table.DescenderMetricRaw = ReadUInt16(stream);
            // Falls back to the horizontal header, keeping DescenderMetricRaw as a positive
            // magnitude, which the getters negate.
            if (os2Table.AscenderRaw == 0 && os2Table.DescenderMetricRaw == 0)
            {
                os2Table.AscenderRaw = horizontalHeaderTable.Ascender;
                os2Table.DescenderMetricRaw = Math.Abs(horizontalHeaderTable.Descender);
            }
            os2Table.CodePageRange1 = 0;
            os2Table.CodePageRange2 = 0;
            // Version 1 or higher adds the two code page words, and version 2 or higher adds
            // x-height and four more words. Otherwise x-height is 0.7 × UnitsPerEm, for example
            // 1433 at 2048.
            if (version > 0)
            {
                os2Table.CodePageRange1 = ReadInt32(stream);
                os2Table.CodePageRange2 = ReadInt32(stream);
            }
            if (version > 1)
            {
                os2Table.Reserved1 = ReadInt16(stream);
                os2Table.XHeightRaw = ReadInt16(stream);
                os2Table.Reserved2 = ReadInt16(stream);
                os2Table.Reserved3 = ReadInt16(stream);
                os2Table.Reserved4 = ReadInt16(stream);
            }
            else
                os2Table.XHeightRaw = (int)(0.7 * headTable.UnitsPerEm);
        }
        else
        {
            // Without the table, fields not set here keep their zero defaults; FsSelection 0 also
            // turns HasUseTypoMetricsFlag off. Cap height, descender and leading use the same
            // derivation as the zero-value fallback above.
            os2Table.WidthClass = 0;
            os2Table.TypoDescenderRaw = 0;
            os2Table.WinDescenderRaw = 0;
            os2Table.StrikeoutSizeRaw = 0;
            os2Table.SubscriptXSizeRaw = 0;
            os2Table.SubscriptYOffsetRaw = 0;
            os2Table.SuperscriptYSize = 0;
            os2Table.CapHeightRaw = (short)(horizontalHeaderTable.Ascender - (0.21 * horizontalHeaderTable.Ascender));
            os2Table.DescenderRaw = (short)-(Math.Abs(horizontalHeaderTable.Descender) - (Math.Abs(horizontalHeaderTable.Descender) * 0.07));
            os2Table.LeadingRaw = (short)(horizontalHeaderTable.LineGap * 2);
            os2Table.AscenderRaw = horizontalHeaderTable.Ascender;
            os2Table.DescenderMetricRaw = Math.Abs(horizontalHeaderTable.Descender);
            os2Table.CodePageRange1 = 0;
            os2Table.CodePageRange2 = 0;
            os2Table.XHeightRaw = (int)(0.7 * headTable.UnitsPerEm);
        }
        // Without this table, the italic angle comes from the caret slope as -atan2(run, rise) in
        // degrees. Rise 1 with run 0 gives 0, and rise 100 with run 20 gives about -11.3.
        tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1352035367), out entry);
        if (entry == null)
            SetItalicAngle(-Math.Atan2(horizontalHeaderTable.CaretSlopeRun, horizontalHeaderTable.CaretSlopeRise) * 180.0 / Math.PI);
        else
        {
            // +4 skips the version. The angle is 16.16 fixed point, so whole -12 with fraction
            // 32768 gives -11.5. A nonzero 32-bit value after the two underline fields sets the
            // bold flag.
            stream.Seek(entry[0] + 4,
              SeekOrigin.Begin);
            short whole = ReadInt16(stream);
            int fraction = ReadUInt16(stream);
            SetItalicAngle(whole + fraction / 65536.0);
            underlinePositionRaw = ReadInt16(stream);
            underlineThicknessRaw = ReadInt16(stream);
            SetBold(ReadInt32(stream) != 0);
        }
    }
    /// <summary>
    /// Must run first on a new reader, because every later lookup goes through tableDirectory. The
    /// stream must be at the font header when this is called.
    /// </summary>
    void ParseTables(Stream stream)
    {
        // A specific 32-bit constant at the start sets the override; any other value leaves it
        // false.
        if (ReadInt32(stream) == 1330926671)
            SetUseTypoOverride(true);
        string[] names;
        int table;
        int[] entry;
        int tableCount = ReadUInt16(stream);
        // The six skipped bytes are the directory's search fields. Each 16-byte record that
        // follows holds a tag, a checksum, an offset and a length, stored in that order into
        // entry[2], entry[0] and entry[1].
        SkipBytes(stream, 6L);
        for (table = 0; table < tableCount; table++)
        {
            string tag = ReadAsciiString(stream, 4);
            entry = new int[3];
            entry[2] = ReadInt32(stream);
            entry[0] = ReadInt32(stream);
            entry[1] = ReadInt32(stream);
            // A repeated tag replaces the earlier record.
            tableDirectory[tag] = entry;
        }
        names = ReadNameTable(stream);
        if (names != null)
        {
            // Family uses name 1, then name 16, then empty. Preferred family uses 16, then the
            // family. Subfamily uses 4, then 6. Full name uses 6, then the subfamily.
            FamilyName(!String.IsNullOrEmpty(names[1])
              ? names[1]
              : !String.IsNullOrEmpty(names[16])
                ? names[16]
                : string.Empty);
            SetPreferredFamily(!String.IsNullOrEmpty(names[16])
              ? names[16]
              : FamilyName());
            SetSubfamilyName(!String.IsNullOrEmpty(names[4]) ? names[4] : (!String.IsNullOrEmpty(names[6]) ? names[6] : string.Empty));
            SetFullName(!String.IsNullOrEmpty(names[6]) ? names[6] : SubfamilyName());
        }
        // This table is checked here because ReadAdvanceWidths later looks it up without a null
        // check. The exception makes Load return null.
        if (!tableDirectory.ContainsKey(EmbeddedStrings.GetString(-1351912424)))
            throw CreateException(EmbeddedStrings.GetString(-1351912424));
        ReadHeaderTables(stream);
    }
    /// <summary>
    /// Reads NumberOfHMetrics pairs and keeps the advance; the second 16-bit value is read only to
    /// move past it. Integer math first cuts the advance to whole thousandths of an em: 1229 at
    /// 2048 gives 1229000 / 2048 = 600, stored as 0.6.
    /// </summary>
    void ReadAdvanceWidths(Stream stream)
    {
        int[] entry;
        tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1351912424), out entry);
        stream.Seek(entry[0], SeekOrigin.Begin);
        advanceWidths = new double[horizontalHeaderTable.NumberOfHMetrics];
        for (int i = 0; i < horizontalHeaderTable.NumberOfHMetrics; i++)
        {
            int width = ReadUInt16(stream) * 1000 / headTable.UnitsPerEm;
            advanceWidths[i] = width / 1000.0;
            ReadInt16(stream);
        }
    }
    /// <summary>
    /// Walks the encoding records, jumps to each subtable, parses formats 0, 4, 6 and 12, and skips
    /// any other format. It seeks back to the saved record position after each subtable. A repeated
    /// platform and encoding pair replaces the earlier map.
    /// </summary>
    void ReadCharacterMaps(Stream stream)
    {
        characterMaps = new Dictionary<int, IntKeyHashMap>();
        int format;
        long position;
        int[] entry;
        IntKeyHashMap map;
        // The map dictionary is created before this check, so a font without the table still
        // counts as loaded, with no maps.
        if (!tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1351912404), out entry))
            return;
        stream.Seek(entry[0], SeekOrigin.Begin);
        SkipBytes(stream, 2L);
        int subtableCount = ReadUInt16(stream);
        for (int i = 0; i < subtableCount; i++)
        {
            int platformId = ReadUInt16(stream);
            int encodingId = ReadUInt16(stream);
            int offset = ReadInt32(stream);
            position = stream.Position;
            stream.Seek(entry[0] + offset, SeekOrigin.Begin);
            format = ReadUInt16(stream);
            switch (format)
            {
                case 0:
                    map = ReadFormat0Subtable(stream);
                    break;
                case 4:
                    // Platform 3 with encoding 0 enables the low-byte copies made in
                    // ReadFormat4Subtable.
                    map = ReadFormat4Subtable(stream, platformId == 3 && encodingId == 0);
                    break;
                case 6:
                    map = ReadFormat6Subtable(stream);
                    break;
                case 12:
                    map = ReadFormat12Subtable(stream);
                    break;
                default:
                    stream.Seek(position, SeekOrigin.Begin);
                    continue;
            }
            characterMaps[HashCombiner.Combine(new[] { platformId.GetHashCode(), encodingId.GetHashCode() })] = map;
            stream.Seek(position, SeekOrigin.Begin);
        }
    }
    /// <summary>
    /// Walks the subtables by their stated lengths, starting 4 bytes into the table. Only subtables
    /// whose coverage word, with bit 3 (value 8) cleared, equals 1 are read. The skipped bytes are
    /// the version, the subtable version, and the six bytes of search fields after the pair count.
    /// </summary>
    void ReadKerning(Stream stream)
    {
        kerningAdjustments = new Dictionary<int, double>();
        int subtableOffset, subtable, pair;
        int[] entry;
        tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1351912339), out entry);
        if (entry == null)
            return;
        stream.Seek(entry[0] + 2, SeekOrigin.Begin);
        int subtableLength;
        int subtableCount = ReadUInt16(stream);
        subtableOffset = entry[0] + 4;
        subtableLength = 0;
        for (subtable = 0; subtable < subtableCount; subtable++)
        {
            subtableOffset += subtableLength;
            stream.Seek(subtableOffset, SeekOrigin.Begin);
            SkipBytes(stream, 2L);
            subtableLength = ReadUInt16(stream);
            if ((ReadUInt16(stream) & 65527) == 1)
            {
                int pairCount = ReadUInt16(stream);
                SkipBytes(stream, 6L);
                for (pair = 0; pair < pairCount; pair++)
                {
                    // Left and right glyph IDs are read together as one 32-bit key, matching the
                    // (left << 16) + right lookup in GetKerningValue. A repeated pair keeps the
                    // last value.
                    int key = ReadInt32(stream);
                    kerningAdjustments[key] = (double)ReadInt16(stream) / (double)headTable.UnitsPerEm;
                }
            }
        }
    }
    /// <summary>
    /// The 16-bit value starting at byte 51 of the header table picks the format: zero means short
    /// entries. Returns null when the location table is absent. The table length is clamped to the
    /// bytes left in the stream, so a truncated file yields fewer offsets instead of a read past
    /// the end.
    /// </summary>
    int[] ReadGlyphOffsets(Stream stream, out bool shortFormat)
    {
        int[] entry;
        tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1352034915), out entry);
        stream.Seek(entry[0] + 51, SeekOrigin.Begin);
        shortFormat = ReadUInt16(stream) == 0;
        tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1351912433), out entry);
        if (entry == null)
            return null;
        stream.Seek(entry[0], SeekOrigin.Begin);
        long available = Math.Max(0L, stream.Length - entry[0]);
        int tableLength = (int)Math.Min(Math.Max(0, entry[1]), available);
        int[] offsets;
        if (shortFormat)
        {
            int count = tableLength / 2;
            offsets = new int[count];
            for (int i = 0; i < count; i++)
                offsets[i] = ReadUInt16(stream) * 2;
        }
        else
        {
            int count = tableLength / 4;
            offsets = new int[count];
            for (int i = 0; i < count; i++)
                offsets[i] = ReadInt32(stream);
        }
        return offsets;
    }
    /// <summary>
    /// Offsets are boundaries, so n + 1 offsets describe n glyphs. If the location table or the
    /// glyph table is missing, glyphBounds becomes empty rather than null.
    /// </summary>
    void ReadGlyphBounds(Stream stream)
    {
        int glyph;
        int[] offsets;
        int[] entry;
        int glyphTableOffset;
        offsets = ReadGlyphOffsets(stream, out bool shortFormat);
        if (offsets == null)
        {
            glyphBounds = new double[0][];
            return;
        }
        tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1351911954), out entry);
        if (entry == null)
        {
            glyphBounds = new double[0][];
            return;
        }
        glyphTableOffset = entry[0];
        glyphBounds = new double[offsets.Length - 1][];
        for (glyph = 0; glyph < offsets.Length - 1; glyph++)
        {
            int offset = offsets[glyph];
            // Equal consecutive offsets mean an empty glyph, which keeps a null entry.
            if (offset != offsets[glyph + 1])
            {
                // The +2 skips the contour count before the four bounds.
                stream.Seek(glyphTableOffset + offset + 2, SeekOrigin.Begin);
                glyphBounds[glyph] = new[] {
        ReadInt16(stream) / (double)headTable.UnitsPerEm,
        ReadInt16(stream) / (double)headTable.UnitsPerEm,
        ReadInt16(stream) / (double)headTable.UnitsPerEm,
        ReadInt16(stream) / (double)headTable.UnitsPerEm
      };
                // A decreasing next offset stops the scan, leaving all later entries null.
                if (offsets[glyph + 1] < offset)
                    break;
            }
        }
    }
    /// <summary>
    /// Returns at once once characterMaps is set, including when Load already read the tables with
    /// loadMetrics. Otherwise it opens one stream and reads the four tables in order under the
    /// lock.
    /// </summary>
    void EnsureLoaded()
    {
        lock (syncRoot)
        {
            if (characterMaps != null)
                return;
            using (Stream stream = streamFactory())
            {
                ReadCharacterMaps(stream);
                ReadGlyphBounds(stream);
                ReadAdvanceWidths(stream);
                ReadKerning(stream);
                return;
            }
        }
    }
    Dictionary<int, IntKeyHashMap> GetCharacterMaps()
    {
        EnsureLoaded();
        return characterMaps;
    }
    /// <summary>
    /// Tries platform/encoding pairs in this order: (3,0), (3,10), (3,1), (0,3), (1,0). Returns
    /// null when none was loaded.
    /// </summary>
    IntKeyHashMap SelectCharacterMap()
    {
        return (GetCharacterMapByPlatform(3, 0) ?? GetCharacterMapByPlatform(3, 10)) ?? GetCharacterMapByPlatform(3, 1) ?? GetCharacterMapByPlatform(0, 3) ?? GetCharacterMapByPlatform(1, 0);
    }
    /// <summary>
    /// Glyph 0 is returned as 0; null means no map was selected or the code is missing.
    /// </summary>
    public int? FindGlyphIndex(int code)
    {
        if ((GetCharacterMap() == null) || (!GetCharacterMap().TryGetValue(code,
          out int glyph)))
            return null;
        return glyph;
    }
    /// <summary>
    /// Indexes past the last metric reuse the last advance. Example: with 3 metrics, glyph 10 gets
    /// advanceWidths[2]. Null is returned only when there are no metrics; a negative index throws.
    /// </summary>
    public double? GetAdvanceByIndex(int glyph)
    {
        EnsureLoaded();
        if (glyph >= advanceWidths.Length)
        {
            if (advanceWidths.Length == 0)
                return null;
            return advanceWidths[advanceWidths.Length - 1];
        }
        return advanceWidths[glyph];
    }
    public double? GetAdvance(int code)
    {
        int? glyph = FindGlyphIndex(code);
        if (glyph != null)
            return GetAdvanceByIndex(glyph.Value);
        return null;
    }
    /// <summary>
    /// Clamps to the last entry in the same way as GetAdvanceByIndex, but the result can still be
    /// null for an empty glyph.
    /// </summary>
    public double[] GetGlyphBoundsByIndex(int glyph)
    {
        EnsureLoaded();
        if (glyph >= glyphBounds.Length)
        {
            if (glyphBounds.Length == 0)
                return null;
            return glyphBounds[glyphBounds.Length - 1];
        }
        return glyphBounds[glyph];
    }
    public IntKeyHashMap GetCharacterMapByPlatform(int platformId, int encodingId)
    {
        // The key must be built exactly as in ReadCharacterMaps, or stored maps will not be found.
        if (GetCharacterMaps().TryGetValue(HashCombiner.Combine(new[] { platformId.GetHashCode(), encodingId.GetHashCode() }),
          out IntKeyHashMap map))
            return map;
        return null;
    }
    public double GetKerningValue(int left, int right)
    {
        EnsureLoaded();
        // Example: left 36 and right 57 give 36 × 65536 + 57 = 2359353. A pair not in the table
        // adds 0.
        if (kerningAdjustments.TryGetValue((left << 16) + right,
          out double adjustment))
            return adjustment;
        return 0.0;
    }
    public IEnumerable<int> EnumerateCharacterCodes()
    {
        int state = -2;
        return new CharacterCodeEnumerator(state)
        {
            Owner = this
        };
    }
    /// <summary>
    /// A stream already at position 0 is returned as is, and the caller must dispose it. Otherwise,
    /// for example a stream from EntryStreamFactory seeked into a larger file, every table is
    /// copied into a standalone buffer whose directory starts at 0.
    /// </summary>
    public Stream BuildStream()
    {
        Stream source = streamFactory();
        if (source.Position == 0L)
            return source;
        try
        {
            BigEndianWriter writer = new BigEndianWriter();
            int totalSize = 0;
            int tableCount = 0;
            foreach (KeyValuePair<string, int[]> table in tableDirectory)
            {
                tableCount++;
                // (length + 3) & -4 rounds up to a multiple of 4, so 13 becomes 16 and 16 stays
                // 16.
                totalSize += (table.Value[1] + 3) & -4;
            }
            // Table data begins after a 12-byte header and one 16-byte record per table.
            int tableOffset = 16 * tableCount + 12;
            totalSize += tableOffset;
            writer.buffer = new byte[totalSize];
            writer.position = 0;
            writer.WriteInt32(65536);
            writer.WriteUInt16(tableCount);
            // Search fields of the directory: with 11 tables, entrySelector is 3, searchRange 128
            // and rangeShift 176 - 128 = 48.
            int entrySelector = (int)Math.Floor(Math.Log(tableCount, 2.0));
            writer.WriteUInt16((1 << entrySelector) * 16);
            writer.WriteUInt16(entrySelector);
            writer.WriteUInt16((tableCount - (1 << entrySelector)) * 16);
            int headOffset = -1;
            // Both loops order the tags the same way, so the offsets written in the directory
            // match where the second loop puts each table.
            foreach (KeyValuePair<string, int[]> table in tableDirectory.OrderBy(t => t.Key))
            {
                writer.WriteAscii(table.Key);
                writer.WriteInt32(table.Value[2]);
                int length = table.Value[1];
                // Remembers where the header table lands so its checksum adjustment can be patched
                // once all data is in place.
                if (table.Key.Equals(EmbeddedStrings.GetString(-1352034915)))
                    headOffset = tableOffset;
                writer.WriteInt32(tableOffset);
                writer.WriteInt32(length);
                tableOffset += (length + 3) & -4;
            }
            foreach (KeyValuePair<string, int[]> table in tableDirectory.OrderBy(t => t.Key))
            {
                source.Seek(table.Value[0], SeekOrigin.Begin);
                ReadExactlyAt(source, writer.buffer, writer.position, table.Value[1]);
                // In the copy of the table parsed into os2Table, the word that ReadHeaderTables
                // stores as WidthClass is set to 8; the source stream is not changed. The saved
                // position is restored so the padding step advances from the table start.
                if (table.Key.Equals(EmbeddedStrings.GetString(-1351912413)))
                {
                    int saved = writer.position;
                    writer.position += 8;
                    writer.WriteUInt16(8);
                    writer.position = saved;
                }
                writer.position += (table.Value[1] + 3) & -4;
            }
            // Writes a fixed constant minus the checksum of the whole assembled buffer into byte 8
            // of the header table.
            if (headOffset > -1)
            {
                writer.position = headOffset + 8;
                int adjustment = -1313820742 - ComputeChecksum(writer.buffer);
                writer.WriteInt32(adjustment);
            }
            // The source stream is disposed in the finally block on this path only; the early
            // return above hands it to the caller.
            return new MemoryStream(writer.buffer);
        }
        finally
        {
            source.Dispose();
        }
    }
    /// <summary>
    /// Builds a new font from this one and loads it through Load with loadMetrics false. It can
    /// replace the character map, add a synthesized table when the os2Table source is missing,
    /// replace the names when name is non-empty, and always rewrite the two tables read last in
    /// ReadHeaderTables and first in it. Returns null if loading the result fails.
    /// </summary>
    public FontReader BuildFontWithName(string name, IntKeyHashMap characterMap, int[] encodings)
    {
        MemoryStreamFactory state = new MemoryStreamFactory();
        state.writer = new BigEndianWriter();
        Dictionary<string, int[]> tables;
        byte[] headData;
        Stream source = streamFactory();
        try
        {
            // The int arrays are cloned so that overwriting an offset below does not change this
            // reader's own directory.
            tables = new Dictionary<string, int[]>(tableDirectory.Select(t => new KeyValuePair<string, int[]>(t.Key, (int[])t.Value.Clone())));
            byte[] cmapData = null;
            byte[] os2Data = null;
            byte[] nameData = null;

            if (characterMap != null && characterMap.Count() > 0)
            {
                List<int> startCodes = new List<int>();
                List<int> endCodes = new List<int>();
                List<int> deltas = new List<int>();
                int lastCode = -1;
                int lastGlyph = -1;
                int maxGlyph = 65535;
                // Builds format 4 segments from the sorted codes, leaving out 65535 and glyphs
                // outside 1 to 65535. A new segment starts whenever the code or glyph is not one
                // more than the last. Example: 65→3, 66→4, 68→5 give segments 65–66 with delta -62
                // and 68–68 with delta -63.
                foreach (int code in characterMap.SortedKeys().Where(c => c != 65535))
                {
                    int glyph = characterMap[code];
                    if (glyph >= 1 && glyph <= maxGlyph)
                    {
                        if ((glyph - 1 != lastGlyph) || (code - 1) != lastCode)
                        {
                            if (lastCode > -1)
                                endCodes.Add(lastCode);
                            startCodes.Add(code);
                            deltas.Add(glyph - code);
                        }
                        lastCode = code;
                        lastGlyph = glyph;
                    }
                }
                if (lastCode > -1)
                    endCodes.Add(lastCode);
                // Adds the closing 0xFFFF segment that format 4 readers stop on.
                startCodes.Add(65535);
                endCodes.Add(65535);
                deltas.Add(1);

                int encodingCount = encodings.Length;
                // A 16-byte fixed part plus four 2-byte arrays per segment. Three segments give 16
                // + 24 = 40. Each encoding gets its own identical copy of the subtable.
                int subtableLength = 16 + startCodes.Count * 2 * 4;
                cmapData = new byte[4 + 8 * encodingCount + subtableLength * encodingCount];
                state.writer.buffer = cmapData;
                state.writer.position = 0;
                state.writer.WriteUInt16(0);
                state.writer.WriteUInt16(encodingCount);
                int subtableOffset = 4 + 8 * encodingCount;
                for (int i = 0; i < encodingCount; i++)
                {
                    // Each encodings entry packs the platform ID in the high 16 bits and the
                    // encoding ID in the low 16, so 0x00030001 gives platform 3, encoding 1.
                    state.writer.WriteUInt16((encodings[i] >> 16) & 65535);
                    state.writer.WriteUInt16(encodings[i] & 65535);
                    state.writer.WriteInt32(subtableOffset);
                    subtableOffset += subtableLength;
                }
                for (int i = 0; i < encodingCount; i++)
                {
                    state.writer.WriteUInt16(4);
                    state.writer.WriteUInt16(subtableLength);
                    state.writer.WriteUInt16(0);
                    state.writer.WriteUInt16(2 * startCodes.Count);
                    // searchRange is 2 × 2^floor(log2 segments). Three segments give 4,
                    // entrySelector log2(2) = 1, and rangeShift 6 - 4 = 2.
                    int searchRange = 2 * (1 << (int)Math.Floor(Math.Log(startCodes.Count, 2.0)));
                    state.writer.WriteUInt16(searchRange);
                    state.writer.WriteUInt16((int)Math.Log(searchRange / 2, 2.0));
                    state.writer.WriteUInt16(2 * startCodes.Count - searchRange);

                    for (int j = 0; j < endCodes.Count; j++)
                        state.writer.WriteUInt16(endCodes[j]);

                    state.writer.WriteUInt16(0);
                    for (int j = 0; j < startCodes.Count; j++)
                        state.writer.WriteUInt16(startCodes[j]);
                    // Negative deltas are written as their low 16 bits, for example -62 as 65474.
                    // The mod-65536 addition in readers brings back the intended glyph.
                    for (int j = 0; j < deltas.Count; j++)
                        state.writer.WriteUInt16(deltas[j]);
                    // All range offsets are zero, so every segment is mapped by delta arithmetic
                    // alone.
                    for (int j = 0; j < deltas.Count; j++)
                        state.writer.WriteUInt16(0);
                }
                // Offset [0] is left 0 because this table's bytes come from cmapData, not from the
                // source stream.
                int[] cmapEntry = new int[3];
                cmapEntry[2] = ComputeChecksum(cmapData);
                cmapEntry[1] = cmapData.Length;
                tables[EmbeddedStrings.GetString(-1351912404)] = cmapEntry;
            }

            // Built only when the font has no such table. It writes a 96-byte table in the order
            // ReadHeaderTables reads it, with 3 as the leading version word and 8 in the slot read
            // as WidthClass. Values come from os2Table, which at this point holds the
            // horizontal-header fallbacks.
            if (!tables.ContainsKey(EmbeddedStrings.GetString(-1351912413)))
            {
                os2Data = new byte[96];
                state.writer.buffer = os2Data;
                state.writer.position = 0;
                state.writer.WriteUInt16(3);
                state.writer.WriteUInt16(os2Table.Version);
                state.writer.WriteUInt16(os2Table.XAvgCharWidth);
                state.writer.WriteUInt16(os2Table.WeightClass);
                state.writer.WriteUInt16(8);
                state.writer.WriteUInt16(os2Table.TypoAscenderRaw);
                state.writer.WriteUInt16(os2Table.TypoDescenderRaw);
                state.writer.WriteUInt16(os2Table.TypoLineGapRaw);
                state.writer.WriteUInt16(os2Table.WinDescenderRaw);
                state.writer.WriteUInt16(os2Table.WinAscenderRaw);
                state.writer.WriteUInt16(os2Table.StrikeoutSizeRaw);
                state.writer.WriteUInt16(os2Table.StrikeoutPositionRaw);
                state.writer.WriteUInt16(os2Table.SubscriptXSizeRaw);
                state.writer.WriteUInt16(os2Table.SubscriptYOffsetRaw);
                state.writer.WriteUInt16(os2Table.SuperscriptYSize);
                state.writer.WriteUInt16(os2Table.FirstCharIndex);
                Array.Copy(os2Table.Panose, 0, state.writer.buffer, state.writer.position, os2Table.Panose.Length);
                state.writer.position += os2Table.Panose.Length;
                state.writer.WriteInt32(os2Table.UnicodeRange1);
                state.writer.WriteInt32(os2Table.UnicodeRange2);
                state.writer.WriteInt32(os2Table.UnicodeRange3);
                state.writer.WriteInt32(os2Table.UnicodeRange4);
                Array.Copy(os2Table.VendorTag, 0, state.writer.buffer, state.writer.position, os2Table.VendorTag.Length);
                state.writer.position += os2Table.VendorTag.Length;
                // A zero FsSelection is written as 64.
                state.writer.WriteUInt16(os2Table.FsSelection == 0 ? 64 : os2Table.FsSelection);
                // If either value is below 32, the first is written as 32 and the second as the
                // larger of 32 and the highest mapped code.
                if (os2Table.FirstPpem < 32 || os2Table.LastPpem < 32)
                {
                    state.writer.WriteUInt16(32);
                    int[] codes = characterMap != null ? characterMap.SortedKeys() : new int[0];
                    if (codes.Length != 0)
                        state.writer.WriteUInt16(Math.Max(32, codes.Max()));
                    else
                        state.writer.WriteUInt16(32);
                }
                else
                {
                    state.writer.WriteUInt16(os2Table.FirstPpem);
                    state.writer.WriteUInt16(os2Table.LastPpem);
                }
                state.writer.WriteUInt16(os2Table.CapHeightRaw);
                // The descender is written as non-positive and the descender metric as a
                // magnitude, the same signs ReadHeaderTables produces.
                state.writer.WriteUInt16(os2Table.DescenderRaw > 0 ? -os2Table.DescenderRaw : os2Table.DescenderRaw);
                state.writer.WriteUInt16(os2Table.LeadingRaw);
                state.writer.WriteUInt16(os2Table.AscenderRaw);
                state.writer.WriteUInt16(Math.Abs(os2Table.DescenderMetricRaw));
                state.writer.WriteInt32(os2Table.CodePageRange1);
                state.writer.WriteInt32(os2Table.CodePageRange2);
                state.writer.WriteUInt16(os2Table.Reserved1);
                state.writer.WriteUInt16(os2Table.XHeightRaw);
                state.writer.WriteUInt16(os2Table.Reserved2);
                state.writer.WriteUInt16(os2Table.Reserved3);
                state.writer.WriteUInt16(os2Table.Reserved4);

                int[] os2Entry = new int[3];
                os2Entry[2] = ComputeChecksum(os2Data);
                os2Entry[1] = os2Data.Length;
                tables[EmbeddedStrings.GetString(-1351912413)] = os2Entry;
            }

            if (!String.IsNullOrEmpty(name))
            {
                // Name IDs 1, 3, 4, 6 and 10 get the given name, IDs 2 and 5 get fixed strings,
                // and the null slots are skipped. Each string is written twice, once for platform
                // 1 in ASCII and once for platform 3 in UTF-16BE, so recordCount is 7 × 2 = 14.
                string[] names = new[] { null, name, EmbeddedStrings.GetString(-1351912352), name, name, EmbeddedStrings.GetString(-1351912302), name, null, null, null, name };
                int recordCount = names.Where(n => !String.IsNullOrEmpty(n)).Count() * 2;
                // The header plus records take 6 + 14 × 12 = 174 bytes, and that size is also the
                // string storage offset written below.
                state.writer.buffer = new byte[6 + recordCount * 12];
                state.writer.position = 0;
                state.writer.WriteUInt16(0);
                state.writer.WriteUInt16(recordCount);
                state.writer.WriteUInt16(state.writer.buffer.Length);
                // A placeholder copy of the header goes into the stream first, so string data
                // starts right after the record area. The header is rewritten at the end, once the
                // records are filled.
                MemoryStream stream = new MemoryStream();
                stream.Write(state.writer.buffer, 0, state.writer.buffer.Length);
                for (int nameId = 0; nameId < names.Length; nameId++)
                {
                    if (!String.IsNullOrEmpty(names[nameId]))
                    {
                        state.writer.WriteUInt16(1);
                        state.writer.WriteUInt16(0);
                        state.writer.WriteUInt16(0);
                        state.writer.WriteUInt16(nameId);
                        byte[] asciiBytes = System.Text.Encoding.ASCII.GetBytes(names[nameId]);
                        state.writer.WriteUInt16(asciiBytes.Length);
                        // The cast applies to Position alone, and subtracting the header size
                        // makes the offset relative to the storage area; the first string gets 0.
                        state.writer.WriteUInt16((ushort)stream.Position - state.writer.buffer.Length);
                        stream.Write(asciiBytes, 0, asciiBytes.Length);
                    }
                }
                for (int nameId = 0; nameId < names.Length; nameId++)
                {
                    if (!String.IsNullOrEmpty(names[nameId]))
                    {
                        state.writer.WriteUInt16(3);
                        state.writer.WriteUInt16(1);
                        state.writer.WriteUInt16(1033);
                        state.writer.WriteUInt16(nameId);
                        byte[] unicodeBytes = System.Text.Encoding.BigEndianUnicode.GetBytes(names[nameId]);
                        state.writer.WriteUInt16(unicodeBytes.Length);
                        state.writer.WriteUInt16((ushort)stream.Position - state.writer.buffer.Length);
                        stream.Write(unicodeBytes, 0, unicodeBytes.Length);
                    }
                }
                // Overwrites the placeholder with the completed header and records.
                stream.Seek(0, SeekOrigin.Begin);
                stream.Write(state.writer.buffer, 0, state.writer.buffer.Length);
                nameData = stream.ToArray();

                int[] nameEntry = new int[3];
                nameEntry[2] = ComputeChecksum(nameData);
                nameEntry[1] = nameData.Length;
                tables[EmbeddedStrings.GetString(-1352025810)] = nameEntry;
            }

            // The table is always 32 bytes. When it exists, its first 32 bytes are copied and the
            // version word replaced. Otherwise zero angle, zero underline position,
            // SubscriptYOffsetRaw and the bold flag are written in the slots ReadHeaderTables
            // reads as italic angle, underline position, underline thickness and bold flag.
            byte[] postData = new byte[32];
            if (tables.TryGetValue(EmbeddedStrings.GetString(-1352035367), out int[] postSource))
            {
                source.Seek(postSource[0], SeekOrigin.Begin);
                ReadExactly(source, postData);
                state.writer.buffer = postData;
                state.writer.position = 0;
                state.writer.WriteInt32(0x30000);
            }
            else
            {
                state.writer.buffer = postData;
                state.writer.position = 0;
                state.writer.WriteInt32(0x30000);
                state.writer.WriteInt32(0);
                state.writer.WriteUInt16(0);
                state.writer.WriteUInt16(os2Table.SubscriptYOffsetRaw);
                state.writer.WriteInt32(IsBold() ? 1 : 0);
            }

            int[] postEntry = new int[3];
            postEntry[2] = ComputeChecksum(postData);
            postEntry[1] = postData.Length;
            tables[EmbeddedStrings.GetString(-1352035367)] = postEntry;

            headData = null;
            // Copies the first 54 bytes of the header table, clears the 32-bit field at byte 8 and
            // writes a fixed constant at byte 12.
            if (tables.TryGetValue(EmbeddedStrings.GetString(-1352034915), out int[] headSource))
            {
                headData = new byte[54];
                source.Seek(headSource[0], SeekOrigin.Begin);
                ReadExactly(source, headData);
                state.writer.buffer = headData;
                state.writer.position = 8;
                state.writer.WriteInt32(0);
                state.writer.WriteInt32(0x5F0F3CF5);

                int[] headEntry = new int[3];
                headEntry[2] = ComputeChecksum(headData);
                headEntry[1] = headData.Length;
                tables[EmbeddedStrings.GetString(-1352034915)] = headEntry;
            }
            int totalSize = 0;
            int tableCount = 0;
            foreach (KeyValuePair<string, int[]> table in tables)
            {
                tableCount++;
                totalSize += (table.Value[1] + 3) & -4;
            }
            int tableOffset = 16 * tableCount + 12;
            totalSize += tableOffset;
            state.writer.buffer = new byte[totalSize];
            state.writer.position = 0;
            state.writer.WriteInt32(65536);
            state.writer.WriteUInt16(tableCount);
            int entrySelector = (int)Math.Floor(Math.Log(tableCount, 2.0));
            state.writer.WriteUInt16((1 << entrySelector) * 16);
            state.writer.WriteUInt16(entrySelector);
            state.writer.WriteUInt16((tableCount - (1 << entrySelector)) * 16);
            foreach (KeyValuePair<string, int[]> table in tables.OrderBy(t => t.Key))
            {
                state.writer.WriteAscii(table.Key);
                state.writer.WriteInt32(table.Value[2]);
                int length = table.Value[1];
                // Only the header entry's offset is moved to its new place, so the final patch
                // below can find it. Every other entry keeps its source offset, which the copy
                // loop still needs to read from source.
                if (table.Key.Equals(EmbeddedStrings.GetString(-1352034915)) && headData != null)
                    table.Value[0] = tableOffset;
                state.writer.WriteInt32(tableOffset);
                state.writer.WriteInt32(length);
                tableOffset += (length + 3) & -4;
            }
            foreach (KeyValuePair<string, int[]> table in tables.OrderBy(t => t.Key))
            {
                // Rebuilt tables come from their byte arrays, and all others are copied from the
                // source at their original offsets. Both loops order tags the same way, so data
                // lines up with the directory.
                if (table.Key.Equals(EmbeddedStrings.GetString(-1351912404)) && cmapData != null)
                    Array.Copy(cmapData, 0, state.writer.buffer, state.writer.position, cmapData.Length);
                else if (table.Key.Equals(EmbeddedStrings.GetString(-1351912413)) && os2Data != null)
                    Array.Copy(os2Data, 0, state.writer.buffer, state.writer.position, os2Data.Length);
                else if (table.Key.Equals(EmbeddedStrings.GetString(-1352025810)) && nameData != null)
                    Array.Copy(nameData, 0, state.writer.buffer, state.writer.position, nameData.Length);
                else if (table.Key.Equals(EmbeddedStrings.GetString(-1352035367)) && postData != null)
                    Array.Copy(postData, 0, state.writer.buffer, state.writer.position, postData.Length);
                else if (table.Key.Equals(EmbeddedStrings.GetString(-1352034915)) && headData != null)
                    Array.Copy(headData, 0, state.writer.buffer, state.writer.position, headData.Length);
                else
                {
                    source.Seek(table.Value[0], SeekOrigin.Begin);
                    ReadExactlyAt(source, state.writer.buffer, state.writer.position, table.Value[1]);
                    // Applies the same WidthClass-slot patch as BuildStream to the copied table.
                    if (table.Key.Equals(EmbeddedStrings.GetString(-1351912413)))
                    {
                        int saved = state.writer.position;
                        state.writer.position += 8;
                        state.writer.WriteUInt16(8);
                        state.writer.position = saved;
                    }
                }
                state.writer.position += (table.Value[1] + 3) & -4;
            }
            if (tables.TryGetValue(EmbeddedStrings.GetString(-1352034915), out int[] finalHead))
            {
                // finalHead[0] now holds the header's offset in the new buffer, set in the
                // directory loop above.
                state.writer.position = finalHead[0] + 8;
                int adjustment = -1313820742 - ComputeChecksum(state.writer.buffer);
                state.writer.WriteInt32(adjustment);
            }
        }
        finally
        {
            source?.Dispose();
        }
        // The factory wraps the same buffer in a new MemoryStream on each call, so the new reader
        // can reopen it for lazy loading.
        return Load(state.OpenMemoryStream, null, false);
    }
    /// <summary>
    /// Keeps the requested glyphs plus glyph 0 and every component of kept composite glyphs; all
    /// other glyphs become empty. Glyph IDs are not renumbered. Adds 0 to the caller's set. Returns
    /// this when there is no glyph table; a missing location table throws out of this method.
    /// </summary>
    public FontReader SubsetGlyphs(HashSet<int> glyphs)
    {
        SubsetWriterState state = new SubsetWriterState();
        state.writer = new BigEndianWriter();
        glyphs.Add(0);
        Stream source;
        List<int> glyphList = glyphs.ToList();
        source = streamFactory();
        try
        {
            int[] offsets, entry;
            int skip, glyph;
            if (!tableDirectory.TryGetValue(EmbeddedStrings.GetString(-1351911954), out entry))
                return this;
            int glyphTableOffset = entry[0];
            offsets = ReadGlyphOffsets(source, out bool shortFormat);
            if (offsets == null)
                throw CreateException(EmbeddedStrings.GetString(-1351912433));
            // Count is read on each pass, so components added during the loop are visited too,
            // which also covers nested composites. Every glyph ID must be below the number of
            // offsets minus one.
            for (int i = 0; i < glyphList.Count; i++)
            {
                int current = glyphList[i];
                int glyphOffset = offsets[current];
                if (glyphOffset != offsets[current + 1])
                {
                    source.Seek(glyphTableOffset + glyphOffset, SeekOrigin.Begin);
                    // A negative contour count marks a composite glyph; the 8 skipped bytes are
                    // its bounds. In each component, flag bit 5 (32) means more components follow.
                    // Bit 0 makes the arguments words (4 bytes) instead of bytes (2). Bits 3, 6
                    // and 7 add a 2-, 4- or 8-byte transform.
                    if (ReadInt16(source) < 0)
                    {
                        SkipBytes(source, 8L);
                        while (true)
                        {
                            int flags = ReadUInt16(source);
                            int component = ReadUInt16(source);
                            if (!glyphList.Contains(component))
                                glyphList.Add(component);
                            if ((flags & 32) == 0)
                                break;
                            if ((flags & 1) != 0)
                                skip = 4;
                            else
                                skip = 2;
                            if ((flags & 8) != 0)
                                skip += 2;
                            else if ((flags & 64) != 0)
                                skip += 4;
                            if ((flags & 128) != 0)
                                skip += 8;
                            SkipBytes(source, skip);
                        }
                    }
                }
            }
            // The offset array keeps its original length, so dropped glyphs get zero-length
            // entries and surviving glyph IDs stay valid.
            int[] newOffsets = new int[offsets.Length];
            glyphList.Sort();
            int glyphDataSize = 0;
            // Example: kept lengths 10 and 7 total 17, padded to 20. The unpadded total is kept
            // for the directory length.
            foreach (int kept in glyphList)
                glyphDataSize += offsets[kept + 1] - offsets[kept];
            int unpaddedGlyphDataSize = glyphDataSize;
            glyphDataSize = (glyphDataSize + 3) & -4;
            byte[] glyphData = new byte[glyphDataSize];
            int writePosition = 0;
            int listIndex = 0;
            // Walks every slot, including the final end slot, while listIndex moves through the
            // sorted kept list. Each slot records the current write position, and only kept glyphs
            // move it forward.
            for (glyph = 0; glyph < newOffsets.Length; glyph++)
            {
                newOffsets[glyph] = writePosition;
                if (listIndex < glyphList.Count && glyphList[listIndex] == glyph)
                {
                    listIndex++;
                    newOffsets[glyph] = writePosition;
                    int start = offsets[glyph];
                    int length = offsets[glyph + 1] - start;
                    if (length > 0)
                    {
                        source.Seek(glyphTableOffset + start, SeekOrigin.Begin);
                        ReadExactlyAt(source, glyphData, writePosition, length);
                        writePosition += length;
                    }
                }
            }
            // The original location format is kept. Short entries store offset / 2, which works
            // because each kept length is a difference of even source offsets.
            int locationSize = shortFormat ? (newOffsets.Length * 2) : (newOffsets.Length * 4);
            byte[] locationData = new byte[(locationSize + 3) & -4];
            state.writer.buffer = locationData;
            state.writer.position = 0;
            foreach (int offset in newOffsets)
            {
                if (shortFormat)
                    state.writer.WriteUInt16(offset / 2);
                else
                    state.writer.WriteInt32(offset);
            }
            int totalSize = 0;
            // Starts at 2 for the rebuilt glyph and location tables. Those two tags are also in
            // KnownTables, so they are excluded here to avoid counting them twice.
            int tableCount = 2;
            foreach (string tag in KnownTables)
            {
                if (!tag.Equals(EmbeddedStrings.GetString(-1351911954)) && !tag.Equals(EmbeddedStrings.GetString(-1351912433)) && tableDirectory.TryGetValue(tag, out entry))
                {
                    tableCount++;
                    totalSize += (entry[1] + 3) & -4;
                }
            }
            totalSize += locationData.Length;
            totalSize += glyphData.Length;
            int tableOffset = 16 * tableCount + 12;
            totalSize += tableOffset;
            state.writer.buffer = new byte[totalSize];
            state.writer.position = 0;
            state.writer.WriteInt32(65536);
            state.writer.WriteUInt16(tableCount);
            int entrySelector = (int)Math.Floor(Math.Log(tableCount, 2.0));
            state.writer.WriteUInt16((1 << entrySelector) * 16);
            state.writer.WriteUInt16(entrySelector);
            state.writer.WriteUInt16((tableCount - (1 << entrySelector)) * 16);
            foreach (string tag in KnownTables)
            {
                if (tableDirectory.TryGetValue(tag, out entry))
                {
                    state.writer.WriteAscii(tag);
                    int length;
                    // The new glyph and location data get fresh checksums and their unpadded
                    // lengths, while the offsets still move forward by the padded size.
                    if (tag.Equals(EmbeddedStrings.GetString(-1351911954)))
                    {
                        state.writer.WriteInt32(ComputeChecksum(glyphData));
                        length = unpaddedGlyphDataSize;
                    }
                    else if (tag.Equals(EmbeddedStrings.GetString(-1351912433)))
                    {
                        state.writer.WriteInt32(ComputeChecksum(locationData));
                        length = locationSize;
                    }
                    else
                    {
                        state.writer.WriteInt32(entry[2]);
                        length = entry[1];
                    }
                    state.writer.WriteInt32(tableOffset);
                    state.writer.WriteInt32(length);
                    tableOffset += (length + 3) & -4;
                }
            }
            foreach (string tag in KnownTables)
            {
                if (tableDirectory.TryGetValue(tag, out entry))
                {
                    if (tag.Equals(EmbeddedStrings.GetString(-1351911954)))
                    {
                        Array.Copy(glyphData, 0, state.writer.buffer, state.writer.position, glyphData.Length);
                        state.writer.position += glyphData.Length;
                        glyphData = null;
                    }
                    else if (tag.Equals(EmbeddedStrings.GetString(-1351912433)))
                    {
                        Array.Copy(locationData, 0, state.writer.buffer, state.writer.position, locationData.Length);
                        state.writer.position += locationData.Length;
                        locationData = null;
                    }
                    else
                    {
                        // Other tables are copied from the source and padded to 4 bytes, in the
                        // same KnownTables order as the directory.
                        source.Seek(entry[0], SeekOrigin.Begin);
                        ReadExactlyAt(source, state.writer.buffer, state.writer.position, entry[1]);
                        state.writer.position += (entry[1] + 3) & -4;
                    }
                }
            }
        }
        finally
        {
            source?.Dispose();
        }
        // The new reader reloads from the subset buffer with loadMetrics false.
        return Load(state.OpenSubsetStream, null, false);
    }
    public override string ToString()
    {
        // A null SourceUri adds nothing between the two fixed parts.
        return SubfamilyName() + EmbeddedStrings.GetString(-1351893768) + SourceUri()?.ToString() + EmbeddedStrings.GetString(-1352013645);
    }
    /// <summary>
    /// Any exception, such as a missing required table or a truncated stream, makes this return
    /// null instead of throwing. The factory is called once here and may be called again later by
    /// EnsureLoaded.
    /// </summary>
    public static FontReader Load(Func<Stream> factory, Uri uri, bool loadMetrics)
    {
        try
        {
            FontReader reader = new FontReader(factory, uri);
            using (Stream stream = factory())
            {
                reader.ParseTables(stream);
                if (loadMetrics)
                {
                    reader.ReadCharacterMaps(stream);
                    reader.ReadGlyphBounds(stream);
                    reader.ReadAdvanceWidths(stream);
                    reader.ReadKerning(stream);
                }
            }
            return reader;
        }
        catch
        {
            return null;
        }
    }
    public static IEnumerable<FontReader> EnumerateFonts(Func<Stream> factory, Uri uri)
    {
        int state = -2;
        return new FontsFromStreamIterator(state)
        {
            SourceStreamFactory = factory,
            SourceUri = uri
        };
    }
    public static IEnumerable<FontReader> EnumerateFontsInFile(string path, bool includeSubfolders)
    {
        int state = -2;
        return new FileResourceEnumerator(state)
        {
            FilePath = path,
            IncludeSubfolders = includeSubfolders
        };
    }
    public static IEnumerable<FontReader> EnumerateFontsInDirectory(string family, string subfamily)
    {
        int state = -2;
        return new FontsFromFamilyIterator(state)
        {
            FamilyName = family,
            SubfamilyName = subfamily
        };
    }

    private IntKeyHashMap CreateCharacterMap()
    {
        return SelectCharacterMap();
    }

    /// <summary>
    /// OpenSubsetStream is handed to Load as the new font's factory; each call wraps the same byte
    /// array in a new stream.
    /// </summary>
    private sealed class SubsetWriterState
    {
        public BigEndianWriter writer;

        internal Stream OpenSubsetStream()
        {
            return new MemoryStream(writer.buffer);
        }
    }
    /// <summary>
    /// Opens the file read-only and lets other readers open it at the same time.
    /// </summary>
    private sealed class FileStreamFactory
    {
        public FileInfo fileInfo;

        internal Stream OpenFileStream()
        {
            return new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
    }
    /// <summary>
    /// Raw horizontal-header values in font units, filled by ReadHeaderTables in file order.
    /// </summary>
    private sealed class HorizontalHeaderTable
    {
        public short Ascender;
        public short Descender;
        public short LineGap;
        public int AdvanceWidthMax;
        public short MinLeftSideBearing;
        public short MinRightSideBearing;
        public short XMaxExtent;
        public short CaretSlopeRise;
        public short CaretSlopeRun;
        public int NumberOfHMetrics;
    }
    /// <summary>
    /// Raw header values in font units; UnitsPerEm is the divisor for every em-based metric in the
    /// reader.
    /// </summary>
    private sealed class HeadTable
    {
        public ushort MajorVersion;
        public ushort MinorVersion;
        public int FontRevision;
        public int ChecksumAdjustment;
        public int MagicNumber;
        public int HeadFlags;
        public int UnitsPerEm;
        public long Created;
        public long Modified;
        public short XMin;
        public short YMin;
        public short XMax;
        public short YMax;
        public int MacStyle;
        public ushort LowestRecPpem;
        public short FontDirectionHint;
        public short IndexToLocFormat;
        public short GlyphDataFormat;
    }
    /// <summary>
    /// Returns a stream already positioned at StreamOffset, which is the nonzero-position case that
    /// BuildStream copies into a standalone buffer.
    /// </summary>
    private sealed class EntryStreamFactory
    {
        public int StreamOffset;
        public StreamFactoryHolder StreamSource;

        internal Stream OpenAtOffset()
        {
            Stream stream = StreamSource.StreamFactory();
            stream.Seek(StreamOffset, SeekOrigin.Begin);
            return stream;
        }
    }
    /// <summary>
    /// Both finder methods search the directory and all its subdirectories with the given pattern.
    /// </summary>
    private sealed class DirectoryScanner
    {
        public DirectoryInfo directory;
        public Func<string, IEnumerable<FileInfo>> FileFinderA;
        public Func<string, IEnumerable<FileInfo>> FileFinderB;

        internal IEnumerable<FileInfo> FindFiles(string pattern)
        {
            return directory.GetFiles(pattern, SearchOption.AllDirectories);
        }
        internal IEnumerable<FileInfo> FindFiles2(string pattern)
        {
            return directory.GetFiles(pattern, SearchOption.AllDirectories);
        }
    }
    /// <summary>
    /// Fields hold raw font-unit values, either read from the table or derived from the horizontal
    /// header. Any field ReadHeaderTables does not set stays zero.
    /// </summary>
    private sealed class Os2Table
    {
        public short Version;
        public int XAvgCharWidth;
        public int WeightClass;
        public short WidthClass;
        public short TypoAscenderRaw;
        public short TypoDescenderRaw;
        public short TypoLineGapRaw;
        public short WinDescenderRaw;
        public short WinAscenderRaw;
        public short StrikeoutSizeRaw;
        public short StrikeoutPositionRaw;
        public short SubscriptXSizeRaw;
        public short SubscriptYOffsetRaw;
        public short SuperscriptYSize;
        public short FirstCharIndex;
        public int UnicodeRange1;
        public int UnicodeRange2;
        public int UnicodeRange3;
        public int UnicodeRange4;
        public int FsSelection;
        public int FirstPpem;
        public int LastPpem;
        public short CapHeightRaw;
        public short DescenderRaw;
        public short LeadingRaw;
        public int AscenderRaw;
        public int DescenderMetricRaw;
        public int CodePageRange1;
        public int CodePageRange2;
        public int Reserved1;
        public int XHeightRaw;
        public int Reserved2;
        public int Reserved3;
        public int Reserved4;
        public byte[] Panose = new byte[10];
        public byte[] VendorTag = new byte[4];
    }
    /// <summary>
    /// Fixed-size big-endian writer with no growth. Callers size buffer exactly, and writing past
    /// its end throws IndexOutOfRangeException.
    /// </summary>
    private sealed class BigEndianWriter
    {
        public byte[] buffer;
        public int position;

        /// <summary>
        /// Only the low 16 bits are kept, so -2 is written as 0xFF 0xFE.
        /// </summary>
        public void WriteUInt16(int value)
        {
            buffer[position++] = (byte)(value >> 8);
            buffer[position++] = (byte)(value);
        }
        public void WriteInt32(int value)
        {
            buffer[position++] = (byte)(value >> 24);
            buffer[position++] = (byte)(value >> 16);
            buffer[position++] = (byte)(value >> 8);
            buffer[position++] = (byte)(value);
        }
        /// <summary>
        /// Characters outside ASCII are replaced by the encoder, so table tags must be plain ASCII
        /// to keep four bytes each.
        /// </summary>
        public void WriteAscii(string value)
        {
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(value.ToCharArray());
            Array.Copy(bytes, 0, buffer, position, bytes.Length);
            position += bytes.Length;
        }
    }
    private sealed class FileSource
    {
        public FileInfo fileInfo;
        public Func<Stream> streamFactory;

        internal Stream OpenFileStreamForFile()
        {
            return new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read, FileShare.Read);
        }
    }
    /// <summary>
    /// Like SubsetWriterState, this hands Load a factory that wraps the same finished buffer in a
    /// new MemoryStream on each call.
    /// </summary>
    private sealed class MemoryStreamFactory
    {
        public BigEndianWriter writer;

        internal Stream OpenMemoryStream()
        {
            return new MemoryStream(writer.buffer);
        }
    }
    private sealed class StreamFactoryHolder
    {
        public Func<Stream> StreamFactory;
    }
}
