/// <summary>
/// Declares only types, with no method bodies. Integer-backed enums name numeric codes for page fit
/// modes, TIFF and bitmap fields, Windows pen, brush and text drawing options, workbook stream
/// records, Excel cell formatting and PDF output settings. Interfaces, three delegates and one
/// struct set the contracts for loading, rendering, serializing and element access. Nothing here
/// holds state or runs, so no call order arises within the file. Many interface members carry a P
/// attribute whose string is a camelCase form of the member name, and several enums are bit masks
/// whose members combine with bitwise OR.
/// </summary>
internal enum DestinationFitMode : int {
    LeftTopZoom = 0,
    FitPage = 1,
    FitPageHorizontal = 2,
    FitPageVertical = 3,
    FitRectangle = 4,
    FitContent = 5,
    FitContentHorizontal = 6,
    FitContentVertical = 7,
}
/// <summary>
/// IFileSourceFactory.OpenFile and IDocumentLoader.OpenDocument both return this interface, so an
/// opened source is used through Matches and Apply.
/// </summary>
internal interface IStyleResolver {
    bool Matches(G0 first, G0 second);
    void Apply(h2 target);
}
/// <summary>
/// The sizes tuple carries two separate int-to-double dictionaries in Item1 and Item2, passed
/// beside the sheet, the render context and the cell range.
/// </summary>
internal interface IPageRenderer {
    void Render(SheetData sheet, gc context, CellRange range, System.Tuple<System.Collections.Generic.Dictionary<int, double>, System.Collections.Generic.Dictionary<int, double>> sizes);
}
internal interface IAttributeMatcher {
    bool Accept(Workbook workbook, Document2 document, wu options);
}
/// <summary>
/// The seven events all use ElementEventHandler, so one handler method taking (object, n) can
/// subscribe to any of them.
/// </summary>
[P("ApplicationCache")]
internal interface IApplicationCache : h {
    [P("update")]
    void Update();
    [P("abort")]
    void Abort();
    [P("swapCache")]
    void SwapCache();
    [P("onerror")]
    event ElementEventHandler Error;
    [P("onnoupdate")]
    event ElementEventHandler NoUpdate;
    [P("ondownloading")]
    event ElementEventHandler Downloading;
    [P("onprogress")]
    event ElementEventHandler Progress;
    [P("onupdateready")]
    event ElementEventHandler UpdateReady;
    [P("oncached")]
    event ElementEventHandler Cached;
    [P("onobsolete")]
    event ElementEventHandler Obsolete;
}
internal interface IRecordSource {
    System.Collections.Generic.IEnumerable<u7> GetItems();
}
internal interface IBlockVisitor {
    void Visit(RenderOptions options);
}
internal interface IFlushable {
    void Flush();
}
/// <summary>
/// Deriving from ICancelable means every producer also exposes IsCancellationRequested, which a
/// caller can poll while awaiting the Task from RunAsync.
/// </summary>
internal interface IAsyncProducer<TResult> : ICancelable {
    System.Threading.Tasks.Task<TResult> RunAsync();
}
internal interface IPartProvider {
    hE CreatePart();
}
/// <summary>
/// Members combine by OR: ENCODING2D | FILLBITS is 1 + 4 = 5.
/// </summary>
[System.FlagsAttribute]
internal enum ValueTable : int {
    /// <summary>
    /// -1 has every bit set, so (value &amp; FILLBITS) != 0 and HasFlag(FILLBITS) are both true for
    /// UNKNOWN; test for UNKNOWN before testing single bits.
    /// </summary>
    UNKNOWN = -1,
    ENCODING2D = 1,
    UNCOMPRESSED = 2,
    FILLBITS = 4,
}
/// <summary>
/// Exists answers synchronously from a path alone, while LoadAsync returns a Task with no result
/// value and can be stopped through the cancellation token.
/// </summary>
internal interface IStreamLoader {
    bool Exists(string path);
    System.Threading.Tasks.Task LoadAsync(SP source, pE target, System.Threading.CancellationToken cancellationToken);
}
internal enum OfficeBlipType : int {
    Error = 0,
    Unknown = 1,
    Emf = 2,
    Wmf = 3,
    Mac = 4,
    Jpeg = 5,
    Png = 6,
    Dib = 7,
    /// <summary>
    /// The named kinds run 0 through 7. The two client members mark the bounds 32 and 255, and
    /// values 8 through 31 have no member.
    /// </summary>
    msoblipFirstClient = 32,
    msoblipLastClient = 255,
}
internal interface IRecordWriter {
    void Write(yZ record);
}
/// <summary>
/// None is 0, so a field that has not been set reads as no encryption.
/// </summary>
internal enum ZipEncryptionMethod : int {
    None = 0,
    PkzipWeak = 1,
    WinZipAes128 = 2,
    WinZipAes256 = 3,
}
internal enum BitmapCompression : int {
    BI_RGB = 0,
    BI_RLE8 = 1,
    BI_RLE4 = 2,
    BI_BITFIELDS = 3,
    BI_JPEG = 4,
    BI_PNG = 5,
    /// <summary>
    /// Values jump from 5 to 11, so 6 through 10 are unnamed: Enum.IsDefined returns false for them
    /// and ToString prints the number.
    /// </summary>
    BI_CMYK = 11,
    BI_CMYKRLE8 = 12,
    BI_CMYKRLE4 = 13,
}
/// <summary>
/// Starts at 1, so default(ChromaSitingMode), which is 0, matches no member.
/// </summary>
internal enum ChromaSitingMode : int {
    CENTERED = 1,
    COSITED = 2,
}
internal interface IElementFactory {
    eP Create(md document, string name);
}
/// <summary>
/// GetRules returns IRuleVisitor, whose Accept takes an ILayoutMetrics. Both that interface and
/// this one derive from YT.
/// </summary>
[P("CSSSupportsRule")]
internal interface ICssSupportsRule : Xn, Nn, On, YT {
    IRuleVisitor GetRules();
}
/// <summary>
/// SetCulture takes a culture name and a useUserOverride flag, the same pair that the
/// CultureInfo(string, bool) constructor accepts.
/// </summary>
internal interface ICultureProvider {
    System.Globalization.CultureInfo GetCulture();
    void SetCulture(string name, bool useUserOverride);
}
/// <summary>
/// UNKNOWN takes 0, so an unset field reads as UNKNOWN rather than as CONTIG or SEPARATE.
/// </summary>
internal enum PlanarConfiguration : int {
    UNKNOWN = 0,
    CONTIG = 1,
    SEPARATE = 2,
}
internal enum RenderMode : int {
    Default = 0,
    WPF = 1,
    WPFDisplay = 2,
    HarfBuzz = 3,
}
/// <summary>
/// Command is get-only, while the other six properties have both accessors.
/// </summary>
[P("HTMLCommandElement")]
internal interface IHtmlCommandElement : nw, G0, c0, h, ITextSerializer, A0, X0, P0, yS {
    [P("type")]
    string Type {
        get;
        set;
    }
    [P("label")]
    string Label {
        get;
        set;
    }
    [P("icon")]
    string Icon {
        get;
        set;
    }
    [P("disabled")]
    bool Disabled {
        get;
        set;
    }
    [P("checked")]
    bool Checked {
        get;
        set;
    }
    [P("radiogroup")]
    string RadioGroup {
        get;
        set;
    }
    [P("command")]
    nw Command {
        get;
    }

}
/// <summary>
/// Cancellation is queried through a method rather than a property. IAsyncProducer inherits this
/// interface and ICancellableRunner.Start returns it.
/// </summary>
internal interface ICancelable {
    bool IsCancellationRequested();
}
internal enum OleIconKind : int {
    Unknown = 0,
    Graph = 1,
    Paperclip = 2,
    Attachment = 3,
    Tag = 4,
}
internal interface IElementVisitor {
    void Visit(uZ element);
}
/// <summary>
/// Copy takes jagged byte[][] arrays with separate source and destination offsets and one count
/// shared by both.
/// </summary>
internal interface IImageWriter {
    void SetFlag(bool value);
    void Copy(byte[][] source, int sourceOffset, byte[][] destination, int destinationOffset, int count);
    void Reset();
    void Finish();
}
internal enum DibColorUsage : int {
    DIB_RGB_COLORS = 0,
    DIB_PAL_COLORS = 1,
    DIB_PAL_INDICES = 2,
}
/// <summary>
/// The two Add overloads differ only in the element argument's type, jd or Wd, and carry the same P
/// string, add.
/// </summary>
[P("HTMLSelectElement")]
internal interface IHtmlSelectElement : nw, G0, c0, h, ITextSerializer, A0, X0, P0, yS, bU {
    [P("add")]
    void Add(jd element, nw before);
    [P("add")]
    void Add(Wd element, nw before);
    [P("remove")]
    void Remove(int index);
}
/// <summary>
/// NOTYPE and ANY both equal 0, so ToString on 0 may yield either name, and a switch cannot list
/// both as separate cases because duplicate case labels do not build.
/// </summary>
internal enum TiffFieldType : short {
    NOTYPE = 0,
    ANY = 0,
    BYTE = 1,
    ASCII = 2,
    SHORT = 3,
    LONG = 4,
    RATIONAL = 5,
    SBYTE = 6,
    UNDEFINED = 7,
    SSHORT = 8,
    SLONG = 9,
    SRATIONAL = 10,
    FLOAT = 11,
    DOUBLE = 12,
    IFD = 13,
    /// <summary>
    /// Values 14 and 15 are skipped, and the last three members take 16 to 18.
    /// </summary>
    LONG8 = 16,
    SLONG8 = 17,
    IFD8 = 18,
}
internal enum LineJoinStyle : int {
    Miter = 0,
    Round = 1,
    Bevel = 2,
}
/// <summary>
/// Convert maps one INamed to an array and ConvertBack maps an array back to a single INamed, so
/// the two work in opposite directions.
/// </summary>
internal interface IPathNodeConverter {
    INamed[] Convert(INamed node);
    INamed ConvertBack(INamed[] nodes);
}
/// <summary>
/// NONE is 1 rather than 0, so default(PredictorMode) matches no member.
/// </summary>
internal enum PredictorMode : int {
    NONE = 1,
    HORIZONTAL = 2,
    FLOATINGPOINT = 3,
}
/// <summary>
/// The blob is disposable. Slice takes start and end offsets plus a content type and returns
/// another IBlob.
/// </summary>
[P("Blob")]
internal interface IBlob : System.IDisposable {
    [P("size")]
    int Size {
        get;
    }
    [P("type")]
    string Type {
        get;
    }
    [P("isClosed")]
    bool IsClosed {
        get;
    }
    [P("slice")]
    IBlob Slice(int start, int end, string contentType);
}
internal delegate void ItemEventHandler(object sender, lb e);
/// <summary>
/// IndexerName gives the indexer the member name Item, which is the name other .NET languages see.
/// </summary>
[P("CSSPseudoElementList")]
internal interface ICssPseudoElementList {
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [P("item")]
    [x(d.Getter)]
    Bn this[int index] {
        get;
    }
    Bn GetByName(string name);
}
/// <summary>
/// Runs 0 to 10 without gaps, so OUT_DEFAULT_PRECIS is the default value.
/// </summary>
internal enum FontOutputPrecision : int {
    OUT_DEFAULT_PRECIS = 0,
    OUT_STRING_PRECIS = 1,
    OUT_CHARACTER_PRECIS = 2,
    OUT_STROKE_PRECIS = 3,
    OUT_TT_PRECIS = 4,
    OUT_DEVICE_PRECIS = 5,
    OUT_RASTER_PRECIS = 6,
    OUT_TT_ONLY_PRECIS = 7,
    OUT_OUTLINE_PRECIS = 8,
    OUT_SCREEN_OUTLINE_PRECIS = 9,
    OUT_PS_ONLY_PRECIS = 10,
}
internal interface IEditCommandSink {
    void Execute(zI command);
    void Flush();
    void Execute(zf command, hf context);
    void Execute(jf command, hf context);
}
/// <summary>
/// Implements both generic and non-generic IEnumerable, so it works in a foreach over strings and
/// with APIs that take a plain IEnumerable.
/// </summary>
[P("DOMStringList")]
internal interface IDomStringList : System.Collections.Generic.IEnumerable<string>, System.Collections.IEnumerable {
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [P("item")]
    [x(d.Getter)]
    string this[int index] {
        get;
    }
    [P("contains")]
    bool Contains(string value);
}
/// <summary>
/// CMYK is 1 and MULTIINK is 2, and 0 has no member.
/// </summary>
internal enum ColorMode : int {
    CMYK = 1,
    MULTIINK = 2,
}
/// <summary>
/// GetBorder takes one of the eight SingleBorderType values and returns Nullable&lt;rc&gt;, so a
/// caller checks HasValue before reading the result.
/// </summary>
internal interface IBorderLookup {
    System.Nullable<rc> GetBorder(PrivovanSoft.Document.SingleBorderType borderType);
}
/// <summary>
/// Each value is a single bit, but the enum lacks FlagsAttribute: ETO_OPAQUE | ETO_CLIPPED is 6,
/// and ToString prints 6 rather than member names.
/// </summary>
internal enum TextOutOptions : int {
    ETO_OPAQUE = 2,
    ETO_CLIPPED = 4,
    ETO_GLYPH_INDEX = 16,
    ETO_RTLREADING = 128,
    ETO_NUMERICSLOCAL = 1024,
    ETO_NUMERICSLATIN = 2048,
    ETO_IGNORELANGUAGE = 4096,
    ETO_PDY = 8192,
}
/// <summary>
/// Element interfaces such as IHtmlSelectElement list this among their bases. WriteTo receives both
/// the TextWriter and an IMarkupSerializer.
/// </summary>
internal interface ITextSerializer {
    void WriteTo(System.IO.TextWriter writer, IMarkupSerializer serializer);
}
internal interface NodeContext {
    void Render(FormatNode2 node);
}
/// <summary>
/// Unknown is 0, the value of an unset field.
/// </summary>
internal enum ContentTagKind : int {
    Unknown = 0,
    OC = 1,
    Artifact = 2,
    TagSuspect = 3,
    ReversedChars = 4,
    Span = 5,
    Clip = 6,
    AF = 7,
}
internal interface ILayoutMetrics : QT {
    int Width();
    int Height();
    int Left();
    int Top();
    int Right();
}
/// <summary>
/// The int indexer returns G0 and carries IndexerName and x, but no P attribute, unlike Elements.
/// </summary>
[P("HTMLFormElement")]
internal interface IHtmlFormElement : nw, G0, c0, h, ITextSerializer, A0, X0, P0, yS {
    [P("elements")]
    SS Elements {
        get;
    }
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [x(d.Getter)]
    G0 this[int index] {
        get;
    }

}
[P("NavigatorStorageUtils")]
[G]
internal interface INavigatorStorageUtils {
    [P("yieldForStorageUpdates")]
    void YieldForStorageUpdates();
}
/// <summary>
/// Serialize and SerializeFragment each have two overloads. One takes a VR value, and the other
/// takes a G0 element with an includeChildren flag.
/// </summary>
internal interface IMarkupSerializer {
    string Serialize(VR value);
    string SerializeFragment(VR value);
    string SerializeNode(SR node);
    string SerializeDocument(DC document);
    string SerializeStream(OS stream);
    string Serialize(G0 element, bool includeChildren);
    string SerializeFragment(G0 element, bool includeChildren);
}
/// <summary>
/// ICanvasRenderingContext2D extends this interface, adding Canvas, settable Width and Height, and
/// Save and Restore to GetData.
/// </summary>
[P("RenderingContext")]
internal interface IRenderingContextBase {
    byte[] GetData(string format);
}
internal interface IRuleVisitor : YT {
    bool Accept(ILayoutMetrics metrics);
}
/// <summary>
/// CompareBoundaryPoints takes an RC value and a second range, and returns wC.
/// </summary>
[P("Range")]
internal interface IDomRange {
    [P("setEnd")]
    void SetEnd(c0 node, int offset);
    [P("setEndBefore")]
    void SetEndBefore(c0 node);
    [P("setStartAfter")]
    void SetStartAfter(c0 node);
    [P("setEndAfter")]
    void SetEndAfter(c0 node);
    [P("collapse")]
    void Collapse(bool toStart);
    [P("selectNode")]
    void SelectNode(c0 node);
    [P("selectNodeContents")]
    void SelectNodeContents(c0 node);
    [P("insertNode")]
    void InsertNode(c0 node);
    [P("surroundContents")]
    void SurroundContents(c0 newParent);
    [P("compareBoundaryPoints")]
    wC CompareBoundaryPoints(RC how, IDomRange sourceRange);
}
/// <summary>
/// Adds GetOffset and GetLength to the GetSource and SetSource pair inherited from IPropertyHolder.
/// </summary>
internal interface IDepthProvider : IPropertyHolder {
    int GetOffset();
    int GetLength();
}
internal interface IIndexLookup {
    int GetCount();
    int GetAt(int index);
}
/// <summary>
/// Runs 0 to 9 without gaps, and BS_SOLID, at 0, is the default.
/// </summary>
internal enum BrushStyle : int {
    BS_SOLID = 0,
    BS_NULL = 1,
    BS_HATCHED = 2,
    BS_PATTERN = 3,
    BS_INDEXED = 4,
    BS_DIBPATTERN = 5,
    BS_DIBPATTERNPT = 6,
    BS_PATTERN8X8 = 7,
    BS_DIBPATTERN8X8 = 8,
    BS_MONOPATTERN = 9,
}
internal interface NamedBase : INamed {
    string GetText();
}
[P("Location")]
internal interface ILocation : ZC {
    [P("assign")]
    void Assign(string url);
    [P("replace")]
    void Replace(string url);
    [P("reload")]
    void Reload();
}
/// <summary>
/// CLEAN is 0, so a new or default value starts as CLEAN.
/// </summary>
internal enum StateMachine : int {
    CLEAN = 0,
    REGENERATED = 1,
    UNCLEAN = 2,
}
internal interface IFileSourceFactory {
    IStyleResolver OpenFile(string path);
}
/// <summary>
/// Four names share 0, so an unset value reads as all of them, and HasFlag with any of them is
/// always true. Line styles use 0 to 8, end caps use 256 and 512, and joins use 4096 and 8192, so
/// one value holds one of each: PS_DASH | PS_ENDCAP_FLAT | PS_JOIN_BEVEL is 1 + 512 + 4096 = 4609.
/// The enum lacks FlagsAttribute, so ToString of such a mix prints the number.
/// </summary>
internal enum PenStyle : int {
    PS_COSMETIC = 0,
    PS_ENDCAP_ROUND = 0,
    PS_JOIN_ROUND = 0,
    PS_SOLID = 0,
    PS_DASH = 1,
    PS_DOT = 2,
    PS_DASHDOT = 3,
    PS_DASHDOTDOT = 4,
    PS_NULL = 5,
    PS_INSIDEFRAME = 6,
    PS_USERSTYLE = 7,
    PS_ALTERNATE = 8,
    PS_ENDCAP_SQUARE = 256,
    PS_ENDCAP_FLAT = 512,
    PS_JOIN_BEVEL = 4096,
    PS_JOIN_MITER = 8192,
}
/// <summary>
/// As a mutable struct, assignment and by-value passing copy X and Y, so changing a copy leaves the
/// original unchanged. A default IntPair is (0, 0).
/// </summary>
internal struct IntPair {
    public int X;
    public int Y;
}
/// <summary>
/// Starts at 1, so 0 has no member.
/// </summary>
internal enum DataTypeKind : int {
    UINT = 1,
    INT = 2,
    IEEEFP = 3,
    VOID = 4,
    COMPLEXINT = 5,
    COMPLEXIEEEFP = 6,
}
[P("CSSRuleList")]
internal interface ICssRuleList : System.Collections.Generic.IEnumerable<On>, System.Collections.IEnumerable {
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [P("item")]
    [x(d.Getter)]
    On this[int index] {
        get;
    }

}
/// <summary>
/// SetPosition(int) here is separate from IStreamAccessor.SetPosition(int, int), so an implementing
/// class must provide both overloads.
/// </summary>
internal interface IPositionedBlob : C6, IStreamAccessor {
    void SetPosition(int position);
}
[P("Window")]
internal interface IWindow : h, yS, jS, EC, System.IDisposable {
    [P("close")]
    void Close();
    IWindow Open(string url, string name, string features, string replace);
    [P("stop")]
    void Stop();
    [P("focus")]
    void Focus();
    [P("blur")]
    void Blur();
    [P("print")]
    void Print();
    [P("history")]
    i History {
        get;
    }

}
/// <summary>
/// Map and Unmap form a pair, as do Transform and Untransform. The transforms take a start point, a
/// count, a c6 source and an Rz destination, and return an Rz.
/// </summary>
internal interface IRasterOps : Vo, Fo {
    int Map(int value);
    int Unmap(int value);
    Rz Transform(int x, int y, int count, c6 source, Rz destination);
    Rz Untransform(int x, int y, int count, c6 source, Rz destination);
}
internal enum SignatureType : int {
    Unknown = 0,
    /// <summary>
    /// Code that names PKCS1 or PKCS7_SHA1 gets an Obsolete warning with the attached message at
    /// build time. The values still work at run time.
    /// </summary>
    [System.ObsoleteAttribute("PKCS#1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
    PKCS1 = 1,
    CAdES = 2,
    PKCS7 = 3,
    [System.ObsoleteAttribute("PKCS#7 SHA-1 signatures are deprecated with PDF 2.0. Use PKCS7 or CAdES instead.")]
    PKCS7_SHA1 = 4,
    RFC3161 = 5,
}
internal interface IDocumentLoader {
    IStyleResolver OpenDocument(string path, string baseUrl, string userName, string password, bool readOnly);
}
/// <summary>
/// For a round trip, an implementation's Read must consume fields in the same order its Write emits
/// them.
/// </summary>
internal interface IBinarySerializable {
    void Read(System.IO.BinaryReader reader);
    void Write(System.IO.BinaryWriter writer);
}
/// <summary>
/// Every setter returns int rather than void. Clone and Merge take and return IndexPairValue.
/// </summary>
internal interface IStreamAccessor {
    int GetLeft();
    int GetTop();
    int GetRight();
    int GetBottom();
    int GetX();
    int GetY();
    int GetWidth();
    int GetHeight();
    int GetMinWidth();
    int GetMaxWidth();
    int GetMinHeight();
    int SetLeft(int value);
    int SetTop(int value);
    int SetPosition(int x, int y);
    int SetRight(int value);
    int SetBottom(int value);
    int SetX(int value);
    IndexPairValue Clone(IndexPairValue value);
    int SetY(int value);
    int SetWidth(int value);
    IndexPairValue Merge(IndexPairValue value);
    int GetMaxHeight();
}
[P("Touch")]
internal interface ITouchPoint {
    [P("identifier")]
    int Identifier {
        get;
    }
    [P("target")]
    h Target {
        get;
    }
    [P("screenX")]
    int ScreenX {
        get;
    }
    [P("screenY")]
    int ScreenY {
        get;
    }
    [P("clientX")]
    int ClientX {
        get;
    }
    [P("clientY")]
    int ClientY {
        get;
    }
    [P("pageX")]
    int PageX {
        get;
    }
    [P("pageY")]
    int PageY {
        get;
    }

}
internal interface IStringLocator : YT {
    string GetName();
    string GetValue();
    bool Accept(sE source);
}
[P("NavigatorOnLine")]
[G]
internal interface INavigatorOnLine {
    [P("onLine")]
    bool IsOnline {
        get;
    }

}
[P("CanvasRenderingContext2D")]
internal interface ICanvasRenderingContext2D : IRenderingContextBase {
    [P("canvas")]
    eU Canvas {
        get;
    }
    [P("width")]
    int Width {
        get;
        set;
    }
    [P("height")]
    int Height {
        get;
        set;
    }
    [P("save")]
    void Save();
    [P("restore")]
    void Restore();
}
internal interface ICommandSink {
    void Write(int code, string text);
    void WriteAt(string text, int x, int y);
    void Clear();
}
/// <summary>
/// Backed by byte, and None is 0, so the default is None.
/// </summary>
internal enum CrossOriginMode : byte {
    None = 0,
    Anonymous = 1,
    UseCredentials = 2,
}
internal delegate string StringSelector(object value);
[P("TreeWalker")]
internal interface ITreeWalker {
    [P("nextNode")]
    c0 NextNode();
    [P("previousNode")]
    c0 PreviousNode();
    [P("parentNode")]
    c0 ParentNode();
    [P("firstChild")]
    c0 FirstChild();
    [P("lastChild")]
    c0 LastChild();
    [P("previousSibling")]
    c0 PreviousSibling();
    [P("nextSibling")]
    c0 NextSibling();
}
/// <summary>
/// AES is 0, so an unset field reads as AES.
/// </summary>
internal enum CipherAlgorithm : int {
    AES = 0,
    RC4 = 1,
}
internal delegate void ElementEventHandler(object sender, n e);
/// <summary>
/// The values are sparse ids between 127 and 896, not a sequence, so casting any other number gives
/// an unnamed value.
/// </summary>
internal enum OfficeShapeProperty : int {
    LockAgainstGrouping = 127,
    TextId = 128,
    TextDirection = 139,
    SizeTextToFitShape = 191,
    BlipId = 260,
    BlipName = 261,
    ForeColor = 385,
    BackColor = 387,
    NoFillHitTest = 447,
    LineColor = 448,
    NoLineDrawDash = 511,
    ForeShadowColor = 513,
    ShadowObscured = 575,
    ShapeName = 896,
}
/// <summary>
/// Each lookup and change comes in two forms: one takes a plain name, and the NS form takes
/// namespaceUri and localName.
/// </summary>
[P("NamedNodeMap")]
internal interface INamedNodeMap : System.Collections.Generic.IEnumerable<sR>, System.Collections.IEnumerable {
    [P("getNamedItem")]
    sR GetNamedItem(string name);
    [P("setNamedItem")]
    sR SetNamedItem(sR item);
    [P("removeNamedItem")]
    sR RemoveNamedItem(string name);
    [P("getNamedItemNS")]
    sR GetNamedItemNS(string namespaceUri, string localName);
    [P("setNamedItemNS")]
    sR SetNamedItemNS(sR item);
    [P("removeNamedItemNS")]
    sR RemoveNamedItemNS(string namespaceUri, string localName);
}
internal interface IPropertyHolder {
    sE GetSource();
    void SetSource(sE source);
}
/// <summary>
/// ALTERNATE is 1 and WINDING is 2, and 0 has no member.
/// </summary>
internal enum PathFillMode : int {
    ALTERNATE = 1,
    WINDING = 2,
}
internal enum VerticalTextAlign : byte {
    Baseline = 0,
    Sub = 1,
    Super = 2,
    TextTop = 3,
    TextBottom = 4,
    Middle = 5,
    Top = 6,
    Bottom = 7,
}
/// <summary>
/// Start takes an Action that receives a CancellationToken, plus CA options, and returns an
/// ICancelable. Cancel and Wait act on the runner itself.
/// </summary>
internal interface ICancellableRunner {
    ICancelable Start(System.Action<System.Threading.CancellationToken> action, CA options);
    void Cancel();
    void Wait();
}
/// <summary>
/// Load is synchronous and takes only a Stream. The three LoadAsync overloads accept a url string,
/// a Stream or an ex request, each with a CancellationToken.
/// </summary>
internal interface IResourceLoader : B, h {
    ex Load(System.IO.Stream stream);
    System.Threading.Tasks.Task<ex> LoadAsync(string url, System.Threading.CancellationToken cancellationToken);
    System.Threading.Tasks.Task<ex> LoadAsync(System.IO.Stream stream, System.Threading.CancellationToken cancellationToken);
    System.Threading.Tasks.Task<ex> LoadAsync(ex request, System.Threading.CancellationToken cancellationToken);
}
[P("VideoTrack")]
internal interface IVideoTrack {
    [P("id")]
    string Id {
        get;
    }
    [P("kind")]
    string Kind {
        get;
    }
    [P("label")]
    string Label {
        get;
    }
    [P("language")]
    string Language {
        get;
    }
    [P("selected")]
    bool Selected {
        get;
        set;
    }

}
/// <summary>
/// The first four values name a vertical side before a horizontal one and the last four the
/// reverse, so TOPLEFT (1) and LEFTTOP (5) are distinct. 0 has no member.
/// </summary>
internal enum CornerPosition : int {
    TOPLEFT = 1,
    TOPRIGHT = 2,
    BOTRIGHT = 3,
    BOTLEFT = 4,
    LEFTTOP = 5,
    RIGHTTOP = 6,
    RIGHTBOT = 7,
    LEFTBOT = 8,
}
/// <summary>
/// Bmp is 0, so default(ImageFormatKind) is Bmp, and no member stands for an unknown format.
/// </summary>
internal enum ImageFormatKind : int {
    Bmp = 0,
    Gif = 1,
    Jpeg = 2,
    Png = 3,
    Tiff = 4,
    Wmp = 5,
}
/// <summary>
/// Byte-backed. Inherited (2) is a third state beside True and False.
/// </summary>
internal enum TriState : byte {
    False = 0,
    True = 1,
    Inherited = 2,
}
/// <summary>
/// The constraints require TDocument to be a DS and TElement to be a G0, so Create returns the
/// element already typed as TElement.
/// </summary>
internal interface IMemberFactory<TDocument, TElement> where TDocument : DS where TElement : G0 {
    TElement Create(TDocument document, string localName, string prefix, JC options);
}
/// <summary>
/// Enumeration yields wn items, while the indexer returns string.
/// </summary>
[P("MediaList")]
internal interface IMediaList : System.Collections.Generic.IEnumerable<wn>, System.Collections.IEnumerable, YT {
    [System.Runtime.CompilerServices.IndexerName("Item")]
    [x(d.Getter)]
    [P("item")]
    string this[int index] {
        get;
    }
    [P("appendMedium")]
    void AppendMedium(string medium);
    [P("removeMedium")]
    void RemoveMedium(string medium);
}
internal interface ICssStyleProvider : ey, INamed {
    QR Resolve(QT rule);
}
namespace PrivovanSoft.Document {
    /// <summary>
    /// Runs 0 to 20 without gaps, and Title is 0, the default.
    /// </summary>
    internal enum BuiltInDocumentProperty : int {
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
    /// <summary>
    /// Unknown is 0, and the named kinds run 1 to 81 without gaps.
    /// </summary>
    internal enum FieldType : int {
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
    internal enum ListTemplateType : int {
        Bullet = 0,
        BulletCircle = 1,
        BulletSquare = 2,
        BulletDiamonds = 3,
        BulletArrow = 4,
        BulletCheckmark = 5,
        LowerLetterWithBracket = 6,
        NumberWithDot = 7,
        NumberWithBracket = 8,
        UpperRomanNumberWithDot = 9,
        UpperLetterWithDot = 10,
        LowerLetterWithDot = 11,
        LowerRomanNumberWithDot = 12,
    }
    /// <summary>
    /// Plain versions occupy 0 to 8 and PDF/A levels 9 to 18, so every PDF/A level sorts after
    /// PDF_20.
    /// </summary>
    internal enum PdfCompliance : int {
        PDF_10 = 0,
        PDF_11 = 1,
        PDF_12 = 2,
        PDF_13 = 3,
        PDF_14 = 4,
        PDF_15 = 5,
        PDF_16 = 6,
        PDF_17 = 7,
        PDF_20 = 8,
        PDF_A1a = 9,
        PDF_A1b = 10,
        PDF_A2a = 11,
        PDF_A2b = 12,
        PDF_A2u = 13,
        PDF_A3a = 14,
        PDF_A3b = 15,
        PDF_A3u = 16,
        PDF_A4e = 17,
        PDF_A4f = 18,
    }
    internal enum PdfEncryptionAlgorithm : int {
        RC4_40 = 0,
        RC4_128 = 1,
    }
    /// <summary>
    /// Members combine by OR. AllowAll (65535) sets all sixteen low bits, and DisallowAll is 0.
    /// </summary>
    [System.FlagsAttribute]
    internal enum PdfPermissions : int {
        DisallowAll = 0,
        AllowAll = 65535,
        ContentCopy = 16,
        ContentCopyForAccessibility = 512,
        ModifyContents = 8,
        ModifyAnnotations = 32,
        FillIn = 256,
        DocumentAssembly = 1024,
        Printing = 4,
        /// <summary>
        /// 2052 is 2048 + 4, so this includes the Printing bit and setting it also grants Printing.
        /// Clearing Printing with &amp; ~Printing leaves 2048, which no member names.
        /// </summary>
        HighResolutionPrinting = 2052,
    }
    /// <summary>
    /// These eight values, 0 to 7, are the keys that IBorderLookup.GetBorder accepts.
    /// </summary>
    internal enum SingleBorderType : int {
        Left = 0,
        Top = 1,
        Right = 2,
        Bottom = 3,
        InsideHorizontal = 4,
        InsideVertical = 5,
        DiagonalDown = 6,
        DiagonalUp = 7,
    }
}
namespace PrivovanSoft.Document.Drawing {
    internal enum PictureFormat : int {
        Unknown = 0,
        Jpeg = 1,
        Gif = 2,
        Png = 3,
        Tiff = 4,
        Bmp = 5,
        Svg = 6,
        Wmf = 7,
        Emf = 8,
    }
}
namespace PrivovanSoft.Excel {
    /// <summary>
    /// In hexadecimal the values are 0x5, 0x6, 0x10, 0x20, 0x40 and 0x100, and any other number is
    /// unnamed.
    /// </summary>
    internal enum BOFSubstreamType : ushort {
        WorkbookGlobals = 5,
        VisualBasic = 6,
        WorksheetDialogSheet = 16,
        Chart = 32,
        MacroSheet = 64,
        WorkspaceFile = 256,
    }
    /// <summary>
    /// Byte-backed, and values 3 to 5 have no member.
    /// </summary>
    internal enum BoundSheetSheetType : byte {
        WorksheetOrDialogSheet = 0,
        MSExcel40MacroSheet = 1,
        Chart = 2,
        VisualBasicModule = 6,
    }
    /// <summary>
    /// Three low bits (1, 2, 4) plus Collapsed at 4096, so Hidden | Collapsed is 4097.
    /// </summary>
    [System.FlagsAttribute]
    internal enum ColumnInfoOptions : ushort {
        Hidden = 1,
        UserSet = 2,
        BestFit = 4,
        Collapsed = 4096,
    }
    [System.FlagsAttribute]
    internal enum DefaultRowHeightOptions : ushort {
        Unsynced = 1,
        AllZeroHeight = 2,
        SpaceAbove = 4,
        SpaceBelow = 8,
    }
    /// <summary>
    /// Only bits 2 and 8 are named, so Italic | Strikeout is 10 and bits 1 and 4 stay unnamed.
    /// </summary>
    [System.FlagsAttribute]
    internal enum FontOptions : ushort {
        Italic = 2,
        Strikeout = 8,
    }
    [System.FlagsAttribute]
    internal enum FormulaOptions : ushort {
        RecalculateAlways = 1,
        CalculateOnLoad = 2,
        SharedFormula = 8,
        /// <summary>
        /// 11 is the OR of 1, 2 and 8, so bit 4 is not part of All.
        /// </summary>
        All = 11,
    }
    internal enum HorizontalAlignmentStyle : int {
        General = 0,
        Left = 1,
        Center = 2,
        Right = 3,
        Fill = 4,
        Justify = 5,
        CenterAcross = 6,
        Distributed = 7,
    }
    internal enum LineStyle : int {
        None = 0,
        Thin = 1,
        Medium = 2,
        Dashed = 3,
        Dotted = 4,
        Thick = 5,
        Double = 6,
        Hair = 7,
        MediumDashed = 8,
        DashDot = 9,
        MediumDashDot = 10,
        DashDotDot = 11,
        MediumDashDotDot = 12,
        SlantDashDot = 13,
    }
    /// <summary>
    /// BottomRight is 0 and TopLeft is 3, so numeric order runs opposite to reading order.
    /// </summary>
    internal enum PanePosition : int {
        BottomRight = 0,
        TopRight = 1,
        BottomLeft = 2,
        TopLeft = 3,
    }
    internal enum PanesState : int {
        Frozen = 0,
        FrozenSplit = 1,
        Split = 2,
    }
    /// <summary>
    /// Named bits start at 16 and the four low bits have no member, so masking with Collapsed |
    /// Hidden | Unsynced | GhostDirty, which is 240, keeps only the named ones.
    /// </summary>
    [System.FlagsAttribute]
    internal enum RowOptions : ushort {
        Default = 0,
        Collapsed = 16,
        Hidden = 32,
        Unsynced = 64,
        GhostDirty = 128,
    }
    internal enum ScriptPosition : int {
        Normal = 0,
        Superscript = 1,
        Subscript = 2,
    }
    [System.FlagsAttribute]
    internal enum SetupOptions : ushort {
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
        /// 3072 is 1024 + 2048, a two-bit field rather than one flag. value &amp; PrintErrorOptions
        /// yields 0, 1024, 2048 or 3072. Bit 256 has no member.
        /// </summary>
        PrintErrorOptions = 3072,
    }
    internal enum SheetVisibility : byte {
        Visible = 0,
        Hidden = 1,
        VeryHidden = 2,
    }
    /// <summary>
    /// The accounting styles are 33 and 34: the plain Single (1) and Double (2) values plus 32.
    /// </summary>
    internal enum UnderlineStyle : int {
        None = 0,
        Single = 1,
        Double = 2,
        SingleAccounting = 33,
        DoubleAccounting = 34,
    }
    /// <summary>
    /// Top is 0, so a default value means top alignment.
    /// </summary>
    internal enum VerticalAlignmentStyle : int {
        Top = 0,
        Center = 1,
        Bottom = 2,
        Justify = 3,
        Distributed = 4,
    }
}
