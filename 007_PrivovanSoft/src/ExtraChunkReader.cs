/*
 * Locates the JP2 header box by walking the top-level boxes from the start of the stream. It then
 * walks the boxes nested inside that box and hands each recognised one to its own parser, keeping
 * each result in a field. All parsing happens once, in Build, which the constructor calls, so the
 * getters afterwards only read those fields. The palette getters fall back to zero or null when no
 * palette was found. ToString and GetWithReturnLine render the collected boxes as bracketed text
 * with a prefix on every line.
 */
using System.Text;

/// <summary>
/// Reads the boxes of a JP2 file up to and including the header box and keeps
/// the image header, colour specification, channel definition, palette and
/// component mapping found in it.
/// </summary>
internal sealed class ExtraChunkReader
{
    #region Fields

    /// <summary>
    /// Four-byte box type codes, compared with the big-endian TBox integer read at offset 4 of
    /// every box header.
    /// </summary>
    private const int SignatureBox = 0x6A502020;
    private const int FileTypeBox = 0x66747970;
    private const int ContiguousCodeStreamBox = 0x6A703263;
    private const int HeaderBox = 0x6A703268;
    private const int ImageHeaderBox = 0x69686472;
    private const int ColourSpecificationBox = 0x636F6C72;
    private const int ChannelDefinitionBox = 0x63646566;
    private const int ComponentMappingBox = 0x636D6170;
    private const int PaletteBox = 0x70636C72;

    /// <summary>
    /// Key/value options consulted by IsOptionEnabled.
    /// </summary>
    public ArgumentCollection Metadata;

    /// <summary>
    /// Consulted by IsSigned when the file has no palette.
    /// </summary>
    public StreamIndex Source;

    /// <summary>
    /// Stays null unless a palette box is found; IsPalettized and the palette getters test this.
    /// </summary>
    private BitGridDecoder palette;

    private EntryTable componentMapping;

    private ColorSpaceInfo colorSpecification;

    private IndexTable channelDefinition;

    private FileHeader4 imageHeader;

    /// <summary>
    /// Read from by Build and passed, with a box offset, to each box parser.
    /// </summary>
    private BinaryStreamBase stream;

    #endregion

    #region Constructors

    /// <summary>
    /// Parsing is eager, so a malformed file makes the constructor throw ContentException and no
    /// instance is produced.
    /// </summary>
    public ExtraChunkReader(BinaryStreamBase stream, StreamIndex source, ArgumentCollection metadata)
    {
        Metadata = metadata;
        this.stream = stream;
        Source = source;
        Build();
    }

    #endregion

    public static readonly string NewLine = System.Environment.NewLine;

    #region Getter

    /// <summary>
    /// Raw ICC profile of the colour specification box.
    /// </summary>
    public byte[] GetRawIcc()
    {
        return colorSpecification.ProfileData();
    }

    /// <summary>
    /// Specification method of the colour specification box.
    /// </summary>
    public SpecMethod GetMethod()
    {
        return colorSpecification.ColorType();
    }

    public BitGridDecoder GetPalette()
    {
        return palette;
    }

    /// <summary>
    /// Returns 0 when there is no palette, as GetPaletteBitDepth and GetPaletteValue also do.
    /// </summary>
    public int GetPaletteColumnCount()
    {
        if (palette != null)
        {
            return palette.ColumnCount();
        }
        return 0;
    }

    public bool IsPalettized()
    {
        return palette != null;
    }

    #endregion

    #region Static Methods

    /// <summary>
    /// Puts the given prefix before the text and after every line break in it.
    /// </summary>
    /// <param name="command">Prefix to insert</param>
    /// <returns>new string</returns>
    public static string GetWithReturnLine(string command, StringBuilder it)
    {
        return GetWithReturnLine(command, it.ToString());
    }

    /// <summary>
    /// Puts the given prefix before the text and after every line break in it.
    /// </summary>
    /// <param name="command">Prefix to insert</param>
    /// <returns>new string</returns>
    public static string GetWithReturnLine(string command, string it)
    {
        var string2Replace = new StringBuilder(it);
        // Only the first character of the platform line break is matched.
        char localLineSeparator = NewLine[0];

        // Scans from the end so that an insertion at i + 1 never shifts positions still to be
        // checked; the loop stops before index 0. For example, with command "> " and text "a\nb"
        // where NewLine is "\n", the result is "> a\n> b".
        int i = string2Replace.Length;
        while ((i -= 1) > 0)
        {
            if (string2Replace[i] == localLineSeparator)
            {
                string2Replace.Insert(i + 1, command);
            }
        }
        // The prefix for the first line is added here rather than in the loop.
        return command + string2Replace.ToString();
    }

    #endregion

    /// <summary>
    /// Walks the top level boxes up to the header box and reads the boxes inside it.
    /// </summary>
    /// <exception cref="ContentException">The file structure is not valid</exception>
    protected internal void Build()
    {
        int id;
        long value = 0L;
        int offset = 0;
        // Sixteen bytes cover LBox, TBox and the optional 64-bit XLBox.
        byte[] buf = new byte[16];
        int count = 0;
        while (true)
        {
            // These two calls load the 16 bytes at offset into buf, which the following lines
            // parse as a box header.
            stream.WriteInt2(offset);
            stream.WriteBytes(buf, 0, 16);
            value = RecordHeader4.ReadBigEndianInt32(buf, 0);
            int headerLength = 8;
            // An LBox of 1 means the real length is the 64-bit value after the type field, and the
            // header is then 16 bytes long.
            if (value == 1)
            {
                value = RecordHeader4.ReadBigEndianInt64(buf, 8);
                headerLength = 16;
            }
            id = RecordHeader4.ReadBigEndianInt32(buf, 4);
            // The first box must be the signature box and the second the file type box; any other
            // order is rejected.
            if (count == 0 && id != SignatureBox)
            {
                throw new ContentException(EmbeddedStrings.GetString(-1352121928));
            }
            else
            {
                if (count == 1 && id != FileTypeBox)
                {
                    throw new ContentException(EmbeddedStrings.GetString(-1352121901));
                }
            }
            // Reaching a code stream box before the header box is an error.
            if (id == ContiguousCodeStreamBox)
            {
                throw new ContentException(EmbeddedStrings.GetString(-1352121874));
            }
            else
            {
                // The header box ends the walk without a length check, and offset still points at
                // its start.
                if (id == HeaderBox)
                {
                    break;
                }
            }
            CheckBoxLength(value, offset, headerLength);
            count++;
            // The cast stays in range because CheckBoxLength has kept offset + value at most
            // int.MaxValue.
            offset = (int)(offset + value);
        }
        // End of the header box, whose length includes its own header. For example, a signature
        // box of 12 and a file type box of 20 put the header box at 32; with a length of 45, the
        // nested boxes are read from 40 up to 77.
        long runningLength = offset + value;
        // buf still holds the header box's own header, so its LBox tells whether 8 more bytes of
        // XLBox must be skipped.
        if (RecordHeader4.ReadBigEndianInt32(buf, 0) == 1)
        {
            offset = offset + 8;
        }
        offset = offset + 8;
        // skip the LBox and TBox
        while (offset < runningLength)
        {
            // read the length value and the box type
            stream.WriteInt2(offset);
            stream.WriteBytes(buf, 0, 16);
            value = RecordHeader4.ReadBigEndianInt32(buf, 0);
            // Nested boxes may not use the 64-bit length form.
            if (value == 1)
            {
                throw new ContentException(EmbeddedStrings.GetString(-1352122358));
            }
            id = RecordHeader4.ReadBigEndianInt32(buf, 4);
            CheckBoxLength(value, offset, 8);
            // Unknown types are skipped; a repeated type replaces the earlier result, since each
            // case simply reassigns its field.
            switch (id)
            {
                case ImageHeaderBox:
                    {
                        imageHeader = new FileHeader4(stream, offset);
                        break;
                    }

                case ColourSpecificationBox:
                    {
                        colorSpecification = new ColorSpaceInfo(stream, offset);
                        break;
                    }

                case ChannelDefinitionBox:
                    {
                        channelDefinition = new IndexTable(stream, offset);
                        break;
                    }

                case ComponentMappingBox:
                    {
                        componentMapping = new EntryTable(stream, offset);
                        break;
                    }

                case PaletteBox:
                    {
                        palette = new BitGridDecoder(stream, offset);
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
            offset = (int)(offset + value);
        }
        // An image header box is required.
        if (imageHeader == null)
        {
            throw new ContentException(EmbeddedStrings.GetString(-1352122336));
        }
        // A palette box and a component mapping box must appear together or not at all.
        if (palette == null && componentMapping != null || palette != null && componentMapping == null)
        {
            throw new ContentException(EmbeddedStrings.GetString(-1352122303));
        }
    }

    /// <summary>
    /// Rejects lengths shorter than the header, which also guarantees that offset moves forward and
    /// both walks end. It also rejects boxes whose end would not fit in an int offset. For example,
    /// offset 100 with length 4 and header length 8 throws.
    /// </summary>
    private static void CheckBoxLength(long length, int offset, int headerLength)
    {
        if (length < headerLength || offset + length > int.MaxValue)
        {
            throw new ContentException("Invalid box length");
        }
    }

    #region Getter

    /// <summary>
    /// Association of the given channel as given by the channel definition box.
    /// </summary>
    public int GetChannelAssociation(int channel)
    {
        // Without a channel definition, each channel maps to itself.
        if (channelDefinition == null)
        {
            return channel;
        }
        // JP2 channel definition associations count colours from 1, hence the + 1.
        return channelDefinition.FindKeyByValue(channel + 1);
    }

    /// <summary>
    /// Colour space given by the colour specification box.
    /// </summary>
    public EnumColorSpace GetColor()
    {
        return colorSpecification.ColorSpace();
    }

    public int GetPaletteBitDepth(int column)
    {
        if (palette != null)
        {
            return palette.GetBitDepth(column);
        }
        return 0;
    }

    public int GetPaletteValue(int row, int column)
    {
        if (palette != null)
        {
            return palette.GetValue(row, column);
        }
        return 0;
    }

    /// <summary>
    /// Without a palette the answer comes from Source; with one, it comes from the palette for that
    /// component.
    /// </summary>
    public bool IsSigned(int component)
    {
        if (palette == null)
        {
            return Source.Z(component);
        }
        return palette.IsSigned(component);
    }

    #endregion

    public override string ToString()
    {
        // Bracketed summary of the colour type, whether the image is palettized, and the colour
        // space name only for an enumerated method. Each box found is then appended on a new line,
        // with a prefix on every line.
        StringBuilder builder = new StringBuilder(EmbeddedStrings.GetString(-1352122233))
            .Append(colorSpecification.ColorTypeName())
            .Append(IsPalettized() ? EmbeddedStrings.GetString(-1352122191) : EmbeddedStrings.GetString(-1352011435))
            .Append(GetMethod() == SpecMethod.ENUMERATED ? colorSpecification.ColorSpaceName() : string.Empty);
        if (imageHeader != null)
        {
            builder.Append(NewLine).Append(GetWithReturnLine(EmbeddedStrings.GetString(-1352122151), imageHeader.ToString()));
        }
        if (channelDefinition != null)
        {
            builder.Append(NewLine).Append(GetWithReturnLine(EmbeddedStrings.GetString(-1352122151), channelDefinition.ToString()));
        }
        if (colorSpecification != null)
        {
            builder.Append(NewLine).Append(GetWithReturnLine(EmbeddedStrings.GetString(-1352122151), colorSpecification.ToString()));
        }
        if (palette != null)
        {
            builder.Append(NewLine).Append(GetWithReturnLine(EmbeddedStrings.GetString(-1352122151), palette.ToString()));
        }
        if (componentMapping != null)
        {
            builder.Append(NewLine).Append(GetWithReturnLine(EmbeddedStrings.GetString(-1352122151), componentMapping.ToString()));
        }
        return builder.Append(']').ToString();
    }

    public bool IsOptionEnabled()
    {
        // Returns false when the option is absent; otherwise the stored value is compared with the
        // expected text, ignoring case via ToUpper on both sides.
        return Metadata.Get(EmbeddedStrings.GetString(-1352122164)) != null && Metadata.Get(EmbeddedStrings.GetString(-1352122164)).ToUpper().Equals(EmbeddedStrings.GetString(-1352009832).ToUpper());
    }

    /// <summary>
    /// Values returned by GetColor from the colour specification.
    /// </summary>
    internal enum EnumColorSpace : int
    {
        Srgb = 0,
        GreyScale = 1,
        YCC = 2,
        esRGB = 3,
        Illegal = 4,
        Unknown = 5,
    }

    /// <summary>
    /// Returned by GetMethod; ToString prints the colour space name only for ENUMERATED.
    /// </summary>
    internal enum SpecMethod : int
    {
        ICC_PROFILED = 0,
        ENUMERATED = 1,
    }
}
