/*
 * Reads a stream of BiffRecord objects into an ExcelDocument. Records from the workbook globals
 * become worksheets, shared strings, fonts, number formats, cell styles and a colour palette.
 * Records from each sheet become cell values, row and column settings, merges, views, print setup,
 * pictures and comments. ImportWorkbook drives the whole import: it maps each record name to a
 * RecordKind and uses a BeginOfFile/EndOfFile depth counter and a count of finished substreams to
 * tell the globals, which come first, from each worksheet's substream. The private readers fill
 * shared lists that later records index into, so the globals must arrive before the sheets that
 * use them. When the globals end, ResolveColors turns the stored palette indexes into colours;
 * after the last record, the default font is set and the temporary indexes are released.
 */
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using System.IO;
using SkiaSharp;
using PrivovanSoft.Excel;
using PrivovanSoft.Excel.Drawing;

/// <summary>
/// Fields build up state across one ImportWorkbook call and are not cleared when it starts, so a
/// second call on the same instance would append to the lists left from the first.
/// </summary>
internal sealed class SpreadsheetImporter
{
    /// <summary>
    /// Target of the import; worksheets, styles, defined names, caches and load warnings are all
    /// written into it.
    /// </summary>
    private ExcelDocument document;
    /// <summary>
    /// Container of the most recent SharedStrings or Continue record; its Strings list and size
    /// fields drive how the shared-string table is filled.
    /// </summary>
    private BlobOptions blob;
    /// <summary>
    /// Colour table indexed by palette number. InitPalette fills it with defaults, ReadPalette
    /// overwrites it from slot 8 upward, and GetColor reads it.
    /// </summary>
    private SKColor[] palette;
    /// <summary>
    /// Maps a number-format index to its format string; ReadFormat adds entries and ReadCellStyle
    /// looks them up by the index in each CellXF record.
    /// </summary>
    private FontNameTable formats = new FontNameTable(true);
    /// <summary>
    /// Fonts in record order, with a null placeholder inserted at position 4; cell styles refer to
    /// fonts by position in this list.
    /// </summary>
    private ArrayList fonts = new ArrayList();
    /// <summary>
    /// CellStyle objects in CellXF record order; a cell's style index is a position in this list,
    /// resolved through GetStyle.
    /// </summary>
    private ArrayList styles = new ArrayList();
    private ImportFlags flags;
    /// <summary>
    /// Parallel lists of picture bytes and their kinds, gathered from the drawing tree; ReadPicture
    /// takes entries from imageData in order using imageIndex.
    /// </summary>
    private ArrayList imageData = new ArrayList(), imageKinds = new ArrayList();
    /// <summary>
    /// Comment strings from text records, in arrival order; when a sheet substream ends they are
    /// paired by position with the sorted anchors.
    /// </summary>
    private ArrayList commentTexts = new ArrayList();
    /// <summary>
    /// Note positions for the current sheet; sorted by SortOrder before they are paired with
    /// commentTexts.
    /// </summary>
    private ArrayList commentAnchors = new ArrayList();
    /// <summary>
    /// Stays false until the first substream (the globals) has ended with CellXFProperties set, so
    /// comment pairing is skipped for the globals and done for every later substream.
    /// </summary>
    private bool commentsReady;
    /// <summary>
    /// Passed to ExcelDocument.AddLoadWarning with each unsupported-name warning.
    /// </summary>
    private string sourceName;
    /// <summary>
    /// Position of the next imageData entry to place; once every entry has been used, ReadPicture
    /// clamps it to the last one.
    /// </summary>
    private int imageIndex;

    /// <summary>
    /// Position and visibility of one cell comment. Ordered only by SortOrder, so ArrayList.Sort in
    /// the EndOfFile case arranges anchors by that value alone; row and column play no part in the
    /// order.
    /// </summary>
    private struct CommentAnchor : IComparable
    {
        internal int SortOrder, Row, Column;
        internal bool IsVisible;
        public CommentAnchor(ushort row, ushort column, bool isVisible, ushort sortOrder)
        {
            this.SortOrder = sortOrder;
            this.Row = row;
            this.Column = column;
            this.IsVisible = isVisible;
        }
        /// <summary>
        /// Casts the argument directly, so comparing with anything other than a boxed CommentAnchor
        /// throws InvalidCastException, and a null argument throws NullReferenceException when
        /// unboxed.
        /// </summary>
        public int CompareTo(Object other)
        {
            CommentAnchor anchor = (CommentAnchor)other;
            return this.SortOrder.CompareTo(anchor.SortOrder);
        }
    }

    /// <summary>
    /// Classification used by the switch in ImportWorkbook; None stands for any record name not
    /// found in recordKinds, and the switch has no case for it.
    /// </summary>
    private enum RecordKind
    {
        None,
        BeginOfFile,
        EndOfFile,
        BoundSheet,
        SharedStrings,
        Palette,
        Format,
        Font,
        CellXF,
        StreamOwned,
        DateMode,
        WorkbookRecord,
        Drawing,
        Picture,
        DefinedName,
        ExternSheet,
        SharedRecord,
        Note,
        Continue,
        Protect,
        ColumnInfo,
        Row,
        MergedCells,
        WsBool,
        Label,
        Blank,
        LabelSst,
        Rk,
        Number,
        Formula,
        BoolErr,
        MulRk,
        MulBlank,
        Window2,
        Pane,
        HorizontalPageBreaks,
        VerticalPageBreaks,
        Header,
        Footer,
        Zoom,
        Setup,
        DefaultColumnWidth,
        StandardWidth,
        SheetRecord,
        SheetRecordWithOffset,
        FormulaContinuation
    }

    /// <summary>
    /// Built once from CreateRecordKinds; the keys are record names in the form BiffRecord.GetName
    /// returns them.
    /// </summary>
    private static readonly Dictionary<string, RecordKind> recordKinds = CreateRecordKinds();

    /// <summary>
    /// Several record names map to one kind where ImportWorkbook treats them alike: for example,
    /// every WorkbookRecord name goes to sharedContext and every SheetRecord name goes to the
    /// sheet's recordCache.
    /// </summary>
    private static Dictionary<string, RecordKind> CreateRecordKinds()
    {
        Dictionary<string, RecordKind> kinds = new Dictionary<string, RecordKind>();
        AddKind(kinds, RecordKind.BeginOfFile, 401782239);
        AddKind(kinds, RecordKind.EndOfFile, 401778897);
        AddKind(kinds, RecordKind.BoundSheet, 401761097);
        AddKind(kinds, RecordKind.SharedStrings, 401784451);
        AddKind(kinds, RecordKind.Palette, 401784297);
        AddKind(kinds, RecordKind.Format, 401760711);
        AddKind(kinds, RecordKind.Font, 401760568);
        AddKind(kinds, RecordKind.CellXF, 401760720);
        AddKind(kinds, RecordKind.StreamOwned, 401779294);
        AddKind(kinds, RecordKind.DateMode, 401779321);
        AddKind(kinds, RecordKind.WorkbookRecord, 401779387, 401779353, 401779562, 401781084, 401779430, 401779528, 401779547, 401779250, 401779371, 401779394, 401779408);
        AddKind(kinds, RecordKind.Drawing, 401773811);
        AddKind(kinds, RecordKind.Picture, 401783167);
        AddKind(kinds, RecordKind.DefinedName, 401783216);
        AddKind(kinds, RecordKind.ExternSheet, 401771635);
        AddKind(kinds, RecordKind.SharedRecord, 401779441, 401779333);
        AddKind(kinds, RecordKind.Note, 401783365);
        AddKind(kinds, RecordKind.Continue, 401762208);
        AddKind(kinds, RecordKind.Protect, 401782189);
        AddKind(kinds, RecordKind.ColumnInfo, 401782321);
        AddKind(kinds, RecordKind.Row, 401783231);
        AddKind(kinds, RecordKind.MergedCells, 401783129);
        AddKind(kinds, RecordKind.WsBool, 401782686);
        AddKind(kinds, RecordKind.Label, 401782404);
        AddKind(kinds, RecordKind.Blank, 401782434);
        AddKind(kinds, RecordKind.LabelSst, 401782992);
        AddKind(kinds, RecordKind.Rk, 401784315);
        AddKind(kinds, RecordKind.Number, 401782647);
        AddKind(kinds, RecordKind.Formula, 401769993);
        AddKind(kinds, RecordKind.BoolErr, 401782416);
        AddKind(kinds, RecordKind.MulRk, 401783204);
        AddKind(kinds, RecordKind.MulBlank, 401783189);
        AddKind(kinds, RecordKind.Window2, 401782017);
        AddKind(kinds, RecordKind.Pane, 401782779);
        AddKind(kinds, RecordKind.HorizontalPageBreaks, 401770255);
        AddKind(kinds, RecordKind.VerticalPageBreaks, 401781731);
        AddKind(kinds, RecordKind.Header, 401690417);
        AddKind(kinds, RecordKind.Footer, 401690404);
        AddKind(kinds, RecordKind.Zoom, 401778806);
        AddKind(kinds, RecordKind.Setup, 401778812);
        AddKind(kinds, RecordKind.DefaultColumnWidth, 401782358);
        AddKind(kinds, RecordKind.StandardWidth, 401779713);
        AddKind(kinds, RecordKind.SheetRecord, 401779681, 401779517, 401779616, 401779479, 401779706, 401779588, 401779818, 401779929, 401779940, 401779901, 401779460, 401779918, 401779572, 401779501, 401779783, 401779825, 401779633, 401779733, 401779949, 401779843, 401779861, 401779489, 401779906, 401779666, 401779799);
        AddKind(kinds, RecordKind.SheetRecordWithOffset, 401779755, 401779765);
        AddKind(kinds, RecordKind.FormulaContinuation, 401780044, 401761074);
        return kinds;
    }

    /// <summary>
    /// Names come from StringTable by numeric id. Assigning through the indexer means a name listed
    /// twice keeps the kind from the later call instead of throwing.
    /// </summary>
    private static void AddKind(Dictionary<string, RecordKind> kinds, RecordKind kind, params int[] ids)
    {
        foreach (int id in ids)
        {
            kinds[StringTable.Get(id)] = kind;
        }
    }

    /// <summary>
    /// Only stores its arguments. ImportFlags.Comments controls the workbook-level sharedContext,
    /// and ImportFlags.CellXFProperties controls sheet record caches, formulas and cell comments.
    /// </summary>
    public SpreadsheetImporter(ExcelDocument document, ImportFlags flags, string sourceName)
    {
        this.document = document; this.flags = flags;
        this.sourceName = sourceName;
    }

    /// <summary>
    /// Each row holds a palette index followed by red, green and blue, with indexes 0 to 65 in
    /// order; InitPalette copies each row into the slot named by its first column, giving a 66-slot
    /// palette.
    /// </summary>
    internal static object[,] defaultPalette = new object[,] {
                    {(object)0,(object)0,(object)0,(object)0},
                    {(object)1,(object)255,(object)255,(object)255},
                    {(object)2,(object)255,(object)0,(object)0},
                    {(object)3,(object)0,(object)255,(object)0},
                    {(object)4,(object)0,(object)0,(object)255},
                    {(object)5,(object)255,(object)255,(object)0},
                    {(object)6,(object)255,(object)0,(object)255},
                    {(object)7,(object)0,(object)255,(object)255},
                    {(object)8,(object)0,(object)0,(object)0},
                    {(object)9,(object)255,(object)255,(object)255},
                    {(object)10,(object)255,(object)0,(object)0},
                    {(object)11,(object)0,(object)255,(object)0},
                    {(object)12,(object)0,(object)0,(object)255},
                    {(object)13,(object)255,(object)255,(object)0},
                    {(object)14,(object)255,(object)0,(object)255},
                    {(object)15,(object)0,(object)255,(object)255},
                    {(object)16,(object)128,(object)0,(object)0},
                    {(object)17,(object)0,(object)128,(object)0},
                    {(object)18,(object)0,(object)0,(object)128},
                    {(object)19,(object)128,(object)128,(object)0},
                    {(object)20,(object)128,(object)0,(object)128},
                    {(object)21,(object)0,(object)128,(object)128},
                    {(object)22,(object)192,(object)192,(object)192},
                    {(object)23,(object)128,(object)128,(object)128},
                    {(object)24,(object)153,(object)153,(object)255},
                    {(object)25,(object)153,(object)51,(object)102},
                    {(object)26,(object)255,(object)255,(object)204},
                    {(object)27,(object)204,(object)255,(object)255},
                    {(object)28,(object)102,(object)0,(object)102},
                    {(object)29,(object)255,(object)128,(object)128},
                    {(object)30,(object)0,(object)102,(object)204},
                    {(object)31,(object)204,(object)204,(object)255},
                    {(object)32,(object)0,(object)0,(object)128},
                    {(object)33,(object)255,(object)0,(object)255},
                    {(object)34,(object)255,(object)255,(object)0},
                    {(object)35,(object)0,(object)255,(object)255},
                    {(object)36,(object)128,(object)0,(object)128},
                    {(object)37,(object)128,(object)0,(object)0},
                    {(object)38,(object)0,(object)128,(object)128},
                    {(object)39,(object)0,(object)0,(object)255},
                    {(object)40,(object)0,(object)204,(object)255},
                    {(object)41,(object)204,(object)255,(object)255},
                    {(object)42,(object)204,(object)255,(object)204},
                    {(object)43,(object)255,(object)255,(object)153},
                    {(object)44,(object)153,(object)204,(object)255},
                    {(object)45,(object)255,(object)153,(object)204},
                    {(object)46,(object)204,(object)153,(object)255},
                    {(object)47,(object)255,(object)204,(object)153},
                    {(object)48,(object)51,(object)102,(object)255},
                    {(object)49,(object)51,(object)204,(object)204},
                    {(object)50,(object)153,(object)204,(object)0},
                    {(object)51,(object)255,(object)204,(object)0},
                    {(object)52,(object)255,(object)153,(object)0},
                    {(object)53,(object)255,(object)102,(object)0},
                    {(object)54,(object)102,(object)102,(object)153},
                    {(object)55,(object)150,(object)150,(object)150},
                    {(object)56,(object)0,(object)51,(object)102},
                    {(object)57,(object)51,(object)153,(object)102},
                    {(object)58,(object)0,(object)51,(object)0},
                    {(object)59,(object)51,(object)51,(object)0},
                    {(object)60,(object)153,(object)51,(object)0},
                    {(object)61,(object)153,(object)51,(object)102},
                    {(object)62,(object)51,(object)51,(object)153},
                    {(object)63,(object)51,(object)51,(object)51},
                    {(object)64,(object)0,(object)0,(object)0},
                    {(object)65,(object)255,(object)255,(object)255} };

    /// <summary>
    /// Makes a single pass over the records. depth counts nested BeginOfFile/EndOfFile pairs, and
    /// sheetCount counts substreams finished at depth 0. sheetCount 0 therefore means the workbook
    /// globals, and sheetCount n means the substream of the worksheet at index n-1, which relies on
    /// sheet substreams following the BoundSheet order. Most cases act only at depth 1, so records
    /// inside nested substreams are skipped.
    /// </summary>
    public void ImportWorkbook(RecordStream records)
    {
        int depth = 0, sheetCount = 0;
        string recordName;
        RecordKind kind;
        int stringCount = 0;
        ExcelWorksheet worksheet;
        string[] sharedStrings = null;
        CellFormula pendingFormula;
        int index;
        CommentAnchor anchor;
        // True when the last shared string stored so far is incomplete, so that the next Continue
        // record's first string is appended to it rather than stored as a new entry.
        bool hasPendingTail = false;
        object[] values;
        CellReference cell;
        object value;
        // lastRecordId holds the id of the latest record that is not a Continue; previousRecordId
        // holds the id of the record just before the current one, whatever its kind.
        int lastRecordId = -1, previousRecordId = -1;
        pendingFormula = null;
        // sharedContext exists exactly when ImportFlags.Comments is set; the WorkbookRecord,
        // SharedRecord and Continue cases test the same flag before adding to it.
        if ((this.flags & ImportFlags.Comments) != 0)
        {
            this.document.sharedContext = new RecordCache();
        }
        else
        {
            this.document.sharedContext = null;
        }
        // Resets the palette to the defaults before any Palette record overwrites part of it.
        SpreadsheetImporter.InitPalette(ref palette);
        foreach (BiffRecord record in records)
        {
            recordName = record.GetName();
            // This is the same StringTable id that CreateRecordKinds maps to RecordKind.Continue,
            // so continuation records never change lastRecordId.
            if (recordName != StringTable.Get(401762208))
            {
                lastRecordId = record.GetId();
            }
            // Records with an unknown or null name fall into None, which matches no case, but they
            // still update previousRecordId at the end of the loop.
            if (recordName == null || !recordKinds.TryGetValue(recordName, out kind))
            {
                kind = RecordKind.None;
            }
            switch (kind)
            {
            case RecordKind.BeginOfFile: depth = depth + 1;
            // A new top-level substream after the globals belongs to the worksheet added by the
            // matching BoundSheet. Its recordCache is created here so that the SheetRecord,
            // SheetRecordWithOffset and SharedRecord cases, which are gated by the same flag, have
            // somewhere to store records.
            if ((depth == 1) && (sheetCount > 0))
            {
                worksheet = this.document.Worksheets[sheetCount - 1];
                if ((this.flags & ImportFlags.CellXFProperties) != 0)
                {
                    worksheet.recordCache = new RecordCache();
                }
                else
                {
                    worksheet.recordCache = null;
                }
            }
            break;


            case RecordKind.EndOfFile: depth = depth - 1;
            // The end of a nested substream only unwinds depth; the rest of this case runs once
            // per top-level substream.
            if (depth != 0)
            {
                break;
            }

            // Fonts, styles and the palette are complete at the end of the globals, so their
            // palette indexes become colours here; ResolveColors throws if no font or style was
            // read.
            if (sheetCount == 0)
            {
                this.ResolveColors();
            }

            if ((this.flags & ImportFlags.CellXFProperties) != 0)
            {
                // Anchors are sorted by SortOrder, and the i-th anchor takes the i-th collected
                // text, so the two lists must line up one to one. When the globals end this step
                // is skipped because commentsReady is still false; for every substream the lists
                // are cleared afterwards.
                if (this.commentsReady == true)
                {
                    this.commentAnchors.Sort();
                    for (index = 0; index < this.commentAnchors.Count; index++)
                    {
                        anchor = (CommentAnchor)(this.commentAnchors[index]);
                        this.document.Worksheets[sheetCount - 1].Cells[anchor.Row, anchor.Column].Comment.Text = (string)this.commentTexts[index];
                        this.document.Worksheets[sheetCount - 1].Cells[anchor.Row, anchor.Column].Comment.IsVisible = anchor.IsVisible;
                    }
                }
                this.commentAnchors.Clear();
                this.commentTexts.Clear();
                this.commentsReady = true;
            }
            sheetCount++; break;


            // Every BoundSheet record replaces commentTexts with a fresh list, even when the depth
            // check below skips the rest of the case. Only BoundSheet records in the globals
            // create worksheets, in record order, and that order is how sheet substreams are
            // matched to worksheets.
            case RecordKind.BoundSheet: this.commentTexts = new ArrayList();
            if ((depth != 1) || (sheetCount != 0))
            {
                break;
            }

            string sheetName; sheetName = ((IndexRecord)record).Name.Text;
            worksheet = this.document.Worksheets.Add(sheetName);
            worksheet.sheetFlags = ((IndexRecord)record).Flags;
            break;


            // The table is sized from the record's declared count but filled only with the strings
            // this record carries; entries not yet filled stay null, and stringCount marks where
            // the next Continue record resumes.
            case RecordKind.SharedStrings:
            if ((depth != 1) || (sheetCount != 0))
            {
                break;
            }
            SupbookRecord stringsRecord; stringsRecord = (SupbookRecord)record;
            sharedStrings = new string[stringsRecord.StringCount];
            this.blob = stringsRecord.Content;
            index = 0;
            // The loop stops at the smaller of the strings present and the declared count, so any
            // extra strings are dropped.
            for (; index < this.blob.Strings.Count && index < sharedStrings.Length; index++)
            {
                sharedStrings[index] = ((PaletteOptions)(this.blob.Strings[index])).Text;
            }

            // A non-zero total of run, extension and tail sizes marks the last stored string as
            // incomplete.
            if ((this.blob.RunsSize + this.blob.ExtSize + (long)this.blob.TailSize) > 0)
            {
                hasPendingTail = true;
            }
            stringCount = index; break;


            case RecordKind.Palette: if ((depth != 1) || (sheetCount != 0))
            {
                break;
            }
            this.ReadPalette(record);
            break;


            case RecordKind.Format: if ((depth != 1) || (sheetCount != 0))
            {
                break;
            }
            this.ReadFormat(record);
            break;


            case RecordKind.Font: if ((depth != 1) || (sheetCount != 0))
            {
                break;
            }
            FontFormat font = ReadFont(record);
            this.fonts.Add(font);
            // After the fourth font a null is inserted, so the fifth Font record lands at position
            // 5 and position 4 stays empty. ResolveColors and ReleaseIndexes skip the null, and a
            // style whose font index is 4 gets a null font.
            if (this.fonts.Count != 4)
            {
                break;
            }

            this.fonts.Add(null);
            break;


            case RecordKind.CellXF: if ((depth != 1) || (sheetCount != 0))
            {
                break;
            }
            this.styles.Add(this.ReadCellStyle(record));
            break;


            // This case has no depth check, so the record takes effect wherever it appears.
            case RecordKind.StreamOwned: this.document.isStreamOwned = true;
            break;


            // Only a value of exactly 1, in the globals, switches the document to the 1904 date
            // system; any other value leaves the current setting.
            case RecordKind.DateMode: if ((depth != 1) || (sheetCount != 0) || (((ushort)((FieldRecord)record).GetFields()[0])) != 1)
            {
                break;
            }
            this.document.SetUse1904(true);
            break;


            case RecordKind.WorkbookRecord:

            if ((this.flags & ImportFlags.Comments) == 0)
            {
                break;
            }
            if ((depth != 1) || (sheetCount != 0))
            {
                break;
            }
            this.document.sharedContext.Add((FieldRecord)record);
            break;


            // Runs at any depth. Each Drawing record walks the shape tree in
            // document.preservedData[0] and appends any picture bytes it finds to imageData.
            case RecordKind.Drawing:
            this.CollectImages(record);
            break;


            // Pictures belong to the current worksheet and are ignored in the globals.
            case RecordKind.Picture: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            this.ReadPicture(record, this.document.Worksheets[sheetCount - 1]);
            break;


            // Notes only record anchors; their text arrives separately in Continue records, and
            // the two are joined when the substream ends.
            case RecordKind.Note: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            this.ReadNote(record, this.document.Worksheets[sheetCount - 1]);
            break;


            case RecordKind.DefinedName:

            // Any exception while reading a name is swallowed, so a name that fails to parse loses
            // only that entry and the import goes on.
            try
            {
                this.ReadDefinedName(record);
            }
            catch (System.Exception)
            {

            }

            break;


            // Appends sheet-index entries that ReadDefinedName later uses to turn an extern index
            // into a worksheet position, so these records must come before the DefinedName records
            // that depend on them.
            case RecordKind.ExternSheet: this.ReadSheetIndexes(record);
            break;


            // In the globals these records join sharedContext under ImportFlags.Comments; inside a
            // sheet they join that sheet's recordCache under ImportFlags.CellXFProperties.
            case RecordKind.SharedRecord:
            if (depth != 1)
            {
                break;
            }

            if (sheetCount == 0)
            {
                if ((this.flags & ImportFlags.Comments) == 0)
                {
                    break;
                }
                this.document.sharedContext.Add((FieldRecord)record);
                break;
            }

            if ((this.flags & ImportFlags.CellXFProperties) == 0)
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            worksheet.recordCache.Add((FieldRecord)record);

            break;


            // A Continue record plays one of three roles, chosen in this order: shared-string
            // continuation when Content is non-null, stored workbook context in the globals, or
            // comment text in a sheet.
            case RecordKind.Continue: if (depth != 1)
            {
                break;
            }
            ColumnRecord continueRecord = (ColumnRecord)record;
            this.blob = continueRecord.Content;
            if (this.blob != null)
            {
                index = 0;
                // Carries a split string across records: the last stored string is reopened and
                // this record's first string is appended to it. Example: 10 strings are declared
                // and the SharedStrings record held 6 with a tail, so stringCount is 6. A Continue
                // with 5 strings appends its first to entry 5, writes entries 6 to 9, and leaves
                // stringCount at 5 + 5 = 10.
                if (hasPendingTail && sharedStrings != null && stringCount > 0 && stringCount <= sharedStrings.Length && this.blob.Strings.Count > 0)
                {
                    stringCount--;
                    sharedStrings[stringCount] += ((PaletteOptions)this.blob.Strings[0]).Text;
                    index = 1;
                }
                // Writes after the stringCount entries already filled and stops at the end of the
                // table; with a null table nothing is written.
                for (; index < this.blob.Strings.Count && sharedStrings != null && index + stringCount < sharedStrings.Length; index++)
                {
                    sharedStrings[index + stringCount] = ((PaletteOptions)this.blob.Strings[index]).Text;
                }
                // Here the flag is recomputed from this record alone, so a Continue with no
                // leftover data clears it.
                if ((this.blob.RunsSize + this.blob.ExtSize + (long)this.blob.TailSize) > 0)
                {
                    hasPendingTail = true;
                }
                else
                {
                    hasPendingTail = false;
                }
                // stringCount advances by the number of strings consumed, including the one
                // appended to the previous entry.
                stringCount += index;
                break;
            }
            // Other Continue records in the globals are stored together with lastRecordId, the id
            // of the record they follow.
            if (sheetCount == 0)
            {
                if ((this.flags & ImportFlags.Comments) == 0)
                {
                    break;
                }
                this.document.sharedContext.Add((FieldRecord)record, lastRecordId);
                break;
            }
            // In a sheet, the record is read as comment text only when the record just before it
            // has the id RecordRegistry gives for the looked-up name; otherwise it is dropped.
            if (((this.flags & ImportFlags.CellXFProperties) == 0) || (previousRecordId != RecordRegistry.FindByName(StringTable.Get(401781102)).Id))
            {
                break;
            }
            this.ReadCommentText(record, this.document.Worksheets[sheetCount - 1]);
            break;


            case RecordKind.Protect: if (depth != 1)
            {
                break;
            }
            // A field 0 of 1 means protected; in the globals this sets the workbook flag, and in a
            // sheet it sets the worksheet flag.
            values = ((FieldRecord)record).GetFields();
            bool isProtected = (ushort)values[0] == 1;
            if (sheetCount == 0)
            {
                this.document.Protected = isProtected;
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            worksheet.Protected = isProtected;
            break;


            case RecordKind.ColumnInfo: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            this.ReadColumnInfo(record, this.document.Worksheets[sheetCount - 1]);
            break;


            case RecordKind.Row: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            this.ReadRow(record, this.document.Worksheets[sheetCount - 1]);
            break;


            case RecordKind.MergedCells: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            this.ReadMergedCells(record, this.document.Worksheets[sheetCount - 1]);
            break;


            case RecordKind.WsBool: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            this.ReadWsBool(record, this.document.Worksheets[sheetCount - 1]);
            break;


            // Each branch yields a cell reference and a value, and every branch ends in
            // SetCellValue, which applies the style and date conversion.
            case RecordKind.Label:
            case RecordKind.Blank:
            case RecordKind.LabelSst:
            case RecordKind.Rk:
            case RecordKind.Number:
            case RecordKind.Formula:
            case RecordKind.BoolErr: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            if (kind == RecordKind.LabelSst)
            {
                ColumnInfoRecord sstRecord; sstRecord = (ColumnInfoRecord)record;
                cell = sstRecord.GetCell();
                int stringIndex = (int)sstRecord.GetStringIndex();
                // A missing table or an out-of-range index gives a null value instead of throwing.
                value = (sharedStrings != null && stringIndex >= 0 && stringIndex < sharedStrings.Length) ? sharedStrings[stringIndex] : null;
            }
            else if (kind == RecordKind.Rk)
            {
                DefaultRowHeightRecord rkRecord = (DefaultRowHeightRecord)record;
                cell = rkRecord.Cell;
                // DateConverter.Convert decodes the RK number; whether it becomes a date is
                // decided later in SetCellValue from the cell's style.
                value = DateConverter.Convert(rkRecord.Value);
            }
            else
            {
                values = ((FieldRecord)record).GetFields();
                cell = (CellReference)values[0];
                if (kind == RecordKind.Label)
                {
                    value = ((PaletteOptions)values[1]).Text;
                }
                else if (kind == RecordKind.Number)
                {
                    value = values[1];
                }
                else if (kind == RecordKind.Formula)
                {
                    // Formulas are built only under ImportFlags.CellXFProperties. Each one is also
                    // kept in pendingFormula so that the FormulaContinuation records that follow
                    // can attach to it. Without the flag the cell gets a null value but still gets
                    // its style.
                    if ((this.flags & ImportFlags.CellXFProperties) != 0)
                    {
                        pendingFormula = new CellFormula(this.document.Worksheets[sheetCount - 1], (object[])values[1], (FormulaOptions)values[2], (object[])values[4]);
                        value = pendingFormula;
                    }
                    else
                    {
                        value = null;
                    }
                }
                else if (kind == RecordKind.BoolErr)
                {
                    // Field 2 decides how field 1 is read: zero means a boolean, and any other
                    // value means an error code.
                    if ((byte)values[2] == 0)
                    {
                        value = CellFormula.BooleanValue((byte)values[1]);
                    }
                    else
                    {
                        value = CellFormula.ErrorValue((byte)values[1]);
                    }
                }
                else
                {
                    // Blank records carry only a cell and a style, so the value is null.
                    value = null;
                }
            }
            this.SetCellValue(worksheet, cell.Row, cell.Column, cell.StyleIndex, value);
            break;


            // rkCells interleaves a style index and an RK value for each column. Example: first
            // column 2, last column 4 and six entries give column 2 from entries 0 and 1, column 3
            // from entries 2 and 3, and column 4 from entries 4 and 5; the loop stops early if the
            // array is shorter than the column span.
            case RecordKind.MulRk:
            if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            values = ((FieldRecord)record).GetFields();
            int rkRow = (ushort)values[0];
            ushort rkFirstColumn = (ushort)values[1];
            object[] rkCells = (object[])values[2];
            int rkLastColumn = (ushort)values[3];
            for (int rkColumn = rkFirstColumn; rkColumn <= rkLastColumn && ((rkColumn - rkFirstColumn) * 2) + 1 < rkCells.Length; rkColumn++)
            {
                value = DateConverter.Convert((uint)rkCells[((rkColumn - rkFirstColumn) * 2) + 1]);
                this.SetCellValue(worksheet, rkRow, rkColumn, (ushort)rkCells[(rkColumn - rkFirstColumn) * 2], value);
            }
            break;

            // Only styles are applied here. Unlike SetCellValue, an index of 0 is looked up too,
            // and unknown indexes leave the cell untouched.
            case RecordKind.MulBlank: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            values = ((FieldRecord)record).GetFields();
            ushort blankRow = (ushort)values[0];
            ushort blankFirstColumn = (ushort)values[1];
            object[] blankStyles = (object[])values[2];
            ushort blankLastColumn = (ushort)values[3];
            for (int blankColumn = blankFirstColumn; blankColumn <= blankLastColumn && blankColumn - blankFirstColumn < blankStyles.Length; blankColumn++)
            {
                CellStyle blankStyle = this.GetStyle((ushort)blankStyles[blankColumn - blankFirstColumn]);
                if (blankStyle != null)
                {
                    worksheet.Cells[blankRow, blankColumn].Style = blankStyle;
                }
            }
            break;


            // Stores the view flags that the Pane case later reads through HasViewFlag, so panes
            // depend on this record having come earlier in the substream. A zero zoom keeps the
            // worksheet's existing value.
            case RecordKind.Window2:
            if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            BoundSheetRecord windowRecord; windowRecord = (BoundSheetRecord)record;
            worksheet.viewFlags = windowRecord.ViewFlags;
            worksheet.firstVisibleRow = windowRecord.FirstVisibleRow;
            worksheet.firstVisibleColumn = windowRecord.FirstVisibleColumn;
            int pageBreakZoom; pageBreakZoom = windowRecord.PageBreakZoom;
            int normalZoom; normalZoom = windowRecord.NormalZoom;
            if (pageBreakZoom != 0)
            {
                worksheet.pageBreakZoom = pageBreakZoom;
            }
            if (normalZoom != 0)
            {
                worksheet.normalZoom = normalZoom;
            }
            if ((worksheet.viewFlags & WorksheetViewOptions.SheetSelected) == 0)
            {
                break;
            }
            // When several sheets are marked selected, the last one seen becomes the active
            // worksheet.
            this.document.Worksheets.ActiveWorksheet = this.document.Worksheets[sheetCount - 1];

            break;


            // Fields 0 and 1 are passed as floats for the split, fields 2 and 3 form the top-left
            // cell, and field 4 is cast to PanePosition. Without the Frozen view flag the panes
            // are a plain split; with it, FrozenNoSplit gives Frozen and its absence gives
            // FrozenSplit.
            case RecordKind.Pane: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            values = ((FieldRecord)record).GetFields();
            string topLeftCell; topLeftCell = CellRange.RowColumnToPosition((ushort)values[2], (ushort)values[3]);
            PanesState panesState; panesState = PanesState.Split;
            bool frozen; frozen = worksheet.HasViewFlag(WorksheetViewOptions.Frozen);
            bool frozenNoSplit; frozenNoSplit = worksheet.HasViewFlag(WorksheetViewOptions.FrozenNoSplit);
            if (frozen)
            {
                if (frozenNoSplit)
                {
                    panesState = PanesState.Frozen;
                }
                else
                {
                    panesState = PanesState.FrozenSplit;
                }
            }
            worksheet.SetPanes(new PaneSettings(panesState, (float)(ushort)values[0], (float)(ushort)values[1], topLeftCell, (PanePosition)((ushort)values[4])));

            break;


            case RecordKind.HorizontalPageBreaks:
            case RecordKind.VerticalPageBreaks: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            values = ((FieldRecord)record).GetFields();
            // Both break kinds hand the raw field array to the matching page-break collection's
            // Load method.
            if (kind == RecordKind.HorizontalPageBreaks)
            {
                worksheet.GetHorizontalPageBreaks().Load(values);
            }
            else
            {
                worksheet.GetVerticalPageBreaks().Load(values);
            }

            break;


            case RecordKind.Header: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            PaletteOptions headerText; headerText = ((HeaderRecord)record).Content;
            // A header record without text leaves any existing header alone; the Footer case below
            // does the same for footers.
            if (headerText == null)
            {
                break;
            }
            worksheet.HeadersFooters.Header = headerText.Text;

            break;


            case RecordKind.Footer: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            PaletteOptions footerText; footerText = ((FooterRecord)record).Content;
            if (footerText == null)
            {
                break;
            }
            worksheet.HeadersFooters.Footer = footerText.Text;

            break;


            case RecordKind.Zoom: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            values = ((FieldRecord)record).GetFields();
            // The zoom is field 0 over field 1 as a whole-number percentage: for example, 3 and 4
            // give 100 * 3 / 4 = 75. It goes to the page-break zoom when the sheet shows
            // page-break preview, and to the normal zoom otherwise.
            int zoom; zoom = ((100) * ((ushort)values[0]) / (ushort)values[1]);
            if (worksheet.ViewOptions.ShowInPageBreakPreview)
            {
                worksheet.pageBreakZoom = zoom;
            }
            else
            {
                worksheet.normalZoom = zoom;
            }

            break;


            case RecordKind.Setup: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            values = ((FieldRecord)record).GetFields();
            ExcelPrintOptions printOptions; printOptions = worksheet.PrintOptions;
            printOptions.scale = (ushort)(values[1]);
            printOptions.firstPageNumber = (ushort)(values[2]);
            printOptions.fitWidth = (ushort)(values[3]);
            printOptions.fitHeight = (ushort)(values[4]);
            printOptions.setupOptions = (SetupOptions)(values[5]);
            printOptions.Margins.Header = (double)(values[8]);
            printOptions.Margins.Footer = (double)(values[9]);
            // When SomeNotInitialised is set, paper size, resolutions and copies keep their
            // current values; the scale, page-number, fit, option and margin fields above are
            // copied in every case.
            if ((printOptions.setupOptions & SetupOptions.SomeNotInitialised) != 0)
            {
                break;
            }
            printOptions.paperSize = (ushort)(values[0]);
            printOptions.horizontalResolution = (ushort)(values[6]);
            printOptions.verticalResolution = (ushort)(values[7]);
            printOptions.copies = (ushort)(values[10]);

            break;


            case RecordKind.DefaultColumnWidth: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            ushort defaultWidth; defaultWidth = (ushort)(((FieldRecord)record).GetFields()[0]);
            // The value is stored times 256, so 8 becomes 2048, while the StandardWidth case below
            // stores its value unchanged; both write the same property, so whichever record comes
            // later wins.
            worksheet.DefaultColumnWidth = defaultWidth * 256;

            break;


            case RecordKind.StandardWidth: if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            ushort standardWidth; standardWidth = (ushort)(((FieldRecord)record).GetFields()[0]);
            worksheet.DefaultColumnWidth = standardWidth;

            break;


            // recordCache was created at BeginOfFile under the same flag, so it exists whenever
            // this case reaches a sheet.
            case RecordKind.SheetRecord: if ((this.flags & ImportFlags.CellXFProperties) == 0)
            {
                break;
            }
            if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            worksheet.recordCache.Add((FieldRecord)record);

            break;


            case RecordKind.SheetRecordWithOffset: if ((this.flags & ImportFlags.CellXFProperties) == 0)
            {
                break;
            }
            if ((depth != 1) || (sheetCount <= 0))
            {
                break;
            }
            worksheet = this.document.Worksheets[sheetCount - 1];
            // Same as SheetRecord except for the extra offset argument passed to RecordCache.Add.
            worksheet.recordCache.Add((FieldRecord)record, -11);

            break;


            // Attaches the record to the formula most recently built by the Formula case and
            // reapplies all of that formula's extra records; both cases are gated by the same
            // flag.
            case RecordKind.FormulaContinuation: if (((this.flags & ImportFlags.CellXFProperties) != 0) && (depth == 1)
                && (sheetCount > 0))
            {
                if (pendingFormula.extraRecords == null)
                {
                    pendingFormula.extraRecords = new System.Collections.ArrayList();
                }
                pendingFormula.extraRecords.Add((FieldRecord)record);
                pendingFormula.ApplyExtraRecords();
            }


            break;

            }
            // Set after every record, including unknown ones, so the Continue case can check which
            // record came immediately before it.
            previousRecordId = record.GetId();
        }
        {
            // The first font read supplies the document's default font name and size; with no
            // fonts, the document's defaults stay as they were.
            if (fonts.Count >= 1)
            {
                FontFormat firstFont;
                firstFont = (FontFormat)fonts[0];
                document.DefaultFontName = firstFont.name;
                document.defaultFontSizeTwips = firstFont.size;
            }
            // Palette indexes are dropped only now, after ResolveColors used them at the end of
            // the globals.
            this.ReleaseIndexes();
            document.GetStyleTable().Reset();
        }
    }

    /// <summary>
    /// A style index of 0 applies no style, and an index outside the styles list is ignored as
    /// well. Only when a style is found are non-formula values passed, with that style and the
    /// document's 1904 setting, to CellStyle.ConvertNumericDate before the content is set.
    /// </summary>
    private void SetCellValue(ExcelWorksheet worksheet, int row, int column, int styleIndex, object value)
    {
        ExcelCell cell = worksheet.Cells[row, column];

        CellStyle style = (styleIndex != 0) ? this.GetStyle(styleIndex) : null;
        if (style != null)
        {
            cell.Style = style;

            if (!(value is CellFormula))
            {
                value = CellStyle.ConvertNumericDate(value, style, this.document.GetUse1904());
            }
        }
        cell.SetContent(value);
    }

    /// <summary>
    /// Returns null rather than throwing for any index outside the list, so callers treat unknown
    /// style indexes as having no style.
    /// </summary>
    private CellStyle GetStyle(int styleIndex)
    {
        if (styleIndex < 0 || styleIndex >= this.styles.Count)
        {
            return null;
        }
        return (CellStyle)this.styles[styleIndex];
    }

    /// <summary>
    /// Splits the format into lowercased runs of letters, ignoring text inside double quotes and
    /// square brackets, and returns true if any run is an accepted token. Example: [Red]h:mm skips
    /// Red, yields h and mm, and returns true on the single letter h; "d"0.0 yields no runs and
    /// returns false.
    /// </summary>
    internal static bool IsDateFormat(string format)
    {
        if (format.Length == 0)
        {
            return false;
        }
        bool inQuotes = false;
        bool inWord = false;
        int bracketDepth = 0;
        StringBuilder word = null;
        ArrayList words = new ArrayList();
        char ch;
        string text = format;
        // A quote toggles quoted mode and brackets nest by count; either one ends the current run
        // without joining it, and a colon or any other non-letter ends a run too.
        for (int position = 0; position < text.Length; position++)
        {
            ch = text[position];
            switch (ch)
            {
                case '"':
                inQuotes = !inQuotes;
                inWord = false;
                continue;

                case '[':
                bracketDepth++;
                inWord = false;
                continue;

                case ']':
                bracketDepth--;
                inWord = false;
                continue;
            }
            if ((!inQuotes) && (bracketDepth == 0))
            {
                if (Char.IsLetter(ch))
                {
                    if (!inWord)
                    {
                        inWord = true;
                        if (word != null)
                        {
                            words.Add(word.ToString().ToLower());
                        }
                        word = new StringBuilder();
                    }
                    word.Append(ch);
                }
                else
                {
                    inWord = false;
                }
            }
        }

        // The final run has no following character to close it, so it is added here.
        if (word != null)
            words.Add(word.ToString().ToLower());

        foreach (string token in words)
        {
            if (token == null)
            {
                continue;
            }
            // The single letters d, h, m and s match directly; tokens of two to five letters are
            // compared with fixed StringTable strings, and tokens of any other length never match.
            switch (token.Length)
            {
                case 1:
                    switch (token[0])
                    {
                        case 'd':
                        case 'h':
                        case 'm':
                        case 's':
                            return true;
                    }
                    break;

                case 2:
                    if (token == StringTable.Get(401679926) || token == StringTable.Get(401701580)
                        || token == StringTable.Get(401780240) || token == StringTable.Get(401780249)
                        || token == StringTable.Get(401839236))
                    {
                        return true;
                    }
                    break;

                case 3:
                    if (token == StringTable.Get(401780262) || token == StringTable.Get(401780268))
                    {
                        return true;
                    }
                    break;

                case 4:
                    if (token == StringTable.Get(401780282) || token == StringTable.Get(401780417)
                        || token == StringTable.Get(401780428))
                    {
                        return true;
                    }
                    break;

                case 5:
                    if (token == StringTable.Get(401780443))
                    {
                        return true;
                    }
                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// The outline level is bits 8 to 10 of the options; the style index goes through GetStyle, so
    /// an unknown index passes a null style.
    /// </summary>
    private void ReadColumnInfo(BiffRecord record, ExcelWorksheet worksheet)
    {
        object[] fields;
        fields = ((FieldRecord)record).GetFields();
        ushort firstColumn = (ushort)fields[0];
        ushort lastColumn = (ushort)fields[1];
        ushort width = (ushort)fields[2];
        ushort styleIndex = (ushort)fields[3];
        ColumnInfoOptions options = (ColumnInfoOptions)fields[4];
        int outlineLevel = ((ushort)options >> 8) & 7;
        bool collapsed = (options & ColumnInfoOptions.Collapsed) != 0;
        bool hidden = (options & ColumnInfoOptions.Hidden) != 0;
        CellStyle style = this.GetStyle(styleIndex);
        worksheet.Columns.ApplyColumnInfo(firstColumn, lastColumn, 255, true, width, outlineLevel, collapsed, hidden, style);
    }

    /// <summary>
    /// The row's style is applied only when the GhostDirty option is set. The outline level is the
    /// low three option bits, and the height drops bit 15, so a raw 0x8120 gives 288.
    /// </summary>
    private void ReadRow(BiffRecord record, ExcelWorksheet worksheet)
    {
        FontRecord rowRecord = (FontRecord)record;
        RowOptions options = rowRecord.GetOptions();
        CellStyle style;
        int outlineLevel = (ushort)options & 7;
        bool collapsed = (options & RowOptions.Collapsed) != 0;
        bool hidden = (options & RowOptions.Hidden) != 0;
        style = null;
        if ((options & RowOptions.GhostDirty) != 0)
        {
            style = this.GetStyle(rowRecord.GetStyleIndex());
        }
        ushort height = (ushort)(rowRecord.GetHeight() & 32767);
        worksheet.Rows[rowRecord.GetRowIndex()].ApplyRowInfo(true, height, outlineLevel, collapsed, hidden, style);
    }

    /// <summary>
    /// Each range takes four values in the order first row, last row, first column, last column,
    /// and count says how many ranges there are; GetSubrange takes them in row, column, row, column
    /// order instead.
    /// </summary>
    private void ReadMergedCells(BiffRecord record, ExcelWorksheet worksheet)
    {
        object[] fields; fields = ((ExternNameRecord)record).GetFields();
        ushort count; count = (ushort)fields[0];
        object[] ranges; ranges = (object[])fields[1];
        for (int rangeIndex = 0; rangeIndex < count; rangeIndex++)
        {
            ushort firstRow; firstRow = (ushort)ranges[4 * rangeIndex + 0];
            ushort lastRow; lastRow = (ushort)ranges[4 * rangeIndex + 1];
            ushort firstColumn; firstColumn = (ushort)ranges[4 * rangeIndex + 2];
            ushort lastColumn; lastColumn = (ushort)ranges[4 * rangeIndex + 3];

            worksheet.Cells.GetSubrange(firstRow, firstColumn, lastRow, lastColumn).Merged = true;
        }
    }

    private void ReadWsBool(BiffRecord record, ExcelWorksheet worksheet)
    {
        object[] fields; fields = ((FieldRecord)record).GetFields();
        worksheet.ApplyWsBool((WSBoolOptions)fields[0]);
    }

    /// <summary>
    /// Each colour takes four array entries, of which the first three are red, green and blue.
    /// Custom colours start at slot 8, which leaves slots 0 to 7 at their defaults; the loop stops
    /// at the record's count, the palette end (at most 58 colours for the 66-slot default palette)
    /// or the array end.
    /// </summary>
    private void ReadPalette(BiffRecord record)
    {
        object[] fields; fields = ((CodepageRecord)record).GetFields();
        int count; count = (ushort)fields[0];
        object[] colors; colors = (object[])fields[1];
        for (int colorIndex = 0; colorIndex < count && 8 + colorIndex < palette.Length && colorIndex * 4 + 2 < colors.Length; colorIndex++)
        {
            int offset; offset = colorIndex * 4;
            byte red = (byte)colors[offset + 0];
            byte green = (byte)colors[offset + 1];
            byte blue = (byte)colors[offset + 2];
            palette[8 + colorIndex] = new SKColor(red, green, blue);
        }
    }

    /// <summary>
    /// Allocates a new array sized by the table's row count and places each row at the index in its
    /// first column; the ref parameter hands the new array back to the caller.
    /// </summary>
    internal static void InitPalette(ref SKColor[] colors)
    {
        int count; count = defaultPalette.GetLength(0);
        colors = new SKColor[count];
        for (int row = 0; row < count; row++)
        {
            int colorIndex; colorIndex = (int)defaultPalette[row, 0];
            int red; red = (int)defaultPalette[row, 1];
            int green; green = (int)defaultPalette[row, 2];
            int blue; blue = (int)defaultPalette[row, 3];
            colors[colorIndex] = new SKColor((byte)red, (byte)green, (byte)blue);
        }
    }

    private void ReadFormat(BiffRecord record)
    {
        object[] fields; fields = ((FieldRecord)record).GetFields();
        int formatIndex; formatIndex = (ushort)fields[0];
        string formatString; formatString = ((PaletteOptions)fields[1]).Text;
        formats.Add(formatIndex, formatString);
    }

    /// <summary>
    /// Entries from all ExternSheet records are appended in order, so a position in this list is
    /// the extern index that ReadDefinedName looks up.
    /// </summary>
    private void ReadSheetIndexes(BiffRecord record)
    {
        foreach (object entry in (object[])((FieldRecord)record).GetFields()[1])
        {
            ushort sheetIndex; sheetIndex = ((SheetOptions)entry).GetIndex();
            document.Worksheets.GetSheetIndexes().Add(sheetIndex);
        }
    }

    /// <summary>
    /// The first data byte chooses the encoding for the bytes after it: bit 0 set means
    /// Encoding.Unicode (UTF-16 little-endian), and otherwise code page 28591 (Latin-1) is used. A
    /// record of one byte or less adds no text.
    /// </summary>
    private void ReadCommentText(BiffRecord record, ExcelWorksheet worksheet)
    {
        FieldRecord textRecord; textRecord = (FieldRecord)record;
        if ((((BiffRecord)textRecord).GetData().Length - 1) > 0)
        {
            string text = ((((BiffRecord)textRecord).GetData()[0] & 1) != 0 ? System.Text.Encoding.Unicode : System.Text.Encoding.GetEncoding(28591)).GetString(((BiffRecord)textRecord).GetData(), 1, ((BiffRecord)textRecord).GetData().Length - 1);
            this.commentTexts.Add(text);
        }
    }

    /// <summary>
    /// A field 2 of 2 marks the comment visible; field 3 is the sort order used to pair anchors
    /// with texts.
    /// </summary>
    private void ReadNote(BiffRecord record, ExcelWorksheet worksheet)
    {
        object[] fields;
        fields = ((FieldRecord)record).GetFields();
        this.commentAnchors.Add(new CommentAnchor((ushort)fields[0], (ushort)fields[1], ((ushort)fields[2] == 2), (ushort)fields[3]));
    }

    /// <summary>
    /// Walks the first preserved item as a shape tree; if it is not a ShapeGroup, the cast yields
    /// null, which is passed on.
    /// </summary>
    private void CollectImages(BiffRecord record)
    {
        ShapeGroup group = this.document.preservedData[0] as ShapeGroup;

        this.CollectImageData((DrawingShape)group);
    }

    /// <summary>
    /// Takes the bounds of the first anchored shape it finds, then the next unused image. Once
    /// every image has been placed, later pictures reuse the last one: with 2 images, an imageIndex
    /// of 2 gives 2 + 1 &gt; 2 and is clamped to 1. An image that fails to decode returns without
    /// advancing imageIndex, while empty bounds skip placing the picture but still advance it.
    /// </summary>
    private void ReadPicture(BiffRecord record, ExcelWorksheet worksheet)
    {
        object[] fields; fields = ((FieldRecord)record).GetFields();
        ShapeGroup group = fields[0] as ShapeGroup;
        SKRect bounds = this.GetShapeBounds((DrawingShape)group);
        if (this.imageData.Count == 0)
        {
            return;
        }

        this.imageIndex = this.imageIndex + 1 > this.imageData.Count ? this.imageData.Count - 1 : this.imageIndex;

        SKBitmap bitmap; bitmap = SKBitmap.Decode(imageData[imageIndex] as byte[]);
        if (bitmap == null)
        {
            return;
        }

        // The bitmap is re-encoded as PNG so that Drawings.Add receives PNG data whatever format
        // it was decoded from.
        if (bounds != SKRect.Empty)
        {
            MemoryStream stream; stream = new MemoryStream();
            bitmap.Encode(stream, SKEncodedImageFormat.Png, 100);
            stream.Position = 0;
            worksheet.Drawings.Add(stream, new PrivovanSoft.Excel.Drawing.Rectangle(bounds.Left, bounds.Top, bounds.Width, bounds.Height), ExcelPictureFormat.Png);
        }
        this.imageIndex++;
    }

    /// <summary>
    /// Depth-first search for the first non-empty bounds from an AnchoredShape; a group stops at
    /// the first child that yields bounds, and any other shape type gives Empty.
    /// </summary>
    private SkiaSharp.SKRect GetShapeBounds(DrawingShape shape)
    {
        SkiaSharp.SKRect bounds; bounds = SkiaSharp.SKRect.Empty;
        if (shape is ShapeGroup)
        {
            ShapeGroup group; group = shape as ShapeGroup;
            for (int childIndex = 0; childIndex < group.GetShapes().Count; childIndex++)
            {
                bounds = this.GetShapeBounds(group.GetShapes()[childIndex] as DrawingShape);
                if (bounds != SkiaSharp.SKRect.Empty)
                {
                    break;
                }
            }
        }
        else if (shape is AnchoredShape)
        {
            bounds = (shape as AnchoredShape).GetBounds();
            // A rectangle with negative height has its top and bottom swapped, so top 50 and
            // bottom 10 become top 10 and bottom 50.
            if (bounds.Height < 0f)
            {
                bounds = new SkiaSharp.SKRect(bounds.Left, bounds.Bottom, bounds.Right, bounds.Top);
            }
        }
        return bounds;
    }

    /// <summary>
    /// Recursive walk that adds every BinaryDataRecord leaf with content; imageData and imageKinds
    /// grow together, so their positions match.
    /// </summary>
    private void CollectImageData(DrawingShape shape)
    {
        if (shape is ShapeGroup)
        {
            ShapeGroup group; group = (ShapeGroup)shape;
            for (int childIndex = 0; childIndex < group.GetShapes().Count; childIndex++)
            {
                this.CollectImageData(group.GetShapes()[childIndex] as DrawingShape);
            }
        }
        else
        {
            if (shape is BinaryDataRecord)
            {
                BinaryDataRecord dataRecord = (BinaryDataRecord)shape;
                if (dataRecord.GetContent() != null)
                {
                    imageData.Add(dataRecord.GetContent().GetData());
                    imageKinds.Add(dataRecord.GetKind());
                }
            }
        }
    }

    /// <summary>
    /// Only names whose formula starts with a 3D reference or 3D area token are turned into ranges;
    /// any other name adds a null placeholder and a load warning. An empty formula returns
    /// silently, and an unparsed area token or a sheet index that is ushort.MaxValue or past the
    /// last worksheet returns with a warning but no placeholder.
    /// </summary>
    private void ReadDefinedName(BiffRecord record)
    {
        object[] fields; fields = ((FieldRecord)record).GetFields();
        string name;
        AreaToken3D areaToken;
        ExcelWorksheet worksheet;
        RefToken3D refToken;
        byte[] formulaBytes;
        ushort sheetIndex;
        object[] options; options = (object[])fields[0];
        formulaBytes = ArrayHelper.ToBytes((object[])fields[5]);
        if (formulaBytes.Length == 0)
        {
            return;
        }
        // Only the first formula byte is checked to choose a path; TokenFactory then parses the
        // token starting at offset 0, while worksheet is still null.
        byte tokenId; tokenId = formulaBytes[0];
        CellRange range = null;
        worksheet = null;
        if (RefToken3D.IsMatch(tokenId) || AreaToken3D.IsMatch(tokenId))
        {
            CodeBase token; token = TokenFactory.Create(worksheet, formulaBytes, 0);
            refToken = token as RefToken3D;
            ushort externIndex, firstRow, firstColumn, lastRow, lastColumn;
            if (refToken != null)
            {
                externIndex = refToken.GetSheetIndex();
                lastRow = firstRow = ((ReferenceChars)refToken).GetRow();
                byte column; column = refToken.GetColumn();
                firstColumn = column;
                lastColumn = column;
            }
            else
            {
                areaToken = token as AreaToken3D;
                if (areaToken == null)
                {
                    this.ReportUnsupported();
                    return;
                }
                externIndex = areaToken.GetSheetIndex();
                firstRow = ((TokenClassifier)areaToken).GetFirstRow();
                firstColumn = areaToken.GetFirstColumn();
                lastRow = areaToken.GetLastRow();
                lastColumn = areaToken.GetLastColumn();
            }
            // The extern index is looked up in the list filled by ReadSheetIndexes to reach a
            // worksheet position.
            sheetIndex = (ushort)this.document.Worksheets.GetSheetIndexes()[externIndex];
            if ((sheetIndex == ushort.MaxValue) || (sheetIndex >= this.document.Worksheets.Count))
            {
                this.ReportUnsupported();
                return;

            }
            worksheet = this.document.Worksheets[sheetIndex];
            range = new CellRange(worksheet, firstRow, firstColumn, lastRow, lastColumn);

            bool isGlobal; isGlobal = false;
            // A field 3 of zero marks the name as workbook-wide.
            if ((ushort)fields[3] == 0)
            {
                isGlobal = true;
            }

            name = ((ArrayOptions)fields[4]).Text;
            // When bit 0x20 of the first option byte is set, the name is accepted only if it is
            // the single character U+0006 or U+0007, each renamed to a fixed StringTable string;
            // any other such name adds a null placeholder and is not registered with the
            // worksheet.
            if ((((byte)options[0]) & 32) != 0)
            {
                if (name == '\u0006'.ToString())
                {
                    name = StringTable.Get(401780455);
                }
                else
                {
                    if (name == '\u0007'.ToString())
                    {
                        name = StringTable.Get(401780478);
                    }
                    else
                    {
                        this.AddDefinedName(null);
                        return;
                    }
                }
            }
            this.AddDefinedName(name);
            // Stored on the worksheet that owns the range, with isGlobal recording the scope.
            worksheet.GetDefinedNames().Add(options, name, range, isGlobal);

            return;
        }
        this.AddDefinedName(null);
        this.ReportUnsupported();
    }

    /// <summary>
    /// Creates the collection's list on first use; null entries are kept as placeholders next to
    /// real names.
    /// </summary>
    private void AddDefinedName(string name)
    {
        ExcelWorksheetCollection worksheets; worksheets = document.Worksheets;
        if (worksheets.definedNames == null)
        {
            worksheets.definedNames = new List<string>();
        }
        worksheets.definedNames.Add(name);

    }

    private void ReportUnsupported()
    {
        ExcelDocument.AddLoadWarning(this.document, this.sourceName, LoadWarningKind.Unsupported, StringTable.Get(401780375));
    }

    /// <summary>
    /// Builds a FontFormat from fields 0 to 6; colorIndex stays a palette index until ResolveColors
    /// turns it into font.color at the end of the globals.
    /// </summary>
    private FontFormat ReadFont(BiffRecord record)
    {
        object[] fields; fields = ((FieldRecord)record).GetFields();
        FontFormat font = new FontFormat((string)null, -1);
        font.size = (ushort)fields[0];
        FontOptions options; options = (FontOptions)fields[1];
        if ((options & FontOptions.Italic) != 0)
        {
            font.italic = true;
        }
        if ((options & FontOptions.Strikeout) != 0)
        {
            font.strikeout = true;
        }
        font.colorIndex = (ushort)fields[2];
        font.weight = (ushort)fields[3];
        font.scriptPosition = (ScriptPosition)(ushort)fields[4];
        font.underline = (UnderlineStyle)(byte)fields[5];
        font.name = ((ColorOptions)fields[6]).Text;
        return font;

    }

    /// <summary>
    /// Decodes one CellXF record into a new CellStyle and stores palette indexes in format.indexes
    /// for ResolveColors to convert later. Throws unless at least one Font and one Format record
    /// came first.
    /// </summary>
    private CellStyle ReadCellStyle(BiffRecord record)
    {
        if (this.fonts.Count == 0 || this.formats.Count == 0)
        {
            throw new System.Exception(StringTable.Get(401780482));
        }
        CellFormatInfo format;
        int rotation;
        object[] fields; fields = ((FieldRecord)record).GetFields();

        CellStyle style = new CellStyle(this.document);
        format = style.GetStyleData();
        format.indexes = new StyleIndexes();

        int fontIndex; fontIndex = (ushort)fields[0];
        // A font index of 4 picks the null placeholder, and an index past the end of the list
        // makes ArrayList throw.
        format.font = (FontFormat)this.fonts[fontIndex];
        format.indexes.formatIndex = (ushort)fields[1];
        format.formatString = (string)this.formats[format.indexes.formatIndex];
        XFOptions1 options; options = (XFOptions1)fields[2];
        if ((options & XFOptions1.CellLocked) != 0)
        {
            format.locked = true;
        }
        else
        {
            format.locked = false;
        }
        if ((options & XFOptions1.FormulaHidden) != 0)
        {
            format.formulaHidden = true;
        }

        // In the alignment byte, bits 0 to 2 hold the horizontal alignment, bit 3 wrap text, and
        // bits 4 to 7 the vertical alignment.
        byte alignment; alignment = (byte)fields[3];
        format.verticalAlignment = (VerticalAlignmentStyle)(alignment >> 4);
        if ((alignment & 8) != 0)
        {
            format.wrapText = true;
        }
        format.horizontalAlignment = (HorizontalAlignmentStyle)(alignment & 7);

        rotation = (byte)fields[4];
        // Values 91 to 180 become negative angles, so 135 gives 90 - 135 = -45; values 0 to 90 and
        // values above 180 are kept unchanged.
        if (rotation > 90 && rotation <= 180)
        {
            format.rotation = 90 - rotation;
        }
        else
        {
            format.rotation = rotation;
        }
        CellAlignmentOptions alignmentOptions; alignmentOptions = (CellAlignmentOptions)fields[5];
        format.indent = (ushort)alignmentOptions & 15;
        if ((alignmentOptions & CellAlignmentOptions.ShrinkToFit) != 0)
        {
            format.shrinkToFit = true;
        }

        // Holds four 4-bit line styles, lowest first: left, right, top, bottom. Example: 0x1021
        // gives left 1, right 2, top 0 and bottom 1.
        ushort borderStyles; borderStyles = (ushort)fields[6];
        style.Borders[SingleBorder.Left].LineStyle = (LineStyle)(borderStyles & 15);
        borderStyles >>= 4;
        style.Borders[SingleBorder.Right].LineStyle = (LineStyle)(borderStyles & 15);
        borderStyles >>= 4;
        style.Borders[SingleBorder.Top].LineStyle = (LineStyle)(borderStyles & 15);
        borderStyles >>= 4;
        style.Borders[SingleBorder.Bottom].LineStyle = (LineStyle)(borderStyles & 15);

        // Bits 15 and 14 add the two diagonal flags; bits 0 to 5 hold the colour index for slot 2
        // (left) and bits 7 to 12 the one for slot 3 (right), which is how ResolveColors reads
        // them.
        ushort borderColors; borderColors = (ushort)fields[7];
        if ((borderColors & 32768) != 0)
        {
            format.borders |= MultipleBorders.DiagonalUp;
        }
        if ((borderColors & 16384) != 0)
        {
            format.borders |= MultipleBorders.DiagonalDown;
        }

        format.indexes.borderColors[2] = (borderColors & 63);
        borderColors >>= 7;
        format.indexes.borderColors[3] = (borderColors & 63);

        // Holds seven-bit colour indexes: bits 0 to 6 go to slot 0 (top), bits 7 to 13 to slot 1
        // (bottom), and bits 14 to 20 to slot 4, which ResolveColors writes to lineColors[4].
        // After those, bits 21 to 24 give lineStyles[4], and bits 26 to 31 give the fill pattern.
        uint fillData; fillData = (uint)fields[8];
        format.indexes.borderColors[0] = (int)(fillData & 127);
        fillData >>= 7;
        format.indexes.borderColors[1] = (int)(fillData & 127);
        fillData >>= 7;
        format.indexes.borderColors[4] = (int)(fillData & 127);
        fillData >>= 7;
        format.lineStyles[4] = (LineStyle)(int)(fillData & 15);
        fillData >>= 5;
        format.fillPattern = (FillPattern)(int)(fillData & 63);

        // Bits 0 to 6 are the pattern colour index and bits 7 to 13 the background colour index.
        ushort fillColors; fillColors = (ushort)fields[9];
        format.indexes.patternColorIndex = fillColors & 127;
        fillColors >>= 7;
        format.indexes.backColorIndex = fillColors & 127;

        // Every style read this way gets the Outside border flag added and all change flags set,
        // whatever the record held.
        format.borders |= MultipleBorders.Outside;
        style.changedFlags = CellFormatInfo.ChangeFlags.All;

        return style;
    }

    /// <summary>
    /// Runs at the end of the globals, after all Palette records, and converts the stored indexes
    /// of every font and style into SKColor values through GetColor; throws if fonts or styles is
    /// empty.
    /// </summary>
    private void ResolveColors()
    {
        if (this.fonts.Count == 0 || this.styles.Count == 0)
        {
            throw new System.Exception(StringTable.Get(401780532));
        }

        foreach (FontFormat font in this.fonts)
        {
            if (font != null)
            {
                font.color = this.GetColor(font.colorIndex);
            }
        }
        foreach (CellStyle style in this.styles)
        {
            CellFormatInfo format; format = style.GetStyleData();
            // Slots 2 and 3 come from the border-colour field, and slots 0, 1 and 4 from the fill
            // field, matching where ReadCellStyle put them.
            style.Borders[SingleBorder.Right].LineColor = this.GetColor(format.indexes.borderColors[3]);
            style.Borders[SingleBorder.Left].LineColor = this.GetColor(format.indexes.borderColors[2]);
            style.Borders[SingleBorder.Bottom].LineColor = this.GetColor(format.indexes.borderColors[1]);
            style.Borders[SingleBorder.Top].LineColor = this.GetColor(format.indexes.borderColors[0]);
            format.lineColors[4] = this.GetColor(format.indexes.borderColors[4]);
            format.fillBackColor = this.GetColor(format.indexes.backColorIndex);
            format.fillPatternColor = this.GetColor(format.indexes.patternColorIndex);
        }
    }

    /// <summary>
    /// Indexes past the end of the palette fall back to slot 0, so index 127 with a 66-slot palette
    /// returns palette[0].
    /// </summary>
    private SKColor GetColor(int colorIndex)
    {
        if (colorIndex > (this.palette.Length - 1))
        {
            colorIndex = 0;
        }
        return this.palette[colorIndex];
    }

    /// <summary>
    /// Clears the stored palette indexes after the import: each font's colorIndex becomes -1 and
    /// each style loses its StyleIndexes object.
    /// </summary>
    private void ReleaseIndexes()
    {
        foreach (FontFormat font in this.fonts)
        {
            if (font != null)
            {
                font.colorIndex = -1;
            }
        }
        foreach (CellStyle style in this.styles)
        {
            style.GetStyleData().indexes = null;
        }
    }

}
