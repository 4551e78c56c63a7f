/*
 * Serializes a Workbook into one RecordStream. BuildStream resets the per-build tables, and
 * WriteWorkbook renders each sheet into its own stream, writes the workbook globals, then appends
 * every sheet's records after them. Sheets must be rendered first because cell, row and column
 * formats are registered lazily through GetFormatIndex and RegisterFormat. That registration fills
 * the font, palette, number-format, XF and shared-string tables that WriteGlobals then emits.
 * WriteGlobals clears the cached FormatInfo.etf values and resets font color indexes after writing
 * them, so the next build registers them anew. Static helpers convert values into RK numbers,
 * serial dates and byte arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using PrivovanSoft.Excel;
using SkiaSharp;

/// <summary>
/// BIFF8 serialization.
/// </summary>
internal sealed class WorkbookWriter
{
    /// <summary>
    /// Four identical font records built from the workbook's default font. Because the field is
    /// static, every constructor call rebuilds it; WriteGlobals emits these ahead of the registered
    /// fonts.
    /// </summary>
    private static IRecord[] defaultFontRecords;

    /// <summary>
    /// Eight fixed colors seeded into the palette by Initialize. Their count, 8, is also the offset
    /// added to every palette index that ColorPalette.RegisterColor returns, and the color index
    /// given to the default font.
    /// </summary>
    private static readonly SKColor[] BuiltInColors = new SKColor[]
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
    /// Written as they stand by WriteGlobals, before the FORMAT records for number formats from
    /// index 164 upward.
    /// </summary>
    private static readonly IRecord[] BuiltInFormats = new IRecord[]
    {
        new Record("FORMAT", "Arial"),
        new Record("FORMAT", "Arial Bold"),
        new Record("FORMAT", "Arial Italic"),
        new Record("FORMAT", "Arial Bold Italic"),
        new Record("FORMAT", "Courier New"),
        new Record("FORMAT", "Courier New Bold"),
        new Record("FORMAT", "Times New Roman"),
        new Record("FORMAT", "Times New Roman Bold")
    };

    /// <summary>
    /// Twenty-one XF records written before the custom ones. RegisterFormat adds this count to each
    /// FormatInfo's position in formats, so the first registered format gets XF index 21.
    /// </summary>
    private static readonly IRecord[] BuiltInXfRecords = new IRecord[]
    {
        new Record("XF", "General"),
        new Record("XF", "0"),
        new Record("XF", "0"),
        new Record("XF", "0.00"),
        new Record("XF", "0.00"),
        new Record("XF", "#,##0;[Red]-#,##0"),
        new Record("XF", "#,##0;[Red]-#,##0"),
        new Record("XF", "#,##0;[Red]-#,##0"),
        new Record("XF", "#,##0;[Red]-#,##0"),
        new Record("XF", "#,##0;[Red]-#,##0"),
        new Record("XF", "#,##0;[Red]-#,##0"),
        new Record("XF", "#,##0;[Red]-#,##0"),
        new Record("XF", "#,##0;[Red]-#,##0"),
        new Record("XF", "#,##0;[Red]-#,##0"),
        new Record("XF", "#,##0;[Red]-#,##0"),
        new Record("XF", "14"),
        new Record("XF", "h:mm AM/PM"),
        new Record("XF", "h:mm:ss AM/PM"),
        new Record("XF", "hh:mm"),
        new Record("XF", "hh:mm:ss"),
        new Record("XF", "MM/dd/yy hh:mm")
    };

    /// <summary>
    /// Six style records written right after all XF records.
    /// </summary>
    private static readonly IRecord[] BuiltInStyles = new IRecord[]
    {
        new nG("BUILTINSTYLE"),
        new nG("BUILTINSTYLE"),
        new nG("BUILTINSTYLE"),
        new nG("BUILTINSTYLE"),
        new nG("BUILTINSTYLE"),
        new nG("BUILTINSTYLE")
    };

    private Workbook workbook;

    /// <summary>
    /// Output of the current build; Initialize recreates it on each BuildStream call.
    /// </summary>
    private RecordStream stream;

    /// <summary>
    /// FormatInfo objects in registration order; position i matches XF index i + 21 and the i-th
    /// custom XF record written by WriteGlobals.
    /// </summary>
    private ArrayList formats;

    /// <summary>
    /// Colors referenced by fonts and formats. It starts with the eight built-in colors and
    /// CreatePaletteRecord writes it whole.
    /// </summary>
    private ColorPalette palette;

    /// <summary>
    /// Number-format strings. RegisterFormat stores the value returned by Add as the format index,
    /// and WriteGlobals writes the entries from index 164 up to Count.
    /// </summary>
    private WX numberFormats;

    /// <summary>
    /// Fonts registered by RegisterFormat; the index returned by Add, plus 5, becomes the font
    /// index in the XF record.
    /// </summary>
    private Fb fonts;

    /// <summary>
    /// Text for shared-string cells, with the workbook's A value added first by Initialize;
    /// WriteGlobals splits it into groups at its end.
    /// </summary>
    private Fb sharedStrings;

    private string name;

    /// <summary>
    /// Creates the default font from the workbook's mdz() and K values and gives it color index 8,
    /// the first slot after the built-in colors. It then builds the static default font records
    /// from it.
    /// </summary>
    public WorkbookWriter(Workbook workbook, string name)
    {
        this.workbook = workbook;
        this.name = name;
        FontInfo font = new FontInfo(this.workbook.mdz(), this.workbook.K);
        font.Z = WorkbookWriter.BuiltInColors.Length;
        WorkbookWriter.defaultFontRecords = new IRecord[]
        {
            WorkbookWriter.CreateFontRecord(font),
            WorkbookWriter.CreateFontRecord(font),
            WorkbookWriter.CreateFontRecord(font),
            WorkbookWriter.CreateFontRecord(font)
        };
    }

    /// <summary>
    /// Returns true as soon as one sheet's C() is true; this decides whether WriteDrawingGroup
    /// writes anything.
    /// </summary>
    private bool HasDrawings()
    {
        bool result = false;
        for (int i = 0; i < this.workbook.mdv().lue(); i++)
        {
            if (this.workbook.mdv()[i].C())
            {
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Turns a finished stream into bytes through a BinaryWriter that uses UTF-16 encoding.
    /// </summary>
    public static byte[] ToBytes(RecordStream stream)
    {
        byte[] buffer;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream, new UnicodeEncoding()))
            {
                stream.Z(binaryWriter);
                // Shrinking Capacity to Length makes GetBuffer return an array of exactly the
                // written size, not the larger internal buffer.
                memoryStream.Capacity = (int)memoryStream.Length;
            }
            buffer = memoryStream.GetBuffer();
        }
        return buffer;
    }

    /// <summary>
    /// Initialize must run first so the format, font, palette and string tables start empty.
    /// WriteWorkbook must then finish before the stream is returned.
    /// </summary>
    public RecordStream BuildStream()
    {
        this.Initialize();
        this.workbook.mec().Z();
        this.WriteWorkbook();
        this.stream.Z();
        return this.stream;
    }

    /// <summary>
    /// Closes a group of rows. The pending cell records follow the ROW records already written for
    /// the group. Then the block itself is written and kept in collector.y, and a fresh block
    /// replaces it through the ref parameter.
    /// </summary>
    private static void FlushBlock(RecordStream stream, ArrayList pending, ref RowBlock block, BlockCollector collector)
    {
        foreach (IRecord record in pending)
        {
            stream.Z(record);
        }
        pending.Clear();
        stream.Z(block);
        collector.y.Add(block);
        block = new RowBlock();
    }

    private static CellFormat MergeFormats(CellFormat baseFormat, CellFormat overlay)
    {
        if (baseFormat == null)
        {
            return overlay;
        }
        if (overlay == null)
        {
            return baseFormat;
        }
        CellFormat result;
        if (baseFormat.Z().mvk())
        {
            result = new CellFormat(baseFormat, baseFormat.Z().Z());
        }
        else
        {
            result = baseFormat;
        }
        result.Z(overlay);
        return result;
    }

    /// <summary>
    /// Packs a 30-bit signed integer into an RK value by shifting it left two bits and setting bit
    /// 1, so 5 becomes 22. Values outside -536870912..536870911 lose their top bits;
    /// CreateValueRecord checks this range before calling.
    /// </summary>
    private static uint EncodeRkInt(int value)
    {
        return (uint)(value << 2 | 2);
    }

    private static uint EncodeRkFloat(float value)
    {
        uint result;
        using (MemoryStream memoryStream = new MemoryStream())
        {
            using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
            {
                binaryWriter.Write((double)value);
                memoryStream.Position = 0L;
                using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                {
                    binaryReader.ReadUInt32();
                    result = binaryReader.ReadUInt32();
                }
            }
        }
        result &= 4294967292u;
        return result;
    }

    /// <summary>
    /// Turns an RK value back into a number, then passes it through sG.Z.
    /// </summary>
    public static object DecodeRk(uint rk)
    {
        double value;
        // Bit 1 set means an integer held in the upper 30 bits. The signed shift keeps negatives,
        // so 22 gives 5.
        if ((rk & 2u) != 0u)
        {
            value = (double)((int)rk >> 2);
        }
        else
        {
            using (MemoryStream memoryStream = new MemoryStream())
            {
                using (BinaryWriter binaryWriter = new BinaryWriter(memoryStream))
                {
                    // In the other case, the value with its two flag bits cleared becomes the high
                    // 32 bits of a little-endian double whose low word is zero.
                    binaryWriter.Write(0u);
                    binaryWriter.Write(rk & 4294967292u);
                    memoryStream.Position = 0L;
                    using (BinaryReader binaryReader = new BinaryReader(memoryStream))
                    {
                        value = binaryReader.ReadDouble();
                    }
                }
            }
        }
        // Bit 0 divides either form by 100, so 23 decodes to 5 / 100 = 0.05.
        if ((rk & 1u) != 0u)
        {
            value /= 100.0;
        }
        return sG.Z(value);
    }

    /// <summary>
    /// Converts a date to a serial day number relative to Workbook.meh(use1904): whole days since
    /// that base plus 2, plus the time of day as a fraction. For example, a date 10 days after the
    /// base at 12:00:00 gives 2 + 10 + 43200 / 86400 = 12.5.
    /// </summary>
    internal static double ToOleDate(DateTime date, bool use1904)
    {
        DateTime baseDate = Workbook.meh(use1904);
        // TimeSpan.Days counts whole days only and truncates toward zero; the next lines add the
        // time of day separately.
        double result = (double)(2 + (date - baseDate).Days);
        result += ((double)date.Hour * 3600.0 + (double)date.Minute * 60.0 + (double)date.Second) / 86400.0;
        if (date.Millisecond > 0)
        {
            // Milliseconds add their share of a day of 86,400,000 ms, so 500 ms adds about
            // 0.0000058.
            result += (double)date.Millisecond / 8.64E+07;
        }
        return result;
    }

    /// <summary>
    /// Writes a record built from the sheet count, then one built from the sheet collection's u()
    /// list.
    /// </summary>
    private static void WriteExternalReferences(RecordStream stream, Workbook workbook)
    {
        QG supBook = new QG();
        supBook.Z((ushort)workbook.mdv().lue());
        stream.Z(supBook);
        Ub externSheet = new Ub();
        // ArrayList.ToArray with typeof(ushort) throws InvalidCastException unless every element
        // of that list is a boxed ushort.
        externSheet.Z((ushort[])workbook.mdv().u().ToArray(typeof(ushort)));
        stream.Z(externSheet);
    }

    /// <summary>
    /// Builds one CellInfo per defined name of every sheet, in sheet order. It then reorders them
    /// to match the sheet collection's stored name order U.
    /// </summary>
    private static CellInfo[] CollectDefinedNames(Workbook workbook)
    {
        ArrayList names = new ArrayList();
        for (int i = 0; i < workbook.mdv().lue(); i++)
        {
            SheetData sheet = workbook.mdv()[i];
            for (int j = 0; j < sheet.nlm().mto(); j++)
            {
                rX definedName = sheet.nlm()[j];
                CellInfo info = new CellInfo(sheet);
                // Names whose Z() is false get the sheet's position in its owning collection plus
                // one; the others get 0.
                if (!definedName.Z())
                {
                    info.Z((ushort)(sheet.nlx().luj(sheet.nlo()) + 1));
                }
                else
                {
                    info.Z((ushort)0);
                }
                info.u(definedName.nur());
                info.Z(definedName.nuq());
                // For names with the _xlnm prefix, the first element of info.u() becomes 32 OR-ed
                // with nur()'s first byte. When nur() is null or empty, a new array {32, 0, 0} is
                // used instead.
                if (definedName.nuq().StartsWith("_xlnm"))
                {
                    if (definedName.nur() != null && definedName.nur().Length != 0)
                    {
                        info.u()[0] = (byte)(32 | (byte)definedName.nur()[0]);
                    }
                    else
                    {
                        info.u(new object[] { (byte)32, (byte)0, (byte)0 });
                    }
                    // Print_Area and Print_Titles names each receive a single fixed character
                    // through info.Z.
                    if (definedName.nuq() == "_xlnm.Print_Area")
                    {
                        info.Z("\u0006");
                    }
                    else if (definedName.nuq() == "_xlnm.Print_Titles")
                    {
                        info.Z("\a");
                    }
                }
                info.Z(sheet.nlx());
                info.Z(definedName.nup());
                info.Z(sG.Z(CellInfo.Z(sheet, definedName.nup(), sheet.nlo(), workbook.mdv())));
                names.Add(info);
            }
        }
        // When U is null, an empty order list is used, which leaves the names in collection order.
        return WorkbookWriter.OrderNames((CellInfo[])names.ToArray(typeof(CellInfo)), workbook.mdv().U ?? new List<string>());
    }

    /// <summary>
    /// Moves names into the positions given by order, swapping each found name into place. For
    /// names [B, A, C] and order [A, B], position 0 swaps A and B to give [A, B, C], and position 1
    /// already matches. It stops at the first order entry with no matching name, or when the order
    /// list is longer than the array. Names not listed keep the remaining positions.
    /// </summary>
    private static CellInfo[] OrderNames(CellInfo[] names, List<string> order)
    {
        for (int i = 0; i < order.Count; i++)
        {
            if (names.Length <= i)
            {
                break;
            }
            if (names[i].Z() != order[i])
            {
                int index = WorkbookWriter.IndexOfName(names, order[i]);
                if (index == -1)
                {
                    break;
                }
                WorkbookWriter.SwapNames(names, i, index);
            }
        }
        return names;
    }

    /// <summary>
    /// Linear search on Z(); returns -1 when no entry matches.
    /// </summary>
    private static int IndexOfName(CellInfo[] names, string name)
    {
        for (int i = 0; i < names.Length; i++)
        {
            if (names[i].Z() == name)
            {
                return i;
            }
        }
        return -1;
    }

    private static void SwapNames(CellInfo[] names, int first, int second)
    {
        CellInfo info = names[first];
        names[first] = names[second];
        names[second] = info;
    }

    /// <summary>
    /// Builds a FONT record from a FontInfo. Only the italic and strikeout flags go into the
    /// options; the other fields are copied as ushort or byte values.
    /// </summary>
    private static IRecord CreateFontRecord(FontInfo font)
    {
        FontOptions fontOptions = (FontOptions)0;
        if (font.b)
        {
            fontOptions |= FontOptions.Italic;
        }
        if (font.D)
        {
            fontOptions |= FontOptions.Strikeout;
        }
        return new Record("FONT", new object[]
        {
            (ushort)font.C,
            fontOptions,
            (ushort)font.Z,
            (ushort)font.U,
            (ushort)font.t,
            (byte)font.M,
            new ai(font.u)
        });
    }

    /// <summary>
    /// Builds an XF record by packing FormatInfo fields with the font, number-format and palette
    /// indexes that RegisterFormat cached in format.etf. It must run after RegisterFormat for the
    /// same format, or index is null.
    /// </summary>
    private static IRecord CreateXfRecord(FormatInfo format)
    {
        FormatIndex index = format.etf;
        XFOptions1 xfOptions = (XFOptions1)0;
        if (format.M)
        {
            xfOptions |= XFOptions1.CellLocked;
        }
        if (format.e)
        {
            xfOptions |= XFOptions1.FormulaHidden;
        }
        // C fills the upper four bits, 8 is a flag bit, and u fills the low bits. With C = 1, the
        // flag set and u = 2, the byte is 16 | 8 | 2 = 26.
        byte alignment = (byte)((byte)format.C << 4);
        if (format.m)
        {
            alignment |= 8;
        }
        alignment |= (byte)format.u;
        // Rotation is reduced modulo 256, and a negative result is mapped to 90 minus itself, so
        // -45 becomes 135.
        int rotation = format.t % 256;
        if (rotation < 0)
        {
            rotation = 90 - rotation;
        }
        ushort indent = (ushort)format.D;
        if (format.k)
        {
            indent |= 16;
        }
        // The top six bits of this word are always set.
        indent |= 64512;
        // Holds four 4-bit border styles, from the high nibble down: d[1], d[0], d[3], d[2]. With
        // d[0]..d[3] = 1, 2, 3, 4, the word is 0x2143.
        ushort borders = (ushort)format.d[1];
        borders <<= 4;
        borders |= (ushort)format.d[0];
        borders <<= 4;
        borders |= (ushort)format.d[3];
        borders <<= 4;
        borders |= (ushort)format.d[2];
        // Each color index takes 7 bits: U[3] sits in bits 7-13 and U[2] in bits 0-6, with the two
        // flags in bits 14 and 15.
        ushort borderColors = (ushort)index.U[3];
        borderColors <<= 7;
        borderColors |= (ushort)index.U[2];
        if ((format.x & gX.Top) != 0)
        {
            borderColors |= 16384;
        }
        if ((format.x & gX.Bottom) != 0)
        {
            borderColors |= 32768;
        }
        // From low to high: U[0] in bits 0-6, U[1] in bits 7-13, U[4] in bits 14-20, d[4] in bits
        // 21-25, and y from bit 26 upward.
        uint colors = (uint)format.y;
        colors <<= 5;
        colors |= (uint)format.d[4];
        colors <<= 7;
        colors |= (uint)index.U[4];
        colors <<= 7;
        colors |= (uint)index.U[1];
        colors <<= 7;
        colors |= (uint)index.U[0];
        // The fill word holds C above y's low 7 bits; the addition acts as OR only while y stays
        // below 128.
        ushort fillColors = (ushort)index.C;
        fillColors <<= 7;
        fillColors += (ushort)index.y;
        return new Record("XF", new object[]
        {
            (ushort)index.u,
            (ushort)index.b,
            xfOptions,
            alignment,
            (byte)rotation,
            indent,
            borders,
            borderColors,
            colors,
            fillColors
        });
    }

    /// <summary>
    /// Resets every per-build table so that repeated BuildStream calls start from the same state.
    /// It seeds the palette with the built-in colors and the string table with the workbook's A
    /// value.
    /// </summary>
    private void Initialize()
    {
        this.stream = new RecordStream();
        this.formats = new ArrayList();
        this.palette = new ColorPalette();
        // The colors go in through the Z call on the base-typed reference, because
        // ColorPalette.Add throws.
        foreach (SKColor color in WorkbookWriter.BuiltInColors)
        {
            ((Fb)this.palette).Z(color);
        }
        this.numberFormats = new WX(false);
        this.fonts = new Fb();
        this.sharedStrings = new Fb();
        this.sharedStrings.Add(new RichTextValue(this.workbook.A));
    }

    /// <summary>
    /// Renders each sheet into a separate stream before writing the globals, because the globals
    /// need the fonts, formats, colors and strings that rendering registers. The sheet records are
    /// then appended after the globals, in sheet order.
    /// </summary>
    private void WriteWorkbook()
    {
        int i;
        int sheetsCount = this.workbook.mdv().lue();
        ArrayList sheetStreams = new ArrayList();
        ArrayList substreams = new ArrayList();
        for (i = 0; i < sheetsCount; i++)
        {
            SheetData sheet = this.workbook.mdv()[i];
            RecordStream sheetStream = new RecordStream();
            this.WriteSheet(sheetStream, sheet);
            sheetStreams.Add(sheetStream);
            substreams.Add(sheet);
        }
        this.WriteGlobals(this.stream, sheetStreams, substreams);
        foreach (object item in sheetStreams)
        {
            foreach (IRecord record in ((RecordStream)item))
            {
                this.stream.Z(record);
            }
        }
    }

    /// <summary>
    /// Writes one sheet substream in this order: BOF, a block collector, page and print settings,
    /// and column info. Next come rows in groups of 32 with their cells, then the window, pane,
    /// protection and merged-area records, and finally EOF. The dimensions placeholder is filled in
    /// once all rows are done.
    /// </summary>
    private void WriteSheet(RecordStream stream, SheetData sheet)
    {
        uG sourceRecords = sheet.H;
        stream.Z(new Record("BOF", new object[]
        {
            BOFSubstreamType.WorksheetDialogSheet
        }));
        BlockCollector collector = new BlockCollector();
        // The collector is written up front; it receives its blocks and row range only after all
        // rows have been processed.
        stream.Z(collector);
        int column;
        // Every sourceRecords call in this method is skipped when sheet.H is null.
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "MMS");
            sourceRecords.Z(stream, "HEADER");
            sourceRecords.Z(stream, "FOOTER");
            sourceRecords.Z(stream, "GUTS");
            sourceRecords.Z(stream, "WSBOOL");
            sourceRecords.Z(stream, "COUNTRY");
            sourceRecords.Z(stream, "DEFAULTROWHEIGHT");
            sourceRecords.Z(stream, "PLS");
            sourceRecords.Z(stream, "WINDOW2");
        }
        // Extents are the last index plus one, so a dcx of 99 gives 100.
        ushort rowLimit = (ushort)(sheet.nlp().dcx + 1);
        ushort columnLimit = (ushort)(sheet.nlq().dcx + 1);
        stream.Z(new Record("DIMENSIONS", new object[]
        {
            (ushort)29,
            (ushort)29,
            rowLimit,
            columnLimit
        }));
        stream.Z(new Record("DEFAULTROWHEIGHT", new object[]
        {
            DefaultRowHeightOptions.Unsynced,
            (ushort)255
        }));
        stream.Z(new Record("HORIZONTALPAGEBREAKS", new object[]
        {
            sheet.nmf()
        }));
        stream.Z(new hb(sheet.nlv().Z()));
        stream.Z(new FG(sheet.nlw().Z()));
        if (sheet.y())
        {
            gi headerFooter = sheet.nmd();
            if (headerFooter.b() != null)
            {
                stream.Z(new Jb(new RichTextValue(headerFooter.b())));
            }
            if (headerFooter.U() != null)
            {
                stream.Z(new xb(new RichTextValue(headerFooter.U())));
            }
        }
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "LEFTMARGIN");
            sourceRecords.Z(stream, "RIGHTMARGIN");
            sourceRecords.Z(stream, "TOPMARGIN");
            sourceRecords.Z(stream, "BOTTOMMARGIN");
            sourceRecords.Z(stream, "PRINTHEADERS");
            sourceRecords.Z(stream, "PRINTGRIDLINES");
        }
        PageSetup setup = sheet.nmb();
        stream.Z(new Record("SETUP", new object[]
        {
            setup.paperKind,
            (ushort)setup.scale,
            setup.firstPage,
            setup.fitWidth,
            setup.fitHeight,
            setup.options,
            setup.printQuality,
            setup.printAreaRows,
            setup.margins.b(),
            setup.margins.U(),
            setup.fitToPages
        }));
        stream.Z(new Record("PROTECT", new object[]
        {
            (ushort)(sheet.nls() ? 1 : 0)
        }));
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "FILESHARING");
            sourceRecords.Z(stream, "FILESHARING2");
            sourceRecords.Z(stream, "HCENTER");
            sourceRecords.Z(stream, "VCENTER");
        }
        // The sheet's nmj() value is divided by 256 here, so 2304 is written as 9.
        stream.Z(new Record("DEFCOLWIDTH", new object[]
        {
            (ushort)(sheet.nmj() / 256)
        }));
        int columnCount = sheet.nlq().miw();
        // A column count above Workbook.j throws Pi, and so does a row count above Workbook.h or a
        // per-row cell count above Workbook.j, each before that part is written.
        if (columnCount > Workbook.j)
        {
            string message = "out of bounds " + Workbook.j + ": " + columnCount + ". Column count";
            throw new Pi(message);
        }
        column = 0;
        for (; column < columnCount; column++)
        {
            this.WriteColumnInfo(stream, sheet, column);
        }
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "SCL");
        }
        // Placeholder DIMENSIONS record; its fields are filled in once the real row and column
        // range is known.
        Record dimensions = new Record("DIMENSIONS", (object[])null);
        stream.Z(dimensions);
        // Walks back over trailing columns whose joz() is true. lastFormattedColumn ends as the
        // highest column with joz() false, or -1 when there is none.
        column = columnCount - 1;
        for (; column >= 0 && sheet.nlq()[column].joz(); column--)
        {
        }
        int lastFormattedColumn = column;
        int firstRow = -1;
        int lastRow = -1;
        int minColumn = int.MaxValue;
        int maxColumn = int.MinValue;
        RowBlock block = new RowBlock();
        ArrayList pending = new ArrayList();
        int rowCount = sheet.nlp().miw();
        if (rowCount > Workbook.h)
        {
            string message = "out of bounds " + Workbook.h + ": " + rowCount + ". Row count";
            throw new Pi(message);
        }
        for (int row = 0; row < rowCount; row++)
        {
            // A new block starts every 32 rows, counted from the first row that produced a ROW
            // record. With firstRow 3, flushes happen before rows 35, 67 and so on. firstRow is
            // still -1 while its own row is processed, so no flush comes before it.
            bool emptyStarted = firstRow != -1 && (row - firstRow) % 32 == 0;
            if (emptyStarted)
            {
                WorkbookWriter.FlushBlock(stream, pending, ref block, collector);
            }
            int firstCell = 0;
            int lastCell = -1;
            int cellCount = sheet.nlp()[row].lif().miw();
            IRecord firstCellRecord = null;
            if (cellCount > Workbook.j)
            {
                string message = "out of bounds " + Workbook.j + ": " + cellCount + ". Column count";
                throw new Pi(message);
            }

            column = 0;
            // Scans past the row's own cells up to lastFormattedColumn, so formatted columns can
            // get cell records even in rows that lack those cells.
            for (; column < cellCount || column <= lastFormattedColumn; column++)
            {
                ArrayList idepCellAttributes;
                IRecord idepCell = this.CreateCellRecord(sheet, row, column, cellCount, out idepCellAttributes);
                if (idepCell != null)
                {
                    pending.Add(idepCell);
                    if (idepCellAttributes != null)
                    {
                        foreach (Record attribute in idepCellAttributes)
                        {
                            pending.Add(attribute);
                        }
                    }
                    // Remembers the first and last columns that produced a record. Cell records
                    // and any formula attributes wait in pending until the block is flushed.
                    if (lastCell == -1)
                    {
                        firstCell = column;
                        firstCellRecord = idepCell;
                    }
                    lastCell = column;
                }
            }

            // The ROW record goes to the stream at once, ahead of its pending cell records;
            // FlushBlock relies on this ordering.
            IRecord rowRecorded = this.CreateRowRecord(sheet, row, firstCell, lastCell);
            if (rowRecorded != null)
            {
                stream.Z(rowRecorded);
                if (block.u == null)
                {
                    block.u = rowRecorded;
                }
                // Adds the row's first cell record to the block; this is null when the row
                // produced no cell records.
                block.C.Add(firstCellRecord);
                if (firstRow == -1)
                {
                    firstRow = row;
                }
                lastRow = row;
            }
            if (lastCell != -1)
            {
                if (firstCell < minColumn)
                {
                    minColumn = firstCell;
                }
                if (lastCell > maxColumn)
                {
                    maxColumn = lastCell;
                }
            }
        }
        // Flushes the last, partial block if it holds anything.
        if (block.u != null || block.C.Count > 0)
        {
            WorkbookWriter.FlushBlock(stream, pending, ref block, collector);
        }
        // A sheet with no ROW records reports zero for every extent.
        if (firstRow == -1)
        {
            int none = 0;
            maxColumn = none;
            minColumn = none;
            lastRow = none;
            firstRow = none;
        }
        collector.u = firstRow;
        collector.C = lastRow + 1;
        // If rows exist but no cell records, the column range is written as 0 to 0. Otherwise, for
        // rows 2..9 with cells in columns 1..4, the record holds 2, 10, 1, 5.
        if (minColumn == int.MaxValue)
        {
            dimensions.u(new object[]
            {
                (uint)firstRow,
                (uint)(lastRow + 1),
                (ushort)0,
                (ushort)0
            });
        }
        else
        {
            dimensions.u(new object[]
            {
                (uint)firstRow,
                (uint)(lastRow + 1),
                (ushort)minColumn,
                (ushort)(maxColumn + 1)
            });
        }
        sheet.nma().Z(stream);
        WorkbookWriter.WriteWindow2(stream, sheet);
        ushort page;
        // The DEFAULTCOLWIDTH value comes from sheet.p when nmc().D() is true, otherwise from
        // sheet.O.
        if (sheet.nmc().D())
        {
            page = (ushort)sheet.p;
        }
        else
        {
            page = (ushort)sheet.O;
        }
        stream.Z(new Record("DEFAULTCOLWIDTH", new object[]
        {
            page,
            (ushort)100
        }));
        WorkbookWriter.WritePane(stream, sheet);
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "SCENMAN");
        }
        stream.Z(new Record("PROTECT", new object[]
        {
            (ushort)(sheet.nls() ? 1 : 0)
        }));
        ArrayList mergedAreas = new ArrayList();
        // Each merged area adds four ushort values. A record is emitted every 4096 values, that is
        // 1024 areas, and the remainder goes into a final record with Count / 4 areas. So 1030
        // areas produce records of 1024 and 6.
        foreach (bX mergedCell in sheet.nlz().Z())
        {
            mergedAreas.AddRange(new object[]
            {
                (ushort)mergedCell.mpe(),
                (ushort)mergedCell.C(),
                (ushort)mergedCell.u(),
                (ushort)mergedCell.y()
            });
            if (mergedAreas.Count == 4096)
            {
                stream.Z(new tX(new object[]
                {
                    (ushort)1024,
                    (object[])mergedAreas.ToArray(typeof(object))
                }));
                mergedAreas.Clear();
            }
        }
        if (mergedAreas.Count > 0)
        {
            stream.Z(new tX(new object[]
            {
                (ushort)(mergedAreas.Count / 4),
                (object[])mergedAreas.ToArray(typeof(object))
            }));
        }
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "PASSWORD");
            sourceRecords.Z(stream, -11);
            sourceRecords.Z(stream, "LOCK");
            sourceRecords.Z(stream, "XCT");
            sourceRecords.Z(stream, "CRN");
            sourceRecords.Z(stream, "WINDOW2");
            sourceRecords.Z(stream, "PANE");
            sourceRecords.Z(stream, "SELECTION");
            sourceRecords.Z(stream, "SHEETEXT");
        }
        stream.Z(new Record("EOF"));
    }

    /// <summary>
    /// Builds the WINDOW2 record from the sheet's stored q options, adding selection, visibility
    /// and frozen-pane flags.
    /// </summary>
    private static void WriteWindow2(RecordStream stream, SheetData sheet)
    {
        BG options = sheet.q;
        // This is a reference comparison: only the sheet returned by the owning collection's lud()
        // is marked selected and visible.
        if ((object)sheet.nlx().lud() == (object)sheet)
        {
            options |= BG.SheetSelected;
            options |= BG.SheetVisible;
        }
        // Frozen adds both frozen flags, FrozenSplit adds only FrozenPanes, and any other pane
        // state adds none.
        if (sheet.U())
        {
            PanesState panesState = sheet.nme().Z();
            switch (panesState)
            {
                case PanesState.Frozen:
                    options |= BG.FrozenPanes;
                    options |= BG.FrozenNoSplit;
                    break;
                case PanesState.FrozenSplit:
                    options |= BG.FrozenPanes;
                    break;
            }
        }
        // A zoom of exactly 60 is written as 0, for both zoom values.
        ushort pageBreakZoom = (ushort)sheet.p;
        if ((int)pageBreakZoom == 60)
        {
            pageBreakZoom = 0;
        }
        ushort normalZoom = (ushort)sheet.O;
        if ((int)normalZoom == 60)
        {
            normalZoom = 0;
        }
        stream.Z(new aG(options, sheet.m, sheet.k, (int)pageBreakZoom, (int)normalZoom));
    }

    /// <summary>
    /// Writes a COLINFO record for one column only when it differs from the defaults. A difference
    /// means a width other than the sheet's nmj(), collapsed, a nonzero level, joz() false, or
    /// hidden. Columns that match every default get no record.
    /// </summary>
    private void WriteColumnInfo(RecordStream stream, SheetData sheet, int column)
    {
        ColumnData columnData = sheet.nlq()[column];
        if (columnData.oeu() != sheet.nmj() || ((Ei)columnData).u() || columnData.jpa() != 0 || !columnData.joz() || columnData.C())
        {
            ColumnInfoOptions columnInfoOptions = (ColumnInfoOptions)0;
            if (columnData.C())
            {
                columnInfoOptions |= ColumnInfoOptions.Hidden;
            }
            if (((Ei)columnData).u())
            {
                columnInfoOptions |= ColumnInfoOptions.Collapsed;
            }
            if (columnData.oeu() != sheet.nmj())
            {
                columnInfoOptions |= ColumnInfoOptions.UserSet;
            }
            // The jpa() level goes into the high byte, so level 2 adds 512.
            columnInfoOptions |= (ColumnInfoOptions)((ushort)columnData.jpa() << 8);
            ushort formatIndex;
            // A column whose joz() is true uses XF 0 via GetFormatIndex(null).
            if (columnData.joz())
            {
                formatIndex = (ushort)this.GetFormatIndex(null);
            }
            else
            {
                formatIndex = (ushort)this.GetFormatIndex(columnData.joy());
            }
            stream.Z(new Record("COLINFO", new object[]
            {
                (ushort)column,
                (ushort)column,
                (ushort)columnData.oeu(),
                formatIndex,
                columnInfoOptions
            }));
        }
    }

    /// <summary>
    /// Writes a PANE record only when sheet.U() is true; gK.Z turns pane.oqs() into the row and
    /// column fields.
    /// </summary>
    private static void WritePane(RecordStream stream, SheetData sheet)
    {
        if (sheet.U())
        {
            zG pane = sheet.nme();
            int firstRow;
            int firstColumn;
            gK.Z(pane.oqs(), out firstRow, out firstColumn);
            stream.Z(new Record("PANE", new object[]
            {
                (ushort)pane.oqr(),
                (ushort)pane.u(),
                (ushort)firstRow,
                (ushort)firstColumn,
                (ushort)pane.oqt()
            }));
        }
    }

    /// <summary>
    /// Maps a cell format to its XF index. Null gives 0; otherwise the FormatInfo is registered on
    /// first use and its cached index is returned.
    /// </summary>
    private int GetFormatIndex(CellFormat format)
    {
        if (format == null)
        {
            return 0;
        }
        FormatInfo info = format.Z();
        if (info.etf == null)
        {
            this.RegisterFormat(info);
        }
        return info.etf.Z;
    }

    /// <summary>
    /// Adds one format to every table it needs and caches the resulting indexes on format.etf. The
    /// first registered format gets XF 21, and its font index is the value from fonts.Add plus 5.
    /// </summary>
    private void RegisterFormat(FormatInfo format)
    {
        FormatIndex index = new FormatIndex();
        index.Z = this.formats.Add(format) + WorkbookWriter.BuiltInXfRecords.Length;
        index.u = this.fonts.Add(format.O);
        FontInfo font = (FontInfo)this.fonts[index.u];
        // A font whose color index is -1 gets a palette index here; WriteGlobals sets it back to
        // -1 after writing the font.
        if (font.Z == -1)
        {
            font.Z = this.palette.RegisterColor(font.y);
        }
        index.u += 5;
        index.C = this.palette.RegisterColor(format.U);
        index.y = this.palette.RegisterColor(format.b);
        // Registers five colors from I, at indexes 0 to 4, which CreateXfRecord packs into its
        // border-color words.
        for (int i = 0; i < 5; i++)
        {
            index.U[i] = this.palette.RegisterColor(format.I[i]);
        }
        // An empty format string maps to number format 0 without touching numberFormats.
        if (format.p.Length == 0)
        {
            index.b = 0;
        }
        else
        {
            index.b = this.numberFormats.Add(format.p);
        }
        // Caching here is what makes GetFormatIndex register each FormatInfo only once per build.
        format.etf = index;
    }

    /// <summary>
    /// Decides whether a cell gets a record and builds it. Within the row's cells, a merged cell
    /// always gets one, but only the area's top-left cell carries the value and formula. A plain
    /// cell needs a value, a formula or its own format. Beyond the row's cells, a record is made
    /// only when both the row and the column have joz() false. The final format comes from
    /// CellFormat.Z and is mapped to an XF index.
    /// </summary>
    private IRecord CreateCellRecord(SheetData sheet, int row, int column, int cellCount, out ArrayList attributes)
    {
        bool hasContent = false;
        bX mergedCell;
        object value;
        CellFormat format;
        TK formula;
        if (column < cellCount)
        {
            Cell cell = sheet.nlp()[row].lif()[column];
            mergedCell = (bX)cell.jyz();
            if (mergedCell != null)
            {
                hasContent = true;
                if (row == mergedCell.mpe() && column == mergedCell.u())
                {
                    value = ((CellData)mergedCell).JKFgZ();
                    formula = mergedCell.lza();
                }
                else
                {
                    value = null;
                    formula = null;
                }
                format = mergedCell.Z(row, column);
            }
            else
            {
                value = ((CellData)cell).JKFgZ();
                if (value != null)
                {
                    hasContent = true;
                }
                formula = cell.jzb();
                if (formula != null)
                {
                    hasContent = true;
                }
                if (!((CellData)cell).JKFgZ())
                {
                    hasContent = true;
                    format = ((CellData)cell).JKFgZ();
                }
                else
                {
                    format = null;
                }
            }
        }
        else
        {
            if (!sheet.nlp()[row].joz() && !sheet.nlq()[column].joz())
            {
                hasContent = true;
            }
            mergedCell = null;
            value = null;
            format = null;
            formula = null;
        }
        if (!hasContent)
        {
            attributes = null;
            return null;
        }
        format = CellFormat.Z(sheet, row, column, mergedCell, value, format);
        int formatIndex = this.GetFormatIndex(format);
        return this.CreateValueRecord((ushort)row, (ushort)column, (ushort)formatIndex, value, formula, out attributes);
    }

    /// <summary>
    /// Builds the record for one cell. A formula takes precedence over the value and hands back its
    /// ech records, which the caller places right after the cell. Otherwise the loop below
    /// normalizes the value until it reaches a type that yields a record.
    /// </summary>
    private IRecord CreateValueRecord(ushort row, ushort column, ushort formatIndex, object value, TK formula, out ArrayList attributes)
    {
        QK cellKey = new QK(row, column, formatIndex);
        if (formula != null)
        {
            attributes = formula.ech;
            formula.leb();
            return new qb(new object[]
            {
                cellKey,
                formula.ecj,
                formula.eci,
                (ushort)formula.D.Length,
                formula.D
            });
        }
        attributes = null;
        // Null and DBNull give a BLANK record.
        if (value == null || value is DBNull)
        {
            return new Record("BLANK", new object[] { cellKey });
        }
        // Enum values are stored as their name text.
        if (value is Enum)
        {
            value = value.ToString();
        }
        // Each case either returns a record or replaces value with a more basic type and loops. A
        // long 10 becomes int 10 and returns a record with the RK value 42. A DateTime becomes a
        // double and returns NUMBER. A long of 10^12 becomes the string "1000000000000" and
        // returns a record with its shared-string index.
        while (true)
        {
            switch (value)
            {
                case byte _:
                case sbyte _:
                case short _:
                case ushort _:
                    value = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                    continue;
                // Integers outside the 30-bit RK range are stored as their invariant-culture text,
                // not as numbers.
                case long longValue:
                    if (longValue < -536870912L || longValue > 536870911L)
                    {
                        value = longValue.ToString(CultureInfo.InvariantCulture);
                        continue;
                    }
                    value = Convert.ToInt32(longValue, CultureInfo.InvariantCulture);
                    continue;
                case ulong ulongValue:
                    if (ulongValue > 536870911uL)
                    {
                        value = ulongValue.ToString(CultureInfo.InvariantCulture);
                        continue;
                    }
                    value = Convert.ToInt32(ulongValue, CultureInfo.InvariantCulture);
                    continue;
                case uint uintValue:
                    if (uintValue > 536870911u)
                    {
                        value = uintValue.ToString(CultureInfo.InvariantCulture);
                        continue;
                    }
                    value = Convert.ToInt32(uintValue, CultureInfo.InvariantCulture);
                    continue;
                case int intValue:
                    if (intValue < -536870912 || intValue > 536870911)
                    {
                        value = intValue.ToString(CultureInfo.InvariantCulture);
                        continue;
                    }
                    return new CG(cellKey, WorkbookWriter.EncodeRkInt(intValue));
                case float floatValue:
                    value = (double)floatValue;
                    continue;
                case double doubleValue:
                    return new Record("NUMBER", new object[] { cellKey, doubleValue });
                case bool flag:
                    return new Record("BOOLERR", new object[] { cellKey, (byte)(flag ? 1 : 0), (byte)0 });
                case char _:
                case StringBuilder _:
                    value = value.ToString();
                    continue;
                case decimal decimalValue:
                    value = Convert.ToDouble(decimalValue);
                    continue;
                case DateTime dateTime:
                    value = WorkbookWriter.ToOleDate(dateTime, this.workbook.mee());
                    continue;
                case string text:
                    return new ZX(cellKey, this.AddSharedString(text));
                case RichTextCollection _:
                    value = (value as RichTextCollection).ToString();
                    continue;
            }
            // Any type not matched above ends the loop with an exception.
            throw new Exception("Unknown cellValue type");
        }
    }

    private string RemoveInvalidSurrogates(gj text)
    {
        if (text.Z() == 0)
        {
            return string.Empty;
        }
        gj result = new gj(text.Z());
        for (int i = 0; i < text.Z(); i++)
        {
            char c = text[i];
            if (c < '\udc00' || c > '\udfff')
            {
                if (c >= '\ud800' && c <= '\udbff')
                {
                    if (i < text.Z() - 1)
                    {
                        char next = text[i + 1];
                        if (next >= '\udc00' && next <= '\udfff')
                        {
                            result.Z(c);
                            result.Z(next);
                            i++;
                        }
                    }
                }
                else
                {
                    result.Z(c);
                }
            }
        }
        if (result.Z() > 0)
        {
            return result.ToString();
        }
        return string.Empty;
    }

    /// <summary>
    /// Adds text to the shared strings and returns the index from Add as the cell's string
    /// reference.
    /// </summary>
    private uint AddSharedString(string text)
    {
        return (uint)this.sharedStrings.Add(new RichTextValue(text));
    }

    /// <summary>
    /// Builds a ROW record when the row has cell records or any non-default setting: a height other
    /// than 255, a level, collapsed, joz() false, or hidden. Otherwise it returns null and no ROW
    /// is written.
    /// </summary>
    private IRecord CreateRowRecord(SheetData sheet, int row, int firstColumn, int lastColumn)
    {
        RowData rowData = sheet.nlp()[row];
        if (lastColumn != -1 || rowData.lig() != 255 || rowData.jpa() != 0 || ((Ei)rowData).u() || !rowData.joz() || rowData.C())
        {
            ushort height = (ushort)rowData.lig();
            RowOptions rowOptions = RowOptions.Unknown1;
            // A custom height sets Unsynced and clears bit 15. The default 255 keeps bit 15 set,
            // giving 33023.
            if (rowData.lig() != 255)
            {
                rowOptions |= RowOptions.Unsynced;
                height &= 32767;
            }
            else
            {
                height |= 32768;
            }
            if (((Ei)rowData).u())
            {
                rowOptions |= RowOptions.Collapsed;
            }
            // A height of 0 also marks the row hidden.
            if (rowData.lig() == 0 || rowData.C())
            {
                rowOptions |= RowOptions.Hidden;
            }
            if (!rowData.joz())
            {
                rowOptions |= RowOptions.GhostDirty;
            }
            // Unlike COLINFO, the level is OR-ed into the options without shifting.
            rowOptions |= (RowOptions)rowData.jpa();
            ushort formatIndex;
            if (rowData.joz())
            {
                formatIndex = (ushort)this.GetFormatIndex(null);
            }
            else
            {
                formatIndex = (ushort)this.GetFormatIndex(rowData.joy());
            }
            // Columns are written as first and last plus one, so a row without cells gives 0 and
            // 0.
            return new IG((ushort)row, (ushort)firstColumn, (ushort)(lastColumn + 1), height, rowOptions, formatIndex);
        }
        return null;
    }

    /// <summary>
    /// Writes the workbook globals substream in a fixed order: BOF, settings, fonts, number
    /// formats, XF records, styles and palette. Then come one entry per sheet, names, the drawing
    /// group, shared strings and EOF. It depends on WriteSheet having registered every format,
    /// font, color and string beforehand.
    /// </summary>
    private void WriteGlobals(RecordStream stream, ArrayList sheetStreams, ArrayList sheets)
    {
        uG sourceRecords = this.workbook.N;
        stream.Z(new Record("BOF", new object[]
        {
            BOFSubstreamType.WorkbookGlobals
        }));
        // When workbook.N is present, named entries are passed to it at their slots; when it is
        // null, a DSF record with two fixed bytes is written instead.
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "CODEPAGE");
            sourceRecords.Z(stream, "CUSTOMUI");
            sourceRecords.Z(stream, "ADDRMENU");
            sourceRecords.Z(stream, "DSF");
        }
        else
        {
            stream.Z(new Record("DSF", new object[]
            {
                (byte)176,
                (byte)4
            }));
        }
        if (sourceRecords != null)
        {
            // WRITEACCESS is written only when workbook.N exists and workbook.H is true.
            if (this.workbook.H)
            {
                stream.Z(new Record("WRITEACCESS"));
            }
            sourceRecords.Z(stream, "FILESHARING");
        }
        stream.Z(new Record("PROTECT", new object[]
        {
            sG.Z(this.workbook.mdx())
        }));
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "FILESHARING2");
        }
        // Fixed window size values; the active tab comes from luf() on the sheet collection.
        stream.Z(new Record("WINDOW1", new object[]
        {
            (ushort)120,
            (ushort)120,
            (ushort)15135,
            (ushort)9300,
            Window1Options.DisplayHScroll | Window1Options.DisplayVScroll | Window1Options.ShowTabs,
            (ushort)this.workbook.mdv().luf(),
            (ushort)0,
            (ushort)1,
            (ushort)600
        }));
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "BACKUP");
        }
        ushort date1904;
        if (this.workbook.mee())
        {
            date1904 = 1;
        }
        else
        {
            date1904 = 0;
        }
        stream.Z(new Record("DATE1904", new object[] { date1904 }));
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "PRINTPRECISION");
            sourceRecords.Z(stream, "PRINTCALCULATION");
            sourceRecords.Z(stream, "HIDEOBJ");
        }
        IRecord[] records = WorkbookWriter.defaultFontRecords;
        foreach (IRecord fontRecord in records)
        {
            stream.Z(fontRecord);
        }
        // Registered fonts follow the four defaults in the order they were added. Resetting Z to
        // -1 makes a later RegisterFormat that reaches this font assign its color index again.
        foreach (FontInfo font in this.fonts)
        {
            stream.Z(WorkbookWriter.CreateFontRecord(font));
            font.Z = -1;
        }
        records = WorkbookWriter.BuiltInFormats;
        foreach (IRecord formatRecord in records)
        {
            stream.Z(formatRecord);
        }
        int formatIndex;
        // Number formats below index 164 are not written in this loop.
        for (formatIndex = 164; formatIndex < this.numberFormats.Count; formatIndex++)
        {
            string text = (string)this.numberFormats[formatIndex];
            stream.Z(new Record("FORMAT", new object[]
            {
                (ushort)formatIndex,
                new RichTextValue(text)
            }));
        }
        records = WorkbookWriter.BuiltInXfRecords;
        foreach (IRecord xfRecord in records)
        {
            stream.Z(xfRecord);
        }
        // More custom formats than Workbook.r throws before any custom XF record is written.
        if (this.formats.Count > Workbook.r)
        {
            throw new Exception(string.Concat(new string[]
            {
                "out of bounds",
                Workbook.r.ToString(),
                ": ",
                this.formats.Count.ToString(),
                ". Row style count"
            }));
        }
        foreach (FormatInfo format in this.formats)
        {
            stream.Z(WorkbookWriter.CreateXfRecord(format));
            // Clearing etf lets the next BuildStream register the format again, with indexes from
            // fresh tables.
            format.etf = null;
        }
        records = WorkbookWriter.BuiltInStyles;
        foreach (IRecord styleRecord in records)
        {
            stream.Z(styleRecord);
        }
        stream.Z(this.CreatePaletteRecord());
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "CALCMODE");
        }
        // Each sheet entry is built from sheet.nlo(), sheet.J and the first record of the sheet's
        // stream, which WriteSheet always makes its BOF.
        for (int i = 0; i < sheetStreams.Count; i++)
        {
            SheetData sheet = (SheetData)sheets[i];
            stream.Z(new dK(new ai(sheet.nlo()), sheet.J, ((RecordStream)sheetStreams[i])[0]));
        }
        if (sourceRecords != null)
        {
            sourceRecords.Z(stream, "CALCCOUNT");
            sourceRecords.Z(stream, "REFMODE");
        }
        // Names are collected before the external-reference records but written after them.
        CellInfo[] names = WorkbookWriter.CollectDefinedNames(this.workbook);
        WorkbookWriter.WriteExternalReferences(stream, this.workbook);
        if (names.Length != 0)
        {
            for (int j = 0; j < names.Length; j++)
            {
                stream.Z(names[j]);
            }
        }
        this.WriteDrawingGroup(stream);
        IRecord sstRecord = null;
        ii group = new ii();
        // Packs shared strings into groups of at most 8224 counted bytes, where the first group
        // starts with 8 bytes already counted and later groups start at 0. When a string would
        // pass the limit, it is cut: its head closes the current group, and its tail is tested
        // again against an empty group.
        int size = 8;
        foreach (object item in this.sharedStrings)
        {
            RichTextValue text = (RichTextValue)item;
            while (size + text.LJFgZ() > 8224)
            {
                RichTextValue head = WorkbookWriter.SplitString(ref text, 8224 - size);
                if (head != null)
                {
                    group.Z.Add(head);
                }
                // The first group goes into the record created on the first CreateSstRecord call;
                // each later group goes into a separate record.
                stream.Z(this.CreateSstRecord(ref sstRecord, group));
                group = new ii();
                size = 0;
            }
            group.Z.Add(text);
            size += text.LJFgZ();
        }
        if (size > 0)
        {
            stream.Z(this.CreateSstRecord(ref sstRecord, group));
        }
        // The count passed to the final record is raised to at least 8.
        int stringCount = this.sharedStrings.Count;
        if (stringCount < 8)
        {
            stringCount = 8;
        }
        stream.Z(new ub(stringCount, 12, sstRecord));
        stream.Z(new Record("EOF"));
    }

    /// <summary>
    /// Cuts text so its head fits the available bytes at two per character. The head gets
    /// (available - 1) / 2 characters when text.Z is -1, otherwise (available - 3) / 2; with
    /// available 101 that is 50 or 49. The tail replaces text with Z = -1, and the head keeps the
    /// full string length as its Z. Returns null, leaving text unchanged, when not even one
    /// character fits.
    /// </summary>
    private static RichTextValue SplitString(ref RichTextValue text, int available)
    {
        int length;
        int headLength;
        string value = text.gkg;
        if (text.Z == -1)
        {
            length = (available - 1) / 2;
            headLength = -1;
        }
        else
        {
            length = (available - 3) / 2;
            headLength = value.Length;
        }
        if (length < 1)
        {
            return null;
        }
        text = new RichTextValue(value.Substring(length), -1);
        return new RichTextValue(value.Substring(0, length), headLength);
    }

    /// <summary>
    /// Writes one drawing group record only when some sheet reports drawings. The record holds a
    /// container with the drawing group built from the sheets and a store holding every blip from
    /// the sheet collection's Z().
    /// </summary>
    private void WriteDrawingGroup(RecordStream stream)
    {
        if (!this.HasDrawings())
        {
            return;
        }
        IX record = new IX();
        pX container = wb.Z(vX.DggContainer);
        XX drawingGroup = new XX();
        drawingGroup.Z(container);
        // The container and the drawing group are linked both ways before the group is filled.
        container.Z(drawingGroup);
        drawingGroup.Z(this.workbook.mdv());
        pX blipStore = wb.Z(vX.BStoreContainer);
        ((eX)blipStore).Z(container);
        container.Z(blipStore);
        foreach (NX blip in this.workbook.mdv().Z())
        {
            blipStore.Z(blip);
        }
        record.Z(container);
        stream.Z(record);
    }

    /// <summary>
    /// Writes the color count, then every palette color as four bytes: red, green, blue and 0. Ten
    /// colors give a 40-element array.
    /// </summary>
    private IK CreatePaletteRecord()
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
        return new fX(
            new object[]
            {
                (ushort)this.palette.Count,
                array
            });
    }

    /// <summary>
    /// The first call creates the main record, holding the shared-string count twice and the first
    /// group, and stores it through the ref. Every later call returns a separate Za record for its
    /// group.
    /// </summary>
    private IRecord CreateSstRecord(ref IRecord sstRecord, ii group)
    {
        if (sstRecord == null)
        {
            uint count = (uint)this.sharedStrings.Count;
            sstRecord = new xG(new object[]
            {
                count,
                count,
                group
            });
            return sstRecord;
        }
        return new Za(group);
    }

    /// <summary>
    /// Palette list whose Add throws, so colors enter only through the base Z call in Initialize or
    /// through RegisterColor.
    /// </summary>
    private sealed class ColorPalette : Fb
    {
        public ColorPalette() { }

        /// <summary>
        /// Returns the color's list index offset by the eight built-in colors. Black, compared by
        /// its text form, always maps straight to 8 without being added. Throws when the index from
        /// Add exceeds Workbook.Q.
        /// </summary>
        public int RegisterColor(SKColor color)
        {
            if (color.ToString() == new SKColor(0, 0, 0).ToString())
            {
                return WorkbookWriter.BuiltInColors.Length;
            }

            int index = base.Add(color);
            if (index > Workbook.Q)
            {
                throw new Exception("out of bounds - " + Workbook.Q);
            }
            return index + WorkbookWriter.BuiltInColors.Length;
        }

        /// <summary>
        /// Blocks direct Add calls so that every color goes through RegisterColor's offset and
        /// limit check.
        /// </summary>
        public override int Add(object value)
        {
            throw new Exception("exception");
        }
    }
}
