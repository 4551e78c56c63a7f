/*
 * Holds a workbook's worksheets and moves them between storage formats: a compound binary file of
 * records, a package read or written through a stream or a directory archive, delimited text, and
 * paginated exports built through a serializer facade. Every load starts with Reset, and then a
 * reader for that format fills the sheets. Saving picks a writer from the settings type, or in
 * SaveFile from the file extension. Several saves first run ApplyLicenseNotice, which can add a
 * notice sheet to this same workbook. Static fields such as licenseKey, MaxRows and MaxColumns are
 * shared by every instance, and change notifications go out through a handler updated with
 * compare-and-swap.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;

/// <summary>
/// Spreadsheet workbook that loads, saves and exports its worksheets.
/// </summary>
internal sealed class Workbook
{
    /// <summary>
    /// Shared string entries. Every Reset replaces them with an empty list, so no strings carry
    /// over from one load to the next.
    /// </summary>
    private EntryList stringTable;

    /// <summary>
    /// Child records of the first record of type 235 met during a binary load. The value is null
    /// after Reset and stays null when no such record exists.
    /// </summary>
    internal object[] metadata = null;
    internal List<LookupEntry> extraParts = new List<LookupEntry>();
    internal List<TextStyle2> links = new List<TextStyle2>();
    /// <summary>
    /// Source name. Both Load overloads set it, from the path or from options.text. Reset leaves it
    /// untouched.
    /// </summary>
    internal string filePath = EmbeddedStrings.GetString(-1351912625);

    /// <summary>
    /// Cell budget checked by CheckCellLimit. The row buffer gets double this value, capped at
    /// 50000, through ComputeLimit. SetRowBufferLimit rejects values below 5.
    /// </summary>
    private int rowBufferLimit = 5000;
    private NamedItemCollection formatter;
    private ColumnCollection2 worksheets;
    private TaskQueue rowBuffer;

    private bool isLocked = false;
    private Listener listener = null;
    private bool hasHeader = false;
    /// <summary>
    /// Raw bytes of two optional side streams. They are kept only when a binary load runs with
    /// PreserveStreams, and WriteBinary writes them back through GetStreamData.
    /// </summary>
    private byte[] extraStreamA = null;
    private byte[] extraStreamB = null;
    /// <summary>
    /// Storage subtree captured under the same flag. WriteBinary reattaches it on a binary save.
    /// </summary>
    private ContainerNode2 preservedStorage = null;

    /// <summary>
    /// Multicast handler invoked by Notify. It is changed only through the compare-and-swap loops
    /// in AddChangedHandler and RemoveChangedHandler.
    /// </summary>
    private ChangedEventHandler changedHandler;
    internal ReferenceIndex extraState = null;
    internal bool isLoaded = false;
    internal object tag = null;

    /// <summary>
    /// Stream that a file load in KeepOpen mode leaves open. CloseStream, which Reset calls, closes
    /// it before another load replaces it.
    /// </summary>
    internal System.IO.Stream sourceStream = null;

    internal int majorVersion = 101;
    internal int minorVersion = 51;
    internal string sheetName = EmbeddedStrings.GetString(-1351975676);
    /// <summary>
    /// Archive that package loads in KeepOpen or InMemory mode keep for later reads. Reset puts
    /// back a fresh loader.
    /// </summary>
    internal ArchiveWriter storage = new EmbeddedResourceLoader(new XmlSettingsSerializer());
    /// <summary>
    /// Static, so one key applies to all workbooks. Initialize validates it at construction, so
    /// SetLicense must be called first for licenseState to reflect the key.
    /// </summary>
    private static string licenseKey;
    internal LicenseValidator.LicenseState licenseState;
    private String sheetTitle = EmbeddedStrings.GetString(-1351905927);
    /// <summary>
    /// Delimited-text flags. Both Load overloads set parseNumbers from options.isLocked. SaveStream
    /// sets quoteAll and multilineFields from CsvOptions.
    /// </summary>
    private bool parseNumbers = true;
    private bool quoteAll = true;
    private bool multilineFields = true;
    /// <summary>
    /// Stored in twentieths: the default 200 reads back from GetZoom as 10.
    /// </summary>
    internal int zoomScale = 200;

    private bool autoCalculate = true;

    /// <summary>
    /// Property-set names and values. Binary loads fill it from the summary streams, and binary
    /// saves turn it back into summary streams.
    /// </summary>
    private MetadataBag sharedCache = new MetadataBag();

    public Workbook()
    {
        Initialize();
    }

    /// <summary>
    /// Indexed by the numeric value of a DelimiterKind: 0 gives ',', 1 gives ';' and 2 gives tab.
    /// Any other value throws IndexOutOfRangeException.
    /// </summary>
    private static readonly char[] delimiters = new char[]{ ',', ';', '\t' };

    /// <summary>
    /// This field and the three statics below it are overwritten by every SaveStream call with
    /// BufferDefaults settings. The new values then stay in place for all workbooks.
    /// </summary>
    internal static int DefaultFlags = 56;

    internal static int DefaultLcid = 3979;

    internal static int MaxRows = 65536;

    internal static int MaxColumns = 256;

    /// <summary>
    /// Reads the current delegate, builds the combined one, and publishes it only if the field
    /// still holds what was read. If another thread swapped the delegate in between,
    /// CompareExchange returns the newer value and the loop retries with it. This way no concurrent
    /// add or remove is lost.
    /// </summary>
    internal void AddChangedHandler(ChangedEventHandler handler)
    {
        ChangedEventHandler current = this.changedHandler;
        ChangedEventHandler expected;
        do
        {
            expected = current;
            ChangedEventHandler combined = (ChangedEventHandler)System.Delegate.Combine(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref this.changedHandler, combined, expected);
        }
        while (current != expected);
    }

    /// <summary>
    /// Same retry loop as AddChangedHandler, but with Delegate.Remove. Removing a handler that is
    /// not attached leaves the invocation list unchanged.
    /// </summary>
    internal void RemoveChangedHandler(ChangedEventHandler handler)
    {
        ChangedEventHandler current = this.changedHandler;
        ChangedEventHandler expected;
        do
        {
            expected = current;
            ChangedEventHandler reduced = (ChangedEventHandler)System.Delegate.Remove(expected, handler);
            current = System.Threading.Interlocked.CompareExchange(ref this.changedHandler, reduced, expected);
        }
        while (current != expected);
    }

    /// <summary>
    /// Stores the key for all workbooks. The key is read at construction and by the saves that
    /// apply the license notice, not at this call.
    /// </summary>
    public static void SetLicense(string key)
    {
        licenseKey = key;
    }

    /// <summary>
    /// Picks the reader from the file extension, lowercased so the match ignores case. An extension
    /// that matches none of the three returns null instead of throwing, and null options fall back
    /// to defaults. In the delimited branch, a separatorChar of '+' makes LoadDelimitedPath detect
    /// the delimiter from the file.
    /// </summary>
    public static Workbook Load(string path, StyleOptions2 options)
    {
        if (options == null) options = new StyleOptions2();
        Workbook workbook = new Workbook();
        workbook.filePath = path;
        workbook.hasHeader = options.isHidden;
        workbook.parseNumbers = options.isLocked;
        string extension = System.IO.Path.GetExtension(path).ToLowerInvariant();
        if (extension == EmbeddedStrings.GetString(-1352089184))
        {
            workbook.LoadFileDefault(path);
        }
        else if (extension == EmbeddedStrings.GetString(-1351975564))
        {
            workbook.LoadFile(path, LoadMode.Normal);
        }
        else if (extension == EmbeddedStrings.GetString(-1351975576))
        {
            workbook.LoadDelimitedPath(path, options.separatorChar);
        }
        else
        {
            return null;
        }
        return workbook;
    }

    /// <summary>
    /// Chooses the reader from options.alignment instead of a name, and an unknown format returns
    /// null. A package load uses KeepOpen, so its archive over the caller's stream is kept as
    /// storage instead of being disposed. Delimited input is always read with commas.
    /// </summary>
    public static Workbook Load(System.IO.Stream stream, StyleOptions2 options)
    {
        var workbook = new Workbook();
        workbook.filePath = options.text;
        workbook.hasHeader = options.isHidden;
        workbook.parseNumbers = options.isLocked;
        switch (options.alignment)
        {
            case InputFormat.Package:
                workbook.LoadStream(stream, LoadMode.KeepOpen);
                break;
            case InputFormat.Delimited:
                workbook.LoadSeparated(stream, DelimiterKind.Comma);
                break;
            case InputFormat.Binary:
                workbook.LoadStreamWithFlags(stream, ParseOptions.All);
                break;
            default: return null;
        }
        return workbook;
    }

    /// <summary>
    /// Serializes into a MemoryStream first and writes the file in one step, so a failure during
    /// serialization leaves any existing file untouched. With null settings and an extension that
    /// matches none of the seven, nothing is written and no error is raised.
    /// </summary>
    public void SaveFile(string path, ServiceConfig settings)
    {
        var options = settings;
        // Without options the output format follows the file extension.
        if (options == null)
        {
            string extension = System.IO.Path.GetExtension(path).ToLowerInvariant();
            if (extension == EmbeddedStrings.GetString(-1352089184)) options = new BufferDefaults();
            else if (extension == EmbeddedStrings.GetString(-1351975564)) options = new PlaceholderNode();
            else if (extension == EmbeddedStrings.GetString(-1351975576)) options = new CsvOptions();
            else if (extension == EmbeddedStrings.GetString(-1351950594)) options = new DocumentOptions();
            else if (extension == EmbeddedStrings.GetString(-1352084519)) options = new PresetOptions();
            else if (extension == EmbeddedStrings.GetString(-1352084013)) options = new DefaultLineStyle();
            else if (extension == EmbeddedStrings.GetString(-1352079806)) options = new FallbackRecord();
        }
        if (options != null)
        {
            // Directory-based options that name no directory are pointed at the folder of the
            // target path.
            if (options is DirectoryOptions && (options as DirectoryOptions).GetDirectory() == string.Empty) (options as DirectoryOptions).SetDirectory(System.IO.Path.GetDirectoryName(path));
            MemoryStream saveFile = new MemoryStream();
            SaveStream(saveFile, options);
            saveFile.Position = 0;
            File.WriteAllBytes(path, saveFile.ToArray());
        }
    }

    /// <summary>
    /// Dispatches on the runtime type of settings. The package, binary and delimited branches first
    /// call ApplyLicenseNotice, which may add a sheet to this workbook, so every save through them
    /// runs AddSheet again. The export branch passes the key to DocumentModel instead. Settings of
    /// any other type write nothing.
    /// </summary>
    public void SaveStream(System.IO.Stream stream, ServiceConfig settings)
    {
        if (settings is PlaceholderNode)
        {
            this.ApplyLicenseNotice(this);
            OutputOptions created = new OutputOptions();
            created.SetFormat(new PackageFormat?(PackageFormat.Default));
            OutputOptions outputOptions = created;
            // Sheet selection for the package comes from settings.policies.Values.
            outputOptions.SetDimensions(settings.policies.Values);
            this.SaveStreamWithOptions(stream, outputOptions);
        }
        else if (settings is BufferDefaults)
        {
            this.ApplyLicenseNotice(this);
            // The four static fields are set before Save runs, and they keep these values for
            // every workbook after the call.
            MaxColumns = (settings as BufferDefaults).BlockSize;
            MaxRows = (settings as BufferDefaults).MaxBufferSize;
            DefaultLcid = (settings as BufferDefaults).Signature;
            DefaultFlags = (settings as BufferDefaults).MinimumSize;
            this.Save(stream);
        }
        else if (settings is CsvOptions)
        {
            this.ApplyLicenseNotice(this);
            // quoteAll forces quotes around every field in WriteDelimitedCore. multilineFields
            // affects only later delimited reads, in ReadFields.
            this.quoteAll = (settings as CsvOptions).TrimValues;
            this.multilineFields = (settings as CsvOptions).SkipBlank;
            this.WriteDelimited(stream, (settings as CsvOptions).Separator);
        }
        else if (settings is DocumentOptions || settings is FallbackRecord || settings is MarkupOptions || settings is PresetOptions || settings is DefaultLineStyle)
        {
            this.ExportDocument(stream, settings);
        }
    }

    /// <summary>
    /// Adds no notice when the stored key validates as Unlimited, or as Valid with one of the five
    /// listed license kinds. Any other outcome adds a sheet with the expired text when the state is
    /// Expired, and the trial text otherwise. The first three lines go diagonally into cells (0,0),
    /// (1,1) and (2,2).
    /// </summary>
    private void ApplyLicenseNotice(Workbook workbook)
    {
        DocumentModel.SetFileName(licenseKey);
        LicenseValidator.LicenseState state = LicenseValidator.ValidateKey(licenseKey);
        LicenseValidator.LicenseKind kind = LicenseValidator.ParseLicenseType(licenseKey);
        string[] lines = null;
        if (state != LicenseValidator.LicenseState.Unlimited)
        {
            if (state != LicenseValidator.LicenseState.Valid
                || (kind != LicenseValidator.LicenseKind.Developer
                    && kind != LicenseValidator.LicenseKind.Team
                    && kind != LicenseValidator.LicenseKind.Site
                    && kind != LicenseValidator.LicenseKind.Enterprise
                    && kind != LicenseValidator.LicenseKind.Bundle))
            {
                if (state == LicenseValidator.LicenseState.Expired)
                {
                    lines = Workbook.GetLicenseNoticeLines(state);
                }
                else
                {
                    lines = Workbook.GetLicenseNoticeLines(LicenseValidator.LicenseState.Trial);
                }
            }
        }
        if (lines != null)
        {
            Worksheet sheet = workbook.GetWorksheets().AddSheet(EmbeddedStrings.GetString(-1351975521));
            sheet.GetRows()[0].Cells()[0].DrawObject(lines[0]);
            sheet.GetRows()[1].Cells()[1].DrawObject(lines[1]);
            sheet.GetRows()[2].Cells()[2].DrawObject(lines[2]);
            // new Uri throws for text that is not an absolute URI, such as the empty third line of
            // the expired notice. The empty catch then leaves cell (2,2) without a hyperlink.
            try
            {
                if (new Uri(lines[2]) != null)
                {
                    Cell linkCell = sheet.GetRows()[2].Cells()[2];
                    ServiceEndpoint link = new ServiceEndpoint();
                    link.SetSourceUri(lines[2]);
                    linkCell.SetHyperlink(link);
                }
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Builds the notice text. The product name and wording depend on which marker string the
    /// DocumentModel assembly name contains. For the first marker, the version is dropped and the
    /// wording also depends on IsListedCulture. Expired gives six lines, of which the last four are
    /// empty. Other states give four lines, the first holding the product title.
    /// </summary>
    internal static string[] GetLicenseNoticeLines(LicenseValidator.LicenseState state)
    {
        string notice = EmbeddedStrings.GetString(-1351975537);
        if (state == LicenseValidator.LicenseState.Expired)
        {
            notice = EmbeddedStrings.GetString(-1351975512);
        }
        string version = System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(DocumentModel)).Assembly.GetName().Version.ToString();
        string product = string.Empty;
        Workbook.IsListedCulture();
        if (System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(DocumentModel)).Assembly.GetName().Name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906770)) > -1)
        {
            product = EmbeddedStrings.GetString(-1351975436);
            notice = ((!Workbook.IsListedCulture()) ? EmbeddedStrings.GetString(-1351975880) : EmbeddedStrings.GetString(-1351975452));
            version = string.Empty;
        }
        else if (System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(DocumentModel)).Assembly.GetName().Name.ToLower().IndexOf(EmbeddedStrings.GetString(-1351906309)) > -1)
        {
            product = EmbeddedStrings.GetString(-1351975860);
        }
        else
        {
            product = EmbeddedStrings.GetString(-1351975811);
        }
        // random.Next(150) yields 0 to 149, and 75 of those values are even, so each of the two
        // notice variants has an equal chance on every call.
        var random = new Random();
        string[] lines = null;
        string title = product + (!string.IsNullOrEmpty(version) ? EmbeddedStrings.GetString(-1352011435) + version : string.Empty);
        if (state == LicenseValidator.LicenseState.Expired)
        {
            lines = new string[]
            {
                EmbeddedStrings.GetString(-1351975834),
                EmbeddedStrings.GetString(-1351975771),
                string.Empty,
                string.Empty,
                string.Empty,
                string.Empty
            };
        }
        else
        {
            if (random.Next(150) % 2 == 0)
            {
                lines = new string[]
                {
                    string.Format(EmbeddedStrings.GetString(-1351975710), title),
                    EmbeddedStrings.GetString(-1351975149),
                    string.Format(EmbeddedStrings.GetString(-1351975120), System.Array.Empty<object>()),
                    notice
                };
            }
            else
            {
                notice = EmbeddedStrings.GetString(-1351975083);
                lines = new string[]
                {
                    string.Format(EmbeddedStrings.GetString(-1351975710), title),
                    EmbeddedStrings.GetString(-1351975066),
                    string.Format(EmbeddedStrings.GetString(-1351975083), System.Array.Empty<object>()),
                    notice
                };
            }
        }
        return lines;
    }

    /// <summary>
    /// Compares the current culture name with a fixed list. Its length (5 or 8) and first character
    /// serve as a quick pre-filter before the string comparisons. Names of other lengths, names
    /// with no matching first character, and a null name all return false.
    /// </summary>
    internal static bool IsListedCulture()
    {
        bool result = false;
        string name = System.Globalization.CultureInfo.CurrentCulture.Name;
        if (name != null)
        {
            int length = name.Length;
            if (length != 5)
            {
                if (length == 8)
                {
                    switch (name[0])
                    {
                        case 'C':
                            if (name == EmbeddedStrings.GetString(-1351974924) || name == EmbeddedStrings.GetString(-1351974937))
                            {
                                result = true;
                            }
                            break;

                        case 'L':
                            if (name == EmbeddedStrings.GetString(-1351975402) || name == EmbeddedStrings.GetString(-1351975415))
                            {
                                result = true;
                            }
                            break;
                    }
                }
            }
            else
            {
                switch (name[0])
                {
                    case 'b':
                        if (name == EmbeddedStrings.GetString(-1351975004))
                        {
                            result = true;
                        }
                        break;

                    case 'h':
                        if (name == EmbeddedStrings.GetString(-1351974992))
                        {
                            result = true;
                        }
                        break;

                    case 'k':
                        if (name == EmbeddedStrings.GetString(-1351974952))
                        {
                            result = true;
                        }
                        break;

                    case 'r':
                        if (name == EmbeddedStrings.GetString(-1351974980))
                        {
                            result = true;
                        }
                        break;

                    case 't':
                        if (name == EmbeddedStrings.GetString(-1351974964))
                        {
                            result = true;
                        }
                        break;

                    case 'u':
                        if (name == EmbeddedStrings.GetString(-1351974976))
                        {
                            result = true;
                        }
                        break;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Translates the generic settings into a DocumentSerializerFacade and picks a file handler by
    /// settings type. It builds a header from the header/footer text when there is one, then
    /// serializes this workbook and copies the result into stream. DefaultLineStyle, PresetOptions
    /// and DocumentOptions get their own handlers. FallbackRecord and MarkupOptions reach the
    /// facade with a null handler.
    /// </summary>
    private void ExportDocument(System.IO.Stream stream, ServiceConfig settings)
    {
        DocumentSerializerFacade facade = new DocumentSerializerFacade();
        facade.SetStyle(ValueConverter.FloatToCode(settings.limits.GetScaling().Value));
        // Only the Custom style carries the raw scaling value, which is stored as the Y offset.
        if (facade.GetStyle() == OutputFormat2.Custom)
        {
            facade.SetOffsetY((double)settings.limits.GetScaling().Value);
        }
        if (settings.buffers.GetCulture() != null)
        {
            facade.SetCulture(settings.buffers.GetCulture());
        }
        facade.SetBorder(ValueConverter.IntToKind(settings.limits.GetOrientation().Value));
        // Replaces the orientation set from IntToKind: -1 becomes Landscape, 1 becomes Portrait
        // and anything else becomes Auto.
        if (settings.limits.GetOrientation().Value == -1) facade.SetBorder(CqFlag.Landscape);
        else if (settings.limits.GetOrientation().Value == 1) facade.SetBorder(CqFlag.Portrait);
        else facade.SetBorder(CqFlag.Auto);
        facade.SetPalette(PaperSize.Custom);

        // A negative width or height selects the default paper size. Otherwise the dimensions
        // follow orientation: Portrait maps width to the X offset and height to the scale, and any
        // other orientation swaps them. So 210 by 297 in Landscape gives X offset 297 and scale
        // 210.
        if (settings.limits.GetPageSize().Width < 0 || settings.limits.GetPageSize().Height < 0) facade.SetPalette(PaperSize.Default);
        else
        {
            facade.SetOffsetX((double)(facade.GetBorder() == CqFlag.Portrait ? settings.limits.GetPageSize().Width : settings.limits.GetPageSize().Height));
            facade.SetScale((double)(facade.GetBorder() == CqFlag.Portrait ? settings.limits.GetPageSize().Height : settings.limits.GetPageSize().Width));
        }
        facade.GetMargins().SetLeft((double)settings.limits.GetLeftMargin().Value);
        facade.GetMargins().SetTop((double)settings.limits.GetTopMargin().Value);
        facade.GetMargins().SetRight((double)settings.limits.GetRightMargin().Value);
        facade.GetMargins().SetBottom((double)settings.limits.GetBottomMargin().Value);
        facade.SetLevel(settings.timeoutMilliseconds);
        // The facade receives its own copy of the sheet indices, or an empty list when none are
        // set.
        if (settings.policies.Values != null)
        {
            facade.SetSelectedIndices(new List<int>(settings.policies.Values));
        }
        else
        {
            facade.SetSelectedIndices(new List<int>());
        }
        // A range whose key is already present replaces the earlier bounds, so the last range for
        // each key wins.
        foreach (CellRangeSet.CellRangeList.CellRange range in settings.policies.GetCells().entries)
        {
            if (facade.GetOverrides().ContainsKey(range.Value))
            {
                facade.GetOverrides().Remove(range.Value);
                facade.GetOverrides().Add(range.Value, new PageSetup2.CellBounds(range.FirstColumn, range.FirstRow, range.LastColumn, range.LastRow));
            }
            else
            {
                facade.GetOverrides().Add(range.Value, new PageSetup2.CellBounds(range.FirstColumn, range.FirstRow, range.LastColumn, range.LastRow));
            }
        }

        FileHandler handler = null;
        if (settings is DefaultLineStyle)
        {
            PdfSaveOptions pdfOptions = FileHandler.CreateTextHandler();
            // Permissions and encryption level are converted between enum types by name, through
            // ToString and Enum.Parse. Each source name therefore needs a member of the same name
            // in the target type, or Parse throws.
            pdfOptions.GetTextOptions().SetPermissions((DocumentPermissions)System.Enum.Parse(typeof(DocumentPermissions), settings.buffers.GetSecurity().GetPermissions().ToString()));
            pdfOptions.GetTextOptions().SetEncryptionLevel((EncryptionLevelKind)System.Enum.Parse(typeof(EncryptionLevelKind), settings.buffers.GetSecurity().GetEncryptionLevel().ToString()));
            pdfOptions.GetTextOptions().SetOwnerPassword(settings.buffers.GetSecurity().GetOwnerPassword());
            pdfOptions.GetTextOptions().SetUserPassword(settings.buffers.GetSecurity().GetUserPassword());

            // A version name that does not parse falls back to PDF_12 instead of failing the
            // export.
            try
            {
                pdfOptions.SetPdfVersion((PdfVersion)Enum.Parse(typeof(PdfVersion), settings.buffers.GetPdfVersion().ToString()));
            }
            catch
            {
                pdfOptions.SetPdfVersion(PdfVersion.PDF_12);
            }
            handler = pdfOptions;
        }
        else if (settings is PresetOptions)
        {
            handler = FileHandler.CreateRasterHandler();
        }
        else if (settings is DocumentOptions)
        {
            handler = FileHandler.CreateFallbackHandler();
        }

        DocumentModel.SetCurrentFile(licenseKey);
        DocumentModel document = new DocumentModel();
        ItemGroup2 header = null;
        // Splits the header text at the first occurrence of one marker into a left and a right
        // part, with a Page field between them. In each part, the first occurrence of a second
        // marker becomes a NumPages field. For text A, marker one, B, marker two, C, the paragraph
        // reads A, page number, B, page count, C.
        if (settings.limits.GetHeaderFooter().Text() != string.Empty)
        {
            header = new ItemGroup2(document, HeaderFooterSlot.Default);
            ControlNode control = new ControlNode(document);
            control.PrimaryLink().SetAlignment(HorizontalAlign.Left);
            CacheSettings createdFormat = new CacheSettings();
            createdFormat.SetAllTexts(settings.limits.GetHeaderFooter().GetFontName());
            createdFormat.SetInterval((double)settings.limits.GetHeaderFooter().GetFontSize());
            SkiaSharp.SKColor color = settings.limits.GetHeaderFooter().GetColor();
            createdFormat.SetDefaultMode(new Color(color.Alpha, color.Red, color.Green, color.Blue));
            CacheSettings format = createdFormat;
            string[] parts;
            if (settings.limits.GetHeaderFooter().Text().Contains(EmbeddedStrings.GetString(-1351975368)))
            {
                // The right part starts a fixed 6 characters after the first marker's index.
                parts = new string[]
                {
                    settings.limits.GetHeaderFooter().Text().Substring(0, settings.limits.GetHeaderFooter().Text().IndexOf(EmbeddedStrings.GetString(-1351975368))),
                    settings.limits.GetHeaderFooter().Text().Substring(settings.limits.GetHeaderFooter().Text().IndexOf(EmbeddedStrings.GetString(-1351975368)) + 6)
                };
            }
            else
            {
                parts = new string[]
                {
                    settings.limits.GetHeaderFooter().Text()
                };
            }
            if (parts[0].Contains(EmbeddedStrings.GetString(-1351975379)))
            {
                // The tail starts a fixed 10 characters after the second marker's index.
                string[] pieces = new string[]
                {
                    parts[0].Substring(0, parts[0].IndexOf(EmbeddedStrings.GetString(-1351975379))),
                    parts[0].Substring(parts[0].IndexOf(EmbeddedStrings.GetString(-1351975379)) + 10)
                };
                ((TreeNode2)control).Range().Start().InsertText(pieces[0], format.Clone());
                FieldNode pageCountField = new FieldNode(document, FieldType.NumPages);
                pageCountField.SetProperties(format.Clone());
                ((TreeNode2)control).Range().End().InsertRange(((TreeNode2)pageCountField).Range());
                ((TreeNode2)control).Range().End().InsertText(pieces[1], format.Clone());
            }
            else
            {
                ((TreeNode2)control).Range().Start().InsertText(parts[0], format.Clone());
            }
            if (parts.Length > 1)
            {
                FieldNode pageField = new FieldNode(document, FieldType.Page);
                pageField.SetProperties(format.Clone());
                ((TreeNode2)control).Range().End().InsertRange(((TreeNode2)pageField).Range());
                if (parts[1].Contains(EmbeddedStrings.GetString(-1351975379)))
                {
                    string[] pieces = new string[]
                    {
                        parts[1].Substring(0, parts[1].IndexOf(EmbeddedStrings.GetString(-1351975379))),
                        parts[1].Substring(parts[1].IndexOf(EmbeddedStrings.GetString(-1351975379)) + 10)
                    };
                    ((TreeNode2)control).Range().End().InsertText(pieces[0], format.Clone());
                    FieldNode pageCountField = new FieldNode(document, FieldType.NumPages);
                    pageCountField.SetProperties(format.Clone());
                    ((TreeNode2)control).Range().End().InsertRange(((TreeNode2)pageCountField).Range());
                    ((TreeNode2)control).Range().End().InsertText(pieces[1], format.Clone());
                }
                else
                {
                    ((TreeNode2)control).Range().End().InsertText(parts[1], format.Clone());
                }
            }
            header.Items().Add(control);
        }
        // SerializeDocument receives this workbook, the new document, the handler (null for some
        // settings types) and the header (null when the text is empty). Its stream is copied from
        // its current position into the output.
        facade.SerializeDocument(this, document, handler, header).CopyTo(stream);
    }

    /// <summary>
    /// Creates the collections and the row buffer, whose limit is ComputeLimit(5000) = 10000 by
    /// default. It also captures the license state from the static key at construction time.
    /// </summary>
    private void Initialize()
    {
        this.worksheets = new ColumnCollection2(this);
        this.rowBuffer = new TaskQueue(this, ComputeLimit(this.rowBufferLimit));
        this.stringTable = new EntryList();
        this.formatter = new NamedItemCollection(this);
        this.links = new List<TextStyle2>();
        this.extraParts = new List<LookupEntry>();
        this.licenseState = LicenseValidator.ValidateKey(licenseKey);
    }

    /// <summary>
    /// Clears everything a load replaces: sheets, row buffer, preserved streams, metadata, storage
    /// and shared-cache contents. It also closes any retained source stream. Formatter, links,
    /// extraParts, parseNumbers and the delimited-text flags are left as they are. PresetColors is
    /// static, so clearing it here affects every workbook.
    /// </summary>
    private void Reset()
    {
        this.worksheets = new ColumnCollection2(this);
        this.metadata = null;
        this.rowBuffer = new TaskQueue(this, ComputeLimit(this.rowBufferLimit));
        this.isLocked = false;
        this.extraStreamA = null;
        this.extraStreamB = null;
        this.preservedStorage = null;
        this.extraState = null;
        this.hasHeader = false;
        this.storage = new EmbeddedResourceLoader(new XmlSettingsSerializer());
        // Runs before a new archive or stream is stored, so the previous source stream is closed
        // first.
        this.CloseStream();
        this.stringTable = new EntryList();
        this.sharedCache.GetNames().Clear();
        this.sharedCache.GetProperties().Clear();
        XmlModelLoader.PresetColors.Clear();
    }

    /// <summary>
    /// Closes the retained source stream.
    /// </summary>
    internal void CloseStream()
    {
        if (this.sourceStream != null)
        {
            this.sourceStream.Close();
            this.sourceStream = null;
        }
    }

    /// <summary>
    /// Saves the workbook to the specified file in the binary format.
    /// </summary>
    /// <param name="path">The name of the file to write.</param>
    internal void SaveToFile(string path)
    {
        // FileMode.Create truncates an existing file, and the stream is disposed even if writing
        // fails.
        BiffWriter writer = new BiffWriter(this, path);
        using (var fs = new System.IO.FileStream(path, System.IO.FileMode.Create))
        {
            this.WriteBinary(fs, writer, path);
        }
    }

    /// <summary>
    /// Saves the workbook to the specified stream in the binary format.
    /// </summary>
    /// <param name="stream">The stream to save the workbook to.  It must be open and support writing.</param>
    internal void Save(System.IO.Stream stream)
    {
        BiffWriter writer = new BiffWriter(this, EmbeddedStrings.GetString(-1351912625));
        this.WriteBinary(stream, writer, EmbeddedStrings.GetString(-1351912625));
    }

    /// <summary>
    /// Lays out one compound file: the record stream from writer.Build, then the optional side
    /// streams, the two summary streams when the builder returns bytes, and the preserved storage
    /// subtree. Side streams are added by reference with their lengths, and their bytes are
    /// supplied by the GetStreamData callback.
    /// </summary>
    private void WriteBinary(System.IO.Stream stream, BiffWriter writer, string name)
    {
        SummaryStreamWriter summaryWriter = new SummaryStreamWriter(this.GetSharedCache());
        byte[] summary = summaryWriter.BuildSummaryInformation();
        byte[] documentSummary = summaryWriter.BuildDocumentSummaryInformation();
        RecordList records = writer.Build();
        using (CompoundFile file = new CompoundFile())
        {
            ContainerNode2 root = file.RootStorage();
            root.AddStream(EmbeddedStrings.GetString(-1351975334), BiffWriter.ToBytes(records));
            if (this.extraStreamA != null)
            {
                root.AddReference(EmbeddedStrings.GetString(-1351975347), this.extraStreamA.Length, new StreamDataProvider(this.GetStreamData));
            }
            if (this.extraStreamB != null)
            {
                root.AddReference(EmbeddedStrings.GetString(-1351975360), this.extraStreamB.Length, new StreamDataProvider(this.GetStreamData));
            }
            if (summary != null)
            {
                root.AddStream(EmbeddedStrings.GetString(-1351975309), summary);
            }
            if (documentSummary != null)
            {
                root.AddStream(EmbeddedStrings.GetString(-1351975271), documentSummary);
            }
            if (this.preservedStorage != null)
            {
                root.AddGroup(EmbeddedStrings.GetString(-1351975241)).AttachTo(this.preservedStorage, true);
            }
            file.Save(stream);
        }
    }

    /// <summary>
    /// Serves the bytes for the two streams WriteBinary registers by reference, matched by stream
    /// name. Any other name throws.
    /// </summary>
    private byte[] GetStreamData(ContentStream stream)
    {
        string name = ((StorageEntry)stream).Name();
        if (name == EmbeddedStrings.GetString(-1351975347))
        {
            return this.extraStreamA;
        }
        if (name == EmbeddedStrings.GetString(-1351975360))
        {
            return this.extraStreamB;
        }
        throw new System.Exception(EmbeddedStrings.GetString(-1351975202));
    }

    internal void WriteWithSeparator(System.IO.Stream stream, DelimiterKind kind)
    {
        this.WriteDelimited(stream, delimiters[(int)kind]);
    }

    /// <summary>
    /// The StreamWriter is not disposed, so the caller's stream stays open. The Flush at the end of
    /// WriteDelimitedCore pushes the buffered text into it. The encoding is StreamWriter's default,
    /// UTF-8.
    /// </summary>
    internal void WriteDelimited(System.IO.Stream stream, char delimiter)
    {
        System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(stream);
        this.WriteDelimitedCore(streamWriter, delimiter, EmbeddedStrings.GetString(-1351912625));
    }

    internal void WriteWithSeparatorText(System.IO.TextWriter writer, DelimiterKind kind)
    {
        this.WriteDelimitedText(writer, delimiters[(int)kind]);
    }

    internal void WriteDelimitedText(System.IO.TextWriter writer, char delimiter)
    {
        this.WriteDelimitedCore(writer, delimiter, EmbeddedStrings.GetString(-1351975179));
    }

    internal void WriteWithSeparatorPath(string path, DelimiterKind kind)
    {
        this.WriteDelimitedPath(path, delimiters[(int)kind]);
    }

    internal void WriteDelimitedPath(string path, char delimiter)
    {
        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(path))
        {
            this.WriteDelimitedCore(streamWriter, delimiter, path);
        }
    }

    /// <summary>
    /// Exports only the default worksheet, in two passes over the same cells. Pass 0 finds the
    /// extent: lastRow ends at the row count minus one, and lastColumn is the highest column
    /// holding a value outside the hidden part of a merge. Pass 1 writes lastRow + 1 lines of
    /// lastColumn + 1 fields each, padding rows with empty fields. Example with quoteAll off:
    /// values a at (0,0) and b at (1,2) give a,, and ,,b.
    /// </summary>
    private void WriteDelimitedCore(System.IO.TextWriter writer, char delimiter, string name)
    {
        // The character of the Delimiter, Quote and Newline.
        var specials = new char[]
        {
            delimiter,
            '"',
            '\n'
        };

        Worksheet sheet = this.GetWorksheets().GetDefaultColumn();
        int lastRow = -1;
        int lastColumn = -1;
        int rowCount = 0;
        for (int pass = 0; pass < 2; pass++)
        {
            if (pass == 0)
            {
                rowCount = sheet.GetRows().GetCount();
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
                    columnCount = sheet.GetRows()[row].AllocatedCells().GetCount();
                }
                else
                {
                    columnCount = lastColumn + 1;
                }

                for (int column = 0; column < columnCount; column++)
                {
                    Cell cell = sheet.GetSelection().GetCell(row, column);
                    object value = ((Renderer)cell).Font();
                    // A formula cell is evaluated in both passes unless its text equals a fixed
                    // string. The result is written back into the cell through DrawText and
                    // DrawObject. An evaluation error is swallowed, and the value read before
                    // evaluation is used.
                    if (cell.GetFormula() != null && cell.GetFormula().GetText() != EmbeddedStrings.GetString(-1352010006))
                    {
                        try
                        {
                            // ActiveCellKeys is static and is reset before each evaluation.
                            FormulaEvaluator.ActiveCellKeys = new List<string>();
                            value = new FormulaEvaluator(((Renderer)cell).Context(), cell.GetFormula().GetText(), row + 1, column + 1).Evaluate(-1, false);
                            cell.DrawText(null);
                            cell.DrawObject(value);
                        }
                        catch
                        {
                        }
                    }
                    if (value != null && !(value is System.DBNull))
                    {
                        CellRange merged = cell.GetMergedRange();
                        // Only the top-left cell of a merged range is written. The other cells of
                        // the range produce empty fields.
                        if (merged == null || (merged.FirstRow() == row && merged.FirstColumn() == column))
                        {
                            if (pass == 0)
                            {
                                if (column > lastColumn)
                                {
                                    lastColumn = column;
                                }
                            }
                            else
                            {
                                string text;
                                // Doubles are formatted with a fixed format string.
                                // TextPartCollection values and everything else use ToString.
                                if (value is double)
                                {
                                    text = ((double)value).ToString(EmbeddedStrings.GetString(-1351975200));
                                }
                                else if (value is TextPartCollection)
                                {
                                    text = (value as TextPartCollection).ToString();
                                }
                                else
                                {
                                    text = value.ToString();
                                }

                                // A field is quoted when quoteAll is set or when it contains the
                                // delimiter, a quote or a newline. The Replace calls rewrite
                                // characters inside it before the quotes are added.
                                if (this.quoteAll || text.IndexOfAny(specials) != -1)
                                {
                                    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(text);
                                    stringBuilder.Replace(EmbeddedStrings.GetString(-1352068081), EmbeddedStrings.GetString(-1351976680)).Replace(EmbeddedStrings.GetString(-1352016235), EmbeddedStrings.GetString(-1351971351));
                                    text = "\"" + stringBuilder.ToString() + "\"";
                                }
                                writer.Write(text);
                            }
                        }
                    }
                    // The delimiter goes only between fields, never after the last one.
                    if (pass == 1 && column + 1 < columnCount)
                    {
                        writer.Write(delimiter);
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
                    writer.WriteLine();
                }
            }
        }
        writer.Flush();
    }

    internal void SaveAsText(string path)
    {
        this.SaveWithOptions(path, null);
    }

    internal void SaveAsStream(System.IO.Stream stream)
    {
        this.SaveStreamWithOptions(stream, null);
    }

    /// <summary>
    /// Stream and archive are disposed in reverse order of creation, and both are disposed even
    /// when SavePackage throws.
    /// </summary>
    internal void SaveWithOptions(string path, OutputOptions options)
    {
        System.IO.Stream stream = new System.IO.FileStream(path, System.IO.FileMode.Create);
        try
        {
            ArchiveWriter archive = new PackageStorage(stream, System.IO.FileAccess.Write);
            try
            {
                this.SavePackage(archive, path, options);
            }
            finally { archive.Dispose(); }
        }
        finally { stream.Dispose(); }
    }

    internal void SaveStreamWithOptions(System.IO.Stream stream, OutputOptions options)
    {
        ArchiveWriter archive = new PackageStorage(stream, System.IO.FileAccess.Write);
        try
        {
            this.SavePackage(archive, EmbeddedStrings.GetString(-1351912625), options);
        }
        finally { archive.Dispose(); }
    }

    internal void SaveDefault(string path)
    {
        this.SaveAsOptions(path, null);
    }

    internal void SaveAsOptions(string path, OutputOptions options)
    {
        ArchiveWriter archive = new DirectoryArchive(path, System.IO.FileAccess.Write, new XmlSettingsSerializer());
        try
        {
            this.SavePackage(archive, path, options);
        }
        finally { archive.Dispose(); }
    }

    private void SavePackage(ArchiveWriter archive, string name, OutputOptions options)
    {
        new SpreadsheetWriter(archive, this, OutputOptions.ForFileName(options, name)).WriteDocument();
    }

    /// <summary>
    /// In KeepOpen mode the file stream outlives the call and becomes sourceStream, which
    /// CloseStream closes later. In the other modes it is closed in finally, even on failure.
    /// FileShare.ReadWrite lets the file be opened while another handle has it open for writing.
    /// </summary>
    internal void LoadFile(string path, LoadMode mode)
    {
        System.IO.Stream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite);
        try
        {
            this.LoadStreamCore(stream, path, mode);
        }
        finally
        {
            // Assigned after the load, whose Reset has already closed any earlier source stream,
            // so this stream is not closed at once.
            if (mode == LoadMode.KeepOpen)
            {
                this.sourceStream = stream;
            }
            else
            {
                stream.Close();
            }
        }
    }

    internal void LoadStream(System.IO.Stream stream, LoadMode mode)
    {
        if (stream == null)
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351976633));
        }
        this.LoadStreamCore(stream, EmbeddedStrings.GetString(-1351912625), mode);
    }

    /// <summary>
    /// In InMemory mode the whole stream is copied into memory first, from its start. The length is
    /// cast to int, so the stream must support Length and be under 2 GB.
    /// </summary>
    private void LoadStreamCore(System.IO.Stream stream, string name, LoadMode mode)
    {
        if (mode == LoadMode.InMemory)
        {
            int length = (int)stream.Length;
            byte[] array = new byte[length];
            stream.Position = 0;
            int total = 0;
            while (total < length)
            {
                // Read may return fewer bytes than asked, so the copy loops. A return of 0 ends
                // the copy early and leaves the rest of the array zero-filled.
                int count = stream.Read(array, total, length - total);
                if (count <= 0)
                {
                    break;
                }
                total += count;
            }
            stream = new System.IO.MemoryStream(array);
        }
        // LoadPackage decides whether this archive is kept or disposed.
        this.LoadPackage(new PackageStorage(stream, System.IO.FileAccess.Read), name, mode);
    }

    internal void LoadDirectory(string path, LoadMode mode)
    {
        if (!System.IO.Directory.Exists(path))
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351976608) + path + EmbeddedStrings.GetString(-1351978783));
        }
        // A directory cannot be copied into memory, so InMemory mode is refused.
        if (mode == LoadMode.InMemory)
        {
            throw new System.NotSupportedException();
        }
        this.LoadPackage(new DirectoryArchive(path, System.IO.FileAccess.Read, new XmlSettingsSerializer()), path, mode);
    }

    /// <summary>
    /// Reset runs inside the try, so the finally always settles ownership of archive. KeepOpen and
    /// InMemory keep it as storage, even if loading threw, and Normal disposes it. PackageLoader's
    /// third argument is true for every mode except Normal.
    /// </summary>
    private void LoadPackage(ArchiveWriter archive, string name, LoadMode mode)
    {
        try
        {
            this.Reset();
            new PackageLoader(archive, this, mode != LoadMode.Normal).LoadAll();
        }
        finally
        {
            if (mode == LoadMode.KeepOpen || mode == LoadMode.InMemory)
            {
                this.storage = archive;
            }
            else
            {
                archive.Dispose();
            }
        }
    }

    internal void LoadFileDefault(string path)
    {
        this.LoadFileWithFlags(path, ParseOptions.All);
    }

    /// <summary>
    /// Binary load. ReadCompoundFile pulls the record stream and, depending on the flags, the
    /// summary and side streams, and the file is closed before parsing. ReadMetadata and
    /// WorkbookReader then walk the same record list. The ReadSummary and PreserveStreams bits of
    /// options gate the optional parts.
    /// </summary>
    internal void LoadFileWithFlags(string path, ParseOptions options)
    {
        this.Reset();
        RecordList records = null;
        byte[] summary = null;
        byte[] documentSummary = null;
        using (System.IO.Stream stream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
        {
            records = Workbook.ReadCompoundFile(this, stream, (options & ParseOptions.ReadSummary) != 0, ref summary, ref documentSummary, (options & ParseOptions.PreserveStreams) != 0, ref this.extraStreamA, ref this.extraStreamB, ref this.preservedStorage, path);
        }
        PropertySetReader reader = new PropertySetReader(this.GetSharedCache());
        try
        {
            reader.ReadProperties(summary);
            reader.ReadProperties(documentSummary);
        }
        catch (Exception)
        {
            this.GetSharedCache().GetNames().Clear();
            this.GetSharedCache().GetProperties().Clear();
        }
        this.ReadMetadata(records);
        WorkbookReader workbookReader = new WorkbookReader(this, options, path);
        workbookReader.ReadRecords(records);
    }

    internal void LoadStreamDefault(System.IO.Stream stream)
    {
        this.LoadStreamWithFlags(stream, ParseOptions.All);
    }

    /// <summary>
    /// Same sequence as LoadFileWithFlags, but on a caller's stream, which is not closed here. A
    /// null stream throws ConfigException before anything is reset.
    /// </summary>
    internal void LoadStreamWithFlags(System.IO.Stream stream, ParseOptions options)
    {
        if (stream == null)
        {
            throw new ConfigException(EmbeddedStrings.GetString(-1351976633));
        }
        this.Reset();
        byte[] summary = null;
        byte[] documentSummary = null;
        RecordList records = Workbook.ReadCompoundFile(this, stream, (options & ParseOptions.ReadSummary) != 0, ref summary, ref documentSummary, (options & ParseOptions.PreserveStreams) != 0, ref this.extraStreamA, ref this.extraStreamB, ref this.preservedStorage, EmbeddedStrings.GetString(-1351912625));
        PropertySetReader reader = new PropertySetReader(this.GetSharedCache());
        try
        {
            reader.ReadProperties(summary);
            reader.ReadProperties(documentSummary);
        }
        catch (Exception)
        {
            this.GetSharedCache().GetNames().Clear();
            this.GetSharedCache().GetProperties().Clear();
        }
        this.ReadMetadata(records);
        WorkbookReader workbookReader = new WorkbookReader(this, options, EmbeddedStrings.GetString(-1351912625));
        workbookReader.ReadRecords(records);
    }

    /// <summary>
    /// Stops at the first record of type 235. If there is none, metadata keeps the null set by
    /// Reset.
    /// </summary>
    private void ReadMetadata(RecordList records)
    {
        IEnumerator enumerator = records.GetEnumerator();
        while (enumerator.MoveNext())
        {
            BiffRecord current = enumerator.Current as BiffRecord;
            if (current.RecordType() == 235)
            {
                DataChunkRecord chunk = (DataChunkRecord)current;
                this.metadata = chunk.children;
                return;
            }
        }
    }

    /// <summary>
    /// Walks only the root's direct entries. The workbook stream is accepted under either of two
    /// names, and if both exist, the one met last wins. Summary and side streams are copied out
    /// only when their flag is set. The preserved storage is kept only with preserveStreams, and
    /// VisitAll runs on it inside the using block, before the compound file is disposed. A file
    /// without a workbook stream throws.
    /// </summary>
    private static RecordList ReadCompoundFile(Workbook workbook, System.IO.Stream input, bool readSummary, ref byte[] summary, ref byte[] documentSummary, bool preserveStreams, ref byte[] extraA, ref byte[] extraB, ref ContainerNode2 storage, string name)
    {
        System.IO.MemoryStream memoryStream = null;
        using (CompoundFile file = new CompoundFile())
        {
            file.Load(input, true);
            foreach (StorageEntry entry in file.RootStorage())
            {
                ContentStream stream = entry as ContentStream;
                if (stream != null)
                {
                    string streamName = ((StorageEntry)stream).Name();
                    if (streamName == EmbeddedStrings.GetString(-1351975334) || streamName == EmbeddedStrings.GetString(-1351976568))
                    {
                        memoryStream = new System.IO.MemoryStream(stream.GetData());
                    }
                    else if (streamName == EmbeddedStrings.GetString(-1351975309))
                    {
                        if (readSummary)
                        {
                            summary = stream.GetData();
                        }
                    }
                    else if (streamName == EmbeddedStrings.GetString(-1351975271))
                    {
                        if (readSummary)
                        {
                            documentSummary = stream.GetData();
                        }
                    }
                    else if (streamName == EmbeddedStrings.GetString(-1351975347))
                    {
                        if (preserveStreams)
                        {
                            extraA = stream.GetData();
                        }
                    }
                    else if (streamName == EmbeddedStrings.GetString(-1351975360))
                    {
                        if (preserveStreams)
                        {
                            extraB = stream.GetData();
                        }
                    }
                }
                else
                {
                    ContainerNode2 container = entry as ContainerNode2;
                    if (((StorageEntry)container).Name() == EmbeddedStrings.GetString(-1351975241))
                    {
                        if (!preserveStreams)
                        {
                            continue;
                        }
                        storage = container;
                        storage.VisitAll();
                    }
                }
            }
        }
        if (memoryStream == null)
        {
            throw new System.Exception(EmbeddedStrings.GetString(-1351976517));
        }
        RecordList records = new RecordList();
        // UnicodeEncoding here is UTF-16 little-endian, which the BinaryReader applies to any
        // string reads made by the records.
        using (System.IO.BinaryReader binaryReader = new System.IO.BinaryReader(memoryStream, new System.Text.UnicodeEncoding()))
        {
            records.ReadAll(binaryReader, new Binding2(workbook, name, Target.Default));
        }
        memoryStream.Close();
        return records;
    }

    internal void LoadSeparated(System.IO.Stream stream, DelimiterKind kind)
    {
        this.LoadDelimited(stream, delimiters[(int)kind]);
    }

    internal void LoadDelimited(System.IO.Stream stream, char delimiter)
    {
        using (System.IO.StreamReader streamReader = new System.IO.StreamReader(stream))
        {
            this.ReadDelimitedCore(streamReader, delimiter, EmbeddedStrings.GetString(-1351912625));
        }
    }

    internal void ReadSeparated(System.IO.StreamReader reader, DelimiterKind kind)
    {
        this.ReadDelimited(reader, delimiters[(int)kind]);
    }

    internal void ReadDelimited(System.IO.StreamReader reader, char delimiter)
    {
        this.ReadDelimitedCore(reader, delimiter, EmbeddedStrings.GetString(-1351976935));
    }

    internal void LoadSeparatedPath(string path, DelimiterKind kind)
    {
        this.LoadDelimitedPath(path, delimiters[(int)kind]);
    }

    /// <summary>
    /// A delimiter of '+' asks for detection. DetectDelimiter rewinds the file stream to its start,
    /// so the StreamReader below reads from the first byte. It returns '\0' when no candidate
    /// occurs.
    /// </summary>
    internal void LoadDelimitedPath(string path, char delimiter)
    {
        using (System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.ReadWrite))
        {
            if (delimiter == '+')
            {
                delimiter = Workbook.DetectDelimiter(fileStream);
            }
            using (System.IO.StreamReader streamReader = new System.IO.StreamReader(fileStream))
            {
                this.ReadDelimitedCore(streamReader, delimiter, path);
            }
        }
    }

    /// <summary>
    /// Replaces all sheets with one new sheet and fills it row by row from ReadFields, so field i
    /// of record r lands in cell (r, i). Empty fields leave their cell unset, and with parseNumbers
    /// on, ParseValue converts the text.
    /// </summary>
    private void ReadDelimitedCore(System.IO.StreamReader reader, char delimiter, string name)
    {
        this.Reset();
        int column;
        int row;
        string[] fields;
        row = 0;
        Worksheet sheet = this.worksheets.AddSheet(EmbeddedStrings.GetString(-1351976956));
        while (this.ReadFields(reader, delimiter, out fields))
        {
            for (column = 0; column < fields.Length; column++)
            {
                if (fields[column].Length > 0)
                {
                    object value;
                    if (this.parseNumbers)
                    {
                        value = Workbook.ParseValue(fields[column]);
                    }
                    else
                    {
                        value = fields[column];
                    }
                    sheet.GetSelection().GetCell(row, column).DrawObject(value);
                }
            }
            row++;
        }
    }

    /// <summary>
    /// Splits one record into fields with a small state machine. A quote opens quoted mode only
    /// when the last non-whitespace character was the delimiter, and lastChar starts as the
    /// delimiter so this also holds at line start. Inside quotes, a doubled quote adds one quote
    /// and a single quote ends quoted mode. Example: a,"b,c",d gives a, then b,c, then d.
    /// </summary>
    private bool ReadFields(System.IO.StreamReader reader, char delimiter, out string[] fields)
    {
        System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        bool unquoted = true;
        char lastChar = delimiter;
        bool hasLine = true;
        char value;
        string prefix = null;
        string line;

        // Iterate through the line
        do
        {
            line = reader.ReadLine();
            if (line == null)
            {
                hasLine = false;
                break;
            }
            line = prefix + line;

            for (int index = 0; index < line.Length; index++)
            {
                value = line[index];
                if (unquoted)
                {
                    // Unquoted field
                    if (value == delimiter)
                    {
                        arrayList.Add(stringBuilder.ToString());
                        stringBuilder = new System.Text.StringBuilder();
                        lastChar = value;
                    }
                    else
                    {
                        // Quotes elsewhere in an unquoted field are kept as literal characters.
                        // Text after a closing quote is appended to the same field.
                        if (value == '"' && lastChar == delimiter)
                        {
                            unquoted = false;
                            lastChar = value;
                        }
                        else
                        {
                            stringBuilder.Append(value);
                            if (!char.IsWhiteSpace(value))
                            {
                                lastChar = value;
                            }
                        }
                    }
                }
                else
                {
                    if (value == '"')
                    {
                        if (index + 1 < line.Length && line[index + 1] == '"')
                        {
                            stringBuilder.Append('"');
                            index++;
                        }
                        else
                        {
                            unquoted = true;
                        }
                    }
                    else
                    {
                        stringBuilder.Append(value);
                    }
                }
            }
            // When a quoted field runs past the line end, the next line is prefixed with a fixed
            // string and scanned in the same state, so the field spans lines. With multilineFields
            // off, an unclosed quote simply ends at the line end.
            prefix = EmbeddedStrings.GetString(-1352016235);
        }
        // if there's a dangling quote, it means the delimited field contains a linefeed. continue loop.
        while (this.multilineFields && !unquoted);
        // Add the last field
        arrayList.Add(stringBuilder.ToString());
        // Returns false once ReadLine gives null. If that happens inside a multi-line quoted
        // field, the fields gathered so far come back with false, and ReadDelimitedCore does not
        // store them.
        fields = (string[])arrayList.ToArray(typeof(string));
        return hasLine;
    }

    /// <summary>
    /// Tries a culture-aware double parse that allows signs, exponents, surrounding whitespace and
    /// group separators. Under en-US, " 1,234.5 " becomes 1234.5 and "1e3" becomes 1000. Text that
    /// does not parse, such as 12abc, is returned unchanged as a string.
    /// </summary>
    private static object ParseValue(string text)
    {
        double result;
        System.Globalization.NumberStyles number = 
            System.Globalization.NumberStyles.AllowLeadingWhite | 
            System.Globalization.NumberStyles.AllowTrailingWhite | 
            System.Globalization.NumberStyles.AllowLeadingSign | 
            System.Globalization.NumberStyles.AllowDecimalPoint | 
            System.Globalization.NumberStyles.AllowThousands | 
            System.Globalization.NumberStyles.AllowExponent;
        if (double.TryParse(text, number, System.Globalization.CultureInfo.CurrentCulture, out result))
        {
            return result;
        }
        return text;
    }

    public NamedItemCollection GetFormatter()
    {
        return this.formatter;
    }

    public void SetFormatter(NamedItemCollection value)
    {
        this.formatter = value;
    }

    public ColumnCollection2 GetWorksheets()
    {
        return this.worksheets;
    }

    internal static void CheckValueType(object value)
    {
        if (!Cell.IsSupportedType(value))
        {
            throw new System.NotSupportedException(EmbeddedStrings.GetString(-1351976903) + value.GetType().Name + EmbeddedStrings.GetString(-1351976915));
        }
    }

    internal Listener GetListener()
    {
        return this.listener;
    }

    internal void SetListener(Listener value)
    {
        this.listener = value;
    }

    public bool GetIsLocked()
    {
        return this.isLocked;
    }

    public void SetIsLocked(bool value)
    {
        this.isLocked = value;
    }

    internal int GetRowBufferLimit()
    {
        return this.rowBufferLimit;
    }

    /// <summary>
    /// Values below 5 throw. The buffer limit becomes ComputeLimit(value): 100 gives 200, and 30000
    /// gives 50000 because of the cap.
    /// </summary>
    internal void SetRowBufferLimit(int value)
    {
        if (value < 5)
        {
            throw new System.ArgumentOutOfRangeException(EmbeddedStrings.GetString(-1351976878), value, EmbeddedStrings.GetString(-1351976887));
        }
        this.rowBufferLimit = value;
        this.rowBuffer.Limit = ComputeLimit(value);
    }

    internal bool GetHasHeader()
    {
        return this.hasHeader;
    }

    internal void SetHasHeader(bool value)
    {
        this.hasHeader = value;
    }

    public string GetSheetTitle()
    {
        return this.sheetTitle;
    }

    public void SetSheetTitle(string value)
    {
        // Also renames the font of the row buffer's current entry.
        this.sheetTitle = value;
        ((XfEntry)this.rowBuffer.GetCurrent()).font.name = value;
    }

    public double GetZoom()
    {
        return (double)this.zoomScale / (double)20;
    }

    /// <summary>
    /// Stores twentieths, truncated toward zero: 12 gives 240 and reads back as 12, while 10.06
    /// gives 201 and reads back as 10.05. The same number is written as the current entry's font
    /// height.
    /// </summary>
    public void SetZoom(double value)
    {
        this.zoomScale = (int)(value * (double)20);
        ((XfEntry)this.rowBuffer.GetCurrent()).font.height = (int)(value * (double)20);
    }

    internal bool GetAutoCalculate()
    {
        return this.autoCalculate;
    }

    internal void SetAutoCalculate(bool value)
    {
        this.autoCalculate = value;
    }

    internal MetadataBag GetSharedCache()
    {
        return this.sharedCache;
    }

    internal static System.DateTime GetBaseDate(bool use1904)
    {
        if (use1904)
        {
            return new System.DateTime(1904, 1, 3);
        }
        return new System.DateTime(1900, 1, 1);
    }

    /// <summary>
    /// Multiplies in long, so large row and column counts cannot overflow. With the default limit
    /// of 5000, 100 rows by 50 columns pass, while 100 by 60 (6000 cells) throws.
    /// </summary>
    internal void CheckCellLimit(int rows, int columns)
    {
        long count = (long)rows * (long)columns;
        long limit = (long)this.rowBufferLimit;
        if (count > limit)
        {
            throw new System.InvalidOperationException(EmbeddedStrings.GetString(-1351976819) + count.ToString() + EmbeddedStrings.GetString(-1351976787) + limit.ToString() + EmbeddedStrings.GetString(-1351976736));
        }
    }

    internal TaskQueue GetRowBuffer()
    {
        return this.rowBuffer;
    }

    /// <summary>
    /// Does nothing when the other workbook has no extra state. Otherwise this workbook's index is
    /// created on first use and merged by name.
    /// </summary>
    internal void MergeExtraState(Workbook other)
    {
        ReferenceIndex index = other.extraState;
        if (index == null)
        {
            return;
        }
        if (this.extraState == null)
        {
            this.extraState = new ReferenceIndex();
        }
        this.extraState.MergeByName(index, EmbeddedStrings.GetString(-1351976092));
    }

    /// <summary>
    /// Twice the cell budget, capped at 50000: the default 5000 gives 10000.
    /// </summary>
    private static int ComputeLimit(int value)
    {
        return Math.Min(2 * value, 50000);
    }

    /// <summary>
    /// Builds the arguments and raises the changed handler with a null sender when both a workbook
    /// and a handler exist. The args are returned either way, so a caller without a workbook still
    /// gets them.
    /// </summary>
    internal static NotificationArgs Notify(Workbook workbook, string message, Target target, string detail)
    {
        NotificationArgs args = new NotificationArgs(message, target, detail);
        if (workbook != null)
        {
            if (workbook.changedHandler != null)
            {
                workbook.changedHandler(null, args);
            }
        }
        return args;
    }

    /// <summary>
    /// Both XML writers export only the used range of the default worksheet.
    /// </summary>
    internal void WriteFileOptions(string path, XmlTemplateMap map, bool flag)
    {
        CellRange.WriteXmlFile(this.GetWorksheets().GetDefaultColumn().GetUsedRange(false), path, map, flag);
    }

    internal void WriteXmlOptions(System.Xml.XmlTextWriter writer, XmlTemplateMap map, bool flag)
    {
        CellRange.WriteXml(this.GetWorksheets().GetDefaultColumn().GetUsedRange(false), writer, map, flag);
    }

    internal EntryList GetStringTable()
    {
        return this.stringTable;
    }

    /// <summary>
    /// Samples up to 5 lines for comma, semicolon or tab. The StreamReader is not disposed, so the
    /// file stream stays open for the caller.
    /// </summary>
    internal static char DetectDelimiter(System.IO.Stream stream)
    {
        return Workbook.DetectDelimiter(new System.IO.StreamReader(stream), 5, new char[]
        {
            ',',
            ';',
            '\t'
        });
    }

    /// <summary>
    /// Counts candidate characters outside double quotes in the first lineCount lines. inQuotes
    /// carries across lines, so a quoted field with a line break is skipped as well. Ties go to the
    /// earlier candidate, and '\0' comes back when no candidate was seen. Example: lines a;b;c and
    /// 1,2;3 count one comma and three semicolons, so ';' wins.
    /// </summary>
    internal static char DetectDelimiter(System.IO.StreamReader reader, int lineCount, char[] candidates)
    {
        int[] counts = new int[candidates.Length];
        bool inQuotes = false;
        for (int i = 0; i < lineCount; i++)
        {
            string text;
            if ((text = reader.ReadLine()) == null)
            {
                break;
            }
            for (int j = 0; j < text.Length; j++)
            {
                if (text[j] == '"')
                {
                    inQuotes = !inQuotes;
                }
                else
                {
                    if (!inQuotes)
                    {
                        for (int k = 0; k < counts.Length; k++)
                        {
                            if (text[j] == candidates[k])
                            {
                                counts[k]++;
                                break;
                            }
                        }
                    }
                }
            }
        }
        // Rewinds only seekable streams. On other streams, the sampled lines stay consumed.
        if (reader.BaseStream.CanSeek)
        {
            reader.BaseStream.Seek(0L, System.IO.SeekOrigin.Begin);
        }
        int best = 0;
        for (int j = 1; j < counts.Length; j++)
        {
            if (counts[j] > counts[best])
            {
                best = j;
            }
        }
        if (counts[best] == 0)
        {
            return '\0';
        }
        return candidates[best];
    }
}
