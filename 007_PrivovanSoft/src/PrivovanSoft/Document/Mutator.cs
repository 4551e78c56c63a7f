/// <summary>
/// Declares the shared vocabulary for the document and DOM layers: numbered enums for document
/// fields, built-in properties, fonts, GDI-style text alignment, page setup, borders and selection,
/// plus small interfaces whose DomName attributes give the script names they expose. Parsing,
/// formatting, loading and async execution appear only as contracts. Values such as flag bits and
/// aliased alignment codes are meant to be combined or compared as raw integers.
/// </summary>
internal enum FieldType : int
{
    /// <summary>
    /// Zero is the default of an uninitialised FieldType, so unrecognised or unset fields read as
    /// Unknown.
    /// </summary>
    Unknown = 0,
    Complex = 1,
    CreateDate = 2,
    Date = 3,
    EditTime = 4,
    PrintDate = 5,
    SaveDate = 6,
    Time = 7,
    Compare = 8,
    DocVariable = 9,
    GoToButton = 10,
    If = 11,
    MacroButton = 12,
    Print = 13,
    Author = 14,
    Comments = 15,
    DocProperty = 16,
    FileName = 17,
    FileSize = 18,
    Info = 19,
    Keywords = 20,
    LastSavedBy = 21,
    NumChars = 22,
    NumPages = 23,
    NumWords = 24,
    Subject = 25,
    Template = 26,
    Title = 27,
    Formula = 28,
    Advance = 29,
    Eq = 30,
    Symbol = 31,
    Index = 32,
    RD = 33,
    TA = 34,
    TC = 35,
    TOA = 36,
    TOC = 37,
    XE = 38,
    AutoText = 39,
    AutoTextList = 40,
    Bibliography = 41,
    Citation = 42,
    Hyperlink = 43,
    IncludePicture = 44,
    IncludeText = 45,
    Link = 46,
    NoteRef = 47,
    PageRef = 48,
    Quote = 49,
    Ref = 50,
    StyleRef = 51,
    AddressBlock = 52,
    Ask = 53,
    Database = 54,
    FillIn = 55,
    GreetingLine = 56,
    MergeField = 57,
    MergeRec = 58,
    MergeSeq = 59,
    Next = 60,
    NextIf = 61,
    Set = 62,
    SkipIf = 63,
    AutoNum = 64,
    AutoNumLgl = 65,
    AutoNumOut = 66,
    BarCode = 67,
    ListNum = 68,
    Page = 69,
    RevNum = 70,
    Section = 71,
    SectionPages = 72,
    Seq = 73,
    Shape = 74,
    UserAddress = 75,
    UserInitials = 76,
    UserName = 77,
    FormCheckBox = 78,
    FormDropDown = 79,
    FormText = 80,
    DisplayBarcode = 81,
}
/// <summary>
/// DomName attributes map the members to the script names "length" and "item"; the indexer is
/// read-only.
/// </summary>
[DomNameAttribute("TouchList")]
internal interface ITouchList
{
    [DomNameAttribute("length")]
    int Length
    {
        get;
    }
    [TargetAttribute((TargetHandle)1)]
    [DomNameAttribute("item")]
    Nw this[int index]
    {
        get;
    }
}
/// <summary>
/// IsMatch tests a parsed URI against this source, and the two getters return its text and its
/// alternative text.
/// </summary>
internal interface ITextSource2 : IWritable
{
    bool IsMatch(ParsedUri uri);
    string GetText();
    string GetAltText();
}
[DomNameAttribute("NavigatorOnLine")]
[TypeMarkerAttribute]
internal interface INavigatorOnLine
{
    [DomNameAttribute("onLine")]
    bool IsOnLine
    {
        get;
    }
}
/// <summary>
/// Each method renders a different kind of node as a string. The two methods taking an IMeasurable
/// also take a flag that callers pass through.
/// </summary>
internal interface IElementFormatter
{
    string FormatColor(TextNode2 node);
    string FormatValue(TextNode2 node);
    string FormatBorder(ProcessingNode node);
    string FormatSpacing(IElementName name);
    string FormatAlignment(DocumentTypeNode node);
    string FormatElement(IMeasurable element, bool flag);
    string FormatElementText(IMeasurable element, bool flag);
}
/// <summary>
/// Returns raw bytes looked up by name.
/// </summary>
[DomNameAttribute("RenderingContext")]
internal interface IRenderingContext
{
    byte[] ReadBytes(string name);
}
/// <summary>
/// Flags stored in 16 bits and combined with OR. No member uses bit 256.
/// </summary>
[System.Flags]
internal enum PageSetupFlags : ushort
{
    PrintPagesInRows = 1,
    Portrait = 2,
    SomeNotInitialised = 4,
    PrintBlackWhite = 8,
    DraftQuality = 16,
    PrintCellNotes = 32,
    PaperOrientationInvalid = 64,
    UseStartPageNumber = 128,
    PrintNotesSheetEnd = 512,
    /// <summary>
    /// 3072 is 1024 plus 2048, so this is a two-bit field rather than a single flag; mask with it
    /// before comparing.
    /// </summary>
    PrintErrorOptions = 3072,
}
/// <summary>
/// TryGetValue2 follows the try pattern, returning success and giving the value through the out
/// parameter. Parse returns another parser.
/// </summary>
internal interface IValueParser
{
    bool TryGetValue2(string text, out object value);
    IValueParser Parse(string text);
}
/// <summary>
/// Values run from 1 to 9 with Normal in the middle at 5. There is no zero member, so
/// default(FontStretch) matches no name.
/// </summary>
internal enum FontStretch : int
{
    UltraCondensed = 1,
    ExtraCondensed = 2,
    Condensed = 3,
    SemiCondensed = 4,
    Normal = 5,
    SemiExpanded = 6,
    Expanded = 7,
    ExtraExpanded = 8,
    UltraExpanded = 9,
}
/// <summary>
/// These names and values follow the Windows GDI text-alignment constants, and the parts are
/// combined with OR. For example, TA_CENTER with TA_BASELINE gives 6 plus 24, which is 30. Several
/// names share a value (0 is TA_NOUPDATECP, TA_LEFT, TA_TOP, VTA_RIGHT and VTA_TOP), so ToString on
/// such a value may print any of them.
/// </summary>
internal enum TextAlignment : int
{
    TA_NOUPDATECP = 0,
    TA_UPDATECP = 1,
    TA_LEFT = 0,
    TA_RIGHT = 2,
    TA_CENTER = 6,
    TA_TOP = 0,
    TA_BOTTOM = 8,
    TA_BASELINE = 24,
    TA_RTLREADING = 256,
    /// <summary>
    /// The vertical-text names reuse the horizontal bits: VTA_LEFT equals TA_BOTTOM (8), VTA_BOTTOM
    /// equals TA_RIGHT (2) and VTA_CENTER equals TA_CENTER (6).
    /// </summary>
    VTA_BASELINE = 24,
    VTA_LEFT = 8,
    VTA_RIGHT = 0,
    VTA_CENTER = 6,
    VTA_BOTTOM = 2,
    VTA_TOP = 0,
}
/// <summary>
/// Font rendering quality codes 0 to 5, in the GDI LOGFONT numbering.
/// </summary>
internal enum FontQuality : int
{
    DEFAULT_QUALITY = 0,
    DRAFT_QUALITY = 1,
    PROOF_QUALITY = 2,
    NONANTIALIASED_QUALITY = 3,
    ANTIALIASED_QUALITY = 4,
    CLEARTYPE_QUALITY = 5,
}
/// <summary>
/// None is listed last but is 0, so it is the default value.
/// </summary>
internal enum SelectionScope : byte
{
    Rows = 1,
    Cols = 2,
    Groups = 3,
    All = 4,
    None = 0,
}
/// <summary>
/// Each navigation method returns a CompletionOption; the script names come from the DomName
/// attributes.
/// </summary>
[DomNameAttribute("TreeWalker")]
internal interface ITreeWalker
{
    [DomNameAttribute("nextNode")]
    CompletionOption NextNode();
    [DomNameAttribute("previousNode")]
    CompletionOption PreviousNode();
    [DomNameAttribute("parentNode")]
    CompletionOption ParentNode();
    [DomNameAttribute("firstChild")]
    CompletionOption FirstChild();
    [DomNameAttribute("lastChild")]
    CompletionOption LastChild();
    [DomNameAttribute("previousSibling")]
    CompletionOption PreviousSibling();
    [DomNameAttribute("nextSibling")]
    CompletionOption NextSibling();
}
internal delegate void NodeEventHandler(object sender, DomEvent e);
internal interface IDocumentVisitor
{
    void Accept(ReaderContext context);
}
internal delegate bool StringMatcher(string first, string second);
/// <summary>
/// The NS variants identify an item by namespace URI plus local name instead of a single name.
/// </summary>
[DomNameAttribute("NamedNodeMap")]
internal interface INamedNodeMap : System.Collections.Generic.IEnumerable<EntryItem>, System.Collections.IEnumerable
{
    [DomNameAttribute("getNamedItem")]
    EntryItem GetNamedItem(string name);
    [DomNameAttribute("setNamedItem")]
    EntryItem SetNamedItem(EntryItem item);
    [DomNameAttribute("removeNamedItem")]
    EntryItem RemoveNamedItem(string name);
    [DomNameAttribute("getNamedItemNS")]
    EntryItem GetNamedItemNS(string namespaceUri, string localName);
    [DomNameAttribute("setNamedItemNS")]
    EntryItem SetNamedItemNS(EntryItem item);
    [DomNameAttribute("removeNamedItemNS")]
    EntryItem RemoveNamedItemNS(string namespaceUri, string localName);
}
internal enum LineCap : int
{
    Butt = 0,
    Round = 1,
    Square = 2,
}
/// <summary>
/// Numbering starts at 1, so a zero value matches no member.
/// </summary>
internal enum ImageDither : int
{
    BILEVEL = 1,
    HALFTONE = 2,
    ERRORDIFFUSE = 3,
}
/// <summary>
/// RunAsync passes a CancellationToken to the action and returns a CancelHandler for that run.
/// </summary>
internal interface IAsyncRunner
{
    CancelHandler RunAsync(System.Action<System.Threading.CancellationToken> action, CancelSettings settings);
    void Initialize();
    void Reset();
}
/// <summary>
/// Offers one synchronous stream load plus three asynchronous loads from a path, a stream or an
/// existing context, each honouring a CancellationToken.
/// </summary>
internal interface IDocumentLoader : ISheetHandler, EventTarget
{
    Context2 Load(System.IO.Stream stream);
    System.Threading.Tasks.Task<Context2> LoadFromPathAsync(string path, System.Threading.CancellationToken cancellationToken);
    System.Threading.Tasks.Task<Context2> LoadFromStreamAsync(System.IO.Stream stream, System.Threading.CancellationToken cancellationToken);
    System.Threading.Tasks.Task<Context2> LoadFromDocumentAsync(Context2 context, System.Threading.CancellationToken cancellationToken);
}
/// <summary>
/// GetStart and GetEnd take an index into the range list.
/// </summary>
[DomNameAttribute("TimeRanges")]
internal interface ITimeRanges
{
    [DomNameAttribute("length")]
    int Length
    {
        get;
    }
    [DomNameAttribute("start")]
    double GetStart(int index);
    [DomNameAttribute("end")]
    double GetEnd(int index);
}
/// <summary>
/// Yes is 0, so a zero or default value means Yes; casting to or from bool would invert the
/// meaning.
/// </summary>
internal enum YesNo : byte
{
    Yes = 0,
    No = 1,
}
/// <summary>
/// Four cell edges plus two diagonals, numbered 0 to 5.
/// </summary>
internal enum BorderSide2 : int
{
    Top = 0,
    Bottom = 1,
    Left = 2,
    Right = 3,
    DiagonalUp = 4,
    DiagonalDown = 5,
}
/// <summary>
/// A third value, Inherited (2), sits beside false and true, so this cannot be treated as a bool.
/// </summary>
internal enum TriState2 : byte
{
    False = 0,
    True = 1,
    Inherited = 2,
}
/// <summary>
/// Resolves an element from a document by prefix, name and flags, with the constraints tying the
/// document and element types to IDocument and IMeasurable.
/// </summary>
internal interface IPropertyResolver<TDocument, TElement> where TDocument : IDocument where TElement : IMeasurable
{
    TElement Resolve(TDocument document, string prefix, string name, ElementFlags2 flags);
}
/// <summary>
/// The indexer returns a plain string, while enumeration yields TextItem2 values.
/// </summary>
[DomNameAttribute("MediaList")]
internal interface IMediaList : System.Collections.Generic.IEnumerable<TextItem2>, System.Collections.IEnumerable, IWritable
{
    [TargetAttribute((TargetHandle)1)]
    [DomNameAttribute("item")]
    string this[int index]
    {
        get;
    }
    [DomNameAttribute("appendMedium")]
    void AppendMedium(string medium);
    [DomNameAttribute("removeMedium")]
    void RemoveMedium(string medium);
}
/// <summary>
/// Converts render options into a 4x4 transform matrix.
/// </summary>
internal interface IStyleConverter : IAxisLike, INode
{
    Matrix4x4 Convert(IRenderOptions options);
}
namespace PrivovanSoft.Document
{
    /// <summary>
    /// Contiguous values from 0 to 20, so a property can index an array of 21 slots.
    /// </summary>
    internal enum BuiltInDocumentProperty : int
    {
        Title = 0,
        Author = 1,
        Subject = 2,
        Comments = 3,
        DateContentCreated = 4,
        DateLastSaved = 5,
        Category = 6,
        Status = 7,
        Keywords = 8,
        LastSavedBy = 9,
        Manager = 10,
        Company = 11,
        HyperlinkBase = 12,
        Pages = 13,
        Words = 14,
        Characters = 15,
        CharactersWithSpaces = 16,
        Lines = 17,
        Paragraphs = 18,
        Creator = 19,
        Producer = 20,
    }
}
