/// <summary>
/// Holds a case-insensitive map from string keys to RegistryEntry objects, filled with a fixed set
/// of rows when it is constructed and then read or changed through three public methods. Resolve is
/// the read path: a known key returns the stored entry, and any other input, including null or
/// empty, gets a new entry from CreateFallback, so for a key not in the table it never returns
/// null. TakeEntry removes and returns a stored entry, and Resolve then treats that key as unknown
/// until Register adds it again. Register and TakeEntry change the same dictionary that Resolve
/// reads, so what Resolve returns for a key depends on which of those calls came before it.
/// </summary>
internal sealed class ResolverTable : Registry2
{
    /// <summary>
    /// The one store behind every lookup and change. It is assigned once in the constructor and
    /// never replaced, but its contents change through Register and TakeEntry, so it does not stay
    /// equal to the seeded rows.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<string, RegistryEntry> entries;

    /// <summary>
    /// Takes no input and builds a new dictionary on each call, so every instance starts with the
    /// same seeded rows. Register or TakeEntry on one instance leaves every other instance
    /// unchanged.
    /// </summary>
    public ResolverTable()
    {
        // OrdinalIgnoreCase compares characters without regard to letter case and without the
        // current culture, so a lookup for "NAME" finds a row stored under "Name". It also means
        // two seeded keys that differ only in case count as duplicates here.
        System.Collections.Generic.Dictionary<string, RegistryEntry> table = new System.Collections.Generic.Dictionary<string, RegistryEntry>(System.StringComparer.OrdinalIgnoreCase);
        // Each row passes its key expression again as the entry's first constructor argument, so
        // the key and that argument always come from the same member. The last two arguments are
        // null here and in many rows; later rows fill the fifth, the sixth or both. Dictionary.Add
        // throws ArgumentException on a key already present, compared without case, and
        // ArgumentNullException on a null key, so every key member must be non-null and distinct
        // from all the others.
        table.Add(SecondaryConfig.Label, new RegistryEntry(SecondaryConfig.Label, SecondaryConfig.Handler, SecondaryConfig.Priority, SecondaryConfig.Source, null, null));
        table.Add(SecondaryDefaults.Name, new RegistryEntry(SecondaryDefaults.Name, SecondaryDefaults.Mode, SecondaryDefaults.Level, SecondaryDefaults.Style, null, null));
        table.Add(Xh.SecondaryName, new RegistryEntry(Xh.SecondaryName, Xh.SecondaryKind, Xh.SecondaryLevel, Xh.SecondaryMode, null, null));
        table.Add(PrimaryDefaults5.Label, new RegistryEntry(PrimaryDefaults5.Label, PrimaryDefaults5.Spec, PrimaryDefaults5.Kind, PrimaryDefaults5.Key, null, null));
        table.Add(DefaultStyles.Name, new RegistryEntry(DefaultStyles.Name, DefaultStyles.Style, DefaultStyles.Mode, DefaultStyles.Policy, null, null));
        // Rows like this one take the key from a member named Z and the next three arguments from
        // members u, y and C of the same type, in that order.
        table.Add(NB.Z, new RegistryEntry(NB.Z, NB.u, NB.y, NB.C, null, null));
        table.Add(DefaultResolvers.DefaultName, new RegistryEntry(DefaultResolvers.DefaultName, DefaultResolvers.DefaultResolver, DefaultResolvers.DefaultMode, DefaultResolvers.DefaultLookup, null, null));
        table.Add(DefaultSettings23.DefaultName, new RegistryEntry(DefaultSettings23.DefaultName, DefaultSettings23.DefaultSource, DefaultSettings23.DefaultMode, DefaultSettings23.DefaultHandler, null, null));
        table.Add(ParserDefaults2.FallbackLabel, new RegistryEntry(ParserDefaults2.FallbackLabel, ParserDefaults2.FallbackParser, ParserDefaults2.FallbackPrecedence, ParserDefaults2.FallbackValue, null, null));
        table.Add(r9.Z, new RegistryEntry(r9.Z, r9.u, r9.y, r9.C, null, null));
        table.Add(PrimaryDefaults4.DefaultKey, new RegistryEntry(PrimaryDefaults4.DefaultKey, PrimaryDefaults4.DefaultValue, PrimaryDefaults4.DefaultMode, PrimaryDefaults4.DefaultSource, null, null));
        table.Add(DefaultValues6.DefaultCulture, new RegistryEntry(DefaultValues6.DefaultCulture, DefaultValues6.DefaultItems, DefaultValues6.DefaultFlags, DefaultValues6.DefaultProvider, null, null));
        table.Add(YB.Z, new RegistryEntry(YB.Z, YB.u, YB.y, YB.C, null, null));
        table.Add(tT.Z, new RegistryEntry(tT.Z, tT.u, tT.y, tT.C, null, null));
        table.Add(Defaults4.DefaultName, new RegistryEntry(Defaults4.DefaultName, Defaults4.DefaultMode, Defaults4.DefaultLevel, Defaults4.DefaultValue, null, null));
        // The key here comes from a member named ccr rather than Z, while the next three arguments
        // still come from u, y and C. The member that supplies the key is not the same in every
        // row.
        table.Add(G9.ccr, new RegistryEntry(G9.ccr, G9.u, G9.y, G9.C, null, null));
        table.Add(Defaults6.DefaultText, new RegistryEntry(Defaults6.DefaultText, Defaults6.DefaultStyle, Defaults6.DefaultMode, Defaults6.DefaultProvider, null, null));
        table.Add(M9.Z, new RegistryEntry(M9.Z, M9.u, M9.y, M9.C, null, null));
        table.Add(DefaultSettings11.DefaultText, new RegistryEntry(DefaultSettings11.DefaultText, DefaultSettings11.DefaultMode, DefaultSettings11.DefaultLevel, DefaultSettings11.DefaultKind, null, null));
        table.Add(Q9.Z, new RegistryEntry(Q9.Z, Q9.u, Q9.y, Q9.C, null, null));
        table.Add(DefaultOptions.DefaultName, new RegistryEntry(DefaultOptions.DefaultName, DefaultOptions.DefaultMode, DefaultOptions.DefaultLevel, DefaultOptions.DefaultHandler, null, null));
        table.Add(PrimaryDefaults6.Name, new RegistryEntry(PrimaryDefaults6.Name, PrimaryDefaults6.Brush, PrimaryDefaults6.Alignment, PrimaryDefaults6.Font, null, null));
        table.Add(lg.Z, new RegistryEntry(lg.Z, lg.u, lg.y, lg.C, null, null));
        table.Add(DefaultRenderSettings.defaultLabel, new RegistryEntry(DefaultRenderSettings.defaultLabel, DefaultRenderSettings.defaultStyle, DefaultRenderSettings.defaultMode, DefaultRenderSettings.defaultTheme, null, null));
        // A type with a long name can also use the Z, u, y, C members. The layout of a row follows
        // the members it passes, not how its type is named.
        table.Add(FallbackOptions2.Z, new RegistryEntry(FallbackOptions2.Z, FallbackOptions2.u, FallbackOptions2.y, FallbackOptions2.C, null, null));
        table.Add(DefaultValues.Label, new RegistryEntry(DefaultValues.Label, DefaultValues.Identifier, DefaultValues.Mode, DefaultValues.Handler, null, null));
        table.Add(Defaults2.DefaultName, new RegistryEntry(Defaults2.DefaultName, Defaults2.DefaultResolver, Defaults2.DefaultMode, Defaults2.DefaultLookup, null, null));
        table.Add(T9.Z, new RegistryEntry(T9.Z, T9.u, T9.y, T9.C, null, null));
        table.Add(DefaultSettings14.DefaultTitle, new RegistryEntry(DefaultSettings14.DefaultTitle, DefaultSettings14.DefaultSource, DefaultSettings14.DefaultFlags, DefaultSettings14.DefaultMode, null, null));
        table.Add(FontDefaults2.Name, new RegistryEntry(FontDefaults2.Name, FontDefaults2.Style, FontDefaults2.Charset, FontDefaults2.Font, null, null));
        table.Add(SharedDefaults.DefaultKey, new RegistryEntry(SharedDefaults.DefaultKey, SharedDefaults.DefaultParser, SharedDefaults.DefaultPrecedence, SharedDefaults.DefaultValue, null, null));
        table.Add(nB.Z, new RegistryEntry(nB.Z, nB.u, nB.y, nB.C, null, null));
        table.Add(rB.Z, new RegistryEntry(rB.Z, rB.u, rB.y, rB.C, null, null));
        table.Add(hB.Z, new RegistryEntry(hB.Z, hB.u, hB.y, hB.C, null, null));
        table.Add(jB.Z, new RegistryEntry(jB.Z, jB.u, jB.y, jB.C, null, null));
        table.Add(iB.Z, new RegistryEntry(iB.Z, iB.u, iB.y, iB.C, null, null));
        table.Add(QB.Z, new RegistryEntry(QB.Z, QB.u, QB.y, QB.C, null, null));
        table.Add(SecondaryDefaults5.SecondaryName, new RegistryEntry(SecondaryDefaults5.SecondaryName, SecondaryDefaults5.SecondaryFilter, SecondaryDefaults5.SecondaryFlags, SecondaryDefaults5.SecondaryAlias, null, null));
        table.Add(n9.Z, new RegistryEntry(n9.Z, n9.u, n9.y, n9.C, null, null));
        table.Add(DefaultConfig.Name, new RegistryEntry(DefaultConfig.Name, DefaultConfig.Entry, DefaultConfig.Kind, DefaultConfig.Flags, null, null));
        table.Add(ServiceDefaults2.DefaultName, new RegistryEntry(ServiceDefaults2.DefaultName, ServiceDefaults2.DefaultPolicy, ServiceDefaults2.DefaultFlags, ServiceDefaults2.DefaultValue, null, null));
        table.Add(AltDefaultTable.Name, new RegistryEntry(AltDefaultTable.Name, AltDefaultTable.Provider, AltDefaultTable.Level, AltDefaultTable.Source, null, null));
        table.Add(MB.Z, new RegistryEntry(MB.Z, MB.u, MB.y, MB.C, null, null));
        table.Add(FallbackSettings2.FallbackName, new RegistryEntry(FallbackSettings2.FallbackName, FallbackSettings2.FallbackStyle, FallbackSettings2.FallbackLevel, FallbackSettings2.FallbackMode, null, null));
        table.Add(I9.DefaultName, new RegistryEntry(I9.DefaultName, I9.DefaultItems, I9.DefaultMode, I9.DefaultStyle, null, null));
        table.Add(wg.Z, new RegistryEntry(wg.Z, wg.u, wg.y, wg.C, null, null));
        table.Add(DefaultSettings22.DefaultTitle, new RegistryEntry(DefaultSettings22.DefaultTitle, DefaultSettings22.DefaultStyle, DefaultSettings22.DefaultLevel, DefaultSettings22.DefaultBrush, null, null));
        table.Add(DefaultSettings3.DefaultName, new RegistryEntry(DefaultSettings3.DefaultName, DefaultSettings3.DefaultProvider, DefaultSettings3.DefaultMode, DefaultSettings3.DefaultFormatter, null, null));
        table.Add(DefaultSettings6.Label, new RegistryEntry(DefaultSettings6.Label, DefaultSettings6.Icon, DefaultSettings6.Alignment, DefaultSettings6.Font, null, null));
        table.Add(PrimaryConfig.Label, new RegistryEntry(PrimaryConfig.Label, PrimaryConfig.Handler, PrimaryConfig.Priority, PrimaryConfig.Source, null, null));
        table.Add(DefaultSettings20.DefaultText, new RegistryEntry(DefaultSettings20.DefaultText, DefaultSettings20.DefaultKind, DefaultSettings20.DefaultLevel, DefaultSettings20.DefaultSource, null, null));
        table.Add(DefaultStyles2.DefaultName, new RegistryEntry(DefaultStyles2.DefaultName, DefaultStyles2.DefaultBrush, DefaultStyles2.DefaultMode, DefaultStyles2.DefaultFont, null, null));
        table.Add(DefaultOptions3.DefaultText, new RegistryEntry(DefaultOptions3.DefaultText, DefaultOptions3.DefaultBrush, DefaultOptions3.DefaultFlags, DefaultOptions3.DefaultFormat, null, null));
        table.Add(Wg.Z, new RegistryEntry(Wg.Z, Wg.u, Wg.y, Wg.C, null, null));
        table.Add(BrushDefaults.DefaultName, new RegistryEntry(BrushDefaults.DefaultName, BrushDefaults.DefaultItems, BrushDefaults.DefaultMode, BrushDefaults.DefaultStyle, null, null));
        table.Add(ModeDefaults.Title, new RegistryEntry(ModeDefaults.Title, ModeDefaults.Rules, ModeDefaults.Kind, ModeDefaults.Default, null, null));
        table.Add(DefaultValues3.DefaultText, new RegistryEntry(DefaultValues3.DefaultText, DefaultValues3.DefaultAlignment, DefaultValues3.DefaultKind, DefaultValues3.DefaultValue, null, null));
        table.Add(DefaultSettings17.Name, new RegistryEntry(DefaultSettings17.Name, DefaultSettings17.Policy, DefaultSettings17.Level, DefaultSettings17.Provider, null, null));
        table.Add(DefaultSettings18.DefaultName, new RegistryEntry(DefaultSettings18.DefaultName, DefaultSettings18.DefaultFill, DefaultSettings18.DefaultMode, DefaultSettings18.DefaultNode, null, null));
        // This is the first row that passes a value instead of null as the fifth constructor
        // argument. The sixth argument is still null.
        table.Add(Xg.DefaultName, new RegistryEntry(Xg.DefaultName, Xg.DefaultKind, Xg.DefaultLevel, Xg.DefaultMode, Xg.DefaultNames, null));
        table.Add(PrimaryDefaults.Name, new RegistryEntry(PrimaryDefaults.Name, PrimaryDefaults.Mode, PrimaryDefaults.Level, PrimaryDefaults.Style, null, null));
        table.Add(L9.Z, new RegistryEntry(L9.Z, L9.u, L9.y, L9.C, null, null));
        table.Add(DefaultTable.Name, new RegistryEntry(DefaultTable.Name, DefaultTable.Provider, DefaultTable.Level, DefaultTable.Source, null, null));
        table.Add(DefaultProfile.Name, new RegistryEntry(DefaultProfile.Name, DefaultProfile.Category, DefaultProfile.Mode, DefaultProfile.Handler, null, null));
        table.Add(DefaultOptions4.Z, new RegistryEntry(DefaultOptions4.Z, DefaultOptions4.u, DefaultOptions4.y, DefaultOptions4.C, null, null));
        table.Add(DefaultOptions2.DefaultLabel, new RegistryEntry(DefaultOptions2.DefaultLabel, DefaultOptions2.DefaultDescriptor, DefaultOptions2.DefaultMode, DefaultOptions2.DefaultLogger, null, null));
        table.Add(DefaultCaptions.DefaultCaption, new RegistryEntry(DefaultCaptions.DefaultCaption, DefaultCaptions.DefaultHandler, DefaultCaptions.DefaultKind, DefaultCaptions.DefaultSource, null, null));
        table.Add(Fallbacks.FallbackText, new RegistryEntry(Fallbacks.FallbackText, Fallbacks.FallbackStyle, Fallbacks.FallbackMode, Fallbacks.FallbackProvider, null, null));
        table.Add(ZT.Z, new RegistryEntry(ZT.Z, ZT.u, ZT.y, ZT.C, null, null));
        table.Add(SecondaryDefaults8.Caption, new RegistryEntry(SecondaryDefaults8.Caption, SecondaryDefaults8.Spec, SecondaryDefaults8.Kind, SecondaryDefaults8.Key, null, null));
        table.Add(Defaults8.DefaultLabel, new RegistryEntry(Defaults8.DefaultLabel, Defaults8.DefaultOptions, Defaults8.DefaultMode, Defaults8.DefaultItem, null, null));
        table.Add(Defaults10.Title, new RegistryEntry(Defaults10.Title, Defaults10.Style, Defaults10.Alignment, Defaults10.Theme, Defaults10.Tags, null));
        table.Add(DefaultSettings4.DefaultTitle, new RegistryEntry(DefaultSettings4.DefaultTitle, DefaultSettings4.DefaultMode, DefaultSettings4.DefaultFlags, DefaultSettings4.DefaultProvider, null, null));
        // Unlike the Z, u, y, C rows above, this row passes its type's members in the order C, U,
        // y, u, with u as the fifth argument instead of null. The same member name does not always
        // land in the same argument slot across rows.
        table.Add(v9.Z, new RegistryEntry(v9.Z, v9.C, v9.U, v9.y, v9.u, null));
        table.Add(FallbackSettings6.Title, new RegistryEntry(FallbackSettings6.Title, FallbackSettings6.Mode, FallbackSettings6.Priority, FallbackSettings6.Source, FallbackSettings6.Tags, null));
        // In this row the fifth argument is null and the sixth is filled, the reverse of the rows
        // that fill only the fifth.
        table.Add(PairDefaults.PrimaryName, new RegistryEntry(PairDefaults.PrimaryName, PairDefaults.Converter, PairDefaults.DefaultKind, PairDefaults.NoValue, null, PairDefaults.AlternateNames));
        table.Add(DefaultSettings.DefaultName, new RegistryEntry(DefaultSettings.DefaultName, DefaultSettings.DefaultProvider, DefaultSettings.DefaultKind, DefaultSettings.DefaultHandler, null, null));
        table.Add(FilterDefaults.DefaultName, new RegistryEntry(FilterDefaults.DefaultName, FilterDefaults.DefaultRule, FilterDefaults.DefaultMode, FilterDefaults.DefaultAction, FilterDefaults.DefaultNames, null));
        table.Add(AlternateOptions2.Name, new RegistryEntry(AlternateOptions2.Name, AlternateOptions2.Handler, AlternateOptions2.Mode, AlternateOptions2.Formatter, null, null));
        table.Add(AlternateConfig.Name, new RegistryEntry(AlternateConfig.Name, AlternateConfig.Entry, AlternateConfig.Kind, AlternateConfig.Flags, null, null));
        table.Add(DefaultValues2.DefaultLabel, new RegistryEntry(DefaultValues2.DefaultLabel, DefaultValues2.DefaultFormat, DefaultValues2.DefaultFlags, DefaultValues2.DefaultKey, null, null));
        table.Add(DefaultSettings21.DefaultLabel, new RegistryEntry(DefaultSettings21.DefaultLabel, DefaultSettings21.DefaultProvider, DefaultSettings21.DefaultKind, DefaultSettings21.DefaultStyle, null, null));
        table.Add(DefaultSettings19.DefaultTitle, new RegistryEntry(DefaultSettings19.DefaultTitle, DefaultSettings19.DefaultItems, DefaultSettings19.DefaultMode, DefaultSettings19.DefaultColor, null, null));
        table.Add(zB.Z, new RegistryEntry(zB.Z, zB.u, zB.y, zB.C, null, null));
        table.Add(aB.Z, new RegistryEntry(aB.Z, aB.u, aB.y, aB.C, null, null));
        table.Add(FallbackSettings4.FallbackLabel, new RegistryEntry(FallbackSettings4.FallbackLabel, FallbackSettings4.FallbackSource, FallbackSettings4.FallbackLevel, FallbackSettings4.FallbackHandler, null, null));
        table.Add(FallbackValues.FallbackTitle, new RegistryEntry(FallbackValues.FallbackTitle, FallbackValues.FallbackPolicy, FallbackValues.FallbackKind, FallbackValues.FallbackOptions, null, null));
        table.Add(LabelDefaults.Title, new RegistryEntry(LabelDefaults.Title, LabelDefaults.Kind, LabelDefaults.Alignment, LabelDefaults.Style, null, null));
        table.Add(wB.Z, new RegistryEntry(wB.Z, wB.u, wB.y, wB.C, null, null));
        table.Add(TertiaryDefaults.TertiaryName, new RegistryEntry(TertiaryDefaults.TertiaryName, TertiaryDefaults.TertiaryProvider, TertiaryDefaults.TertiaryMode, TertiaryDefaults.TertiaryFormat, null, null));
        table.Add(Gg.Z, new RegistryEntry(Gg.Z, Gg.C, Gg.U, Gg.y, Gg.u, null));
        table.Add(Kg.Z, new RegistryEntry(Kg.Z, Kg.C, Kg.U, Kg.y, Kg.u, null));
        table.Add(PrimaryDefaults3.DefaultName, new RegistryEntry(PrimaryDefaults3.DefaultName, PrimaryDefaults3.DefaultHandler, PrimaryDefaults3.DefaultKind, PrimaryDefaults3.DefaultSource, PrimaryDefaults3.DefaultAliases, null));
        table.Add(f9.DefaultName, new RegistryEntry(f9.DefaultName, f9.DefaultMode, f9.DefaultLevel, f9.DefaultProvider, f9.DefaultNames, null));
        table.Add(DefaultSettings12.DefaultLabel, new RegistryEntry(DefaultSettings12.DefaultLabel, DefaultSettings12.DefaultSource, DefaultSettings12.DefaultLevel, DefaultSettings12.DefaultHandler, DefaultSettings12.DefaultTags, null));
        table.Add(z9.Z, new RegistryEntry(z9.Z, z9.C, z9.U, z9.y, z9.u, null));
        table.Add(a9.Z, new RegistryEntry(a9.Z, a9.u, a9.y, a9.C, null, null));
        table.Add(PrimaryDefaults2.PrimaryName, new RegistryEntry(PrimaryDefaults2.PrimaryName, PrimaryDefaults2.PrimaryProvider, PrimaryDefaults2.PrimaryMode, PrimaryDefaults2.PrimaryFormat, PrimaryDefaults2.PrimaryAliases, null));
        table.Add(ProfileDefaults2.DefaultName, new RegistryEntry(ProfileDefaults2.DefaultName, ProfileDefaults2.Rules, ProfileDefaults2.Kind, ProfileDefaults2.Fallback, ProfileDefaults2.Aliases, null));
        table.Add(MT.Z, new RegistryEntry(MT.Z, MT.u, MT.y, MT.C, null, null));
        table.Add(TB.Z, new RegistryEntry(TB.Z, TB.u, TB.y, TB.C, null, null));
        table.Add(c9.Z, new RegistryEntry(c9.Z, c9.C, c9.U, c9.y, c9.u, null));
        table.Add(Defaults5.DefaultName, new RegistryEntry(Defaults5.DefaultName, Defaults5.DefaultHandler, Defaults5.DefaultMode, Defaults5.DefaultValue, Defaults5.DefaultNames, null));
        table.Add(N9.Z, new RegistryEntry(N9.Z, N9.C, N9.U, N9.y, N9.u, null));
        table.Add(AlternateSettings3.AlternateName, new RegistryEntry(AlternateSettings3.AlternateName, AlternateSettings3.AlternateMode, AlternateSettings3.AlternateKind, AlternateSettings3.AlternateStyle, AlternateSettings3.AlternateNames, null));
        table.Add(SecondaryDefaults9.SecondaryTitle, new RegistryEntry(SecondaryDefaults9.SecondaryTitle, SecondaryDefaults9.SecondaryCategory, SecondaryDefaults9.SecondaryKind, SecondaryDefaults9.SecondarySelector, SecondaryDefaults9.SecondaryLabels, null));
        table.Add(CB.Z, new RegistryEntry(CB.Z, CB.C, CB.U, CB.y, CB.u, null));
        table.Add(SecondaryDefaults7.Label, new RegistryEntry(SecondaryDefaults7.Label, SecondaryDefaults7.Catalog, SecondaryDefaults7.Level, SecondaryDefaults7.Profile, SecondaryDefaults7.Labels, null));
        table.Add(DefaultSettings24.DefaultTitle, new RegistryEntry(DefaultSettings24.DefaultTitle, DefaultSettings24.DefaultResolver, DefaultSettings24.DefaultSize, DefaultSettings24.DefaultStyle, DefaultSettings24.DefaultTags, null));
        table.Add(Qg.Z, new RegistryEntry(Qg.Z, Qg.C, Qg.U, Qg.y, Qg.u, null));
        table.Add(DefaultOptions5.DefaultName, new RegistryEntry(DefaultOptions5.DefaultName, DefaultOptions5.DefaultHandler, DefaultOptions5.DefaultMode, DefaultOptions5.DefaultFormatter, DefaultOptions5.DefaultAliases, null));
        table.Add(DefaultSettings7.Z, new RegistryEntry(DefaultSettings7.Z, DefaultSettings7.C, DefaultSettings7.U, DefaultSettings7.y, DefaultSettings7.u, null));
        table.Add(C9.Z, new RegistryEntry(C9.Z, C9.C, C9.U, C9.y, C9.u, null));
        table.Add(Defaults7.DefaultLabel, new RegistryEntry(Defaults7.DefaultLabel, Defaults7.DefaultResolver, Defaults7.DefaultMode, Defaults7.DefaultValue, Defaults7.DefaultNames, null));
        table.Add(SecondaryDefaults3.AlternateName, new RegistryEntry(SecondaryDefaults3.AlternateName, SecondaryDefaults3.AlternateHandler, SecondaryDefaults3.AlternateKind, SecondaryDefaults3.AlternateSource, SecondaryDefaults3.AlternateAliases, null));
        table.Add(Kh.Z, new RegistryEntry(Kh.Z, Kh.C, Kh.U, Kh.y, Kh.u, null));
        table.Add(ag.FontName, new RegistryEntry(ag.FontName, ag.Metrics, ag.Options, ag.Provider, ag.FallbackNames, null));
        table.Add(CommandDefaults.Title, new RegistryEntry(CommandDefaults.Title, CommandDefaults.Scope, CommandDefaults.Mode, CommandDefaults.Handler, CommandDefaults.Aliases, null));
        table.Add(ParserDefaults.DefaultName, new RegistryEntry(ParserDefaults.DefaultName, ParserDefaults.Parser, ParserDefaults.Options, ParserDefaults.Default, ParserDefaults.Aliases, null));
        table.Add(LB.Z, new RegistryEntry(LB.Z, LB.C, LB.U, LB.y, LB.u, null));
        table.Add(fB.FallbackName, new RegistryEntry(fB.FallbackName, fB.FallbackMode, fB.FallbackLevel, fB.FallbackProvider, fB.FallbackNames, null));
        table.Add(ExtraOptions.FallbackName, new RegistryEntry(ExtraOptions.FallbackName, ExtraOptions.FallbackMatchMode, ExtraOptions.FallbackLevel, ExtraOptions.FallbackHandler, ExtraOptions.FallbackNames, null));
        table.Add(Defaults.DefaultLabel, new RegistryEntry(Defaults.DefaultLabel, Defaults.DefaultStyle, Defaults.DefaultMode, Defaults.DefaultItem, Defaults.DefaultLabels, null));
        table.Add(bT.Z, new RegistryEntry(bT.Z, bT.C, bT.U, bT.y, bT.u, null));
        table.Add(UT.Z, new RegistryEntry(UT.Z, UT.C, UT.U, UT.y, UT.u, null));
        table.Add(SharedDefaults2.DefaultTitle, new RegistryEntry(SharedDefaults2.DefaultTitle, SharedDefaults2.DefaultProvider, SharedDefaults2.DefaultResult, SharedDefaults2.DefaultSource, SharedDefaults2.DefaultNames, null));
        table.Add(FallbackFontDefaults.Name, new RegistryEntry(FallbackFontDefaults.Name, FallbackFontDefaults.Style, FallbackFontDefaults.Charset, FallbackFontDefaults.Font, FallbackFontDefaults.Aliases, null));
        table.Add(FallbackSettings5.FallbackTitle, new RegistryEntry(FallbackSettings5.FallbackTitle, FallbackSettings5.FallbackSource, FallbackSettings5.FallbackFlags, FallbackSettings5.FallbackMode, FallbackSettings5.FallbackNames, null));
        table.Add(Wh.Z, new RegistryEntry(Wh.Z, Wh.C, Wh.U, Wh.y, Wh.u, null));
        table.Add(FallbackOptions.FallbackText, new RegistryEntry(FallbackOptions.FallbackText, FallbackOptions.FallbackBrush, FallbackOptions.FallbackFlags, FallbackOptions.FallbackFormat, FallbackOptions.FallbackNames, null));
        table.Add(FallbackDefaults3.DefaultLabel, new RegistryEntry(FallbackDefaults3.DefaultLabel, FallbackDefaults3.DefaultColor, FallbackDefaults3.DefaultAlignment, FallbackDefaults3.DefaultFontSet, FallbackDefaults3.DefaultTags, null));
        table.Add(th.Z, new RegistryEntry(th.Z, th.C, th.U, th.y, th.u, null));
        table.Add(DefaultProviders.Label, new RegistryEntry(DefaultProviders.Label, DefaultProviders.Resolver, DefaultProviders.Kind, DefaultProviders.DefaultValue, DefaultProviders.Labels, null));
        table.Add(DefaultSettings16.Label, new RegistryEntry(DefaultSettings16.Label, DefaultSettings16.Chain, DefaultSettings16.Fallback, DefaultSettings16.Converter, DefaultSettings16.Aliases, null));
        table.Add(AlternateDefaults.DefaultLabel, new RegistryEntry(AlternateDefaults.DefaultLabel, AlternateDefaults.DefaultSetting, AlternateDefaults.DefaultFlagSet, AlternateDefaults.DefaultStyleSet, AlternateDefaults.DefaultLabels, null));
        table.Add(CurrentSettings.CurrentTitle, new RegistryEntry(CurrentSettings.CurrentTitle, CurrentSettings.CurrentBrush, CurrentSettings.CurrentMode, CurrentSettings.CurrentColor, CurrentSettings.CurrentTags, null));
        table.Add(DefaultSettings2.DefaultTitle, new RegistryEntry(DefaultSettings2.DefaultTitle, DefaultSettings2.DefaultRule, DefaultSettings2.DefaultLevel, DefaultSettings2.DefaultValue, DefaultSettings2.DefaultTags, null));
        table.Add(SingleDefaults.Name, new RegistryEntry(SingleDefaults.Name, SingleDefaults.Converter, SingleDefaults.DefaultKind, SingleDefaults.DefaultValue, SingleDefaults.Aliases, null));
        table.Add(AlternateStyles.AltName, new RegistryEntry(AlternateStyles.AltName, AlternateStyles.AltStyle, AlternateStyles.AltMode, AlternateStyles.AltPolicy, AlternateStyles.Aliases, null));
        table.Add(DefaultStyles3.defaultLabel, new RegistryEntry(DefaultStyles3.defaultLabel, DefaultStyles3.defaultSource, DefaultStyles3.defaultFlags, DefaultStyles3.defaultKind, DefaultStyles3.defaultTags, null));
        // Every constructor argument in this row gets a value, and the key comes from a member
        // other than Z. The members follow the order y, b, U, u, C, unlike the rows around it.
        table.Add(vh.inq, new RegistryEntry(vh.inq, vh.y, vh.b, vh.U, vh.u, vh.C));
        table.Add(ActiveSettings.ActiveFontName, new RegistryEntry(ActiveSettings.ActiveFontName, ActiveSettings.ActiveStyle, ActiveSettings.ActiveMode, ActiveSettings.ActiveColor, ActiveSettings.ActiveFontNames, null));
        table.Add(DefaultConfig3.Title, new RegistryEntry(DefaultConfig3.Title, DefaultConfig3.Image, DefaultConfig3.Alignment, DefaultConfig3.Font, DefaultConfig3.Aliases, null));
        // Here the fifth and sixth arguments take two different members of the same type, so this
        // row fills both trailing slots.
        table.Add(ServiceDefaults.DefaultTitle, new RegistryEntry(ServiceDefaults.DefaultTitle, ServiceDefaults.Filter, ServiceDefaults.Mode, ServiceDefaults.Fallback, ServiceDefaults.DefaultKeywords, ServiceDefaults.DefaultTags));
        table.Add(FallbackDefaults4.FallbackName, new RegistryEntry(FallbackDefaults4.FallbackName, FallbackDefaults4.FallbackPolicy, FallbackDefaults4.FallbackFlags, FallbackDefaults4.FallbackTarget, FallbackDefaults4.FallbackAliases, null));
        table.Add(FallbackSet.Name, new RegistryEntry(FallbackSet.Name, FallbackSet.Source, FallbackSet.Kind, FallbackSet.Default, FallbackSet.Aliases, null));
        table.Add(FallbackDefaults.FallbackName, new RegistryEntry(FallbackDefaults.FallbackName, FallbackDefaults.FallbackSetting, FallbackDefaults.FallbackMode, FallbackDefaults.FallbackKeyValue, FallbackDefaults.FallbackNames, null));
        table.Add(AlternateOptions.AlternateName, new RegistryEntry(AlternateOptions.AlternateName, AlternateOptions.AlternateFormat, AlternateOptions.AlternateMode, AlternateOptions.AlternateSource, AlternateOptions.AlternateNames, null));
        table.Add(FormatDefaults.Label, new RegistryEntry(FormatDefaults.Label, FormatDefaults.Provider, FormatDefaults.Kind, FormatDefaults.Style, FormatDefaults.Names, null));
        table.Add(FontDefaults.DefaultName, new RegistryEntry(FontDefaults.DefaultName, FontDefaults.DefaultResolver, FontDefaults.DefaultFlags, FontDefaults.DefaultFont, FontDefaults.Names, null));
        table.Add(eh.Z, new RegistryEntry(eh.Z, eh.C, eh.U, eh.y, eh.u, null));
        table.Add(DefaultSettings13.DefaultName, new RegistryEntry(DefaultSettings13.DefaultName, DefaultSettings13.DefaultMode, DefaultSettings13.DefaultKind, DefaultSettings13.DefaultStyle, DefaultSettings13.DefaultNames, null));
        table.Add(Defaults11.Title, new RegistryEntry(Defaults11.Title, Defaults11.Category, Defaults11.Kind, Defaults11.Selector, Defaults11.Labels, null));
        table.Add(DefaultFontSettings.defaultName, new RegistryEntry(DefaultFontSettings.defaultName, DefaultFontSettings.defaultProvider, DefaultFontSettings.defaultFlag, DefaultFontSettings.defaultKind, DefaultFontSettings.defaultNames, null));
        table.Add(SecondaryDefaults10.Title, new RegistryEntry(SecondaryDefaults10.Title, SecondaryDefaults10.Brush, SecondaryDefaults10.Alignment, SecondaryDefaults10.Font, SecondaryDefaults10.Aliases, null));
        table.Add(ah.AltFontName, new RegistryEntry(ah.AltFontName, ah.AltMetrics, ah.AltOptions, ah.AltProvider, ah.AltFallbackNames, null));
        table.Add(FallbackSettings.FallbackName, new RegistryEntry(FallbackSettings.FallbackName, FallbackSettings.FallbackMap, FallbackSettings.FallbackMode, FallbackSettings.FallbackStyle, FallbackSettings.FallbackNames, null));
        table.Add(SecondaryDefaults4.AltKey, new RegistryEntry(SecondaryDefaults4.AltKey, SecondaryDefaults4.AltValue, SecondaryDefaults4.AltMode, SecondaryDefaults4.AltSource, SecondaryDefaults4.AltNames, null));
        table.Add(Fh.Z, new RegistryEntry(Fh.Z, Fh.C, Fh.U, Fh.y, Fh.u, null));
        table.Add(wh.Z, new RegistryEntry(wh.Z, wh.C, wh.U, wh.y, wh.u, null));
        table.Add(StyleDefaults.DefaultTitle, new RegistryEntry(StyleDefaults.DefaultTitle, StyleDefaults.Formatter, StyleDefaults.Alignment, StyleDefaults.DefaultStyle, StyleDefaults.Titles, null));
        table.Add(AlternateSettings2.Z, new RegistryEntry(AlternateSettings2.Z, AlternateSettings2.C, AlternateSettings2.U, AlternateSettings2.y, AlternateSettings2.u, null));
        table.Add(FallbackConfig.name, new RegistryEntry(FallbackConfig.name, FallbackConfig.handler, FallbackConfig.mode, FallbackConfig.handler2, FallbackConfig.keys, null));
        // From here to the NameResolverDefaults row, most rows fill only the sixth argument and
        // pass null as the fifth. The rows from DefaultSettings15 through Gh are the exceptions
        // and fill both.
        table.Add(TypeMapping.Label, new RegistryEntry(TypeMapping.Label, TypeMapping.Resolver, TypeMapping.Category, TypeMapping.Empty, null, TypeMapping.Names));
        table.Add(RangeSerializer.ListName, new RegistryEntry(RangeSerializer.ListName, RangeSerializer.Parser, RangeSerializer.Precedence, RangeSerializer.Fallback, null, RangeSerializer.Separators));
        // The key comes from brp, and U supplies the sixth argument. The Z, u, y, C member names
        // are not used consistently in this row.
        table.Add(CT.brp, new RegistryEntry(CT.brp, CT.u, CT.y, CT.C, null, CT.U));
        table.Add(ParserSettings.Label, new RegistryEntry(ParserSettings.Label, ParserSettings.Parser, ParserSettings.Priority, ParserSettings.Default, null, ParserSettings.Keywords));
        table.Add(DefaultSettings8.DefaultName, new RegistryEntry(DefaultSettings8.DefaultName, DefaultSettings8.DefaultMap, DefaultSettings8.DefaultMode, DefaultSettings8.DefaultStyle, null, DefaultSettings8.DefaultNames));
        table.Add(DefaultConfig4.name, new RegistryEntry(DefaultConfig4.name, DefaultConfig4.keys, DefaultConfig4.mode, DefaultConfig4.handler, null, DefaultConfig4.tags));
        table.Add(ResolverDefaults.DefaultName, new RegistryEntry(ResolverDefaults.DefaultName, ResolverDefaults.DefaultResolver, ResolverDefaults.Priority, ResolverDefaults.Fallback, null, ResolverDefaults.Names));
        table.Add(P9.DefaultKey, new RegistryEntry(P9.DefaultKey, P9.Resolver, P9.Kind, P9.Default, null, P9.Names));
        table.Add(ParserTable.DefaultKey, new RegistryEntry(ParserTable.DefaultKey, ParserTable.DefaultCodec, ParserTable.DefaultMode, ParserTable.Fallback, null, ParserTable.KnownNames));
        table.Add(Converters.BaseKey, new RegistryEntry(Converters.BaseKey, Converters.Resolver, Converters.Flags, Converters.Fallback, null, Converters.Keys));
        table.Add(PairConverterDefaults.DefaultLabel, new RegistryEntry(PairConverterDefaults.DefaultLabel, PairConverterDefaults.Converter, PairConverterDefaults.DefaultMode, PairConverterDefaults.DefaultValue, null, PairConverterDefaults.Labels));
        table.Add(PairGrammar.Prefix, new RegistryEntry(PairGrammar.Prefix, PairGrammar.Instance, PairGrammar.Flags, PairGrammar.EmptyValue, null, PairGrammar.Keywords));
        table.Add(Grammar.DefaultName, new RegistryEntry(Grammar.DefaultName, Grammar.DefaultParser, Grammar.Limit, Grammar.Fallback, null, Grammar.Keywords));
        // This row fills both trailing slots, taking the fifth from DefaultNames and the sixth
        // from FallbackNames of the same type.
        table.Add(DefaultSettings15.DefaultName, new RegistryEntry(DefaultSettings15.DefaultName, DefaultSettings15.DefaultFactory, DefaultSettings15.DefaultFlags, DefaultSettings15.FallbackHandler, DefaultSettings15.DefaultNames, DefaultSettings15.FallbackNames));
        table.Add(ProfileDefaults.DefaultTitle, new RegistryEntry(ProfileDefaults.DefaultTitle, ProfileDefaults.DefaultSchema, ProfileDefaults.DefaultMode, ProfileDefaults.DefaultProfile, ProfileDefaults.DefaultTitles, ProfileDefaults.DefaultKeys));
        // This row and the Qh and Gh rows take all five trailing arguments from their own type,
        // with b as the sixth.
        table.Add(lh.Z, new RegistryEntry(lh.Z, lh.C, lh.U, lh.y, lh.u, lh.b));
        table.Add(CommandOverrides.Title, new RegistryEntry(CommandOverrides.Title, CommandOverrides.Scope, CommandOverrides.Mode, CommandOverrides.Handler, CommandOverrides.Aliases, CommandOverrides.Shortcuts));
        table.Add(Presets.Title, new RegistryEntry(Presets.Title, Presets.Options, Presets.Mode, Presets.Handler, Presets.Aliases, Presets.Tags));
        table.Add(Qh.Z, new RegistryEntry(Qh.Z, Qh.C, Qh.U, Qh.y, Qh.u, Qh.b));
        table.Add(Gh.Z, new RegistryEntry(Gh.Z, Gh.C, Gh.U, Gh.y, Gh.u, Gh.b));
        table.Add(NameResolverDefaults.DefaultName, new RegistryEntry(NameResolverDefaults.DefaultName, NameResolverDefaults.Resolver, NameResolverDefaults.DefaultLimit, NameResolverDefaults.Fallback, null, NameResolverDefaults.Aliases));
        // From here on the rows go back to a mix of rows with both trailing arguments null and
        // rows that fill only the fifth.
        table.Add(xB.Z, new RegistryEntry(xB.Z, xB.u, xB.y, xB.C, null, null));
        table.Add(DefaultConfig2.DefaultLabel, new RegistryEntry(DefaultConfig2.DefaultLabel, DefaultConfig2.DefaultConfigMode, DefaultConfig2.DefaultConfigFlags, DefaultConfig2.DefaultConfigProvider, null, null));
        table.Add(vB.Z, new RegistryEntry(vB.Z, vB.u, vB.y, vB.C, null, null));
        table.Add(DefaultSettings5.DefaultName, new RegistryEntry(DefaultSettings5.DefaultName, DefaultSettings5.DefaultParser, DefaultSettings5.DefaultLevel, DefaultSettings5.DefaultValue, null, null));
        table.Add(AlternateDefaults2.AlternateName, new RegistryEntry(AlternateDefaults2.AlternateName, AlternateDefaults2.AlternateHandler, AlternateDefaults2.AlternateMode, AlternateDefaults2.AlternateValue, null, null));
        table.Add(cB.Z, new RegistryEntry(cB.Z, cB.u, cB.y, cB.C, null, null));
        table.Add(AlternateSettings.AlternateName, new RegistryEntry(AlternateSettings.AlternateName, AlternateSettings.AlternateProvider, AlternateSettings.AlternateKind, AlternateSettings.AlternateHandler, null, null));
        table.Add(SecondaryDefaults6.SecondaryName, new RegistryEntry(SecondaryDefaults6.SecondaryName, SecondaryDefaults6.SecondaryRule, SecondaryDefaults6.SecondaryMode, SecondaryDefaults6.SecondaryAction, null, null));
        table.Add(PB.Label, new RegistryEntry(PB.Label, PB.Resolver, PB.Flags, PB.Fallback, null, null));
        table.Add(GB.Z, new RegistryEntry(GB.Z, GB.u, GB.y, GB.C, null, null));
        table.Add(KB.Z, new RegistryEntry(KB.Z, KB.u, KB.y, KB.C, null, null));
        table.Add(AlternateProfile.Name, new RegistryEntry(AlternateProfile.Name, AlternateProfile.Category, AlternateProfile.Mode, AlternateProfile.Handler, null, null));
        table.Add(DefaultValues5.DefaultName, new RegistryEntry(DefaultValues5.DefaultName, DefaultValues5.DefaultFilters, DefaultValues5.DefaultMode, DefaultValues5.DefaultHandler, null, null));
        table.Add(Defaults9.DefaultName, new RegistryEntry(Defaults9.DefaultName, Defaults9.DefaultMode, Defaults9.DefaultKind, Defaults9.DefaultExpression, Defaults9.DefaultNames, null));
        table.Add(DefaultValues7.Name, new RegistryEntry(DefaultValues7.Name, DefaultValues7.Category, DefaultValues7.Alignment, DefaultValues7.Style, DefaultValues7.Names, null));
        table.Add(j9.Z, new RegistryEntry(j9.Z, j9.C, j9.U, j9.y, j9.u, null));
        table.Add(DefaultOptions6.defaultName, new RegistryEntry(DefaultOptions6.defaultName, DefaultOptions6.defaultSource, DefaultOptions6.defaultFlags, DefaultOptions6.defaultKind, null, null));
        table.Add(aA.Z, new RegistryEntry(aA.Z, aA.u, aA.y, aA.C, null, null));
        table.Add(SecondaryDefaults2.SecondaryName, new RegistryEntry(SecondaryDefaults2.SecondaryName, SecondaryDefaults2.SecondaryProvider, SecondaryDefaults2.SecondaryMode, SecondaryDefaults2.SecondaryFormat, null, null));
        table.Add(zA.Z, new RegistryEntry(zA.Z, zA.u, zA.y, zA.C, null, null));
        table.Add(Defaults3.DefaultName, new RegistryEntry(Defaults3.DefaultName, Defaults3.DefaultQuery, Defaults3.DefaultMode, Defaults3.DefaultValue, Defaults3.DefaultNames, null));
        table.Add(DefaultValues4.DefaultTitle, new RegistryEntry(DefaultValues4.DefaultTitle, DefaultValues4.DefaultPolicy, DefaultValues4.DefaultKind, DefaultValues4.DefaultOptions, DefaultValues4.DefaultTags, null));
        // This row, the next one and the vg row below fill only the sixth argument. Each uses a
        // key member other than Z and puts u, or a member like it, in the sixth slot.
        table.Add(i9.gnf, new RegistryEntry(i9.gnf, i9.C, i9.U, i9.y, null, i9.u));
        table.Add(Y9.fcw, new RegistryEntry(Y9.fcw, Y9.C, Y9.U, Y9.y, null, Y9.u));
        // This row and the next two all pass ResourceDefaults2.DefaultAliases as their fifth
        // argument, although only the third row takes its key from ResourceDefaults2. All three
        // get the same value from that member when the table is built.
        table.Add(ResourceSet.Name, new RegistryEntry(ResourceSet.Name, ResourceSet.Source, ResourceSet.Kind, ResourceSet.Default, ResourceDefaults2.DefaultAliases, null));
        table.Add(DefaultSettings10.DefaultFontName, new RegistryEntry(DefaultSettings10.DefaultFontName, DefaultSettings10.DefaultStyle, DefaultSettings10.DefaultMode, DefaultSettings10.DefaultColor, ResourceDefaults2.DefaultAliases, null));
        table.Add(ResourceDefaults2.DefaultName, new RegistryEntry(ResourceDefaults2.DefaultName, ResourceDefaults2.DefaultPolicy, ResourceDefaults2.DefaultFlags, ResourceDefaults2.DefaultTarget, ResourceDefaults2.DefaultAliases, null));
        // The key and the sixth argument both come from vg members other than Z, and the fifth
        // argument is null.
        table.Add(vg.inn, new RegistryEntry(vg.inn, vg.C, vg.U, vg.y, null, vg.ino));
        table.Add(DefaultSettings25.DefaultTitle, new RegistryEntry(DefaultSettings25.DefaultTitle, DefaultSettings25.DefaultBrush, DefaultSettings25.DefaultMode, DefaultSettings25.DefaultColor, null, null));
        table.Add(FallbackDefaults2.DefaultName, new RegistryEntry(FallbackDefaults2.DefaultName, FallbackDefaults2.DefaultProvider, FallbackDefaults2.DefaultMode, FallbackDefaults2.DefaultCodec, null, null));
        table.Add(StandardDefaults.DefaultName, new RegistryEntry(StandardDefaults.DefaultName, StandardDefaults.DefaultTable, StandardDefaults.DefaultFlags, StandardDefaults.DefaultStyle, null, null));
        table.Add(StandardFontTables.DefaultFontName, new RegistryEntry(StandardFontTables.DefaultFontName, StandardFontTables.FontResolver, StandardFontTables.Flags, StandardFontTables.Fallback, null, StandardFontTables.StandardFontNames));
        table.Add(ResourceDefaults.DefaultName, new RegistryEntry(ResourceDefaults.DefaultName, ResourceDefaults.DefaultResolver, ResourceDefaults.DefaultKind, ResourceDefaults.DefaultValue, ResourceDefaults.DefaultAliases, null));
        table.Add(eg.Z, new RegistryEntry(eg.Z, eg.C, eg.U, eg.y, eg.u, null));
        table.Add(StandardOptions.PrimaryName, new RegistryEntry(StandardOptions.PrimaryName, StandardOptions.PrimaryFormat, StandardOptions.PrimaryMode, StandardOptions.PrimarySource, StandardOptions.PrimaryNames, null));
        table.Add(tg.Z, new RegistryEntry(tg.Z, tg.C, tg.U, tg.y, tg.u, null));
        table.Add(ExpressionHelpers.DefaultKey, new RegistryEntry(ExpressionHelpers.DefaultKey, ExpressionHelpers.Resolver, ExpressionHelpers.Mode, ExpressionHelpers.NullValue, null, ExpressionHelpers.Prefixes));
        table.Add(ProviderRegistry.DefaultName, new RegistryEntry(ProviderRegistry.DefaultName, ProviderRegistry.Provider, ProviderRegistry.Mode, ProviderRegistry.NoValue, null, ProviderRegistry.Names));
        table.Add(SchemaDefinitions.defaultKey, new RegistryEntry(SchemaDefinitions.defaultKey, SchemaDefinitions.defaultRules, SchemaDefinitions.defaultLevel, SchemaDefinitions.defaultNone, null, SchemaDefinitions.defaultNames));
        table.Add(FieldDefaults.DefaultName, new RegistryEntry(FieldDefaults.DefaultName, FieldDefaults.DefaultSetting, FieldDefaults.DefaultMode, FieldDefaults.DefaultKeyValue, FieldDefaults.DefaultNames, null));
        table.Add(DefaultSettings9.DefaultName, new RegistryEntry(DefaultSettings9.DefaultName, DefaultSettings9.DefaultStyle, DefaultSettings9.DefaultLevel, DefaultSettings9.DefaultMode, DefaultSettings9.DefaultNames, null));
        // This is the last seeded row. Any key used here must differ, ignoring case, from every
        // key above it, or the constructor throws at this line.
        table.Add(ScalePresets.PrimaryLabel, new RegistryEntry(ScalePresets.PrimaryLabel, ScalePresets.Provider, ScalePresets.DefaultKind, ScalePresets.EmptyStyle, null, ScalePresets.Labels));
        // The field is set only after every Add has succeeded. If any Add throws, the constructor
        // fails, and no half-built dictionary is ever stored where Resolve or TakeEntry could read
        // it.
        entries = table;
    }

    /// <summary>
    /// Adds a key after construction and never overwrites. A key already present, compared without
    /// case, makes Dictionary.Add throw ArgumentException, and a null name throws
    /// ArgumentNullException. To replace a seeded row, call TakeEntry for that key first and then
    /// Register. The entry is stored as given, and nothing ties its first constructor argument to
    /// name the way the seeded rows do.
    /// </summary>
    public void Register(string name, RegistryEntry entry)
    {
        // A null entry is accepted, because Dictionary allows null values. Resolve would then
        // return null for that name instead of a fallback, since TryGetValue still reports a
        // match.
        entries.Add(name, entry);
    }

    /// <summary>
    /// Removes the row for name and returns it, so a stored entry can be taken only once until it
    /// is registered again. For a missing key the table stays unchanged and the method returns
    /// null. A null name is not screened here, so TryGetValue throws ArgumentNullException, unlike
    /// Resolve, which checks for null first.
    /// </summary>
    public RegistryEntry TakeEntry(string name)
    {
        // TryGetValue assigns this out variable on both paths and sets it to null when the key is
        // absent, so it needs no initial value.
        RegistryEntry entry;
        // The lookup runs before Remove so that the stored value is captured before the row is
        // dropped. The case-insensitive comparer applies here too, so "abc" takes the row stored
        // under "ABC".
        if (entries.TryGetValue(name, out entry))
        {
            // Remove uses the same name, which the comparer matches to the row just found. After
            // this, Resolve for that name goes to CreateFallback, and Register can add the key
            // again without an exception.
            entries.Remove(name);
        }
        // Returns null when the key was absent, and otherwise the entry that was just removed.
        return entry;
    }

    /// <summary>
    /// Builds the entry returned for names the table does not hold. Each call makes a new object
    /// and nothing stores it, so two misses for the same name give two separate entries and the
    /// table stays unchanged. Both branches pass name as the first argument, RuleSets.EmptyMatcher
    /// as the second and null for the last three; only the third argument differs.
    /// </summary>
    protected RegistryEntry CreateFallback(string name)
    {
        // The null check comes first because calling StartsWith on null would throw; for a null
        // name the && stops before that call and the Unknown branch runs. The prefix is fetched
        // from EmbeddedStrings by a numeric id. The single-argument StartsWith(string) overload
        // compares with the current culture and is case-sensitive, unlike the ordinal, case-blind
        // keys of the table.
        if (name != null && name.StartsWith(EmbeddedStrings.GetString(-1352013774)))
        {
            // Names that start with that prefix get DisplayMode2.Inherited as the third argument.
            return new RegistryEntry(name, RuleSets.EmptyMatcher, DisplayMode2.Inherited, null, null, null);
        }
        // Every other name, null included, gets DisplayMode2.Unknown. For example, Resolve(null)
        // skips the table, reaches this line and returns an entry whose first argument is null.
        return new RegistryEntry(name, RuleSets.EmptyMatcher, DisplayMode2.Unknown, null, null, null);
    }

    /// <summary>
    /// This is the main read path. It returns the stored entry for a known key and otherwise a
    /// fallback built on the spot, so callers get an entry even for unknown names. It returns null
    /// only if Register stored a null entry, and it never adds to or removes from the table.
    /// </summary>
    public RegistryEntry Resolve(string name)
    {
        // The initial null is never returned. entry is read only inside the branch below, after
        // TryGetValue has set it.
        RegistryEntry entry = null;
        // IsNullOrEmpty screens out null before TryGetValue, which would throw
        // ArgumentNullException on a null key. The empty string is screened out too, so "" always
        // goes to CreateFallback, even if Register stored an entry under the empty key. Case is
        // ignored, so a seeded key written in capitals still matches.
        if (!string.IsNullOrEmpty(name) && entries.TryGetValue(name, out entry))
        {
            // Returns the object held in the table itself. Every Resolve of that key gets this one
            // instance until TakeEntry removes it.
            return entry;
        }
        // Null, empty and unknown names all reach this line. The result is not stored, so a later
        // Register of that name still succeeds, and later lookups then return the registered
        // entry.
        return CreateFallback(name);
    }
}
