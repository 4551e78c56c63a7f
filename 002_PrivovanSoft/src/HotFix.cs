/*
 * Declares shared constants and contracts for a document and rendering engine: enums whose
 * explicit values mirror Win32 GDI, TIFF and HTTP codes, a few delegates, a root document node, an
 * empty node list, and DOM and CSSOM style interfaces. The enums hold no logic. What matters is
 * the number each member casts to, so renumbering a member changes every value produced from it.
 * Interface members tagged with DomName record the script-facing name given in the attribute.
 * Members without the tag, such as AddRule and Append on the style sheet contract, carry no such
 * name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;


/// <summary>
/// Members start at 1, so default(DitherMode), which is zero, matches no named member; check for
/// that before switching on a freshly zeroed field.
/// </summary>
internal enum DitherMode
{
    NONE = 1,
    HORIZONTAL = 2,
    FLOATINGPOINT = 3
}

/// <summary>
/// Separates associated (premultiplied) alpha from unassociated alpha; UNSPECIFIED is zero and is
/// therefore what an uninitialised field holds.
/// </summary>
internal enum AlphaFormat
{
    UNSPECIFIED = 0,
    ASSOCALPHA = 1,
    UNASSALPHA = 2
}

/// <summary>
/// The three pitch values 0 to 2 fit in the two lowest bits, which leaves higher bits free when a
/// pitch is combined with other flags in one byte.
/// </summary>
internal enum PitchKind
{
    DEFAULT_PITCH = 0,
    FIXED_PITCH = 1,
    VARIABLE_PITCH = 2
}


/// <summary>
/// Codes match the Win32 bitmap header compression field; 6 to 10 are unnamed, and casting such an
/// int still succeeds but yields a value with no member name.
/// </summary>
internal enum BitmapCompression
{
    BI_RGB = 0,
    BI_RLE8 = 1,
    BI_RLE4 = 2,
    BI_BITFIELDS = 3,
    BI_JPEG = 4,
    BI_PNG = 5,
    BI_CMYK = 11,
    BI_CMYKRLE8 = 12,
    BI_CMYKRLE4 = 13
}

/// <summary>
/// Values are Win32 GDI ternary raster operation codes: bits 16 to 23 hold the result truth table
/// over pattern (0xF0), source (0xCC) and destination (0xAA). For example, SRCCOPY 13369376 is
/// 0x00CC0020, whose table byte 0xCC copies the source. DestinationOnly 11141161 is 0x00AA0029,
/// which leaves the destination as it is. BLACKNESS 66 has table byte 0x00 and WHITENESS 16711778
/// has 0xFF, so these are constant results.
/// </summary>
internal enum RasterOperation
{
    BLACKNESS = 66,
    DPSOON = 66185,
    DPSONA = 134281,
    PSON = 196778,
    SDPONA = 265352,
    DPON = 327849,
    PDSXNON = 395365,
    PDSAON = 459461,
    SDPNAA = 528136,
    PDSXON = 590405,
    DPNA = 656169,
    PSDNAON = 723754,
    SPNA = 787236,
    PDSNAON = 854821,
    PDSONON = 919717,
    PN = 983041,
    PDSONA = 1051781,
    NOTSRCERASE = 1114278,
    SDPXNON = 1181800,
    SDPAON = 1245896,
    DPSXNON = 1312873,
    DPSAON = 1376969,
    PSDPSANAXX = 1465546,
    SSPXDSXAXN = 1514836,
    SPXPDXA = 1576281,
    SDPSANAXN = 1645768,
    PDSPAOX = 1705669,
    SDPSXAXN = 1771368,
    PSDPAOX = 1836746,
    DSPDXAXN = 1902438,
    PDSOX = 1966501,
    PDSOAN = 2032517,
    DPSNAA = 2101001,
    SDPXON = 2163272,
    DSNA = 2229030,
    SPDNAON = 2296612,
    SPXDSXA = 2362709,
    PDSPANAXN = 2432197,
    SDPSAOX = 2492104,
    SDPSXNOX = 2562152,
    DPSXA = 2622313,
    PSDPSAOXXN = 2692810,
    DPSANA = 2755785,
    SSPXPDXAXN = 2825560,
    SPDSOAX = 2885508,
    PSDNOX = 2950666,
    PSDPXOX = 3016266,
    /// <summary>
    /// Casing differs from its neighbours; reflection or string lookups must use this exact
    /// spelling.
    /// </summary>
    PSDnoan = 3083818,
    PSNA = 3146538,
    SDPNAON = 3214120,
    SDPSOOX = 3278472,
    NOTSRCCOPY = 3342344,
    SPDSAOX = 3409604,
    SPDSXNOX = 3479652,
    SDPOX = 3539368,
    SDPOAN = 3605384,
    PSDPOAX = 3671946,
    SPDNOX = 3737092,
    SPDSXOX = 3802692,
    SPDNOAN = 3870244,
    PSX = 3932234,
    SPDSONOX = 4004004,
    SPDSNAOX = 4070180,
    PSAN = 4129002,
    PSDNAA = 4198154,
    DPSXON = 4260425,
    SDXPDXA = 4328797,
    SPDSANAXN = 4398276,
    SRCERASE = 4457256,
    DPSNAON = 4524841,
    DSPDAOX = 4589254,
    PSDPXAXN = 4654954,
    SDPXA = 4719464,
    PDSPDAOXXN = 4789957,
    DPSDOAX = 4851593,
    PDSNOX = 4916741,
    SDPANA = 4984008,
    SSPXDSXOXN = 5052756,
    PDSPXOX = 5113413,
    PDSNOAN = 5180965,
    PDNA = 5243685,
    DSPNAON = 5311270,
    DPSDAOX = 5375689,
    SPDSXAXN = 5441380,
    DPSONON = 5507241,
    DSTINVERT = 5570569,
    DPSOX = 5636521,
    DPSOAN = 5702537,
    PDSPOAX = 5769093,
    DPSNOX = 5834249,
    PATINVERT = 5898313,
    DPSDONOX = 5970089,
    DPSDXOX = 6030921,
    DPSNOAN = 6098473,
    DPSDNAOX = 6167337,
    DPAN = 6226153,
    PDSXA = 6292325,
    DSPDSAOXXN = 6362822,
    DSPDOAX = 6424454,
    SDPNOX = 6489608,
    SDPSOAX = 6555528,
    DSPNOX = 6620678,
    SRCINVERT = 6684742,
    SDPSONOX = 6756520,
    DSPDSONOXXN = 6838438,
    PDSXXN = 6881605,
    DPSAX = 6947305,
    PSDPSOAXXN = 7018378,
    SDPAX = 7078376,
    PDSPDOAXXN = 7149445,
    SDPSNOAX = 7216680,
    PDXNAN = 7277669,
    PDSANA = 7343301,
    SSDXPDXAXN = 7413084,
    SDPSXOX = 7472712,
    SDPNOAN = 7540264,
    DSPDXOX = 7603782,
    DSPNOAN = 7671334,
    SDPSNAOX = 7740200,
    DSAN = 7799014,
    PDSAX = 7864805,
    DSPDSOAXXN = 7935878,
    DPSDNOAX = 8003113,
    SDPXNAN = 8064104,
    SPDSNOAX = 8134180,
    DPSXNAN = 8195177,
    SPXDSXO = 8259925,
    DPSAAN = 8324041,
    DPSAA = 8389609,
    SPXDSXON = 8456565,
    DPSXNA = 8522825,
    SPDSNOAXN = 8592900,
    SDPXNA = 8653896,
    PDSPNOAXN = 8723973,
    DSPDSOAXX = 8787878,
    PDSAXN = 8847813,
    SRCAND = 8913094,
    SDPSNAOXN = 8985352,
    DSPNOA = 9047558,
    DSPDXOXN = 9111142,
    SDPNOA = 9178632,
    SDPSXOXN = 9242216,
    SSDXPDXAX = 9313660,
    PDSANAN = 9374949,
    PDSXNA = 9440325,
    SDPSNOAXN = 9510408,
    DPSDPOAXX = 9574313,
    SPDAXN = 9634244,
    PSDPSOAXX = 9705386,
    DPSAXN = 9765321,
    DPSXX = 9830761,
    PSDPSONOXX = 9918602,
    SDPSONOXN = 9967752,
    DSXN = 10027110,
    DPSNAX = 10094345,
    SDPSOAXN = 10160040,
    SPDNAX = 10225412,
    DSPDOAXN = 10291110,
    DSPDSAOXX = 10360550,
    PDSXAN = 10421061,
    DPA = 10485961,
    PDSPNAOXN = 10558213,
    DPSNOA = 10620425,
    DPSDXOXN = 10684009,
    PDSPONOXN = 10754181,
    PDXN = 10813541,
    DSPNAX = 10880774,
    PDSPOAXN = 10946469,
    DPSOA = 11010985,
    DPSOXN = 11075977,
    DestinationOnly = 11141161,
    DPSONO = 11208841,
    SPDSXAX = 11274052,
    DPSDAOXN = 11339497,
    DSPNAO = 11406086,
    DPNO = 11469353,
    PDSNOA = 11537925,
    PDSPXOXN = 11601509,
    SSPXDSXOX = 11671924,
    SDPANAN = 11734248,
    PSDNAX = 11798282,
    DPSDOAXN = 11863977,
    DPSDPAOXX = 11933417,
    SDPXAN = 11993928,
    PSDPXAX = 12060490,
    DSPDAOXN = 12125926,
    DPSNAO = 12192521,
    MERGEPAINT = 12255782,
    SPDSANAX = 12328164,
    SDXPDXAN = 12389757,
    DPSXO = 12452457,
    DPSANO = 12519625,
    MERGECOPY = 12583114,
    SPDSNAOXN = 12655364,
    SPDSONOXN = 12720260,
    PSXN = 12779626,
    SPDNOA = 12848644,
    SPDSXOXN = 12912228,
    SDPNAX = 12977928,
    PSDPOAXN = 13043626,
    SDPOA = 13108136,
    SPDOXN = 13173124,
    DPSDXAX = 13240137,
    SPDSAOXN = 13305572,
    SRCCOPY = 13369376,
    SDPONO = 13437064,
    SDPNAO = 13503240,
    SPNO = 13566500,
    PSDNOA = 13635082,
    PSDPXOXN = 13698666,
    PDSNAX = 13764357,
    SPDSOAXN = 13830052,
    SSPXPDXAX = 13901176,
    DPSANAN = 13962473,
    PSDPSAOXX = 14030570,
    DPSXAN = 14091081,
    PDSPXAX = 14157637,
    SDPSAOXN = 14223080,
    DPSDANAX = 14294249,
    SPXDSXAN = 14355829,
    SPDNAO = 14420740,
    SDNO = 14484008,
    SDPXO = 14549608,
    SDPANO = 14616776,
    PDSOA = 14680997,
    PDSOXN = 14745989,
    DSPDXAX = 14812998,
    PSDPAOXN = 14878442,
    SDPSXAX = 14944072,
    PDSPAOXN = 15009509,
    SDPSANAX = 15080680,
    SPXPDXAN = 15142265,
    SSPXDSXAX = 15211892,
    DSPDSANAXXN = 15293670,
    DPSAO = 15336169,
    DPSXNO = 15403081,
    SDPAO = 15467240,
    SDPXNO = 15534152,
    SRCPAINT = 15597702,
    SDPNOO = 15665672,
    PATCOPY = 15728673,
    PDSONO = 15796357,
    PDSNAO = 15862533,
    PSNO = 15925802,
    PSDNAO = 15993610,
    PDNO = 16056869,
    PDSXO = 16122469,
    PDSANO = 16189637,
    PDSAO = 16253669,
    PDSXNO = 16320581,
    DPO = 16384137,
    PATPAINT = 16452105,
    PSO = 16515210,
    PSDNOO = 16583178,
    DPSOO = 16646825,
    WHITENESS = 16711778
}

/// <summary>
/// Border mode fills until a given boundary colour; surface mode fills while pixels match a given
/// colour.
/// </summary>
internal enum FloodFillMode
{
    FLOODFILLBORDER = 0,
    FLOODFILLSURFACE = 1
}

/// <summary>
/// Options are bits meant to be ORed together, e.g. ETO_OPAQUE | ETO_CLIPPED gives 6. The enum has
/// no [Flags] attribute, so ToString on a combination prints "6" rather than the names.
/// </summary>
internal enum ExtTextOutOptions
{
    ETO_OPAQUE = 2,
    ETO_CLIPPED = 4,
    ETO_GLYPH_INDEX = 16,
    ETO_RTLREADING = 128,
    ETO_NUMERICSLOCAL = 1024,
    ETO_NUMERICSLATIN = 2048,
    ETO_IGNORELANGUAGE = 4096,
    ETO_PDY = 8192
}

/// <summary>
/// Yes is zero, so a zeroed or default field reads as Yes; keep that in mind when adding fields of
/// this type.
/// </summary>
internal enum YesNo : byte
{
    Yes = 0,
    No = 1
}

/// <summary>
/// Byte-backed three-way value; Inherited lets a setting defer to an outer level instead of forcing
/// true or false.
/// </summary>
internal enum TriState : byte
{
    False = 0,
    True = 1,
    Inherited = 2
}

/// <summary>
/// Byte-backed, and Get is zero, so an unset method reads as Get.
/// </summary>
internal enum HttpMethod : byte
{
    Get = 0,
    Post = 1,
    Put = 2,
    Delete = 3,
    Options = 4,
    Head = 5,
    Trace = 6,
    Connect = 7
}

internal enum ImageFormat
{
    Bmp = 0,
    Gif = 1,
    Jpeg = 2,
    Png = 3,
    Tiff = 4,
    Wmp = 5
}

/// <summary>
/// TIFF field data type codes. NOTYPE and ANY share 0, so Enum.ToString on 0 may give either name.
/// 14 and 15 are unnamed, and 16 to 18 are the 64-bit BigTIFF types.
/// </summary>
internal enum TiffType : short
{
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
    LONG8 = 16,
    SLONG8 = 17,
    IFD8 = 18
}

/// <summary>
/// Try-pattern delegate: the bool reports success, result is only meaningful when it is true, and
/// args passes extra inputs untyped.
/// </summary>
internal delegate bool TryGetDelegate<TResult>(n8 source, out TResult result, object[] args);
internal delegate zc IntPairMapper(int first, int second);
internal delegate iS NodeSelector(IPrintable node);
internal delegate void ChangeHandler(object sender, Event e);

/// <summary>
/// Values are the Win32 font charset bytes; they are sparse, so iterating or range-checking by
/// number is not meaningful, and all fit in one byte though the enum is int-backed.
/// </summary>
internal enum FontCharset
{
    ANSI_CHARSET = 0,
    DEFAULT_CHARSET = 1,
    SYMBOL_CHARSET = 2,
    MAC_CHARSET = 77,
    SHIFTJIS_CHARSET = 128,
    HANGUL_CHARSET = 129,
    JOHAB_CHARSET = 130,
    GB2312_CHARSET = 134,
    CHINESEBIG5_CHARSET = 136,
    GREEK_CHARSET = 161,
    TURKISH_CHARSET = 162,
    VIETNAMESE_CHARSET = 163,
    HEBREW_CHARSET = 177,
    ARABIC_CHARSET = 178,
    BALTIC_CHARSET = 186,
    RUSSIAN_CHARSET = 204,
    THAI_CHARSET = 222,
    EASTEUROPE_CHARSET = 238,
    OEM_CHARSET = 255
}

/// <summary>
/// Font output precision codes 0 to 10, contiguous, as used in Win32 font descriptions.
/// </summary>
internal enum OutputPrecision
{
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
    OUT_PS_ONLY_PRECIS = 10
}

/// <summary>
/// Tells whether a DIB colour table holds RGB entries, palette indices, or no table for palette
/// indices.
/// </summary>
internal enum DibColorMode
{
    DIB_RGB_COLORS = 0,
    DIB_PAL_COLORS = 1,
    DIB_PAL_INDICES = 2
}

/// <summary>
/// Sealed root node whose constructor fixes the kind to NodeKind.HA and the flag value to 2048, so
/// callers vary only the context and the optional name, which is passed on as given, null included.
/// </summary>
internal sealed class DocumentRoot : ObjectBase
{
    public DocumentRoot(DocumentContext context, string? name = null)
        : base(context, NodeKind.HA, name, (RecordFlags)2048u)
    {
    }
}

internal sealed class EmptyNodeList : Yy, Dy, ParseResult
{
    public string TextContent()
    {
        return WA.n;
    }

    public ParseResult[] ChildNodes()
    {
        return Array.Empty<ParseResult>();
    }

    public string NodeName()
    {
        return WA.n;
    }
}

/// <summary>
/// Single-method lookup of a style rule by name; the rT type is shared with the property lookup
/// below.
/// </summary>
internal interface IStyleLookup
{
    rT FindStyleRule(string name);
}

internal interface IFontResolver
{
    FA ResolveFont(string name);
}

internal interface ICssProvider : uE
{
    Yw GetCssSheet();
}

/// <summary>
/// Single-method source of a QE instance, with no arguments.
/// </summary>
internal interface IProvider
{
    QE Provide();
}

internal enum SelectionScope : byte
{
    None,
    Rows,
    Cols,
    Groups,
    All
}

/// <summary>
/// Adds a textual description to an ITreeItem.
/// </summary>
internal interface IDescribed : ITreeItem
{
    string Description();
}

internal interface IPropertyLookup
{
    rT FindPropertyValue(string name);
}

internal interface ICancellableTask
{
    /// <summary>
    /// StartAsync hands the action a CancellationToken, so long work can observe cancellation;
    /// Start and Stop take no arguments.
    /// </summary>
    tA StartAsync(Action<CancellationToken> action, o options);

    void Start();

    void Stop();
}

/// <summary>
/// Painting reads its inputs through ValueContext, which exposes only a value, an offset and a
/// factor as doubles.
/// </summary>
internal interface IPainter : Dy, ParseResult
{
    JR Paint(ValueContext context);
}

internal interface IAsyncSource<TResult> : tA
{
    Task<TResult> GetResultAsync();
}

/// <summary>
/// Write contract combining counting with a movable position: Position reads it, Seek sets it, and
/// writes take either one byte or a buffer slice given by offset and count.
/// </summary>
internal interface IBufferWriter : ICounter, tM
{
    int Position();

    void Seek(int position);

    void WriteBytes(byte[] buffer, int offset, int count);

    void WriteByte(byte value);
}

/// <summary>
/// Mixin for nodes that can take children; array parameters let several nodes be appended or
/// prepended in one call.
/// </summary>
[DomName("ParentNode")]
[A]
internal interface IRecordValidated
{
    [DomName("append")]
    void Append(IPrintable[] nodes);

    [DomName("prepend")]
    void Prepend(IPrintable[] nodes);
}

[DomName("CSSMarginRule")]
internal interface ICssMarginRule : INode, ITreeItem
{
    [DomName("name")]
    string Name { get; }

    [DomName("style")]
    [X("cssText")]
    ux Style { get; }
}

/// <summary>
/// Element contract that gathers the node, naming, record, parent and copy interfaces and adds
/// namespace-qualified attribute methods and shadow root creation.
/// </summary>
[DomName("Element")]
internal interface IHandle : IPrintable, INamed, IBinaryRecord, IRecordValidated, IPersistent, ICopyable
{
    [DomName("insertAdjacentHTML")]
    void InsertAdjacentHtml(QR position, string html);

    [DomName("setAttributeNS")]
    void SetAttributeNs(string namespaceUri, string name, string value);

    [DomName("removeAttributeNS")]
    bool RemoveAttributeNs(string namespaceUri, string localName);

    [DomName("attachShadow")]
    [ArgumentInfo(0, false)]
    tC AttachShadow(fC mode);
}

[A]
internal interface ICssStyleDeclaration : IEnumerable<fn>, IEnumerable
{
    [DomName("getPropertyValue")]
    string GetPropertyValue(string propertyName);

    [DomName("getPropertyPriority")]
    string GetPropertyPriority(string propertyName);

    [DomName("setProperty")]
    void SetProperty(string propertyName, string value, string priority);

    [DomName("removeProperty")]
    string RemoveProperty(string propertyName);
}

[DomName("CSSPageRule")]
internal interface ICssPageRule : INode, ITreeItem
{
    [DomName("style")]
    [X("cssText")]
    ux Style { get; }
}

[DomName("CSSImportRule")]
internal interface ICssImportRule : INode, ITreeItem
{
    [DomName("media")]
    [X("mediaText")]
    IMediaList Media { get; }
}

/// <summary>
/// Media list that can be enumerated and indexed. The indexer's IndexerName sets the CLR name Item,
/// and its nullable return lets a missing index yield null.
/// </summary>
[DomName("MediaList")]
internal interface IMediaList : IEnumerable<Wn>, IEnumerable, ITreeItem
{
    [IndexerName("Item")]
    [O((p)1)]
    [DomName("item")]
    string? this[int index] { get; }

    [DomName("appendMedium")]
    void AppendMedium(string medium);

    [DomName("removeMedium")]
    void RemoveMedium(string medium);
}

[DomName("NonElementParentNode")]
[A]
internal interface INonElementParent
{
    [DomName("getElementById")]
    IHandle GetElementById(string elementId);
}

/// <summary>
/// Indexed, enumerable node list; the nullable indexer lets an implementation return null for an
/// index with no node.
/// </summary>
[DomName("NodeList")]
internal interface INodeList2 : IEnumerable<IPrintable>, IEnumerable, IBinaryRecord
{
    [IndexerName("Item")]
    [DomName("item")]
    [O((p)1)]
    IPrintable? this[int index] { get; }
}

/// <summary>
/// Loader constrained to uE resources; Exists tests a type string, and LoadAsync takes a
/// cancellation token.
/// </summary>
internal interface IAsyncLoader<TResource> where TResource : uE
{
    bool Exists(string type);

    Task<TResource> LoadAsync(fP request, CancellationToken cancel);
}

internal interface ICounter
{
    int Count();

    int Index(int position);
}

/// <summary>
/// Timer registration returns an int that the matching clear method takes as its handle; the
/// handler receives a dC argument.
/// </summary>
[DomName("WindowTimers")]
[A]
internal interface IWindowTimers
{
    [DomName("setTimeout")]
    int SetTimeout(Action<dC> handler, int timeout);

    [DomName("clearTimeout")]
    void ClearTimeout(int handle);

    [DomName("setInterval")]
    int SetInterval(Action<dC> handler, int timeout);

    [DomName("clearInterval")]
    void ClearInterval(int handle);
}

/// <summary>
/// Navigation methods return nullable nodes, so each step can report that no node lies in that
/// direction.
/// </summary>
[DomName("TreeWalker")]
internal interface ITreeWalker
{
    [DomName("nextNode")]
    IPrintable? NextNode();

    [DomName("previousNode")]
    IPrintable? PreviousNode();

    [DomName("parentNode")]
    IPrintable? GoToParent();

    [DomName("firstChild")]
    IPrintable? FirstChild();

    [DomName("lastChild")]
    IPrintable? LastChild();

    [DomName("previousSibling")]
    IPrintable? PreviousSibling();

    [DomName("nextSibling")]
    IPrintable? NextSibling();
}

/// <summary>
/// Style sheet contract; InsertRule returns an int for a rule placed at an index, while AddRule and
/// Append take already built objects and have no script name.
/// </summary>
[DomName("CSSStyleSheet")]
internal interface ElementContext : bx, ITreeItem
{
    [DomName("insertRule")]
    int InsertRule(string rule, int index);

    [DomName("deleteRule")]
    void DeleteRule(int index);

    void AddRule(INode rule);

    void Append(ElementContext sheet);
}

internal interface ISignalSource : u6, xv
{
    void Signal(int value);
}

internal interface IDimensions : Ro
{
    int Width();

    int Height();
}

/// <summary>
/// Extends plain width and height with computations from an input value, and variants that take
/// three ints, a mode and the current wz and return a new wz.
/// </summary>
internal interface IMeasurer : IDimensions, Ro
{
    int ComputeWidth(int value);

    int ComputeHeight(int value);

    wz ComputeWidthWith(int first, int second, int third, q6 mode, wz current);

    wz ComputeHeightWith(int first, int second, int third, q6 mode, wz current);
}

internal interface IConverter : rP
{
    oP Convert(X7 input);
}

/// <summary>
/// Block and count reads addressed by index or by x and y, plus IsAvailable to test a position
/// before reading.
/// </summary>
internal interface IBitmapReader : Pz, xv
{
    Xz ReadBlock(int index, Xz block);

    int ReadCount(int x, int y, int count);

    int WriteCount(int x, int y, int count);

    bool IsAvailable(int x, int y);
}

internal interface ValueContext
{
    double Value();

    double Offset();

    double Factor();
}

/// <summary>
/// One synchronous parse from a stream and three cancellable async variants taking text, a stream
/// or an existing sheet.
/// </summary>
internal interface IStyleSheetParser : S, INamed
{
    ElementContext Parse(Stream source);

    Task<ElementContext> ParseTextAsync(string content, CancellationToken cancel);

    Task<ElementContext> ParseStreamAsync(Stream source, CancellationToken cancel);

    Task<ElementContext> ParseSheetAsync(ElementContext sheet, CancellationToken cancel);
}

/// <summary>
/// Generic factory whose constraints tie the document type to yS and the element type to IHandle;
/// flags are passed through as RecordFlags.
/// </summary>
internal interface NodeFactory<TDocument, TElement> where TDocument : yS where TElement : IHandle
{
    TElement Create(TDocument document, string name, string prefix, RecordFlags flags);
}

/// <summary>
/// Two write paths into an H3 writer; the second also takes an encoding name and lP options.
/// </summary>
internal interface IDocumentWriter
{
    void WriteTo(H3 writer, string text);

    void WriteWithOptions(H3 writer, string text, string encoding, lP options);
}
