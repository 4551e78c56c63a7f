/*
 * Holds one workbook in memory and moves it between file formats. XLS input is read from a
 * compound file into a record stream, XLSX input comes from a zip or folder package, and CSV input
 * goes into a single new sheet. Every load first calls Reset, which replaces the worksheets, style
 * table, cache and encryption data, so one instance can be reloaded. Save picks a writer from the
 * options type. XLS, XLSX and CSV output first passes through AddLicenseInfoSheet, which may add a
 * sheet to this same object, while PDF, DOCX, RTF and HTML output goes through ConvertToDocument
 * into the document layer. The static row, column, style and color limits are shared by every
 * instance, and an XLS save overwrites them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using SkiaSharp;
using PrivovanSoft.Document;


namespace PrivovanSoft.Excel
{
    /// <summary>
    /// This is main class in PrivovanSoft.Excel component. 
    /// You can work with the Excel document (load, edit, protect and save).
    /// </summary>
    public sealed class ExcelDocument
    {
        #region Private variables

        /// <summary>
        /// Replaced with a new empty cache on every Reset; other code reaches it through
        /// GetDataCache.
        /// </summary>
        private DocumentDataCache dataCache;

        /// <summary>
        /// Set by ReadProtection from the first record of type 235 during an XLS load, and set back
        /// to null by Reset.
        /// </summary>
        internal object[] preservedData;

        /// <summary>
        /// Created once in Initialize; Reset does not replace it, so its contents survive a reload.
        /// </summary>
        internal List<PivotFieldInfo> extraItems;

        /// <summary>
        /// Created once in Initialize; like extraItems, it is not replaced by Reset.
        /// </summary>
        internal List<BorderFormat> pendingItems;

        /// <summary>
        /// Pivot Table Collection
        /// </summary>
        private PivotTableCollection pivotTables;

        /// <summary>
        /// Collection of Sheets
        /// </summary>
        private ExcelWorksheetCollection worksheets;

        /// <summary>
        /// Its queue capacity follows cacheSize through GetStyleQueueCapacity, and the
        /// DefaultFontName and DefaultFontSize setters write into its default record. Reset builds
        /// a new table, so values written into the old default record are not copied over, while
        /// the defaultFontName and defaultFontSizeTwips fields keep theirs.
        /// </summary>
        private DocumentStyleTable styleTable;

        private StylePriority stylePriority;

        /// <summary>
        /// Protected Excel
        /// </summary>
        private bool isProtected;

        /// <summary>
        /// is date1904 (true/false)
        /// </summary>
        private bool use1904;

        /// <summary>
        /// Raw bytes of the stream with this name, filled by ReadRecords only when
        /// ImportFlags.ReadKeyInfo is set. WriteCompoundFile writes it back with the same length,
        /// and the bytes come through GetHeaderStream.
        /// </summary>
        private byte[] packageEncryptionInfo;

        /// <summary>
        /// Same handling as packageEncryptionInfo, for the key channel stream.
        /// </summary>
        private byte[] packageKeyEncryptionInfo;

        /// <summary>
        /// Storage loaded by ReadRecords under the ReadKeyInfo flag and copied into the output by
        /// WriteCompoundFile; Reset sets it to null.
        /// </summary>
        private CompoundFileStorage keyInfo;

        /// <summary>
        /// Stays null until MergeSharedContext first finds names to copy; Reset sets it back to
        /// null.
        /// </summary>
        internal SharedWorkbookContext sharedContext;

		internal bool isStreamOwned;
        
		internal object tag;

        /// <summary>
		/// Initial InputStream for the already opened Excel document (XLSX).
		/// </summary>
		internal Stream sourceStream;

        /// <summary>
        /// Handler for event OnExcelDocumentCallbackRelations
        /// </summary>
        private ObjectEventHandler relationsCallback;

        /// <summary>
        /// license 
        /// </summary>
        private static string licenseKey;

        #endregion

        #region Internal variables

        /// <summary>
        /// Full path/filename to the excel file.
        /// </summary>
        internal string filePath = string.Empty;

        /// <summary>
        /// Assigned once in Initialize from wa.Z applied to the static key. A SetLicense call made
        /// after an instance is built does not change that instance's value.
        /// </summary>
        internal wa.C licenseLevel;

        #endregion

        #region Fields

        /// <summary>
        /// Maximum number of cells
        /// </summary>
        private int cacheSize = 5000;

        /// <summary>
        /// true/false = Yes/No
        /// </summary>
        private bool csvTryParseNumbers = true;

        /// <summary>
        /// true/false = Yes/No
        /// </summary>
        private bool csvQuoteValues = true;

        /// <summary>
        /// true/false = Yes/No
        /// </summary>
        private bool csvNewlineInQuotes = true;

        internal int sheetIdSeed = 101;

        internal int styleIdSeed = 51;

        internal string defaultSheetName = "FF.Value";

        /// <summary>
        /// After an XLSX load in KeepSource or InMemory mode, ReadPackage stores the still-open
        /// package here; otherwise it holds an empty package, and Reset puts a fresh empty one
        /// back.
        /// </summary>
        internal ConfigMap storage = new EmptyPackage(new PackageOptions());

        /// <summary>
        /// Default font name of the document
        /// </summary>
        private string defaultFontName = "Arial";

        /// <summary>
        /// Default font size
        /// </summary>
        internal int defaultFontSizeTwips = 200;

        /// <summary>
        /// Read and written only through GetAutoCalc and SetAutoCalc.
        /// </summary>
        private bool autoCalc = true;

        /// <summary>
        /// Indexed by casting a CsvSeparator value to int, with 0 = ',', 1 = ';' and 2 = tab. Any other index
        /// throws IndexOutOfRangeException.
        /// </summary>
        private static readonly char[] csvSeparators = new char[3] { ',', ';', '\t' };

        /// <summary>
        /// Reset and a failed verifier read both clear its summary and custom parts.
        /// WriteCompoundFile hands it to VerifierWriter, so the property streams in an XLS save
        /// come from here.
        /// </summary>
        private DocumentProperties settings = new DocumentProperties();

        #endregion

        #region Constructors and destructor

        /// <summary>
        /// Creates new instance of ExcelDocument
        /// </summary>
        public ExcelDocument()
        {
            // Builds the collections once; Reset later replaces most of them but not pendingItems,
            // extraItems or the pivot table collection.
            this.Initialize();
        }

        #endregion

        #region Singletons

        /// <summary>
        /// Single-byte constant for maximum colors
        /// </summary>
        internal static int maxColors = 56;

        /// <summary>
        /// Single-byte constant for maximum CellXF
        /// </summary>
        internal static int maxCellStyles = 3979;

        /// <summary>
        /// Singleton: Get maxim number of rows (Excel 2007+: 1048576; Excel 97-2003: 65536)
        /// </summary>
        internal static int maxRows = (int)Math.Pow(2, 16);

        /// <summary>
        /// Singleton: Get maxim number of columns (Excel 2007+: 16384; Excel 97-2003: 256)
        /// </summary>
        internal static int maxColumns = 256;

        #endregion

        #region Events

        /// <summary>
        /// Handler for event OnExcelDocumentCallbackRelations
        /// </summary>
        internal void AddHandler(ObjectEventHandler handler)
        {
            // Delegate combination is multicast: adding the same handler twice makes it run twice,
            // and each RemoveHandler call removes one instance.
            this.relationsCallback += handler;
        }

        /// <summary>
        /// UnSubscribe from OnExcelDocumentCallbackRelations
        /// </summary>
        internal void RemoveHandler(ObjectEventHandler handler)
        {
            this.relationsCallback -= handler;
        }

        #endregion

        #region Public static methods

        /// <summary>
        /// Use this method to set license key string
        /// </summary>
        /// <param name="license">string license</param>
        public static void SetLicense(string license)
        {
            // The key is static, so it applies to every instance. AddLicenseInfoSheet and
            // ConvertToDocument read it at save time, and Initialize reads it when each new
            // document is built.
            ExcelDocument.licenseKey = license;
        }

        /// <summary>
        /// Loads a document from a file. The format is recognized by the file extension: XLS, XLSX or CSV.
        /// </summary>
        /// <param name="fileName">File's full path.</param>
        /// <param name="options">An object applies supplementary options for loading document.</param>
        /// <returns>ExcelDocument class</returns>
        public static ExcelDocument Load(string fileName, LoadOptions options = null)
        {
            // A null argument gets default options, so the file is loaded with the LoadOptions
            // defaults.
            if (options == null)
                options = new LoadOptions();

            ExcelDocument document = new ExcelDocument();
            // Set before the loader runs, because the loaders do not assign filePath themselves
            // and Reset leaves it as it is.
            document.filePath = fileName;
            document.use1904 = options.Use1904DateSystem;
            // Reset does not touch this field, so the value set here is still in effect when
            // LoadCsv parses fields.
            document.csvTryParseNumbers = options.CsvTryParseNumbers;

            // The extension is lowercased, so "Book.XLSX" is treated as XLSX. A name with no
            // extension gives an empty string and falls through to the null return.
            string extension = Path.GetExtension(fileName).ToLowerInvariant();
            if (extension == ".xls")
            {
                // Reads the binary format with ImportFlags.All through the path overload, which
                // opens and closes the file itself.
                document.LoadXls(fileName);
            }
            else if (extension == ".xlsx")
            {
                // Default mode disposes the package and closes the file once reading ends, so the
                // file is not held open afterwards.
                document.LoadXlsx(fileName, XlsxLoadMode.Default);
            }
            else if (extension == ".csv")
            {
                // The separator in the options is turned into a char through the csvSeparators
                // table before the path overload of LoadCsv is called.
                document.LoadCsv(fileName, options.CsvSeparator);
            }
            else
            {
                // An unrecognised extension returns null instead of throwing, so callers must
                // check the result.
                return null;
            }

            return document;
        }

        /// <summary>
        /// Loads a document from a Stream in the specified format
        /// </summary>
        /// <param name="fileStream">A Stream to read the document from.</param>
        /// <param name="options">An object applies supplementary options for loading document.</param>
        /// <returns>ExcelDocument class</returns>
        public static ExcelDocument Load(Stream fileStream, LoadOptions options)
        {
            ExcelDocument document = new ExcelDocument();
            // options is dereferenced without a null check, so this overload requires a non-null
            // LoadOptions with Format set.
            document.filePath = options.InputFilePath;
            document.use1904 = options.Use1904DateSystem;
            document.csvTryParseNumbers = options.CsvTryParseNumbers;

            switch (options.Format)
            {
                case FileFormat.Xlsx:
                    // In KeepSource mode, ReadPackage keeps the package it built over the caller's
                    // stream in storage, so the document goes on referring to that stream after
                    // the load.
                    document.LoadXlsx(fileStream, XlsxLoadMode.KeepSource);
                    break;
                case FileFormat.Csv:
                    // A stream is always read here as comma-separated, and LoadCsv(Stream, char)
                    // disposes its reader, which closes the caller's stream.
                    document.LoadCsv(fileStream, CsvSeparator.Comma);
                    break;
                case FileFormat.Xls:
                    document.LoadXls(fileStream, ImportFlags.All);
                    break;
                default:
                    // Any other Format value returns null without reading the stream.
                    return null;

            }

            return document;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Save the document in the format given by the options or by the file extension
        /// Before method Save, you need to call ExcelDocument.SetLicense to setup license key for the component
        /// </summary>
        /// <param name="outputFile">Full path to output file</param>
        /// <param name="options">An object defines the advanced saving options</param>
        public void Save(string outputFile, SaveOptions options = null)
        {
            // When no options are given, the output format comes from the lowercased extension of
            // outputFile.
            if (options == null)
            {
                string ext = Path.GetExtension(outputFile).ToLowerInvariant();
                switch (ext) {
                    case ".xlsx":
                        options = new XlsxSaveOptions();
                        break;
                    case ".xls":
                        options = new XlsSaveOptions();
                        break;
                    case ".csv":
                        options = new CsvSaveOptions();
                        break;
                    case ".docx":
                        options = new DocxSaveOptions();
                        break;
                    case ".rtf":
                        options = new RtfSaveOptions();
                        break;
                    case ".pdf":
                        options = new PdfSaveOptions();
                        break;
                    // Only ".html" maps to an HTML writer, and it picks the fixed-layout one. Any
                    // other extension leaves options null, so the method returns without writing a
                    // file.
                    case ".html":
                        options = new HtmlFixedSaveOptions();
                        break;
                }
            }

            if (options != null)
            {
                // Only an empty string is replaced, not null. The default images folder is then
                // the folder of the output file, for example "C:\out" for "C:\out\report.html".
                if (options is HtmlSaveOptions && (options as HtmlSaveOptions).ImagesDirectoryPath == string.Empty)
                    (options as HtmlSaveOptions).ImagesDirectoryPath = Path.GetDirectoryName(outputFile);

                //Save document to the buffer stream (MemoryStream).
                MemoryStream stream = new MemoryStream();
                // The whole output is built in memory first, so the target file is only created or
                // overwritten after the save has finished without throwing.
                Save(stream, options);
                stream.Position = 0;

                //Save the buffer stream into the disk
                File.WriteAllBytes(outputFile, stream.ToArray());
            }           
        }

        /// <summary>
        /// Save the document in the specified file format
        /// </summary>
        /// <param name="stream">Stream</param>
        /// <param name="options">An object defines the advanced saving options</param>
        public void Save(Stream stream, SaveOptions options)
        {
            if (options is XlsxSaveOptions)
            {
                // The informational sheet, when one is needed, is added to this document object
                // itself, so it stays in the workbook after the save.
                this.AddLicenseInfoSheet(this);

                //Save document in Xlsx format 
                SheetFilter sheetFilter = new SheetFilter();
                // ExportFormat.None is set on the filter before the sheet indexes from the options
                // are applied, and SaveXlsx uses this filter instead of the default one.
                sheetFilter.SetFormat(new ExportFormat?(ExportFormat.None));
                SheetFilter filter = sheetFilter;

                filter.SetSheets(options.Sheets.Indexes);

                this.SaveXlsx(stream, filter);

            }

            else if (options is XlsSaveOptions)
            {
                this.AddLicenseInfoSheet(this);

                //Save document in Xls format
                ExcelDocument.maxColumns = (options as XlsSaveOptions).MaxColumns;
                // These limits are static, so after any XLS save every ExcelDocument instance in
                // the process sees the limits from that save's options.
                ExcelDocument.maxRows = (options as XlsSaveOptions).MaxRows;
                ExcelDocument.maxCellStyles = (options as XlsSaveOptions).MaxCellStyles;
                ExcelDocument.maxColors = (options as XlsSaveOptions).MaxColors;
                this.SaveToStream(stream);
            }

            else if (options is CsvSaveOptions)
            {
                this.AddLicenseInfoSheet(this);

                //Save document in Csv format          
                this.csvQuoteValues = (options as CsvSaveOptions).QuoteValues;
                // The CSV flags are stored in fields, so they stay set after the save.
                // csvNewlineInQuotes also controls how ReadCsvRecord joins lines in later CSV
                // loads on this instance.
                this.csvNewlineInQuotes = (options as CsvSaveOptions).NewlineInQuotes;
                // The Separator from the options is turned into a char through csvSeparators, and
                // the active worksheet is written to the stream.
                this.WriteCsv(stream, (options as CsvSaveOptions).Separator);
            }

            else if (options is DocxSaveOptions || options is HtmlFixedSaveOptions || options is HtmlFlowingSaveOptions || options is RtfSaveOptions || options is PdfSaveOptions)
            {
                // These formats skip AddLicenseInfoSheet; ConvertToDocument passes the static key
                // to DocumentCore itself. An options object of any other type writes nothing to
                // the stream.
                this.ConvertToDocument(stream, options);
            }

        }

        #endregion

        #region Private methods

        private void AddLicenseInfoSheet(ExcelDocument document)
        {
            // The key is also handed to the document layer, so both parts see the same key during
            // this save.
            DocumentCore.SetLicense(ExcelDocument.licenseKey);

            wa.C level = wa.Z(ExcelDocument.licenseKey);
            wa.u owner = wa.mfo(ExcelDocument.licenseKey);

            // A null rows array means no sheet is added. It stays null for the UnLicensed level,
            // and for the ActiveValid level when the owner is one of the five values listed below.
            string[] rows = null;
            if (level != wa.C.UnLicensed)
            {
                // Every other case produces rows: the Trial level gets the trial rows, and any
                // other level, including ActiveValid with an unlisted owner, gets the ExpiredTrial
                // rows.
                if (!(level == wa.C.ActiveValid && (owner == wa.u.PrivovanSoft || owner == wa.u.DorraRen
                              || owner == wa.u.Mimetor || owner == wa.u.Privovan || owner == wa.u.FensaTia)))
                {
                    if (level == wa.C.Trial)
                    {
                        rows = ExcelDocument.BuildInfoRows(level);
                    }
                    else
                    {
                        rows = ExcelDocument.BuildInfoRows(wa.C.ExpiredTrial);
                    }
                }
            }


            if (rows != null)
            {
                // The first call adds the sheet with this fixed name; later calls write to it again.
                ExcelWorksheet sheet = document.Worksheets.Add("Free_Version");
                // The entries are placed on a diagonal: entry 0 goes to row 0 column 0, entry 1 to
                // row 1 column 1, and entry 2 to row 2 column 2.
                sheet.Rows[0].GetCellRange().GetCellAt(0).Value = rows[0];
                sheet.Rows[1].GetCellRange().GetCellAt(1).Value = rows[1];
                sheet.Rows[2].GetCellRange().GetCellAt(2).Value = rows[2];

                try
                {
                    // The Uri constructor never returns null; it throws for empty or relative
                    // text. The catch below therefore means a hyperlink is only added when the
                    // third entry parses as an absolute URI, and the Trial rows, whose third entry
                    // is empty, never get one.
                    if (new Uri(rows[2]) != null)
                    {
                        sheet.Rows[2].GetCellRange().GetCellAt(2).Hyperlink = new ExcelHyperlink()
                        {
                            Location = rows[2],
                        };
                    }
                }
                catch
                {

                }
            }


        }

        /// <summary>
        /// Builds the text lines for the informational sheet. The level picks between a fixed Trial
        /// set and one of two greeting sets that include the product name.
        /// </summary>
        internal static string[] BuildInfoRows(wa.C level)
        {
            string userKind = "UnLicensed User";
            if (level == wa.C.Trial)
            {
                userKind = "Trial User";
            }

            string version = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            string vendor = string.Empty;
            ExcelDocument.IsSpecialCulture();
            // When the app domain's friendly name contains this fixed marker, a different vendor
            // label is used, the user kind depends on IsSpecialCulture, and the version is
            // cleared.
            if (AppDomain.CurrentDomain.FriendlyName.ToLower().IndexOf("docs.neodynamic") > -1)
            {
                vendor = "Neodynamic";
                if (ExcelDocument.IsSpecialCulture())
                {
                    userKind = "Reseller";
                }
                else
                {
                    userKind = "Developer";
                }
                version = string.Empty;
            }
            else if (typeof(DocumentCore).GetTypeInfo().Assembly.GetName().Name.ToLower().IndexOf("bridgebyactivedocs") > -1)
            {
                vendor = "ActiveReports";
            }
            else
            {
                vendor = "PrivovanSoft";
            }

            string productName;
            Random random = new Random();
            string[] rows = null;
            // The product name is the vendor label followed by " v." and the version, for example
            // label plus " v.1.2.0.0"; with a cleared version it is the label alone.
            productName = vendor + (!string.IsNullOrEmpty(version) ? " v." + version : string.Empty);
            if (level == wa.C.Trial)
            {
                // The Trial set has six entries with fixed text and does not use productName or
                // userKind.
                rows = new string[]
                {
                    "UnLicensed",
                    "UnRegistered",
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty
                };
            }
            else if (random.Next(150) % 2 == 0)
            {
                // random.Next(150) returns 0 to 149, and 75 of those values are even, so this set
                // and the next are each chosen about half the time. A new Random is created on
                // each call.
                rows = new string[]
                {
                    string.Format("Hello, {0}! Thanks for trying this product!", productName),
                    "You have Free Trial.",
                    "Read here how to activate this program: https://www.vendor.example",
                    userKind
                };
            }
            else
            {
                userKind = "Having Issues？";
                rows = new string[]
                {
                    string.Format("Hello, {0}! Thanks for trying this product!", productName),
                    "Update your software to fix the problem.",
                    "Having Issues？",
                    userKind
                };
            }

            return rows;
        }

        /// <summary>
        /// Compares CurrentCulture.Name using the exact, case-sensitive string match of a switch,
        /// so "ja-JP" returns true and the neutral name "ja" returns false.
        /// </summary>
        internal static bool IsSpecialCulture()
        {
            bool result = false;
            switch (CultureInfo.CurrentCulture.Name)
            {
                case "ar-EG":
                case "ja-JP":
                case "ko-KR":
                case "ru-RU":
                case "th-TH":
                case "uk-UA":
                case "CN-cn":
                case "CN-tW":
                    result = true;
                    break;
            }
            return result;
        }

        /// <summary>
        /// Turns the Excel-side save options into a WorkbookPageLayout and a document-layer options
        /// object, builds an optional page number footer, and lets the layout render this workbook
        /// into the output stream.
        /// </summary>
        private void ConvertToDocument(Stream output, SaveOptions options)
        {
            WorkbookPageLayout layout = new WorkbookPageLayout();
            layout.ScaleType = ScaleTypeSelector.Select(options.PageStyle.PageScale.Value);
            if (layout.ScaleType == ScaleTypeEnum.ScaleValue)
            {
                // Only the ScaleValue type uses a numeric scale, given as a percentage: a
                // PageScale of 75 becomes 0.75.
                layout.Scale = options.PageStyle.PageScale.Value / 100.0;
            }
            // The layout's culture is replaced only when one is supplied, otherwise it keeps its
            // own default.
            if (options.Options.CultureInfo != null)
            {
                layout.CultureInfo = options.Options.CultureInfo;
            }
            layout.ScaleType = ScaleTypeSelector.Select(options.PageStyle.PageOrientation.Value);
            // -1 selects landscape, 1 selects portrait, and any other value keeps the layout's
            // default, portrait.
            if (options.PageStyle.PageOrientation.Value == -1)
            {
                layout.Orientation = Orientation.Landscape;
            }
            else
            {
                if (options.PageStyle.PageOrientation.Value == 1)
                {
                    layout.Orientation = Orientation.Portrait;
                }
            }
            layout.PaperType = PaperType.Custom;
            // A negative height or width selects Letter paper; otherwise the given size is copied
            // into the layout.
            if (options.PageStyle.PageSize.Height < 0f || options.PageStyle.PageSize.Width < 0f)
            {
                layout.PaperType = PaperType.Letter;
            }
            else
            {
                layout.PageWidth = (double)((layout.PaperType == PaperType.A4) ? options.PageStyle.PageSize.Height : options.PageStyle.PageSize.Width);
                layout.PageHeight = (double)((layout.PaperType == PaperType.A4) ? options.PageStyle.PageSize.Width : options.PageStyle.PageSize.Height);
            }
            // The four margins are copied from the options as they are, without any unit
            // conversion in this method.
            layout.PageMargins.Top = options.PageStyle.PageMarginTop.Value;
            layout.PageMargins.Bottom = options.PageStyle.PageMarginBottom.Value;
            layout.PageMargins.Left = options.PageStyle.PageMarginLeft.Value;
            layout.PageMargins.Right = options.PageStyle.PageMarginRight.Value;
            layout.ColumnsToConvertLimit = options.ColumnsToConvertLimit;
            // A null index list becomes an empty list, so the layout always gets a non-null Sheets
            // collection.
            if (options.Sheets.Indexes != null)
            {
                layout.Sheets = new List<int>(options.Sheets.Indexes);
            }
            else
            {
                layout.Sheets = new List<int>();
            }
            foreach (CSheet.PrintedArea.SheetArea area in options.Sheets.PrintArea.Areas)
            {
                // An earlier entry for the same sheet index is removed before adding, so when
                // several areas name one sheet the last one listed is used.
                if (layout.ConvertArea.ContainsKey(area.SheetIndex))
                {
                    layout.ConvertArea.Remove(area.SheetIndex);
                    layout.ConvertArea.Add(area.SheetIndex, new PrivovanSoft.ExcelToDocument.Classes.ConvertOptions.Area(area.FirstRow, area.FirstColumn, area.LastRow, area.LastColumn));
                }
                else
                {
                    layout.ConvertArea.Add(area.SheetIndex, new PrivovanSoft.ExcelToDocument.Classes.ConvertOptions.Area(area.FirstRow, area.FirstColumn, area.LastRow, area.LastColumn));
                }
            }
            PrivovanSoft.Document.SaveOptions writerOptions;
            if (options is PdfSaveOptions)
            {
                PrivovanSoft.Document.PdfSaveOptions pdfOptions = new PrivovanSoft.Document.PdfSaveOptions();
                // Permissions and algorithm are matched by enum member name with Enum.Parse, which
                // throws ArgumentException if the name has no counterpart in the document-layer
                // enum.
                pdfOptions.EncryptionDetails.Permissions = ((PrivovanSoft.Document.PdfPermissions)Enum.Parse(typeof(PrivovanSoft.Document.PdfPermissions), options.Options.PdfSecurity.Permissions.ToString()));
                pdfOptions.EncryptionDetails.EncryptionAlgorithm = ((PrivovanSoft.Document.PdfEncryptionAlgorithm)Enum.Parse(typeof(PrivovanSoft.Document.PdfEncryptionAlgorithm), options.Options.PdfSecurity.EncryptionAlgorithm.ToString()));
                pdfOptions.EncryptionDetails.OwnerPassword = options.Options.PdfSecurity.OwnerPassword;
                pdfOptions.EncryptionDetails.UserPassword = options.Options.PdfSecurity.UserPassword;
                try
                {
                    // The compliance level is also matched by name, but here an unknown name falls
                    // back to PDF_12 instead of failing the save.
                    pdfOptions.Compliance = ((PrivovanSoft.Document.PdfCompliance)Enum.Parse(typeof(PrivovanSoft.Document.PdfCompliance), options.Options.PdfVersion.ToString()));
                }
                catch
                {
                    pdfOptions.Compliance = PrivovanSoft.Document.PdfCompliance.PDF_12;
                }
                writerOptions = pdfOptions;
            }
            else if (options is RtfSaveOptions)
            {
                writerOptions = new PrivovanSoft.Document.RtfSaveOptions();
            }
            else if (options is DocxSaveOptions)
            {
                writerOptions = new PrivovanSoft.Document.DocxSaveOptions();
            }
            else if (options is HtmlSaveOptions)
            {
                PrivovanSoft.Document.HtmlSaveOptions htmlOptions;
                // Any HTML options other than the fixed type get the flowing writer. Both kinds
                // copy EmbedImages and the images folder.
                if (!(options is HtmlFixedSaveOptions))
                {
                    htmlOptions = new PrivovanSoft.Document.HtmlFlowingSaveOptions();
                }
                else
                {
                    htmlOptions = new PrivovanSoft.Document.HtmlFixedSaveOptions();
                }
                htmlOptions.EmbedImages = (options as HtmlSaveOptions).EmbedImages;
                htmlOptions.ImagesDirectoryPath = (options as HtmlSaveOptions).ImagesDirectoryPath;
                writerOptions = htmlOptions;
            }
            else
            {
                // Not reached from Save, which only calls this method for the five option types
                // handled above.
                writerOptions = null;
            }

            // The key is applied to DocumentCore before the DocumentCore instance is created.
            DocumentCore.SetLicense(ExcelDocument.licenseKey);            
            DocumentCore context = new DocumentCore();

            HeaderFooter pageNumberBlock = null;
            // A default footer is built only when the page number text is non-empty. The paragraph
            // is right-aligned and every run gets a clone of the same character format.
            if (options.PageStyle.PageNumFormat.Text != string.Empty)
            {
                pageNumberBlock = new HeaderFooter(context, HeaderFooterType.FooterDefault);                
                Paragraph placeholder = new Paragraph(context);
                placeholder.ParagraphFormat.Alignment = HorizontalAlignment.Right;
                CharacterFormat format = new CharacterFormat();
                format.FontName = options.PageStyle.PageNumFormat.FontFace;
                format.Size = options.PageStyle.PageNumFormat.FontSize;
                format.FontColor = (new PrivovanSoft.Document.Color(options.PageStyle.PageNumFormat.FontColor.Alpha, options.PageStyle.PageNumFormat.FontColor.Red, options.PageStyle.PageNumFormat.FontColor.Green, options.PageStyle.PageNumFormat.FontColor.Blue));                
                
                string[] pageNumberFormatting;
                // The text is split at the first "[{pageOn}]". For example, "Page [{pageOn}] of
                // [{numPages}]" gives "Page " and " of [{numPages}]"; the first part is inserted
                // as text, then a Page field, then " of ", a NumPages field and an empty run.
                if (options.PageStyle.PageNumFormat.Text.Contains("[{pageOn}]"))
                {
                    pageNumberFormatting = new string[]
                        {
                            options.PageStyle.PageNumFormat.Text.Substring(0, options.PageStyle.PageNumFormat.Text.IndexOf("[{pageOn}]")),
                            options.PageStyle.PageNumFormat.Text.Substring(options.PageStyle.PageNumFormat.Text.IndexOf("[{pageOn}]") + "[{pageOn}]".Length)
                        };
                }
                else
                {
                    pageNumberFormatting = new string[]
                    {
                        options.PageStyle.PageNumFormat.Text
                    };
                }

                // Only the first "[{numPages}]" in a part becomes a field; the text is split
                // around it and a NumPages field is inserted between the two pieces.
                if (pageNumberFormatting[0].Contains("[{numPages}]"))
                {                    
                    string[] tmpNumber;
                    tmpNumber = new string[]
                    {
                            pageNumberFormatting[0].Substring(0, pageNumberFormatting[0].IndexOf("[{numPages}]")),
                            pageNumberFormatting[0].Substring(pageNumberFormatting[0].IndexOf("[{numPages}]") + "[{numPages}]".Length)
                    };
                    placeholder.Content.Start.Insert(tmpNumber[0], format.Clone());
                    Field numPagesField = new Field(context, FieldType.NumPages);
                    numPagesField.CharacterFormat = format.Clone();
                    placeholder.Content.End.Insert(numPagesField.Content);
                    placeholder.Content.End.Insert(tmpNumber[1], format.Clone());
                }
                else
                {
                    placeholder.Content.Start.Insert(pageNumberFormatting[0], format.Clone());
                }

                // A second part exists only when "[{pageOn}]" was found, so the Page field is
                // inserted only in that case.
                if (pageNumberFormatting.Length > 1)
                {
                    Field pageField = new Field(context, FieldType.Page);
                    pageField.CharacterFormat = format.Clone();
                    placeholder.Content.End.Insert(pageField.Content);                    

                    if (pageNumberFormatting[1].Contains("[{numPages}]"))
                    {
                        string[] tmpNumber;
                        tmpNumber = new string[]
                        {
                                pageNumberFormatting[1].Substring(0, pageNumberFormatting[1].IndexOf("[{numPages}]")),
                                pageNumberFormatting[1].Substring(pageNumberFormatting[1].IndexOf("[{numPages}]") + "[{numPages}]".Length)
                        };
                        placeholder.Content.End.Insert(tmpNumber[0], format.Clone());
                        Field numPagesField = new Field(context, FieldType.NumPages);
                        numPagesField.CharacterFormat = format.Clone();
                        placeholder.Content.End.Insert(numPagesField.Content);
                        placeholder.Content.End.Insert(tmpNumber[1], format.Clone());
                    }
                    else
                    {
                        placeholder.Content.End.Insert(pageNumberFormatting[1], format.Clone());
                    }
                }

                pageNumberBlock.Blocks.Add(placeholder);
            }

            // The layout receives this document, the document-layer context, the writer options
            // and the footer (which may be null); the stream it returns is copied into the
            // caller's output.
            layout.ConvertAndSave(this, context, writerOptions, pageNumberBlock).CopyTo(output);

        }
        private void Initialize()
        {
            this.worksheets = new ExcelWorksheetCollection(this);
            // With the default cacheSize of 5000, the style queue capacity is Math.Min(10000,
            // 50000), which is 10000.
            this.styleTable = new DocumentStyleTable(this, GetStyleQueueCapacity(this.cacheSize));
            this.dataCache = new DocumentDataCache();
            this.pivotTables = new PivotTableCollection(this);
            this.pendingItems = new List<BorderFormat>();
            this.extraItems = new List<PivotFieldInfo>();
            // Reads the static key at construction time, so SetLicense must be called before
            // documents are created for the new key to reach licenseLevel.
            this.licenseLevel = wa.Z(ExcelDocument.licenseKey);
        }

        /// <summary>
        /// Brings the instance back to an empty state before a load. The stream and the package are
        /// released here, so any earlier KeepSource source is closed before a new one is stored.
        /// </summary>
        private void Reset()
        {
            this.worksheets = new ExcelWorksheetCollection(this);

            this.preservedData = null;
            this.styleTable = new DocumentStyleTable(this, GetStyleQueueCapacity(this.cacheSize));
            this.isProtected = false;
            this.packageEncryptionInfo = null;
            this.packageKeyEncryptionInfo = null;
            this.keyInfo = null;
            this.sharedContext = null;
            this.use1904 = false;
            this.storage = new EmptyPackage(new PackageOptions());
            // Closes the source stream kept by an earlier KeepSource load; LoadXlsx(path) stores
            // its new stream only after ReadPackage has called Reset.
            this.CloseStream();

            this.dataCache = new DocumentDataCache();

            // Clearing the two property groups in place keeps the same DocumentProperties object,
            // so references other code holds to it stay valid.
            this.settings.GetSummary().Clear();
            this.settings.GetCustom().Clear();

            // SchemeColors is reached through the type, not through this instance, so clearing it
            // is not limited to this document.
            DrawingParser.SchemeColors.Clear();
        }
        /// <summary>
        /// Can be called more than once: the field is set to null after closing, so later calls do
        /// nothing.
        /// </summary>
        internal void CloseStream()
        {
            if (this.sourceStream != null)
            {
                this.sourceStream.Close();
                this.sourceStream = null;
            }
        }

        #endregion

        internal void SaveToPath(string path)
        {
            DateConverter converter = new DateConverter(this, path);
            // FileMode.Create truncates an existing file before the compound file is written.
            using (FileStream fileStream = new FileStream(path, System.IO.FileMode.Create))
            {
                this.WriteCompoundFile(fileStream, converter, path);
            }
        }

        internal void SaveToStream(Stream output)
        {
            // The stream overload passes an empty path both to the converter and to
            // WriteCompoundFile.
            DateConverter converter = new DateConverter(this, string.Empty);
            this.WriteCompoundFile(output, converter, string.Empty);
        }

        private void WriteCompoundFile(Stream output, DateConverter converter, string path)
        {
            // The hash input and hash value bytes are built from the document properties; either
            // can be null, and then its stream is left out.
            VerifierWriter verifier = new VerifierWriter(this.GetSettings());
            byte[] verifierInput = verifier.GetHashInput();
            byte[] verifierHash = verifier.GetHashValue();
            // All workbook records are built before the compound file is created, and they are
            // written as the single "Workbook" stream.
            RecordStream records = converter.BuildRecords();
            XlsCompoundFile compoundFile = new XlsCompoundFile();
            CompoundFileStorage root;
            using (compoundFile)
            {
                root = compoundFile.GetRoot();
                root.AddStream("Workbook", DateConverter.GetBytes(records));
                if (this.packageEncryptionInfo != null)
                {
                    // The stream length is given up front, and the bytes are fetched later through
                    // GetHeaderStream, which picks the field by stream name.
                    root.AddStream("PackageEncryptionChannelInfo", this.packageEncryptionInfo.Length, new StreamBytesProvider(this.GetHeaderStream));
                }
                if (this.packageKeyEncryptionInfo != null)
                {
                    root.AddStream("PackageKeyEncryptionChannelInfo", this.packageKeyEncryptionInfo.Length, new StreamBytesProvider(this.GetHeaderStream));
                }
                if (verifierInput != null)
                {
                    root.AddStream("VerifierHashInput", verifierInput);
                }
                if (verifierHash != null)
                {
                    root.AddStream("VerifierHashValue", verifierHash);
                }
                if (this.keyInfo != null)
                {
                    // The KeyInfo storage kept from loading is copied into a new storage with the
                    // same name.
                    root.AddStorage("KeyInfo").CopyFrom(this.keyInfo, true);
                }
                // The file is written inside the using block, before the compound file object is
                // disposed.
                compoundFile.Write(output);
            }
        }

        /// <summary>
        /// Callback for the two lazily filled streams: the stream name selects which stored byte
        /// array is returned. A null name or any other name throws.
        /// </summary>
        private byte[] GetHeaderStream(CompoundFileStream stream)
        {
            string name = stream.GetName();
            if (name != null)
            {
                if (!(name == "PackageEncryptionChannelInfo"))
                {
                    if (name == "PackageKeyEncryptionChannelInfo")
                    {
                        return this.packageKeyEncryptionInfo;
                    }
                }
                else
                {
                    return this.packageEncryptionInfo;
                }
            }
            throw new Exception("Unknown unencrypted header substream");
        }

        internal void WriteCsv(Stream output, CsvSeparator separator)
        {
            // The enum value is cast to an index into csvSeparators, so Comma writes with ',' and
            // Tab writes with '\t'.
            this.WriteCsv(output, ExcelDocument.csvSeparators[(int)separator]);
        }

        internal void WriteCsv(Stream output, char separator)
        {
            // The StreamWriter uses the default UTF-8 encoding. It is flushed but not disposed, so
            // the caller's stream stays open.
            StreamWriter streamWriter = new StreamWriter(output);
            this.WriteCsv(streamWriter, separator, string.Empty);
        }

        internal void WriteCsv(TextWriter writer, CsvSeparator separator)
        {
            this.WriteCsv(writer, ExcelDocument.csvSeparators[(int)separator]);
        }

        internal void WriteCsv(TextWriter writer, char separator)
        {
            this.WriteCsv(writer, separator, "\"\"");
        }

        internal void WriteCsv(string path, CsvSeparator separator)
        {
            this.WriteCsv(path, ExcelDocument.csvSeparators[(int)separator]);
        }

        internal void WriteCsv(string path, char separator)
        {
            // StreamWriter(path) creates the file or overwrites an existing one, and the using
            // block closes it after writing.
            StreamWriter streamWriter = new StreamWriter(path);
            using (streamWriter)
            {
                this.WriteCsv(streamWriter, separator, path);
            }
        }

        /// <summary>
        /// Main function of SAVE CSV file. 
        /// </summary>
        private void WriteCsv(TextWriter writer, char separator, string path)
        {
            // These characters force quoting even when csvQuoteValues is false. A lone '\r' is not
            // among them.
            char[] specialChars = new char[]
            {
                separator,
                '"',
                '\n'
            };
            // Only the active worksheet is written; other sheets are ignored.
            ExcelWorksheet activeWorksheet = this.Worksheets.ActiveWorksheet;
            int lastRow = -1;
            int lastColumn = -1;
            // Pass 0 writes nothing and only measures. Pass 1 writes a grid of lastRow + 1 lines,
            // each with lastColumn + 1 fields, so every line has the same number of separators.
            for (int pass = 0; pass < 2; pass++)
            {
                int rowCount;
                if (pass == 0)
                {
                    // In pass 0, lastRow is raised for every row index visited, so it ends at
                    // Rows.Count - 1 whether or not the trailing rows hold values.
                    rowCount = activeWorksheet.Rows.Count;
                }
                else
                {
                    rowCount = lastRow + 1;
                }
                for (int row = 0; row < rowCount; row++)
                {
                    int columnCount;
                    if (pass == 0)
                    {
                        // Each row is scanned only up to its own cell count in pass 0; pass 1 then
                        // uses the widest column found.
                        columnCount = activeWorksheet.Rows[row].GetCells().Count;
                    }
                    else
                    {
                        columnCount = lastColumn + 1;
                    }
                    for (int column = 0; column < columnCount; column++)
                    {
                        ExcelCell cell = activeWorksheet.Cells[row, column];
                        object value = cell.Value;
                        // Formulas are evaluated in pass 0, with 1-based row and column numbers
                        // passed to the evaluator.
                        if (cell.GetFormula() != null && cell.GetFormula().GetText() != string.Empty)
                        {
                            try
                            {
                                // The evaluator's static list is reset before each cell, so state
                                // from the previous formula is not carried over.
                                FormulaEvaluator.EvaluatingFormulas = new List<string>();
                                FormulaEvaluator evaluator = new FormulaEvaluator(cell.GetSheet(), cell.GetFormula().GetText(), row + 1, column + 1);
                                value = evaluator.Evaluate(-1, false);
                                // The formula is replaced by its result in the document itself, so
                                // after a CSV save the cell keeps only the value, and pass 1 sees
                                // a plain value.
                                cell.Formula = null;
                                cell.Value = value;
                            }
                            catch
                            {
                            }
                        }
                        if (value != null && !(value is DBNull))
                        {
                            CellRange mergedRange = cell.MergedRange;
                            // Inside a merged range, only the top-left cell supplies text; the
                            // other covered positions come out as empty fields.
                            if (mergedRange == null || (mergedRange.FirstRowIndex == row && mergedRange.FirstColumnIndex == column))
                            {
                                string text;
                                if (pass == 0)
                                {
                                    // lastColumn only grows for cells that have a value and are
                                    // written, so trailing empty columns are not output.
                                    if (column > lastColumn)
                                    {
                                        lastColumn = column;
                                    }
                                }
                                else
                                {
                                    if (value is double)
                                    {
                                        // "R" gives a value that parses back to the same double,
                                        // and it uses the current culture. Under a culture with a
                                        // comma decimal separator, 1.5 becomes "1,5", which is
                                        // then quoted when the separator is ','.
                                        text = ((double)value).ToString("R");
                                    }
                                    else if (value is RichText)
                                    {
                                        text = (value as RichText).ToString();
                                    }
                                    else
                                    {
                                        text = value.ToString();
                                    }
                                    if (this.csvQuoteValues || text.IndexOfAny(specialChars) != -1)
                                    {
                                        StringBuilder stringBuilder = new StringBuilder(text);
                                        // Embedded quotes are doubled and CRLF becomes LF; for
                                        // example, He said "hi" is written as "He said ""hi""".
                                        stringBuilder.Replace("\"", "\"\"").Replace("\r\n", "\n");
                                        text = "\"" + stringBuilder.ToString() + "\"";
                                    }
                                    writer.Write(text);
                                }
                            }
                        }
                        // A separator follows every field except the last. With lastColumn = 2,
                        // each line holds three fields and two separators, even if some fields are
                        // empty.
                        if (pass == 1 && column + 1 < columnCount)
                        {
                            writer.Write(separator);
                        }
                    }
                    if (pass == 0)
                    {
                        if (row > lastRow)
                        {
                            lastRow = row;
                        }
                    }
                    else
                    {
                        // Each row ends with the writer's own NewLine. If the sheet has no rows,
                        // lastRow stays -1 and nothing is written.
                        writer.WriteLine();
                    }
                }
            }
            // Flushes the writer without closing it; the path overload closes its own writer
            // through its using block.
            writer.Flush();
        }

        internal void SaveXlsx(string path)
        {
            // A null filter lets SheetFilter.OrDefault choose the default filter for this path.
            this.SaveXlsx(path, null);
        }

        internal void SaveXlsx(Stream output)
        {
            this.SaveXlsx(output, null);
        }

        internal void SaveXlsx(string path, SheetFilter filter)
        {
            using (FileStream fileStream = new FileStream(path, FileMode.Create))
            {
                // The package is disposed before the file stream, because the inner using block
                // ends first.
                using (ConfigMap package = new StreamPackage(fileStream, FileAccess.Write))
                {
                    this.WritePackage(package, path, filter);
                }
            }
        }

        internal void SaveXlsx(Stream output, SheetFilter filter)
        {
            // The caller's stream is written through a package that is disposed here.
            using (ConfigMap package = new StreamPackage(output, FileAccess.Write))
            {
                this.WritePackage(package, string.Empty, filter);
            }
        }

        internal void SaveXlsxToDirectory(string directoryName)
        {
            this.SaveXlsxToDirectory(directoryName, null);
        }

        internal void SaveXlsxToDirectory(string directoryName, SheetFilter filter)
        {
            // Writes the package parts as separate files under the folder instead of as one zip
            // stream.
            using (ConfigMap package = new FolderPackage(directoryName, FileAccess.Write, new PackageOptions()))
            {
                this.WritePackage(package, directoryName, filter);
            }
        }

        private void WritePackage(ConfigMap package, string path, SheetFilter filter)
        {
            // The filter is resolved once here, so all save paths share the same default when no
            // filter is given.
            new ExcelPackageWriter(package, this, SheetFilter.OrDefault(filter, path)).Execute();
        }

        internal void LoadXlsx(string path, XlsxLoadMode mode)
        {
            // FileShare.ReadWrite lets other processes keep the file open for reading and writing
            // while it is loaded.
            FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            try
            {
                this.LoadXlsx(fileStream, path, mode);
            }
            finally
            {
                // Runs even when loading throws: in KeepSource mode the stream is still kept, so
                // it stays open until a later Reset or CloseStream.
                if (mode == XlsxLoadMode.KeepSource)
                {
                    this.sourceStream = fileStream;
                }
                else
                {
                    fileStream.Close();
                }
            }
        }

        internal void LoadXlsx(Stream input, XlsxLoadMode mode)
        {
            // Only this public entry checks for null; the private overload below assumes a stream.
            if (input == null)
            {
                throw new AppException("Null Stream.");
            }
            this.LoadXlsx(input, string.Empty, mode);
        }

        private void LoadXlsx(Stream input, string path, XlsxLoadMode mode)
        {
            // InMemory copies the whole stream from position 0 into a byte array. If Read returns
            // 0 early, the copy stops and the rest of the buffer stays zero.
            if (mode == XlsxLoadMode.InMemory)
            {
                int length = (int)input.Length;
                byte[] buffer = new byte[length];
                input.Position = 0;
                int total = 0;
                while (total < length)
                {
                    int count = input.Read(buffer, total, length - total);
                    if (count <= 0)
                    {
                        break;
                    }
                    total += count;
                }
                // The copy replaces the input, so the package kept in storage refers to the
                // MemoryStream, not to the caller's stream.
                input = new MemoryStream(buffer);
            }
            this.ReadPackage(new StreamPackage(input, FileAccess.Read), path, mode);
        }

        internal void LoadXlsxFromDirectory(string directoryName, XlsxLoadMode mode)
        {
            if (!Directory.Exists(directoryName))
            {
                throw new AppException("Parameter directoryName corresponds with folder \"" + directoryName + "\" that doesn't exist.");
            }
            // A folder package cannot be loaded into memory, so this mode throws
            // NotSupportedException.
            if (mode == XlsxLoadMode.InMemory)
            {
                throw new NotSupportedException();
            }
            this.ReadPackage(new FolderPackage(directoryName, FileAccess.Read, new PackageOptions()), directoryName, mode);
        }

        private void ReadPackage(ConfigMap package, string path, XlsxLoadMode mode)
        {
            try
            {
                // Reset runs inside the try, so even if it or the reader throws, the finally block
                // still keeps or disposes the package.
                this.Reset();
                // The last argument is true for KeepSource and InMemory, the two modes in which
                // the package stays open after reading.
                new PartReader(package, this, mode != XlsxLoadMode.Default).Read();
            }
            finally
            {
                if (mode == XlsxLoadMode.KeepSource || mode == XlsxLoadMode.InMemory)
                {
                    this.storage = package;
                }
                else
                {
                    package.Dispose();
                }
            }
        }

        internal void LoadXls(string path)
        {
            // Loads with every import flag, so the verifier and key streams are read as well.
            this.LoadXls(path, ImportFlags.All);
        }

        internal void LoadXls(string path, ImportFlags flags)
        {
            // Reset clears the encryption fields and the KeyInfo storage before ReadRecords fills
            // them again through the ref arguments.
            this.Reset();
            RecordStream records = null;
            VerifierReader verifier;
            byte[] verifierInput = null;
            byte[] verifierHash = null;
            // The file is closed as soon as the records are parsed; the remaining steps work on
            // data already in memory.
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                records = ExcelDocument.ReadRecords(this, fileStream, (flags & ImportFlags.ReadVerifier) != 0, ref verifierInput, ref verifierHash, (flags & ImportFlags.ReadKeyInfo) != 0, ref this.packageEncryptionInfo, ref this.packageKeyEncryptionInfo, ref this.keyInfo, path);
            }
            verifier = new VerifierReader(this.GetSettings());
            try
            {
                // A null array for either verifier stream (flag not set or stream absent) is
                // passed to Read as it is.
                verifier.Read(verifierInput);
                verifier.Read(verifierHash);
            }
            catch (Exception)
            {
                // If reading the properties fails, both property groups are cleared, so a
                // half-read set is never kept and the load goes on.
                this.GetSettings().GetSummary().Clear();
                this.GetSettings().GetCustom().Clear();
            }
            // Must run before the import, on the same parsed records.
            this.ReadProtection(records);
            SpreadsheetImporter importer = new SpreadsheetImporter(this, flags, path);
            importer.ImportWorkbook(records);
        }

        internal void LoadXls(Stream input)
        {
            this.LoadXls(input, ImportFlags.All);
        }

        internal void LoadXls(Stream input, ImportFlags flags)
        {
            if (input == null)
            {
                throw new AppException("Null Stream.");
            }
            this.Reset();
            byte[] verifierInput = null;
            byte[] verifierHash = null;
            // Same sequence as the path overload, with an empty path. The caller's stream is not
            // closed here.
            RecordStream records = ExcelDocument.ReadRecords(this, input, (flags & ImportFlags.ReadVerifier) != 0, ref verifierInput, ref verifierHash, (flags & ImportFlags.ReadKeyInfo) != 0, ref this.packageEncryptionInfo, ref this.packageKeyEncryptionInfo, ref this.keyInfo, string.Empty);
            VerifierReader verifier = new VerifierReader(this.GetSettings());
            try
            {
                verifier.Read(verifierInput);
                verifier.Read(verifierHash);
            }
            catch (Exception)
            {
                this.GetSettings().GetSummary().Clear();
                this.GetSettings().GetCustom().Clear();
            }
            this.ReadProtection(records);
            SpreadsheetImporter importer = new SpreadsheetImporter(this, flags, string.Empty);
            importer.ImportWorkbook(records);
        }

        /// <summary>
        /// Walks the records in order and keeps PreservedData from the first record of type 235. If
        /// there is none, preservedData stays null from Reset.
        /// </summary>
        private void ReadProtection(RecordStream records)
        {
            IEnumerator enumerator = records.GetEnumerator();
            while (enumerator.MoveNext())
            {
                BiffRecord record = enumerator.Current as BiffRecord;
                if (record.GetRecordType() == 235)
                {
                    ProtectRecord protectRecord = (ProtectRecord)(object)record;
                    this.preservedData = protectRecord.PreservedData;
                    return;
                }
            }
        }

        /// <summary>
        /// Reads the compound file and returns the parsed records from the Workbook or
        /// EncryptionInfo stream. The optional verifier and key streams are copied into the ref
        /// arguments only when their flags ask for them.
        /// </summary>
        private static RecordStream ReadRecords(ExcelDocument document, Stream input, bool readVerifier, ref byte[] verifierInput, ref byte[] verifierHash, bool readKeys, ref byte[] encryptionInfo, ref byte[] keyEncryptionInfo, ref CompoundFileStorage keyInfo, string path)
        {
            MemoryStream memoryStream = null;
            XlsCompoundFile compoundFile = new XlsCompoundFile();
            RecordStream records;
            CompoundFileStream stream;
            string name;
            using (compoundFile)
            {
                // The whole compound file is parsed first; its entries are then checked by name.
                compoundFile.Read(input, true);
                foreach (CompoundFileEntry entry in compoundFile.GetRoot())
                {
                    stream = (object)entry as CompoundFileStream;
                    if (stream != null)
                    {
                        name = stream.GetName();
                        // If both Workbook and EncryptionInfo are present, the one enumerated last
                        // is used.
                        if (name == "Workbook" || name == "EncryptionInfo")
                        {
                            // Only the data of the matching stream is copied into memory; the
                            // other named streams are kept only when their flag allows.
                            memoryStream = new MemoryStream(stream.GetData());
                        }
                        else if (name == "VerifierHashInput")
                        {
                            if (readVerifier)
                            {
                                verifierInput = stream.GetData();
                            }
                        }
                        else if (name == "VerifierHashValue")
                        {
                            if (readVerifier)
                            {
                                verifierHash = stream.GetData();
                            }
                        }
                        else if (name == "PackageEncryptionChannelInfo")
                        {
                            if (readKeys)
                            {
                                encryptionInfo = stream.GetData();
                            }
                        }
                        else if (name == "PackageKeyEncryptionChannelInfo")
                        {
                            if (readKeys)
                            {
                                keyEncryptionInfo = stream.GetData();
                            }
                        }
                    }
                    else
                    {
                        CompoundFileStorage storageEntry = (object)entry as CompoundFileStorage;
                        // An entry that is not a stream is treated as a storage, and only one
                        // named "KeyInfo" is kept.
                        if (storageEntry.GetName() == "KeyInfo")
                        {
                            if (readKeys)
                            {
                                keyInfo = storageEntry;
                                // The entries are loaded while the compound file is still open,
                                // inside the using block.
                                keyInfo.LoadEntries();
                            }
                        }
                    }
                }
            }
            if (memoryStream == null)
            {
                // Without a "Workbook" or "EncryptionInfo" stream there is nothing to parse, so
                // the load fails here.
                throw new Exception("Missing CONTENT_TYPE or EncryptionInfo substream in file.");
            }
            records = new RecordStream();
            // The reader uses UnicodeEncoding, which is UTF-16 little-endian, for any character
            // reads the records make.
            using (BinaryReader binaryReader = new BinaryReader(memoryStream, new UnicodeEncoding()))
            {
                records.Read(binaryReader, new RecordFactoryContext(document, path, RelatedFileKind.None));
            }
            memoryStream.Close();
            return records;
        }

        internal void LoadCsv(Stream input, CsvSeparator separator)
        {
            this.LoadCsv(input, ExcelDocument.csvSeparators[(int)separator]);
        }

        internal void LoadCsv(Stream input, char separator)
        {
            // This reader detects the encoding from a byte order mark and defaults to UTF-8.
            // Disposing it in the finally block also closes the caller's stream.
            StreamReader streamReader = new StreamReader(input);
            try
            {
                this.LoadCsv(streamReader, separator, string.Empty);
            }
            finally
            {
                streamReader.Dispose();
            }
        }

        internal void LoadCsv(StreamReader reader, CsvSeparator separator)
        {
            this.LoadCsv(reader, ExcelDocument.csvSeparators[(int)separator]);
        }

        internal void LoadCsv(StreamReader reader, char separator)
        {
            this.LoadCsv(reader, separator, "Sheet 1");
        }

        internal void LoadCsv(string path, CsvSeparator separator)
        {
            this.LoadCsv(path, ExcelDocument.csvSeparators[(int)separator]);
        }

        internal void LoadCsv(string path, char separator)
        {
            using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // '+' asks for detection. It is never produced by csvSeparators, so only callers
                // that pass a char directly can request it.
                if (separator == '+')
                {
                    // Detection reads up to five lines and then seeks back to the start. If it
                    // finds no candidate it returns '\0', and each line is then read as a single
                    // field.
                    separator = ExcelDocument.DetectCsvSeparator(fileStream);
                }
                using (StreamReader streamReader = new StreamReader(fileStream))
                {
                    this.LoadCsv(streamReader, separator, path);
                }
            }
        }
        /// <summary>
        /// Parses records one by one into a new "Sheet 1" and places field i of record r in cell
        /// (r, i).
        /// </summary>
        private void LoadCsv(StreamReader reader, char separator, string path)
        {
            this.Reset();
            string[] fields;
            int row = 0;
            ExcelWorksheet activeWorksheet = this.worksheets.Add("Sheet 1");
            while (this.ReadCsvRecord(reader, separator, out fields))
            {
                for (int i = 0; i < fields.Length; i++)
                {
                    // Empty fields leave the cell untouched, so the line a,,c fills columns 0 and
                    // 2 only.
                    if (fields[i].Length > 0)
                    {
                        object value;
                        if (this.csvTryParseNumbers)
                        {
                            // With number parsing on, a field that parses as a double is stored as
                            // a double; otherwise the text is stored.
                            value = ExcelDocument.ParseCsvValue(fields[i]);
                        }
                        else
                        {
                            value = fields[i];
                        }
                        activeWorksheet.Cells[row, i].Value = value;
                    }
                }
                // The row moves once per record, not per physical line, so a quoted field spanning
                // two lines still takes one row, and a blank line leaves an empty row.
                row++;
            }
        }

        /// <summary>
        /// Reads one CSV record, possibly over several lines, into fields. It returns false only
        /// when the reader has no line left at the start of a read.
        /// </summary>
        private bool ReadCsvRecord(StreamReader reader, char separator, out string[] fields)
        {
            ArrayList arrayList = new ArrayList();
            StringBuilder stringBuilder = new StringBuilder();
            bool outsideQuotes = true;
            // Starting with the separator as the previous character lets a quote at the very start
            // of a line open a quoted field.
            char previous = separator;
            bool result = true;
            string prefix = null;
            string line;
            do
            {
                line = reader.ReadLine();
                if (line == null)
                {
                    // At end of input the method returns false, and LoadCsv stops its loop without
                    // storing the fields built in this call.
                    result = false;
                    break;
                }
                line = prefix + line;
                for (int i = 0; i < line.Length; i++)
                {
                    char current = line[i];
                    if (outsideQuotes)
                    {
                        if (current == separator)
                        {
                            arrayList.Add(stringBuilder.ToString());
                            stringBuilder = new StringBuilder();
                            previous = current;
                        }
                        else if (current == '"' && previous == separator)
                        {
                            outsideQuotes = false;
                            previous = current;
                        }
                        else
                        {
                            stringBuilder.Append(current);
                            // Whitespace does not update previous, so spaces between a separator
                            // and a quote still let the quote open a field.
                            if (!char.IsWhiteSpace(current))
                            {
                                previous = current;
                            }
                        }
                    }
                    else if (current == '"')
                    {
                        // Inside quotes, "" stands for one literal quote, and the index skips the
                        // second one.
                        if (i + 1 < line.Length && line[i + 1] == '"')
                        {
                            stringBuilder.Append('"');
                            i++;
                        }
                        else
                        {
                            // A single quote closes the field. Characters after it up to the next
                            // separator are added as plain text, and previous is still '"', so a
                            // later quote in that field is kept as text.
                            outsideQuotes = true;
                        }
                    }
                    else
                    {
                        stringBuilder.Append(current);
                    }
                }
                // From the second line on, the line is prefixed with CRLF, so a field that spans
                // lines keeps the line break inside its text.
                prefix = "\r\n";
            }
            while (this.csvNewlineInQuotes && !outsideQuotes);
            // The last field is always added, so an empty line yields one empty field and
            // 1,"a,b",x yields 1, a,b and x.
            arrayList.Add(stringBuilder.ToString());
            fields = (string[])arrayList.ToArray(typeof(string));
            return result;
        }

        private static object ParseCsvValue(string text)
        {
            // Currency symbols, hex and parentheses are not allowed, so "$5" and "(5)" stay text,
            // while " -1.5e3 " becomes -1500.
            NumberStyles style = NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent;
            double result;
            // Parsing uses the current culture: under en-US "1,234.5" gives 1234.5, while under
            // de-DE "1,5" gives 1.5.
            if (double.TryParse(text, style, CultureInfo.CurrentCulture, out result))
            {
                return result;
            }
            return text;
        }

        #region Public properties

        /// <summary>
        /// Unlike Worksheets, this collection can be replaced from outside, and Reset does not
        /// replace it.
        /// </summary>
        public PivotTableCollection PivotTableCollection
        {
            get
            {
                return this.pivotTables;
            }
            set
            {
                this.pivotTables = value;
            }
        }

        /// <summary>
        /// Read-only, but Reset replaces the collection on every load, so a reference taken before
        /// a load points to the old sheets.
        /// </summary>
        public ExcelWorksheetCollection Worksheets
        {
            get
            {
                return this.worksheets;
            }
        }

        /// <summary>
        /// Only holds the flag; Reset sets it back to false.
        /// </summary>
        public bool Protected
        {
            get
            {
                return this.isProtected;
            }
            set
            {
                this.isProtected = value;
            }
        }

        public string DefaultFontName
        {
            get
            {
                return this.defaultFontName;
            }
            set
            {
                // The new name is also pushed into the style table's default cell format, so both
                // places keep the same value.
                this.defaultFontName = value;
                this.styleTable.GetDefaultRecord().font.name = value;
            }
        }

        public double DefaultFontSize
        {
            get
            {
                // The size is stored in twips, twenty per point, so the default of 200 reads as
                // 10.0.
                return this.defaultFontSizeTwips / 20.0;
            }
            set
            {
                // Points are converted to twips and truncated, so 10.53 is stored as 210 and reads
                // back as 10.5. The value is also pushed into the style table's default cell
                // format.
                this.defaultFontSizeTwips = (int)(value * 20d);
                this.styleTable.GetDefaultRecord().font.size = (int)(value * 20d);
            }
        }

        #endregion

        #region Internal properties

        /// <summary>
        /// Throws NotSupportedException with the type name when ExcelCell.SupportsType rejects the
        /// value.
        /// </summary>
        internal static void ValidateValueType(object value)
        {
            if (!ExcelCell.SupportsType(value))
            {
                throw new NotSupportedException("The object of type " + value.GetType().Name + " is unsupported.");
            }
        }

        #endregion

        #region Internal methods

        internal bool GetAutoCalc()
        {
            return this.autoCalc;
        }

        internal void SetAutoCalc(bool value)
        {
            this.autoCalc = value;
        }

        internal StylePriority GetStylePriority()
        {
            return this.stylePriority;
        }

        internal void SetStylePriority(StylePriority value)
        {
            this.stylePriority = value;
        }

        internal int GetCacheSize()
        {
            return this.cacheSize;
        }

        internal void SetCacheSize(int value)
        {
            // A worked example: SetCacheSize(5) gives a cell limit of 5 and a style queue capacity of 10.
            if (value < 5)
            {
                // Values below 5 are rejected before any state changes, so a failed call leaves
                // the old limit and capacity in place.
                throw new ArgumentOutOfRangeException("value", value, "The value must be at least 5.");
            }
            this.cacheSize = value;
            // The style table already in use gets the new capacity, which is capped at 50000, so
            // SetCacheSize(30000) sets 50000, not 60000.
            this.styleTable.queueCapacity = GetStyleQueueCapacity(value);
        }

        internal DocumentProperties GetSettings()
        {
            return this.settings;
        }

        /// <summary>
        /// Returns one of two fixed base dates, chosen by the flag passed in, not by this
        /// instance's own setting.
        /// </summary>
        internal static DateTime GetBaseDate(bool use1904)
        {
            if (use1904)
            {
                return new DateTime(1904, 1, 3);
            }
            return new DateTime(1900, 1, 1);
        }

        internal void CheckCellCount(int rows, int columns)
        {
            // The product is computed in long so large inputs cannot overflow; 70000 × 70000 would
            // overflow int.
            long count = (long)rows * (long)columns;
            long limit = this.cacheSize;
            // Compares against cacheSize: with the default 5000, 100 rows × 50 columns passes,
            // while 100 × 51 = 5100 throws.
            if (count > limit)
            {
                throw new InvalidOperationException("Too many cells will be created via this operation (" + count.ToString() + " cells). Excel limitations for this File Format and document settings allow the document to have " + limit.ToString() + " cells.");
            }
        }

        internal DocumentStyleTable GetStyleTable()
        {
            return this.styleTable;
        }

        internal void MergeSharedContext(ExcelDocument other)
        {
            // Nothing is merged when the other document has no context; otherwise this document's
            // context is created on first use.
            SharedWorkbookContext otherContext = other.sharedContext;
            if (otherContext == null)
            {
                return;
            }
            if (this.sharedContext == null)
            {
                this.sharedContext = new SharedWorkbookContext();
            }
            // Names from the other document are added under the prefix "This book >> ".
            this.sharedContext.AddNamesFrom(otherContext, "This book >> ");
        }

        private static int GetStyleQueueCapacity(int size)
        {
            // Doubles the cell limit and caps it at 50000: 5000 gives 10000 and 40000 gives 50000.
            return Math.Min(2 * size, 50000);
        }

        /// <summary>
        /// Static, so it can be called with a null document; the args are returned either way, and
        /// the caller reads them after any handlers have run.
        /// </summary>
        internal static RelatedFileEventArgs RaiseRelationsCallback(ExcelDocument document, string name, RelatedFileKind kind, string target)
        {
            RelatedFileEventArgs args = new RelatedFileEventArgs(name, kind, target);
            if (document != null && document.relationsCallback != null)
            {
                // Handlers are called with a null sender and may change the args that the caller
                // gets back.
                document.relationsCallback(null, args);
            }
            return args;
        }

        internal void ExportActiveSheet(string path, XmlExportOptions format, bool includeHeader)
        {
            // Exports the used range of the active worksheet only.
            CellRange.ExportXml(this.Worksheets.ActiveWorksheet.GetUsedCellRange(false), path, format, includeHeader);
        }

        internal void ExportActiveSheet(XmlTextWriter writer, XmlExportOptions format, bool includeHeader)
        {
            CellRange.ExportXml(this.Worksheets.ActiveWorksheet.GetUsedCellRange(false), writer, format, includeHeader);
        }

        internal bool GetUse1904()
        {
            return this.use1904;
        }

        internal void SetUse1904(bool value)
        {
            this.use1904 = value;
        }

        internal DocumentDataCache GetDataCache()
        {
            return this.dataCache;
        }

        internal static char DetectCsvSeparator(Stream input)
        {
            // Checks the first five lines with the same three candidates, in the same order, as
            // csvSeparators.
            return ExcelDocument.DetectSeparator(new StreamReader(input), 5, new char[]
            {
                ',',
                ';',
                '\t'
            });
        }

        /// <summary>
        /// Counts each candidate outside quotes over up to lineCount lines and returns the most
        /// frequent one, or '\0' when none appears.
        /// </summary>
        internal static char DetectSeparator(StreamReader reader, int lineCount, char[] candidates)
        {
            int[] counts = new int[candidates.Length];
            // Quote state carries over between lines, so an open quote at the end of one line
            // keeps the next line's candidates from being counted until it closes.
            bool insideQuotes = false;
            for (int i = 0; i < lineCount; i++)
            {
                string line;
                if ((line = reader.ReadLine()) == null)
                {
                    break;
                }
                for (int j = 0; j < line.Length; j++)
                {
                    if (line[j] == '"')
                    {
                        insideQuotes = !insideQuotes;
                    }
                    else if (!insideQuotes)
                    {
                        for (int k = 0; k < counts.Length; k++)
                        {
                            if (line[j] == candidates[k])
                            {
                                counts[k]++;
                                break;
                            }
                        }
                    }
                }
            }
            // Rewinds only seekable streams; for other streams the lines read here are lost to the
            // next reader.
            if (reader.BaseStream.CanSeek)
            {
                reader.BaseStream.Seek(0L, SeekOrigin.Begin);
            }
            int best = 0;
            for (int k = 1; k < counts.Length; k++)
            {
                // Strict comparison means ties go to the earlier candidate: one ',' and one ';'
                // give ','.
                if (counts[k] > counts[best])
                {
                    best = k;
                }
            }
            // No candidate found returns '\0', which callers get as the separator.
            if (counts[best] == 0)
            {
                return '\0';
            }
            return candidates[best];
        }

        #endregion
    }
}
