/*
 * Turns a stream of binary spreadsheet records into a populated Workbook. ReadRecords walks the
 * records once and dispatches on each record's decoded name, while the private Read helpers decode
 * single records into sheets, cells, fonts, cell formats, names, notes and pictures. The stream is
 * read as nested blocks. The first top-level block carries workbook-wide data such as the sheet
 * list, shared strings, palette, fonts, number formats and cell formats, and each later top-level
 * block fills the sheet created for it, in order. Font and format palette indexes become colors
 * only when that first block closes, and the indexes are dropped after the last record.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Holds the state of one read. The font, format, image, note and number-format collections are
/// filled while ReadRecords runs and are not reset when it starts.
/// </summary>
internal sealed class SheetReader
{
    /// <summary>
    /// Position and sort key for one note, built by ReadNote. The notes list is sorted by this key
    /// so that the i-th note lines up with the i-th collected note text.
    /// </summary>
    private struct CellOrder : IComparable
    {
        /// <summary>
        /// Sort key taken from the note record's fourth value; it is the only field CompareTo looks
        /// at.
        /// </summary>
        internal int Order;
        internal int Row;
        internal int Column;
        /// <summary>
        /// True when the note record's third value equals 2; ReadRecords passes it to the comment's
        /// SetVisible.
        /// </summary>
        internal bool Shared;

        /// <summary>
        /// Widens the ushort record values to int so they can be passed straight to GetCell.
        /// </summary>
        public CellOrder(ushort row, ushort column, bool shared, ushort order)
        {
            this.Order = (int)order;
            this.Row = (int)row;
            this.Column = (int)column;
            this.Shared = shared;
        }

        /// <summary>
        /// Only Order is compared, so notes with equal Order end up in no defined relative order
        /// after ArrayList.Sort. Comparing with anything other than a boxed CellOrder throws
        /// InvalidCastException at the unboxing cast.
        /// </summary>
        public int CompareTo(Object obj)
        {
            CellOrder other = (CellOrder)obj;
            return this.Order.CompareTo(other.Order);
        }
    }

    private Workbook workbook;
    private StringTableBlock stringBlock;
    /// <summary>
    /// Color table rebuilt from defaultPalette at the start of ReadRecords and partly overwritten
    /// from slot 8 onward by ReadPalette. GetColor reads it when ResolveColors runs.
    /// </summary>
    private SkiaSharp.SKColor[] palette;
    private LoadOptions options;
    /// <summary>
    /// Starts false and becomes true when the first top-level block closes with
    /// PreserveSheetRecords set. As a result, sorted notes are written to cells only when a sheet
    /// block closes.
    /// </summary>
    private bool applyNotes;
    private string sourceName;
    /// <summary>
    /// Position in images of the picture the next drawing record uses; ReadDrawing advances it
    /// after each successfully decoded bitmap.
    /// </summary>
    private int imageIndex;
    /// <summary>
    /// Number format strings keyed by id, filled by ReadFormat and looked up by ReadCellFormat; the
    /// format records must therefore precede the cell format records.
    /// </summary>
    private NumberFormatTable numberFormats = new NumberFormatTable(true);
    /// <summary>
    /// FontInfo objects in record order, with a null inserted after the fourth. Font indexes taken
    /// from cell format records therefore skip position 4: the fifth font read sits at index 5.
    /// </summary>
    private ArrayList fonts = new ArrayList();
    /// <summary>
    /// CellFormat objects in record order. Cell, row, column and format-run records refer to them
    /// by position.
    /// </summary>
    private ArrayList formats = new ArrayList();
    /// <summary>
    /// Raw picture bytes collected depth-first from the drawing group; imageInfos keeps the
    /// matching info at the same position.
    /// </summary>
    private ArrayList images = new ArrayList();
    private ArrayList imageInfos = new ArrayList();
    /// <summary>
    /// Note texts in the order their records arrive. When a sheet block closes they are paired by
    /// position with the sorted notes.
    /// </summary>
    private ArrayList noteTexts = new ArrayList();
    private ArrayList notes = new ArrayList();
    /// <summary>
    /// Only stores its arguments; all reading happens in ReadRecords.
    /// </summary>
    public SheetReader(Workbook workbook, LoadOptions options, string sourceName)
    {
        this.workbook = workbook;
        this.options = options;
        this.sourceName = sourceName;
    }
    /// <summary>
    /// Sixty-six rows of slot, red, green, blue. Column 0 is the slot BuildPalette writes, and in
    /// every row here it equals the row's position. ReadPalette overwrites from slot 8 onward, so
    /// slots 0 to 7 always keep these values.
    /// </summary>
    internal static object[,] defaultPalette = new object[,] 
	{
                    //index,    Red,        Grean,      Blue
		{0,		0,		0,		0}		,       //Color Black
		{1,		255,	255,	255}	,       //White
		{2,		255,	0,		0}		,       //Red
		{3,		0,		255,	0}		,        //Grean
		{4,		0,		0,		255}	,       //Blue
		{5,		255,	255,	0}		,       //Red + Grean
		{6,		255,	0,		255}	,       //Red + Blue
		{7,		0,		255,	255}	,       //Grean + Blue
		{8,		0,		0,		0}		,       //Color Black
		{9,		255,	255,	255}	,       //White
		{10,		255,	0,		0}		,       //Red
		{11,		0,		255,	0}		,       //Grean
		{12,		0,		0,		255}	,       //Blue
		{13,		255,	255,	0}		,       //Red + Grean
		{14,		255,	0,		255}	,       //Red + Blue
		{15,		0,		255,	255}	,       //Grean + Blue
		{16,		128,	0,		0}		,       //dark Red
		{17,		0,		128,	0}		,       //dark Grean
		{18,		0,		0,		128}	,       //dark Blue
		{19,		128,	128,	0}		,       //Dark Yellow 
		{20,		128,	0,		128}	,       //Dark Purpe
		{21,		0,		128,	128}	,       //Dark CYAN
		{22,		192,	192,	192}	,       //Gray
		{23,		128,	128,	128}	,       //Dark Gray
		{24,	153	,153		,255}	,       //Light Blue
		{25,	153	,51		,102}	,       //Medium dark purple
		{26,	255	,255		,204}	,       //Light yellow
		{27,	204	,255		,255}	,
		{28,	102	,0		,102}	,       //Purple
		{29,	255	,128		,128}	,       //light pink
		{30,	0	,102		,204}	,       //cornflower blue
		{31,	204	,204		,255}	,       //light periwinkle
		{32,	0	,0		,128}	,       //dark blue
		{33,	255	,0		,255}	,       //bright pink
		{34,	255	,255		,0}	,       //Yellow
		{35,	0	,255		,255}	,       //Light blue(cyan)
		{36,	128	,0		,128}	,       //dark purple
		{37,	128	,0		,0}	,       //dark red
		{38,	0	,128		,128}	,
		{39,	0	,0		,255}	,
		{40,	0	,204		,255}	,      //bright blue 
		{41,	204	,255		,255}	,      //lightblue
		{42,	204	,255		,204}	,       //light green
		{43,	255	,255		,153}	,       //light yellow
		{44,	153	,204		,255}	,       //light blue
		{45,	255	,153		,204}	,      //pink
		{46,	204	,153		,255}	,     //light purple
		{47,	255	,204		,153}	,      //peach 
		{48,	51	,102		,255}	,      //blue
		{49,	51	,204		,204}	,      //bluish green
		{50,	153	,204		,0}	,      //yellow green
		{51,	255	,204		,0}	,      //Goldish Yellow
		{52,	255	,153		,0}	,
		{53,	255	,102		,0}	,
		{54,	102	,102		,153}	,     //Blue Gray
		{55	,150,	150		,150}	,
		{56,	0	,51		,102}	,
		{57,	51	,153		,102}	,
		{58,	0	,51		,0}	,
		{59,	51	,51		,0}	,
		{60,	153	,51		,0}	,
		{61	,153,	51		,102}	,
		{62,	51	,51		,153}	,
		{63,	51	,51		,51}	,
		{64 ,	 0, 	 0, 	 0}	,       //Foreground
		{65 , 	 255, 	 255, 	 255}		//Backgroun

    };
    /// <summary>
    /// Single pass over the stream that keeps block depth and section count as it goes. Records are
    /// acted on mostly at depth 1. In section 0 they feed workbook-wide lists, and in section N
    /// they feed sheet N - 1. The order matters: sheets must be added by their records in section 0
    /// before any sheet section refers to them, and fonts, number formats and formats must exist
    /// before ResolveColors runs at the close of section 0.
    /// </summary>
    public void ReadRecords(RecordStream stream)
    {
        string name;
        int section;
        object[] values;
        SheetData sheet;
        // Count of currently open blocks; nested blocks push it to 2 or more, and most branches
        // then ignore their records.
        int depth = 0;
        // Count of closed top-level blocks. 0 is the workbook-wide block; a value N above 0
        // selects the sheet at index N - 1.
        section = 0;
        int index;
        PageSetup pageSetup;
        object value;
        CellPosition position;
        // Number of sharedStrings slots filled so far. A string still waiting for its continuation
        // counts as filled.
        int stringCount = 0;
        // Stays null until a shared string table record is read in section 0; label cells then
        // resolve to null.
        string[] sharedStrings = null;
        Formula formula;
        CellOrder note;
        Window2Record window;
        // True when the last string block ended in the middle of a string, so the next
        // continuation's first string must be appended to it instead of taking a new slot.
        bool pendingString = false;
        bool isProtected;
        PrivovanSoft.Excel.PanesState panesState;
        // lastCode tracks the last record that is not a continuation; previousCode tracks the
        // record directly before the current one, continuations included.
        int lastCode = -1;
        int previousCode = -1;
        // Most recent Formula built from a formula cell. Records in the formula-follower group are
        // attached to it.
        formula = null;
        // When PreserveWorkbookRecords is off, workbook.Records is null, and every later Add to it
        // is guarded by the same flag.
        if ((this.options & LoadOptions.PreserveWorkbookRecords) != 0)
        {
            this.workbook.Records = new RecordStore();
        }
        else
        {
            this.workbook.Records = null;
        }
        // Resets the palette to the defaults before any palette record can overwrite slots from 8
        // onward.
        SheetReader.BuildPalette(ref this.palette);
        foreach (IRecord record in stream)
        {
            name = record.GetName();
            // Continuation records do not update lastCode. A continuation stored in the workbook
            // records is therefore tagged with the code of the record it continues.
            if (name != StringDecoder.Decode(-1320914085))
            {
                lastCode = record.GetCode();
            }
            if (name == StringDecoder.Decode(-1320925558))
            {
                depth++;
                // Opening a top-level sheet block gives that sheet a fresh record store, or null
                // when sheet records are not preserved.
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    if ((this.options & LoadOptions.PreserveSheetRecords) != 0)
                    {
                        sheet.Records = new RecordStore();
                    }
                    else
                    {
                        sheet.Records = null;
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320926212))
            {
                depth--;
                if (depth == 0)
                {
                    // The first top-level block has just closed, so palette, fonts and formats are
                    // complete and their indexes can be turned into colors.
                    if (section == 0)
                    {
                        this.ResolveColors();
                    }
                    // Notes are applied only when PreserveSheetRecords is on. When a sheet block
                    // closes, notes are sorted by their Order key, and the note at position i
                    // receives the text at position i and the visibility from its Shared flag.
                    if ((this.options & LoadOptions.PreserveSheetRecords) != 0)
                    {
                        if (this.applyNotes)
                        {
                            this.notes.Sort();
                            for (index = 0; index < this.notes.Count; index++)
                            {
                                note = (CellOrder)this.notes[index];
                                ((CellData)this.workbook.GetSheets()[section - 1].GetCells().GetCell(note.Row, note.Column)).GetComment().SetText((string)this.noteTexts[index]);
                                ((CellData)this.workbook.GetSheets()[section - 1].GetCells().GetCell(note.Row, note.Column)).GetComment().SetVisible(note.Shared);
                            }
                        }
                        // Clearing here keeps one sheet's notes and texts from leaking into the
                        // next sheet block.
                        this.notes.Clear();
                        this.noteTexts.Clear();
                        this.applyNotes = true;
                    }
                    // Only closing a top-level block advances the section; nested blocks leave it
                    // unchanged.
                    section++;
                }
            }
            else if (name == StringDecoder.Decode(-1320908686))
            {
                // Replaces the note text list each time this record is met.
                this.noteTexts = new ArrayList();
                if (depth == 1 && section == 0)
                {
                    // Sheets are appended in record order, which fixes the index that section - 1
                    // later refers to.
                    string sheetName = ((BoundSheetRecord)record).Name.Value;
                    sheet = this.workbook.GetSheets().Add(sheetName);
                    sheet.Visibility = ((BoundSheetRecord)record).Visibility;
                }
            }
            else if (name == StringDecoder.Decode(-1320919622))
            {
                if (depth == 1 && section == 0)
                {
                    SstRecord sst = (SstRecord)record;
                    // The array is sized by the table's unique count. Strings that arrive in later
                    // continuation blocks fill the remaining slots.
                    sharedStrings = new string[sst.UniqueCount];
                    this.stringBlock = sst.Block;
                    for (index = 0; index < this.stringBlock.Strings.Count; index++)
                    {
                        sharedStrings[index] = ((RichTextValue)this.stringBlock.Strings[index]).Value;
                    }
                    // A non-zero remainder of runs, extension bytes or characters means the last
                    // string in this block is cut off and continues in the next continuation
                    // record.
                    if (this.stringBlock.RemainingRuns + this.stringBlock.RemainingExtBytes + (long)this.stringBlock.RemainingChars > 0)
                    {
                        pendingString = true;
                    }
                    // After the loop, index equals the number of strings in this block, including
                    // any partial one.
                    stringCount = index;
                }
            }
            else if (name == StringDecoder.Decode(-1320919408))
            {
                if (depth == 1 && section == 0)
                {
                    this.ReadPalette(record);
                }
            }
            else if (name == StringDecoder.Decode(-1320908040))
            {
                if (depth == 1 && section == 0)
                {
                    this.ReadFormat(record);
                }
            }
            else if (name == StringDecoder.Decode(-1320908061))
            {
                if (depth == 1 && section == 0)
                {
                    FontInfo font = this.ReadFont(record);
                    this.fonts.Add(font);
                    // Once four fonts are stored, a null placeholder takes position 4, so the next
                    // font read lands at index 5.
                    if (this.fonts.Count == 4)
                    {
                        this.fonts.Add(null);
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320908149))
            {
                if (depth == 1 && section == 0)
                {
                    this.formats.Add(this.ReadCellFormat(record));
                }
            }
            else if (name == StringDecoder.Decode(-1320926965))
            {
                // Set whenever this record appears, at any depth and in any section.
                this.workbook.HasPassword = true;
            }
            else if (name == StringDecoder.Decode(-1320926956))
            {
                // Only a first value of exactly 1 switches the workbook to the 1904 date system;
                // any other value leaves the default.
                if (depth == 1 && section == 0 && (ushort)((Record)record).GetValues()[0] == 1)
                {
                    this.workbook.SetDate1904(true);
                }
            }
            else if (IsAnyOf(name, -1320927146, -1320926796, -1320927225, -1320920567, -1320926845, -1320927131,
                -1320927114, -1320926753, -1320927162, -1320926737, -1320926723))
            {
                // These records are only kept, never interpreted, and only at depth 1 of the
                // workbook-wide block.
                if ((this.options & LoadOptions.PreserveWorkbookRecords) != 0 && depth == 1 && section == 0)
                {
                    this.workbook.Records.Add((Record)record);
                }
            }
            else if (name == StringDecoder.Decode(-1320917058))
            {
                // Images come from workbook.DrawingGroups[0], not from this record, and are
                // collected at any depth or section.
                this.ReadDrawingGroup(record);
            }
            else if (name == StringDecoder.Decode(-1320922586))
            {
                if (depth == 1 && section > 0)
                {
                    this.ReadDrawing(record, this.workbook.GetSheets()[section - 1]);
                }
            }
            else if (name == StringDecoder.Decode(-1320922775))
            {
                // Any exception while decoding a name is discarded and reading continues. Such a
                // name gets no DefinedNames entry.
                try
                {
                    this.ReadName(record);
                }
                catch (System.Exception)
                {
                }
            }
            else if (name == StringDecoder.Decode(-1320915158))
            {
                // Fills the external sheet table that ReadName indexes into, so this record must
                // come before the name records that use it.
                this.ReadExternSheet(record);
            }
            else if (IsAnyOf(name, -1320926820, -1320926816))
            {
                // Depending on the section, this record is stored on the workbook or on the
                // current sheet, each time only when the matching preserve flag is on.
                if (depth == 1)
                {
                    if (section == 0)
                    {
                        if ((this.options & LoadOptions.PreserveWorkbookRecords) != 0)
                        {
                            this.workbook.Records.Add((Record)record);
                        }
                    }
                    else if ((this.options & LoadOptions.PreserveSheetRecords) != 0)
                    {
                        sheet = this.workbook.GetSheets()[section - 1];
                        sheet.Records.Add((Record)record);
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320922756))
            {
                if (depth == 1 && section > 0)
                {
                    // Only the position and sort key are stored here; the text arrives later in a
                    // separate record and is matched up when the sheet block closes.
                    this.ReadNote(record, this.workbook.GetSheets()[section - 1]);
                }
            }
            else if (name == StringDecoder.Decode(-1320914085))
            {
                // A continuation either carries the next part of the shared string table (Block is
                // non-null) or follows some other record and is stored or read as note text.
                if (depth == 1)
                {
                    ContinueRecord continueRecord = (ContinueRecord)record;
                    this.stringBlock = continueRecord.Block;
                    if (this.stringBlock != null)
                    {
                        if (pendingString)
                        {
                            // Steps back one slot so that the first string of this block is
                            // appended to the cut-off string. Later strings start at the following
                            // slot.
                            stringCount--;
                            sharedStrings[stringCount] += ((RichTextValue)this.stringBlock.Strings[0]).Value;
                            index = 1;
                        }
                        else
                        {
                            index = 0;
                        }
                        // Strings from position index onward land at index + stringCount, directly
                        // after the strings already stored.
                        for (; index < this.stringBlock.Strings.Count; index++)
                        {
                            sharedStrings[index + stringCount] = ((RichTextValue)this.stringBlock.Strings[index]).Value;
                        }
                        if (this.stringBlock.RemainingRuns + this.stringBlock.RemainingExtBytes + (long)this.stringBlock.RemainingChars > 0)
                        {
                            pendingString = true;
                        }
                        else
                        {
                            pendingString = false;
                        }
                        // Example: the table block held 10 strings with the last cut off, so
                        // stringCount is 10 and pendingString is true. A 5-string continuation
                        // lowers stringCount to 9, appends its string 0 to slot 9, puts strings 1
                        // to 4 into slots 10 to 13, and sets stringCount to 9 + 5 = 14.
                        stringCount += index;
                    }
                    else if (section == 0)
                    {
                        if ((this.options & LoadOptions.PreserveWorkbookRecords) != 0)
                        {
                            // Tagged with lastCode so that the stored continuation stays tied to
                            // the record it extends.
                            this.workbook.Records.Add((Record)record, lastCode);
                        }
                    }
                    else if ((this.options & LoadOptions.PreserveSheetRecords) != 0 && previousCode == RecordRegistry.Find(StringDecoder.Decode(-1320920549)).Code)
                    {
                        this.ReadNoteText(record, this.workbook.GetSheets()[section - 1]);
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320925864))
            {
                if (depth == 1)
                {
                    values = ((Record)record).GetValues();
                    // A first value of 1 means protected; every other value means unprotected.
                    // Section 0 sets workbook protection and a sheet section sets the current
                    // sheet's.
                    if ((ushort)values[0] == 1)
                    {
                        isProtected = true;
                    }
                    else
                    {
                        isProtected = false;
                    }
                    if (section == 0)
                    {
                        this.workbook.SetProtected(isProtected);
                    }
                    else
                    {
                        sheet = this.workbook.GetSheets()[section - 1];
                        sheet.SetProtected(isProtected);
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320925732))
            {
                if (depth == 1 && section > 0)
                {
                    this.ReadColumnInfo(record, this.workbook.GetSheets()[section - 1]);
                }
            }
            else if (name == StringDecoder.Decode(-1320922778))
            {
                if (depth == 1 && section > 0)
                {
                    this.ReadRow(record, this.workbook.GetSheets()[section - 1]);
                }
            }
            else if (name == StringDecoder.Decode(-1320922624))
            {
                if (depth == 1 && section > 0)
                {
                    this.ReadMergedCells(record, this.workbook.GetSheets()[section - 1]);
                }
            }
            else if (name == StringDecoder.Decode(-1320926389))
            {
                if (depth == 1 && section > 0)
                {
                    this.ReadWsBool(record, this.workbook.GetSheets()[section - 1]);
                }
            }
            else if (IsAnyOf(name, -1320922231, -1320925791, -1320919390, -1320926190, -1320926129, -1320921808, -1320925763))
            {
                if (depth == 1 && section > 0)
                {
                    // Each branch only works out a position and a value; all of them end in the
                    // same SetCell call, which also applies the cell's format.
                    sheet = this.workbook.GetSheets()[section - 1];
                    if (name == StringDecoder.Decode(-1320922231))
                    {
                        LabelSstRecord labelSst = (LabelSstRecord)record;
                        position = labelSst.GetPosition();
                        int stringIndex = (int)labelSst.GetStringIndex();
                        // Out-of-range or missing shared string indexes give a null cell value
                        // instead of an exception.
                        value = sharedStrings != null && stringIndex >= 0 && stringIndex < sharedStrings.Length ? sharedStrings[stringIndex] : null;
                    }
                    else if (name == StringDecoder.Decode(-1320925791))
                    {
                        values = ((Record)record).GetValues();
                        position = (CellPosition)values[0];
                        value = ((RichTextValue)values[1]).Value;
                    }
                    else if (name == StringDecoder.Decode(-1320919390))
                    {
                        RkRecord rk = (RkRecord)record;
                        position = rk.Position;
                        // The packed number is unpacked by WorkbookWriter.DecodeRk, the same
                        // helper used for each cell of a multi-number record.
                        value = WorkbookWriter.DecodeRk(rk.Value);
                    }
                    else if (name == StringDecoder.Decode(-1320926190))
                    {
                        values = ((Record)record).GetValues();
                        position = (CellPosition)values[0];
                        value = values[1];
                    }
                    else if (name == StringDecoder.Decode(-1320926129))
                    {
                        values = ((Record)record).GetValues();
                        position = (CellPosition)values[0];
                        // This record carries only a position and format, so the cell gets a null
                        // value together with its format.
                        value = null;
                    }
                    else if (name == StringDecoder.Decode(-1320921808))
                    {
                        values = ((Record)record).GetValues();
                        position = (CellPosition)values[0];
                        // Formula cells keep a Formula object only when sheet records are
                        // preserved. Otherwise the cell value is null, and later follower records
                        // are not attached because their branch checks the same flag.
                        if ((this.options & LoadOptions.PreserveSheetRecords) != 0)
                        {
                            formula = new Formula(this.workbook.GetSheets()[section - 1], (object[])values[1], (PrivovanSoft.Excel.FormulaOptions)values[2], (object[])values[4]);
                            value = formula;
                        }
                        else
                        {
                            value = null;
                        }
                    }
                    else if (name == StringDecoder.Decode(-1320925763))
                    {
                        values = ((Record)record).GetValues();
                        position = (CellPosition)values[0];
                        // A third value of 0 means the second byte is a boolean; any other value
                        // means it is an error code.
                        if ((byte)values[2] == 0)
                        {
                            value = Formula.ToBoolean((byte)values[1]);
                        }
                        else
                        {
                            value = Formula.ToError((byte)values[1]);
                        }
                    }
                    else
                    {
                        throw new System.Exception(StringDecoder.Decode(-1320923901));
                    }
                    // Position components are widened to int. The format index selects the
                    // CellFormat and may convert the value.
                    this.SetCell(sheet, (int)position.Row, (int)position.Column, (int)position.FormatIndex, value);
                }
            }
            else if (name == StringDecoder.Decode(-1320922787))
            {
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    values = ((Record)record).GetValues();
                    // Items hold pairs of format index and packed number, one pair per column from
                    // firstColumn to lastColumn inclusive. For example, columns 2 to 4 read pairs
                    // 0, 1 and 2, which are items 0 to 5.
                    int row = (ushort)values[0];
                    ushort firstColumn = (ushort)values[1];
                    object[] items = (object[])values[2];
                    int lastColumn = (ushort)values[3];
                    index = 0;
                    for (int column = firstColumn; column <= lastColumn; column++)
                    {
                        // The odd item of a pair is the packed number and the even item is the
                        // format index.
                        value = WorkbookWriter.DecodeRk((uint)items[index * 2 + 1]);
                        this.SetCell(sheet, row, column, (int)((ushort)items[index * 2]), value);
                        index++;
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320922804))
            {
                if (depth == 1 && section > 0)
                {
                    // Format-only run: each column from the first to lastColumn inclusive gets the
                    // format at the matching item position, and cell values are not touched.
                    sheet = this.workbook.GetSheets()[section - 1];
                    values = ((Record)record).GetValues();
                    ushort row = (ushort)values[0];
                    ushort column = (ushort)values[1];
                    object[] items = (object[])values[2];
                    ushort lastColumn = (ushort)values[3];
                    index = 0;
                    for (; column <= lastColumn; column++)
                    {
                        sheet.GetCells().GetCell((int)row, (int)column).SetFormat((CellFormat)this.formats[(int)((ushort)items[index])]);
                        index++;
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320925652))
            {
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    window = (Window2Record)record;
                    // These window flags are needed later: the pane record reads the frozen flags
                    // from them, so this record has to come before the pane record.
                    sheet.WindowFlags = window.Options;
                    sheet.TopRow = window.TopRow;
                    sheet.LeftColumn = window.LeftColumn;
                    int pageBreakZoom = window.PageBreakZoom;
                    int normalZoom = window.NormalZoom;
                    // A zoom of 0 leaves the sheet's current value in place.
                    if (pageBreakZoom != 0)
                    {
                        sheet.PageBreakZoom = pageBreakZoom;
                    }
                    if (normalZoom != 0)
                    {
                        sheet.NormalZoom = normalZoom;
                    }
                    // Each sheet whose selected flag is set becomes active in turn, so the last
                    // selected sheet in the stream ends up active.
                    if ((sheet.WindowFlags & WindowFlags.SheetSelected) != 0)
                    {
                        this.workbook.GetSheets().SetActive(this.workbook.GetSheets()[section - 1]);
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320926058))
            {
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    values = ((Record)record).GetValues();
                    // Values 2 and 3 give the top-left visible row and column, turned into a cell
                    // name; values 0 and 1 are the split positions.
                    string topLeftCell = CellRange.GetCellName((int)(ushort)values[2], (int)(ushort)values[3]);
                    panesState = PrivovanSoft.Excel.PanesState.Split;
                    bool frozen = sheet.HasWindowFlag(WindowFlags.Frozen);
                    bool frozenNoSplit = sheet.HasWindowFlag(WindowFlags.FrozenNoSplit);
                    // Panes default to Split. The Frozen flag together with FrozenNoSplit gives
                    // Frozen, and the Frozen flag alone gives FrozenSplit.
                    if (frozen)
                    {
                        if (frozenNoSplit)
                        {
                            panesState = PrivovanSoft.Excel.PanesState.Frozen;
                        }
                        else
                        {
                            panesState = PrivovanSoft.Excel.PanesState.FrozenSplit;
                        }
                    }
                    // The fifth value is cast to PanePosition as an int.
                    sheet.SetPanes(new PaneInfo(panesState, (float)(ushort)values[0], (float)(ushort)values[1], topLeftCell, (PrivovanSoft.Excel.PanePosition)(int)(ushort)values[4]));
                }
            }
            else if (IsAnyOf(name, -1320922058, -1320920946))
            {
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    values = ((Record)record).GetValues();
                    if (name == StringDecoder.Decode(-1320922058))
                    {
                        // The record's value array is handed over as is; the object and control
                        // collections interpret it.
                        sheet.GetOleObjects().Add(values);
                    }
                    else if (name == StringDecoder.Decode(-1320920946))
                    {
                        sheet.GetFormControls().Add(values);
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320706025))
            {
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    RichTextValue header = ((HeaderRecord)record).Text;
                    // A header or footer record without text leaves the sheet's header or footer
                    // unchanged.
                    if (header != null)
                    {
                        sheet.GetHeaderFooter().SetHeader(header.Value);
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320706044))
            {
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    RichTextValue footer = ((FooterRecord)record).Text;
                    if (footer != null)
                    {
                        sheet.GetHeaderFooter().SetFooter(footer.Value);
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320926445))
            {
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    values = ((Record)record).GetValues();
                    // Zoom is a ratio turned into a whole percent using integer division. For
                    // example, 3 and 4 give 300 / 4 = 75, and 2 and 3 give 200 / 3 = 66. A zero
                    // second value throws DivideByZeroException.
                    int zoom = 100 * (ushort)values[0] / (ushort)values[1];
                    // The same ratio feeds the page-break zoom or the normal zoom, depending on
                    // which view the sheet is in at this point of the stream.
                    if (sheet.GetView().IsPageBreakPreview())
                    {
                        sheet.PageBreakZoom = zoom;
                    }
                    else
                    {
                        sheet.NormalZoom = zoom;
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320926423))
            {
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    values = ((Record)record).GetValues();
                    pageSetup = sheet.GetPageSetup();
                    // Scale, first page number, fit sizes, options and header/footer margins are
                    // always copied.
                    pageSetup.scale = (ushort)values[1];
                    pageSetup.firstPage = (ushort)values[2];
                    pageSetup.fitWidth = (ushort)values[3];
                    pageSetup.fitHeight = (ushort)values[4];
                    pageSetup.options = (PrivovanSoft.Excel.SetupOptions)values[5];
                    pageSetup.margins.SetHeader((double)values[8]);
                    pageSetup.margins.SetFooter((double)values[9]);
                    // Paper size, print quality, the value stored as printAreaRows, and fitToPages
                    // are copied only when the SomeNotInitialised option bit is clear.
                    if ((pageSetup.options & PrivovanSoft.Excel.SetupOptions.SomeNotInitialised) == 0)
                    {
                        pageSetup.paperKind = (ushort)values[0];
                        pageSetup.printQuality = (ushort)values[6];
                        pageSetup.printAreaRows = (ushort)values[7];
                        pageSetup.fitToPages = (ushort)values[10];
                    }
                }
            }
            else if (name == StringDecoder.Decode(-1320925837))
            {
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    ushort width = (ushort)((Record)record).GetValues()[0];
                    sheet.SetDefaultColumnWidth((int)(width * 256));	//Excel file stores column width in 256 * number of characters.
                }
            }
            else if (name == StringDecoder.Decode(-1320923348))
            {
                if (depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    ushort width = (ushort)((Record)record).GetValues()[0];
                    // Unlike the branch above, this width is passed on without multiplying by 256.
                    sheet.SetDefaultColumnWidth((int)width);
                }
            }
            else if (IsAnyOf(name, -1320927000, -1320923315, -1320927182, -1320927081, -1320927071, -1320923385,
                -1320923148, -1320923263, -1320923544, -1320927199, -1320923141, -1320927215, -1320927016,
                -1320923294, -1320923364, -1320923300, -1320923344, -1320923240, -1320923218, -1320923216,
                -1320927028, -1320923153, -1320926977, -1320923278, -1320927092))
            {
                // Kept only, never interpreted, and only inside a sheet block with
                // PreserveSheetRecords on.
                if ((this.options & LoadOptions.PreserveSheetRecords) != 0 && depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    sheet.Records.Add((Record)record);
                }
            }
            else if (IsAnyOf(name, -1320923194, -1320923184))
            {
                if ((this.options & LoadOptions.PreserveSheetRecords) != 0 && depth == 1 && section > 0)
                {
                    sheet = this.workbook.GetSheets()[section - 1];
                    sheet.Records.Add((Record)record, -11);
                }
            }
            else if (IsAnyOf(name, -1320923527, -1320908587))
            {
                if ((this.options & LoadOptions.PreserveSheetRecords) != 0 && depth == 1 && section > 0)
                {
                    // These follower records attach to the Formula most recently built in this
                    // loop. That Formula is refreshed after each one so it can take the added
                    // record into account.
                    if (formula.FollowingRecords == null)
                    {
                        formula.FollowingRecords = new ArrayList();
                    }
                    formula.FollowingRecords.Add((Record)record);
                    formula.Refresh();
                }
            }
            // Updated for every record, continuations included, so the continuation branch can see
            // which record came directly before it.
            previousCode = record.GetCode();
        }
        // Font 0 supplies the workbook's default font name and height; without any font record the
        // defaults stay as they were.
        if (this.fonts.Count >= 1)
        {
            FontInfo defaultFont = (FontInfo)this.fonts[0];
            this.workbook.SetDefaultFontName(defaultFont.Name);
            this.workbook.DefaultFontHeight = defaultFont.Height;
        }
        // Runs after ResolveColors has already turned the palette indexes into colors, so the
        // indexes are no longer needed.
        this.ReleaseIndexes();
        this.workbook.GetStyles().Normalize();
    }
    /// <summary>
    /// Decodes each key in turn and returns at the first one whose decoded text equals name; an
    /// empty key list gives false.
    /// </summary>
    private static bool IsAnyOf(string name, params int[] keys)
    {
        foreach (int key in keys)
        {
            if (name == StringDecoder.Decode(key))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Gets or creates the cell, applies the format when the index points into formats, and stores
    /// the value.
    /// </summary>
    private void SetCell(SheetData sheet, int row, int column, int formatIndex, object value)
    {
        Cell cell = sheet.GetCells().GetCell(row, column);
        // Index 0 and indexes at or past formats.Count leave the cell's format alone and skip
        // value conversion.
        if (formatIndex != 0 && formatIndex > 0 && formatIndex < this.formats.Count)
        {
            CellFormat newFormat = (CellFormat)this.formats[formatIndex];
            cell.SetFormat(newFormat);
            // Formula values are stored unchanged. Other values go through CellFormat.ConvertValue
            // under the workbook culture, so the value can depend on the new format.
            if (!(value is Formula))
            {
                value = CellFormat.ConvertValue(value, newFormat, this.workbook.GetCulture());
            }
        }
        cell.SetValue(value);
    }
    /// <summary>
    /// Lower-cases each run of letters found outside double quotes and square brackets, then
    /// reports true as soon as one run matches a date or time token of its length. An empty string,
    /// a format with no letter runs, or one whose letters all sit inside quotes or brackets gives
    /// false.
    /// </summary>
    internal static bool IsDateFormat(string format)
    {
        if (format.Length == 0)
        {
            return false;
        }
        bool inWord;
        int index, bracketDepth;
        char c;
        System.Text.StringBuilder word;
        bool inQuotes = false;
        bracketDepth = 0;
        inWord = false;
        word = null;
        ArrayList words = new ArrayList();
        // Quotes toggle, brackets nest, and any non-letter character ends the current run. For
        // example, [Red]0.00 gives no runs and so false, and h:mm gives the runs h and mm.
        for (index = 0; index < format.Length; index++)
        {
            c = format[index];
            switch (c)
            {
                case '"':
                    {
                        inQuotes = !inQuotes;
                        inWord = false;
                        break;
                    }
                case '[':
                    {
                        bracketDepth++;
                        inWord = false;
                        break;
                    }
                case ']':
                    {
                        bracketDepth--;
                        inWord = false;
                        break;
                    }
                default:
                    {
                        if (!inQuotes && bracketDepth == 0)
                        {
                            if (char.IsLetter(c))
                            {
                                if (!inWord)
                                {
                                    inWord = true;
                                    // A run is stored only when the next run starts or after the
                                    // loop, so the last run is added at the end.
                                    if (word != null)
                                    {
                                        words.Add((object)word.ToString().ToLower());
                                    }
                                    word = new System.Text.StringBuilder();
                                }
                                word.Append(c);
                            }
                            else
                            {
                                inWord = false;
                            }
                        }
                        break;
                    }
            }
        }
        if (word != null)
        {
            words.Add((object)word.ToString().ToLower());
        }

        foreach (string token in words)
        {
            if (token != null)
            {
                switch (token.Length)
                {
                    // A single d, h, m or s counts as a date or time token; any other single
                    // letter does not.
                    case 1:
                        {
                            switch (token[0])
                            {
                                case 'd':
                                case 'h':
                                case 'm':
                                case 's':
                                    return true;
                            }
                            break;
                        }
                    case 2:
                        {
                            // Two-letter runs are compared with the decoded strings; longer cases
                            // work the same way with strings of their length, and runs longer than
                            // five letters never match.
                            if (token == StringDecoder.Decode(-1320708804) || token == StringDecoder.Decode(-1320923852)
                                || token == StringDecoder.Decode(-1320695530) || token == StringDecoder.Decode(-1320846406)
                                || token == StringDecoder.Decode(-1320923843))
                            {
                                return true;
                            }
                            break;
                        }
                    case 3:
                        {
                            if (token == StringDecoder.Decode(-1320923687) || token == StringDecoder.Decode(-1320923709))
                            {
                                return true;
                            }
                            break;
                        }
                    case 4:
                        {
                            if (token == StringDecoder.Decode(-1320923668) || token == StringDecoder.Decode(-1320923689)
                                || token == StringDecoder.Decode(-1320923655))
                            {
                                return true;
                            }
                            break;
                        }
                    case 5:
                        {
                            if (token == StringDecoder.Decode(-1320923658))
                            {
                                return true;
                            }
                            break;
                        }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// A column-information record covers the inclusive column range firstColumn to lastColumn and
    /// gives it a width, outline level, collapsed and hidden state, and default format.
    /// </summary>
    private void ReadColumnInfo(IRecord record, SheetData sheet)
    {
        object[] values = ((Record)record).GetValues();
        ushort firstColumn = (ushort)values[0];
        ushort lastColumn = (ushort)values[1];
        ushort width = (ushort)values[2];
        ushort formatIndex = (ushort)values[3];
        PrivovanSoft.Excel.ColumnInfoOptions columnOptions = (PrivovanSoft.Excel.ColumnInfoOptions)values[4];
        // The outline level sits in bits 8 to 10. For example, options of 0x0200 give (0x0200 >>
        // 8) & 7 = 2.
        int outlineLevel = ((ushort)columnOptions >> 8 & 7);
        bool collapsed = (columnOptions & PrivovanSoft.Excel.ColumnInfoOptions.Collapsed) != 0;
        bool hidden = (columnOptions & PrivovanSoft.Excel.ColumnInfoOptions.Hidden) != 0;
        // The format index is used directly as a position in formats, so the cell format records
        // must have been read first.
        CellFormat format = (CellFormat)this.formats[(int)formatIndex];
        sheet.GetColumns().Set((int)firstColumn, (int)lastColumn, 255, true, (int)width, outlineLevel, collapsed, hidden, format);
    }
    /// <summary>
    /// A row record sets the height, outline level, collapsed and hidden state, and an optional
    /// default format on the row.
    /// </summary>
    private void ReadRow(IRecord record, SheetData sheet)
    {
        RowRecord row = (RowRecord)record;
        PrivovanSoft.Excel.RowOptions rowOptions = row.GetOptions();
        CellFormat format;
        // The outline level is the low three bits of the row options.
        int outlineLevel = (ushort)rowOptions & 7;
        bool collapsed = (rowOptions & PrivovanSoft.Excel.RowOptions.Collapsed) != 0;
        bool hidden = (rowOptions & PrivovanSoft.Excel.RowOptions.Hidden) != 0;
        format = null;
        // The row gets a default format only when GhostDirty is set; otherwise format stays null.
        if ((rowOptions & PrivovanSoft.Excel.RowOptions.GhostDirty) != 0)
        {
            format = (CellFormat)this.formats[row.GetFormatIndex()];
        }
        // Keeps the low 15 bits. For example, 0x8118 gives 0x0118 = 280.
        ushort height = (ushort)(row.GetHeight() & 32767);
        sheet.GetRows()[(int)row.GetIndex()].Set(true, (int)height, outlineLevel, collapsed, hidden, format);
    }
    private void ReadMergedCells(IRecord record, SheetData sheet)
    {
        object[] values = ((MergedCellsRecord)record).GetValues();
        ushort count = (ushort)values[0];
        object[] ranges = (object[])values[1];
        // Ranges are flattened four values per merge: first row, last row, first column, last
        // column. Note that GetRange takes them in a different order.
        for (int i = 0; i < (int)count; i++)
        {
            ushort firstRow = (ushort)ranges[i * 4];
            ushort lastRow = (ushort)ranges[(i * 4) + 1];
            ushort firstColumn = (ushort)ranges[(i * 4) + 2];
            ushort lastColumn = (ushort)ranges[(i * 4) + 3];
            sheet.GetCells().GetRange((int)firstRow, (int)firstColumn, (int)lastRow, (int)lastColumn).SetMerged(true);
        }
    }
    private void ReadWsBool(IRecord record, SheetData sheet)
    {
        object[] values = ((Record)record).GetValues();
        sheet.SetWsBool((PrivovanSoft.Excel.WSBoolOptions)values[0]);
    }
    /// <summary>
    /// Overwrites palette slots from 8 onward with the colors the file defines. Each color takes
    /// four items, of which the fourth is ignored.
    /// </summary>
    private void ReadPalette(IRecord record)
    {
        object[] values = ((PaletteRecord)record).GetValues();
        int count = (int)((ushort)values[0]);
        object[] colors = (object[])values[1];
        if (colors == null)
        {
            return;
        }
        // The count is capped by the items present (four per color) and by the slots left after
        // slot 8. With the 66-slot palette that second cap is 58.
        count = Math.Min(count, colors.Length / 4);
        count = Math.Min(count, this.palette.Length - 8);
        for (int i = 0; i < count; i++)
        {
            int offset = i * 4;
            byte red = (byte)colors[offset];
            byte green = (byte)colors[offset + 1];
            byte blue = (byte)colors[offset + 2];
            this.palette[8 + i] = new SkiaSharp.SKColor(red, green, blue);
        }
    }
    /// <summary>
    /// Allocates one slot per defaultPalette row and places each color at the slot given in its
    /// first column. The ref parameter lets the caller's field receive the new array.
    /// </summary>
    internal static void BuildPalette(ref SkiaSharp.SKColor[] palette)
    {
        int count = defaultPalette.GetLength(0);
        palette = new SkiaSharp.SKColor[count];
        for (int i = 0; i < count; i++)
        {
            int index = (int)defaultPalette[i, 0];		//index
            int red = (int)defaultPalette[i, 1];		//red
            int green = (int)defaultPalette[i, 2];		//grean
            int blue = (int)defaultPalette[i, 3];		//blue
            palette[index] = new SkiaSharp.SKColor((byte)red, (byte)green, (byte)blue);
        }
    }
    private void ReadFormat(IRecord record)
    {
        object[] values = ((Record)record).GetValues();
        // The id key may later be looked up by ReadCellFormat through a cell format's number
        // format id.
        int id = (int)((ushort)values[0]);
        string text = ((RichTextValue)values[1]).Value;
        this.numberFormats.Add(id, text);
    }
    private void ReadExternSheet(IRecord record)
    {
        object[] values = ((Record)record).GetValues();
        object[] entries = (object[])values[1];
        // Each entry's sheet index is appended in order, so a name's extern index is the position
        // in this list.
        foreach (Object entry in entries)
        {
            ushort sheetIndex = ((ExternSheetEntry)entry).GetSheetIndex();
            this.workbook.GetSheets().GetExternalSheets().Add((object)sheetIndex);
        }
    }
    /// <summary>
    /// The first data byte is a flag byte and the rest is text. A record of one byte or less adds
    /// no text.
    /// </summary>
    private void ReadNoteText(IRecord record, SheetData sheet)
    {
        Record textRecord = (Record)record;
        byte[] data = ((IRecord)textRecord).GetData();
        if (data.Length - 1 > 0)
        {
            // Bit 0 of the flag byte selects two-byte UTF-16 text; otherwise each byte is one
            // character under code page 28591.
            string text = (data[0] & 1) != 0 ? System.Text.Encoding.Unicode.GetString(data, 1, data.Length - 1) : System.Text.Encoding.GetEncoding(28591).GetString(data, 1, data.Length - 1);
            this.noteTexts.Add((object)text);
        }
    }
    private void ReadNote(IRecord record, SheetData sheet)
    {
        object[] values = ((Record)record).GetValues();
        // Values are row, column, options (2 sets Shared) and the sort key stored in Order.
        this.notes.Add((object)new CellOrder((ushort)values[0], (ushort)values[1], (ushort)values[2] == 2, (ushort)values[3]));
    }
    private void ReadDrawingGroup(IRecord record)
    {
        // Images are taken from the workbook's first drawing group; the record passed in is not
        // read.
        DrawingContainer container = this.workbook.DrawingGroups[0] as DrawingContainer;
        this.CollectImages((DrawingRecord)container);
    }
    /// <summary>
    /// Places the next collected image on the sheet at the first anchor found in this drawing.
    /// Images are consumed in the order CollectImages found them.
    /// </summary>
    private void ReadDrawing(IRecord record, SheetData sheet)
    {
        DrawingContainer container = ((Record)record).GetValues()[0] as DrawingContainer;
        SkiaSharp.SKRect bounds = this.FindBounds((DrawingRecord)container);
        if (this.images.Count == 0)
        {
            return;
        }
        // When the index has run past the last image, the last image is reused. For example, with
        // 2 images and imageIndex at 2, 2 + 1 > 2 sets it to 1.
        this.imageIndex = ((this.imageIndex + 1) > this.images.Count ? this.images.Count - 1 : this.imageIndex);
        SkiaSharp.SKBitmap bitmap = SkiaSharp.SKBitmap.Decode(this.images[this.imageIndex] as byte[]);
        // Bytes that SkiaSharp cannot decode give a null bitmap, and the drawing is skipped
        // without advancing imageIndex.
        if (bitmap == null)
        {
            return;
        }
        // The image is re-encoded as PNG at quality 100 into a fresh stream, rewound to position 0
        // before Add reads it, and placed at the anchor's left, top, width and height.
        if (bounds != SkiaSharp.SKRect.Empty)
        {
            MemoryStream stream = new MemoryStream();
            bitmap.Encode(stream, SkiaSharp.SKEncodedImageFormat.Png, 100);
            stream.Position = 0;
            sheet.GetPictures().Add(stream, new PictureBounds(bounds.Left, bounds.Top, bounds.Width, bounds.Height), PictureFormat.Png);
        }
        // Advances even when no anchor was found, so that image is not offered to the next
        // drawing.
        this.imageIndex++;
    }
    /// <summary>
    /// Depth-first search that returns the bounds of the first client anchor giving a non-empty
    /// rectangle. Records of any other kind give SKRect.Empty.
    /// </summary>
    private SkiaSharp.SKRect FindBounds(DrawingRecord record)
    {
        SkiaSharp.SKRect bounds = SkiaSharp.SKRect.Empty;
        if (record is DrawingContainer)
        {
            DrawingContainer container = record as DrawingContainer;
            for (int i = 0; i < container.GetChildren().Count; i++)
            {
                bounds = this.FindBounds(container.GetChildren()[i] as DrawingRecord);
                if (bounds != SkiaSharp.SKRect.Empty)
                {
                    break;
                }
            }
        }
        else if (record is ClientAnchor)
        {
            bounds = (record as ClientAnchor).GetBounds();
            // Swapping Top and Bottom makes Height positive while keeping the same edges.
            if (bounds.Height < 0)
            {
                // height is stored as a negative value in certain cases.
                bounds = new SkiaSharp.SKRect(bounds.Left, bounds.Bottom, bounds.Right, bounds.Top);
            }
        }
        return bounds;
    }
    /// <summary>
    /// Walks containers recursively and collects, in depth-first order, the data and info of each
    /// blip store entry that has a blip. Entries without one are skipped, so indexes count only
    /// real images.
    /// </summary>
    private void CollectImages(DrawingRecord record)
    {
        if (record is DrawingContainer)
        {
            DrawingContainer container = (DrawingContainer)record;
            for (int i = 0; i < container.GetChildren().Count; i++)
            {
                this.CollectImages(container.GetChildren()[i] as DrawingRecord);
            }
        }
        else if (record is BlipStoreEntry)
        {
            BlipStoreEntry entry = (BlipStoreEntry)record;
            if (entry.GetBlip() != null)
            {
                this.images.Add(entry.GetBlip().GetData());
                this.imageInfos.Add(entry.GetInfo());
            }
        }
    }
    /// <summary>
    /// A name record adds exactly one DefinedNames entry on every path that returns normally, null
    /// when the name cannot be used. Only names whose formula starts with a 3D reference or a 3D
    /// area that maps to an existing sheet are added to that sheet's names.
    /// </summary>
    private void ReadName(IRecord record)
    {
        object[] values = ((Record)record).GetValues();
        object[] flags = (object[])values[0];
        byte[] tokens = FormulaTokens.ToBytes((object[])values[5]);
        // An empty formula still takes a DefinedNames slot, as a null.
        if (tokens.Length == 0)
        {
            this.AddDefinedName(null);
            return;
        }
        byte tokenId = tokens[0];
        string name;
        CellRange range = null;
        SheetData sheet = null;
        Ref3dToken reference;
        Area3dToken area;
        if (Ref3dToken.IsToken(tokenId) || Area3dToken.IsToken(tokenId))
        {
            // Parsed with a null sheet, since the target sheet is known only after the extern
            // index is resolved.
            FormulaToken token = FormulaParser.Parse(sheet, tokens, 0);
            reference = token as Ref3dToken;
            ushort externIndex, firstRow, firstColumn, lastRow, lastColumn;
            if (reference != null)
            {
                externIndex = reference.GetExternSheetIndex();
                lastRow = firstRow = ((RefToken)reference).GetRow();
                byte column = reference.GetColumn();
                firstColumn = (ushort)column;
                lastColumn = (ushort)column;
            }
            else
            {
                area = token as Area3dToken;
                if (area == null)
                {
                    // error with parsing of NameDef. We do not support ptgNameX for example
                    this.AddDefinedName(null);
                    this.ReportUnsupportedName();
                    return;
                }
                externIndex = area.GetExternSheetIndex();
                firstRow = ((AreaToken)area).GetFirstRow();
                firstColumn = area.GetFirstColumn();
                lastRow = area.GetLastRow();
                lastColumn = area.GetLastColumn();
            }
            // The extern index goes through the list built by ReadExternSheet to a sheet position.
            ushort sheetIndex = (ushort)this.workbook.GetSheets().GetExternalSheets()[(int)externIndex];
            // 0xFFFF and positions past the last sheet have no sheet to attach to, so a null slot
            // and a warning are recorded.
            if (sheetIndex == 0xFFFF || (int)sheetIndex >= this.workbook.GetSheets().GetCount())
            {
                this.AddDefinedName(null);
                this.ReportUnsupportedName();
                return;
            }
            sheet = this.workbook.GetSheets()[(int)sheetIndex];
            range = new CellRange(sheet, (int)firstRow, (int)firstColumn, (int)lastRow, (int)lastColumn);
            bool isGlobal = false;
            // A fourth value of 0 marks the name as global rather than local to a sheet.
            if ((ushort)values[3] == 0)
            {
                isGlobal = true;
            }
            name = ((DefinedNameText)values[4]).Value;
            if (((byte)flags[0] & 32) != 0)
            {
                if (name == '\u0006'.ToString())
                {
                    name = StringDecoder.Decode(-1320923774);
                }
                else if (name == '\u0007'.ToString())
                {
                    name = StringDecoder.Decode(-1320923733);
                }
                else
                {
                    this.AddDefinedName(name);
                    return;
                }
            }
            this.AddDefinedName(name);
            sheet.GetNames().Add(flags, name, range, isGlobal);
        }
        else
        {
            // external NAME
            this.AddDefinedName(null);
            this.ReportUnsupportedName();
        }
    }
    /// <summary>
    /// Creates the list on first use; nulls are stored as placeholders for names that were not
    /// loaded.
    /// </summary>
    private void AddDefinedName(string name)
    {
        SheetCollection sheets = this.workbook.GetSheets();
        if (sheets.DefinedNames == null)
        {
            sheets.DefinedNames = new List<string>();
        }
        sheets.DefinedNames.Add(name);
    }
    /// <summary>
    /// Reports a warning against the workbook and source name.
    /// </summary>
    private void ReportUnsupportedName()
    {
        Workbook.ReportIssue(this.workbook, this.sourceName, IssueKind.Warning, StringDecoder.Decode(-1320923726));
    }
    private FontInfo ReadFont(IRecord record)
    {
        object[] values = ((Record)record).GetValues();
        // The font starts with no name and -1 for its second argument; the fields below fill it
        // from the record.
        FontInfo font = new FontInfo(null, -1);

        // Values are height, options, color index, weight, script position, underline and name.
        // Only the italic and strikeout option bits are read here.
        font.Height = (ushort)values[0];
        PrivovanSoft.Excel.FontOptions fontOptions = (PrivovanSoft.Excel.FontOptions)values[1];
        if ((fontOptions & PrivovanSoft.Excel.FontOptions.Italic) != 0)
        {
            font.Italic = true;
        }
        if ((fontOptions & PrivovanSoft.Excel.FontOptions.Strikeout) != 0)
        {
            font.Strikeout = true;
        }
        font.ColorIndex = (ushort)values[2];
        font.Weight = (ushort)values[3];
        font.ScriptPosition = (PrivovanSoft.Excel.ScriptPosition)(ushort)values[4];
        font.Underline = (PrivovanSoft.Excel.UnderlineStyle)(byte)values[5];
        font.Name = ((FontNameString)values[6]).Value;

        return font;
    }
    /// <summary>
    /// Decodes one cell format record into a CellFormat. Colors are kept as palette indexes in
    /// FormatInfo.Index and are resolved later by ResolveColors, once the palette is final.
    /// </summary>
    private CellFormat ReadCellFormat(IRecord record)
    {
        // Throws when no font or number format has been read, since the format refers to both by
        // index.
        if (this.fonts.Count == 0 || this.numberFormats.Count == 0)
        {
            throw new System.Exception(StringDecoder.Decode(-1320924113));
        }
        FormatInfo info;
        uint fillBits;
        object[] values = ((Record)record).GetValues();
        CellFormat format = new CellFormat(this.workbook);
        info = format.GetInfo();
        info.Index = new FormatIndex();
        ushort borderStyles, borderColors;
        int rotation;
        ushort fillColors;
        byte alignment;
        AlignmentFlags alignmentFlags;
        int fontIndex = (ushort)values[0];
        info.Font = (FontInfo)this.fonts[fontIndex];
        info.Index.NumberFormatId = (ushort)values[1];
        // The format string is looked up by id; the result depends on what ReadFormat and the
        // table's constructor put there.
        info.NumberFormat = (string)this.numberFormats[info.Index.NumberFormatId];
        PrivovanSoft.Excel.XFOptions1 protection = (PrivovanSoft.Excel.XFOptions1)values[2];
        if ((protection & PrivovanSoft.Excel.XFOptions1.CellLocked) != 0)
        {
            info.Locked = true;
        }
        else
        {
            info.Locked = false;
        }
        if ((protection & PrivovanSoft.Excel.XFOptions1.FormulaHidden) != 0)
        {
            info.FormulaHidden = true;
        }
        alignment = (byte)values[3];
        // The vertical alignment is the high four bits, bit 3 is wrap, and the horizontal
        // alignment is the low three bits. For example, 0x28 gives vertical 2, wrap on and
        // horizontal 0.
        info.VerticalAlignment = (PrivovanSoft.Excel.VerticalAlignmentStyle)(alignment >> 4);
        if ((alignment & 8) != 0)
        {
            info.WrapText = true;
        }
        info.HorizontalAlignment = (PrivovanSoft.Excel.HorizontalAlignmentStyle)(alignment & 7);
        rotation = (byte)values[4];
        // Values 91 to 180 become negative angles. For example, 135 gives 90 - 135 = -45. Values 0
        // to 90, and any above 180, are kept as they are.
        if (rotation > 90 && rotation <= 180)
        {
            info.Rotation = 90 - rotation;
        }
        else
        {
            info.Rotation = rotation;
        }
        alignmentFlags = (AlignmentFlags)values[5];
        // The indent is the low four bits of the alignment flags.
        info.Indent = (ushort)alignmentFlags & 15;
        if ((alignmentFlags & AlignmentFlags.ShrinkToFit) != 0)
        {
            info.ShrinkToFit = true;
        }
        borderStyles = (ushort)values[6];
        // Four bits per side, taken in order left, right, top, bottom from the lowest nibble. For
        // example, 0x2131 gives left 1, right 3, top 1, bottom 2.
        format.GetBorders()[BorderSide.Left].SetLineStyle((PrivovanSoft.Excel.LineStyle)(borderStyles & 15));
        borderStyles >>= 4;
        format.GetBorders()[BorderSide.Right].SetLineStyle((PrivovanSoft.Excel.LineStyle)(borderStyles & 15));
        borderStyles >>= 4;
        format.GetBorders()[BorderSide.Top].SetLineStyle((PrivovanSoft.Excel.LineStyle)(borderStyles & 15));
        borderStyles >>= 4;
        format.GetBorders()[BorderSide.Bottom].SetLineStyle((PrivovanSoft.Excel.LineStyle)(borderStyles & 15));
        borderColors = (ushort)values[7];
        // Bit 15 sets the up diagonal flag and bit 14 the down diagonal flag.
        if ((borderColors & 32768) != 0)
        {
            info.BorderFlags |= BorderMask.DiagonalUp;
        }
        if ((borderColors & 16384) != 0)
        {
            info.BorderFlags |= BorderMask.DiagonalDown;
        }
        // Slot 2 gets bits 0 to 5 and slot 3 gets bits 7 to 12. ResolveColors reads slot 2 as the
        // left color and slot 3 as the right color.
        info.Index.BorderColorIndexes[2] = (int)(borderColors & 63);
        borderColors >>= 7;
        info.Index.BorderColorIndexes[3] = (int)(borderColors & 63);
        // From the low end: seven bits each for slots 0, 1 and 4, then four bits for the style in
        // slot 4. A shift of 5 skips one bit, and the top six bits give the fill pattern.
        fillBits = (uint)values[8];
        info.Index.BorderColorIndexes[0] = (int)(fillBits & 127);
        fillBits >>= 7;
        info.Index.BorderColorIndexes[1] = (int)(fillBits & 127);
        fillBits >>= 7;
        info.Index.BorderColorIndexes[4] = (int)(fillBits & 127);
        fillBits >>= 7;
        // Slot 4 is a border style and color beyond the four sides handled through GetBorders.
        info.BorderStyles[4] = (PrivovanSoft.Excel.LineStyle)(int)(fillBits & 15);
        fillBits >>= 5;
        info.FillPattern = (FillPattern)(int)(fillBits & 63);
        fillColors = (ushort)values[9];
        // The foreground index is the low seven bits and the background index the next seven.
        info.Index.ForegroundIndex = (int)(fillColors & 127);
        fillColors >>= 7;
        info.Index.BackgroundIndex = (int)(fillColors & 127);
        // Every side is marked as set whatever the style bits said.
        info.BorderFlags |= BorderMask.AllSides;
        format.ChangedProperties = FormatInfo.Property.All;	//Assure that every format is written

        return format;
    }
    /// <summary>
    /// Turns the palette indexes stored on fonts and formats into SKColor values. It runs once,
    /// when the workbook-wide block closes, and throws when no font or no format was read.
    /// </summary>
    private void ResolveColors()
    {
        if (this.fonts.Count == 0 || this.formats.Count == 0)
        {
            throw new System.Exception(StringDecoder.Decode(-1320923951));
        }
        foreach (FontInfo font in this.fonts)
        {
            // Skips the null placeholder at font position 4.
            if (font != null)
            {
                font.Color = this.GetColor(font.ColorIndex);
            }
        }
        foreach (CellFormat format in this.formats)
        {
            FormatInfo info = format.GetInfo();
            // Slots map as 3 to right, 2 to left, 1 to bottom and 0 to top, matching how
            // ReadCellFormat filled them.
            format.GetBorders()[BorderSide.Right].SetColor(this.GetColor(info.Index.BorderColorIndexes[3]));
            format.GetBorders()[BorderSide.Left].SetColor(this.GetColor(info.Index.BorderColorIndexes[2]));
            format.GetBorders()[BorderSide.Bottom].SetColor(this.GetColor(info.Index.BorderColorIndexes[1]));
            format.GetBorders()[BorderSide.Top].SetColor(this.GetColor(info.Index.BorderColorIndexes[0]));
            info.BorderColors[4] = this.GetColor(info.Index.BorderColorIndexes[4]);
            info.BackgroundColor = this.GetColor(info.Index.BackgroundIndex);
            info.ForegroundColor = this.GetColor(info.Index.ForegroundIndex);
        }
    }
    /// <summary>
    /// Returns the palette color for an index; indexes past the last slot fall back to slot 0.
    /// </summary>
    private SkiaSharp.SKColor GetColor(int index)
    {
        if (index > this.palette.Length - 1)
        {
            index = 0;	   // the real Excel maps all invalid values to black
        }
        return this.palette[index];
    }
    /// <summary>
    /// Drops the palette indexes after colors are resolved: font color indexes become -1 and each
    /// format's Index becomes null, skipping the null font placeholder.
    /// </summary>
    private void ReleaseIndexes()
    {
        foreach (FontInfo font in this.fonts)
        {
            if (font != null)
            {
                font.ColorIndex = -1;
            }
        }
        foreach (object format in this.formats)
        {
            ((CellFormat)format).GetInfo().Index = null;
        }
    }
}
