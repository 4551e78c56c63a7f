/*
 * Loads a BIFF5 or BIFF8 workbook stream into a Workbook. Open wraps the input in an
 * XLSReadStream, optionally with a password. ParseStream clears the book and runs ReadRecords,
 * which joins each record with its continuation pages and hands it to BiffRecord. BiffRecord
 * tracks which substream (globals, worksheet, chart sheet or embedded chart) is open, switching on
 * BOF and EOF, and routes records to GlobalsRecord, WorksheetRecord or ChartRecord, whose Parse
 * methods write into the workbook and into the current worksheet held in m_Sheet. Many records
 * rely on state left by earlier ones: WINDOW2 sets the frozen flag that PANE reads, FORMULA leaves
 * positions for STRING and SHRFMLA, WSBOOL feeds SETUP, and WINDOW1 feeds the final active-sheet
 * step. After the records are read, the VBA and ActiveX storages are loaded from the same
 * container.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using cyvera.Core;
using cyvera.Core.Escher;
using cyvera.Formula;

namespace cyvera.ReadEngine
{
    /// <summary>
    /// Major class for loading a XLS workbook
    /// </summary>
    public class XLSReader
    {
        /// <summary>
        /// Return codes shared by every record handler; in ReadRecords any handler result other
        /// than SUCCESS replaces the read status and ends the record loop.
        /// </summary>
        private const int SUCCESS = 1;
        private const int FAILURE = -1;
        /// <summary>
        /// A read status of STOP_READING is positive, so the record already gathered is still
        /// processed; at the end of ReadRecords it counts as success only when no substream is
        /// open.
        /// </summary>
        private const int STOP_READING = 100;
        /// <summary>
        /// Size handed to the BlobList for its reusable first-page buffer; 8224 bytes is the
        /// largest body a single BIFF8 record may carry.
        /// </summary>
        private const int MAX_RECORD_LENGTH = 8224;

        /// <summary>
        /// Version words found in the globals BOF; m_RecordVersion keeps one of these two, or stays
        /// 0 when the globals BOF carries neither.
        /// </summary>
        private const int BIFF5 = 0x0500;
        private const int BIFF8 = 0x0600;

        /// <summary>
        /// Substream states; BOF records move into one, EOF returns to STREAM_NONE, except that an
        /// embedded chart EOF goes back to STREAM_WORKSHEET.
        /// </summary>
        private const int STREAM_NONE = 0;
        private const int STREAM_GLOBALS = 1;
        private const int STREAM_WORKSHEET = 2;
        private const int STREAM_CHARTSHEET = 3;
        private const int STREAM_EMBEDDEDCHART = 4;

        /// <summary>
        /// Record ids the reader handles itself; all other ids appear as literals in the dispatch
        /// switches.
        /// </summary>
        private const int RECORD_EOF = 0x000A;
        private const int RECORD_CONTINUE = 0x003C;
        private const int RECORD_MSODRAWINGGROUP = 0x00EB;
        private const int RECORD_BOF = 0x0809;

        //Initialize all attributes. 
        private XLSReadStream m_ReadStream;
        private Workbook m_Book;
        /// <summary>
        /// Worksheet that receives worksheet records; set by BeginWorksheet or a chart-sheet BOF
        /// and kept while an embedded chart is open.
        /// </summary>
        private Worksheet m_Sheet;
        private int m_GlobalStreamType;
        /// <summary>
        /// One-based index of the latest worksheet or chart-sheet substream; it starts at 0, so the
        /// first sheet BOF makes it 1.
        /// </summary>
        private int m_SheetIndex;
        /// <summary>
        /// BIFF version from the globals BOF; it selects the string, page-break, name and
        /// extern-sheet layouts used by the parsers.
        /// </summary>
        private int m_RecordVersion;
        /// <summary>
        /// Counts every FONT record; the count is passed to the font list as the next index and
        /// checked again at the globals EOF.
        /// </summary>
        private int m_FontCount;
        private int m_XFCount;
        /// <summary>
        /// Page-setup flags for the current sheet, reset by BeginWorksheet; once SETUP has been
        /// read, page-setup records inside a custom view block are skipped.
        /// </summary>
        private bool m_PageSetupRead;
        private bool m_SkipPageSetup;
        /// <summary>
        /// Fit-to-pages flag from WSBOOL, copied into the page setup again when SETUP is read.
        /// </summary>
        private bool m_FitToPages;
        /// <summary>
        /// Frozen flag from WINDOW2; ParsePane reads it, so WINDOW2 must come before PANE for a
        /// frozen layout to be recognised.
        /// </summary>
        private bool m_FrozenPanes;
        /// <summary>
        /// Zero-based sheet indexes from WINDOW1, applied by SetActiveSheet after all records are
        /// read.
        /// </summary>
        private int m_ActiveSheetIndex;
        private int m_FirstVisibleSheetIndex;
        /// <summary>
        /// Base cell of a shared formula that waits for its SHRFMLA record; -1 means none is
        /// pending.
        /// </summary>
        private int m_SharedFormulaRow;
        private int m_SharedFormulaCol;
        /// <summary>
        /// Cached result of a shared-formula base cell whose formula is not loaded yet;
        /// ParseSharedFormula applies it once the formula is built.
        /// </summary>
        private bool m_HasSharedFormulaValue;
        private object m_LastFormulaValue;
        /// <summary>
        /// Cell whose string result is expected in the next STRING record; -1 means no string
        /// result is pending.
        /// </summary>
        private int m_FormulaRow;
        private int m_FormulaCol;
        /// <summary>
        /// One-based number of the NAME records seen, used as the name's position in the workbook.
        /// </summary>
        private int m_NameCount;
        /// <summary>
        /// Copies of older-format NAME records keyed by name number, held until the globals EOF.
        /// </summary>
        private SortedList m_Records;
        /// <summary>
        /// Sheet names from older-format EXTERNSHEET records in file order; GetExternSheetName
        /// looks them up by one-based index.
        /// </summary>
        private ArrayList m_ExternSheetNames;
        /// <summary>
        /// Chart being filled by ChartRecord between a chart BOF and its EOF.
        /// </summary>
        private XLSCustomChart m_CurrentChart;
        /// <summary>
        /// Stream position where the header of the record currently being read starts.
        /// </summary>
        private long m_BackupPosition;
        //finish.

        /// <summary>
        /// XLSReader constructor
        /// </summary>
        /// <param name="book">Specific active workbook.</param>
        public XLSReader(Workbook book)
        {
            // -1 marks that no formula is waiting for a STRING record.
            m_FormulaCol = -1;
            m_FormulaRow = -1;
            m_Book = book;
        }

        /// <summary>
        /// Examine file format.
        /// File format XlExcel5 or XLExcel97_2003.
        /// </summary>
        public XlFileFormat FileFormat
        {
            get
            {
                // Before a globals BOF is read m_RecordVersion is 0, so this reports xlExcel97;
                // ParseFont and ParseXF pass it on to choose the record layout.
                if (m_RecordVersion == BIFF5)
                    return XlFileFormat.xlExcel5;
                else
                    return XlFileFormat.xlExcel97;
            }
        }

        /// <summary>
        /// Open excel file.
        /// </summary>
        /// <param name="inputStream">Stream of excel file.</param>
        /// <returns>1 if success, -1 otherwise.</returns>
        public int Open(Stream inputStream)
        {
            // An empty password is passed for unprotected files.
            return Open(inputStream, "");
        }

        /// <summary>
        /// Open excel file with specific password.
        /// </summary>
        /// <param name="inputStream">Stream of excel file</param>
        /// <param name="Password">Password for encrypted file</param>
        /// <returns>1 if success, -1 otherwise.</returns>
        public int Open(Stream inputStream, string Password)
        {
            //Try to read.
            try
            {
                // Only construction of the read stream is guarded; when it throws, -1 is returned
                // before the workbook has been cleared or changed.
                m_ReadStream = new XLSReadStream(inputStream, Password);
            }catch
            {
                return -1;
            }
            // Exceptions from ParseStream are not caught here; on a normal return the stream is
            // closed and released whatever the result.
            int res = ParseStream();
            m_ReadStream.Close();
            m_ReadStream = null;
            return res;
        }

        /// <summary>
        /// Parse excel file.
        /// </summary>
        /// <returns>1 if success, -1 otherwise.</returns>
        private int ParseStream()
        {
            //Prepare excel file.
            m_Book.Clear();
            // Per-load state is reset after the workbook is cleared, so each Open replaces the
            // workbook content.
            m_NameCount = 0;
            m_Records = new SortedList();
            m_ExternSheetNames = new ArrayList();
            // Active-sheet selection, VBA and ActiveX loading each run only when every earlier
            // step returned SUCCESS.
            int ret = ReadRecords();
            if (ret == SUCCESS)
            {
                ret = SetActiveSheet();
            }
            //Parse VBA.
            if (ret == SUCCESS)
            {
                VbaProject Vba;
                // The VBA storage name depends on the BIFF version read from the globals BOF.
                if (m_RecordVersion >= BIFF8)
                {
                    Vba = new VbaProject("_VBA_PROJECT_CUR");
                }
                else
                {
                    Vba = new VbaProject("_VBA_PROJECT");
                }
                // A failed or throwing VBA load only leaves VbaProject null; it never changes the
                // value returned.
                try
                {
                    if (Vba.Load(m_ReadStream.storage) == SUCCESS)
                        m_Book.VbaProject = Vba;
                    else
                        m_Book.VbaProject = null;
                }catch
                {
                    m_Book.VbaProject = null;
                }
            }
            //Prepare ActiveX.
            if (ret == SUCCESS && m_RecordVersion >= BIFF8)
            {
                // ActiveX controls are read only for BIFF8 files and, like VBA, a failure or
                // exception just leaves the property null.
                ActiveXStorage ActiveX = new ActiveXStorage("Ctls", 0u);
                try
                {
                    if (ActiveX.Load(m_ReadStream.storage) == SUCCESS)
                        m_Book.ActiveXControls = ActiveX;
                    else
                        m_Book.ActiveXControls = null;
                }
                catch
                {
                    m_Book.ActiveXControls = null;
                }
            }
            return ret;
        }

        /// <summary>
        /// Read all records of the stream and joins continued records.
        /// </summary>
        private int ReadRecords()
        {
            //Prepare data for reading.
            int result;
            // The first page of each record goes into this list's reusable buffer, which is reset
            // after every record, so a handler that keeps data past its record must copy it, as
            // ParseName does.
            BlobList blobList = new BlobList((ushort)MAX_RECORD_LENGTH);
            int pageIndex;
            int pageType;
            bool isContinued;
            m_BackupPosition = 0;

            //Start to read first data from memory.
            long startOffset = 0;
            int recordType = 0;
            int recordLength = 0;
            // The position before each header is remembered so m_BackupPosition points at the
            // start of the record being assembled.
            startOffset = m_ReadStream.Position;
            int biffRecordCount = m_ReadStream.ReadHeader(out recordType, out recordLength);
            // Each pass of this loop builds and processes one logical record made of a first page
            // and its continuation pages.
            while (biffRecordCount == SUCCESS)
            {
                pageIndex = 0;
                pageType = recordType;
                m_BackupPosition = startOffset;
                // Reads the current page body, then the following header, and loops while that
                // header continues the same record.
                do
                {
                    Blob recordData = null;
                    if (recordLength > 0)
                    {
                        // Only the first page uses the shared buffer; continuation pages get their
                        // own Blob so earlier pages are not overwritten.
                        if (pageIndex == 0)
                            recordData = blobList.GetBuff(recordLength);
                        else
                            recordData = new Blob(recordLength);
                    }

                    //Read the body of the record.
                    biffRecordCount = m_ReadStream.ReadBody(recordLength, recordData);

                    //Push read data to list and read the next header.
                    if (biffRecordCount == SUCCESS)
                    {
                        blobList[pageIndex] = recordData;
                        pageIndex++;
                        startOffset = m_ReadStream.Position;
                        biffRecordCount = m_ReadStream.ReadHeader(out recordType, out recordLength);
                    }

                    // CONTINUE pages and back-to-back MSODRAWINGGROUP records are merged into one
                    // list; for example a 20000-byte SST arrives as pages of 8224, 8224 and 3552
                    // bytes. In a chart sheet nothing is merged, so each CONTINUE reaches
                    // ChartRecord as its own record.
                    isContinued = biffRecordCount == SUCCESS && m_GlobalStreamType != STREAM_CHARTSHEET &&
                        (recordType == RECORD_CONTINUE ||
                        (pageType == RECORD_MSODRAWINGGROUP && recordType == RECORD_MSODRAWINGGROUP));
                } while (isContinued);

                //Process current record
                if (biffRecordCount > 0)
                {
                    result = BiffRecord(pageType, blobList);
                    if (result != SUCCESS)
                    {
                        // A handler failure becomes the loop status, which ends reading and
                        // becomes the return value.
                        biffRecordCount = result;
                    }
                }
                blobList.Reset();
            }

            // Any other status, including STOP_READING inside an open substream, is returned
            // unchanged and ParseStream treats it as failure.
            if (m_GlobalStreamType == STREAM_NONE && biffRecordCount == STOP_READING)
                biffRecordCount = SUCCESS;

            return biffRecordCount;
        }

        /// <summary>
        /// Set the first visible and the active worksheet.
        /// </summary>
        private int SetActiveSheet()
        {
            // WINDOW1 indexes are zero-based while worksheets are one-based; with active index 2
            // and three sheet substreams read, worksheets[3] is activated, and an index not below
            // m_SheetIndex is ignored.
            m_Book.worksheets.SetFirstSheet(m_FirstVisibleSheetIndex + 1);
            if (m_ActiveSheetIndex < m_SheetIndex)
                m_Book.worksheets[m_ActiveSheetIndex + 1].Activate();
            return SUCCESS;
        }

        /// <summary>
        /// Process a record according to the current substream.
        /// </summary>
        /// <param name="recordId">Record id</param>
        /// <param name="pages">Data.</param>
        private int BiffRecord(int recordId, BlobList pages)
        {
            int result = SUCCESS;
            // EOF is handled before dispatch and returns without touching pages, which lets
            // GlobalsRecord pass a null page list when it closes the globals.
            if (recordId == RECORD_EOF)
            {
                // Only the globals EOF adjusts the font count, and only when more than five FONT
                // records were read; with seven fonts, SetDefaultCount receives 7.
                if (m_GlobalStreamType == STREAM_GLOBALS && m_FontCount > 5)
                {
                    //Fonts with index 4 is missing in a XLS file,
                    m_Book.xflist.Fonts.SetDefaultCount(m_FontCount);
                }

                if (m_GlobalStreamType == STREAM_WORKSHEET)
                {
                    // Ends the worksheet's drawing collection once all its records, including
                    // drawing and object records, have been passed to it.
                    m_Sheet.Drawing.Finish();
                }

                if (m_GlobalStreamType == STREAM_CHARTSHEET)
                {
                    // The chart receives an EOF of its own before it is attached; a chart sheet
                    // attaches it to the sheet itself, an embedded chart to the host sheet's
                    // drawing.
                    m_CurrentChart.AddData(RECORD_EOF, 0, null);
                    m_Sheet.SetChartData(m_CurrentChart);
                    m_CurrentChart = null;
                }

                //Names of older files are read when the extern sheets are known.
                if (m_GlobalStreamType == STREAM_GLOBALS && m_RecordVersion < BIFF8)
                {
                    // The deferred names are added in ascending key order, which is the order of
                    // their NAME records, and each keeps its original number; their AddName
                    // results are not checked.
                    int numOfRecords = m_Records.Count;
                    if (numOfRecords > 0)
                    {
                        for (int numCount = 0; numCount < numOfRecords; numCount++)
                        {
                            int key = (int)m_Records.GetKey(numCount);
                            Blob blob = (Blob)m_Records.GetByIndex(numCount);
                            AddName(key, blob);
                        }
                    }
                }

                //Get chart data
                if (m_GlobalStreamType == STREAM_EMBEDDEDCHART)
                {
                    // After an embedded chart the stream returns to the host worksheet, so the
                    // records that follow go to WorksheetRecord again.
                    m_CurrentChart.AddData(RECORD_EOF, 0, null);
                    m_Sheet.Drawing.SetChartData(m_CurrentChart);
                    m_CurrentChart = null;
                    m_GlobalStreamType = STREAM_WORKSHEET;
                }
                else
                {
                    // Every other EOF closes the substream, and records up to the next BOF are
                    // ignored.
                    m_GlobalStreamType = STREAM_NONE;
                }
                return result;
            }

            //Define record type.
            switch (m_GlobalStreamType)
            {
                case STREAM_NONE:
                    // Outside any substream only BOF is acted on; ParseBof's return value is not
                    // used here, so result stays SUCCESS.
                    if (recordId == RECORD_BOF)
                    {
                        ParseBof(pages[0]);
                    }
                    break;

                case STREAM_GLOBALS:
                    result = GlobalsRecord(recordId, pages);
                    break;

                case STREAM_WORKSHEET:
                    result = WorksheetRecord(recordId, pages);
                    break;

                case STREAM_CHARTSHEET:
                // Chart sheets and embedded charts share one handler; the difference lies in
                // ReadRecords merging pages and in where the chart is attached at EOF.
                case STREAM_EMBEDDEDCHART:
                    result = ChartRecord(recordId, pages);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Pass a record to the current chart.
        /// </summary>
        /// <param name="recordId">Record id.</param>
        /// <param name="pages">Data.</param>
        private int ChartRecord(int recordId, BlobList pages)
        {
            // Page 0 keeps the record id and later pages are passed as CONTINUE, so the chart sees
            // the record split the same way as it was stored. A null or empty page list becomes a
            // single zero-length record.
            if (pages == null)
            {
                m_CurrentChart.AddData((ushort)recordId, 0, null);
                return SUCCESS;
            }
            int bufferedCount = pages.Count;
            if (bufferedCount > 0)
            {
                for (int i = 0; i < bufferedCount; i++)
                {
                    if (i > 0)
                        recordId = RECORD_CONTINUE;
                    Blob blob = pages[i];
                    int blobLength;
                    // A null page comes from a zero-length body and is passed with length 0.
                    if (blob != null)
                    {
                        blobLength = (int)blob.DataLength;
                    }
                    else
                    {
                        blobLength = 0;
                        blob = null;
                    }
                    m_CurrentChart.AddData((ushort)recordId, (ushort)blobLength, blob);
                }
            }
            else
            {
                m_CurrentChart.AddData((ushort)recordId, 0, null);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read the beginning of a substream.
        /// </summary>
        /// <param name="b">Data.</param>
        private int ParseBof(Blob b)
        {
            int result = SUCCESS;
            // The record needs more than 4 bytes: the version word at offset 0 and the substream
            // type word at offset 2.
            if (b.DataLength <= 4)
                return FAILURE;
            int version = b.GetWord(0);
            int type = b.GetWord(2);
            // An unrecognised substream type leaves the state unchanged, so its records up to the
            // matching EOF are ignored.
            switch (type)
            {
                //Workbook globals.
                case 0x0005:
                    m_GlobalStreamType = STREAM_GLOBALS;
                    // Only the globals BOF sets the version, and only to BIFF5 or BIFF8; later BOF
                    // records do not change it.
                    if (version == BIFF5 || version == BIFF8)
                        m_RecordVersion = version;
                    break;

                //Worksheet.
                case 0x0010:
                    m_GlobalStreamType = STREAM_WORKSHEET;
                    BeginWorksheet();
                    break;

                //Chart sheet.
                case 0x0020:
                    m_GlobalStreamType = STREAM_CHARTSHEET;
                    // A chart sheet takes a sheet slot like a worksheet; a slot is added when more
                    // sheet substreams appear than sheets already exist.
                    m_SheetIndex++;
                    if (m_SheetIndex > m_Book.worksheets.Count)
                        m_Book.worksheets.Add();
                    m_Sheet = m_Book.worksheets[m_SheetIndex];
                    m_CurrentChart = new XLSCustomChart(m_Book.FormulaEngine, (ushort)m_RecordVersion);
                    // The BOF record itself is the first record the chart receives.
                    m_CurrentChart.AddData(RECORD_BOF, (ushort)b.DataLength, b);
                    break;
            }
            // The extern sheet list is emptied at every BOF; older-format names have already been
            // resolved at the globals EOF before a later BOF arrives.
            m_ExternSheetNames = new ArrayList();
            // FAILURE is reported while no BIFF5 or BIFF8 globals BOF has been seen.
            if (m_RecordVersion == 0)
                result = FAILURE;
            return result;
        }

        /// <summary>
        /// Begin a chart embedded into a worksheet.
        /// </summary>
        /// <param name="a">Data.</param>
        private int ParseEmbeddedChartBof(Blob a)
        {
            // A BOF nested inside a worksheet opens an embedded chart only when its type word is
            // 0x0020; other types are ignored and the worksheet stays current. m_Sheet is left
            // unchanged so the chart is attached to the host's drawing at EOF, and a body of 4
            // bytes or less returns FAILURE, which stops reading.
            if (a.DataLength <= 4)
                return FAILURE;
            int type = a.GetWord(2);
            if (type == 0x0020)
            {
                m_GlobalStreamType = STREAM_EMBEDDEDCHART;
                m_CurrentChart = new XLSCustomChart(m_Book.FormulaEngine, (ushort)m_RecordVersion);
                m_CurrentChart.AddData(RECORD_BOF, (ushort)a.DataLength, a);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Reset the sheet state and move to the next worksheet.
        /// </summary>
        private void BeginWorksheet()
        {
            // The page-setup and pane flags are per sheet and must be cleared before the new
            // sheet's records arrive.
            m_PageSetupRead = false;
            m_SkipPageSetup = false;
            m_FitToPages = false;
            m_FrozenPanes = false;
            m_SheetIndex++;
            // BOUNDSHEET records normally create the sheets; if a third worksheet BOF arrives when
            // only two sheets exist, a sheet is added so the index stays valid.
            if (m_SheetIndex > m_Book.worksheets.Count)
                m_Book.worksheets.Add();
            m_Sheet = m_Book.worksheets[m_SheetIndex];
        }

        /// <summary>
        /// Process a record of the workbook globals substream.
        /// </summary>
        /// <param name="recordId">Id of data.</param>
        /// <param name="blobList">Data.</param>
        private int GlobalsRecord(int recordId, BlobList blobList)
        {
            // A missing or zero-length first page is skipped as success; any FAILURE returned by a
            // handler ends the whole load.
            if (blobList == null || blobList[0] == null)
                return SUCCESS;

            switch (recordId)
            {
                case 0x000F: //REFMODE
                    return ParseRefMode(blobList[0]);
                case 0x0012: //PROTECT
                    return ParseProtect(blobList[0]);
                case 0x0013: //PASSWORD
                    return ParsePassword(blobList[0]);
                case 0x0017: //EXTERNSHEET
                    return ParseExternSheet(blobList[0]);
                case 0x0018: //NAME
                    return ParseName(blobList[0]);
                case 0x0022: //DATEMODE
                    return ParseDateMode(blobList[0]);
                case 0x0023: //EXTERNNAME
                    return ParseExternName(blobList[0]);
                case 0x002F: //FILEPASS
                    return ParseFilePass(blobList[0]);
                case 0x0031: //FONT
                    return ParseFont(blobList[0]);
                case 0x003D: //WINDOW1
                    return ParseWindow1(blobList[0]);
                case 0x0085: //BOUNDSHEET
                    return ParseBoundSheet(blobList[0]);
                case 0x0092: //PALETTE
                    return ParsePalette(blobList[0]);
                case 0x00E0: //XF
                    return ParseXF(blobList[0]);
                case 0x00EB: //MSODRAWINGGROUP
                    // The drawing group and the shared string table receive every page, because
                    // their data runs across continuation pages.
                    return ParseDrawingGroup(blobList);
                case 0x00FC: //SST
                    return ParseSst(blobList);
                case 0x01AE: //SUPBOOK
                    return ParseSupBook(blobList[0]);
                case 0x01BA: //CODENAME
                    return ParseCodeName(blobList[0]);
                case 0x0293: //STYLE
                    return ParseStyle(blobList[0]);
                case 0x041E: //FORMAT
                    return ParseFormat(blobList[0]);
                // A BOF here means the globals ended without EOF: a synthetic EOF runs the globals
                // closing steps and sets STREAM_NONE, then the BOF is dispatched again so ParseBof
                // opens the new substream.
                case RECORD_BOF:
                    //A new substream starts before the end of the globals.
                    BiffRecord(RECORD_EOF, null);
                    return BiffRecord(recordId, blobList);
                default:
                    return SUCCESS;
            }
        }

        /// <summary>
        /// Process a record of a worksheet substream.
        /// </summary>
        /// <param name="recordId">Id of data.</param>
        /// <param name="blobList">Data.</param>
        private int WorksheetRecord(int recordId, BlobList blobList)
        {
            // Same empty-record rule as GlobalsRecord; the handlers below all write into m_Sheet
            // or the sheet at m_SheetIndex.
            if (blobList == null || blobList[0] == null)
                return SUCCESS;

            switch (recordId)
            {
                case 0x0006: //FORMULA
                // Both FORMULA ids go to the same parser.
                case 0x0406:
                    return ParseFormula(blobList[0]);
                case 0x0012: //PROTECT
                    return ParseProtect(blobList[0]);
                case 0x0013: //PASSWORD
                    return ParsePassword(blobList[0]);
                case 0x0014: //HEADER
                    // The second argument selects the target: 1 header, 2 footer; the margin and
                    // centering cases below use the same numbering scheme.
                    return ParseHeaderFooter(blobList[0], 1);
                case 0x0015: //FOOTER
                    return ParseHeaderFooter(blobList[0], 2);
                case 0x0017: //EXTERNSHEET
                    return ParseExternSheet(blobList[0]);
                case 0x001A: //VERTICALPAGEBREAKS
                    return ParseVerticalPageBreaks(blobList[0]);
                case 0x001B: //HORIZONTALPAGEBREAKS
                    return ParseHorizontalPageBreaks(blobList[0]);
                case 0x001C: //NOTE
                    return ParseNote(blobList[0]);
                case 0x001D: //SELECTION
                    return ParseSelection(blobList[0]);
                case 0x0026: //LEFTMARGIN
                    return ParseMargin(blobList[0], 1);
                case 0x0027: //RIGHTMARGIN
                    return ParseMargin(blobList[0], 2);
                case 0x0028: //TOPMARGIN
                    return ParseMargin(blobList[0], 3);
                case 0x0029: //BOTTOMMARGIN
                    return ParseMargin(blobList[0], 4);
                case 0x002A: //PRINTHEADERS
                    return ParsePrintHeaders(blobList[0]);
                case 0x002B: //PRINTGRIDLINES
                    return ParsePrintGridlines(blobList[0]);
                case 0x0041: //PANE
                    return ParsePane(blobList[0]);
                case 0x0055: //DEFCOLWIDTH
                    // DEFCOLWIDTH passes 1 and STANDARDWIDTH passes 2, choosing how
                    // ParseColumnWidth scales the stored width.
                    return ParseColumnWidth(blobList[0], 1);
                case 0x005D: //OBJ
                    // OBJ, MSODRAWING, TXO, HLINK, CONDFMT, CF, DVAL and DV receive every page of
                    // the record rather than only the first.
                    return ParseObject(blobList);
                case 0x007D: //COLINFO
                    return ParseColInfo(blobList[0]);
                case 0x0081: //WSBOOL
                    return ParseWsBool(blobList[0]);
                case 0x0083: //HCENTER
                    return ParseCenter(blobList[0], 1);
                case 0x0084: //VCENTER
                    return ParseCenter(blobList[0], 2);
                case 0x0099: //STANDARDWIDTH
                    return ParseColumnWidth(blobList[0], 2);
                case 0x009D: //AUTOFILTERINFO
                    return ParseAutoFilterInfo(blobList[0]);
                case 0x009E: //AUTOFILTER
                    return ParseAutoFilter(blobList[0]);
                case 0x00A0: //SCL
                    return ParseZoom(blobList[0]);
                case 0x00A1: //SETUP
                    return ParseSetup(blobList[0]);
                case 0x00BD: //MULRK
                    return ParseMulRk(blobList[0]);
                case 0x00BE: //MULBLANK
                    return ParseMulBlank(blobList[0]);
                case 0x00D6: //RSTRING
                    return ParseRString(blobList[0]);
                case 0x00E5: //MERGEDCELLS
                    return ParseMergedCells(blobList[0]);
                case 0x00EC: //MSODRAWING
                    return ParseDrawing(blobList);
                case 0x00FD: //LABELSST
                    return ParseLabelSst(blobList[0]);
                case 0x01AA: //USERSVIEWBEGIN
                    return ParseUserViewBegin(blobList[0]);
                case 0x01AB: //USERSVIEWEND
                    return ParseUserViewEnd(blobList[0]);
                case 0x01B0: //CONDFMT
                    return ParseCondFmt(blobList);
                case 0x01B1: //CF
                    return ParseCf(blobList);
                case 0x01B2: //DVAL
                    return ParseDataValidations(blobList);
                case 0x01B6: //TXO
                    return ParseTextObject(blobList);
                case 0x01B8: //HLINK
                    return ParseHyperlink(blobList);
                case 0x01BA: //CODENAME
                    return ParseCodeName(blobList[0]);
                case 0x01BE: //DV
                    return ParseDataValidation(blobList);
                case 0x0201: //BLANK
                    return ParseBlank(blobList[0]);
                case 0x0203: //NUMBER
                    return ParseNumber(blobList[0]);
                case 0x0204: //LABEL
                    return ParseLabel(blobList[0]);
                case 0x0205: //BOOLERR
                    return ParseBoolErr(blobList[0]);
                case 0x0207: //STRING
                    return ParseString(blobList[0]);
                case 0x0208: //ROW
                    return ParseRow(blobList[0]);
                case 0x0225: //DEFAULTROWHEIGHT
                    return ParseDefaultRowHeight(blobList[0]);
                case 0x023E: //WINDOW2
                    return ParseWindow2(blobList[0]);
                case 0x027E: //RK
                    return ParseRk(blobList[0]);
                case 0x04BC: //SHRFMLA
                    return ParseSharedFormula(blobList[0]);
                case 0x0800: //HLINKTOOLTIP
                    return ParseHyperlinkTooltip(blobList[0]);
                case RECORD_BOF:
                    // A nested BOF inside a worksheet marks the start of an embedded chart.
                    return ParseEmbeddedChartBof(blobList[0]);
                case 0x0867: //SHEETPROTECTION
                    return ParseSheetProtection(blobList[0]);
                default:
                    return SUCCESS;
            }
        }

        /// <summary>
        /// Read a floating point number into a cell.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseNumber(Blob a)
        {
            // Layout: row, column and XF index words, then an 8-byte double at offset 6. Row and
            // column are zero-based in the file; Cells is one-based while SetXFIndex takes the
            // zero-based values, so row 0, column 2 becomes Cells[1, 3].
            if (!HasData(a, 14))
                return FAILURE;
            int row = a.GetWord(0);
            int col = a.GetWord(2);
            int xf = a.GetWord(4);
            double value = a.GetDouble(6u);
            m_Sheet.Cells[row + 1, col + 1].Value = value;
            m_Sheet.SetXFIndex(row, col, xf);
            return SUCCESS;
        }

        /// <summary>
        /// Read a boolean or error value into a cell.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseBoolErr(Blob a)
        {
            // Byte 6 holds the value and byte 7 the error flag; only boolean values are stored (1
            // gives true), while error cells receive just their format.
            if (!HasData(a, 7))
                return FAILURE;
            int row = a.GetWord(0);
            int col = a.GetWord(2);
            int xf = a.GetWord(4);
            byte value = a.GetByte(6);
            byte isError = a.GetByte(7);
            if (isError == 0)
            {
                m_Sheet.Cells[row + 1, col + 1].Value = value == 1;
            }
            m_Sheet.SetXFIndex(row, col, xf);
            return SUCCESS;
        }

        /// <summary>
        /// Decode an RK number.
        /// </summary>
        /// <param name="rk">Encoded value.</param>
        private double DecodeRk(uint rk)
        {
            // Bit 1 selects an integer when set and a float when clear; bit 0 requests division by
            // 100. For a float with bit 0 set, decrementing clears that bit, since bit 1 is
            // already 0.
            bool isFloat = (rk & 2u) == 0u;
            bool divideBy100 = (rk & 1u) == 1u;
            double result;
            if (isFloat)
            {
                if (divideBy100)
                    rk--;
                // The 32 RK bits become the high half of a double whose low half is zero; for
                // example 0x3FF00000 yields 1.0.
                byte[] bytes = new byte[8];
                for (int i = 0; i < 4; i++)
                    bytes[i] = 0;
                byte[] high = BitConverter.GetBytes(rk);
                for (int i = 0; i < 4; i++)
                    bytes[i + 4] = high[i];
                result = BitConverter.ToDouble(bytes, 0);
            }
            else
            {
                // Shifting the unsigned value drops the two flag bits, and setting the top two
                // bits restores a negative sign: 22 gives 5, 23 gives 0.05, and 0xFFFFFFFE gives
                // -1.
                uint value = rk >> 2;
                if ((rk & 0x80000000u) > 0u)
                    value |= 0xC0000000u;
                result = Convert.ToDouble((int)value);
            }
            if (divideBy100)
                result /= 100d;
            return result;
        }

        /// <summary>
        /// Read an RK number into a cell.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseRk(Blob a)
        {
            // RK layout: row, column and XF words followed by the 4-byte encoded number at offset
            // 6.
            if (!HasData(a, 10))
                return FAILURE;
            int row = a.GetWord(0);
            int col = a.GetWord(2);
            int xf = a.GetWord(4);
            uint rk = a.GetLong(6u);
            double value = DecodeRk(rk);
            m_Sheet.Cells[row + 1, col + 1].Value = value;
            m_Sheet.SetXFIndex(row, col, xf);
            return SUCCESS;
        }

        /// <summary>
        /// Read several RK numbers of a row into cells.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseMulRk(Blob a)
        {
            // Each cell takes 6 bytes (XF word plus RK value) starting at offset 4, and the count
            // is (length - 6) / 6: a 24-byte record fills three cells from firstCol, with RK
            // values at offsets 6, 12 and 18.
            if (!HasData(a, 12))
                return FAILURE;
            int count = (int)((a.DataLength - 6u) / 6u);
            if (count <= 0)
                return SUCCESS;
            int row = a.GetWord(0);
            int firstCol = a.GetWord(2);
            for (int i = 0; i < count; i++)
            {
                int xf = a.GetWord(4 + i * 6);
                double value = DecodeRk(a.GetLong((uint)(6 + i * 6)));
                m_Sheet.Cells[row + 1, i + firstCol + 1].Value = value;
                m_Sheet.SetXFIndex(row, i + firstCol, xf);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read a text cell.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseLabel(Blob a)
        {
            if (!HasData(a, 7))
                return FAILURE;
            int row = a.GetWord(0);
            int col = a.GetWord(2);
            int xf = a.GetWord(4);
            // The last argument selects the BIFF8 string layout; the text is stored with a leading
            // apostrophe, as in ParseRString.
            string text = a.GetBiffString(6, false, (m_RecordVersion >= BIFF8));
            m_Sheet.Cells[row + 1, col + 1].Value = "'" + text;
            m_Sheet.SetXFIndex(row, col, xf);
            return SUCCESS;
        }

        /// <summary>
        /// Read a rich text cell.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseRString(Blob a)
        {
            if (!HasData(a, 7))
                return FAILURE;
            int row = a.GetWord(0);
            int col = a.GetWord(2);
            int xf = a.GetWord(4);
            // Only the text of the rich string is read; any formatting data after it is not used.
            string text = a.GetBiffString(6, false, (m_RecordVersion >= BIFF8));
            m_Sheet.Cells[row + 1, col + 1].Value = "'" + text;
            m_Sheet.SetXFIndex(row, col, xf);
            return SUCCESS;
        }

        /// <summary>
        /// Read a cell that refers to the shared string table.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseLabelSst(Blob a)
        {
            // The cell refers by 4-byte index into the workbook's shared strings, which the
            // globals SST record filled earlier.
            if (!HasData(a, 8))
                return FAILURE;
            int row = a.GetWord(0);
            int col = a.GetWord(2);
            int xf = a.GetWord(4);
            int index = (int)a.GetLong(6u);
            m_Sheet.SetSharedString(row, col, index);
            m_Sheet.SetXFIndex(row, col, xf);
            return SUCCESS;
        }

        /// <summary>
        /// Read an empty formatted cell.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseBlank(Blob a)
        {
            if (!HasData(a, 6))
                return FAILURE;
            int row = a.GetWord(0);
            int col = a.GetWord(2);
            int xf = a.GetWord(4);
            // A blank cell clears any value but keeps its format index.
            m_Sheet.Cells[row + 1, col + 1].Value = null;
            m_Sheet.SetXFIndex(row, col, xf);
            return SUCCESS;
        }

        /// <summary>
        /// Read several empty formatted cells of a row.
        /// </summary>
        /// <param name="TpLujfiGRW">Blob data.</param>
        private int ParseMulBlank(Blob TpLujfiGRW)
        {
            if (!HasData(TpLujfiGRW, 8))
                return FAILURE;
            // After the row and first column words, each cell has one 2-byte XF index; a 12-byte
            // record gives (12 - 6) / 2 = 3 cells.
            int count = (int)((TpLujfiGRW.DataLength - 6u) / 2u);
            if (count <= 0)
                return SUCCESS;

            int row = TpLujfiGRW.GetWord(0);
            int firstCol = TpLujfiGRW.GetWord(2);
            for (int i = 0; i < count; i++)
            {
                int xf = TpLujfiGRW.GetWord(4 + i * 2);
                m_Sheet.Cells[row + 1, i + firstCol + 1].Value = null;
                m_Sheet.SetXFIndex(row, i + firstCol, xf);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Define col infos of current worksheet in excel file.
        /// </summary>
        /// <param name="data">Blob data</param>
        private int ParseColInfo(Blob data)
        {
            // Column info applies one width, XF, hidden flag and outline level to every column
            // from firstCol to lastCol inclusive.
            if (!HasData(data, 10))
                return FAILURE;
            int firstCol = data.GetWord(0);
            int lastCol = data.GetWord(2);
            ushort width = data.GetWord(4);
            int xf = data.GetWord(6);
            int options = data.GetWord(8);
            bool hidden = (options & 0x0001) > 0;
            // The level is bits 8 to 10 of the options plus 1; options 0x0201 give hidden = true
            // and level 3.
            byte level = (byte)(((options >> 8) & 0x07) + 1);

            // A range with firstCol greater than lastCol is skipped.
            if (firstCol <= lastCol)
            {
                for (int i = firstCol; i <= lastCol; i++)
                {
                    m_Sheet.columnlist.SetColInfo(i, width, hidden, xf, level);
                }
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read the properties of a row.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseRow(Blob a)
        {
            // Height sits at offset 6 and a 4-byte options field at offset 12.
            if (!HasData(a, 16))
                return FAILURE;
            int row = a.GetWord(0);
            ushort height = a.GetWord(6);
            bool customHeight;
            // Bit 15 of the height marks a default height and is cleared; 0x8000 | 300 gives
            // height 300 with customHeight false.
            if ((height & 0x8000) > 0)
            {
                customHeight = false;
                height &= 0x7FFF;
            }
            else
            {
                customHeight = true;
            }
            // Options 0x000F0082 give level 3, hasFormat true, hidden false and XF 15, taken from
            // bits 16 to 27.
            uint options = a.GetLong(12u);
            byte level = (byte)((options & 7u) + 1u);
            bool hasFormat = (options & 0x80u) != 0u;
            bool hidden = (options & 0x20u) != 0u;
            bool heightChanged = (options & 0x40u) != 0u;
            int xf = (int)(options >> 16) & 0x0FFF;
            m_Sheet.GetRows().SetRowInfo(row, height, customHeight, xf, hasFormat, hidden, level, heightChanged);
            return SUCCESS;
        }

        /// <summary>
        /// Read the date system of the workbook.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseDateMode(Blob a)
        {
            if (!HasData(a, 2))
                return FAILURE;
            // The date system word is stored as read.
            m_Book.DateMode = a.GetWord(0);
            return SUCCESS;
        }

        /// <summary>
        /// Read the selected range of the worksheet.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseSelection(Blob a)
        {
            if (!HasData(a, 7))
                return FAILURE;
            // The active reference index is the word at offset 5; references start at offset 9 and
            // take 6 bytes each (row words, column bytes), so index 1 needs 21 bytes.
            int activeRef = a.GetWord(5);
            int offset = activeRef * 6 + 9;
            if (!HasData(a, offset + 6))
                return FAILURE;
            int firstRow = a.GetWord(offset);
            int lastRow = a.GetWord(offset + 2);
            // A range from row 0 to row 16383 is widened to end at row 65535.
            if (firstRow == 0 && lastRow == 16383)
                lastRow = 65535;
            int firstCol = a.GetByte(offset + 4);
            int lastCol = a.GetByte(offset + 5);
            m_Sheet.Cells[firstRow + 1, firstCol + 1, lastRow + 1, lastCol + 1].Select();
            return SUCCESS;
        }

        /// <summary>
        /// Read the window settings of the worksheet.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseWindow2(Blob a)
        {
            if (!HasData(a, 6))
                return FAILURE;
            // Option bits become sheet display flags; bit 0x0008 is kept for ParsePane instead of
            // being applied here.
            int options = a.GetWord(0);
            Worksheet sheet = m_Sheet;
            sheet.DisplayGridlines = (options & 0x0002) > 0;
            sheet.DisplayRightToLeft = (options & 0x0040) > 0;
            sheet.DisplayZeros = (options & 0x0010) > 0;
            m_FrozenPanes = (options & 0x0008) > 0;
            sheet.Selected = (options & 0x0200) > 0;
            // The zoom is saved before switching to page-break preview and written back
            // afterwards, so the sheet keeps the zoom it had.
            if ((options & 0x0800) > 0)
            {
                int zoom = sheet.Zoom;
                sheet.View = XlWindowView.xlPageBreakPreview;
                sheet.Zoom = zoom;
            }
            // Top row and left column are zero-based words and become one-based scroll positions.
            sheet.ScrollRow = a.GetWord(2) + 1;
            sheet.ScrollColumn = a.GetWord(4) + 1;
            return SUCCESS;
        }

        /// <summary>
        /// Read the split or frozen panes of the worksheet.
        /// </summary>
        /// <param name="data">blob data</param>
        private int ParsePane(Blob data)
        {
            if (!HasData(data, 8))
                return FAILURE;
            // The first two words are split positions and the next two the top row and left column
            // of the pane.
            int horizontalSplit = data.GetWord(0);
            int verticalSplit = data.GetWord(2);
            int topRow = data.GetWord(4);
            int leftCol = data.GetWord(6);

            Worksheet sheet = m_Sheet;
            // With frozen panes the two words are used directly as counts: the second as SplitRow,
            // the first as SplitColumn.
            if (m_FrozenPanes)
            {
                sheet.SplitRow = verticalSplit;
                sheet.SplitColumn = horizontalSplit;
                sheet.FreezePanes = true;
                sheet.Pane.RowTop = topRow;
                sheet.Pane.ColLeft = leftCol;
                return SUCCESS;
            }

            //Convert the split position into rows and columns.
            double width = (horizontalSplit - 390) / 113.879;
            double height = (verticalSplit - 255) / 20;
            if (width < 0)
                width = 0;
            if (height < 0)
                height = 0;
            int row = sheet.ScrollRow;
            int col = sheet.ScrollColumn;
            double rows = 0;
            double cols = 0;
            // Columns are walked from the scroll column and rows from the scroll row, adding whole
            // items until the remaining size fits inside one, then its fraction; a size of zero
            // leaves the count at 0.
            while (width > 0)
            {
                double colWidth = sheet.Cells[1, col].Width;
                if (width > colWidth)
                    cols++;
                else
                    cols += width / colWidth;
                width -= colWidth;
                col++;
            }

            while (height > 0)
            {
                double rowHeight = sheet.Cells[row, 1].Height;
                if (height > rowHeight)
                    rows++;
                else
                    rows += height / rowHeight;
                height -= rowHeight;
                row++;
            }
            rows = Math.Round(rows, 2);
            cols = Math.Round(cols, 2);
            sheet.SplitRow = rows;
            sheet.SplitColumn = cols;
            sheet.FreezePanes = false;
            sheet.Pane.RowTop = topRow;
            sheet.Pane.ColLeft = leftCol;
            return SUCCESS;
        }

        /// <summary>
        /// A custom view begins; its page setup is ignored.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseUserViewBegin(Blob a)
        {
            // A custom view's page setup is ignored only once the sheet's own SETUP has been read;
            // before that, its records are applied normally.
            if (m_PageSetupRead)
            {
                m_SkipPageSetup = true;
            }
            return SUCCESS;
        }

        /// <summary>
        /// A custom view ends.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseUserViewEnd(Blob a)
        {
            // Leaving a custom view resumes applying page-setup records.
            if (m_SkipPageSetup)
            {
                m_SkipPageSetup = false;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Parse setup in excel file
        /// </summary>
        /// <param name="a">Blob data</param>
        private int ParseSetup(Blob a)
        {
            // The skip check comes before the length check, so a short SETUP inside a custom view
            // still returns SUCCESS.
            if (m_SkipPageSetup)
                return SUCCESS;
            if (!HasData(a, 32))
                return FAILURE;
            IPageSetup pageSetup = m_Sheet.PageSetup;
            int options = a.GetWord(10);
            //Printer settings are not valid.
            if ((options & 0x0004) > 0)
            {
                pageSetup.PaperSize = XlPaperSize.xlNone;
                pageSetup.Zoom = 100;
                pageSetup.Orientation = XlPageOrientation.xlPortrait;
                pageSetup.Order = XlOrder.xlDownThenOver;
            }
            else
            {
                // Paper size and zoom are the words at offsets 0 and 2; order, orientation, black
                // and white, draft and notes come from option bits 0, 1, 3, 4 and 5.
                pageSetup.PaperSize = (XlPaperSize)a.GetWord(0);
                pageSetup.Zoom = a.GetWord(2);
                pageSetup.Order = (XlOrder)(options & 0x0001);
                pageSetup.Orientation = (XlPageOrientation)((options >> 1) & 0x0001);
                pageSetup.BlackAndWhite = ((options >> 3) & 0x0001) > 0;
                pageSetup.Draft = ((options >> 4) & 0x0001) > 0;
                pageSetup.PrintNotes = ((options >> 5) & 0x0001) > 0;
            }

            //Start to define pages to wide and pages to tall.
            pageSetup.FitToPagesWide = a.GetWord(6);
            pageSetup.FitToPagesTall = a.GetWord(8);

            //Start to define from margins.
            pageSetup.HeaderMargin = a.GetDouble(16u);
            pageSetup.FooterMargin = a.GetDouble(24u);
            // The WSBOOL flag read earlier for this sheet is written back; if WSBOOL was absent it
            // is false from BeginWorksheet.
            pageSetup.FitToPages = m_FitToPages;
            m_PageSetupRead = true;
            return SUCCESS;
        }

        /// <summary>
        /// Read whether gridlines are printed.
        /// </summary>
        /// <param name="a">Blob data</param>
        private int ParsePrintGridlines(Blob a)
        {
            // Only the value 1 enables printing gridlines; no length check is made before the word
            // is read.
            m_Sheet.PageSetup.PrintGridLines = a.GetWord(0) == 0x01;
            return SUCCESS;
        }

        /// <summary>
        /// Read whether row and column headings are printed.
        /// </summary>
        /// <param name="a">Blob data</param>
        private int ParsePrintHeaders(Blob a)
        {
            m_Sheet.PageSetup.PrintHeadings = a.GetWord(0) == 0x01;
            return SUCCESS;
        }

        /// <summary>
        /// Read horisntal page breake of excel file into worksheet.
        /// </summary>
        /// <param name="data">Blob data</param>
        private int ParseHorizontalPageBreaks(Blob data)
        {
            if (!HasData(data, 2))
                return FAILURE;
            //Read data from excel file.
            int count = data.GetWord(0);
            // BIFF8 entries take 6 bytes and older ones 2, with only the first word used; three
            // BIFF8 breaks need 20 bytes, three older ones 8.
            if (!HasData(data, 2 + count * (m_RecordVersion >= BIFF8 ? 6 : 2)))
                return FAILURE;
            int row;
            for (int i = 0; i < count; i++)
            {
                if (m_RecordVersion >= BIFF8)
                {
                    row = data.GetWord(2 + i * 6);
                }
                else
                {
                    row = data.GetWord(2 + i * 2);
                }
                // Break rows are stored one-based.
                m_Sheet.HPageBreaks.Add(row + 1);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read vertical page break of excel file into worksheet.
        /// </summary>
        /// <param name="data">Blob data</param>
        private int ParseVerticalPageBreaks(Blob data)
        {
            if (!HasData(data, 2))
                return FAILURE;
            //Read data from excel file.
            int count = data.GetWord(0);
            // Same entry sizes as the horizontal breaks; break columns are stored one-based.
            if (!HasData(data, 2 + count * (m_RecordVersion >= BIFF8 ? 6 : 2)))
                return FAILURE;
            int col;
            for (int i = 0; i < count; i++)
            {
                if (m_RecordVersion >= BIFF8)
                {
                    col = data.GetWord(2 + i * 6);
                }
                else
                {
                    col = data.GetWord(2 + i * 2);
                }
                m_Sheet.VPageBreaks.Add(col + 1);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read the sheet options such as fit to pages and outline summary position.
        /// </summary>
        /// <param name="data">Blob data</param>
        private int ParseWsBool(Blob data)
        {
            // Bit 0 shows automatic page breaks and bit 0x0100 sets fit to pages, which is also
            // kept for SETUP.
            int options = data.GetWord(0);
            bool showBreaks = (options & 0x0001) == 0x0001;
            m_FitToPages = (options & 0x0100) > 0;
            m_Sheet.PageSetup.FitToPages = m_FitToPages;
            m_Sheet.DisplayAutomaticPageBreaks = showBreaks;
            //Summary columns are on the left.
            if ((options & 0x0080) == 0)
                m_Sheet.Outline.SummaryColumn = XlSummaryColumn.xlSummaryOnLeft;
            //Summary rows are above.
            if ((options & 0x0040) == 0)
                m_Sheet.Outline.SummaryRow = XlSummaryRow.xlSummaryAbove;
            return SUCCESS;
        }

        /// <summary>
        /// Read the number of autofilter columns.
        /// </summary>
        /// <param name="data">Blob data</param>
        private int ParseAutoFilterInfo(Blob data)
        {
            ushort count = data.GetWord(0);
            // A zero count leaves the autofilter column count untouched.
            if (count > 0)
                m_Sheet.Autofilter.SetColumnCount(count);
            return SUCCESS;
        }

        /// <summary>
        /// Read autofilter of worksheets.
        /// </summary>
        /// <param name="data">Blob data</param>
        private int ParseAutoFilter(Blob data)
        {
            // The whole record is parsed by the autofilter object, which is told the BIFF version.
            m_Sheet.Autofilter.Parse(data, (ushort)m_RecordVersion);
            return SUCCESS;
        }

        /// <summary>
        /// Define merged region.
        /// </summary>
        /// <param name="data">Blob data</param>
        private int ParseMergedCells(Blob data)
        {
            if (!HasData(data, 2))
                return FAILURE;
            int count = data.GetWord(0);
            // Each range takes 8 bytes after the count; two ranges need 18 bytes, and each is
            // merged through one-based Cells coordinates.
            if (!HasData(data, 2 + count * 8))
                return FAILURE;
            for (int i = 0; i < count; i++)
            {
                int firstRow = data.GetWord(2 + i * 8);
                int lastRow = data.GetWord(2 + i * 8 + 2);
                int firstCol = data.GetWord(2 + i * 8 + 4);
                int lastCol = data.GetWord(2 + i * 8 + 6);
                m_Sheet.Cells[firstRow + 1, firstCol + 1, lastRow + 1, lastCol + 1].Merge(false);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read the string result of the preceding formula.
        /// </summary>
        /// <param name="a">Blob data.</param>
        private int ParseString(Blob a)
        {
            if (!HasData(a, 1))
                return FAILURE;
            // Only a string result announced by the immediately preceding FORMULA is stored;
            // without a pending cell or compiled formula the record is ignored.
            if (m_FormulaRow == -1 || m_FormulaCol == -1)
                return SUCCESS;
            CompiledFormula formula = m_Sheet.GetCompiledFormula(m_FormulaRow, m_FormulaCol);
            if (formula == null)
                return SUCCESS;
            string text = a.GetBiffString(0, false, (m_RecordVersion >= BIFF8));
            formula.Value = text;
            // ChangeId is set to 1 whenever a cached result is stored, as in ParseFormula and
            // ParseSharedFormula.
            formula.ChangeId = 1u;
            return SUCCESS;
        }

        /// <summary>
        /// Read a formula cell.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseFormula(Blob data)
        {
            // Pending shared-formula and string targets are cleared first, so they can only refer
            // to the formula read now.
            m_SharedFormulaRow = -1;
            m_SharedFormulaCol = -1;
            int row = data.GetWord(0);
            int col = data.GetWord(2);
            int xf = data.GetWord(4);
            int options = data.GetWord(14);
            m_FormulaRow = -1;
            m_FormulaCol = -1;
            object value = null;
            bool hasValue = false;
            // A cached result is read only when both low option bits are clear.
            if ((options & 0x0003) == 0)
            {
                int marker = data.GetWord(12);
                // The word 0xFFFF at offset 12 marks a non-number result whose type is byte 6: 0
                // means the string follows in a STRING record, 1 means a boolean in byte 8; other
                // types keep no value.
                if (marker == 65535)
                {
                    int resultType = data.GetByte(6);
                    if (resultType == 0)
                    {
                        //The string result follows in a STRING record.
                        m_FormulaRow = row;
                        m_FormulaCol = col;
                    }
                    else if (resultType == 1)
                    {
                        value = data.GetByte(8) > 0;
                        hasValue = true;
                    }
                }
                else
                {
                    // Otherwise the 8 bytes at offset 6 are the numeric result.
                    double number = data.GetDouble(6u);
                    hasValue = true;
                    value = number;
                }
            }

            CompiledFormula formula;
            //Shared formula.
            if ((options & 0x0008) > 0 && data.GetByte(22) == 1)
            {
                int baseRow = data.GetWord(23);
                int baseCol = data.GetWord(25);
                if (baseRow == row && baseCol == col)
                {
                    // When this cell is the base, its position is left pending for the SHRFMLA
                    // record that carries the formula tokens.
                    m_SharedFormulaRow = row;
                    m_SharedFormulaCol = col;
                    m_HasSharedFormulaValue = false;
                    if (hasValue)
                    {
                        formula = m_Sheet.GetCompiledFormula(baseRow, baseCol);
                        if (formula != null)
                        {
                            formula.Value = value;
                            formula.ChangeId = 1u;
                        }
                        else
                        {
                            // The base formula is not built yet, so the cached value is held until
                            // ParseSharedFormula creates it.
                            m_HasSharedFormulaValue = hasValue;
                            m_LastFormulaValue = value;
                        }
                    }
                }
                else
                {
                    // Another cell of the range gets a copy of the base cell's compiled formula
                    // with its own cached value; if the base formula is not loaded yet, nothing is
                    // stored for this cell.
                    formula = m_Sheet.GetCompiledFormula(baseRow, baseCol);
                    if (formula != null)
                    {
                        formula = formula.GetCopy();
                        if (hasValue)
                        {
                            formula.Value = value;
                            formula.ChangeId = 1u;
                        }
                        m_Sheet.SetCompiledFormula(row, col, formula);
                    }
                }
            }
            else
            {
                // A regular formula's tokens start at offset 20; the -1 length lets the formula
                // engine take the length from the data.
                int offset = 20;
                formula = m_Book.FormulaEngine.Load(data, ref offset, -1, m_RecordVersion);
                if (formula != null)
                {
                    if (hasValue)
                    {
                        formula.Value = value;
                        formula.ChangeId = 1u;
                    }
                    m_Sheet.SetCompiledFormula(row, col, formula);
                }
            }

            // The format index is applied even when no formula could be loaded.
            m_Sheet.SetXFIndex(row, col, xf);
            return SUCCESS;
        }

        /// <summary>
        /// Read a shared formula for the cell that defined it.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseSharedFormula(Blob data)
        {
            int firstRow = data.GetWord(0);
            int lastRow = data.GetWord(2);
            int firstCol = data.GetByte(4);
            int lastCol = data.GetByte(5);
            // The formula is built only when a base cell is pending and lies inside the row range
            // (words at 0 and 2) and column range (bytes at 4 and 5); with base (4, 1) and range
            // rows 4 to 9, columns 1 to 1, it is loaded and stored at (4, 1).
            if (m_SharedFormulaRow >= 0 && m_SharedFormulaCol >= 0 && m_SharedFormulaRow >= firstRow && m_SharedFormulaRow <= lastRow
                && m_SharedFormulaCol >= firstCol && m_SharedFormulaCol <= lastCol)
            {
                // Shared formula tokens start at offset 8.
                int offset = 8;
                CompiledFormula formula = m_Book.FormulaEngine.Load(data, ref offset, -1, m_RecordVersion);
                if (formula != null)
                {
                    if (m_HasSharedFormulaValue)
                    {
                        formula.Value = m_LastFormulaValue;
                        m_HasSharedFormulaValue = false;
                        formula.ChangeId = 1u;
                    }
                    m_Sheet.SetCompiledFormula(m_SharedFormulaRow, m_SharedFormulaCol, formula);
                }
            }
            // The pending base is cleared whether or not the formula was used.
            m_SharedFormulaRow = -1;
            m_SharedFormulaCol = -1;
            return SUCCESS;
        }

        /// <summary>
        /// Define worksheet margins value such as left, right top and bottom.
        /// </summary>
        /// <param name="data">Blob data</param>
        /// <param name="side">Direction of the side</param>
        private int ParseMargin(Blob data, int side)
        {
            //Ignore if needed.
            if (m_SkipPageSetup)
                return SUCCESS;
            // The margin is the 8-byte double at offset 0, written to the side selected by the
            // caller's number.
            if (!HasData(data, 8))
                return FAILURE;
            //Start to read excel file margin value per direction.
            double margin = data.GetDouble(0u);
            //Define of which side is it.
            switch (side)
            {

                //This is left side.
                case 1:
                    m_Sheet.PageSetup.LeftMargin = margin;
                    break;

                //This is right side.
                case 2:
                    m_Sheet.PageSetup.RightMargin = margin;
                    break;

                //This is top side.
                case 3:
                    m_Sheet.PageSetup.TopMargin = margin;
                    break;

                //This is bottom side.
                case 4:
                    m_Sheet.PageSetup.BottomMargin = margin;
                    break;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read whether the worksheet is centered horizontally or vertically on the page.
        /// </summary>
        /// <param name="data">Blob data</param>
        /// <param name="direction">1 horizontal, 2 vertical</param>
        private int ParseCenter(Blob data, int direction)
        {
            if (m_SkipPageSetup)
                return SUCCESS;

            // Only the value 1 means centered; any other value turns centering off for that
            // direction.
            bool centered = data.GetWord(0) == 1;

            switch (direction)
            {
                case 1:
                    m_Sheet.PageSetup.CenterHorizontally = centered;
                    break;

                case 2:
                    m_Sheet.PageSetup.CenterVertically = centered;
                    break;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read header and footer of current worksheet.
        /// </summary>
        /// <param name="data">Blob data.</param>
        /// <param name="kind">If 1 it's header, 2footer</param>
        private int ParseHeaderFooter(Blob data, int kind)
        {
            if (m_SkipPageSetup)
                return SUCCESS;
            string text;
            // BIFF8 stores the text in its own string layout, older files in the other form the
            // parser selects.
            if (m_RecordVersion >= BIFF8)
            {
                text = data.GetBiffString(0, false, true);
            }
            else
            {
                text = data.GetBiffString(0, true, false);
            }
            string rightSection = string.Empty;
            string centerSection = string.Empty;
            string leftSection = string.Empty;

            //Start to read right.
            rightSection = text;
            // The right section is cut first, then center, then left, each from the text left over
            // by the previous step. For "&LLeft&CMid&RRight" this gives "Right", then "Mid", then
            // "Left", leaving an empty remainder.
            while (true)
            {
                int index = rightSection.IndexOf("&R");
                if (index < 0)
                {
                    rightSection = string.Empty;
                    break;
                }
                // A code preceded by another ampersand, as in "&&R", is not a section start; the
                // loop drops text up to that point and searches the rest again.
                if (index == 0 || rightSection[index - 1] != '&')
                {
                    rightSection = rightSection.Substring(index + 2, rightSection.Length - index - 2);
                    break;
                }
                rightSection = rightSection.Substring(index + 2, rightSection.Length - index - 2);
            }
            if (rightSection.Length > 0)
            {
                // The section plus its two-character code is removed from the end of the text, so
                // the next search sees only what came before it.
                text = text.Substring(0, text.Length - rightSection.Length - 2);
            }

            //Start to read center.
            centerSection = text;
            while (true)
            {
                int index = centerSection.IndexOf("&C");
                if (index < 0)
                {
                    centerSection = string.Empty;
                    break;
                }
                if (index == 0 || centerSection[index - 1] != '&')
                {
                    centerSection = centerSection.Substring(index + 2, centerSection.Length - index - 2);
                    break;
                }
                centerSection = centerSection.Substring(index + 2, centerSection.Length - index - 2);
            }
            if (centerSection.Length > 0)
            {
                text = text.Substring(0, text.Length - centerSection.Length - 2);
            }

            //Start to read left.
            leftSection = text;
            while (true)
            {
                int index = leftSection.IndexOf("&L");
                if (index < 0)
                {
                    leftSection = string.Empty;
                    break;
                }
                if (index == 0 || leftSection[index - 1] != '&')
                {
                    leftSection = leftSection.Substring(index + 2, leftSection.Length - index - 2);
                    break;
                }
                leftSection = leftSection.Substring(index + 2, leftSection.Length - index - 2);
            }
            if (leftSection.Length > 0)
            {
                text = text.Substring(0, text.Length - leftSection.Length - 2);
            }

            //Text without a section code belongs to the center.
            if (text != string.Empty && centerSection == string.Empty)
            {
                // For "Page &P" no section code matches, so the whole text becomes the center
                // section.
                centerSection = text;
            }

            //Define header or footer.
            switch (kind)
            {
                case 1:
                    m_Sheet.PageSetup.LeftHeader = leftSection;
                    m_Sheet.PageSetup.CenterHeader = centerSection;
                    m_Sheet.PageSetup.RightHeader = rightSection;
                    break;
                case 2:
                    m_Sheet.PageSetup.LeftFooter = leftSection;
                    m_Sheet.PageSetup.CenterFooter = centerSection;
                    m_Sheet.PageSetup.RightFooter = rightSection;
                    break;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read zoom of read file
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseZoom(Blob data)
        {
            int numerator = data.GetWord(0);
            int denominator = data.GetWord(2);
            //First two bytes are numerator and the second two are denominator of zoom factor
            if (denominator > 0)
            {
                // Numerator 3 and denominator 4 give zoom 75; a zero denominator leaves the zoom
                // unchanged.
                int zoom = (int)Math.Round((double)numerator / denominator * 100);
                m_Sheet.Zoom = zoom;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read standard width of excel file.
        /// </summary>
        /// <param name="data">Blob data</param>
        /// <param name="kind">1 default column width in characters, 2 standard width</param>
        private int ParseColumnWidth(Blob data, int kind)
        {
            ushort width = data.GetWord(0);

            Worksheet sheet = m_Sheet;
            if (kind == 2)
                sheet.StandardWidth = ColumnInfo.excel2width(width);
            else
                sheet.StandardWidth = ColumnInfo.excel2width((ushort)(width * 296));
            return SUCCESS;
        }

        /// <summary>
        /// Read standard height of currrent worksheet of excel file.
        /// </summary>
        /// <param name="data">Blob data</param>
        private int ParseDefaultRowHeight(Blob data)
        {
            ushort options = data.GetWord(0);
            ushort height = data.GetWord(2);

            Worksheet sheet = m_Sheet;
            //Rows are hidden by default.
            if ((options & 0x02) > 0)
            {
                // Option bit 0x02 makes rows hidden by default.
                sheet.GetRows().SetDefaultHidden(true);
            }

            //Define standard height value of current worksheet.
            if (height > 0)
            { 
                // A zero height leaves the standard height unchanged.
                sheet.StandardHeight = RowInfo.excel2height(height);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Reading hyperlinks into worksheet.
        /// </summary>
        /// <param name="data">Blob data</param>
        private int ParseHyperlink(BlobList data)
        {
            // Only hyperlinks held in a single page are parsed; records with continuation pages
            // are skipped.
            if (data.Count == 1)
                m_Sheet.CustomHyperlinks.Parse(data[0]);
            return SUCCESS;
        }

        /// <summary>
        /// Read hyperlink tooltip from excel file into worksheet
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseHyperlinkTooltip(Blob data)
        {
            m_Sheet.CustomHyperlinks.ParseQuickTip(data);
            return SUCCESS;
        }

        /// <summary>
        /// Read comment from excel file and set it into worksheet.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseNote(Blob data)
        {
            // Notes are skipped when the workbook ignores drawings.
            if (m_Book.IgnoreDrawings)
                return SUCCESS;
            if (m_RecordVersion >= BIFF8)
            {
                int row = data.GetWord(0);
                int col = data.GetWord(2);
                ushort flags = data.GetWord(4);
                ushort objectId = data.GetWord(6);
                // In BIFF8 the note record holds no text; the object id, position and flags go to
                // the drawing collection, which also receives the OBJ and TXO records, with an
                // empty string for the text.
                m_Sheet.Drawing.AddNote(objectId, (ushort)row, (ushort)col, flags, string.Empty);
            }
            else
            {
                //Define comment from excel version 5.0.
                int row = data.GetWord(0) + 1;
                int col = data.GetWord(2) + 1;
                int offset = 4;
                string text = data.GetBiffString(offset, false, false);
                m_Sheet.Cells[row, col].AddComment(text);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Define objects into worksheets of excel file.
        /// </summary>
        /// <param name="data">Blobs list.</param>
        private int ParseDrawing(BlobList data)
        {
            if (m_Book.IgnoreDrawings)
                return SUCCESS;

            // The drawing's result is returned, so a failure there ends reading.
            int result = m_Sheet.Drawing.Parse(data);
            return result;
        }

        /// <summary>
        /// Read an object of the worksheet.
        /// </summary>
        /// <param name="data">Blobs list.</param>
        private int ParseObject(BlobList data)
        {
            if (m_Book.IgnoreDrawings)
                return SUCCESS;
            m_Sheet.Drawing.ParseObject(data);
            return SUCCESS;
        }

        /// <summary>
        /// Read the protection options of the worksheet.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseSheetProtection(Blob data)
        {
            // Records that are too short or do not match the expected header fields are ignored
            // with SUCCESS rather than FAILURE.
            if (!HasData(data, 23))
                return SUCCESS;
            //Is it SHEETPROTECTION type?
            if (data.GetWord(0) != 2151)
                return SUCCESS;
            if (data.GetWord(2) != 0)
                return SUCCESS;
            //Is it an Extention Storage for a worksheet or chart sheet?
            if (data.GetWord(12) != 2)
                return SUCCESS;
            //Is it a Worksheet substream?
            if (data.GetByte(14) != 1)
                return SUCCESS;

            // The protection option flags are the 4 bytes at offset 19.
            m_Sheet.SetProtectionOptions(data.GetLong(19u));
            return SUCCESS;
        }

        /// <summary>
        /// Read a text object of the worksheet.
        /// </summary>
        /// <param name="data">Blobs data</param>
        private int ParseTextObject(BlobList data)
        {
            if (m_Book.IgnoreDrawings)
                return SUCCESS;

            // The flag passed on is true only when the workbook options load objects and their
            // data and the stream is not encrypted; data validation records compute the same flag.
            bool isEncry = m_Book.Options.LoadObjects() && m_Book.Options.LoadObjectData() && !m_ReadStream.IsEncrypted;
            m_Sheet.Drawing.ParseTextObject(data, isEncry);
            return SUCCESS;
        }

        /// <summary>
        /// Check is there any data?
        /// </summary>
        /// <param name="data">Data for testing.</param>
        /// <param name="length">Length of testing data.</param>
        /// <returns>Boolean</returns>
        private bool HasData(Blob data, int length)
        {
            // A required length of 0 is met even by a null blob; otherwise a null blob fails.
            if (length == 0)
                return true;
            if (data == null)
                return false;
            return data.DataLength >= length;
        }

        /// <summary>
        /// Read the reference style of the workbook.
        /// </summary>
        /// <param name="data">Buffer</param>
        private int ParseRefMode(Blob data)
        {
            if (!HasData(data, 2))
                return FAILURE;
            // Only the low byte of the word is used for the reference style.
            m_Book.ReferenceStyle = (XlReferenceStyle)(byte)data.GetWord(0);
            return SUCCESS;
        }

        /// <summary>
        /// Read the encryption information.
        /// </summary>
        /// <param name="data">Blob data</param>
        private int ParseFilePass(Blob data)
        {
            // The raw buffer goes to the read stream, and its result decides whether reading
            // continues.
            return m_ReadStream.ParseFilePass(data.Buff);
        }

        /// <summary>
        /// Read the active and the first visible worksheet.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseWindow1(Blob data)
        {
            if (!HasData(data, 16))
                return FAILURE;
            // The active and first visible sheet indexes are words at offsets 10 and 12, kept
            // until SetActiveSheet.
            m_ActiveSheetIndex = data.GetWord(10);
            m_FirstVisibleSheetIndex = data.GetWord(12);
            return SUCCESS;
        }

        /// <summary>
        /// Define excel file's object is protected or not.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseProtect(Blob data)
        {
            if (!HasData(data, 2))
                return FAILURE;
            // Only the value 1 turns protection on, and only for the globals or the current
            // worksheet; in other substreams it is ignored.
            if (data.GetWord(0) == 1)
            {
                switch (m_GlobalStreamType)
                {
                    case STREAM_GLOBALS:
                        m_Book.protect.SetProtected(true);
                        break;
                    case STREAM_WORKSHEET:
                        m_Sheet.protect.SetProtected(true);
                        break;
                }
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read the code name of the workbook or worksheet.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseCodeName(Blob data)
        {
            if (!HasData(data, 4))
                return FAILURE;
            int offset = 0;
            // The code name is always read in the BIFF8 string layout and applied to the workbook
            // or to the sheet at m_SheetIndex.
            string codeName = data.GetBiffString(offset, false, true);
            switch (m_GlobalStreamType)
            {

                case STREAM_GLOBALS:
                    m_Book.SetCodeName(codeName);
                    break;
                case STREAM_WORKSHEET:
                    m_Book.Sheets[m_SheetIndex].SetCodeName(codeName);
                    break;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read the protection password hash.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParsePassword(Blob data)
        {
            if (!HasData(data, 2))
                return FAILURE;
            // The password hash word goes to the workbook or current sheet, depending on the open
            // substream.
            switch (m_GlobalStreamType)
            {
                case STREAM_GLOBALS:
                    m_Book.protect.ProtectEncode(data.GetWord(0));
                    break;
                case STREAM_WORKSHEET:
                    m_Sheet.protect.ProtectEncode(data.GetWord(0));
                    break;
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read Font of excel file.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseFont(Blob data)
        {
            // The font takes the current count as its index, and the count grows even if parsing
            // the font fails.
            m_Book.xflist.ParseFont(m_FontCount, FileFormat, data);
            m_FontCount++;
            return SUCCESS;
        }

        /// <summary>
        /// Read a number format.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseFormat(Blob data)
        {
            if (!HasData(data, 3))
                return FAILURE;
            // The format index word is the key in the number format table and the format string
            // follows at offset 2.
            int index = data.GetWord(0);
            string format;
            if (m_RecordVersion >= BIFF8)
            {
                format = data.GetBiffString(2, false, true);
            }
            else
            {
                format = data.GetBiffString(2, true, false);
            }
            m_Book.xflist.numformats[index] = format;
            return SUCCESS;
        }

        /// <summary>
        /// Read styles from excle file.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseStyle(Blob data)
        {
            if (!HasData(data, 2))
            {
                return FAILURE;
            }
            int value = data.GetWord(0);
            // The low 12 bits give the XF index; with bit 15 set the style is built in and byte 2
            // holds its id, so 0x8000 means a built-in style on XF 0.
            int xfIndex = value & 0x0FFF;
            string name;
            if ((value & 0x8000) == 0x8000)
            {
                byte builtinId = data.GetByte(2);
                m_Book.xflist.styles.AddBuiltin(builtinId, xfIndex);
                m_Book.xflist.IncRefCount(xfIndex);
            }
            else
            {
                if (m_RecordVersion >= BIFF8)
                {
                    name = data.GetBiffString(2, false, true);
                }
                else
                {
                    name = data.GetBiffString(2, true, false);
                }
                // User styles with an empty name are not added and do not raise the XF reference
                // count.
                if (name != null && name != string.Empty)
                {
                    m_Book.xflist.styles.AddCustom(name, xfIndex);
                    m_Book.xflist.IncRefCount(xfIndex);
                }
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read XF.Format id from excel file.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseXF(Blob data)
        {
            // The XF count advances only on success; a failed XF returns FAILURE and ends reading.
            bool parsed = m_Book.xflist.ParseXF(m_XFCount, FileFormat, data);
            if (parsed)
                m_XFCount++;
            else
                return FAILURE;
            return SUCCESS;
        }

        /// <summary>
        /// Read the shared string table.
        /// </summary>
        /// <param name="pages">Blobs data.</param>
        private int ParseSst(BlobList pages)
        {
            int result;
            int pageIndex = 0;
            Blob page = pages[pageIndex];
            // The string count is read from offset 4 and strings start at offset 8; parsing stops
            // after that many strings or when the pages run out.
            int total = (int)page.GetLong(4u);
            int count = 0;
            result = SUCCESS;
            uint offset = 8u;
            while (result == SUCCESS && page != null && count < total)
            {
                // When fewer than 3 header bytes remain in a page, the next page is taken; running
                // out of pages here fails.
                if (offset + 3u > page.DataLength)
                {
                    pageIndex++;
                    page = pageIndex < pages.Count ? pages[pageIndex] : null;
                    offset = 0u;
                    if (page == null)
                    {
                        result = FAILURE;
                        break;
                    }
                }
                int charCount = page.GetWord(offset);
                int flags = page.GetByte(offset + 2u);
                int runCount = 0;
                int extLength = 0;
                offset += 3u;
                if ((flags & 8) == 8)
                {
                    runCount = page.GetWord(offset);
                    offset += 2u;
                }
                if ((flags & 4) == 4)
                {
                    extLength = (int)page.GetLong(offset);
                    offset += 4u;
                }
                // The low flag bit marks two-byte characters, so 10 characters take 10 bytes, or
                // 20 when wide.
                int byteCount = charCount << (flags & 0x01);
                string text = string.Empty;
                while (charCount > 0 && page != null)
                {
                    bool pageEnd = false;
                    //A continued string starts with its own flags.
                    if (offset == 0u)
                    {
                        // A string of 10 one-byte characters starting at offset 8223 of an
                        // 8224-byte page gets 1 byte here, and the remaining 9 characters continue
                        // after the next page's flag byte.
                        flags = page.GetByte(offset);
                        offset++;
                        byteCount = charCount << (flags & 0x01);
                    }
                    // The read is clamped to the bytes left in the page, and the page-end flag
                    // moves the loop to the next page.
                    if (byteCount + (long)offset > page.DataLength)
                    {
                        byteCount = (int)(page.DataLength - offset);
                        pageEnd = true;
                    }
                    if (byteCount > 0)
                    {
                        if ((flags & 0x01) == 0)
                            text += page.GetAnsiString(offset, (uint)byteCount);
                        else
                            text += page.GetWideString(offset, (uint)byteCount);
                        offset += (uint)byteCount;
                        // The characters consumed are the bytes read shifted back by the width
                        // bit.
                        charCount -= byteCount >> (flags & 0x01);
                    }
                    if (pageEnd)
                    {
                        pageIndex++;
                        page = pageIndex < pages.Count ? pages[pageIndex] : null;
                        offset = 0u;
                    }
                }
                // A string whose characters ran past the last page fails the whole table.
                if (page == null || result != SUCCESS)
                {
                    result = FAILURE;
                    break;
                }
                SharedString item = new SharedString(text);
                for (; runCount > 0; runCount--)
                {
                    int position;
                    int font;
                    // A 4-byte format run split across pages is assembled byte by byte in
                    // little-endian order, low 16 bits position and high 16 bits font.
                    if (offset + 4u > page.DataLength)
                    {
                        int available = (int)(page.DataLength - offset);
                        uint run = 0u;
                        for (int i = 0; i < available; i++)
                        {
                            run += (uint)page.GetByte(offset) << (i * 8);
                            offset++;
                        }
                        pageIndex++;
                        page = pageIndex < pages.Count ? pages[pageIndex] : null;
                        offset = 0u;
                        if (page == null)
                        {
                            result = FAILURE;
                            break;
                        }
                        for (int i = available; i < 4; i++)
                        {
                            run += (uint)page.GetByte(offset) << (i * 8);
                            offset++;
                        }
                        position = (int)run & 0xFFFF;
                        font = (int)(run >> 16) & 0xFFFF;
                    }
                    else
                    {
                        position = page.GetWord(offset);
                        font = page.GetWord(offset + 2u);
                        offset += 4u;
                    }
                    //Font index 4 is not stored in the file.
                    if (font >= 5)
                        font--;
                    item.AddFormatRun(position, font);
                }
                // Extended string data is skipped, possibly across several pages.
                while (extLength > 0 && result == SUCCESS)
                {
                    if ((long)offset + extLength > page.DataLength)
                    {
                        extLength -= (int)(page.DataLength - offset);
                        pageIndex++;
                        page = pageIndex < pages.Count ? pages[pageIndex] : null;
                        offset = 0u;
                        if (page == null)
                        {
                            result = FAILURE;
                            break;
                        }
                    }
                    else
                    {
                        offset += (uint)extLength;
                        extLength = 0;
                    }
                }
                if (result == SUCCESS)
                {
                    // A string is added only when its text, runs and extended data were all read.
                    item.Complete();
                    m_Book.SharedStrings.Add(item);
                    count++;
                }
            }
            return result;
        }

        /// <summary>
        /// Read a defined name; older files keep it until the extern sheets are known.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseName(Blob data)
        {
            // Names are numbered in record order from 1; BIFF8 names are added at once, older
            // names wait for the globals EOF.
            m_NameCount++;
            if (m_RecordVersion >= BIFF8)
            {
                AddName(m_NameCount, data);
            }
            else
            {
                // The record buffer is reused for the next record, so older names are copied
                // before being kept.
                Blob copy = new Blob(data.DataLength);
                copy.CopyData(data);
                m_Records.Add(m_NameCount, copy);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read a defined name and add it to the workbook.
        /// </summary>
        /// <param name="position">Index of the name.</param>
        /// <param name="blob">Data for translate.</param>
        private int AddName(int position, Blob blob)
        {
            int external = SUCCESS;
            // Options are the word at 0, the name length byte at 3, the formula length word at 4,
            // and the name text begins at offset 14.
            ushort options = blob.GetWord(0);
            int scope = 0;
            if (m_RecordVersion >= BIFF8)
            {
                // In BIFF8 the word at offset 8 is a sheet id converted to a sheet index; 0 keeps
                // workbook scope.
                int scopeId = blob.GetWord(8);
                if (scopeId > 0)
                    scope = m_Book.worksheets.GetSheetIndex(scopeId);
            }
            else
            {
                // Older files refer to an extern sheet by one-based index, resolved through its
                // sheet name; an unknown index gives an empty name.
                ushort sheetId = blob.GetWord(6);
                if (sheetId > 0)
                {
                    string sheetName = GetExternSheetName(sheetId);
                    scope = m_Book.worksheets.GetSheetIndexByName(sheetName);
                }
            }
            int nameLength = blob.GetByte(3);
            int formulaLength = blob.GetWord(4);
            string name = string.Empty;
            CompiledFormula formula = null;
            int offset = 14;
            // A zero-length name or text running past the record returns FAILURE; the callers do
            // not check this, so such a name is simply not added.
            if (nameLength > 0)
            {
                if (m_RecordVersion >= BIFF8)
                {
                    int isWide = blob.GetByte(offset);
                    offset++;
                    if (isWide == 1)
                    {
                        // A wide name of 5 characters starting at offset 15 needs at least 25
                        // bytes.
                        if (blob.DataLength < offset + nameLength * 2)
                            external = FAILURE;
                        if (external == SUCCESS)
                            name = blob.GetWideString((uint)offset, (uint)(nameLength * 2));
                        offset += nameLength * 2;
                    }
                    else
                    {
                        if (blob.DataLength < offset + nameLength)
                            external = FAILURE;
                        if (external == SUCCESS)
                            name = blob.GetAnsiString((uint)offset, (uint)nameLength);
                        offset += nameLength;
                    }
                }
                else
                {
                    if (blob.DataLength < offset + nameLength)
                        external = FAILURE;
                    if (external == SUCCESS)
                        name = blob.GetAnsiString((uint)offset, (uint)nameLength);
                    offset += nameLength;
                }
            }
            else
            {
                external = FAILURE;
            }

            //Read formular.
            if (external == SUCCESS)
            {
                // A formula length of 0 adds the name with no formula; a formula that fails to
                // load drops the name.
                if (formulaLength > 0)
                {
                    formula = m_Book.FormulaEngine.Load(blob, ref offset, formulaLength, m_RecordVersion);
                    if (formula == null)
                        external = FAILURE;
                }
                else
                {
                    formula = null;
                }
            }

            //Add to workbook classes.
            if (external == SUCCESS)
            {
                m_Book._names.Add(position, name, formula, scope, options);
            }
            return external;
        }

        /// <summary>
        /// Read a sheet entry of the workbook.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseBoundSheet(Blob data)
        {
            if (!HasData(data, 8))
                return FAILURE;
            // Visibility is byte 4, type byte 5 and the name starts at offset 6; only types 0 and
            // 2 create a sheet.
            byte type = data.GetByte(5);
            if (type == 0 || type == 2)
            {
                Worksheet sheet = m_Book.worksheets.Add();
                sheet.Name = data.GetBiffString(6, true, m_RecordVersion >= BIFF8);
                sheet.Visible = (XlSheetVisibility)data.GetByte(4);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read worksheet's color pallette.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParsePalette(Blob data)
        {
            if (!HasData(data, 2))
                return FAILURE;
            // Each colour takes 4 bytes from offset 2 and fills Colors from index 1, so 56 entries
            // fill Colors[1] to Colors[56].
            int count = data.GetWord(0);
            if (!HasData(data, count * 4 + 1))
                return FAILURE;
            for (int i = 0; i < count; i++)
            {
                byte red = data.GetByte(2 + i * 4);
                byte green = data.GetByte(2 + i * 4 + 1);
                byte blue = data.GetByte(2 + i * 4 + 2);
                m_Book.Colors[i + 1] = Color.FromArgb(red, green, blue);
            }
            return SUCCESS;
        }

        /// <summary>
        /// Read the sheet name of an extern sheet of an older file.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseExternSheetV5(Blob data)
        {
            // When byte 1 is 3 the name runs from offset 2 to the end, so an 8-byte record gives a
            // 6-character name.
            int length = (int)data.DataLength - 1;
            int offset = 1;

            string sheetName;
            if (data.GetByte(offset) == 3)
            {
                length--;
                offset++;
                sheetName = data.GetAnsiString((uint)offset, (uint)length);
            }
            else
            {
                sheetName = string.Empty;
            }
            // An empty name is still added so list positions keep matching the one-based indexes
            // used by names.
            m_ExternSheetNames.Add(sheetName);
            return SUCCESS;
        }

        /// <summary>
        /// Read the references to extern sheets.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseExternSheet(Blob data)
        {
            if (m_RecordVersion < BIFF8)
            {
                return ParseExternSheetV5(data);
            }

            int offset = 0;
            // Each entry takes 6 bytes (supporting book, first and last sheet) and is added with a
            // one-based entry index and one-based sheet numbers.
            int count = data.GetWord(offset);
            offset += 2;
            if (count <= 0)
                return SUCCESS;
            for (int i = 1; i <= count; i++)
            {
                int supBook = data.GetWord(offset);
                offset += 2;
                int firstSheet = data.GetWord(offset);
                offset += 2;
                int lastSheet = data.GetWord(offset);
                offset += 2;
                m_Book.worksheets.externs.AddExtern(i, supBook, firstSheet + 1, lastSheet + 1);
            }

            return SUCCESS;
        }

        /// <summary>
        /// Read a supporting workbook.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseSupBook(Blob data)
        {
            // Supporting books and extern names are only read for BIFF8 files; older files return
            // SUCCESS without reading them.
            if (m_RecordVersion < BIFF8)
                return SUCCESS;
            return m_Book.worksheets.externs.SupBook.Parse(data);
        }

        /// <summary>
        /// Define extern name data of excel file.
        /// </summary>
        /// <param name="data">Blob data.</param>
        private int ParseExternName(Blob data)
        {
            if (m_RecordVersion < BIFF8)
                return SUCCESS;
            return m_Book.worksheets.externs.SupBook.ParseExternName(data);
        }

        /// <summary>
        /// Define element are drawing on group of workbook
        /// </summary>
        /// <param name="data">Blobs data.</param>
        private int ParseDrawingGroup(BlobList data)
        {
            // The drawing group's result is returned, so a failure there ends reading.
            if (m_Book.IgnoreDrawings)
                return SUCCESS;
            return m_Book.DrawingGroup.Parse(data);
        }

        /// <summary>
        /// Get the name of an extern sheet by its one based index.
        /// </summary>
        /// <param name="index">One based index.</param>
        private string GetExternSheetName(int index)
        {
            // The one-based index is converted to a list position; out-of-range positions and null
            // entries give an empty string.
            int position = index - 1;
            if (position < 0 || position >= m_ExternSheetNames.Count)
                return string.Empty;
            object name = m_ExternSheetNames[position];
            if (name == null)
                return string.Empty;
            return (string)name;
        }

        /// <summary>
        /// Read a conditional formatting range.
        /// </summary>
        /// <param name="data">Blobs data.</param>
        private int ParseCondFmt(BlobList data)
        {
            // The sheet at m_SheetIndex is the same sheet BeginWorksheet placed in m_Sheet; the
            // record id tells the collection which record it parses.
            m_Book.worksheets[m_SheetIndex].GetConditionalFormats().Parse(0x01B0, data);
            return SUCCESS;
        }

        /// <summary>
        /// Read a conditional formatting rule.
        /// </summary>
        /// <param name="data">Blobs data.</param>
        private int ParseCf(BlobList data)
        {
            m_Book.worksheets[m_SheetIndex].GetConditionalFormats().Parse(0x01B1, data);
            return SUCCESS;
        }

        /// <summary>
        /// Read the data validation settings of the worksheet.
        /// </summary>
        /// <param name="data">Blobs data.</param>
        private int ParseDataValidations(BlobList data)
        {
            // The same load flag as in ParseTextObject is computed and passed to the validation
            // collection with the record id.
            bool isEncry = m_Book.Options.LoadObjects() && m_Book.Options.LoadObjectData() && !m_ReadStream.IsEncrypted;
            m_Book.worksheets[m_SheetIndex].GetDataValidations().Parse(0x01B2, data, isEncry);
            return SUCCESS;
        }

        /// <summary>
        /// Read a data validation rule.
        /// </summary>
        /// <param name="data">Blobs data.</param>
        private int ParseDataValidation(BlobList data)
        {
            bool isEncry = m_Book.Options.LoadObjects() && m_Book.Options.LoadObjectData() && !m_ReadStream.IsEncrypted;
            m_Book.worksheets[m_SheetIndex].GetDataValidations().Parse(0x01BE, data, isEncry);
            return SUCCESS;
        }
    }
}
