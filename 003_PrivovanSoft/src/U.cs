/// <summary>
/// Brings together several separate helpers for document layout and rendering. PageFieldUpdater
/// fills page-dependent field results and hyperlink page positions once pages have been laid out.
/// EmfRecordBase and its subclasses carry binary record headers and fields, which are read and
/// written through BinaryReader and BinaryWriter. YCbCrRowDecoder turns YCbCr sample rows, with
/// chroma shared across pixels, into interleaved RGB bytes through fixed-point lookup tables.
/// CodePageTable loads a name/code map once from an embedded resource, and the remaining types hold
/// static defaults, small value holders and exception helpers. Callers fill PageFieldUpdater's
/// dictionaries before calling UpdateFields, and YCbCrRowDecoder's Flush must run before two-row
/// WriteBlock calls because it sets the number of rows left.
/// </summary>
internal sealed class PageFieldUpdater
{
    /// <summary>
    /// Built once in the static constructor as a compiled, case-insensitive pattern; its matches
    /// are the tokens that UpdatePageReference walks through.
    /// </summary>
    private static readonly System.Text.RegularExpressions.Regex switchPattern;

    /// <summary>
    /// Maps a bookmark name to the page it lands on; UpdateFields looks up hyperlink addresses here
    /// and UpdatePageReference looks up PAGEREF names.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, PageLayout> bookmarkBlocks;

    /// <summary>
    /// Only NumPages, PageRef and SectionPages keys are acted on; for SectionPages the value must
    /// be a Section or the cast in UpdateFields throws.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<PrivovanSoft.Document.Field, object> pageFields;

    /// <summary>
    /// Only the keys are used: each one gets Update() called, after the page-dependent fields.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<PrivovanSoft.Document.Field, object> updatableFields;

    private readonly System.Collections.Generic.Dictionary<PrivovanSoft.Document.Hyperlink, object> hyperlinks;

    public PageFieldUpdater()
    {
        this.bookmarkBlocks = new System.Collections.Generic.Dictionary<string, PageLayout>();
        this.pageFields = new System.Collections.Generic.Dictionary<PrivovanSoft.Document.Field, object>();
        this.updatableFields = new System.Collections.Generic.Dictionary<PrivovanSoft.Document.Field, object>();
        this.hyperlinks = new System.Collections.Generic.Dictionary<PrivovanSoft.Document.Hyperlink, object>();
    }

    static PageFieldUpdater()
    {
        PageFieldUpdater.switchPattern = new System.Text.RegularExpressions.Regex(StringTable.Z(-1806944838), System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.Compiled);
    }

    /// <summary>
    /// These accessors return the live dictionaries themselves, so entries that callers add here
    /// are exactly what UpdateFields later reads.
    /// </summary>
    public System.Collections.Generic.Dictionary<string, PageLayout> BookmarkBlocks()
    {
        return this.bookmarkBlocks;
    }

    public System.Collections.Generic.Dictionary<PrivovanSoft.Document.Field, object> PageFields()
    {
        return this.pageFields;
    }

    public System.Collections.Generic.Dictionary<PrivovanSoft.Document.Field, object> UpdatableFields()
    {
        return this.updatableFields;
    }

    public System.Collections.Generic.Dictionary<PrivovanSoft.Document.Hyperlink, object> Hyperlinks()
    {
        return this.hyperlinks;
    }

    /// <summary>
    /// Finds the bookmark name and an optional number-style switch in the field's instruction, then
    /// writes either the bookmark's page number or an error run as the field result.
    /// </summary>
    private void UpdatePageReference(PrivovanSoft.Document.Field field)
    {
        string instruction = field.GetInstructionText();
        System.Nullable<PrivovanSoft.Document.NumberStyle> numberStyle = default(System.Nullable<PrivovanSoft.Document.NumberStyle>);
        string bookmarkName = string.Empty;
        if (!string.IsNullOrWhiteSpace(instruction))
        {
            System.Text.RegularExpressions.MatchCollection matches = PageFieldUpdater.switchPattern.Matches(instruction);
            int index = 0;
            while (index < matches.Count)
            {
                // Two tokens are skipped whatever their letter case; the style-switch test below
                // compares with the original case instead.
                if (!string.Equals(matches[index].Value.ToLower(), StringTable.Z(-1806944888)) && !string.Equals(matches[index].Value.ToLower(), StringTable.Z(-1806944769)))
                {
                    // A style switch takes the following token as its argument and consumes it, so
                    // that token can't become the bookmark name; a switch that is the last token
                    // falls through to the name test.
                    if (string.Equals(matches[index].Value, StringTable.Z(-1806942626)) && index < matches.Count - 1)
                    {
                        index++;
                        // Only the first style switch counts; later ones are consumed and ignored.
                        if (!numberStyle.HasValue)
                        {
                            numberStyle = FieldResultRenderer.ParseNumberStyle(matches[index].Value.Trim(new char[]
                            {
                                '"'
                            }).Replace(StringTable.Z(-1806754316), string.Empty));
                        }
                    }
                    else if (string.IsNullOrWhiteSpace(bookmarkName))
                    {
                        // The first remaining token becomes the bookmark name, with its quotes and
                        // one substring removed; for example, matches of a skipped token, a name,
                        // the style switch and a style set both bookmarkName and numberStyle.
                        bookmarkName = matches[index].Value.Trim(new char[]
                        {
                            '"'
                        }).Replace(StringTable.Z(-1806754316), string.Empty);
                    }
                }
                index++;
            }
        }
        PageLayout page;
        // An empty name and a name with no block in BookmarkBlocks both lead to the error result.
        if (string.IsNullOrWhiteSpace(bookmarkName) || !this.BookmarkBlocks().TryGetValue(bookmarkName, out page))
        {
            // If any current result inline satisfies el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ, the
            // result is left untouched; otherwise it is replaced by one error run in the field's
            // own character format.
            if (!System.Linq.Enumerable.Any<PrivovanSoft.Document.Inline>(field.ResultInlines, (PrivovanSoft.Document.Inline inline) => inline.el4b3vfhd59s2v9f4cpdcb4tdd9h4em5FgZ()))
            {
                field.ResultInlines.Clear();
                PrivovanSoft.Document.Run errorRun = new PrivovanSoft.Document.Run(field.Document, StringTable.Z(-1806855287))
                {
                    CharacterFormat = field.CharacterFormat.Clone()
                };
                field.ResultInlines.Add(errorRun);
            }
            return;
        }
        // A page style of None falls back to Decimal, and an explicit style from the instruction
        // overrides the page style either way.
        PrivovanSoft.Document.NumberStyle pageStyle = (page.GetPageSetup().PageNumberStyle == PrivovanSoft.Document.NumberStyle.None) ? PrivovanSoft.Document.NumberStyle.Decimal : page.GetPageSetup().PageNumberStyle;
        field.ResultInlines.Clear();
        PrivovanSoft.Document.Run numberRun = new PrivovanSoft.Document.Run(field.Document, FieldResultRenderer.FormatNumber(page.Bounds(), numberStyle.GetValueOrDefault(pageStyle)))
        {
            CharacterFormat = field.CharacterFormat.Clone()
        };
        field.ResultInlines.Add(numberRun);
    }

    /// <summary>
    /// Works in a fixed order: hyperlink page positions first, then NumPages, PageRef and
    /// SectionPages results, then a plain Update() of every updatable field. Pages is enumerated
    /// several times, so it must yield the same sequence each time.
    /// </summary>
    public void UpdateFields(System.Collections.Generic.IEnumerable<PageLayout> pages)
    {
        foreach (System.Collections.Generic.KeyValuePair<PrivovanSoft.Document.Hyperlink, object> current in this.Hyperlinks())
        {
            PrivovanSoft.Document.Hyperlink hyperlink = current.Key;
            PageLayout target;
            if (this.BookmarkBlocks().TryGetValue(hyperlink.Address, out target))
            {
                // Stores the 1-based position of the target page, found by reference: a target
                // that is the third page has two pages before it, giving 3; a target missing from
                // pages gives the page count plus one.
                hyperlink.b = System.Linq.Enumerable.Count<PageLayout>(System.Linq.Enumerable.TakeWhile<PageLayout>(pages, (PageLayout candidate) => !object.ReferenceEquals(candidate, target))) + 1;
            }
        }
        // Computed once and written as a decimal result into every NumPages field.
        int pageCount = System.Linq.Enumerable.Count<PageLayout>(pages);

        foreach (System.Collections.Generic.KeyValuePair<PrivovanSoft.Document.Field, object> current2 in this.PageFields())
        {
            PrivovanSoft.Document.Field key = current2.Key;
            PrivovanSoft.Document.FieldType fieldType = key.FieldType;
            // Field types other than NumPages, PageRef and SectionPages are left as they are.
            if (fieldType != PrivovanSoft.Document.FieldType.NumPages)
            {
                if (fieldType != PrivovanSoft.Document.FieldType.PageRef)
                {
                    if (fieldType == PrivovanSoft.Document.FieldType.SectionPages)
                    {
                        PrivovanSoft.Document.Section section = (PrivovanSoft.Document.Section)current2.Value;
                        int count = 0;
                        // The section's first page is the first page with a descendant whose
                        // GetPadding() is this section, compared by reference; no such page leaves
                        // the count at 0.
                        PageLayout page = System.Linq.Enumerable.FirstOrDefault<PageLayout>(pages, (PageLayout candidate) => System.Linq.Enumerable.Any<LayoutNode>(candidate.Descendants(), (LayoutNode node) => object.ReferenceEquals(node.GetPadding(), section)));
                        if (page != null)
                        {
                            count++;
                            page = (page.NextInGroup() as PageLayout);

                            // Counts following pages through NextInGroup until one no longer holds
                            // the section or the chain ends; a section on pages 2 to 4 gives 3.
                            while (page != null)
                            {
                                if (System.Linq.Enumerable.FirstOrDefault<LayoutNode>(page.Descendants(), (LayoutNode node) => object.ReferenceEquals(node.GetPadding(), section)) == null)
                                {
                                    break;
                                }
                                count++;
                                page = (page.NextInGroup() as PageLayout);
                            }
                        }
                        FieldResultRenderer.UpdateNumberResult(key, count, PrivovanSoft.Document.NumberStyle.Decimal);
                    }
                }
                else
                {
                    this.UpdatePageReference(key);
                }
            }
            else
            {
                FieldResultRenderer.UpdateNumberResult(key, pageCount, PrivovanSoft.Document.NumberStyle.Decimal);
            }
        }
        foreach (System.Collections.Generic.KeyValuePair<PrivovanSoft.Document.Field, object> current3 in this.UpdatableFields())
        {
            current3.Key.Update();
        }
    }
}

/// <summary>
/// Base for records whose record type, and often word count, come from the EmfRecordAttribute on
/// the concrete class.
/// </summary>
internal abstract class EmfRecordBase : PageItem
{
    private uint wordCount;

    private EmfRecordType recordType;

    public EmfRecordBase()
    {
        // Reads the attribute from the runtime subclass, so each derived record gets its own
        // settings; without the attribute both values keep their defaults.
        EmfRecordAttribute attribute = System.Attribute.GetCustomAttribute(this.GetType(), typeof(EmfRecordAttribute)) as EmfRecordAttribute;

        if (attribute != null)
        {
            this.RecordType(attribute.y);
            // When the attribute's b flag is set, the word count is left at zero for the subclass
            // or reader to fill.
            if (!attribute.b)
            {
                this.WordCount(attribute.U);
            }
        }
    }

    public uint WordCount()
    {
        return this.wordCount;
    }

    public void WordCount(uint value)
    {
        this.wordCount = value;
    }

    /// <summary>
    /// A word is two bytes here: 6 words give 12 bytes.
    /// </summary>
    public uint ByteSize()
    {
        return this.WordCount() * 2;
    }

    /// <summary>
    /// Odd byte counts lose their last byte: setting 13 stores 6 words, so ByteSize then reads 12.
    /// </summary>
    public void ByteSize(uint value)
    {
        this.WordCount(value / 2);
    }

    public EmfRecordType RecordType()
    {
        return this.recordType;
    }

    public void RecordType(EmfRecordType value)
    {
        this.recordType = value;
    }

    public override string ToString()
    {
        return this.Describe() ?? this.RecordType().ToString();
    }

    public virtual void ReadFields(System.IO.BinaryReader reader)
    {
        if (this.ByteSize() - 8U > 0U)
        {
            reader.BaseStream.Seek(0L, System.IO.SeekOrigin.Current);
        }
    }

    /// <summary>
    /// Fewer than three words is rejected with a message naming the concrete type. Otherwise the
    /// header is written as a 4-byte word count followed by a 2-byte record type.
    /// </summary>
    public virtual void WriteFields(System.IO.BinaryWriter writer)
    {
        if (this.WordCount() < 3U)
        {
            throw new RecordFormatException(StringTable.Z(-1806930413) + ((this.GetType() != null) ? this.GetType().ToString() : null));
        }
        writer.Write(this.WordCount());
        writer.Write((ushort)this.RecordType());
    }

    public string Describe()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        this.AppendDescription(stringBuilder);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Writes three lines: the concrete type name, the word and byte sizes, and the record type as
    /// both number and name; subclasses call this first and then add their own lines.
    /// </summary>
    protected virtual void AppendDescription(System.Text.StringBuilder builder)
    {
        builder.AppendFormat(StringTable.Z(-1806930341), this.GetType().Name).AppendLine();
        builder.AppendFormat(StringTable.Z(-1806930357), this.WordCount(), this.ByteSize()).AppendLine();
        builder.AppendFormat(StringTable.Z(-1806933597), (ushort)this.RecordType(), this.RecordType().ToString()).AppendLine();
    }
}

internal sealed class IndexedItem : ElementList
{
    private int index;

    /// <summary>
    /// Passes a null first argument and GroupKind.Item to the base and starts the index at 0.
    /// </summary>
    public IndexedItem() : base(null, GroupKind.Item)
    {
        this.Index(0);
    }

    public int Index()
    {
        return this.index;
    }

    public void Index(int value)
    {
        this.index = value;
    }
}

/// <summary>
/// Holds two unsigned 32-bit values that take 8 bytes on disk.
/// </summary>
[RecordAttribute(C = 8)]
internal sealed class ValuePairRecord : Describable
{
    private uint firstValue;

    private uint secondValue;

    public uint FirstValue()
    {
        return this.firstValue;
    }

    public void FirstValue(uint value)
    {
        this.firstValue = value;
    }

    public uint SecondValue()
    {
        return this.secondValue;
    }

    public void SecondValue(uint value)
    {
        this.secondValue = value;
    }

    /// <summary>
    /// Reads and writes the first value before the second; both methods must keep that order for
    /// records to round-trip.
    /// </summary>
    public override void ReadFrom(System.IO.BinaryReader reader)
    {
        this.FirstValue(reader.ReadUInt32());
        this.SecondValue(reader.ReadUInt32());
    }

    public override void WriteTo(System.IO.BinaryWriter writer)
    {
        writer.Write(this.FirstValue());
        writer.Write(this.SecondValue());
    }

    public override void AppendDescription(System.Text.StringBuilder builder)
    {
        base.AppendDescription(builder);
        builder.AppendLine(StringTable.Z(-1807013331) + this.FirstValue().ToString());
        builder.AppendLine(StringTable.Z(-1807013343) + this.SecondValue().ToString());
    }
}

/// <summary>
/// Because the attribute's b flag is set, the base constructor sets only the record type, not the
/// word count.
/// </summary>
[EmfRecordAttribute(y = EmfRecordType.EMR_SETVIEWPORTEXTEX, b = true)]
internal sealed class ViewportRecord : EmfRecordBase
{
    private PairRecord viewport;

    public ViewportRecord()
    {
        this.Viewport(new PairRecord());
    }

    /// <summary>
    /// This declaration hides the base WordCount(): code typed as ViewportRecord gets the
    /// PairRecord, while code typed as EmfRecordBase still gets the word count.
    /// </summary>
    public new PairRecord WordCount()
    {
        return this.viewport;
    }

    public void Viewport(PairRecord value)
    {
        this.viewport = value;
    }

    /// <summary>
    /// Delegates reading to the PairRecord instead of the base implementation.
    /// </summary>
    public override void ReadFields(System.IO.BinaryReader reader)
    {
        this.WordCount().ReadFields(reader);
    }
}

internal sealed class LabeledDescriptor : ControlBase
{
    /// <summary>
    /// Fixes the base's second and fourth arguments to CurveDefaults.m and ElementFlags.Label, so
    /// callers give only a context and an optional name.
    /// </summary>
    public LabeledDescriptor(ContainerContext context, string name = null) : base(context, CurveDefaults.m, name, ElementFlags.Label)
    {
    }
}

/// <summary>
/// Static defaults that other code reads: a name, a codec, a null handler, a Border mode and four
/// alternative names.
/// </summary>
internal static class CodecDefaults
{
    public static string DefaultName = ResourceKeys.D9;

    public static Binding DefaultCodec = new CodecDefaults.CompositeCodec();

    public static INode DefaultHandler = null;

    public static ElementKind3 DefaultMode = ElementKind3.Border;

    public static string[] DefaultNames = new string[]
    {
        ResourceKeys.U9,
        ResourceKeys.C9,
        ResourceKeys.b9,
        ResourceKeys.y9
    };

    /// <summary>
    /// Pairs four-node composition and decomposition with format resolution, which is passed on to
    /// a shared inner binding.
    /// </summary>
    private sealed class CompositeCodec : CombinerBase, Binding
    {
        private static readonly Binding inner = RuleBuilder.u(ColorDefaults.Zh);

        public CompositeCodec()
        {
        }

        public INode ResolveFormat(CharCursor cursor)
        {
            return inner.ResolveFormat(cursor);
        }

        /// <summary>
        /// Needs at least four parts, or indexing throws; only the first four are used, and a null
        /// among them gives null instead of a partial result.
        /// </summary>
        public INode Combine(INode[] parts)
        {
            INode first = parts[0];
            INode second = parts[1];
            INode third = parts[2];
            INode fourth = parts[3];
            if (first != null && second != null && third != null && fourth != null)
            {
                return new IStyleSurrogate(new INode[]
                {
                    first,
                    second,
                    third,
                    fourth
                });
            }
            return null;
        }

        /// <summary>
        /// Inverse of Combine: returns the four nodes from the surrogate's Z, u, C and y, in that
        /// order, and null for any other node type, including null.
        /// </summary>
        public INode[] Split(INode node)
        {
            IStyleSurrogate surrogate = node as IStyleSurrogate;
            if (surrogate != null)
            {
                return new INode[]
                {
                    surrogate.Z(),
                    surrogate.u(),
                    surrogate.C(),
                    surrogate.y()
                };
            }
            return null;
        }
    }
}

/// <summary>
/// Static fallback settings: a label, three alternative labels, a codec, a handler and a Text mode.
/// </summary>
internal static class FallbackDefaults3
{
    public static string FallbackLabel = ResourceKeys.IA;

    public static string[] FallbackLabels = new string[]
    {
        ResourceKeys.xA,
        ResourceKeys.uA,
        ResourceKeys.dA
    };

    public static Binding FallbackCodec = ColorDefaults.equ;

    public static INode FallbackHandler = Catalog.Q;

    public static ElementKind3 FallbackMode = ElementKind3.Text;
}

/// <summary>
/// Two-way map between names and integer codes, filled once from an embedded resource the first
/// time the type is used and read-only afterwards.
/// </summary>
internal sealed class CodePageTable
{
    private static readonly System.Collections.Concurrent.ConcurrentDictionary<int, string> namesByCode;

    private static readonly System.Collections.Concurrent.ConcurrentDictionary<string, int> codesByName;

    static CodePageTable()
    {
        CodePageTable.namesByCode = new System.Collections.Concurrent.ConcurrentDictionary<int, string>();
        CodePageTable.codesByName = new System.Collections.Concurrent.ConcurrentDictionary<string, int>();
        try
        {
            using (System.IO.Stream stream = PrivovanSoft.Common.ResourceUtils.u(StringTable.Z(-1807010577)))
            {
                byte[] array = new byte[stream.Length];
                stream.Read(array, 0, array.Length);
                // The resource bytes are turned into text and split by one separator; each text
                // piece that doesn't start with a given prefix is split again by another
                // separator.
                p8 lines = new p8(StringResolver.Z(ResourceLoader.u(), array), StringTable.Z(-1806757084));
                while (lines.Z())
                {
                    string text = lines.kws();
                    if (!text.StartsWith(StringTable.Z(-1806760927)))
                    {
                        p8 parts = new p8(text, StringTable.Z(-1807010600));
                        string name = null;
                        if (parts.Z())
                        {
                            name = parts.kws();
                            if (parts.Z())
                            {
                                // The second piece is read as hexadecimal, so "1B5" gives 437; a
                                // later entry with the same name or code overwrites the earlier
                                // one in the matching map.
                                int code = int.Parse(parts.kws(), System.Globalization.NumberStyles.HexNumber);
                                CodePageTable.namesByCode[code] = name;
                                CodePageTable.codesByName[name] = code;
                            }
                        }
                    }
                }
            }
        }
        catch
        {
            // Any failure while loading, including a bad hex value, becomes an IOException; thrown
            // from a static constructor, it reaches callers as a TypeInitializationException.
            throw new System.IO.IOException(StringTable.Z(-1807010613));
        }
    }

    /// <summary>
    /// Returns 0 for unknown names; a null name makes ConcurrentDictionary throw
    /// ArgumentNullException.
    /// </summary>
    public static int Lookup(string name)
    {
        int result;
        if (CodePageTable.codesByName.TryGetValue(name, out result))
        {
            return result;
        }
        return 0;
    }

    /// <summary>
    /// Returns null for an unknown code.
    /// </summary>
    public static string Lookup(int code)
    {
        string result;
        if (CodePageTable.namesByCode.TryGetValue(code, out result))
        {
            return result;
        }
        return null;
    }
}

/// <summary>
/// A step that imports itself into a session and returns the resulting transform.
/// </summary>
internal abstract class ImportTransform
{
    public abstract ImportTransform ImportInto(PrivovanSoft.Document.ImportSession session);
}

/// <summary>
/// Converts YCbCr rows into RGB bytes, three per pixel. Each chroma sample covers two neighbouring
/// pixels across a row, and in two-row mode also the two rows of a pair.
/// </summary>
internal sealed class YCbCrRowDecoder : ChunkWriter
{
    private ChunkSource source;

    /// <summary>
    /// Set when source.bA is 2; then one input row group fills two output rows, and spareRow holds
    /// the lower row when only one output row fits.
    /// </summary>
    private bool twoRowMode;

    private int[] redFromCr;

    private int[] blueFromCb;

    private int[] greenFromCr;

    private int[] greenFromCb;

    private byte[] spareRow;

    private bool spareRowFull;

    private int rowWidth;

    private int rowsToGo;

    public YCbCrRowDecoder(ChunkSource source)
    {
        this.source = source;
        this.ready = false;
        // Output row length in bytes, the product of source.H and source.c.
        this.rowWidth = source.H * source.c;
        if (source.bA == 2)
        {
            this.twoRowMode = true;
            this.spareRow = new byte[this.rowWidth];
        }
        else
        {
            this.twoRowMode = false;
        }
        // When source.bcr equals sm.BG_YCC, the tables use coefficients twice the standard ones.
        if (source.bcr == sm.BG_YCC)
        {
            this.BuildWideGamutTables();
        }
        else
        {
            this.BuildTables();
        }
    }

    /// <summary>
    /// Must run before conversion: it empties the spare row and sets the rows still to produce from
    /// source.q, which ConvertRowPair uses as a cap.
    /// </summary>
    public override void Flush()
    {
        this.spareRowFull = false;
        this.rowsToGo = this.source.q;
    }

    public override void WriteBlock(BufferItem[] input, ref int inputRow, int inputRowsAvailable, byte[][] output, ref int outputRow, int outputRowsAvailable)
    {
        if (this.twoRowMode)
        {
            this.ConvertRowPair(input, ref inputRow, output, ref outputRow, outputRowsAvailable);
            return;
        }
        this.ConvertSingleRow(input, ref inputRow, output, ref outputRow);
    }

    private void ConvertSingleRow(BufferItem[] input, ref int inputRow, byte[][] output, ref int outputRow)
    {
        this.ConvertRow(input, inputRow, output, outputRow);
        outputRow++;
        inputRow++;
    }

    /// <summary>
    /// If a lower row was held back, this call only emits it. Otherwise it converts a pair, capped
    /// by the rows left and the free output space. When only one row fits, the lower row goes to
    /// spareRow. With 3 rows to go, the first call writes 2 rows and the second writes 1, holding
    /// its partner back.
    /// </summary>
    private void ConvertRowPair(BufferItem[] input, ref int inputRow, byte[][] output, ref int outputRow, int outputRowsAvailable)
    {
        int rowCount;
        if (this.spareRowFull)
        {
            BufferMath.Z(new byte[][]
            {
                this.spareRow
            }, 0, output, outputRow, 1, this.rowWidth);
            rowCount = 1;
            this.spareRowFull = false;
        }
        else
        {
            rowCount = 2;
            if (rowCount > this.rowsToGo)
            {
                rowCount = this.rowsToGo;
            }
            // Turns the caller's total row count into the number of rows still free after
            // outputRow: 5 with outputRow 4 leaves 1.
            outputRowsAvailable -= outputRow;
            if (rowCount > outputRowsAvailable)
            {
                rowCount = outputRowsAvailable;
            }
            byte[][] rows = new byte[2][];
            rows[0] = output[outputRow];
            if (rowCount > 1)
            {
                rows[1] = output[outputRow + 1];
            }
            else
            {
                rows[1] = this.spareRow;
                this.spareRowFull = true;
            }
            this.ConvertTwoRows(input, inputRow, rows);
        }
        outputRow += rowCount;
        this.rowsToGo -= rowCount;
        // The input group is consumed only once both of its rows have been written, so a held-back
        // row keeps inputRow in place.
        if (!this.spareRowFull)
        {
            inputRow++;
        }
    }

    /// <summary>
    /// Each pass of the loop shares one Cb/Cr pair between two luma samples; an odd pixel count
    /// gets one extra pixel from the next chroma sample.
    /// </summary>
    private void ConvertRow(BufferItem[] input, int inputRow, byte[][] output, int outputRow)
    {
        byte[] rangeLimit = this.source.eA;
        int rangeOffset = this.source.mA;
        byte[] luma = input[0][inputRow];
        byte[] blueChroma = input[1][inputRow];
        byte[] redChroma = input[2][inputRow];
        byte[] target = output[outputRow];
        int lumaIndex = 0;
        int chromaIndex = 0;
        int outIndex = 0;
        for (int i = this.source.H >> 1; i > 0; i--)
        {
            int cb = blueChroma[chromaIndex];
            int cr = redChroma[chromaIndex];
            chromaIndex++;
            int red = this.redFromCr[cr];
            int green = (this.greenFromCb[cb] + this.greenFromCr[cr]) >> 16;
            int blue = this.blueFromCb[cb];

            int luminance = luma[lumaIndex++];
            // The index is mA plus luma (0 to 255) plus the chroma term, so eA must be long enough
            // for the whole range this sum can reach.
            target[outIndex] = rangeLimit[rangeOffset + luminance + red];
            target[outIndex + 1] = rangeLimit[rangeOffset + luminance + green];
            target[outIndex + 2] = rangeLimit[rangeOffset + luminance + blue];
            outIndex += 3;

            luminance = luma[lumaIndex++];
            target[outIndex] = rangeLimit[rangeOffset + luminance + red];
            target[outIndex + 1] = rangeLimit[rangeOffset + luminance + green];
            target[outIndex + 2] = rangeLimit[rangeOffset + luminance + blue];
            outIndex += 3;
        }
        if ((this.source.H & 1) != 0)
        {
            int cb = blueChroma[chromaIndex];
            int cr = redChroma[chromaIndex];
            int red = this.redFromCr[cr];
            int green = (this.greenFromCb[cb] + this.greenFromCr[cr]) >> 16;
            int blue = this.blueFromCb[cb];

            int luminance = luma[lumaIndex];
            target[outIndex] = rangeLimit[rangeOffset + luminance + red];
            target[outIndex + 1] = rangeLimit[rangeOffset + luminance + green];
            target[outIndex + 2] = rangeLimit[rangeOffset + luminance + blue];
        }
    }

    /// <summary>
    /// Reads luma rows 2g and 2g+1 together with chroma row g, so each chroma sample covers a 2x2
    /// block of pixels.
    /// </summary>
    private void ConvertTwoRows(BufferItem[] input, int inputRowGroup, byte[][] rows)
    {
        byte[] rangeLimit = this.source.eA;
        int rangeOffset = this.source.mA;
        byte[] upperLuma = input[0][inputRowGroup * 2];
        byte[] lowerLuma = input[0][inputRowGroup * 2 + 1];
        byte[] blueChroma = input[1][inputRowGroup];
        byte[] redChroma = input[2][inputRowGroup];
        byte[] upperTarget = rows[0];
        byte[] lowerTarget = rows[1];
        int upperIndex = 0;
        int lowerIndex = 0;
        int chromaIndex = 0;
        int upperOut = 0;
        int lowerOut = 0;
        for (int i = this.source.H >> 1; i > 0; i--)
        {
            int cb = blueChroma[chromaIndex];
            int cr = redChroma[chromaIndex];
            chromaIndex++;
            int red = this.redFromCr[cr];
            int green = (this.greenFromCb[cb] + this.greenFromCr[cr]) >> 16;
            int blue = this.blueFromCb[cb];

            int luminance = upperLuma[upperIndex++];
            upperTarget[upperOut] = rangeLimit[rangeOffset + luminance + red];
            upperTarget[upperOut + 1] = rangeLimit[rangeOffset + luminance + green];
            upperTarget[upperOut + 2] = rangeLimit[rangeOffset + luminance + blue];
            upperOut += 3;

            luminance = upperLuma[upperIndex++];
            upperTarget[upperOut] = rangeLimit[rangeOffset + luminance + red];
            upperTarget[upperOut + 1] = rangeLimit[rangeOffset + luminance + green];
            upperTarget[upperOut + 2] = rangeLimit[rangeOffset + luminance + blue];
            upperOut += 3;

            luminance = lowerLuma[lowerIndex++];
            lowerTarget[lowerOut] = rangeLimit[rangeOffset + luminance + red];
            lowerTarget[lowerOut + 1] = rangeLimit[rangeOffset + luminance + green];
            lowerTarget[lowerOut + 2] = rangeLimit[rangeOffset + luminance + blue];
            lowerOut += 3;

            luminance = lowerLuma[lowerIndex++];
            lowerTarget[lowerOut] = rangeLimit[rangeOffset + luminance + red];
            lowerTarget[lowerOut + 1] = rangeLimit[rangeOffset + luminance + green];
            lowerTarget[lowerOut + 2] = rangeLimit[rangeOffset + luminance + blue];
            lowerOut += 3;
        }
        if ((this.source.H & 1) != 0)
        {
            int cb = blueChroma[chromaIndex];
            int cr = redChroma[chromaIndex];
            int red = this.redFromCr[cr];
            int green = (this.greenFromCb[cb] + this.greenFromCr[cr]) >> 16;
            int blue = this.blueFromCb[cb];

            int luminance = upperLuma[upperIndex];
            upperTarget[upperOut] = rangeLimit[rangeOffset + luminance + red];
            upperTarget[upperOut + 1] = rangeLimit[rangeOffset + luminance + green];
            upperTarget[upperOut + 2] = rangeLimit[rangeOffset + luminance + blue];

            luminance = lowerLuma[lowerIndex];
            lowerTarget[lowerOut] = rangeLimit[rangeOffset + luminance + red];
            lowerTarget[lowerOut + 1] = rangeLimit[rangeOffset + luminance + green];
            lowerTarget[lowerOut + 2] = rangeLimit[rangeOffset + luminance + blue];
        }
    }

    /// <summary>
    /// Builds 16.16 fixed-point tables indexed by the chroma byte, centred so that a byte of 128
    /// adds nothing. A Cr of 255 gives (91881 × 127 + 32768) &gt;&gt; 16 = 178 for red.
    /// </summary>
    private void BuildTables()
    {
        this.redFromCr = new int[256];
        this.blueFromCb = new int[256];
        this.greenFromCr = new int[256];
        this.greenFromCb = new int[256];
        int i = 0;
        int num = -128;
        while (i <= 255)
        {
            this.redFromCr[i] = ToFixed(1.402) * num + 32768 >> 16;
            this.blueFromCb[i] = ToFixed(1.772) * num + 32768 >> 16;
            // The green terms are kept in fixed point and added before the single >> 16 in the
            // converters; the rounding constant 32768 sits only in the Cb table, so it is added
            // once.
            this.greenFromCr[i] = -ToFixed(0.714136286) * num;
            this.greenFromCb[i] = -ToFixed(0.344136286) * num + 32768;
            i++;
            num++;
        }
    }

    private void BuildWideGamutTables()
    {
        this.redFromCr = new int[256];
        this.blueFromCb = new int[256];
        this.greenFromCr = new int[256];
        this.greenFromCb = new int[256];
        int i = 0;
        int num = -128;
        while (i <= 255)
        {
            this.redFromCr[i] = ToFixed(2.804) * num + 32768 >> 16;
            this.blueFromCb[i] = ToFixed(3.544) * num + 32768 >> 16;
            this.greenFromCr[i] = -ToFixed(1.428272572) * num;
            this.greenFromCb[i] = -ToFixed(0.688272572) * num + 32768;
            i++;
            num++;
        }
    }

    /// <summary>
    /// Rounds to 16.16 fixed point: 1.402 becomes 91881.
    /// </summary>
    private static int ToFixed(double value)
    {
        return (int)(value * 65536.0 + 0.5);
    }
}

internal sealed class ThrowHelper
{
    /// <summary>
    /// Throwing through a method lets callers raise an exception from an expression position; the
    /// stack trace of a new exception begins here.
    /// </summary>
    public static void Throw(System.Exception exception)
    {
        throw exception;
    }
}

internal sealed class QualifiedTypeName : ShorthandBase, INode
{
    private readonly Ry baseType;

    private readonly System.Nullable<ValuePair> argument;

    public QualifiedTypeName(Ry baseType, System.Nullable<ValuePair> argument)
    {
        this.baseType = baseType;
        this.argument = argument;
    }

    public Ry BaseType()
    {
        return this.baseType;
    }

    public System.Nullable<ValuePair> Argument()
    {
        return this.argument;
    }

    /// <summary>
    /// Gives the base type's display name, followed by a space and the argument's display name when
    /// an argument is present; names A and B give "A B".
    /// </summary>
    public string DisplayName()
    {
        System.Text.StringBuilder stringBuilder = StringBuilderPool.ips();
        stringBuilder.Append(this.baseType.DisplayName());
        if (this.argument != null)
        {
            stringBuilder.Append(' ');
            stringBuilder.Append(this.argument.Value.DisplayName());
        }
        return StringBuilderPool.Z(stringBuilder);
    }
}

/// <summary>
/// Mutable holder of a position, an active flag and a ratio, with no logic of its own.
/// </summary>
internal sealed class ProgressState
{
    internal int Left;

    internal int Top;

    internal bool IsActive;

    internal float Ratio;
}

/// <summary>
/// Carries only a message; it adds no data of its own.
/// </summary>
internal sealed class ParseFailureException : System.Exception
{
    public ParseFailureException(string message) : base(message)
    {
    }
}
