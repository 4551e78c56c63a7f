/*
 * Serializes a Workbook into an ordered list of binary spreadsheet records in the BIFF layout: a
 * workbook-globals substream followed by one substream per worksheet. Build creates fresh per-run
 * tables (palette, fonts, number formats, XF entries, shared strings) and writes every sheet into
 * its own list first. Only then does it write the globals, because the sheet pass is what
 * registers the styles, fonts, colours and strings the globals must list. The sheet lists are
 * appended after the globals, and RecordList.AssignOffsets runs last. Cell values become RK,
 * floating-point, boolean, blank or shared-string records, and ToBytes turns a finished list into
 * bytes.
 */
using SkiaSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

internal sealed class BiffWriter
{
    /// <summary>
    /// Four font records that WriteGlobals writes at the head of the font list. The field is static
    /// but every constructor rebuilds it, so all instances share whichever set was built last.
    /// </summary>
    private static BiffRecord[] defaultFonts;

    /// <summary>
    /// Eight fixed colours that Initialize loads first into each run's palette; PaletteList shifts
    /// every index it returns by their count, 8.
    /// </summary>
    private static readonly SKColor[] BaseColors = new SKColor[8]
    {
        new SKColor(0, 0, 0),
        new SKColor(byte.MaxValue, byte.MaxValue, byte.MaxValue),
        new SKColor(byte.MaxValue, 0, 0),
        new SKColor(0, byte.MaxValue, 0),
        new SKColor(0, 0, byte.MaxValue),
        new SKColor(byte.MaxValue, byte.MaxValue, 0),
        new SKColor(byte.MaxValue, 0, byte.MaxValue),
        new SKColor(0, byte.MaxValue, byte.MaxValue)
    };

    /// <summary>
    /// Eight fixed records written ahead of any registered number formats; all eight use the same
    /// record identifier.
    /// </summary>
    private static readonly BiffRecord[] DefaultFormats = new BiffRecord[8]
    {
        new BinaryBlob(EmbeddedStrings.GetString(-1351971322), EmbeddedStrings.GetString(-1351988001)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971322), EmbeddedStrings.GetString(-1351987451)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971322), EmbeddedStrings.GetString(-1351987302)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971322), EmbeddedStrings.GetString(-1351987218)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971322), EmbeddedStrings.GetString(-1351987595)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971322), EmbeddedStrings.GetString(-1351987486)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971322), EmbeddedStrings.GetString(-1351988846)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971322), EmbeddedStrings.GetString(-1351989194))
    };

    /// <summary>
    /// Twenty-one fixed XF records written before the registered ones. RegisterXf numbers
    /// registered entries from DefaultXfs.Length, so the first gets index 21, and GetXfIndex(null)
    /// returns 0, the first of these.
    /// </summary>
    private static readonly BiffRecord[] DefaultXfs = new BiffRecord[21]
    {
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351989080)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351989018)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351989018)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988444)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988444)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988382)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988382)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988382)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988382)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988382)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988382)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988382)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988382)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988382)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988382)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988320)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988706)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988644)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988582)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351988520)),
        new BinaryBlob(EmbeddedStrings.GetString(-1351971269), EmbeddedStrings.GetString(-1351994090))
    };

    /// <summary>
    /// Six fixed records that WriteGlobals writes after all XF records.
    /// </summary>
    private static readonly BiffRecord[] DefaultStyles = new BiffRecord[6]
    {
        new EncodedTextRecord(EmbeddedStrings.GetString(-1351994028)),
        new EncodedTextRecord(EmbeddedStrings.GetString(-1351994046)),
        new EncodedTextRecord(EmbeddedStrings.GetString(-1351994000)),
        new EncodedTextRecord(EmbeddedStrings.GetString(-1351993954)),
        new EncodedTextRecord(EmbeddedStrings.GetString(-1351993972)),
        new EncodedTextRecord(EmbeddedStrings.GetString(-1351993926))
    };

    private Workbook workbook;
    /// <summary>
    /// Output of the current Build: the globals records followed by each sheet's records.
    /// Initialize recreates it.
    /// </summary>
    private RecordList records;
    /// <summary>
    /// XF entries in registration order. Position plus DefaultXfs.Length is the XF index a cell
    /// refers to, and WriteGlobals writes them in this same order.
    /// </summary>
    private System.Collections.ArrayList xfEntries;
    /// <summary>
    /// Colour table for the current run; it starts with BaseColors and grows as RegisterXf resolves
    /// colours.
    /// </summary>
    private PaletteList palette;
    /// <summary>
    /// Number-format strings registered by RegisterXf; WriteGlobals writes only the entries from
    /// index 164 upward.
    /// </summary>
    private NameTable formats;
    /// <summary>
    /// FontInfo objects registered by RegisterXf; the list position plus 5 is the font index stored
    /// in XF records.
    /// </summary>
    private ObjectList fonts;
    /// <summary>
    /// Shared-string table. Entry 0 is the workbook's sheetName, added in Initialize, and string
    /// cell records store positions in this list.
    /// </summary>
    private ObjectList sharedStrings;
    private string label;

    /// <summary>
    /// Palette that grows only through GetColorIndex, or through the base type's Z as Initialize
    /// does. The public Add is blocked, so every caller receives an index already shifted and
    /// range-checked.
    /// </summary>
    private sealed class PaletteList : ObjectList
    {
        public PaletteList()
        {
        }

        /// <summary>
        /// Converts a colour into the palette index written into font and XF records. The colour is
        /// appended through base.Add, which calls ObjectList's Add rather than the throwing
        /// override below.
        /// </summary>
        public int GetColorIndex(SkiaSharp.SKColor color)
        {
            // The comparison uses the string form, which includes alpha, so only opaque black
            // takes this path and gets 8 without touching the list.
            if (color.ToString() == new SkiaSharp.SKColor(0, 0, 0).ToString()) return BaseColors.Length;

            int index = base.Add(color);

            // Positions above Workbook.DefaultFlags abort the write with an exception whose
            // message ends with that limit.
            if (index > Workbook.DefaultFlags)
                throw new Exception(EmbeddedStrings.GetString(-1351988099) + Workbook.DefaultFlags.ToString());

            // Shifts past the eight base colours, e.g. position 3 becomes 11.
            return index + BaseColors.Length;
        }

        /// <summary>
        /// Direct adds would bypass the shifting and the limit check in GetColorIndex, so any call
        /// throws.
        /// </summary>
        public override int Add(object value)
        {
            throw new Exception(EmbeddedStrings.GetString(-1351988083));
        }
    }

    /// <summary>
    /// Prepares the shared default font records from the workbook's GetSheetTitle() and zoomScale.
    /// All other per-run state is created later, by Initialize inside Build.
    /// </summary>
    public BiffWriter(Workbook workbook, string label)
    {
        this.workbook = workbook;
        this.label = label;

        FontInfo defaultFont = new FontInfo(this.workbook.GetSheetTitle(), this.workbook.zoomScale);
        // Z is set to BaseColors.Length, the same value GetColorIndex returns for opaque black.
        defaultFont.Z = BaseColors.Length;

        // All four records come from the same FontInfo, so they are identical.
        defaultFonts = new BiffRecord[]
        {
            BiffWriter.CreateFontRecord(defaultFont),
            BiffWriter.CreateFontRecord(defaultFont),
            BiffWriter.CreateFontRecord(defaultFont),
            BiffWriter.CreateFontRecord(defaultFont)
        };
    }

    /// <summary>
    /// Returns true at the first worksheet whose HasDataRows() is true. WriteDrawingGroup uses it
    /// to leave out the drawing-group record entirely when no sheet qualifies.
    /// </summary>
    private bool AnySheetHasData()
    {
        bool result = false;

        for (int i = 0; i < this.workbook.GetWorksheets().nsf(); i++)
        {
            if (this.workbook.GetWorksheets()[i].HasDataRows())
            {
                result = true;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Serializes a finished record list into a byte array. The writer uses UTF-16 for any char or
    /// string that it writes itself.
    /// </summary>
    public static byte[] ToBytes(RecordList records)
    {
        byte[] result;

        using (MemoryStream stream = new MemoryStream())
        {
            var writer = new BinaryWriter(stream, Encoding.Unicode);

            records.WriteAll(writer);
            // Shrinking Capacity to Length resizes the expandable MemoryStream's buffer to the
            // exact data size. As a result, GetBuffer returns an array without trailing unused
            // bytes.
            stream.Capacity = (int)stream.Length;

            result = stream.GetBuffer();
        }

        return result;
    }

    /// <summary>
    /// Runs one complete serialization. Initialize must come first because the sheet pass fills the
    /// tables it creates, and AssignOffsets must come last, after the globals and all sheet records
    /// are in place. Each call starts from tables recreated by Initialize.
    /// </summary>
    public RecordList Build()
    {
        Initialize();
        this.workbook.GetRowBuffer().Z();
        this.WriteAllSheets();
        this.records.AssignOffsets();

        return this.records;
    }

    /// <summary>
    /// Closes one row block. The buffered cell records, with their extra records, are moved after
    /// the row records already in target. The block node is then appended both to target and to the
    /// index record's Records, and block is replaced with a new node through the ref parameter. The
    /// stream thus reads: row records, their cells, then the block node.
    /// </summary>
    private static void FlushRowBlock(RecordList target, System.Collections.ArrayList pending, ref SegmentNode block, RecordSerializer index)
    {
        foreach (BiffRecord current in pending)
        {
            target.Add(current);
        }

        // Cleared so that the next block starts with no cells.
        pending.Clear();

        target.Add(block);
        index.Records.Add(block);

        block = new SegmentNode();
    }

    /// <summary>
    /// Combines two style handles and returns the other one when either is null. When
    /// first.Entry().lff() is true, a new handle is built from first and first.Entry().Z() before
    /// merging, leaving first unchanged. Otherwise second is merged into first in place and first
    /// itself is returned.
    /// </summary>
    private static StyleHandle MergeStyles(StyleHandle first, StyleHandle second)
    {
        if (first == null)
        {
            return second;
        }
        if (second == null)
        {
            return first;
        }

        StyleHandle result;

        if (first.Entry().lff())
        {
            result = new StyleHandle(first, first.Entry().Z());
        }
        else
        {
            result = first;
        }

        result.MergeFrom(second);

        return result;
    }

    /// <summary>
    /// Integer RK encoding: the value occupies the upper 30 bits and bit 1 marks it as an integer.
    /// Only values from -536870912 to 536870911 survive the shift, which is why CreateValueRecord
    /// checks that range first. Example: 5 becomes 5 &lt;&lt; 2 | 2 = 22.
    /// </summary>
    private static uint EncodeRk(int value)
    {
        return (uint)(value << 2 | 2);
    }

    /// <summary>
    /// Floating-point RK encoding: the float is widened to double, and the high 32 bits of its IEEE
    /// 754 form are kept with the two flag bits cleared. The low 32 bits of the double are dropped,
    /// so only values whose low word is zero round-trip exactly. 1.0, with high word 0x3FF00000 and
    /// low word 0, is one of them.
    /// </summary>
    private static uint EncodeRk(float value)
    {
        uint result;

        using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
        {
            using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream))
            {
                binaryWriter.Write((double)value);
                memoryStream.Position = 0L;

                using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream))
                {
                    // BinaryWriter writes little-endian, so the first read is the low word, which
                    // is discarded, and the second read is the high word.
                    binaryReader.ReadUInt32();
                    result = binaryReader.ReadUInt32();
                }
            }
        }

        // Clears bits 0 and 1, leaving both the integer flag and the divide-by-100 flag unset.
        return result &= 4294967292U;
    }

    /// <summary>
    /// Reverses the RK encoding. When bit 1 is set, the value is a 30-bit signed integer; otherwise
    /// the masked bits become the high word of a double whose low word is zero. Bit 0 then divides
    /// by 100, and DataConvert.NormalizeNumber produces the returned object. Example: 1234 &lt;&lt;
    /// 2 | 3 = 4939 decodes to 1234 / 100 = 12.34.
    /// </summary>
    public static object DecodeRk(uint rk)
    {
        double value;

        if ((rk & 2U) != 0U)
        {
            // An arithmetic shift on the signed value keeps negative integers negative.
            value = (int)rk >> 2;
        }
        else
        {
            using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
            {
                using (System.IO.BinaryWriter binaryWriter = new System.IO.BinaryWriter(memoryStream))
                {
                    // The zero low word is written first, so the masked RK bits become the high
                    // word of the double that is read back.
                    binaryWriter.Write(0U);
                    binaryWriter.Write(rk & 4294967292U);
                    memoryStream.Position = 0L;

                    using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream))
                    {
                        value = binaryReader.ReadDouble();
                    }
                }
            }
        }

        if ((rk & 1u) != 0u)
        {
            value /= 100;
        }

        return DataConvert.NormalizeNumber(value);
    }

    /// <summary>
    /// Converts a date to a serial number counted from Workbook.muw(alternateEpoch). It adds 2 to
    /// the whole days since that base, then the time of day as a fraction of 86400 seconds, then
    /// milliseconds over 86,400,000. Example: 10 days after the base at 06:00:00.500 gives 12 +
    /// 0.25 + 0.0000058.
    /// </summary>
    internal static double ToExcelDate(System.DateTime date, bool alternateEpoch)
    {
        System.DateTime baseDate = Workbook.muw(alternateEpoch);
        // TimeSpan.Days drops the time part, so hours, minutes and seconds are added separately on
        // the next line.
        double serial = 2 + (date - baseDate).Days;
        serial += (date.Hour * 3600d + date.Minute * 60d + date.Second) / 86400d;

        if (date.Millisecond > 0)
        {
            serial += (double)date.Millisecond / 8.64E+07;
        }

        return serial;
    }

    /// <summary>
    /// Writes the sheet count, then the ushort array from GetWorksheets().u().
    /// ArrayList.ToArray(typeof(ushort)) throws InvalidCastException if u() holds anything other
    /// than boxed ushort values.
    /// </summary>
    private static void WriteSheetIndex(RecordList target, Workbook book)
    {
        ShortValueRecord item = new ShortValueRecord();
        item.SetValue((ushort)book.GetWorksheets().nsf());
        target.Add(item);

        ShortArrayValue item2 = new ShortArrayValue();
        item2.SetWords((ushort[])book.GetWorksheets().u().ToArray(typeof(ushort)));
        target.Add(item2);
    }

    /// <summary>
    /// Builds one NameRecord per entry of each sheet's GetAutoFilter() list, in sheet order and
    /// then entry order. The result is passed through SortNames so it follows GetWorksheets().U
    /// when that list exists.
    /// </summary>
    private static NameRecord[] CreateNameRecords(Workbook book)
    {
        NameRecord result;
        ScheduledInvocation definedName;
        Worksheet sheet;
        int i;
        int j;
        System.Collections.ArrayList nameList = new System.Collections.ArrayList();

        for (i = 0; i < book.GetWorksheets().nsf(); i++)
        {
            sheet = book.GetWorksheets()[i];

            for (j = 0; j < sheet.GetAutoFilter().nef(); j++)
            {
                definedName = sheet.GetAutoFilter()[j];
                result = new NameRecord(sheet);

                // Entries whose IsEnabled() is false are tied to their sheet through a 1-based
                // position, nsk(sheet name) + 1, so a result of 0 from nsk yields 1. Enabled
                // entries get 0.
                if (!definedName.IsEnabled())
                {
                    result.Flags((ushort)(sheet.GetParentBook().nsk(sheet.GetName()) + 1));
                }
                else
                {
                    result.Flags(0);
                }

                result.UpdateValues(definedName.GetArguments());
                result.Name(definedName.GetLabel());

                if (definedName.GetLabel().StartsWith(EmbeddedStrings.GetString(-1351993944)))
                {
                    if (definedName.GetArguments() != null && definedName.GetArguments().Length > 0)
                    {
                        result.Prefix()[0] = (byte)(32 | (byte)definedName.GetArguments()[0]);
                    }
                    else
                    {
                        result.UpdateValues(new object[] { (byte)32, (byte)0, (byte)0 });
                    }

                    if (definedName.GetLabel() == EmbeddedStrings.GetString(-1351987900)) result.Name('\u0006'.ToString());
                    else if (definedName.GetLabel() == EmbeddedStrings.GetString(-1351987857))
                    {
                        result.Name('\u0007'.ToString());
                    }
                }

                result.Scope(sheet.GetParentBook());
                result.Formula(definedName.GetTarget());

                result.SetValues(DataConvert.ToObjectArray(NameRecord.Encode(sheet, definedName.GetTarget(), sheet.GetName(), book.GetWorksheets())));
                nameList.Add(result);
            }
        }

        // A null U list is treated as empty, which leaves the build order untouched.
        return BiffWriter.SortNames((NameRecord[])nameList.ToArray(typeof(NameRecord)), book.GetWorksheets().U ?? new System.Collections.Generic.List<string>());
    }

    /// <summary>
    /// Reorders the array in place so that position i holds the name equal to order[i], swapping
    /// each match forward. It stops at the first ordered name that is missing, or when the array
    /// runs out; the remaining names keep their build order. Example: names B, A, C with order A,
    /// B: position 0 swaps A forward to give A, B, C, and position 1 already matches.
    /// </summary>
    private static NameRecord[] SortNames(NameRecord[] names, System.Collections.Generic.List<string> order)
    {
        for (int i = 0; i < order.Count; i++)
        {
            if (names.Length <= i)
            {
                break;
            }

            if (!(names[i].Values() == order[i]))
            {
                int found = BiffWriter.IndexOfName(names, order[i]);

                if (found == -1)
                {
                    break;
                }

                BiffWriter.SwapNames(names, i, found);
            }
        }
        return names;
    }

    /// <summary>
    /// Linear search from position 0 that compares Values() with the string operator ==. It returns
    /// the first match, or -1 when there is none.
    /// </summary>
    private static int IndexOfName(NameRecord[] names, string name)
    {
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i].Values() == name)
            {
                return i;
            }
        }

        return -1;
    }

    private static void SwapNames(NameRecord[] names, int first, int second)
    {
        NameRecord temp = names[first];
        names[first] = names[second];
        names[second] = temp;
    }

    /// <summary>
    /// Builds a font record from a FontInfo. The flag word collects Italic from b and Strikeout
    /// from D. The other fields are written in the order shown, narrowed to ushort or byte, with u
    /// wrapped in a SerializableBlock.
    /// </summary>
    private static BiffRecord CreateFontRecord(FontInfo font)
    {
        BlockHeader style = (BlockHeader)0;

        if (font.b)
        {
            style |= BlockHeader.Italic;
        }
        if (font.D)
        {
            style |= BlockHeader.Strikeout;
        }

        return new BinaryBlob(EmbeddedStrings.GetString(-1351971309), new object[]
        {
            (ushort)font.C,
            style,
            (ushort)font.Z,
            (ushort)font.U,
            (ushort)(int)font.t,
            (byte)(int)font.M,
            new SerializableBlock(font.u)
        });
    }

    /// <summary>
    /// Packs a registered XfEntry into an XF record, using the indices RegisterXf stored in
    /// entry.fkz. Every entry in xfEntries was added by RegisterXf, which sets fkz, so the
    /// dereference below has a value when called from WriteGlobals.
    /// </summary>
    private static BiffRecord CreateXfRecord(XfEntry entry)
    {
        LayoutIndices indices = entry.fkz;
        PlayerState protection = (PlayerState)0;

        if (entry.M)
        {
            protection |= PlayerState.CellLocked;
        }
        if (entry.e)
        {
            protection |= PlayerState.FormulaHidden;
        }

        // C goes into the upper nibble, m sets bit 3, and u is ORed into the low bits.
        byte alignment = (byte)((byte)(int)entry.C << 4);

        if (entry.m)
        {
            alignment |= 8;
        }

        alignment |= (byte)(int)entry.u;

        // Rotation is folded into one byte. Values 0 to 255 pass through unchanged, while negative
        // values become 90 minus the value; e.g. -45 gives 135.
        int rotation = entry.t % 256;

        if (rotation < 0)
        {
            rotation = 90 - rotation;
        }

        // The indent word starts from D. ShrinkToFit is added when k is set, and UsedAttributes is
        // always added.
        Pu indent = (Pu)(ushort)entry.D;

        if (entry.k)
        {
            indent |= Pu.ShrinkToFit;
        }

        indent |= Pu.UsedAttributes;

        // Packs four 4-bit border styles from the high nibble down, in the order d[1], d[0], d[3],
        // d[2]. Example: d = 1, 2, 3, 4 gives 0x2143.
        ushort borderStyles = (ushort)(int)entry.d[1];
        borderStyles <<= 4;
        borderStyles |= (ushort)(int)entry.d[0];
        borderStyles <<= 4;
        borderStyles |= (ushort)(int)entry.d[3];
        borderStyles <<= 4;
        borderStyles |= (ushort)(int)entry.d[2];

        // Holds two 7-bit colour indices: SlotIndices[3] in bits 7-13 and SlotIndices[2] in bits
        // 0-6. Bits 14 and 15 carry the diagonal flags. Each index must stay below 128 to fit its
        // field.
        ushort borderColors = (ushort)indices.SlotIndices[3];
        borderColors <<= 7;
        borderColors |= (ushort)indices.SlotIndices[2];

        if ((entry.x & BorderEdges.DiagonalDown) != 0)
        {
            borderColors |= 16384;
        }
        if ((entry.x & BorderEdges.DiagonalUp) != 0)
        {
            borderColors |= 32768;
        }

        // Builds a 32-bit word from the low bits up: SlotIndices[0] in bits 0-6, SlotIndices[1] in
        // 7-13, SlotIndices[4] in 14-20, d[4] from bit 21 and y from bit 26.
        uint extendedBorder = (uint)((int)entry.y);
        extendedBorder <<= 5;
        extendedBorder |= (uint)((int)entry.d[4]);
        extendedBorder <<= 7;
        extendedBorder |= (uint)indices.SlotIndices[4];
        extendedBorder <<= 7;
        extendedBorder |= (uint)indices.SlotIndices[1];
        extendedBorder <<= 7;
        extendedBorder |= (uint)indices.SlotIndices[0];

        // StreamIndex, the colour from entry.U, goes in bits 7-13 and RevisionIndex, from entry.b,
        // in bits 0-6. The + acts as OR as long as RevisionIndex stays below 128.
        ushort fillColors = (ushort)indices.StreamIndex;
        fillColors <<= 7;
        fillColors += (ushort)indices.RevisionIndex;

        // GenerationIndex holds the shifted font index and ParentIndex the number-format index,
        // both set in RegisterXf.
        return new BinaryBlob(EmbeddedStrings.GetString(-1351971269), new object[]
        {
            (ushort)indices.GenerationIndex,
            (ushort)indices.ParentIndex,
            protection,
            alignment,
            (byte)rotation,
            (ushort)indent,
            borderStyles,
            borderColors,
            extendedBorder,
            fillColors
        });
    }

    /// <summary>
    /// Creates fresh per-run tables. The palette is seeded with the eight BaseColors through the
    /// base type's Z, because PaletteList.Add throws. The shared-string table is seeded with the
    /// workbook's sheetName, so that string occupies index 0.
    /// </summary>
    private void Initialize()
    {
        this.records = new RecordList();
        this.xfEntries = new System.Collections.ArrayList();
        this.palette = new BiffWriter.PaletteList();

        foreach (SkiaSharp.SKColor current in BiffWriter.BaseColors)
        {
            ((ObjectList)this.palette).Z(current);
        }

        this.formats = new NameTable(false);
        this.fonts = new ObjectList();
        this.sharedStrings = new ObjectList();
        this.sharedStrings.Add(new ListPayload(this.workbook.sheetName));
    }

    /// <summary>
    /// Serializes each sheet into a separate list before the globals are written. Writing cells is
    /// what registers the fonts, XF entries, colours, formats and shared strings that WriteGlobals
    /// must emit. The sheet lists are then appended after the globals in worksheet order.
    /// </summary>
    private void WriteAllSheets()
    {
        int i;

        int sheetCount = this.workbook.GetWorksheets().nsf();

        System.Collections.ArrayList sheetRecords = new System.Collections.ArrayList();
        System.Collections.ArrayList sheets = new System.Collections.ArrayList();

        for (i = 0; i < sheetCount; i++)
        {
            Worksheet sheet = this.workbook.GetWorksheets()[i];

            RecordList list = new RecordList();

            this.WriteSheet(list, sheet);
            sheetRecords.Add(list);
            sheets.Add(sheet);
        }

        this.WriteGlobals(this.records, sheetRecords, sheets);

        foreach (RecordList current in sheetRecords)
        {
            foreach (BiffRecord record in current)
            {
                this.records.Add(record);
            }
        }
    }

    /// <summary>
    /// Writes one worksheet: an opening record, an index record, header settings, column records,
    /// and a dimensions record filled in later. Rows and cells follow in blocks spanning 32 row
    /// indexes, then view settings, merged ranges and a closing record. When the sheet has a
    /// Protection ReferenceIndex, ResolveByName receives target under fixed keys at several points,
    /// so this method fixes where those results land.
    /// </summary>
    private void WriteSheet(RecordList target, Worksheet sheet)
    {
        ReferenceIndex reference = sheet.Protection;
        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351984564), new object[]
        {
            SubstreamType.WorksheetDialogSheet
        }));

        int i;
        PageSetupOptions pageSetup;
        int j;
        System.Collections.ArrayList mergedRanges;

        // The index record is added before any rows. FlushRowBlock adds each block node to its
        // Records, and Major and Minor are set once the row range is known.
        RecordSerializer index = new RecordSerializer();
        target.Add(index);

        // Both values are hhl + 1 of the row and column collections, written after the two
        // constant 29 values.
        ushort tab = (ushort)(sheet.GetRows().hhl + 1);
        ushort activeCellRow = (ushort)(sheet.GetColumns().hhl + 1);

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990795));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990811));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991276));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991290));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991238));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991254));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991205));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991226));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991181));
        }

        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351990144), new object[]
        {
            (ushort)29,
            (ushort)29,
            tab,
            activeCellRow
        }));
        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351984468), new object[]
        {
            ElementFlags.Unsynced,
            (ushort)255
        }));
        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351990129), new object[]
        {
            sheet.GetOutlineFlags()
        }));
        target.Add(new UShortReader(sheet.GetPrintSetup().Z()));
        target.Add(new ReadOnlyRecord(sheet.GetPrintOptions().Z()));

        if (sheet.HasSheetView())
        {
            HeaderFooterSpec view = sheet.GetSheetView();
            if (view.b() != null)
            {
                target.Add(new PayloadRecord3(new ListPayload(view.b())));
            }
            if (view.U() != null)
            {
                target.Add(new LinkedItem(new ListPayload(view.U())));
            }
        }

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991195));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991145));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991159));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991114));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991132));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991084));
        }

        // PageSetupOptions fields are written in this exact order; only scalePercent is narrowed
        // to ushort.
        pageSetup = sheet.GetSheetFormat();
        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351990035), new object[]
        {
            pageSetup.paperSize,
            (ushort)pageSetup.scalePercent,
            pageSetup.copies,
            pageSetup.leftMargin,
            pageSetup.rightMargin,
            pageSetup.orientation,
            pageSetup.topMargin,
            pageSetup.bottomMargin,
            pageSetup.margins.b(),
            pageSetup.margins.U(),
            pageSetup.firstPage
        }));
        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351984454), new object[]
        {
            (ushort)(sheet.IsSelected() ? 1 : 0)
        }));

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990922));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990942));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990340));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990358));
        }

        // Written as GetDefaultRowHeight() / 256, truncated; e.g. 2560 becomes 10.
        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351984425), new object[]
        {
            (ushort)(sheet.GetDefaultRowHeight() / 256)
        }));

        int columnCount = sheet.GetColumns().kks();

        // A column count above Workbook.MaxColumns aborts the write with a ConfigException whose
        // message includes both numbers.
        if (columnCount > Workbook.MaxColumns)
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351993897) + Workbook.MaxColumns.ToString() + EmbeddedStrings.GetString(-1351993881) + columnCount.ToString() + EmbeddedStrings.GetString(-1351994358));
        }

        // WriteColumnInfo writes a record only for columns that differ from the defaults.
        for (i = 0; i < columnCount; i++)
        {
            this.WriteColumnInfo(target, sheet, i);
        }

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991101));
        }

        // Placeholder with no values yet. It must sit before the rows, but the extents are known
        // only after the row loop, where UpdateValues fills it.
        BinaryBlob dimensions = new BinaryBlob(EmbeddedStrings.GetString(-1351989925), (object[])null);
        target.Add(dimensions);

        // Finds the last column whose kho() is false. Every row then visits positions up to that
        // column, even past its own cell count, so such columns can produce blank styled cells in
        // CreateCellRecord.
        i = (columnCount - 1);
        while (i >= 0 && sheet.GetColumns()[i].kho())
        {
            i--;
        }

        int lastUsedColumn = i;
        // cBlock becomes the first row that produced a row record and rwSkip the last one.
        // col_first and col_last start at extreme values, so the first real cell replaces both.
        int cBlock = -1, rwSkip = -1, col_first = int.MaxValue, col_last = int.MinValue;
        SegmentNode block = new SegmentNode();

        System.Collections.ArrayList pending = new System.Collections.ArrayList();
        int rowCount = sheet.GetRows().kks();

        // Too many rows abort the write with a ConfigException that carries Workbook.MaxRows and
        // the actual count.
        if (rowCount > Workbook.MaxRows)
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351994310) + Workbook.MaxRows.ToString() + EmbeddedStrings.GetString(-1351993881) + rowCount.ToString() + EmbeddedStrings.GetString(-1351994289));
        }

        for (j = 0; j < rowCount; j++)
        {
            // Blocks are counted from the first emitted row, every 32 row indexes, whether or not
            // the rows in between produced anything. Example: if row 3 is the first, blocks close
            // before rows 35, 67 and so on.
            if (cBlock != -1)
            {
                if ((j - cBlock) % 32 == 0)
                {
                    BiffWriter.FlushRowBlock(target, pending, ref block, index);
                }
            }

            // firstCell = 0 with lastCell = -1 means the row has no cell records yet. cellCount
            // comes from the row's own layout tree and is checked against Workbook.MaxColumns.
            int firstCell = 0, lastCell = -1, cellCount = sheet.GetRows()[j].GetLayoutTree().kks();
            BiffRecord firstRecord = null;

            if (cellCount > Workbook.MaxColumns)
            {
                throw new ConfigException(EmbeddedStrings.GetString(-1351993897) + Workbook.MaxColumns.ToString() + EmbeddedStrings.GetString(-1351993881) + cellCount.ToString() + EmbeddedStrings.GetString(-1351994358));
            }

            // Cell records are buffered in pending instead of written directly. This keeps a
            // block's row records first, and FlushRowBlock then places the cells after them.
            for (i = 0; i < cellCount || i <= lastUsedColumn; i++)
            {
                System.Collections.ArrayList extraRecords;
                BiffRecord cellRecord = this.CreateCellRecord(sheet, j, i, cellCount, out extraRecords);

                if (cellRecord != null)
                {
                    pending.Add(cellRecord);

                    if (extraRecords != null)
                    {
                        foreach (BinaryBlob current in extraRecords)
                        {
                            pending.Add(current);
                        }
                    }
                    // Remembers the row's first cell; its record becomes this row's child in the
                    // block node.
                    if (lastCell == -1)
                    {
                        firstCell = i;
                        firstRecord = cellRecord;
                    }

                    lastCell = i;
                }
            }

            // A row record can be produced even without cells when the row has non-default
            // settings; see CreateRowRecord.
            BiffRecord rowRecord = this.CreateRowRecord(sheet, j, firstCell, lastCell);

            if (rowRecord != null)
            {
                target.Add(rowRecord);

                // The first row record of a block becomes the block's root.
                if (block.Root == null)
                {
                    block.Root = rowRecord;
                }

                // firstRecord is null when the row has a record but no cells, and that null is
                // still added.
                block.Children.Add(firstRecord);

                if (cBlock == -1)
                {
                    cBlock = j;
                }

                rwSkip = j;
            }

            if (lastCell != -1)
            {
                if (firstCell < col_first)
                {
                    col_first = firstCell;
                }

                if (lastCell > col_last)
                {
                    col_last = lastCell;
                }
            }
        }

        // Flushes a partial last block. A block without row records also has no cells, so skipping
        // it loses nothing.
        if (block.Root != null || block.Children.Count > 0)
        {
            BiffWriter.FlushRowBlock(target, pending, ref block, index);
        }
        // With no row records at all, every extent becomes 0. col_first is then no longer
        // int.MaxValue, so the dimensions read rows 0 to 1 and columns 0 to 1.
        if (cBlock == -1)
        {
            col_last = (col_first = (rwSkip = (cBlock = 0)));
        }

        // Major is the first emitted row and Minor is one past the last.
        index.Major = cBlock;
        index.Minor = rwSkip + 1;

        // This branch covers row records without any cells, and writes the column span as 0, 0.
        if (col_first == int.MaxValue)
        {
            dimensions.UpdateValues(new object[]
            {
                (uint)cBlock,
                (uint)(rwSkip + 1),
                (ushort)0,
                (ushort)0
            });
        }
        else
        {
            // The column span ends one past the last column. Example: rows 2-9 with cells in
            // columns 1-4 give 2, 10, 1, 5.
            dimensions.UpdateValues(new object[]
            {
                (uint)cBlock,
                (uint)(rwSkip + 1),
                (ushort)col_first,
                (ushort)(col_last + 1)
            });
        }

        // GetRowStore().Z receives target here, after the cell blocks and before the window
        // record.
        sheet.GetRowStore().Z(target);
        WriteWindow(target, sheet);

        ushort firstVisible;

        // The next record's first value is DefaultRowCount or DefaultColumnCount, chosen by
        // GetHyperlinks().D(); its second value is fixed at 100.
        if (sheet.GetHyperlinks().D())
        {
            firstVisible = (ushort)sheet.DefaultRowCount;
        }
        else
        {
            firstVisible = (ushort)sheet.DefaultColumnCount;
        }

        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351990025), new object[]
        {
            firstVisible,
            (ushort)100
        }));

        BiffWriter.WritePane(target, sheet);

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351991050));
        }

        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351991066), new object[]
        {
            (ushort)(sheet.IsSelected() ? 1 : 0)
        }));

        // Each merged range contributes four ushorts: first row, last row, first column and last
        // column.
        mergedRanges = new System.Collections.ArrayList();

        foreach (BorderedCell current2 in sheet.GetNamedStyles().Z())
        {
            mergedRanges.AddRange(new object[]
            {
                (ushort)current2.FirstRow(),
                (ushort)current2.LastRow(),
                (ushort)current2.FirstColumn(),
                (ushort)current2.LastColumn()
            });

            // At 4096 values, i.e. 1024 ranges, the record is written and the buffer restarts.
            // 1024 ranges of 8 bytes plus the 2-byte count is 8194 bytes, within the 8224-byte
            // record payload. Example: 1500 ranges give one record of 1024 and one of 476.
            if (mergedRanges.Count == 4096)
            {
                target.Add(new GuildMessage(new object[]
                {
                    (ushort)1024,
                    mergedRanges.ToArray(typeof(object))
                }));
                mergedRanges.Clear();
            }
        }

        if (mergedRanges.Count > 0)
        {
            // The count field is the number of ranges, i.e. the buffered values divided by 4.
            target.Add(new GuildMessage(new object[]
            {
                (ushort)(mergedRanges.Count / 4),
                mergedRanges.ToArray(typeof(object))
            }));
        }

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990510));
            // The numeric bucket -11 is resolved between the named keys, so its output lands at
            // this point in the stream.
            reference.ResolveByBucket(target, -11);
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990485));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990433));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990450));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990459));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990406));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990424));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990382));
        }

        // A record with no payload ends the sheet's records; WriteGlobals ends its own substream
        // with the same record identifier.
        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351989418)));
    }

    /// <summary>
    /// Builds the window record from the sheet's displayFlags. The sheet returned by nse() is also
    /// marked selected and visible. A Frozen mode from GetSheetProperties().GetFont() adds
    /// FrozenPanes and FrozenNoSplit, while FrozenSplit adds only FrozenPanes.
    /// </summary>
    private static void WriteWindow(RecordList target, Worksheet sheet)
    {
        SheetFlags flags = sheet.displayFlags;

        if (sheet.GetParentBook().nse() == sheet)
        {
            flags |= (SheetFlags.SheetSelected | SheetFlags.SheetVisible);
        }

        if (sheet.HasSheetProperties())
        {
            switch (sheet.GetSheetProperties().GetFont())
            {
                case mG.Frozen:
                    flags |= SheetFlags.FrozenPanes;
                    flags |= SheetFlags.FrozenNoSplit;
                    break;
                case mG.FrozenSplit:
                    flags |= SheetFlags.FrozenPanes;
                    break;
            }
        }

        ushort firstVisibleColumnIndex = (ushort)sheet.DefaultRowCount;
        // A stored value of 60 is written as 0; the same applies to the next value.
        if (firstVisibleColumnIndex == 60) firstVisibleColumnIndex = 0;

        ushort firstVisibleRow = (ushort)sheet.DefaultColumnCount;
        if (firstVisibleRow == 60) firstVisibleRow = 0;

        target.Add(new TableEntry(flags, sheet.ScrollRow, sheet.ScrollColumn, firstVisibleColumnIndex, firstVisibleRow));
    }

    /// <summary>
    /// Writes a record for one column only when it differs from the defaults in at least one way: a
    /// width unequal to sheet.GetDefaultRowHeight(), ApplyLayout(), a nonzero khp(), kho() false,
    /// or C(). The first and last column fields are both column, so each record covers exactly one
    /// column.
    /// </summary>
    private void WriteColumnInfo(RecordList target, Worksheet sheet, int column)
    {
        AutoSizeColumn info = sheet.GetColumns()[column];

        if (info.GetWidth() != sheet.GetDefaultRowHeight() || info.ApplyLayout() || info.khp() != 0 || !info.kho() || info.C())
        {
            ColumnFlags flags = (ColumnFlags)0;

            if (info.C())
            {
                flags |= ColumnFlags.Hidden;
            }
            if (info.ApplyLayout())
            {
                flags |= ColumnFlags.Collapsed;
            }
            if (info.GetWidth() != sheet.GetDefaultRowHeight())
            {
                flags |= ColumnFlags.UserSet;
            }

            // khp() is placed in the high byte of the flags; e.g. 2 becomes 0x0200.
            flags = (ColumnFlags)(ushort)((ushort)flags | (ushort)(info.khp() << 8));

            ushort value;

            // When kho() is true, the column references default XF 0. Otherwise its khn() style is
            // registered if needed and indexed.
            if (info.kho())
            {
                value = (ushort)this.GetXfIndex(null);
            }
            else
            {
                value = (ushort)this.GetXfIndex(info.khn());
            }

            target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351989962), new object[]
            {
                (ushort)column,
                (ushort)column,
                (ushort)info.GetWidth(),
                value,
                flags
            }));
        }
    }

    /// <summary>
    /// Writes a pane record only when the sheet has sheet properties. CellRange.ParseAddress splits
    /// the pane label into two address fields, which are written after GetSize() and GetLeading(),
    /// with GetFormat() last.
    /// </summary>
    private static void WritePane(RecordList target, Worksheet sheet)
    {
        if (sheet.HasSheetProperties())
        {
            FontSpec pane = sheet.GetSheetProperties();

            int column, pixelsAfterColumn;
            CellRange.ParseAddress(pane.GetLabel(), out column, out pixelsAfterColumn);

            target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351990160), new object[]
            {
                (ushort)pane.GetSize(),
                (ushort)pane.GetLeading(),
                (ushort)column,
                (ushort)pixelsAfterColumn,
                (ushort)((int)pane.GetFormat())
            }));
        }
    }

    /// <summary>
    /// Resolves the XF index that a record should reference. A null style means XF 0. Otherwise the
    /// entry's cached fkz is used, and the entry is registered on first use, so later cells with
    /// the same entry reuse its index. WriteGlobals clears fkz after writing, so a later Build
    /// registers the entry again.
    /// </summary>
    private int GetXfIndex(StyleHandle style)
    {
        if (style == null)
        {
            return 0;
        }

        XfEntry entry = style.Entry();

        if (entry.fkz == null)
        {
            RegisterXf(entry);
        }

        return entry.fkz.ObjectIndex;
    }

    /// <summary>
    /// Assigns an entry its XF index and the indices of everything it refers to, then stores them
    /// in entry.fkz. The entry is appended to xfEntries, so the first registered entry gets 21, and
    /// its font is added to the font list.
    /// </summary>
    private void RegisterXf(XfEntry entry)
    {
        LayoutIndices indices = new LayoutIndices();

        indices.ObjectIndex = xfEntries.Add(entry) + BiffWriter.DefaultXfs.Length;
        indices.GenerationIndex = this.fonts.Add(entry.O);
        FontInfo font = (FontInfo)this.fonts[indices.GenerationIndex];

        // A font whose Z is still -1 gets its colour resolved through the palette now;
        // WriteGlobals resets Z to -1 after writing each font.
        if (font.Z == -1)
        {
            font.Z = this.palette.GetColorIndex(font.y);
        }

        // Shifted by 5 so the index lands past the four default font records, since BIFF font
        // numbering skips index 4. List position 0 becomes 5.
        indices.GenerationIndex += 5;
        indices.StreamIndex = this.palette.GetColorIndex(entry.U);
        indices.RevisionIndex = this.palette.GetColorIndex(entry.b);

        // The five border colours fill SlotIndices[0] to [4], which CreateXfRecord packs into
        // 7-bit fields.
        for (int i = 0; i < 5; i++)
        {
            indices.SlotIndices[i] = this.palette.GetColorIndex(entry.I[i]);
        }

        // An empty format string maps to 0 instead of being added to the format table.
        if (entry.p.Length == 0)
        {
            indices.ParentIndex = 0;
        }
        else
        {
            indices.ParentIndex = this.formats.Add(entry.p);
        }

        entry.fkz = indices;
    }

    /// <summary>
    /// Decides whether a grid position needs a record, and builds it. Inside a merged range, every
    /// position is written, but only the top-left carries the range's value and formula. Ordinary
    /// cells are written when they have a value, a formula or a non-default style. Positions past
    /// the row's cell count are written as blanks only when both the row's and the column's kho()
    /// are false.
    /// </summary>
    private BiffRecord CreateCellRecord(Worksheet sheet, int row, int column, int cellCount, out System.Collections.ArrayList extraRecords)
    {
        bool hasContent = false;
        BorderedCell mergedRange;
        object value;
        StyleHandle style;
        FormulaRecord formula;

        if (column < cellCount)
        {
            Cell cell = sheet.GetRows()[row].GetLayoutTree()[column];
            mergedRange = cell.jwb();

            if (mergedRange != null)
            {
                hasContent = true;

                if (row == mergedRange.FirstRow() && column == mergedRange.FirstColumn())
                {
                    value = ((Renderer)mergedRange).Font();
                    formula = mergedRange.ValueAsItem();
                }
                else
                {
                    value = null;
                    formula = null;
                }

                // Every position in a merged range takes its style from mergedRange.GetCell, not
                // from the cell itself.
                style = mergedRange.GetCell(row, column);
            }
            else
            {
                value = ((Renderer)cell).Font();
                if (value != null)
                {
                    hasContent = true;
                }

                formula = cell.jwd();
                if (formula != null)
                {
                    hasContent = true;
                }
                if (!((Renderer)cell).IsStyleDefault())
                {
                    hasContent = true;
                    style = ((Renderer)cell).GetStyle();
                }
                else
                {
                    style = null;
                }
            }
        }
        else
        {
            if (!sheet.GetRows()[row].kho() && !sheet.GetColumns()[column].kho())
            {
                hasContent = true;
            }

            mergedRange = null;
            value = null;
            style = null;
            formula = null;
        }

        // With nothing to write, the method returns null and sets extraRecords to null.
        if (!hasContent)
        {
            extraRecords = null;
            return null;
        }

        // StyleHandle.CreateStyle builds the final style from the sheet, position, merged range,
        // value and any explicit style; its XF index is registered if new.
        style = StyleHandle.CreateStyle(sheet, row, column, mergedRange, value, style);

        int xFIndex = this.GetXfIndex(style);

        return this.CreateValueRecord((ushort)row, (ushort)column, (ushort)xFIndex, value, formula, out extraRecords);
    }

    /// <summary>
    /// Chooses the record type for one cell. A formula takes priority over the value and supplies
    /// its own extra records. Otherwise the value is normalised in a loop until it reaches a
    /// terminal type. Integers within the 30-bit RK range become RK records, wider integers become
    /// text, and float, decimal and DateTime become doubles. Char, StringBuilder,
    /// TextPartCollection and enum values become strings, which go to the shared-string table.
    /// </summary>
    private BiffRecord CreateValueRecord(ushort row, ushort column, ushort xfIndex, object value, FormulaRecord formula, out System.Collections.ArrayList extraRecords)
    {
        UShortTriple cellHeader = new UShortTriple(row, column, xfIndex);

        if (formula != null)
        {
            extraRecords = formula.fdx;
            formula.lwi();

            return new SizedRecord2(new object[]
            {
                cellHeader,
                formula.fdz,
                formula.fdy,
                (ushort)formula.D.Length,
                formula.D
            });
        }

        extraRecords = null;

        if (value == null || value is System.DBNull)
        {
            // A blank record carries only the row, column and XF index.
            return new BinaryBlob(EmbeddedStrings.GetString(-1351989877), new object[]
            {
                cellHeader
            });
        }

        // Enum values are written as their name text.
        if (value is System.Enum)
        {
            value = value.ToString();
        }

        while (true)
        {
            if (value is byte || value is sbyte || value is short || value is ushort)
            {
                value = Convert.ToInt32(value, System.Globalization.CultureInfo.InvariantCulture);
                continue;
            }

            if (value is long)
            {
                long longValue = (long)value;
                // Values outside -536870912 to 536870911 do not fit a 30-bit RK integer and are
                // written as text; e.g. 600000000 becomes the string "600000000".
                if (longValue < -536870912L || longValue > 536870911L)
                {
                    value = longValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    continue;
                }

                value = Convert.ToInt32(longValue, System.Globalization.CultureInfo.InvariantCulture);
                continue;
            }
            else if (value is ulong)
            {
                ulong ulongValue = (ulong)value;
                // Unsigned types need only the upper bound check.
                if (ulongValue > 536870911UL)
                {
                    value = ulongValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    continue;
                }

                value = Convert.ToInt32(ulongValue, System.Globalization.CultureInfo.InvariantCulture);
                continue;
            }
            else if (value is uint)
            {
                uint uintValue = (uint)value;
                if (uintValue > 536870911u)
                {
                    value = uintValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    continue;
                }

                value = Convert.ToInt32(uintValue, System.Globalization.CultureInfo.InvariantCulture);
                continue;
            }
            else if (value is int)
            {
                int int32Value = (int)value;
                if (int32Value < -536870912 || int32Value > 536870911)
                {
                    value = int32Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    continue;
                }

                // In-range ints are the only path to an RK record; e.g. 5 is stored as 22.
                return new ArchiveEntry(cellHeader, BiffWriter.EncodeRk(int32Value));
            }

            if (value is float)
            {
                value = (double)(float)value;
                continue;
            }
            // Doubles, including those converted from float, decimal and DateTime, are written as
            // 8-byte numbers rather than RK values.
            if (value is double)
            {
                return new BinaryBlob(EmbeddedStrings.GetString(-1351989772), new object[]
                {
                    cellHeader,
                    (double)value
                });
            }
            if (value is bool)
            {
                // Writes the boolean value byte followed by a zero byte.
                return new BinaryBlob(EmbeddedStrings.GetString(-1351989863), new object[]
                {
                    cellHeader,
                    (byte)(((bool)value) ? 1 : 0),
                    (byte)0
                });
            }
            if (value is char || value is System.Text.StringBuilder)
            {
                value = value.ToString();
                continue;
            }
            if (value is decimal)
            {
                value = System.Convert.ToDouble((decimal)value);
                continue;
            }
            if (value is System.DateTime)
            {
                // Dates become serial numbers, with GetHasHeader() as the alternate-epoch switch;
                // WriteGlobals writes the same flag into the globals. The resulting double is
                // handled on the next pass of the loop.
                value = BiffWriter.ToExcelDate((System.DateTime)value, this.workbook.GetHasHeader());
                continue;
            }
            if (value is string)
            {
                string string2 = (string)value;
                // The text is appended to the shared-string table, and the cell record holds the
                // returned position.
                return new VersionStamp(cellHeader, this.AddSharedString(string2));
            }
            if (value is TextPartCollection)
            {
                value = (value as TextPartCollection).ToString();
                continue;
            }
            // Any type not matched above leaves the loop, and the method throws.
            break;

        }

        throw new Exception(EmbeddedStrings.GetString(-1351994304));
    }

    /// <summary>
    /// Returns the buffer's text with unpaired UTF-16 surrogates removed. Valid high/low pairs are
    /// copied together, while a high surrogate without a following low one, or a lone low
    /// surrogate, is dropped. Example: A, U+D800, B becomes "AB". An empty input, or a result from
    /// which everything was dropped, gives string.Empty.
    /// </summary>
    private string RemoveUnpairedSurrogates(CharBuffer source)
    {
        if (source.GetCount() == 0)
        {
            return string.Empty;
        }

        CharBuffer buffer = new CharBuffer(source.GetCount());
        for (int i = 0; i < source.GetCount(); i++)
        {
            char c = source[i];

            if (c < '\udc00' || c > '\udfff')
            {
                if (c >= '\ud800' && c <= '\udbff')
                {
                    if (i < source.GetCount() - 1)
                    {
                        char c2 = source[i + 1];

                        if (c2 >= '\udc00' && c2 <= '\udfff')
                        {
                            buffer.Append(c);
                            buffer.Append(c2);
                            // Skips the low half, which has already been copied.
                            i++;
                        }
                    }
                }
                else
                {
                    buffer.Append(c);
                }
            }
        }

        string result;

        if (buffer.GetCount() > 0)
        {
            result = buffer.ToString();
        }
        else
        {
            result = string.Empty;
        }

        return result;
    }

    /// <summary>
    /// Appends the text to the shared-string table and returns its position as the string index;
    /// position 0 is already taken by sheetName from Initialize.
    /// </summary>
    private uint AddSharedString(string text)
    {
        return (uint)this.sharedStrings.Add(new ListPayload(text));
    }

    /// <summary>
    /// Builds a row record when the row has cells or any non-default setting: a height other than
    /// 255, a nonzero khp(), ApplyLayout(), kho() false, or C(). Otherwise it returns null. The
    /// cell span runs from firstCell to lastCell + 1, so a row without cells gets 0, 0.
    /// </summary>
    private BiffRecord CreateRowRecord(Worksheet sheet, int row, int firstCell, int lastCell)
    {
        NodeEntry rowEntry = sheet.GetRows()[row];

        if (lastCell != -1 || rowEntry.GetThreshold() != 255 || rowEntry.khp() != 0 || rowEntry.ApplyLayout() || !rowEntry.kho() || rowEntry.C())
        {
            ushort height = (ushort)rowEntry.GetThreshold();
            SessionInfo flags = SessionInfo.Reserved;

            // A height of 255 is written with bit 15 set, as 0x80FF. Any other height keeps bit 15
            // clear and adds Unsynced; e.g. 300 stays 300.
            if (rowEntry.GetThreshold() != 255)
            {
                flags |= SessionInfo.Unsynced;
                height = (ushort)(32767 & height);
            }
            else
            {
                height = (ushort)(32768 | height);
            }
            if (rowEntry.ApplyLayout())
            {
                flags |= SessionInfo.Collapsed;
            }
            // A height of 0, or C(), marks the row hidden.
            if (rowEntry.GetThreshold() == 0 || rowEntry.C())
            {
                flags |= SessionInfo.Hidden;
            }
            if (!rowEntry.kho())
            {
                flags |= SessionInfo.GhostDirty;
            }

            flags = (SessionInfo)(ushort)((ushort)flags | (ushort)rowEntry.khp());

            ushort value;

            if (rowEntry.kho())
            {
                value = (ushort)this.GetXfIndex((StyleHandle)null);
            }
            else
            {
                value = (ushort)this.GetXfIndex(rowEntry.khn());
            }

            return new ShortMessage((ushort)row, (ushort)firstCell, (ushort)(lastCell + 1), height, flags, value);
        }

        return null;
    }

    /// <summary>
    /// Writes the workbook-globals substream: an opening record, workbook settings, fonts, number
    /// formats, XF records, styles and the palette. One link record per sheet follows, then the
    /// sheet index and names, the drawing group, and the shared-string table split into blocks. It
    /// runs after every sheet has been serialized, so the tables are complete here.
    /// </summary>
    private void WriteGlobals(RecordList target, System.Collections.ArrayList sheetRecords, System.Collections.ArrayList sheets)
    {
        ReferenceIndex reference = this.workbook.extraState;

        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351984564), new object[]
        {
            SubstreamType.WorkbookGlobals
        }));

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990981));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990997));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990951));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990969));
        }
        else
        {
            // Without a ReferenceIndex, a fixed two-byte record is written in place of the four
            // resolved keys.
            target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351990969), new object[]
            {
                (byte)176,
                (byte)4
            }));
        }

        if (reference != null)
        {
            if (this.workbook.isLoaded)
            {
                target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351989553)));
            }

            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990922));
        }

        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351984454), new object[]
        {
            DataConvert.BoolToUInt16(this.workbook.GetIsLocked())
        }));

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990942));
        }

        // Fixed window geometry and flags, with GetWorksheets().nsg() as the sixth field.
        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351984388), new object[]
        {
            (ushort)120,
            (ushort)120,
            (ushort)15135,
            (ushort)9300,
            Timestamp.DisplayHScroll | Timestamp.DisplayVScroll | Timestamp.ShowTabs,
            (ushort)this.workbook.GetWorksheets().nsg(),
            (ushort)0,
            (ushort)1,
            (ushort)600
        }));

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990898));
        }

        ushort backup;

        // This flag follows GetHasHeader(), the same value that ToExcelDate receives as
        // alternateEpoch for cell dates.
        if (this.workbook.GetHasHeader())
        {
            backup = 1;
        }
        else
        {
            backup = 0;
        }

        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351989522), new object[]
        {
            (ushort)backup
        }));

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990912));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990864));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990879));
        }

        // The default fonts come first and the registered fonts follow, which is why RegisterXf
        // shifts font indexes.
        BiffRecord[] array = BiffWriter.defaultFonts;

        for (int i = 0; i < array.Length; i++)
        {
            BiffRecord fontRecord = array[i];
            target.Add(fontRecord);
        }

        foreach (FontInfo current in fonts)
        {
            target.Add(BiffWriter.CreateFontRecord(current));

            // Reset to -1, so RegisterXf resolves this font's colour again in a later Build.
            current.Z = -1;
        }

        array = BiffWriter.DefaultFormats;

        for (int i = 0; i < array.Length; i++)
        {
            BiffRecord formatRecord = array[i];
            target.Add(formatRecord);
        }

        // Only registered formats at index 164 and above are written, each with its own index as
        // the first field.
        for (int i = 164; i < this.formats.Count; i++)
        {
            string fmtVal = (string)this.formats[i];
            target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351971322), new object[]
            {
                (ushort)i,
                new ListPayload(fmtVal)
            }));
        }

        array = BiffWriter.DefaultXfs;

        for (int i = 0; i < array.Length; i++)
        {
            BiffRecord xfRecord = array[i];
            target.Add(xfRecord);
        }

        // More registered XF entries than Workbook.DefaultLcid abort the write; the message
        // carries the limit and the count.
        if (this.xfEntries.Count > Workbook.DefaultLcid)
        {
            throw new Exception(EmbeddedStrings.GetString(-1351994235) + Workbook.DefaultLcid.ToString() + EmbeddedStrings.GetString(-1351993881) + this.xfEntries.Count.ToString() + EmbeddedStrings.GetString(-1351994159));
        }

        foreach (XfEntry entry in this.xfEntries)
        {
            target.Add(BiffWriter.CreateXfRecord(entry));

            // Clearing the cached indices makes the next Build register each entry anew.
            entry.fkz = null;
        }

        array = BiffWriter.DefaultStyles;

        for (int i = 0; i < array.Length; i++)
        {
            BiffRecord styleRecord = array[i];
            target.Add(styleRecord);
        }

        target.Add(this.CreatePaletteRecord());

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990832));
        }
        // Each sheet's link record carries its name and visibility, plus the first record of its
        // list, i.e. the record that opens that sheet's substream.
        for (int i = 0; i < sheetRecords.Count; i++)
        {
            Worksheet sheet = (Worksheet)sheets[i];
            target.Add(new ObjectLinkRecord(new SerializableBlock(sheet.GetName()), sheet.Visibility, ((RecordList)sheetRecords[i])[0]));
        }

        if (reference != null)
        {
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351990845));
            reference.ResolveByName(target, EmbeddedStrings.GetString(-1351976092));
        }

        // The names are built before the sheet index is written, but added after it.
        NameRecord[] names = BiffWriter.CreateNameRecords(this.workbook);

        BiffWriter.WriteSheetIndex(target, this.workbook);

        if (names.Length > 0)
        {
            for (int i = 0; i < names.Length; i++)
            {
                NameRecord name = names[i];
                target.Add(name);
            }
        }

        this.WriteDrawingGroup(target);

        // block_size starts at 8 for the two 32-bit counts that precede the strings in the first
        // block; 8224 is the maximum payload of one record.
        int block_size = 8;
        int maxBlockSize = 8224;
        BiffRecord prevCk = null;
        RecordChain chain = new RecordChain();

        foreach (object item in this.sharedStrings)
        {
            ListPayload @string = (ListPayload)item;

            // A string that does not fit is split. The part that fits closes the current block, a
            // continuation block starts at size 0, and the loop repeats with the remainder.
            // Example: with 8000 bytes used, 224 bytes remain for the first piece.
            while (block_size + @string.GetSize() > maxBlockSize)
            {
                ListPayload large = BiffWriter.SplitString(ref @string, maxBlockSize - block_size);

                if (large != null)
                {
                    chain.Items.Add(large);
                }

                target.Add(this.CreateSstBlock(ref prevCk, chain));
                chain = new RecordChain();
                block_size = 0;
            }

            chain.Items.Add(@string);
            block_size += @string.GetSize();
        }

        // Writes the last, partially filled block.
        if (block_size > 0)
        {
            target.Add(this.CreateSstBlock(ref prevCk, chain));
        }

        int stringCount = this.sharedStrings.Count;

        // The trailing record receives the string count, raised to at least 8, the constant 12,
        // and the first table record.
        target.Add(new SegmentRecord((stringCount < 8) ? 8 : stringCount, 12, prevCk));
        target.Add(new BinaryBlob(EmbeddedStrings.GetString(-1351989418)));
    }

    /// <summary>
    /// Splits text so that its head fits into available bytes, at 2 bytes per character. A string
    /// with DeclaredLength -1 reserves 1 byte, otherwise 3 bytes, and the head keeps the full
    /// length as its declared length. The remainder, with DeclaredLength -1, replaces text.
    /// Example: 224 bytes with a declared length give (224 - 3) / 2 = 110 characters.
    /// </summary>
    private static ListPayload SplitString(ref ListPayload text, int available)
    {
        string value = text.Text;
        int charCount;
        int declaredLength;

        if (text.DeclaredLength == -1)
        {
            charCount = (available - 1) / 2;
            declaredLength = -1;
        }
        else
        {
            charCount = (available - 3) / 2;
            declaredLength = value.Length;
        }

        // When not even one character fits, null is returned and text is left unchanged; the
        // caller then closes the block and retries in an empty one.
        if (charCount < 1)
        {
            return null;
        }

        text = new ListPayload(value.Substring(charCount), -1);

        return new ListPayload(value.Substring(0, charCount), declaredLength);
    }

    /// <summary>
    /// Adds a drawing-group record only when some sheet has data rows. It builds a container of
    /// kind DggContainer and links a wX object with it through Parent calls in both directions. A
    /// nested BStoreContainer receives each PropertyRecord from GetWorksheets().Z(), and the whole
    /// tree is wrapped in a DataChunkRecord.
    /// </summary>
    private void WriteDrawingGroup(RecordList target)
    {
        if (!this.AnySheetHasData())
        {
            return;
        }

        DataChunkRecord chunk = new DataChunkRecord();

        ContainerRecord2 container = RecordFactory2.CreateByKind(RecordKind.DggContainer);
        wX drawingGroup = new wX();
        drawingGroup.Parent(container);
        container.Parent(drawingGroup);
        drawingGroup.Z(this.workbook.GetWorksheets());

        ContainerRecord2 storeContainer = RecordFactory2.CreateByKind(RecordKind.BStoreContainer);
        ((FlaggedRecord)storeContainer).Parent(container);
        container.Parent(storeContainer);

        foreach (PropertyRecord current in this.workbook.GetWorksheets().Z())
        {
            storeContainer.Parent(current);
        }

        chunk.Z(container);

        target.Add(chunk);
    }

    /// <summary>
    /// Writes every palette entry, the eight base colours included, as red, green, blue and a zero
    /// byte, preceded by the entry count. Example: 10 colours give a 40-element array.
    /// </summary>
    private BinaryBlob CreatePaletteRecord()
    {
        object[] array = new object[this.palette.Count * 4];

        for (int i = 0; i < this.palette.Count; i++)
        {
            int offset = i * 4;
            array[offset] = ((SKColor)this.palette[i]).Red;
            array[offset + 1] = ((SKColor)this.palette[i]).Green;
            array[offset + 2] = ((SKColor)this.palette[i]).Blue;
            array[offset + 3] = (byte)0;
        }

        return new ByteMessage(new object[]
        {
            (ushort)this.palette.Count,
            array
        });
    }

    /// <summary>
    /// The first call creates the table's header record, with the table size in both count fields,
    /// and keeps it through first. Every later call wraps its chain in a continuation record.
    /// </summary>
    private BiffRecord CreateSstBlock(ref BiffRecord first, RecordChain chain)
    {
        if (first == null)
        {
            int count = this.sharedStrings.Count;

            first = new SizedRecord(new object[]
            {
                (uint)count,
                (uint)count,
                chain
            });

            return first;
        }

        return new EmbeddedImageRecord(chain);
    }
}
