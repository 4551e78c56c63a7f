/*
 * Declares only contracts, with no method bodies: interfaces for style sheets and CSS rules,
 * element-style objects, timers, loaders, task runners, resolvers and stream transformers, plus
 * several enums, a delegate and a struct. Every type is internal. Many interfaces carry DomName
 * attributes that pair a C# member with a lower-camel-case string such as insertRule or
 * getCueById. Behaviour lives in the implementing classes, so changing a signature here breaks
 * every implementer and caller at once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable 1591

internal interface IElementLookup
{
    IElement FindElement(INode node, string name);
}
/// <summary>
/// Rule editing is by position: InsertRule takes an index and returns an int, and DeleteRule takes
/// an index. AddRule and AddStyleSheet take objects and carry no DomName attribute, so they sit
/// outside the attribute-named members.
/// </summary>
[DomName("CSSStyleSheet")]
internal interface ICssStyleSheet : IStyleSheet, IStyleFormattable
{
    [DomName("insertRule")]
    int InsertRule(string rule, int index);
    [DomName("deleteRule")]
    void DeleteRule(int index);
    void AddRule(ICssRule rule);
    void AddStyleSheet(ICssStyleSheet sheet);
}
/// <summary>
/// A handler gets the whole batch of ItemRecord values as one array, together with a single shared
/// ItemContext, rather than being called once per item.
/// </summary>
internal delegate void ItemHandler(ItemRecord[] items, ItemContext context);
internal interface IResolver
{
    ResolvedEntry Resolve(string key);
}
/// <summary>
/// MapRange and UnmapRange take the same range-plus-offset pair. A caller can pass the result of
/// one, with the same offset, to the other. MapIndex does the same job for a single position.
/// </summary>
internal interface IIndexMapper : IMapping
{
    int MapIndex(int index);
    TextRange MapRange(TextRange range, int offset);
    TextRange UnmapRange(TextRange range, int offset);
}
/// <summary>
/// There are two ways to walk the items: foreach through IEnumerable&lt;ICollectionItem&gt;, or
/// GetCount together with the int indexer.
/// </summary>
internal interface IItemCollection : System.Collections.Generic.IEnumerable<ICollectionItem>, System.Collections.IEnumerable, IStyleFormattable
{
    int GetCount();
    ICollectionItem this[int index] { get; }
}
/// <summary>
/// Check is the only member that takes the value and a strict flag. The enabled, visible and
/// read-only queries depend on the context alone, so a caller can test them before it has a value
/// to validate.
/// </summary>
internal interface IValueChecker
{
    string Describe();
    bool Check(IValueContext context, bool strict, string value);
    bool IsEnabled(IValueContext context);
    bool IsVisible(IValueContext context);
    bool IsReadOnly(IValueContext context);
}
/// <summary>
/// Cues can be reached by position, using Length with the indexer, or by string id through
/// GetCueById.
/// </summary>
[DomName("TextTrackCueList")]
internal interface ITextTrackCueList : System.Collections.Generic.IEnumerable<ITextTrackCue>, System.Collections.IEnumerable
{
    [DomName("length")]
    int Length { get; }
    ITextTrackCue this[int index] { get; }
    [DomName("getCueById")]
    ITextTrackCue GetCueById(string id);
}
/// <summary>
/// Unknown is declared first, so it has the value 0 and is what default(ResolutionUnit) and an
/// unset field hold.
/// </summary>
internal enum ResolutionUnit
{
    Unknown,
    DotsInch,
    DotsCm,
}
/// <summary>
/// There are two logging entry points: LogWithCode adds a numeric code next to the level and
/// message. Level is a plain int, so any ordering of levels is left to implementers. Flush is a
/// separate call.
/// </summary>
internal interface ILogger
{
    void LogWithCode(int level, int code, string message);
    void LogMessage(int level, string message);
    void Flush();
}
[DomName("CSSPageRule")]
internal interface ICssPageRule : ICssRule, IStyleFormattable
{
    [DomPutForwards("cssText")]
    [DomName("style")]
    ICssStyleDeclaration Style { get; }
}
/// <summary>
/// SetSelectionRange takes the direction as a free string, not an enum, so its accepted values are
/// not checked by the type system.
/// </summary>
[DomName("HTMLTextAreaElement")]
internal interface ITextAreaElement : IRecordPayload, ISizeable, INamedEntry, IValueHolder, IRecordTarget, IRecordLayout, IRecordWriter, IRecordReader, IRecordIdentity, IFormControl
{
    [DomName("select")]
    void Select();
    [DomName("setSelectionRange")]
    void SetSelectionRange(int start, int end, string direction);
}
[DomName("CSSMarginRule")]
internal interface ICssMarginRule : ICssRule, IStyleFormattable
{
    [DomName("name")]
    string Name { get; }
    [DomPutForwards("cssText")]
    [DomName("style")]
    ICssStyleDeclaration Style { get; }
}
/// <summary>
/// Values are written out from 0 to 5. FF_DONTCARE is 0, so a zeroed or default field reads as
/// FF_DONTCARE.
/// </summary>
internal enum FontFamily
{
    FF_DONTCARE = 0,
    FF_ROMAN = 1,
    FF_SWISS = 2,
    FF_MODERN = 3,
    FF_SCRIPT = 4,
    FF_DECORATIVE = 5,
}
/// <summary>
/// Append and Prepend each take an array of INamedEntry, so several entries can be added in one
/// call.
/// </summary>
[DomName("ParentNode")]
[DomNoInterfaceObject]
internal interface IRecordLayout
{
    [DomName("append")]
    void Append(INamedEntry[] nodes);
    [DomName("prepend")]
    void Prepend(INamedEntry[] nodes);
}
/// <summary>
/// Transform and TransformBack share the same index-and-block parameters, so the same index can be
/// passed when transforming a block and when transforming it back.
/// </summary>
internal interface IStreamTransformer : IStreamComponent, IMapping
{
    DataBlock Transform(int index, DataBlock block);
    DataBlock TransformBack(int index, DataBlock block);
}
internal interface IStreamWriter
{
    void WriteTo(DocumentModel document, System.IO.Stream stream, WriteOptions options);
}
[DomName("HTMLMetaElement")]
internal interface IMetaElement : IRecordPayload, ISizeable, INamedEntry, IValueHolder, IRecordTarget, IRecordLayout, IRecordWriter, IRecordReader, IRecordIdentity
{
    string GetContent();
    void SetContent(string content);
}
/// <summary>
/// The int returned by SetTimeout or SetInterval is the handle that ClearTimeout or ClearInterval
/// takes later. Each callback receives an IWindow as its argument.
/// </summary>
[DomName("WindowTimers")]
[DomNoInterfaceObject]
internal interface IWindowTimers
{
    [DomName("setTimeout")]
    int SetTimeout(System.Action<IWindow> handler, int timeout);
    [DomName("clearTimeout")]
    void ClearTimeout(int handle);
    [DomName("setInterval")]
    int SetInterval(System.Action<IWindow> handler, int timeout);
    [DomName("clearInterval")]
    void ClearInterval(int handle);
}
internal struct Limits
{
    public static readonly int Value;
}
[DomName("HTMLMarqueeElement")]
internal interface IMarqueeElement : IRecordPayload, ISizeable, INamedEntry, IValueHolder, IRecordTarget, IRecordLayout, IRecordWriter, IRecordReader, IRecordIdentity
{
    int GetLoopCount();
}
internal interface INameProvider : IStyleFormattable
{
    string GetName();
}
[DomName("TouchList")]
internal interface ITouchList
{
    [DomName("length")]
    int Length { get; }
    [DomAccessor(Accessors.Getter)]
    [DomName("item")]
    ITouch this[int index] { get; }
}
/// <summary>
/// Width, height and depth are returned as three separate doubles rather than one size value.
/// </summary>
internal interface IMeasurable
{
    double GetWidth();
    double GetHeight();
    double GetDepth();
}
[DomName("CSSKeyframeRule")]
internal interface ICssKeyframeRule : ICssRule, IStyleFormattable
{
    [DomName("style")]
    ICssStyleDeclaration Style { get; }
}
internal enum FloodFillMode
{
    FLOODFILLBORDER,
    FLOODFILLSURFACE,
}
internal interface IFontLoader
{
    LoadedFont Load(string name);
}
/// <summary>
/// Every member is given an explicit integer constant instead of being auto-numbered, so the
/// numbers themselves are the contract. Reordering the members changes nothing, but editing a value
/// changes what that member produces when it is cast or passed on.
/// </summary>
internal enum RasterOperation
{
    BLACKNESS = 0x42,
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
    D = 11141161,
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
    WHITENESS = 16711778,
}
[DomName("CSSImportRule")]
internal interface ICssImportRule : ICssRule, IStyleFormattable
{
    [DomPutForwards("mediaText")]
    [DomName("media")]
    IMediaList Media { get; }
}
/// <summary>
/// RunAsync passes a CancellationToken into the action, so the work itself must watch that token to
/// stop early. Start and Stop control the runner as a whole rather than a single task.
/// </summary>
internal interface ITaskRunner
{
    ITask RunAsync(System.Action<System.Threading.CancellationToken> action, TaskOptions options);
    void Start();
    void Stop();
}
/// <summary>
/// There is one synchronous overload taking a stream. The three asynchronous overloads take a
/// source string, a stream, or an existing ICssStyleSheet, each with a CancellationToken, and
/// return Task&lt;ICssStyleSheet&gt;.
/// </summary>
internal interface IStyleSheetLoader : ILoader, IValueHolder
{
    ICssStyleSheet LoadStyleSheet(System.IO.Stream stream);
    System.Threading.Tasks.Task<ICssStyleSheet> LoadStyleSheet(string source, System.Threading.CancellationToken cancellationToken);
    System.Threading.Tasks.Task<ICssStyleSheet> LoadStyleSheet(System.IO.Stream stream, System.Threading.CancellationToken cancellationToken);
    System.Threading.Tasks.Task<ICssStyleSheet> LoadStyleSheet(ICssStyleSheet sheet, System.Threading.CancellationToken cancellationToken);
}
[DomName("VideoTrack")]
internal interface IVideoTrack
{
    [DomName("id")]
    string Id { get; }
    [DomName("kind")]
    string Kind { get; }
    [DomName("label")]
    string Label { get; }
    [DomName("language")]
    string Language { get; }
    [DomName("selected")]
    bool Selected { get; set; }
}
/// <summary>
/// Backed by a byte, so False is 0, True is 1 and Inherited is 2. A zeroed value reads as False,
/// not Inherited.
/// </summary>
internal enum InheritableBool : byte
{
    False,
    True,
    Inherited,
}
/// <summary>
/// The generic constraints require TContext to implement IValueContext and TResult to implement
/// ISizeable. Resolve receives a name, a value and an ObjectKind alongside the context.
/// </summary>
internal interface IEntryResolver<TContext, TResult> where TContext : IValueContext where TResult : ISizeable
{
    TResult Resolve(TContext context, string name, string value, ObjectKind kind);
}
[DomName("MediaList")]
internal interface IMediaList : System.Collections.Generic.IEnumerable<IMedium>, System.Collections.IEnumerable, IStyleFormattable
{
    [DomName("appendMedium")]
    void AppendMedium(string medium);
    [DomName("removeMedium")]
    void RemoveMedium(string medium);
    [DomAccessor(Accessors.Getter)]
    [DomName("item")]
    string this[int index] { get; }
}
/// <summary>
/// Adds one conversion on top of IReaderComponent and IConverter: it turns an IMeasurable source
/// into a ReaderResult.
/// </summary>
internal interface IReaderAdapter : IReaderComponent, IConverter
{
    ReaderResult Convert(IMeasurable source);
}
/// <summary>
/// Extends ITask with GetResultAsync, which returns an awaitable Task&lt;TResult&gt;.
/// </summary>
internal interface ITaskProvider<TResult> : ITask
{
    System.Threading.Tasks.Task<TResult> GetResultAsync();
}
internal interface IFactory
{
    IProduct Create();
}
/// <summary>
/// Because of [Flags], the positive members combine bitwise. For example, ENCODING2D | FILLBITS is
/// 1 | 4 = 5, and HasFlag(UNCOMPRESSED) on that value is false because bit 2 is clear.
/// </summary>
[Flags]
internal enum ReadOptions
{
    /// <summary>
    /// -1 has every bit set in two's complement, so UNKNOWN &amp; FILLBITS is nonzero and HasFlag
    /// reports every flag as present on UNKNOWN. Compare with == UNKNOWN before testing individual
    /// flags.
    /// </summary>
    UNKNOWN = -1,
    ENCODING2D = 1 << 0,
    UNCOMPRESSED = 1 << 1,
    FILLBITS = 1 << 2,
}
#pragma warning restore 1591
