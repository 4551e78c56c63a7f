/*
 * Contracts for the CSS object model: rule kinds, rule and media lists, and the serializer,
 * matcher and style-source plumbing behind them. Style text comes in through IResolver or
 * IStyleFactory as an IStyleSource. That source can test an element against a scope and then push
 * its declarations into an IDataSetter. ICssValueSerializer turns properties, selectors, sheets
 * and nodes back into text.
 */
using System.Collections;
using System.Collections.Generic;

[DomName("CSSFontFeatureValuesRule")]
internal interface IFontFeatureValuesRule : ICssRule, IStyleFormattable
{
    [DomName("fontFamily")]
    string FontFamily { get; set; }
}

[DomName("CSSImportRule")]
internal interface IMediaRule : ICssRule, IStyleFormattable
{
    [DomName("media")]
    [DomPutForwards("mediaText")]
    IMediaList Media { get; }
}

[DomName("CSSKeyframesRule")]
internal interface IKeyframesRule : ICssRule, IStyleFormattable
{
    [DomName("appendRule")]
    void AppendRule(string rule);

    [DomName("deleteRule")]
    void DeleteRule(string key);
}

[DomName("CSSSupportsRule")]
internal interface ISupportsRule : IConditionRule, IGroupingRule, ICssRule, IStyleFormattable
{
    IRuleMatcher GetCondition();
}

[DomName("CSSPseudoElementList")]
internal interface ICssPseudoElementList
{
    [DomName("item")]
    [DomAccessor(Accessors.Getter)]
    ICssPseudoElement this[int index] { get; }

    ICssPseudoElement GetByName(string name);
}

[DomName("CSSRuleList")]
internal interface ICssRuleList : IEnumerable<ICssRule>, IEnumerable
{
    [DomName("item")]
    [DomAccessor(Accessors.Getter)]
    ICssRule this[int index] { get; }
}

[DomName("MediaList")]
internal interface IMediaList : IEnumerable<ICssMedium>, IEnumerable, IStyleFormattable
{
    [DomAccessor(Accessors.Getter)]
    [DomName("item")]
    string this[int index] { get; }

    [DomName("appendMedium")]
    void AppendMedium(string medium);

    [DomName("removeMedium")]
    void RemoveMedium(string medium);
}

internal interface ICssValueSerializer
{
    /// <summary>
    /// Properties and nodes each have a Format and a FormatRaw method, so callers choose between
    /// the two renderings on every call.
    /// </summary>
    string Format(ICssProperty property);

    string FormatRaw(ICssProperty property);

    string Format(ICssSelector selector);

    string Format(ICssStyleSheet sheet);

    string Format(ICssRuleSet rules);

    string Format(IChildNode node, bool flag);

    string FormatRaw(IChildNode node, bool flag);
}

internal interface ITextSerializer
{
    void Serialize(System.IO.TextWriter writer, ICssValueSerializer formatter);
}

internal interface IRuleMatcher : IStyleFormattable
{
    bool Matches(IMetrics metrics);
}

internal interface IStyleSource
{
    bool Matches(IChildNode element, IChildNode scope);

    /// <summary>
    /// Writes this source's output through the given setter rather than returning it.
    /// </summary>
    void Apply(IDataSetter setter);
}

internal interface IResolver
{
    IStyleSource Resolve(string text);
}

internal interface IDataSetter
{
    /// <summary>
    /// The important argument arrives as a string, not a bool.
    /// </summary>
    void Write(string name, string value, string important);

    void Write(string text);

    void WriteRaw(string text);

    void Write(string name, int start, int end, IStyleSource source);

    void Clear(string name);

    void Remove(string name);

    void Reset(string name);

    void WriteAll(IEnumerable<IStyleSource> sources);

    void WriteAllWithNames(IEnumerable<IStyleSource> sources, IEnumerable<string> names);

    void WriteRawAll(IEnumerable<IStyleSource> sources);
}

internal interface IStyleFactory
{
    IStyleSource CreateStyle(string text);
}

internal interface IStyleBuilder
{
    /// <summary>
    /// Builds one style source from four text parts and a single boolean flag.
    /// </summary>
    IStyleSource Build(string prefix, string name, string op, string value, bool insensitive);
}

internal interface IStringSource : IStyleFormattable
{
    string ReadText();

    string ReadRawText();

    bool Accepts(RenderRequest request);
}
