/*
 * Defines several standalone model types. GridCell packs a start and an end grid cell, each with
 * an offset inside the cell, into four 32-bit words and turns them into a pixel rectangle.
 * TextRun5 is a styled run of characters that absorbs an inserted run with a matching style.
 * ShapeCollection2 is a list of path builders with an optional clip rectangle. TextFileOptions
 * holds an encoding and the strings used around exported text, and the rest hold defaults, byte
 * tables, palette data, an exception and a composite label.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkiaSharp;

internal sealed class GridCell : FlaggedRecord
{
    /// <summary>
    /// Looked up once by name in the static constructor and shared by every GridCell; both
    /// constructors pass it to the base.
    /// </summary>
    private static ErrorRecord recordInfo;
    private uint columnStart;
    private uint rowStart;
    private uint columnEnd;
    private uint rowEnd;

    static GridCell()
    {
        recordInfo = PacketRegistry.FindByName(EmbeddedStrings.GetString(-1351985635));
    }

    public GridCell() : base(recordInfo, RecordKind.ClientAnchor)
    {
        base.SetBytes(null);
    }

    public GridCell(BinaryReader reader) : base(recordInfo, reader, RecordKind.ClientAnchor)
    {
    }

    /// <summary>
    /// Each of the four words holds two 16-bit halves: the high half is an offset read back as is,
    /// and the low half is a cell number stored minus one. For columnStart = 0x00400002, Values()
    /// is 64 and ColumnSpan() is 3.
    /// </summary>
    public int Values()
    {
        return (int)((long)(columnStart & 0xFFFF0000u) >> 16);
    }

    public void SetLowBits(int value)
    {
        // Only the high half is replaced, so the low-half cell number is kept as it was.
        columnStart = DataConvert.ReplaceBits(columnStart, 4294901760u, (uint)(value << 16));
    }

    public int GetHighBits()
    {
        return (int)((long)(rowStart & 0xFFFF0000u) >> 16);
    }

    public void SetHighBits(int value)
    {
        rowStart = DataConvert.ReplaceBits(rowStart, 4294901760u, (uint)(value << 16));
    }

    public int ColumnOffset()
    {
        return (int)((long)(columnEnd & 0xFFFF0000u) >> 16);
    }

    public void ColumnOffset(int value)
    {
        columnEnd = DataConvert.ReplaceBits(columnEnd, 4294901760u, (uint)(value << 16));
    }

    public int RowOffset()
    {
        return (int)((long)(rowEnd & 0xFFFF0000u) >> 16);
    }

    public void RowOffset(int value)
    {
        rowEnd = DataConvert.ReplaceBits(rowEnd, 4294901760u, (uint)(value << 16));
    }

    /// <summary>
    /// The low half is stored as one less than the value. A stored 0 reads as 1, and the setter
    /// subtracts one before storing.
    /// </summary>
    public int ColumnSpan()
    {
        return (int)(columnStart & 0xFFFFu) + 1;
    }

    public void ColumnSpan(int value)
    {
        columnStart = DataConvert.ReplaceBits(columnStart, 65535u, (uint)(value - 1));
    }

    public int RowSpan()
    {
        return (int)(rowStart & 0xFFFFu) + 1;
    }

    public void RowSpan(int value)
    {
        rowStart = DataConvert.ReplaceBits(rowStart, 65535u, (uint)(value - 1));
    }

    public int ColumnPadding()
    {
        return (int)(columnEnd & 0xFFFFu) + 1;
    }

    public void ColumnPadding(int value)
    {
        columnEnd = DataConvert.ReplaceBits(columnEnd, 65535u, (uint)(value - 1));
    }

    public int RowPadding()
    {
        return (int)(rowEnd & 0xFFFFu) + 1;
    }

    public void RowPadding(int value)
    {
        rowEnd = DataConvert.ReplaceBits(rowEnd, 65535u, (uint)(value - 1));
    }

    public SKRect Bounds()
    {
        return GetRectangle();
    }

    public override int ReadHeader(BinaryReader reader)
    {
        int result = base.ReadHeader(reader);
        // One 16-bit value is skipped before the four words; BuildBody writes a zero in the same
        // place.
        reader.ReadUInt16();
        columnStart = reader.ReadUInt32();
        rowStart = reader.ReadUInt32();
        columnEnd = reader.ReadUInt32();
        rowEnd = reader.ReadUInt32();
        return result;
    }

    protected override byte[] BuildBody(ListGroup group)
    {
        // The 18-byte body mirrors ReadHeader: a 2-byte zero, then columnStart, rowStart,
        // columnEnd and rowEnd at offsets 2, 6, 10 and 14, in the byte order BitConverter gives on
        // this machine.
        byte[] body = new byte[18];
        BitConverter.GetBytes((ushort)0).CopyTo(body, 0);
        BitConverter.GetBytes(columnStart).CopyTo(body, 2);
        BitConverter.GetBytes(rowStart).CopyTo(body, 6);
        BitConverter.GetBytes(columnEnd).CopyTo(body, 10);
        BitConverter.GetBytes(rowEnd).CopyTo(body, 14);
        return body;
    }

    private SKRect GetRectangle()
    {
        // SKRect takes left, top, right and bottom. The first two values here are distances from
        // cell 1 at offset 0 to the start cell. The last two are distances from the start cell to
        // the end cell, so they are extents from the start point and not coordinates from the
        // origin.
        return new SKRect(get_StringLeft(), get_StringBottom(), get_StringRight(), get_StringTop());
    }

    private int get_StringLeft()
    {
        return HorizontalDistance(1, 0, ColumnSpan(), Values());
    }

    private int get_StringBottom()
    {
        return VerticalDistance(1, 0, RowSpan(), GetHighBits());
    }

    /// <summary>
    /// A column is 64 pixels and offsets are 1/1024 of a column, capped at 1024. Each whole column
    /// from startCell up to endCell adds 64. From (1, 0) to (3, 512): the offsets give 0 and 32, a
    /// difference of 32, and columns 1 and 2 add 128, for 160 in all. When endCell is not above
    /// startCell, only the offset difference counts.
    /// </summary>
    private int HorizontalDistance(int startCell, int startOffset, int endCell, int endOffset)
    {
        int start = HorizontalUnitsToPixels(64, Math.Min(startOffset, 1024));
        int distance = HorizontalUnitsToPixels(64, Math.Min(endOffset, 1024)) - start;
        for (int i = startCell; i < endCell; i++)
        {
            distance += 64;
        }
        return distance;
    }

    /// <summary>
    /// Rows are 17 pixels and offsets are 1/256 of a row, with no cap. An end offset of 128 gives
    /// 128 × 17 / 256 = 8.5, which Math.Round turns into 8 because by default it rounds halves to
    /// the even number.
    /// </summary>
    private int VerticalDistance(int startCell, int startOffset, int endCell, int endOffset)
    {
        int start = VerticalUnitsToPixels(17, startOffset);
        int distance = VerticalUnitsToPixels(17, endOffset) - start;
        for (int i = startCell; i < endCell; i++)
        {
            distance += 17;
        }
        return distance;
    }

    private int HorizontalUnitsToPixels(int scale, int units)
    {
        return (int)Math.Round(units * scale / 1024d);
    }

    private int VerticalUnitsToPixels(int scale, int units)
    {
        return (int)Math.Round(units * scale / 256d);
    }

    private int get_StringRight()
    {
        return HorizontalDistance(ColumnSpan(), Values(), ColumnPadding(), ColumnOffset());
    }

    private int get_StringTop()
    {
        return VerticalDistance(RowSpan(), GetHighBits(), RowPadding(), RowOffset());
    }
}

/// <summary>
/// A list of PathBuilder3 paths in insertion order plus an optional clip rectangle. The indexer and
/// enumeration read the list directly.
/// </summary>
internal sealed class ShapeCollection2 : ContextBase, IEnumerable<PathBuilder3>, IEnumerable
{
    private List<PathBuilder3> paths;
    /// <summary>
    /// Null until ClipRect sets a value; GetSource returns it unchanged.
    /// </summary>
    private DoubleRect? clipRect;

    internal ShapeCollection2(RenderState state)
        : base(state)
    {
        paths = new List<PathBuilder3>();
    }

    internal ShapeCollection2(RenderState state, Dictionary<string, double> values)
        : base(state, values)
    {
        paths = new List<PathBuilder3>();
    }

    public DoubleRect? GetSource()
    {
        return clipRect;
    }

    public void ClipRect(DoubleRect? value)
    {
        clipRect = value;
    }

    public int ElementCount()
    {
        return paths.Count;
    }

    public PathBuilder3 this[int i]
    {
        get { return paths[i]; }
    }

    internal void Add(PathBuilder3 path)
    {
        paths.Add(path);
    }

    /// <summary>
    /// Each CreateElement overload builds a path, appends it to the list and then returns it. The
    /// two-argument overload passes closed as false.
    /// </summary>
    public PathBuilder3 CreateElement(DoublePoint start)
    {
        PathBuilder3 path = new PathBuilder3(start);
        paths.Add(path);
        return path;
    }

    public PathBuilder3 CreateElement(DoublePoint start, PointD[] points)
    {
        PathBuilder3 path = new PathBuilder3(start, points, false);
        paths.Add(path);
        return path;
    }

    public PathBuilder3 CreateElement(DoublePoint start, PointD[] points, bool closed)
    {
        PathBuilder3 path = new PathBuilder3(start, points, closed);
        paths.Add(path);
        return path;
    }

    public IEnumerator<PathBuilder3> GetEnumerator()
    {
        return paths.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return paths.GetEnumerator();
    }
}

/// <summary>
/// A run of characters kept in a CharBuffer with one attached CacheSettings style. An inserted run
/// merges into this one when their styles share a provider and have equal contexts.
/// </summary>
internal sealed class TextRun5 : NodeAxis
{
    private CacheSettings style;
    private CharBuffer text;

    public TextRun5(DocumentModel document)
        : base(document)
    {
        Style(new CacheSettings());
        text = new CharBuffer();
    }

    public TextRun5(DocumentModel document, string value)
        : this(document)
    {
        Text(value);
    }

    public TextRun5(DocumentModel document, string value, CacheSettings runStyle)
        : this(document)
    {
        Text(value);
        Style(runStyle);
    }

    public TextRun5(DocumentModel document, char value)
        : this(document)
    {
        Text(value.ToString());
    }

    public TextRun5(DocumentModel document, char value, CacheSettings runStyle)
        : this(document)
    {
        Text(value.ToString());
        Style(runStyle);
    }

    public string Context2()
    {
        return text.ToString();
    }

    /// <summary>
    /// Replaces the whole text. Because replaceControls is false, any character below U+0020 throws
    /// ArgumentException, and by then the characters before it have already replaced the old text.
    /// </summary>
    public void Text(string value)
    {
        SetChars(value.ToCharArray(), true, false);
    }

    public override NodeKind CreateRange
    {
        get { return NodeKind.TextRun; }
    }

    public CacheSettings Style()
    {
        return style;
    }

    /// <summary>
    /// Null is rejected, and the same instance returns early so it is not detached. Otherwise the
    /// old style's context is cleared before the new style is bound to this run.
    /// </summary>
    public void Style(CacheSettings value)
    {
        if (value == null)
        {
            throw new ArgumentNullException();
        }
        if (ReferenceEquals(value, style))
        {
            return;
        }
        if (style != null)
        {
            ((BoundNode)style).SetContext(null);
        }
        ((BoundNode)value).SetContext(this);
        style = value;
    }

    internal CharBuffer TextBuffer()
    {
        return text;
    }

    /// <summary>
    /// When index is inside the text, the other run's characters are inserted there and the
    /// selection spans them. At or past the end they are appended and the selection runs to End.
    /// Into "abc", inserting "de" at 1 gives "adebc" with a selection from 1 to 3, and inserting at
    /// 3 gives "abcde" with a selection from 3 to End. Into an empty run, the selection starts at
    /// CursorPosition.Start.
    /// </summary>
    private TextSelection InsertRun(int index, TextRun5 run)
    {
        if (index < TextBuffer().GetCount())
        {
            TextBuffer().InsertBuffer(index, run.TextBuffer());
            return new TextSelection(new NodePosition(this, index), new NodePosition(this, index + run.TextBuffer().GetCount()));
        }
        TextBuffer().Append(run.TextBuffer());
        index = TextBuffer().GetCount() - run.TextBuffer().GetCount();
        return new TextSelection(index == 0 ? new NodePosition(this, CursorPosition.Start) : new NodePosition(this, index), new NodePosition(this, CursorPosition.End));
    }

    internal override CacheSettings GetStyle()
    {
        return style;
    }

    internal override TextSelection InsertChild(TreeNode2 node, NodePosition position)
    {
        TextRun5 run = node as TextRun5;
        // Merging needs a TextRun5 whose style has the same provider instance and an equal
        // context; any other node goes to the base insertion. Start maps to offset 0, and End maps
        // to the current length, which InsertRun treats as an append. Any other placement uses the
        // position's offset.
        if (run != null && ReferenceEquals(run.Style().GetProvider(), Style().GetProvider()) && run.Style().GetContext().Equals(Style().GetContext()))
        {
            switch (position.GetPlacement())
            {
                case CursorPosition.Start:
                    return InsertRun(0, run);
                case CursorPosition.End:
                    return InsertRun(TextBuffer().GetCount(), run);
                default:
                    return InsertRun(position.GetOffset(), run);
            }
        }
        return base.InsertChild(node, position);
    }

    /// <summary>
    /// Characters below U+0020 either throw or, with replaceControls set, become one space each. A
    /// CR directly followed by LF becomes a single space, so a, CR, LF, b gives "a b". A null array
    /// still clears the text first when clear is true.
    /// </summary>
    internal void SetChars(char[] chars, bool clear, bool replaceControls)
    {
        if (clear)
        {
            text.Clear();
        }
        if (chars == null)
        {
            return;
        }
        for (int i = 0; i < chars.Length; i++)
        {
            if (chars[i] < ' ')
            {
                if (!replaceControls)
                {
                    throw new ArgumentException(EmbeddedStrings.GetString(-1351963449));
                }
                if (chars[i] == '\r' && i < chars.Length - 1 && chars[i + 1] == '\n')
                {
                    i++;
                }
                text.Append(' ');
            }
            else
            {
                text.Append(chars[i]);
            }
        }
    }

    /// <summary>
    /// The deep flag is not used: every copy gets a cloned style, the same characters and a clone
    /// of the revision when there is one. base.Context2() is the base class's member, not this
    /// class's Context2, which returns the text.
    /// </summary>
    protected override TreeNode2 CreateCopy(bool deep)
    {
        TextRun5 copy = new TextRun5(base.Context2());
        copy.Style(Style().Clone());
        copy.TextBuffer().Append(TextBuffer());
        copy.SetRevision(GetRevision()?.Clone());
        return copy;
    }

    public TextRun5 CloneText()
    {
        return (TextRun5)CreateCopy(true);
    }

    internal override bool HasText
    {
        get { return text.GetCount() > 0; }
    }

    /// <summary>
    /// Unlike CreateCopy, this builds the copy for the resolver's target and binds the style
    /// through the resolver, and it carries over no revision.
    /// </summary>
    internal override TreeNode2 CreateFragment(ReferenceResolver resolver, bool deep)
    {
        TextRun5 copy = new TextRun5(resolver.GetTarget());
        copy.Style((CacheSettings)Style().Bind(resolver));
        copy.TextBuffer().Append(TextBuffer());
        return copy;
    }
}

internal static class DefaultOptions3
{
    /// <summary>
    /// These public static fields are writable, so a value set anywhere is seen by every later
    /// reader in the process.
    /// </summary>
    public static string DefaultText = StringTable.Scale;

    public static IResolver DefaultBrush = RuleSets.ScaleRule;

    public static INode DefaultFormat = PropertyDefaults.PropertyDefault082;

    public static DisplayMode2 DefaultFlags = default(DisplayMode2);
}

internal static class FallbackOptions
{
    /// <summary>
    /// The name array is a single shared instance, so changing its element changes it for every
    /// reader.
    /// </summary>
    public static string FallbackText = StringTable.Slash;

    public static string[] FallbackNames = new string[1] { StringTable.SlashAlias };

    public static IResolver FallbackBrush = RuleSets.SlashRule;

    public static INode FallbackFormat = PropertyDefaults.PropertyDefault166;

    public static DisplayMode2 FallbackFlags = default(DisplayMode2);
}

internal sealed class TextFileOptions : FileHandler
{
    private System.Text.Encoding encoding;
    private string preamble;
    private string lineEnding;
    private string separator;
    private string terminator;

    /// <summary>
    /// New options start with UTF-8 and use Environment.NewLine for the preamble, line ending and
    /// terminator; the separator comes from the string table. The string setters replace null with
    /// a fallback, while Encoding throws on null.
    /// </summary>
    public TextFileOptions()
    {
        encoding = System.Text.Encoding.UTF8;
        this.CreateForPath(Environment.NewLine);
        this.LineEnding(Environment.NewLine);
        this.Separator(EmbeddedStrings.GetString(-1352016227));
        this.Terminator(Environment.NewLine);
    }

    internal override IStreamSerializer GetFormatInfo
    {
        get { return new TextReportExporter(); }
    }

    /// <summary>
    /// The name ends with the encoding's WebName, which is "utf-8" for the default UTF8 encoding.
    /// </summary>
    public override string GetFormatName
    {
        get { return EmbeddedStrings.GetString(-1351966863) + this.GetSourcePath().WebName; }
    }

    public System.Text.Encoding GetSourcePath()
    {
        return encoding;
    }

    public void Encoding(System.Text.Encoding value)
    {
        if (value == null)
        {
            throw new ArgumentNullException();
        }
        encoding = value;
    }

    public string Preamble()
    {
        return preamble;
    }

    /// <summary>
    /// Sets the preamble read back by Preamble(); null is stored as an empty string.
    /// </summary>
    public void CreateForPath(string value)
    {
        if (value == null)
        {
            value = string.Empty;
        }
        preamble = value;
    }

    public string LineEnding()
    {
        return lineEnding;
    }

    /// <summary>
    /// Null is replaced by a string from the table rather than by an empty string, unlike in
    /// Separator and Terminator.
    /// </summary>
    public void LineEnding(string value)
    {
        if (value == null)
        {
            value = EmbeddedStrings.GetString(-1352011435);
        }
        lineEnding = value;
    }

    public string Separator()
    {
        return separator;
    }

    public void Separator(string value)
    {
        if (value == null)
        {
            value = string.Empty;
        }
        separator = value;
    }

    public string Terminator()
    {
        return terminator;
    }

    public void Terminator(string value)
    {
        if (value == null)
        {
            value = string.Empty;
        }
        terminator = value;
    }
}

/// <summary>
/// Two byte arrays of 17 and 256 entries are handed out as the same instances each time, so callers
/// fill and read them in place. The initialized flag is only stored here and never checked.
/// </summary>
internal sealed class LookupTables
{
    private bool initialized;
    private readonly byte[] smallTable = new byte[17];
    private readonly byte[] largeTable = new byte[256];

    internal LookupTables()
    {
    }

    internal byte[] SmallTable()
    {
        return smallTable;
    }

    internal byte[] LargeTable()
    {
        return largeTable;
    }

    public bool IsInitialized()
    {
        return initialized;
    }

    public void SetInitialized(bool value)
    {
        initialized = value;
    }
}

/// <summary>
/// Plain data with public fields and no checks; Colors may be null or of any length.
/// </summary>
internal sealed class ColorPalette
{
    public string Name;
    public string Description;
    public SKColor[] Colors;
    public string Tag;
}

internal sealed class ConfigurationException : ProcessingException3
{
    internal ConfigurationException(string message)
        : base(message)
    {
    }

    internal ConfigurationException()
        : base(EmbeddedStrings.GetString(-1352120267))
    {
    }
}

internal sealed class CompositeLabel : ExpressionBase, INode
{
    private readonly INode first;
    private readonly INode second;
    private readonly INode[] parts;
    private readonly bool useBrackets;

    public CompositeLabel(INode first, INode second, IEnumerable<INode> parts, bool useBrackets)
    {
        this.first = first;
        this.second = second;
        // The parts are copied into an array once, so later changes to the source sequence do not
        // show. A null sequence makes ToArray throw ArgumentNullException.
        this.parts = parts.ToArray();
        this.useBrackets = useBrackets;
    }

    public INode First()
    {
        return first;
    }

    public INode Second()
    {
        return second;
    }

    public INode[] Parts()
    {
        return parts;
    }

    public bool UseBrackets()
    {
        return useBrackets;
    }

    /// <summary>
    /// The label is the keyword, followed by the extent when useBrackets is set and by the joined
    /// parts when they are not empty. The label then takes the left side if the first node has no
    /// text, or else the right side, which drops the second node's own text. With first empty and
    /// second "x", the result is label, separator, "x"; with first "a", it is "a", separator,
    /// label.
    /// </summary>
    public string BuildLabel
    {
        get
        {
            string label;
            string firstText = first?.BuildLabel;
            string secondText = second?.BuildLabel;
            string keyword = EasingNames.Primary;
            string joined = QueryExtensions.JoinDescriptions(parts, EmbeddedStrings.GetString(-1352011435));
            label = useBrackets ? keyword + EmbeddedStrings.GetString(-1352011435) + EasingNames.Extent : keyword;
            if (!string.IsNullOrEmpty(joined))
            {
                label = label + EmbeddedStrings.GetString(-1352011435) + joined;
            }
            if (string.IsNullOrEmpty(firstText))
            {
                firstText = label;
            }
            else
            {
                secondText = label;
            }
            return firstText + EmbeddedStrings.GetString(-1352013764) + secondText;
        }
    }
}
