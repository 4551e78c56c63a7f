/*
 * Parses a binary BIFF workbook stream into a cyvera Core Workbook. Open wraps the caller's stream
 * in an XLSReadStream, and ReadRecords reads each record together with its continuation parts into
 * a BlobList. ProcessRecord tracks which substream is current (workbook globals, worksheet, chart
 * sheet or chart embedded in a worksheet) and hands each record to ParseGlobals, ParseWorksheet or
 * AddChartRecord, which call one parser per record type. The parsers share reader state:
 * currentSheet and sheetIndex, biffVersion (which selects the older or newer record layouts), and
 * flags carried from one record to the next, such as frozen panes, user views, and shared-formula
 * and string-formula cells. After all records are read, the active and first sheets are applied
 * and the VBA and Ctls storages are attached when they can be loaded.
 */
using System;
using System.Drawing;

using System.Collections;
using System.IO;
using System.Text;
using cyvera.Core;
using asp;

using PrivovanSoft.Document;

namespace cyvera.ReadEngine
{
    /// <summary>
    /// Binary Microsoft Excel file parser
    /// </summary>
    class XLSReader
    {
        /// <summary>
        /// Wraps the caller's stream for record-level reading; Open creates it and closes it and
        /// sets it to null before returning, so it is only valid while a read is in progress
        /// (ParseFilePass and the protection checks use it then).
        /// </summary>
        private XLSReadStream readStream;

        /// <summary>
        /// Target workbook given to the constructor; ReadWorkbook clears it at the start of every
        /// Open, so each read replaces its previous contents.
        /// </summary>
        private cyvera.Core.Workbook workbook;

        /// <summary>
        /// Sheet that worksheet and chart-sheet records write into; BeginWorksheet or a chart-sheet
        /// BOF sets it. Records in the globals substream write to the workbook instead.
        /// </summary>
        private cyvera.Core.Worksheet currentSheet;

        /// <summary>
        /// Current substream: 0 between substreams, 1 workbook globals, 2 worksheet, 3 chart sheet,
        /// 4 chart embedded in a worksheet. ParseBof and ParseEmbeddedChartBof set it, and the end
        /// record (opcode 10) returns it to 0, or from 4 back to 2.
        /// </summary>
        private int substreamType;

        /// <summary>
        /// One-based index of the sheet most recently begun; each worksheet or chart-sheet BOF
        /// increments it, and ReadRecords compares it with the worksheet count to recognise the
        /// normal end of the stream.
        /// </summary>
        private int sheetIndex = 0;

        /// <summary>
        /// BIFF version taken from the workbook <BOF> record.
        /// </summary>
        private int biffVersion;

        /// <summary>
        /// Count <FONT> records.
        /// </summary>
        private int fontCount;

        /// <summary>
        /// Count <XF> records.
        /// </summary>
        private int xfCount;

        /// <summary>
        /// Set once a setup record has been applied to the current sheet; only after that does a
        /// user-view begin record start skipping page settings, so a user-view block that comes
        /// before any setup record is read as the sheet's own settings.
        /// </summary>
        private bool setupParsed;

        /// <summary>
        /// True between user-view begin and end records; while it is set, setup, margin, centering
        /// and header/footer records are ignored, so they don't overwrite the sheet's own page
        /// settings. BeginWorksheet resets this flag and the three around it for each sheet.
        /// </summary>
        private bool inUserView;

        /// <summary>
        /// Fit-to-pages flag from bit 8 of the most recent WsBool options in this sheet; ParseSetup
        /// writes it into PageSetup again after its own fields, so a setup record that follows
        /// keeps it.
        /// </summary>
        private bool fitToPages;

        /// <summary>
        /// Taken from bit 3 of the Window2 options; ParsePane reads it to decide whether the split
        /// values are row and column counts or distances to convert, so the Window2 record must
        /// come before the pane record.
        /// </summary>
        private bool frozenPanes;

        /// <summary>
        /// Number of active worksheet in book.
        /// </summary>
        private int activeSheet = 0;

        /// <summary>
        /// The index of the first visible sheet tab in the workbook.
        /// </summary>
        private int firstSheet = 0;

        /// <summary>
        /// Row index in the worksheet of the cell, whose formula
        /// is defined by a shared formula.
        /// </summary>
        private int sharedFormulaRow;

        /// <summary>
        /// Column index in the worksheet of the cell, whose formula
        /// is defined by a shared formula.
        /// </summary>
        private int sharedFormulaColumn;

        /// <summary>
        /// Indicates that a cached value waits for the shared formula
        /// of the current cell.
        /// </summary>
        private bool hasPendingValue = false;

        /// <summary>
        /// Cached value for the shared formula of the current cell.
        /// </summary>
        private object pendingValue = null;

        /// <summary>
        /// Internal index of the <NAME> records.
        /// </summary>
        private int nameIndex = 0;

        /// <summary>
        /// <NAME> records kept until the end of the globals substream (BIFF5).
        /// </summary>
        private SortedList pendingNames;

        /// <summary>
        /// A "sheet names" list, only for BIFF5 files (ptg 3D).
        /// </summary>
        private ArrayList sheetNames;

        /// <summary>
        /// Chart currently being read.
        /// </summary>
        private cyvera.Core.Escher.XLSCustomChart chart;

        /// <summary>
        /// Position of the current record in the stream.
        /// </summary>
        private long recordPosition;


        /// <summary>
        /// The temporary variable contains the current row index
        /// of a cell formula, whose value is a string.
        /// </summary>
        private int stringFormulaRow = -1;

        /// <summary>
        /// The temporary variable contains the current column index
        /// of a cell formula, whose value is a string.
        /// </summary>
        private int stringFormulaColumn = -1;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="workbook">Parent Excel workbook class</param>
        public XLSReader(cyvera.Core.Workbook workbook)
        {
            this.workbook = workbook;
          
        }

        /// <summary>
        /// Only a version of exactly 0x500 maps to Excel 5; any other value, including 0 before a
        /// globals BOF has been read, reports the Excel 97 format.
        /// </summary>
        public XlFileFormat FileFormat
        {
            get
            {
                if (biffVersion == 0x500)
                    return XlFileFormat.xlExcel5;
                else
                    return XlFileFormat.xlExcel97;
            }
        }


        /// <summary>
        /// Opens without a password by passing an empty string to the two-argument overload.
        /// </summary>
        public int Open(Stream stream)
        {
            return Open(stream, string.Empty);
        }

        /// <summary>
        /// Returns -1 when the read stream can't be created; otherwise returns ReadWorkbook's
        /// status, where 1 is success and any other value is the first non-1 parser result or the
        /// stream's failure status. The read stream is closed and released whenever it was created.
        /// </summary>
        public int Open(Stream stream, string password)
        {
            try
            {
                readStream = new XLSReadStream(stream, password);
            }
            catch
            {
                return -1;
            }
            int result = ReadWorkbook();
            readStream.Close();
            readStream = null;
            return result;
        }

        /// <summary>
        /// Resets the per-read name counter, the pending BIFF5 names and the sheet-name list, then
        /// reads all records. Only on success does it apply the active sheet and attach the VBA
        /// storage, plus the Ctls stream for versions 1536 and up. A failure or exception while
        /// loading either storage leaves that workbook field null and doesn't fail the read.
        /// </summary>
        private int ReadWorkbook()
        {
            workbook.Clear();
            nameIndex = 0;
            pendingNames = new SortedList();
            sheetNames = new ArrayList();
            int result = ReadRecords();
            if (result == 1)
            {
                result = ActivateSheets();
            }
            if (result == 1)
            {
                cyvera.Core.XLSFileStorage xLSFileStorage;
                if (biffVersion >= 1536)
                {
                    xLSFileStorage = new cyvera.Core.XLSFileStorage("_VBA_PROJECT_CUR");
                }
                else
                {
                    xLSFileStorage = new cyvera.Core.XLSFileStorage("_VBA_PROJECT_CUR");
                }
                try
                {
                    if (xLSFileStorage.Load(readStream.storage) == 1)
                    {
                        workbook.vba = xLSFileStorage;
                    }
                    else
                    {
                        workbook.vba = null;
                    }
                }
                catch
                {
                    workbook.vba = null;
                }
            }
            if (result == 1 && biffVersion >= 1536)
            {
                XLSFileStream xLSFileStream = new XLSFileStream("Ctls", 0u);
                try
                {
                    if (xLSFileStream.Load(readStream.storage) == 1)
                    {
                        workbook.ctls = xLSFileStream;
                    }
                    else
                    {
                        workbook.ctls = null;
                    }
                }
                catch
                {
                    workbook.ctls = null;
                }
            }
            return result;
        }

        /// <summary>
        /// Main record loop. Each pass reads one record's header and body, then keeps reading while
        /// the next header is a continuation, so parsers see every part of a logical record. The
        /// header after the current record is read ahead, so nextOpcode and len always describe the
        /// record that follows the one being processed. The result is 1 on a normal end, a parser's
        /// non-1 result, or the stream's failure status.
        /// </summary>
        private int ReadRecords()
        {
            int processResult = 1;
            int status = 1;
            // The first part of each record uses a pooled buffer from this list, which Reset
            // clears after every record; a parser that needs the data later must copy it, as
            // ParseNameRecord does for BIFF5 names.
            BlobList blobList = new BlobList(8224);
            int partCount = 0;
            int opcode = 0;
            long position = 0L;
            int nextOpcode = 0;
            int len = 0;
            bool isContinued = false;
            recordPosition = 0L;
            position = readStream.Position;
            status = readStream.ReadHeader(out nextOpcode, out len);
            while (status == 1)
            {
                partCount = 0;
                opcode = nextOpcode;
                // Holds the stream offset of the current record's header, captured before that
                // header was read.
                recordPosition = position;
                do
                {
                    Blob blob;
                    // A zero-length body gets a null blob; ParseGlobals and ParseWorksheet return
                    // 1 for a null first part, so such records are skipped.
                    if (len > 0)
                    {
                        if (partCount == 0)
                        {
                            blob = blobList.GetBuff(len);
                        }
                        else
                        {
                            blob = new Blob(len);
                        }
                    }
                    else
                    {
                        blob = null;
                    }
                    status = readStream.ReadBody(len, blob);
                    if (status == 1)
                    {
                        blobList[partCount] = blob;
                        partCount++;
                        position = readStream.Position;
                        status = readStream.ReadHeader(out nextOpcode, out len);
                    }
                    if (status == 1)
                    {
                        // Parts are merged when the next header is opcode 60, or when two 235
                        // records follow each other. Inside a chart sheet (substream 3) nothing is
                        // merged, so the chart receives each record on its own.
                        isContinued = (substreamType != 3 && (nextOpcode == 60 || (opcode == 235 && nextOpcode == 235)));
                    }
                }
                while (isContinued && status == 1);
                // status > 0 is a normal read. partCount > 0 with a failed read covers the last
                // record of the stream: its body was read but the header after it could not be,
                // and it is still processed.
                if (status > 0 || partCount > 0)
                {
                    processResult = ProcessRecord(opcode, blobList);
                    if (processResult != 1)
                    {
                        // A parser result other than 1 replaces the status and ends the loop, so
                        // one failing record stops the whole read.
                        status = processResult;
                    }
                    else if (status < 0 && substreamType == 0 && workbook.worksheets.Count == sheetIndex)
                    {
                        status = 100;
                    }
                }
                // Clearing after each record lets the next record reuse the pooled first-part
                // buffer.
                blobList.Reset();
            }
            if (substreamType == 0 && status == 100)
            {
                status = 1;
            }
            return status;
        }

        /// <summary>
        /// Window1 indexes are zero-based and the worksheet collection is one-based, hence the +1.
        /// An active index not below sheetIndex (for example 3 when only 3 sheets were read) is
        /// ignored rather than activating a sheet that was never filled.
        /// </summary>
        private int ActivateSheets()
        {
            workbook.worksheets.SetFirstSheet(firstSheet + 1);
            if (activeSheet < sheetIndex)
            {
                workbook.worksheets[activeSheet + 1].Activate();
            }
            return 1;
        }

        /// <summary>
        /// Opcode 10 closes the current substream and is handled here for every substream kind; all
        /// other records go to the parser for the current substream. Between substreams only a BOF
        /// (2057) is acted on, so stray records there are skipped.
        /// </summary>
        private int ProcessRecord(int opcode, BlobList records)
        {
            int result = 1;
            if (opcode == 10)
            {
                // The font list is given the count only when more than five fonts were read in the
                // globals; with five or fewer it keeps its own default.
                if (substreamType == 1 && fontCount > 5)
                {
                    workbook.xflist.Fonts.SetDefaultCount(fontCount);
                }
                // A worksheet's drawing is finalized only after all of that sheet's records,
                // including its drawing and object records, have been passed to it.
                if (substreamType == 2)
                {
                    currentSheet.Drawing.FinalizeParse();
                }
                // The chart receives the closing opcode 10 with no body before it is attached to
                // the chart sheet, so its record sequence is complete when the sheet takes it.
                if (substreamType == 3)
                {
                    this.chart.AddData((ushort)10, 0, null);
                    this.currentSheet.SetChartData(this.chart);
                    this.chart = null;
                }
                // BIFF5 names are resolved only now, after the globals' extern-sheet records have
                // filled sheetNames; the SortedList yields them in ascending nameIndex order,
                // which is the order in which they were read.
                if (substreamType == 1 && biffVersion < 1536 && pendingNames.Count > 0)
                {
                    int count = pendingNames.Count;
                    if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            int index = (int)pendingNames.GetKey(i);
                            Blob data = (Blob)pendingNames.GetByIndex(i);
                            AddName(index, data);
                        }
                    }
                }
                // An embedded chart ends by attaching to the worksheet's drawing and returning to
                // substream 2, because the worksheet's records continue after it; every other
                // substream returns to 0.
                if (substreamType == 4)
                {
                    this.chart.AddData((ushort)10, 0, null);
                    this.currentSheet.Drawing.SetChartData(this.chart);
                    this.chart = null;
                    substreamType = 2;
                }
                else
                {
                    substreamType = 0;
                }
            }
            else
            {
                switch (substreamType)
                {
                    case 0:
                        if (opcode == 2057)
                        {
                            ParseBof(records[0]);
                        }
                        break;
                    case 1:
                        result = this.ParseGlobals(opcode, records);
                        break;
                    case 2:
                        result = this.ParseWorksheet(opcode, records);
                        break;
                    case 3:
                        result = this.AddChartRecord(opcode, records);
                        break;
                    case 4:
                        result = this.AddChartRecord(opcode, records);
                        break;
                }
            }
            return result;
        }

        /// <summary>
        /// Forwards a record to the chart being built. Parts after the first are sent with opcode
        /// 60, so a merged record reaches the chart as the original record followed by its
        /// continuation records. A null or empty list sends only the opcode, and a null part is
        /// sent with length 0.
        /// </summary>
        private int AddChartRecord(int opcode, BlobList records)
        {
            if (records == null)
            {
                this.chart.AddData((ushort)opcode, 0, null);
            }
            else
            {
                int count = records.Count;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        if (i > 0)
                        {
                            opcode = 60;
                        }
                        Blob blob = records[i];
                        int len;
                        if (blob != null)
                        {
                            len = (int)blob.DataLength;
                        }
                        else
                        {
                            len = 0;
                            blob = null;
                        }
                        this.chart.AddData((ushort)opcode, (ushort)len, blob);
                    }
                }
                else
                {
                    this.chart.AddData((ushort)opcode, 0, null);
                }
            }
            return 1;
        }

        /// <summary>
        /// Reads the version (word 0) and substream type (word 2) of a BOF record; bodies of 4
        /// bytes or fewer fail with -1. Types other than 5, 16 and 32 change no state but still go
        /// through the checks below.
        /// </summary>
        private int ParseBof(Blob record)
        {
            int result = 1;
            if (record.DataLength <= 4u)
            {
                return -1;
            }
            int version = record.GetWord(0);
            int type = record.GetWord(2);
            switch (type)
            {
                case 5:
                    substreamType = 1;
                    // Only 1280 and 1536 are accepted as versions; any other value leaves
                    // biffVersion unchanged.
                    if (version == 1280 || version == 1536)
                    {
                        biffVersion = version;
                    }
                    break;
                case 16:
                    substreamType = 2;
                    this.BeginWorksheet();
                    break;
                // A chart sheet takes the next sheet slot, just as a worksheet does, and adds a
                // sheet when the BOUNDSHEET records created fewer; the chart is given the BOF
                // record itself first.
                case 32:
                    substreamType = 3;
                    sheetIndex++;
                    if (sheetIndex > this.workbook.worksheets.Count)
                    {
                        workbook.worksheets.Add();
                    }
                    currentSheet = this.workbook.worksheets[sheetIndex];
                    this.chart = new cyvera.Core.Escher.XLSCustomChart(this.workbook.FormulaEngine, (ushort)biffVersion);
                    this.chart.AddData(2057, (ushort)record.DataLength, record);
                    break;
            }
            // sheetNames is replaced at every BOF, so the BIFF5 extern-sheet list only covers the
            // substream in progress; pending BIFF5 names have already used it when the globals
            // ended.
            this.sheetNames = new ArrayList();
            // biffVersion stays 0 until a globals BOF with an accepted version is seen, so a
            // stream whose first BOF is a worksheet, a chart or an unknown version fails here with
            // -1.
            if (this.biffVersion == 0)
            {
                result = -1;
            }
            return result;
        }

        /// <summary>
        /// Handles a BOF found inside a worksheet: only the chart type (32) switches to substream 4
        /// and starts a chart, and other types are ignored while the worksheet continues. Bodies of
        /// 4 bytes or fewer return -1.
        /// </summary>
        private int ParseEmbeddedChartBof(Blob record)
        {
            if (record.DataLength <= 4u)
            {
                return -1;
            }
            if (record.GetWord(2) == 32)
            {
                substreamType = 4;
                this.chart = new cyvera.Core.Escher.XLSCustomChart(this.workbook.FormulaEngine, (ushort)biffVersion);
                this.chart.AddData(2057, (ushort)record.DataLength, record);
            }
            return 1;
        }

        /// <summary>
        /// Moves to the next sheet slot and adds a worksheet when the stream holds more sheets than
        /// the BOUNDSHEET records created. Sheets are matched only by order: the nth sheet
        /// substream fills worksheets[n].
        /// </summary>
        private void BeginWorksheet()
        {
            this.setupParsed = false;
            this.inUserView = false;
            this.fitToPages = false;
            this.frozenPanes = false;
            sheetIndex++;
            if (this.sheetIndex > this.workbook.worksheets.Count)
            {
                this.workbook.worksheets.Add();
            }
            this.currentSheet = this.workbook.worksheets[this.sheetIndex];
        }

        /// <summary>
        /// Parse Workbook Global Substream 
        /// </summary>
        /// <param name="opcode">Record type</param>
        /// <param name="records">Blobs contain the record's body</param>
        private int ParseGlobals(int opcode, BlobList records)
        {
            // A null list or null first part is skipped with success. The chosen parser's result
            // is returned unchanged, so any -1 ends ReadRecords.
            if (records == null || records[0] == null)
            {
                return 1;
            }
            switch (opcode)
            {
                case 15:
                    return ParseReferenceMode(records[0]);
                case 47:
                    return this.ParseFilePass(records[0]);
                case 61:
                    return ParseWindow1(records[0]);
                case 18:
                    return ParseProtect(records[0]);
                case 19:
                    return ParsePassword(records[0]);
                case 24:
                    return this.ParseNameRecord(records[0]);
                case 34:
                    return this.ParseDateMode(records[0]);
                case 49:
                    return this.ParseFont(records[0]);
                case 1054:
                    return this.ParseFormat(records[0]);
                case 659:
                    return this.ParseStyle(records[0]);
                case 224:
                    return this.ParseXF(records[0]);
                case 252:
                    return this.ParseSst(records);
                case 133:
                    return this.ParseBoundSheet(records[0]);
                case 146:
                    return this.ParsePalette(records[0]);
                case 23:
                    return this.ParseExternSheet(records[0]);
                case 430:
                    return this.ParseSupBook(records[0]);
                case 35:
                    return this.ParseExternName(records[0]);
                case 235:
                    return this.ParseDrawingGroup(records);
                case 442:
                    return ParseCodeName(records[0]);
                // A BOF inside the globals means the globals ended without their end record.
                // Closing them through ProcessRecord(10, null) first applies the font count and
                // BIFF5 names, and then the BOF is handled in substream 0 and starts the next
                // substream.
                case 2057:
                    ProcessRecord(10, null);
                    return ProcessRecord(opcode, records);
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Parse Worksheet SubStream 
        /// </summary>
        /// <param name="opcode">Record type</param>
        /// <param name="records">Blobs contain the record's body</param>
        private int ParseWorksheet(int opcode, BlobList records)
        {
            // Same empty-record check as ParseGlobals; opcodes not listed return 1, so those
            // records are skipped.
            if (records == null || records[0] == null)
            {
                return 1;
            }
            switch (opcode)
            {
                case 515:
                    return this.ParseNumber(records[0]);
                case 517:
                    return this.ParseBoolErr(records[0]);
                case 638:
                    return this.ParseRk(records[0]);
                case 189:
                    return this.ParseMulRk(records[0]);
                case 516:
                    return this.ParseLabel(records[0]);
                case 214:
                    return this.ParseRString(records[0]);
                case 253:
                    return this.ParseLabelSst(records[0]);
                case 513:
                    return this.ParseBlank(records[0]);
                case 190:
                    return this.ParseMulBlank(records[0]);
                case 125:
                    return this.ParseColInfo(records[0]);
                case 519:
                    return this.ParseFormulaString(records[0]);
                case 520:
                    return this.ParseRow(records[0]);
                case 29:
                    return this.ParseSelection(records[0]);
                case 574:
                    return this.ParseWindow2(records[0]);
                case 65:
                    return this.ParsePane(records[0]);
                case 161:
                    return this.ParseSetup(records[0]);
                case 43:
                    return this.ParsePrintGridlines(records[0]);
                case 42:
                    return this.ParsePrintHeaders(records[0]);
                case 27:
                    return this.ParseHorizontalPageBreaks(records[0]);
                case 26:
                    return this.ParseVerticalPageBreaks(records[0]);
                case 129:
                    return this.ParseWsBool(records[0]);
                case 157:
                    return this.ParseAutoFilterInfo(records[0]);
                case 158:
                    return this.ParseAutoFilter(records[0]);
                case 229:
                    return this.ParseMergedCells(records[0]);
                // Opcodes 6 and 1030 are both read by the same formula parser.
                case 6:
                case 1030:
                    return this.ParseFormula(records[0]);
                case 1212:
                    return this.ParseSharedFormula(records[0]);
                // Records 38 to 41 map to the left, right, top and bottom margins through the side
                // argument 1 to 4.
                case 38:
                    return ParseMargin(records[0], 1);
                case 39:
                    return ParseMargin(records[0], 2);
                case 40:
                    return ParseMargin(records[0], 3);
                case 41:
                    return ParseMargin(records[0], 4);
                case 131:
                    return this.ParseCentering(records[0], 1);
                case 132:
                    return this.ParseCentering(records[0], 2);
                case 20:
                    return this.ParseHeaderFooter(records[0], 1);
                case 21:
                    return this.ParseHeaderFooter(records[0], 2);
                case 23:
                    return this.ParseExternSheet(records[0]);
                case 160:
                    return this.ParseZoom(records[0]);
                case 18:
                    return this.ParseProtect(records[0]);
                case 19:
                    return this.ParsePassword(records[0]);
                // The kind argument selects the width conversion: 153 passes its width unscaled,
                // and 85 is scaled first.
                case 85:
                    return this.ParseDefaultColumnWidth(records[0], 1);
                case 153:
                    return this.ParseDefaultColumnWidth(records[0], 2);
                case 549:
                    return this.ParseDefaultRowHeight(records[0]);
                case 28:
                    return this.ParseNote(records[0]);
                case 426:
                    return this.ParseUserViewBegin(records[0]);
                case 427:
                    return this.ParseUserViewEnd(records[0]);
                case 440:
                    return this.ParseHyperlink(records);
                case 2048:
                    return this.ParseHyperlinkTooltip(records[0]);
                case 236:
                    return this.ParseDrawing(records);
                case 93:
                    return this.ParseObject(records);
                case 438:
                    return this.ParseTextObject(records);
                case 442:
                    return ParseCodeName(records[0]);
                case 432:
                    return this.ParseCondFormat(records);
                case 433:
                    return this.ParseCondFormatRule(records);
                case 434:
                    return this.ParseDataValidations(records);
                case 446:
                    return this.ParseDataValidation(records);
                // A BOF inside a worksheet opens an embedded chart substream rather than a new
                // sheet.
                case 2057:
                    return this.ParseEmbeddedChartBof(records[0]);
                case 2151:
                    return this.ParseFeatureHeader(records[0]);
                default:
                    return 1;
            }
        }

        /// <summary>
        /// Needs 14 bytes: row, column and XF index words, then an 8-byte double at offset 6. Cells
        /// are addressed one-based while SetXFIndex takes the zero-based row and column from the
        /// record, a split that every cell parser here follows.
        /// </summary>
        private int ParseNumber(Blob record)
        {
            if (!this.HasLength(record, 14))
            {
                return -1;
            }
            int row = (int)record.GetWord(0);
            int column = (int)record.GetWord(2);
            int xfIndex = (int)record.GetWord(4);
            double value = record.GetDouble(6u);
            currentSheet.Cells[row + 1, column + 1].Value = value;
            currentSheet.SetXFIndex(row, column, xfIndex);
            return 1;
        }

        /// <summary>
        /// Byte 6 is the value and byte 7 selects its kind. Only kind 0 stores a boolean, which is
        /// true exactly when the value byte is 1; other kinds set no value but still apply the XF
        /// index.
        /// </summary>
        private int ParseBoolErr(Blob record)
        {
            if (!this.HasLength(record, 7))
            {
                return -1;
            }
            int row = (int)record.GetWord(0);
            int column = (int)record.GetWord(2);
            int xfIndex = (int)record.GetWord(4);
            byte value = record.GetByte(6);
            if (record.GetByte(7) == 0)
            {
                this.currentSheet.Cells[row + 1, column + 1].Value = (value == 1);
            }
            currentSheet.SetXFIndex(row, column, xfIndex);
            return 1;
        }

        /// <summary>
        /// Decodes a 32-bit RK number. With bit 1 clear, the bits (after bit 0 is cleared) become
        /// the high 32 bits of a double whose low 32 bits are zero, so 0x3FF00000 gives 1.0. With
        /// bit 1 set, bits 2 to 31 are a signed integer, so 0x192 gives 402 &gt;&gt; 2 = 100. Bit 0
        /// then divides by 100, so 0x193 gives 1.0.
        /// </summary>
        private double DecodeRk(uint rk)
        {
            bool isFloat = (rk & 2u) == 0u; // bit 1: 0 = IEEE number, 1 = integer
            bool isScaled = (rk & 1u) == 1u; // bit 0: 1 = value is multiplied by 100

            double result;
            if (isFloat)
            {
                if (isScaled)
                {
                    // Bit 0 is known to be set here, so subtracting 1 clears it before the bits
                    // are used as the double's high half.
                    rk -= 1;
                }

                byte[] array = new byte[8];
                for (int i = 0; i < 4; i++)
                {
                    array[i] = 0;
                }
                byte[] bytes = BitConverter.GetBytes(rk);
                for (int i = 0; i < 4; i++)
                {
                    array[i + 4] = bytes[i];
                }
                result = BitConverter.ToDouble(array, 0);
            }
            else
            {
                uint value = rk >> 2;
                // The shift leaves bits 30 and 31 zero; when the original top bit is set, they are
                // filled with ones to keep the sign. Example: 0xFFFFFFFE shifts to 0x3FFFFFFF and
                // becomes 0xFFFFFFFF, which is -1.
                if ((rk & 0x80000000u) > 0u)
                {
                    value |= 0xC0000000u;
                }
                result = Convert.ToDouble((int)value);
            }
            if (isScaled)
            {
                result /= 100.0;
            }
            return result;
        }

        /// <summary>
        /// A single RK cell: row, column and XF index words, then the 32-bit RK value at offset 6,
        /// decoded by DecodeRk. Needs 10 bytes.
        /// </summary>
        private int ParseRk(Blob record)
        {
            if (!this.HasLength(record, 10))
            {
                return -1;
            }
            int row = (int)record.GetWord(0);
            int column = (int)record.GetWord(2);
            int xfIndex = (int)record.GetWord(4);
            uint rkValue = record.GetLong(6u);
            double value = this.DecodeRk(rkValue);
            currentSheet.Cells[row + 1, column + 1].Value = value;
            currentSheet.SetXFIndex(row, column, xfIndex);
            return 1;
        }

        /// <summary>
        /// A run of RK cells in one row: row and first column at 0 and 2, then 6-byte entries (XF
        /// word, RK long) from offset 4, then a trailing 2-byte field. The count (length - 6) / 6
        /// excludes head and tail: an 18-byte body holds 2 cells, read at offsets 4/6 and 10/12, in
        /// columns firstColumn and firstColumn + 1.
        /// </summary>
        private int ParseMulRk(Blob record)
        {
            if (!this.HasLength(record, 12))
            {
                return -1;
            }
            int count = (int)((record.DataLength - 6u) / 6u);
            if (count <= 0)
            {
                return 1;
            }
            int row = (int)record.GetWord(0);
            int firstColumn = (int)record.GetWord(2);
            for (int i = 0; i < count; i++)
            {
                int xfIndex = (int)record.GetWord(4 + i * 6);
                double value = this.DecodeRk(record.GetLong((uint)(6 + i * 6)));
                this.currentSheet.Cells[row + 1, i + firstColumn + 1].Value = value;
                this.currentSheet.SetXFIndex(row, i + firstColumn, xfIndex);
            }
            return 1;
        }

        /// <summary>
        /// The string at offset 6 is stored with a leading apostrophe, which marks the value as
        /// literal text. The last GetBiffString argument is true for versions 1536 and up.
        /// </summary>
        private int ParseLabel(Blob record)
        {
            if (!this.HasLength(record, 7))
            {
                return -1;
            }
            int row = (int)record.GetWord(0);
            int column = (int)record.GetWord(2);
            int xfIndex = (int)record.GetWord(4);
            string biffString = record.GetBiffString(6, false, this.biffVersion >= 1536);
            this.currentSheet.Cells[row + 1, column + 1].Value = "'" + biffString;
            this.currentSheet.SetXFIndex(row, column, xfIndex);
            return 1;
        }

        /// <summary>
        /// Read exactly like ParseLabel: only the string at offset 6 is used, and nothing after it
        /// in the record is read.
        /// </summary>
        private int ParseRString(Blob record)
        {
            if (!this.HasLength(record, 7))
            {
                return -1;
            }
            int row = (int)record.GetWord(0);
            int column = (int)record.GetWord(2);
            int xfIndex = (int)record.GetWord(4);
            string biffString = record.GetBiffString(6, false, this.biffVersion >= 1536);
            this.currentSheet.Cells[row + 1, column + 1].Value = "'" + biffString;
            this.currentSheet.SetXFIndex(row, column, xfIndex);
            return 1;
        }

        /// <summary>
        /// Stores a reference into the shared string table rather than text: the 32-bit index at
        /// offset 6 refers to the table that ParseSst fills while reading the globals.
        /// </summary>
        private int ParseLabelSst(Blob record)
        {
            if (!this.HasLength(record, 8))
            {
                return -1;
            }
            int row = (int)record.GetWord(0);
            int column = (int)record.GetWord(2);
            int xfIndex = (int)record.GetWord(4);
            int sSTIndex = (int)record.GetLong(6u);
            this.currentSheet.SetCellSSTLabel(row, column, sSTIndex);
            this.currentSheet.SetXFIndex(row, column, xfIndex);
            return 1;
        }

        /// <summary>
        /// Sets the cell value to null, so only the formatting from its XF index is kept.
        /// </summary>
        private int ParseBlank(Blob record)
        {
            if (!this.HasLength(record, 6))
            {
                return -1;
            }
            int row = (int)record.GetWord(0);
            int column = (int)record.GetWord(2);
            int xfIndex = (int)record.GetWord(4);
            this.currentSheet.Cells[row + 1, column + 1].Value = null;
            this.currentSheet.SetXFIndex(row, column, xfIndex);
            return 1;
        }

        /// <summary>
        /// Like ParseMulRk but with 2-byte XF entries: count = (length - 6) / 2, so a 10-byte body
        /// covers 2 cells, with XF words at offsets 4 and 6.
        /// </summary>
        private int ParseMulBlank(Blob record)
        {
            if (!this.HasLength(record, 8))
            {
                return -1;
            }
            int count = (int)((record.DataLength - 6u) / 2u);
            if (count <= 0)
            {
                return 1;
            }
            int row = (int)record.GetWord(0);
            int firstColumn = (int)record.GetWord(2);
            for (int i = 0; i < count; i++)
            {
                int xfIndex = (int)record.GetWord(4 + i * 2);
                this.currentSheet.Cells[row + 1, i + firstColumn + 1].Value = null;
                this.currentSheet.SetXFIndex(row, i + firstColumn, xfIndex);
            }
            return 1;
        }

        /// <summary>
        /// Applies one width, XF index, hidden flag and outline level to every column from the
        /// first index to the last, both included. The outline level is bits 8 to 10 of the options
        /// plus one: options 0x0201 give hidden = true and level 3.
        /// </summary>
        private int ParseColInfo(Blob record)
        {
            if (!this.HasLength(record, 10))
            {
                return -1;
            }
            int column = (int)record.GetWord(0);
            int column2 = (int)record.GetWord(2);
            ushort width = record.GetWord(4);
            int xfIndex = (int)record.GetWord(6);
            ushort optionFlags = record.GetWord(8);
            bool isHidden = ((int)optionFlags & 1) > 0;
            byte outlineLevel = (byte)((optionFlags >> 8 & 7) + 1);
            int current = column;
            while (current <= column2)
            {
                this.currentSheet.columnlist.SetColInfo(current, width, isHidden, xfIndex, outlineLevel);
                current++;
            }
            return 1;
        }

        /// <summary>
        /// Word 6 is passed on with bit 15 cleared; when that bit was set the isCollapsed argument
        /// is false, otherwise it is true. The 32-bit options at offset 12 supply the outline level
        /// (bits 0 to 2, plus one), the flags from bits 5, 6 and 7, and the XF index from bits 16
        /// to 27.
        /// </summary>
        private int ParseRow(Blob record)
        {
            int row = (int)record.GetWord(0);
            ushort optionsFlags = record.GetWord(6);
            bool isCollapsed;
            if ((int)(optionsFlags & 32768) > 0)
            {
                isCollapsed = false;
                optionsFlags &= 32767;
            }
            else
            {
                isCollapsed = true;
            }
            uint options = record.GetLong(12u);
            byte outlineLevel = (byte)((options & 7u) + 1u);
            bool isThick = (options & 128u) != 0u;
            bool isHidden = (options & 32u) != 0u;
            bool theClash = (options & 64u) != 0u;
            int xfIndex = (int)options >> 16 & 4095;
            this.currentSheet.rowlist.SetRowInfo(row, optionsFlags, isCollapsed, xfIndex, isThick, isHidden, outlineLevel, theClash);
            return 1;
        }

        /// <summary>
        /// Stores the word at offset 0 as the workbook's 1904 setting; needs 2 bytes.
        /// </summary>
        private int ParseDateMode(Blob record)
        {
            if (!this.HasLength(record, 2))
            {
                return -1;
            }
            this.workbook._1904 = (int)record.GetWord(0);
            return 1;
        }

        /// <summary>
        /// The word at offset 5 picks which 6-byte range after the 9-byte head is used: 0 selects
        /// offset 9 and 1 selects offset 15, and the record must be long enough to hold that range.
        /// In each range, rows are words and the columns are single bytes at offsets 4 and 5.
        /// </summary>
        private int ParseSelection(Blob record)
        {
            if (!this.HasLength(record, 9))
            {
                return -1;
            }
            int offset = (int)(record.GetWord(5) * 6 + 9);
            if (!this.HasLength(record, offset + 6))
            {
                return -1;
            }
            int firstRow = (int)record.GetWord(offset);
            int lastRow = (int)record.GetWord(offset + 2);
            // A range from row 0 to 16383 is stretched to end at row 65535, so it is selected as
            // the whole column.
            if (firstRow == 0 && lastRow == 16383)
            {
                lastRow = 65535;
            }
            int firstColumn = (int)record.GetByte(offset + 4);
            int lastColumn = (int)record.GetByte(offset + 5);
            this.currentSheet.Cells[firstRow + 1, firstColumn + 1, lastRow + 1, lastColumn + 1].Select();
            return 1;
        }

        /// <summary>
        /// Option bits used: 1 gridlines, 3 frozen panes, 4 zero values, 6 right-to-left, 9
        /// selected tab, 11 page break preview. Words 2 and 4 are the zero-based top row and left
        /// column, stored one-based as the scroll position.
        /// </summary>
        private int ParseWindow2(Blob record)
        {
            uint options = (uint)record.GetWord(0);
            cyvera.Core.Worksheet worksheet = this.currentSheet;
            worksheet.DisplayGridlines = ((options & 2u) > 0u);
            worksheet.DisplayRightToLeft = ((options & 64u) > 0u);
            worksheet.DisplayZeros = ((options & 16u) > 0u);
            // frozen pane info
            this.frozenPanes = ((options & 8u) > 0u);
            worksheet.Selected = ((options & 512u) > 0u);
            if ((options & 2048u) > 0u)
            {
                // Zoom is read before the view is switched and written back afterwards, so the
                // sheet keeps its zoom whatever the View setter does to it.
                int zoom = worksheet.Zoom;
                worksheet.View = XlWindowView.xlPageBreakPreview;
                worksheet.Zoom = zoom;
            }
            int rowTop = (int)record.GetWord(2);
            // ParsePane starts its walk from these scroll positions, so it relies on this record
            // being read first.
            worksheet.ScrollRow = rowTop + 1;
            int column = (int)record.GetWord(4);
            worksheet.ScrollColumn = column + 1;
            return 1;
        }

        /// <summary>
        /// With frozen panes, the split words are taken directly as counts: word 2 as rows and word
        /// 0 as columns. Otherwise they are distances: after subtracting fixed offsets (390 and
        /// 255) and scaling, they are walked across the column widths and row heights from the
        /// scroll position to get fractional counts.
        /// </summary>
        private int ParsePane(Blob record)
        {
            int horizontalSplit = (int)record.GetWord(0);
            int verticalSplit = (int)record.GetWord(2);
            int rowTop = (int)record.GetWord(4);
            int colLeft = (int)record.GetWord(6);
            cyvera.Core.Worksheet worksheet = this.currentSheet;
            if (this.frozenPanes)
            {
                worksheet.SplitRow = (double)verticalSplit;
                worksheet.SplitColumn = (double)horizontalSplit;
                worksheet.FreezePanes = true;
                worksheet.Pane.RowTop = rowTop;
                worksheet.Pane.ColLeft = colLeft;
            }
            else
            {
                double width = (double)((float)(horizontalSplit - 390) / 113.879f);
                double height = (double)((float)(verticalSplit - 255) / 20f);
                if (width < 0.0)
                {
                    width = 0.0;
                }
                if (height < 0.0)
                {
                    height = 0.0;
                }
                int scrollRow = worksheet.ScrollRow;
                int scrollColumn = worksheet.ScrollColumn;
                double splitRow = 0.0;
                double splitColumn = 0.0;
                // Each column covered fully adds 1 and a partly covered column adds its fraction:
                // with width 15 and columns 10 wide, the first column adds 1 (5 left) and the
                // second adds 0.5, giving 1.5. Rows work the same way with heights, and both
                // results are rounded to two decimals.
                while (width > 0.0)
                {
                    double columnWidth = worksheet.Cells[1, scrollColumn].Width;
                    if (width > columnWidth)
                    {
                        splitColumn += 1.0;
                    }
                    else
                    {
                        splitColumn += width / columnWidth;
                    }
                    width -= columnWidth;
                    scrollColumn++;
                }
                while (height > 0.0)
                {
                    double rowHeight = worksheet.Cells[scrollRow, 1].Height;
                    if (height > rowHeight)
                    {
                        splitRow += 1.0;
                    }
                    else
                    {
                        splitRow += height / rowHeight;
                    }
                    height -= rowHeight;
                    scrollRow++;
                }
                splitRow = Math.Round(splitRow, 2);
                splitColumn = Math.Round(splitColumn, 2);
                worksheet.SplitRow = splitRow;
                worksheet.SplitColumn = splitColumn;
                worksheet.FreezePanes = false;
                worksheet.Pane.RowTop = rowTop;
                worksheet.Pane.ColLeft = colLeft;
            }
            return 1;
        }

        /// <summary>
        /// A user-view block only counts once the sheet's own setup record has been read; before
        /// that, its records are applied as the sheet's settings.
        /// </summary>
        private int ParseUserViewBegin(Blob record)
        {
            if (this.setupParsed)
            {
                this.inUserView = true;
            }
            return 1;
        }

        private int ParseUserViewEnd(Blob record)
        {
            if (this.inUserView)
            {
                this.inUserView = false;
            }
            return 1;
        }

        /// <summary>
        /// Skipped inside a user view. Bit 2 of the options word at offset 10 sets paper size,
        /// zoom, orientation and order to fixed defaults; otherwise they come from the record, with
        /// order in bit 0, orientation in bit 1, black-and-white in bit 3, draft in bit 4 and notes
        /// in bit 5. Fit-to-page counts and the header and footer margins are read either way.
        /// </summary>
        private int ParseSetup(Blob record)
        {
            if (this.inUserView)
            {
                return 1;
            }
            IPageSetup pageSetup = this.currentSheet.PageSetup;
            int options = (int)record.GetWord(10);
            if ((options & 4) > 0)
            {
                pageSetup.PaperSize = XlPaperSize.xlNone;
                pageSetup.Zoom = 100;
                pageSetup.Orientation = XlPageOrientation.xlPortrait;
                pageSetup.Order = XlOrder.xlDownThenOver;
            }
            else
            {
                pageSetup.PaperSize = (XlPaperSize)((int)record.GetWord(0));
                pageSetup.Zoom = (int)record.GetWord(2);
                pageSetup.Order = (XlOrder)(options & 1);
                pageSetup.Orientation = (XlPageOrientation)(options >> 1 & 1);
                pageSetup.BlackAndWhite = ((options >> 3 & 1) > 0);
                pageSetup.Draft = ((options >> 4 & 1) > 0);
                pageSetup.PrintNotes = ((options >> 5 & 1) > 0);
            }
            pageSetup.FitToPagesWide = (int)record.GetWord(6);
            pageSetup.FitToPagesTall = (int)record.GetWord(8);
            pageSetup.HeaderMargin = record.GetDouble(16u);
            pageSetup.FooterMargin = record.GetDouble(24u);
            // Written again from the flag saved by ParseWsBool, which is false when no WsBool
            // record came earlier in this sheet.
            pageSetup.FitToPages = this.fitToPages;
            this.setupParsed = true;
            return 1;
        }

        /// <summary>
        /// Only a word of exactly 1 turns printing on; the headings record below follows the same
        /// rule.
        /// </summary>
        private int ParsePrintGridlines(Blob record)
        {
            this.currentSheet.PageSetup.PrintGridLines = (record.GetWord(0) == 1);
            return 1;
        }

        private int ParsePrintHeaders(Blob record)
        {
            this.currentSheet.PageSetup.PrintHeadings = (record.GetWord(0) == 1);
            return 1;
        }

        /// <summary>
        /// The count word is followed by one entry per break: 6 bytes each for versions 1536 and
        /// up, 2 bytes each below that, and the first word of each entry is the zero-based row.
        /// Example: 3 breaks at version 1536 need 2 + 18 = 20 bytes, with rows read at offsets 2, 8
        /// and 14.
        /// </summary>
        private int ParseHorizontalPageBreaks(Blob record)
        {
            if (!this.HasLength(record, 2))
            {
                return -1;
            }
            int count = (int)record.GetWord(0);
            if (!this.HasLength(record, 2 + count * (this.biffVersion >= 1536 ? 6 : 2)))
            {
                return -1;
            }
            for (int i = 0; i < count; i++)
            {
                int row;
                if (this.biffVersion >= 1536)
                {
                    row = (int)record.GetWord((uint)(2 + i * 6));
                }
                else
                {
                    row = (int)record.GetWord((uint)(2 + i * 2));
                }
                this.currentSheet.HPageBreaks.Add(row + 1);
            }
            return 1;
        }

        /// <summary>
        /// Same layout as the horizontal breaks; the first word of each entry is the zero-based
        /// column, added one-based.
        /// </summary>
        private int ParseVerticalPageBreaks(Blob record)
        {
            if (!this.HasLength(record, 2))
            {
                return -1;
            }
            int count = (int)record.GetWord(0);
            if (!this.HasLength(record, 2 + count * (this.biffVersion >= 1536 ? 6 : 2)))
            {
                return -1;
            }
            for (int i = 0; i < count; i++)
            {
                int column;
                if (this.biffVersion >= 1536)
                {
                    column = (int)record.GetWord((uint)(2 + i * 6));
                }
                else
                {
                    column = (int)record.GetWord((uint)(2 + i * 2));
                }
                this.currentSheet.VPageBreaks.Add(column + 1);
            }
            return 1;
        }

        /// <summary>
        /// Bit 0 shows automatic page breaks, and bit 8 is the fit-to-pages flag kept for
        /// ParseSetup. The summary positions only change when bits 7 and 6 are clear, moving the
        /// summary column to the left and the summary row above; set bits leave the outline as it
        /// was.
        /// </summary>
        private int ParseWsBool(Blob record)
        {
            int options = (int)record.GetWord(0);
            bool displayAutoBreaks = (options & 1) == 1;
            this.fitToPages = ((options & 256) > 0);
            this.currentSheet.PageSetup.FitToPages = this.fitToPages;
            this.currentSheet.DisplayAutomaticPageBreaks = displayAutoBreaks;
            if ((options & 128) == 0)
            {
                this.currentSheet.Outline.SummaryColumn = XlSummaryColumn.xlSummaryOnLeft;
            }
            if ((options & 64) == 0)
            {
                this.currentSheet.Outline.SummaryRow = XlSummaryRow.xlSummaryAbove;
            }
            return 1;
        }

        /// <summary>
        /// A count of zero leaves the autofilter's field count unchanged.
        /// </summary>
        private int ParseAutoFilterInfo(Blob record)
        {
            ushort count = record.GetWord(0);
            if (count > 0)
            {
                this.currentSheet.Autofilter.SetFieldCount((int)count);
            }
            return 1;
        }

        /// <summary>
        /// The whole record is passed to the sheet's autofilter together with the version.
        /// </summary>
        private int ParseAutoFilter(Blob record)
        {
            this.currentSheet.Autofilter.ParseAutofilterData(record, (ushort)biffVersion);
            return 1;
        }

        /// <summary>
        /// Each merged range is 8 bytes of words: first row, last row, first column, last column. A
        /// count of 2 needs 18 bytes and reads ranges at offsets 2 and 10.
        /// </summary>
        private int ParseMergedCells(Blob record)
        {
            if (!this.HasLength(record, 2))
            {
                return -1;
            }
            int count = (int)record.GetWord(0);
            if (!this.HasLength(record, 2 + count * 8))
            {
                return -1;
            }
            for (int i = 0; i < count; i++)
            {
                int firstRow = (int)record.GetWord((uint)(2 + i * 8));
                int lastRow = (int)record.GetWord((uint)(2 + i * 8 + 2));
                int firstColumn = (int)record.GetWord((uint)(2 + i * 8 + 4));
                int lastColumn = (int)record.GetWord((uint)(2 + i * 8 + 6));
                this.currentSheet.Cells[firstRow + 1, firstColumn + 1, lastRow + 1, lastColumn + 1].Merge(false);
            }
            return 1;
        }

        /// <summary>
        /// Supplies the string result of the formula read just before it. ParseFormula records the
        /// cell when its result type is string, and this record fills that formula's value. When no
        /// such cell is waiting, or it has no compiled formula, the record is ignored.
        /// </summary>
        private int ParseFormulaString(Blob record)
        {
            if (!HasLength(record, 1))
            {
                return -1;
            }
            if (stringFormulaRow == -1 || stringFormulaColumn == -1)
            {
                return 1;
            }
            cyvera.Formula.CompiledFormula cf = currentSheet.GetCompiledFormula(stringFormulaRow, stringFormulaColumn);
            if (cf == null)
            {
                return 1;
            }
            string attrValue = record.GetBiffString(0, false, biffVersion >= 1536);
            cf.Value = attrValue;
            cf.ChangeId = 1u;
            return 1;
        }

        /// <summary>
        /// Parse worksheet's the <FORMULA> record
        /// </summary>
        /// <param name="record">Blob contains the record's 
        /// body</param>
        private int ParseFormula(Blob record)
        {
            // Both kinds of cell marker are cleared first, so a shared-formula or string record
            // only applies to the formula record directly before it.
            this.sharedFormulaRow = -1;
            this.sharedFormulaColumn = -1;
            int row = (int)record.GetWord(0);
            int column = (int)record.GetWord(2);
            int xfIndex = (int)record.GetWord(4);
            ushort options = record.GetWord(14);
            this.stringFormulaRow = -1;
            this.stringFormulaColumn = -1;
            object disp = null;
            bool hasValue = false;
            // When the two low option bits are clear, the result value is read. If word 12 is
            // 0xFFFF, byte 6 gives the type: 0 string, which only records the cell for
            // ParseFormulaString; 1 boolean, taken from byte 8; other types give no value.
            // Otherwise the 8 bytes at offset 6 are the double result.
            if ((options & 3) == 0)
            {
                if (record.GetWord(12) == 65535)
                {
                    int resultType = (int)record.GetByte(6);
                    if (resultType == 0)
                    {
                        this.stringFormulaRow = row;
                        this.stringFormulaColumn = column;
                    }
                    else if (resultType == 1)
                    {
                        disp = (record.GetByte(8) > 0);
                        hasValue = true;
                    }
                }
                else
                {
                    double value = record.GetDouble(6u);
                    hasValue = true;
                    disp = value;
                }
            }
            // Bit 3 with byte 22 equal to 1 marks a reference to a shared formula whose anchor
            // cell is given by the words at 23 and 25; otherwise the cell's own formula is loaded
            // from offset 20.
            if ((options & 8) > 0 && record.GetByte(22) == 1)
            {
                int baseRow = (int)record.GetWord(23);
                int baseColumn = (int)record.GetWord(25);
                // This is the anchor cell itself. Its formula arrives in the shared-formula record
                // that follows, so the cell is remembered and its value waits in pendingValue,
                // unless a compiled formula already exists there.
                if (baseRow == row && baseColumn == column)
                {
                    this.sharedFormulaRow = row;
                    this.sharedFormulaColumn = column;
                    this.hasPendingValue = false;
                    if (hasValue)
                    {
                        cyvera.Formula.CompiledFormula compiledFormula = this.currentSheet.GetCompiledFormula(baseRow, baseColumn);
                        if (compiledFormula != null)
                        {
                            compiledFormula.Value = disp;
                            compiledFormula.ChangeId = 1u;
                        }
                        else
                        {
                            this.hasPendingValue = hasValue;
                            this.pendingValue = disp;
                        }
                    }
                }
                else
                {
                    // Any other cell in the range gets its own copy of the anchor's compiled
                    // formula with its own value. If the anchor has no formula yet, this cell
                    // receives only its XF index.
                    cyvera.Formula.CompiledFormula compiledFormula = this.currentSheet.GetCompiledFormula(baseRow, baseColumn);
                    if (compiledFormula != null)
                    {
                        compiledFormula = compiledFormula.GetCopy();
                        if (hasValue)
                        {
                            compiledFormula.Value = disp;
                            compiledFormula.ChangeId = 1u;
                        }
                        this.currentSheet.SetCompiledFormula(row, column, compiledFormula);
                    }
                }
            }
            else
            {
                int offset = 20;
                // -1 is passed as the length, whereas AddName passes the formula size read from
                // its record.
                cyvera.Formula.CompiledFormula compiledFormula = this.workbook.FormulaEngine.Load(record, ref offset, -1, this.biffVersion);
                if (compiledFormula != null)
                {
                    if (hasValue)
                    {
                        compiledFormula.Value = disp;
                        compiledFormula.ChangeId = 1u;
                    }
                    this.currentSheet.SetCompiledFormula(row, column, compiledFormula);
                }
            }
            this.currentSheet.SetXFIndex(row, column, xfIndex);
            return 1;
        }

        /// <summary>
        /// Applies only when the preceding formula record named an anchor cell inside this record's
        /// range (rows as words at 0 and 2, columns as bytes at 4 and 5). The formula at offset 8
        /// is then stored at the anchor together with any pending value. Example: anchor (5, 2)
        /// with rows 5 to 9 and columns 2 to 2 matches.
        /// </summary>
        private int ParseSharedFormula(Blob record)
        {
            int firstRow = (int)record.GetWord(0);
            int lastRow = (int)record.GetWord(2);
            int firstColumn = (int)record.GetByte(4);
            int lastColumn = (int)record.GetByte(5);
            if (this.sharedFormulaRow >= 0 && this.sharedFormulaColumn >= 0 && this.sharedFormulaRow >= firstRow && this.sharedFormulaRow <= lastRow && this.sharedFormulaColumn >= firstColumn && this.sharedFormulaColumn <= lastColumn)
            {
                int offset = 8;
                cyvera.Formula.CompiledFormula compiledFormula = this.workbook.FormulaEngine.Load(record, ref offset, -1, this.biffVersion);
                if (compiledFormula != null)
                {
                    if (this.hasPendingValue)
                    {
                        compiledFormula.Value = this.pendingValue;
                        this.hasPendingValue = false;
                        compiledFormula.ChangeId = 1u;
                    }
                    this.currentSheet.SetCompiledFormula(this.sharedFormulaRow, this.sharedFormulaColumn, compiledFormula);
                }
            }
            // The anchor is cleared whether or not it matched, so a second shared-formula record
            // can't attach to the same cell.
            this.sharedFormulaRow = -1;
            this.sharedFormulaColumn = -1;
            return 1;
        }

        /// <summary>
        /// Skipped inside a user view; the margin is the double at offset 0, and a side outside 1
        /// to 4 changes nothing.
        /// </summary>
        private int ParseMargin(Blob record, int side)
        {
            if (this.inUserView)
            {
                return 1;
            }
            double parseValue = record.GetDouble(0u);
            switch (side)
            {
                case 1:
                    this.currentSheet.PageSetup.LeftMargin = parseValue;
                    break;
                case 2:
                    this.currentSheet.PageSetup.RightMargin = parseValue;
                    break;
                case 3:
                    this.currentSheet.PageSetup.TopMargin = parseValue;
                    break;
                case 4:
                    this.currentSheet.PageSetup.BottomMargin = parseValue;
                    break;
            }
            return 1;
        }

        /// <summary>
        /// Skipped inside a user view; only a word of exactly 1 means centered.
        /// </summary>
        private int ParseCentering(Blob record, int direction)
        {
            if (this.inUserView)
            {
                return 1;
            }
            bool isCentered = record.GetWord(0) == 1;
            switch (direction)
            {
                case 1:
                    this.currentSheet.PageSetup.CenterHorizontally = isCentered;
                    break;
                case 2:
                    this.currentSheet.PageSetup.CenterVertically = isCentered;
                    break;
            }
            return 1;
        }

        /// <summary>
        /// Splits a header or footer string into left, center and right sections; versions 1536 and
        /// up call GetBiffString with different flags from older ones. Each section is cut from the
        /// end: the text after the first unescaped &amp;R becomes the right part and is removed
        /// along with its code, then &amp;C and then &amp;L are handled in the text that remains.
        /// </summary>
        private int ParseHeaderFooter(Blob record, int kind)
        {
            if (this.inUserView)
            {
                return 1;
            }
            string text;
            if (this.biffVersion >= 1536)
            {
                text = record.GetBiffString(0, false, true);
            }
            else
            {
                text = record.GetBiffString(0, true, false);
            }
            string leftText = string.Empty;
            string centerText = string.Empty;
            string rightText = string.Empty;
            rightText = text;
            // A code preceded by '&' is escaped, and the search resumes after it: in A&&RB&RC the
            // first match is escaped, so the right text is C. When no unescaped code is found, the
            // section is empty.
            while (true)
            {
                int index = rightText.IndexOf("&R");
                if (index < 0)
                {
                    rightText = string.Empty;
                    break;
                }
                bool escaped = index > 0 && rightText[index - 1] == '&';
                rightText = rightText.Substring(index + 2, rightText.Length - index - 2);
                if (!escaped)
                {
                    break;
                }
            }
            // Removes the section and its two-character code from the end of the text. Example:
            // &LLeft&CMid&RRight becomes &LLeft&CMid, then &LLeft, then an empty string, giving
            // Left, Mid and Right.
            if (rightText.Length > 0)
            {
                text = text.Substring(0, text.Length - rightText.Length - 2);
            }
            centerText = text;
            while (true)
            {
                int index = centerText.IndexOf("&C");
                if (index < 0)
                {
                    centerText = string.Empty;
                    break;
                }
                bool escaped = index > 0 && centerText[index - 1] == '&';
                centerText = centerText.Substring(index + 2, centerText.Length - index - 2);
                if (!escaped)
                {
                    break;
                }
            }
            if (centerText.Length > 0)
            {
                text = text.Substring(0, text.Length - centerText.Length - 2);
            }
            leftText = text;
            while (true)
            {
                int index = leftText.IndexOf("&L");
                if (index < 0)
                {
                    leftText = string.Empty;
                    break;
                }
                bool escaped = index > 0 && leftText[index - 1] == '&';
                leftText = leftText.Substring(index + 2, leftText.Length - index - 2);
                if (!escaped)
                {
                    break;
                }
            }
            if (leftText.Length > 0)
            {
                text = text.Substring(0, text.Length - leftText.Length - 2);
            }
            // Text outside any section code becomes the center section when there is no explicit
            // center: Page &P gives empty left and right sections and a center of Page &P.
            if (text != string.Empty && centerText == string.Empty)
            {
                centerText = text;
            }
            switch (kind)
            {
                case 1:
                    this.currentSheet.PageSetup.LeftHeader = leftText;
                    this.currentSheet.PageSetup.CenterHeader = centerText;
                    this.currentSheet.PageSetup.RightHeader = rightText;
                    break;
                case 2:
                    this.currentSheet.PageSetup.LeftFooter = leftText;
                    this.currentSheet.PageSetup.CenterFooter = centerText;
                    this.currentSheet.PageSetup.RightFooter = rightText;
                    break;
            }
            return 1;
        }

        /// <summary>
        /// The zoom is numerator / denominator * 100, rounded, so 3/4 gives 75; a zero denominator
        /// leaves the zoom unchanged.
        /// </summary>
        private int ParseZoom(Blob record)
        {
            int numerator = (int)record.GetWord(0);
            int denominator = (int)record.GetWord(2);
            if (denominator > 0)
            {
                int zoom = (int)Math.Round(numerator / (double)denominator * 100.0);
                this.currentSheet.Zoom = zoom;
            }
            return 1;
        }

        /// <summary>
        /// Kind 2 converts the stored width directly. Kind 1 multiplies it by 296 first, with the
        /// product cast to ushort, so 8 becomes 2368 before excel2width.
        /// </summary>
        private int ParseDefaultColumnWidth(Blob record, int kind)
        {
            ushort width = record.GetWord(0);
            cyvera.Core.Worksheet worksheet = this.currentSheet;
            if (kind == 2)
            {
                worksheet.StandardWidth = cyvera.Core.ColumnInfo.excel2width(width);
            }
            else
            {
                worksheet.StandardWidth = cyvera.Core.ColumnInfo.excel2width((ushort)(width * 296));
            }
            return 1;
        }

        /// <summary>
        /// Bit 1 of the options hides rows by default; a height of zero leaves the standard height
        /// as it was.
        /// </summary>
        private int ParseDefaultRowHeight(Blob record)
        {
            ushort options = record.GetWord(0);
            ushort height = record.GetWord(2);
            cyvera.Core.Worksheet worksheet = this.currentSheet;
            if ((options & 2) > 0)
            {
                worksheet.rowlist.StandardHidden = true;
            }
            if (height > 0)
            {
                worksheet.StandardHeight = cyvera.Core.RowInfo.excel2height(height);
            }
            return 1;
        }

        /// <summary>
        /// Only a record without continuation parts is parsed; one with continuations is skipped
        /// with success.
        /// </summary>
        private int ParseHyperlink(BlobList records)
        {
            if (records.Count == 1)
            {
                currentSheet.CustomHyperlinks.Parse(records[0]);
            }
            return 1;
        }

        private int ParseHyperlinkTooltip(Blob record)
        {
            currentSheet.CustomHyperlinks.ParseQuickTip(record);
            return 1;
        }

        /// <summary>
        /// Notes are dropped when graphics are disabled. Below version 1536 the text sits in the
        /// record at offset 4 and becomes a cell comment directly, with row and column made
        /// one-based. From 1536 the record holds flags at 4 and a shape id at 6, which are passed
        /// to the drawing with an empty text.
        /// </summary>
        private int ParseNote(Blob record)
        {
            if (workbook.DisableGraphics)
            {
                return 1;
            }
            if (biffVersion < 1536)
            {
                int row = (int)record.GetWord(0) + 1;
                int column = (int)record.GetWord(2) + 1;
                string text = record.GetBiffString(4, false, false);
                currentSheet.Cells[row, column].AddComment(text);
            }
            else
            {
                int rowId = (int)record.GetWord(0);
                int colId = (int)record.GetWord(2);
                ushort shapeId = record.GetWord(6);
                ushort flags = record.GetWord(4);
                currentSheet.Drawing.SetNoteData(flags, (ushort)rowId, (ushort)colId, shapeId, string.Empty);
            }
            return 1;
        }

        /// <summary>
        /// The drawing's own result is returned, so a failure there ends the read; ParseObject
        /// below always returns 1.
        /// </summary>
        private int ParseDrawing(cyvera.Core.BlobList records)
        {
            if (workbook.DisableGraphics)
            {
                return 1;
            }
            return currentSheet.Drawing.Parse(records);
        }

        private int ParseObject(BlobList records)
        {
            if (workbook.DisableGraphics)
            {
                return 1;
            }
            currentSheet.Drawing.ParseObj(records);
            return 1;
        }

        /// <summary>
        /// A header is used only if it is at least 23 bytes long, repeats its own type (2151) in
        /// word 0, has a zero word 2, has word 12 equal to 2 and has byte 14 equal to 1. The 32-bit
        /// value at offset 19 then becomes the sheet's enhanced protection. Any mismatch is skipped
        /// with success rather than failing.
        /// </summary>
        private int ParseFeatureHeader(cyvera.Core.Blob record)
        {
            if (!HasLength(record, 23))
            {
                return 1;
            }
            if (record.GetWord(0) != 2151)
            {
                return 1;
            }
            if (record.GetWord(2) != 0)
            {
                return 1;
            }
            if (record.GetWord(12) != 2)
            {
                return 1;
            }
            if (record.GetByte(14) != 1)
            {
                return 1;
            }
            this.currentSheet.EnhancedProtection = record.GetLong(19u);
            return 1;
        }

        private int ParseTextObject(cyvera.Core.BlobList records)
        {
            if (workbook.DisableGraphics)
            {
                return 1;
            }
            // The drawing is told the content is protected only when the workbook is protected
            // with a password and the stream is not encrypted; data validations use the same test.
            bool isProtected = this.workbook._protect.IsProtected && this.workbook._protect.IsPassword && !this.readStream.IsEncrypted;
            currentSheet.Drawing.ParseTXO(records, isProtected);
            return 1;
        }

        /// <summary>
        /// A required length of 0 is always met, even by a null record; otherwise the record must
        /// exist and hold at least that many bytes.
        /// </summary>
        private bool HasLength(Blob record, int length)
        {
            return length == 0 || (record != null && (long)record.DataLength >= length);
        }

        private int ParseReferenceMode(Blob record)
        {
            if (!HasLength(record, 2))
            {
                return -1;
            }
            // Only the low byte of the word is used as the reference style.
            workbook.ReferenceStyle = (XlReferenceStyle)(byte)record.GetWord(0);
            return 1;
        }

        /// <summary>
        /// The whole raw buffer goes to the read stream, and its result is returned, so a failure
        /// there ends the read.
        /// </summary>
        private int ParseFilePass(cyvera.Core.Blob record)
        {
            return this.readStream.ParseFilePass(record.Buff);
        }

        /// <summary>
        /// The active sheet (offset 10) and first visible tab (offset 12) stay zero-based until
        /// ActivateSheets applies them after all records are read; needs 16 bytes.
        /// </summary>
        private int ParseWindow1(Blob record)
        {
            if (!HasLength(record, 16))
            {
                return -1;
            }
            this.activeSheet = (int)record.GetWord(10);
            this.firstSheet = (int)record.GetWord(12);
            return 1;
        }

        /// <summary>
        /// Only a value of exactly 1 turns protection on, for the workbook in the globals or for
        /// the current sheet in a worksheet. A 0 never clears protection, and other substreams
        /// ignore the record.
        /// </summary>
        private int ParseProtect(Blob record)
        {
            if (!HasLength(record, 2))
            {
                return -1;
            }
            if (record.GetWord(0) == 1)
            {
                switch (this.substreamType)
                {
                    case 1:
                        this.workbook.protect.SetProtected(true);
                        break;
                    case 2:
                        this.currentSheet.protect.SetProtected(true);
                        break;
                }
            }
            return 1;
        }

        /// <summary>
        /// In the globals the name becomes the workbook's VBA object name, and in a worksheet it
        /// becomes that of the sheet at sheetIndex; other substreams ignore it. Needs 4 bytes.
        /// </summary>
        private int ParseCodeName(Blob record)
        {
            if (!HasLength(record, 4))
            {
                return -1;
            }
            string name = record.GetBiffString(0, false, true);
            switch (this.substreamType)
            {
                case 1:
                    this.workbook.VBAObjectName = name;
                    break;
                case 2:
                    this.workbook._worksheets[this.sheetIndex].VBAObjectName = name;
                    break;
            }
            return 1;
        }

        /// <summary>
        /// The 16-bit password word goes to the workbook in the globals or to the current sheet in
        /// a worksheet; other substreams ignore it.
        /// </summary>
        private int ParsePassword(Blob record)
        {
            if (!HasLength(record, 2))
            {
                return -1;
            }
            switch (this.substreamType)
            {
                case 1:
                    this.workbook.protect.ProtectEncode(record.GetWord(0));
                    break;
                case 2:
                    this.currentSheet.protect.ProtectEncode(record.GetWord(0));
                    break;
            }
            return 1;
        }

        /// <summary>
        /// fontCount is passed before it is incremented, so fonts are indexed 0, 1, 2 in file
        /// order; ProcessRecord uses the final count when the globals end.
        /// </summary>
        private int ParseFont(cyvera.Core.Blob record)
        {
            workbook.xflist.ParseFont(this.fontCount, this.FileFormat, record);
            this.fontCount++;
            return 1;
        }

        /// <summary>
        /// The format string at offset 2 is stored under the number in word 0; versions 1536 and up
        /// and older ones call GetBiffString with different flags.
        /// </summary>
        private int ParseFormat(Blob record)
        {
            if (!HasLength(record, 3))
            {
                return -1;
            }
            int index = (int)record.GetWord(0);
            string text;
            if (this.biffVersion >= 1536)
            {
                text = record.GetBiffString(2, false, true);
            }
            else
            {
                text = record.GetBiffString(2, true, false);
            }
            this.workbook.xflist.numformats[index] = text;
            return 1;
        }

        /// <summary>
        /// Bit 15 marks a built-in style whose id is byte 2; the low 12 bits are the XF index
        /// either way, so 0x800F is a built-in style for XF 15. Custom styles with a null or empty
        /// name are not added. Each added style increments the reference count of its XF.
        /// </summary>
        private int ParseStyle(Blob record)
        {  
            if (!HasLength(record, 2))
            {
                return -1;
            }
            ushort word = record.GetWord(0);
            ushort xfIndex = (ushort)((int)word & 4095);
            if (((int)word & 32768) == 32768)
            {
                byte builtinId = record.GetByte(2);
                this.workbook.xflist.styles.AddBuiltin(builtinId, (int)xfIndex);
                this.workbook.xflist.IncRefCount((int)xfIndex);
            }
            else
            {
                string text;
                if (this.biffVersion >= 1536)
                {
                    text = record.GetBiffString(2, false, true);
                }
                else
                {
                    text = record.GetBiffString(2, true, false);
                }
                if (text != null && text != string.Empty)
                {
                    this.workbook.xflist.styles.AddCustom(text, (int)xfIndex);
                    this.workbook.xflist.IncRefCount((int)xfIndex);
                }
            }
            return 1;
        }

        /// <summary>
        /// XF records are numbered in file order by xfCount; a rejected XF returns -1 and stops the
        /// read.
        /// </summary>
        private int ParseXF(Blob record)
        {
            if (this.workbook.xflist.ParseXF(this.xfCount, this.FileFormat, record))
            {
                this.xfCount++;
                return 1;
            }
            return -1;
        }

        /// <summary>
        /// Reads the shared string table, whose strings may run across continuation parts. The
        /// 32-bit count at offset 4 gives the number of strings, which start at offset 8. Each has
        /// a character count and a flag byte (bit 0 wide characters, bit 2 extension size, bit 3
        /// run count), then the characters, the formatting runs and the extension data. Running out
        /// of parts returns -1.
        /// </summary>
        private int ParseSst(BlobList records)
        {
            int blobIndex = 0;
            Blob blob = records[blobIndex];
            int result = 1;
            uint pos = 8u;
            if (!HasLength(blob, 8))
            {
                return -1;
            }
            int stringCount = (int)blob.GetLong(4u);
            for (int i = 0; i < stringCount; i++)
            {
                if (result != 1 || blob == null)
                {
                    break;
                }
                // A 3-byte string header never spans two parts: when fewer than 3 bytes remain,
                // reading moves to the start of the next part.
                if (pos + 3u > blob.DataLength)
                {
                    blobIndex++;
                    blob = ((blobIndex < records.Count) ? records[blobIndex] : null);
                    pos = 0u;
                    if (blob == null || !HasLength(blob, 3))
                    {
                        result = -1;
                        break;
                    }
                }
                int charsLeft = blob.GetWord(pos);
                int flags = (int)blob.GetByte(pos + 2u);
                int runCount = 0;
                int extSize = 0;
                pos += 3u;
                if ((flags & 8) == 8)
                {
                    runCount = blob.GetWord(pos);
                    pos += 2u;
                }
                if ((flags & 4) == 4)
                {
                    extSize = (int)blob.GetLong(pos);
                    pos += 4u;
                }
                // Bit 0 doubles the byte count for two-byte characters: 5 wide characters take 10
                // bytes.
                int byteCount = charsLeft << (flags & 1);
                string text = string.Empty;
                while (charsLeft > 0 && blob != null)
                {
                    bool isSplit = false;
                    // When the characters continue in a new part, that part's first byte is a
                    // fresh flag byte, so the character width can change mid-string, and the byte
                    // count is recomputed from the characters still left.
                    if (pos == 0u)
                    {
                        flags = (int)blob.GetByte(pos);
                        pos += 1u;
                        byteCount = charsLeft << (flags & 1);
                    }
                    // Only what fits in this part is read. Example: 10 wide characters with 6
                    // bytes left read 3 characters, and the remaining 7 continue in the next part,
                    // which may hold them as single bytes.
                    if (byteCount + (long)pos > blob.DataLength)
                    {
                        byteCount = (int)(blob.DataLength - pos);
                        isSplit = true;
                    }
                    if (byteCount > 0)
                    {
                        if ((flags & 1) == 0)
                        {
                            text += blob.GetAnsiString(pos, (uint)byteCount);
                        }
                        else
                        {
                            text += blob.GetWideString(pos, (uint)byteCount);
                        }
                        pos += (uint)byteCount;
                        charsLeft -= byteCount >> (flags & 1);
                    }
                    if (isSplit)
                    {
                        blobIndex++;
                        if (blobIndex < records.Count)
                        {
                            blob = records[blobIndex];
                        }
                        else
                        {
                            blob = null;
                        }
                        pos = 0u;
                    }
                }
                if (blob == null || result != 1)
                {
                    result = -1;
                    break;
                }
                cyvera.Core.SSTItem sSTItem = new cyvera.Core.SSTItem(text);
                while (runCount > 0)
                {
                    int firstChar;
                    int fontIndex;
                    // A 4-byte formatting run (first character, font index) may straddle two
                    // parts. Its bytes are then gathered little-endian across the boundary, for
                    // example one byte from the end of this part and three from the start of the
                    // next.
                    if (pos + 4u > blob.DataLength)
                    {
                        int available = (int)(blob.DataLength - pos);
                        uint run = 0u;
                        int j;
                        for (j = 0; j < available; j++)
                        {
                            run += (uint)blob.GetByte(pos) << j * 8;
                            pos += 1u;
                        }
                        blobIndex++;
                        blob = ((blobIndex < records.Count) ? records[blobIndex] : null);
                        pos = 0u;
                        if (blob == null)
                        {
                            result = -1;
                            break;
                        }
                        j = available;
                        while (j < 4)
                        {
                            run += (uint)blob.GetByte(pos) << j * 8;
                            pos += 1u;
                            j++;
                        }
                        firstChar = (int)(run & 65535u);
                        fontIndex = (int)(run >> 16);
                    }
                    else
                    {
                        firstChar = blob.GetWord(pos);
                        fontIndex = blob.GetWord(pos + 2u);
                        pos += 4u;
                    }
                    // Font indexes of 5 or more are lowered by one before being stored; indexes 0
                    // to 4 are kept as read.
                    if (fontIndex >= 5)
                    {
                        fontIndex -= 1;
                    }
                    sSTItem.AddFormatingRun(firstChar, fontIndex);
                    runCount--;
                }
                if (result == 1)
                {
                    // Extension data is skipped, across as many parts as it spans.
                    while (extSize > 0 && result == 1)
                    {
                        if (pos + (long)extSize > blob.DataLength)
                        {
                            extSize -= (int)(blob.DataLength - pos);
                            blobIndex++;
                            blob = ((blobIndex < records.Count) ? records[blobIndex] : null);
                            pos = 0u;
                            if (blob == null)
                            {
                                result = -1;
                                break;
                            }
                        }
                        else
                        {
                            pos += (uint)extSize;
                            extSize = 0;
                        }
                    }
                }
                if (result == 1)
                {
                    // Each string's reference count is decremented once before it is added to the
                    // workbook's table.
                    sSTItem.DecRefCount();
                    this.workbook.SST.InternalAddItem(sSTItem);
                }
            }
            return result;
        }

        /// <summary>
        /// Names are numbered from 1 in record order. From version 1536 they are added at once.
        /// Older names look up their sheet through sheetNames, so a copy of the body is kept until
        /// the globals end, because the record's own buffer is reused for the next record.
        /// </summary>
        private int ParseNameRecord(Blob record)
        {
            this.nameIndex++;
            if (biffVersion >= 1536)
            {
                this.AddName(this.nameIndex, record);
            }
            else
            {
                Blob blob = new Blob(record.DataLength);
                blob.CopyData(record);
                this.pendingNames.Add(this.nameIndex, blob);
            }
            return 1;
        }

        /// <summary>
        /// Resolves the name's sheet to a sheet id: from version 1536 through the sheet number in
        /// word 8, and for older versions through the extern index in word 6 and that sheet's name.
        /// The id stays 0 when neither word is set.
        /// </summary>
        private int AddName(int index, Blob record)
        {
            int result = 1;
            ushort options = record.GetWord(0);
            int sheet = 0;
            if (this.biffVersion >= 1536)
            {
                int sheetNumber = (int)record.GetWord(8);
                if (sheetNumber > 0)
                {
                    sheet = this.workbook.worksheets.GetSheetIDByIndex(sheetNumber);
                }
            }
            else
            {
                ushort externIndex = record.GetWord(6);
                if (externIndex > 0)
                {
                    string sheetName = this.GetSheetName((int)externIndex);
                    sheet = workbook.worksheets.GetSheetIDByName(sheetName);
                }
            }
            // The name length is byte 3 and the formula size is word 4. The name starts at offset
            // 14, preceded from version 1536 by a flag byte where 1 means two-byte characters. A
            // zero-length name, or one longer than the body, fails with -1, and the formula
            // follows directly after the name.
            int nameLength = (int)record.GetByte(3);
            int formulaLength = (int)record.GetWord(4);
            string name = string.Empty;
            cyvera.Formula.CompiledFormula formula = null;
            int offset = 14;
            if (nameLength > 0)
            {
                bool isWide;
                if (biffVersion >= 1536)
                {
                    byte stringOptions = record.GetByte(offset);
                    offset += 1;
                    isWide = (stringOptions == 1);
                }
                else
                {
                    isWide = false;
                }
                if (isWide)
                {
                    if ((long)record.DataLength < (long)(offset + nameLength * 2))
                    {
                        result = -1;
                    }
                    if (result == 1)
                    {
                        name = record.GetWideString((uint)offset, (uint)(nameLength * 2));
                    }
                    offset += nameLength * 2;
                }
                else
                {
                    if ((long)record.DataLength < (long)(offset + nameLength))
                    {
                        result = -1;
                    }
                    if (result == 1)
                    {
                        name = record.GetAnsiString((uint)offset, (uint)nameLength);
                    }
                    offset += nameLength;
                }
            }
            else
            {
                result = -1;
            }
            // A formula size of 0 stores a name without a formula, while a formula that fails to
            // load rejects the whole name. Rejected names are not added, and since callers don't
            // check this result, the read continues.
            if (result == 1)
            {
                if (formulaLength > 0)
                {
                    formula = this.workbook.FormulaEngine.Load(record, ref offset, formulaLength, biffVersion);
                    if (formula == null)
                    {
                        result = -1;
                    }
                }
                else
                {
                    formula = null;
                }
            }
            if (result == 1)
            {
                workbook._names.Add(index, name, formula, sheet, options);
            }
            return result;
        }

        /// <summary>
        /// Only sheet types 0 and 2 in byte 5 create a worksheet, named from offset 6 and with
        /// visibility from byte 4; other types add nothing. BeginWorksheet later fills the created
        /// sheets in order.
        /// </summary>
        private int ParseBoundSheet(Blob record)
        {
            if (!HasLength(record, 8))
            {
                return -1;
            }
            byte attrValue = record.GetByte(5);
            if (attrValue == 0 || attrValue == 2)
            {
                cyvera.Core.Worksheet worksheet = this.workbook.worksheets.Add();
                worksheet.Name = record.GetBiffString(6, true, this.biffVersion >= 1536);
                worksheet.Visible = (XlSheetVisibility)record.GetByte(4);
            }
            return 1;
        }

        /// <summary>
        /// Colors are 4 bytes each from offset 2 (red, green, blue, then one unused byte) and
        /// stored one-based, so entry 0 reads bytes 2 to 4 into Colors[1].
        /// </summary>
        private int ParsePalette(Blob record)
        {
            if (!HasLength(record, 2))
            {
                return -1;
            }
            int count = (int)record.GetWord(0);
            if (!HasLength(record, count * 4 + 1))
            {
                return -1;
            }
            for (int i = 0; i < count; i++)
            {
                int r = (int)record.GetByte((uint)(2 + i * 4));
                int g = (int)record.GetByte((uint)(2 + i * 4 + 1));
                int b = (int)record.GetByte((uint)(2 + i * 4 + 2));
                this.workbook.Colors[i + 1] = new PrivovanSoft.Document.Color((byte)r, (byte)g, (byte)b);
            }
            return 1;
        }

        /// <summary>
        /// Adds one sheet name per BIFF5 extern-sheet record, so positions match the one-based
        /// extern index used by GetSheetName. When byte 1 is 3, the bytes from offset 2 to the end
        /// are the name, so an 8-byte body yields 6 characters; any other marker adds an empty
        /// string to keep the positions aligned.
        /// </summary>
        private int ParseBiff5ExternSheet(Blob record)
        {
            int length = (int)record.DataLength - 1;
            int offset = 1;
            string item;
            if (record.GetByte(offset) == 3)
            {
                length--;
                offset += 1;
                item = record.GetAnsiString((uint)offset, (uint)length);
            }
            else
            {
                item = string.Empty;
            }
            this.sheetNames.Add(item);
            return 1;
        }

        /// <summary>
        /// From version 1536 the record holds a count and 6-byte entries (supporting book, first
        /// sheet, last sheet). They are registered with one-based extern numbers and one-based
        /// sheet positions, and a count of 0 adds nothing.
        /// </summary>
        private int ParseExternSheet(Blob record)
        {
            if (this.biffVersion < 1536)
            {
                return this.ParseBiff5ExternSheet(record);
            }
            int offset = 0;
            int count = (int)record.GetWord((uint)offset);
            offset += 2;
            if (count <= 0)
            {
                return 1;
            }
            for (int i = 1; i <= count; i++)
            {
                int supBookIndex = (int)record.GetWord((uint)offset);
                offset += 2;
                int firstSheetIndex = (int)record.GetWord((uint)offset);
                offset += 2;
                int lastSheetIndex = (int)record.GetWord((uint)offset);
                offset += 2;
                this.workbook.worksheets.externs.AddExtern(i, supBookIndex, firstSheetIndex + 1, lastSheetIndex + 1);
            }
            return 1;
        }

        /// <summary>
        /// Below version 1536, this record and the extern-name record are skipped with success;
        /// otherwise the supporting-book list parses them and its result is returned.
        /// </summary>
        private int ParseSupBook(Blob record)
        {
            if (this.biffVersion < 1536)
            {
                return 1;
            }
            return this.workbook.worksheets.externs.SupBook.Parse(record);
        }

        private int ParseExternName(Blob record)
        {
            if (this.biffVersion < 1536)
            {
                return 1;
            }
            return this.workbook.worksheets.externs.SupBook.ParseExternName(record);
        }

        /// <summary>
        /// The drawing group is skipped when graphics are disabled; otherwise a failure in its
        /// parser ends the read. Consecutive 235 records arrive here already merged by ReadRecords.
        /// </summary>
        private int ParseDrawingGroup(BlobList records)
        {
            if (workbook.DisableGraphics)
            {
                return 1;
            }
            return workbook.DrawingGroup.Parse(records);
        }

        /// <summary>
        /// Converts a one-based extern index to a sheetNames position; 0, an out-of-range index or
        /// a null entry gives an empty name.
        /// </summary>
        private string GetSheetName(int externIndex)
        {
            int index = externIndex - 1;
            if (index < 0 || index >= this.sheetNames.Count)
            {
                return string.Empty;
            }
            object obj = this.sheetNames[index];
            if (obj == null)
            {
                return string.Empty;
            }
            return (string)obj;
        }

        /// <summary>
        /// Conditional-format headers and rules go to the sheet at sheetIndex, which is the current
        /// sheet, and the opcode passed tells the parser which of the two it is.
        /// </summary>
        private int ParseCondFormat(BlobList records)
        {
            workbook.worksheets[sheetIndex].CondFormatter.Parse(432, records);
            return 1;
        }

        private int ParseCondFormatRule(BlobList records)
        {
            workbook.worksheets[sheetIndex].CondFormatter.Parse(433, records);
            return 1;
        }

        /// <summary>
        /// Data-validation records go to the sheet at sheetIndex, with the same protection test
        /// that ParseTextObject uses.
        /// </summary>
        private int ParseDataValidations(BlobList records)
        {
            bool isProtected = this.workbook._protect.IsProtected && this.workbook._protect.IsPassword && !this.readStream.IsEncrypted;
            workbook.worksheets[sheetIndex].DataValidator.Parse(434, records, isProtected);
            return 1;
        }

        private int ParseDataValidation(BlobList records)
        {
            bool isProtected = this.workbook._protect.IsProtected && this.workbook._protect.IsPassword && !this.readStream.IsEncrypted;
            workbook.worksheets[sheetIndex].DataValidator.Parse(446, records, isProtected);
            return 1;
        }
    }
}
