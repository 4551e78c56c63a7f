/*
 * Keeps a case-insensitive table of named SymbolEntry records and answers lookups against it. The
 * constructor fills the table once, from static members of many other types. Resolve returns the
 * stored record for a known name. Otherwise it builds a throwaway fallback record whose kind
 * depends on a prefix check. Register adds records later and Extract hands one back while deleting
 * it, so the table is shared mutable state: once a name is extracted, later Resolve calls for it
 * fall through to the fallback path until it is registered again.
 */
using System;
using System.Collections.Generic;

#nullable enable

/// <summary>
/// Derives from SymbolSource. The class is sealed, so no subclass can change the table or the
/// lookup rules, and the protected CreateFallbackEntry can only be called from inside this class.
/// </summary>
internal sealed class qT : SymbolSource
{
     /// <summary>
     /// Maps a name to its record. The reference never changes after the constructor, but the
     /// contents do: Register adds records and Extract removes them. Dictionary does not support
     /// concurrent writers, so if an instance is shared across threads, callers must serialize
     /// Register and Extract against each other and against lookups.
     /// </summary>
     private readonly Dictionary<string, SymbolEntry> entries;

    /// <summary>
    /// Builds the full table in one pass. Each Add throws ArgumentException if its key is already
    /// present, and with the comparer below that includes keys differing only in letter case. So a
    /// new row whose name matches an existing one, even "abc" against "ABC", makes construction
    /// fail rather than overwrite.
    /// </summary>
    public qT()
    {
        // OrdinalIgnoreCase compares characters after case folding without culture rules. Resolve,
        // Extract and Register therefore all ignore case in the same way the table was built.
        var dict = new Dictionary<string, SymbolEntry>(StringComparer.OrdinalIgnoreCase);

        // Most rows take the key from a type's Z member and pass u, y and C as the second to
        // fourth arguments, with the last two null. The key is repeated as the first argument, so
        // each stored record carries the name it is filed under; keep the two in step when editing
        // a row.
        dict.Add(ch.Z, new SymbolEntry(ch.Z, ch.u, ch.y, ch.C, null, null));
        dict.Add(Ah.Z, new SymbolEntry(Ah.Z, Ah.u, Ah.y, Ah.C, null, null));
        dict.Add(Xh.Z, new SymbolEntry(Xh.Z, Xh.u, Xh.y, Xh.C, null, null));
        dict.Add(o9.Z, new SymbolEntry(o9.Z, o9.u, o9.y, o9.C, null, null));
        // Rows like this one read from descriptively named members instead of Z, u, y and C, but
        // fill the same positions: the key, then three values, then two nulls.
        dict.Add(FallbackOptions.FallbackName, new SymbolEntry(FallbackOptions.FallbackName, FallbackOptions.FallbackStyle, FallbackOptions.FallbackKind, FallbackOptions.FallbackProvider, null, null));
        dict.Add(NB.Z, new SymbolEntry(NB.Z, NB.u, NB.y, NB.C, null, null));
        dict.Add(DefaultMatcherSet.Z, new SymbolEntry(DefaultMatcherSet.Z, DefaultMatcherSet.u, DefaultMatcherSet.y, DefaultMatcherSet.C, null, null));
        dict.Add(p9.Z, new SymbolEntry(p9.Z, p9.u, p9.y, p9.C, null, null));
        // Here the key comes from fjy rather than Z, while the other arguments still use u, y and
        // C. The key and the first argument must stay the same member.
        dict.Add(g9.fjy, new SymbolEntry(g9.fjy, g9.u, g9.y, g9.C, null, null));
        dict.Add(r9.Z, new SymbolEntry(r9.Z, r9.u, r9.y, r9.C, null, null));
        dict.Add(DefaultSettings3.DefaultLabel, new SymbolEntry(DefaultSettings3.DefaultLabel, DefaultSettings3.DefaultStyle, DefaultSettings3.DefaultKind, DefaultSettings3.DefaultFormat, null, null));
        dict.Add(pB.Z, new SymbolEntry(pB.Z, pB.u, pB.y, pB.C, null, null));
        dict.Add(YB.Z, new SymbolEntry(YB.Z, YB.u, YB.y, YB.C, null, null));
        dict.Add(tT.Z, new SymbolEntry(tT.Z, tT.u, tT.y, tT.C, null, null));
        dict.Add(pT.Z, new SymbolEntry(pT.Z, pT.u, pT.y, pT.C, null, null));
        dict.Add(KeywordParsers.DefaultText, new SymbolEntry(KeywordParsers.DefaultText, KeywordParsers.DefaultParser, KeywordParsers.DefaultKind, KeywordParsers.DefaultResolver, null, null));
        dict.Add(t9.Z, new SymbolEntry(t9.Z, t9.u, t9.y, t9.C, null, null));
        dict.Add(M9.Z, new SymbolEntry(M9.Z, M9.u, M9.y, M9.C, null, null));
        dict.Add(O9.Z, new SymbolEntry(O9.Z, O9.u, O9.y, O9.C, null, null));
        dict.Add(Q9.Z, new SymbolEntry(Q9.Z, Q9.u, Q9.y, Q9.C, null, null));
        dict.Add(F9.Z, new SymbolEntry(F9.Z, F9.u, F9.y, F9.C, null, null));
        dict.Add(DefaultStyleSettings2.FontName, new SymbolEntry(DefaultStyleSettings2.FontName, DefaultStyleSettings2.DefaultStyle, DefaultStyleSettings2.DefaultAlignment, DefaultStyleSettings2.DefaultBrush, null, null));
        dict.Add(FontDefaults2.FontName, new SymbolEntry(FontDefaults2.FontName, FontDefaults2.Style, FontDefaults2.Alignment, FontDefaults2.Format, null, null));
        dict.Add(og.Z, new SymbolEntry(og.Z, og.u, og.y, og.C, null, null));
        dict.Add(kB.Z, new SymbolEntry(kB.Z, kB.u, kB.y, kB.C, null, null));
        dict.Add(ET.Z, new SymbolEntry(ET.Z, ET.u, ET.y, ET.C, null, null));
        dict.Add(DefaultSettings.Z, new SymbolEntry(DefaultSettings.Z, DefaultSettings.u, DefaultSettings.y, DefaultSettings.C, null, null));
        dict.Add(T9.Z, new SymbolEntry(T9.Z, T9.u, T9.y, T9.C, null, null));
        dict.Add(FontDefaults.Name, new SymbolEntry(FontDefaults.Name, FontDefaults.Style, FontDefaults.Options, FontDefaults.Format, null, null));
        dict.Add(DefaultStyles2.DefaultName, new SymbolEntry(DefaultStyles2.DefaultName, DefaultStyles2.DefaultFormat, DefaultStyles2.DefaultAlignment, DefaultStyles2.DefaultSpacing, null, null));
        dict.Add(gB.Z, new SymbolEntry(gB.Z, gB.u, gB.y, gB.C, null, null));
        dict.Add(SecondaryDefaults3.AlternateName, new SymbolEntry(SecondaryDefaults3.AlternateName, SecondaryDefaults3.AlternateResolver, SecondaryDefaults3.AlternateMode, SecondaryDefaults3.AlternateValue, null, null));
        dict.Add(rB.Z, new SymbolEntry(rB.Z, rB.u, rB.y, rB.C, null, null));
        dict.Add(hB.Z, new SymbolEntry(hB.Z, hB.u, hB.y, hB.C, null, null));
        dict.Add(jB.Z, new SymbolEntry(jB.Z, jB.u, jB.y, jB.C, null, null));
        dict.Add(iB.Z, new SymbolEntry(iB.Z, iB.u, iB.y, iB.C, null, null));
        dict.Add(QB.Z, new SymbolEntry(QB.Z, QB.u, QB.y, QB.C, null, null));
        dict.Add(WB.Z, new SymbolEntry(WB.Z, WB.u, WB.y, WB.C, null, null));
        dict.Add(PrimaryDefaults.DefaultName, new SymbolEntry(PrimaryDefaults.DefaultName, PrimaryDefaults.DefaultResolver, PrimaryDefaults.DefaultMode, PrimaryDefaults.DefaultValue, null, null));
        dict.Add(Bg.Z, new SymbolEntry(Bg.Z, Bg.u, Bg.y, Bg.C, null, null));
        dict.Add(xT.Z, new SymbolEntry(xT.Z, xT.u, xT.y, xT.C, null, null));
        dict.Add(eB.Z, new SymbolEntry(eB.Z, eB.u, eB.y, eB.C, null, null));
        dict.Add(MB.Z, new SymbolEntry(MB.Z, MB.u, MB.y, MB.C, null, null));
        dict.Add(Mh.Z, new SymbolEntry(Mh.Z, Mh.u, Mh.y, Mh.C, null, null));
        dict.Add(I9.Z, new SymbolEntry(I9.Z, I9.u, I9.y, I9.C, null, null));
        dict.Add(DefaultSettings7.DisplayName, new SymbolEntry(DefaultSettings7.DisplayName, DefaultSettings7.Category, DefaultSettings7.Level, DefaultSettings7.Options, null, null));
        dict.Add(mT.Z, new SymbolEntry(mT.Z, mT.u, mT.y, mT.C, null, null));
        dict.Add(D9.Z, new SymbolEntry(D9.Z, D9.u, D9.y, D9.C, null, null));
        dict.Add(ProviderDefaults.Name, new SymbolEntry(ProviderDefaults.Name, ProviderDefaults.Provider, ProviderDefaults.Mode, ProviderDefaults.Encoding, null, null));
        dict.Add(cg.Z, new SymbolEntry(cg.Z, cg.u, cg.y, cg.C, null, null));
        dict.Add(DefaultOptions3.DefaultLabel, new SymbolEntry(DefaultOptions3.DefaultLabel, DefaultOptions3.DefaultConverter, DefaultOptions3.DefaultPrecedence, DefaultOptions3.DefaultStyle, null, null));
        dict.Add(DefaultOptions4.DefaultName, new SymbolEntry(DefaultOptions4.DefaultName, DefaultOptions4.DefaultStyle, DefaultOptions4.DefaultLevel, DefaultOptions4.DefaultFormat, null, null));
        dict.Add(ig.Z, new SymbolEntry(ig.Z, ig.u, ig.y, ig.C, null, null));
        dict.Add(DefaultValues3.DefaultFontName, new SymbolEntry(DefaultValues3.DefaultFontName, DefaultValues3.DefaultBorders, DefaultValues3.DefaultAlignment, DefaultValues3.DefaultColorScheme, null, null));
        dict.Add(IB.Z, new SymbolEntry(IB.Z, IB.u, IB.y, IB.C, null, null));
        dict.Add(lB.Z, new SymbolEntry(lB.Z, lB.u, lB.y, lB.C, null, null));
        dict.Add(SharedDefaults.DefaultLabel, new SymbolEntry(SharedDefaults.DefaultLabel, SharedDefaults.DefaultMode, SharedDefaults.DefaultFlags, SharedDefaults.DefaultNode, null, null));
        dict.Add(d9.Z, new SymbolEntry(d9.Z, d9.u, d9.y, d9.C, null, null));
        dict.Add(dT.Z, new SymbolEntry(dT.Z, dT.u, dT.y, dT.C, null, null));
        // From here on some rows use another order: C second, U third, y fourth and u fifth. The
        // same member name lands in different positions depending on the row (u is second above,
        // fifth here). When adding a row, copy the pattern of a row built from a type with the
        // same members, not simply the row above it.
        dict.Add(Xg.Z, new SymbolEntry(Xg.Z, Xg.C, Xg.U, Xg.y, Xg.u, null));
        dict.Add(Ag.Z, new SymbolEntry(Ag.Z, Ag.u, Ag.y, Ag.C, null, null));
        dict.Add(L9.Z, new SymbolEntry(L9.Z, L9.u, L9.y, L9.C, null, null));
        dict.Add(e9.Z, new SymbolEntry(e9.Z, e9.u, e9.y, e9.C, null, null));
        dict.Add(m9.Z, new SymbolEntry(m9.Z, m9.u, m9.y, m9.C, null, null));
        dict.Add(k9.Z, new SymbolEntry(k9.Z, k9.u, k9.y, k9.C, null, null));
        dict.Add(bB.Z, new SymbolEntry(bB.Z, bB.u, bB.y, bB.C, null, null));
        dict.Add(DB.Z, new SymbolEntry(DB.Z, DB.u, DB.y, DB.C, null, null));
        dict.Add(tB.Z, new SymbolEntry(tB.Z, tB.u, tB.y, tB.C, null, null));
        dict.Add(DefaultOptions.DefaultName, new SymbolEntry(DefaultOptions.DefaultName, DefaultOptions.DefaultStyle, DefaultOptions.DefaultMode, DefaultOptions.DefaultFallback, null, null));
        dict.Add(oB.Z, new SymbolEntry(oB.Z, oB.u, oB.y, oB.C, null, null));
        dict.Add(uT.Z, new SymbolEntry(uT.Z, uT.u, uT.y, uT.C, null, null));
        dict.Add(x9.Z, new SymbolEntry(x9.Z, x9.C, x9.U, x9.y, x9.u, null));
        dict.Add(E9.Z, new SymbolEntry(E9.Z, E9.u, E9.y, E9.C, null, null));
        // This row fills the fifth argument with FallbackFamilies and leaves the sixth null.
        dict.Add(FontDefaults3.DefaultFamily, new SymbolEntry(FontDefaults3.DefaultFamily, FontDefaults3.DefaultLanguage, FontDefaults3.DefaultWeight, FontDefaults3.DefaultProvider, FontDefaults3.FallbackFamilies, null));
        dict.Add(dB.Z, new SymbolEntry(dB.Z, dB.C, dB.U, dB.y, dB.u, null));
        // The opposite case: the fifth argument is null and the sixth is DefaultNames. Rows differ
        // in which of the last two slots, if either, carries a value.
        dict.Add(ResourceDefaults5.DefaultName, new SymbolEntry(ResourceDefaults5.DefaultName, ResourceDefaults5.Converter, ResourceDefaults5.DefaultSize, ResourceDefaults5.Fallback, null, ResourceDefaults5.DefaultNames));
        dict.Add(A9.Z, new SymbolEntry(A9.Z, A9.u, A9.y, A9.C, null, null));
        dict.Add(DefaultSettings4.DefaultName, new SymbolEntry(DefaultSettings4.DefaultName, DefaultSettings4.DefaultRule, DefaultSettings4.DefaultMode, DefaultSettings4.DefaultValue, DefaultSettings4.Aliases, null));
        dict.Add(nh.Z, new SymbolEntry(nh.Z, nh.u, nh.y, nh.C, null, null));
        dict.Add(Bh.Z, new SymbolEntry(Bh.Z, Bh.u, Bh.y, Bh.C, null, null));
        dict.Add(Defaults.DefaultName, new SymbolEntry(Defaults.DefaultName, Defaults.DefaultFont, Defaults.DefaultMode, Defaults.DefaultSource, null, null));
        dict.Add(Defaults2.DefaultLabel, new SymbolEntry(Defaults2.DefaultLabel, Defaults2.DefaultCombiner, Defaults2.DefaultPriority, Defaults2.DefaultComponent, null, null));
        dict.Add(eT.Z, new SymbolEntry(eT.Z, eT.u, eT.y, eT.C, null, null));
        dict.Add(zB.Z, new SymbolEntry(zB.Z, zB.u, zB.y, zB.C, null, null));
        dict.Add(aB.Z, new SymbolEntry(aB.Z, aB.u, aB.y, aB.C, null, null));
        dict.Add(SB.Z, new SymbolEntry(SB.Z, SB.u, SB.y, SB.C, null, null));
        dict.Add(RB.Z, new SymbolEntry(RB.Z, RB.u, RB.y, RB.C, null, null));
        dict.Add(sB.Z, new SymbolEntry(sB.Z, sB.u, sB.y, sB.C, null, null));
        dict.Add(wB.Z, new SymbolEntry(wB.Z, wB.u, wB.y, wB.C, null, null));
        dict.Add(BB.Z, new SymbolEntry(BB.Z, BB.u, BB.y, BB.C, null, null));
        dict.Add(Gg.Z, new SymbolEntry(Gg.Z, Gg.C, Gg.U, Gg.y, Gg.u, null));
        // ProfileDefaults is one of the named rows that fills the fifth slot, here with Aliases.
        // Its other members follow the key-then-three-values layout.
        dict.Add(ProfileDefaults.Name, new SymbolEntry(ProfileDefaults.Name, ProfileDefaults.Category, ProfileDefaults.Kind, ProfileDefaults.Format, ProfileDefaults.Aliases, null));
        dict.Add(Tg.Z, new SymbolEntry(Tg.Z, Tg.C, Tg.U, Tg.y, Tg.u, null));
        dict.Add(f9.Z, new SymbolEntry(f9.Z, f9.C, f9.U, f9.y, f9.u, null));
        dict.Add(S9.Z, new SymbolEntry(S9.Z, S9.C, S9.U, S9.y, S9.u, null));
        dict.Add(z9.Z, new SymbolEntry(z9.Z, z9.C, z9.U, z9.y, z9.u, null));
        dict.Add(a9.Z, new SymbolEntry(a9.Z, a9.u, a9.y, a9.C, null, null));
        dict.Add(B9.Z, new SymbolEntry(B9.Z, B9.C, B9.U, B9.y, B9.u, null));
        dict.Add(l9.Z, new SymbolEntry(l9.Z, l9.C, l9.U, l9.y, l9.u, null));
        dict.Add(MT.Z, new SymbolEntry(MT.Z, MT.u, MT.y, MT.C, null, null));
        dict.Add(TB.Z, new SymbolEntry(TB.Z, TB.u, TB.y, TB.C, null, null));
        dict.Add(c9.Z, new SymbolEntry(c9.Z, c9.C, c9.U, c9.y, c9.u, null));
        dict.Add(DefaultSettings6.DefaultName, new SymbolEntry(DefaultSettings6.DefaultName, DefaultSettings6.DefaultResolver, DefaultSettings6.DefaultKind, DefaultSettings6.DefaultFactory, DefaultSettings6.DefaultNames, null));
        dict.Add(N9.Z, new SymbolEntry(N9.Z, N9.C, N9.U, N9.y, N9.u, null));
        dict.Add(UB.Z, new SymbolEntry(UB.Z, UB.C, UB.U, UB.y, UB.u, null));
        dict.Add(yB.Z, new SymbolEntry(yB.Z, yB.C, yB.U, yB.y, yB.u, null));
        dict.Add(CB.Z, new SymbolEntry(CB.Z, CB.C, CB.U, CB.y, CB.u, null));
        dict.Add(ZB.Z, new SymbolEntry(ZB.Z, ZB.C, ZB.U, ZB.y, ZB.u, null));
        dict.Add(DefaultFontSettings.DefaultFontName, new SymbolEntry(DefaultFontSettings.DefaultFontName, DefaultFontSettings.DefaultRule, DefaultFontSettings.DefaultAlignment, DefaultFontSettings.DefaultStyle, DefaultFontSettings.FallbackFonts, null));
        dict.Add(DefaultSettings2.Name, new SymbolEntry(DefaultSettings2.Name, DefaultSettings2.Provider, DefaultSettings2.Category, DefaultSettings2.Root, DefaultSettings2.Aliases, null));
        dict.Add(ng.Z, new SymbolEntry(ng.Z, ng.C, ng.U, ng.y, ng.u, null));
        dict.Add(Jg.Z, new SymbolEntry(Jg.Z, Jg.C, Jg.U, Jg.y, Jg.u, null));
        dict.Add(C9.Z, new SymbolEntry(C9.Z, C9.C, C9.U, C9.y, C9.u, null));
        dict.Add(u9.Z, new SymbolEntry(u9.Z, u9.C, u9.U, u9.y, u9.u, null));
        dict.Add(Th.Z, new SymbolEntry(Th.Z, Th.C, Th.U, Th.y, Th.u, null));
        dict.Add(SecondaryDefaults.Name, new SymbolEntry(SecondaryDefaults.Name, SecondaryDefaults.Category, SecondaryDefaults.Kind, SecondaryDefaults.Format, SecondaryDefaults.Aliases, null));
        dict.Add(PrimarySettings.Name, new SymbolEntry(PrimarySettings.Name, PrimarySettings.Provider, PrimarySettings.Level, PrimarySettings.Factory, PrimarySettings.Aliases, null));
        dict.Add(Sg.Z, new SymbolEntry(Sg.Z, Sg.C, Sg.U, Sg.y, Sg.u, null));
        // ResourceDefaults3 uses the short member names Z, C, U, y and u despite its longer type
        // name, so it follows the C, U, y order with u fifth, like the letter-named rows around
        // it.
        dict.Add(ResourceDefaults3.Z, new SymbolEntry(ResourceDefaults3.Z, ResourceDefaults3.C, ResourceDefaults3.U, ResourceDefaults3.y, ResourceDefaults3.u, null));
        dict.Add(LB.Z, new SymbolEntry(LB.Z, LB.C, LB.U, LB.y, LB.u, null));
        dict.Add(fB.Z, new SymbolEntry(fB.Z, fB.C, fB.U, fB.y, fB.u, null));
        dict.Add(FB.Z, new SymbolEntry(FB.Z, FB.C, FB.U, FB.y, FB.u, null));
        dict.Add(DT.Z, new SymbolEntry(DT.Z, DT.C, DT.U, DT.y, DT.u, null));
        dict.Add(bT.Z, new SymbolEntry(bT.Z, bT.C, bT.U, bT.y, bT.u, null));
        dict.Add(ResourceDefaults2.Title, new SymbolEntry(ResourceDefaults2.Title, ResourceDefaults2.Descriptor, ResourceDefaults2.Mode, ResourceDefaults2.Fallback, ResourceDefaults2.Keywords, null));
        dict.Add(yT.Z, new SymbolEntry(yT.Z, yT.C, yT.U, yT.y, yT.u, null));
        dict.Add(FallbackDefaults4.DefaultTitle, new SymbolEntry(FallbackDefaults4.DefaultTitle, FallbackDefaults4.DefaultFormatting, FallbackDefaults4.DefaultAlignmentValue, FallbackDefaults4.DefaultSpacingValue, FallbackDefaults4.DefaultNames, null));
        dict.Add(ListDefaults.Name, new SymbolEntry(ListDefaults.Name, ListDefaults.Style, ListDefaults.Flags, ListDefaults.Format, ListDefaults.Aliases, null));
        dict.Add(FallbackValues.DefaultLanguage, new SymbolEntry(FallbackValues.DefaultLanguage, FallbackValues.DefaultBorderStyle, FallbackValues.DefaultTextAlignment, FallbackValues.DefaultDirection, FallbackValues.SupportedLanguages, null));
        dict.Add(ih.Z, new SymbolEntry(ih.Z, ih.C, ih.U, ih.y, ih.u, null));
        dict.Add(FallbackOptions3.FallbackName, new SymbolEntry(FallbackOptions3.FallbackName, FallbackOptions3.FallbackStyle, FallbackOptions3.FallbackLevel, FallbackOptions3.FallbackFormat, FallbackOptions3.FallbackNames, null));
        dict.Add(th.Z, new SymbolEntry(th.Z, th.C, th.U, th.y, th.u, null));
        dict.Add(Dh.Z, new SymbolEntry(Dh.Z, Dh.C, Dh.U, Dh.y, Dh.u, null));
        dict.Add(ValueTable.Label, new SymbolEntry(ValueTable.Label, ValueTable.Formats, ValueTable.Flags, ValueTable.Style, ValueTable.Names, null));
        dict.Add(StyleDefaults.Name, new SymbolEntry(StyleDefaults.Name, StyleDefaults.Schema, StyleDefaults.Mode, StyleDefaults.Fallback, StyleDefaults.Aliases, null));
        dict.Add(yh.Z, new SymbolEntry(yh.Z, yh.C, yh.U, yh.y, yh.u, null));
        dict.Add(Ch.Z, new SymbolEntry(Ch.Z, Ch.C, Ch.U, Ch.y, Ch.u, null));
        dict.Add(TextDefaults.DefaultLabel, new SymbolEntry(TextDefaults.DefaultLabel, TextDefaults.DefaultConverter, TextDefaults.DefaultSize, TextDefaults.DefaultFallback, TextDefaults.DefaultLabels, null));
        dict.Add(LookupOptions.Key, new SymbolEntry(LookupOptions.Key, LookupOptions.Codec, LookupOptions.Level, LookupOptions.Resolver, LookupOptions.Aliases, null));
        dict.Add(AlternateDefaults.Caption, new SymbolEntry(AlternateDefaults.Caption, AlternateDefaults.Style, AlternateDefaults.Alignment, AlternateDefaults.Format, AlternateDefaults.Aliases, null));
        // vh has its own order, unlike the rows around it. The key is hiu, then come y second, b
        // third, U fourth, u fifth and C sixth. All six positions are taken from members of vh.
        dict.Add(vh.hiu, new SymbolEntry(vh.hiu, vh.y, vh.b, vh.U, vh.u, vh.C));
        dict.Add(Nh.Z, new SymbolEntry(Nh.Z, Nh.C, Nh.U, Nh.y, Nh.u, null));
        dict.Add(FallbackDefaults.Name, new SymbolEntry(FallbackDefaults.Name, FallbackDefaults.Provider, FallbackDefaults.Mode, FallbackDefaults.Encoding, FallbackDefaults.Aliases, null));
        dict.Add(ValueDefaults.defaultName, new SymbolEntry(ValueDefaults.defaultName, ValueDefaults.combiner, ValueDefaults.mode, ValueDefaults.emptyValue, ValueDefaults.fallbackNames, ValueDefaults.keyNames));
        dict.Add(AlternateSettings4.AlternateName, new SymbolEntry(AlternateSettings4.AlternateName, AlternateSettings4.AlternateFilter, AlternateSettings4.AlternateFlags, AlternateSettings4.AlternateKind, AlternateSettings4.AlternateAliases, null));
        dict.Add(Eh.Z, new SymbolEntry(Eh.Z, Eh.C, Eh.U, Eh.y, Eh.u, null));
        dict.Add(Ih.Z, new SymbolEntry(Ih.Z, Ih.C, Ih.U, Ih.y, Ih.u, null));
        dict.Add(FallbackTagDefaults.TagMarker, new SymbolEntry(FallbackTagDefaults.TagMarker, FallbackTagDefaults.ThemeMode, FallbackTagDefaults.ThemeFlags, FallbackTagDefaults.ThemeNode, FallbackTagDefaults.TagNames, null));
        dict.Add(FallbackSettings2.Label, new SymbolEntry(FallbackSettings2.Label, FallbackSettings2.Resolver, FallbackSettings2.Priority, FallbackSettings2.Fallback, FallbackSettings2.Aliases, null));
        dict.Add(mh.Z, new SymbolEntry(mh.Z, mh.C, mh.U, mh.y, mh.u, null));
        dict.Add(FallbackOptions2.Name, new SymbolEntry(FallbackOptions2.Name, FallbackOptions2.Style, FallbackOptions2.Kind, FallbackOptions2.Format, FallbackOptions2.Names, null));
        dict.Add(U9.Z, new SymbolEntry(U9.Z, U9.C, U9.U, U9.y, U9.u, null));
        dict.Add(y9.Z, new SymbolEntry(y9.Z, y9.C, y9.U, y9.y, y9.u, null));
        dict.Add(oh.Z, new SymbolEntry(oh.Z, oh.C, oh.U, oh.y, oh.u, null));
        dict.Add(FallbackStyleSettings.FallbackName, new SymbolEntry(FallbackStyleSettings.FallbackName, FallbackStyleSettings.FallbackStyle, FallbackStyleSettings.FallbackAlignment, FallbackStyleSettings.FallbackBrush, FallbackStyleSettings.FallbackNames, null));
        dict.Add(SecondarySettings.Name, new SymbolEntry(SecondarySettings.Name, SecondarySettings.Provider, SecondarySettings.Level, SecondarySettings.Factory, SecondarySettings.Aliases, null));
        dict.Add(SecondaryDefaults2.PrimaryLabel, new SymbolEntry(SecondaryDefaults2.PrimaryLabel, SecondaryDefaults2.FallbackFilters, SecondaryDefaults2.FallbackMode, SecondaryDefaults2.FallbackProvider, SecondaryDefaults2.FallbackNames, null));
        dict.Add(AlternateSettings.DefaultCaption, new SymbolEntry(AlternateSettings.DefaultCaption, AlternateSettings.DefaultMode, AlternateSettings.DefaultCode, AlternateSettings.DefaultPriority, AlternateSettings.DefaultNames, null));
        dict.Add(Fh.Z, new SymbolEntry(Fh.Z, Fh.C, Fh.U, Fh.y, Fh.u, null));
        dict.Add(AlternateSettings3.DisplayName, new SymbolEntry(AlternateSettings3.DisplayName, AlternateSettings3.Category, AlternateSettings3.Level, AlternateSettings3.Options, AlternateSettings3.Aliases, null));
        dict.Add(FallbackDefaults3.FallbackLabel, new SymbolEntry(FallbackDefaults3.FallbackLabel, FallbackDefaults3.FallbackCodec, FallbackDefaults3.FallbackMode, FallbackDefaults3.FallbackHandler, FallbackDefaults3.FallbackLabels, null));
        dict.Add(Jh.Z, new SymbolEntry(Jh.Z, Jh.C, Jh.U, Jh.y, Jh.u, null));
        dict.Add(Presets.Title, new SymbolEntry(Presets.Title, Presets.Bindings, Presets.Kind, Presets.Handler, Presets.Tags, null));
        // lA is keyed by fyx and keeps the u, y, C order, but it passes U as the sixth argument
        // with the fifth null. CT (keyed by beh) and VB below do the same.
        dict.Add(lA.fyx, new SymbolEntry(lA.fyx, lA.u, lA.y, lA.C, null, lA.U));
        dict.Add(PatternTables.marker, new SymbolEntry(PatternTables.marker, PatternTables.parser, PatternTables.priority, PatternTables.fallback, null, PatternTables.names));
        dict.Add(CT.beh, new SymbolEntry(CT.beh, CT.u, CT.y, CT.C, null, CT.U));
        dict.Add(VB.Z, new SymbolEntry(VB.Z, VB.u, VB.y, VB.C, null, VB.U));
        dict.Add(ParserDefaults2.DefaultLabel, new SymbolEntry(ParserDefaults2.DefaultLabel, ParserDefaults2.DefaultFilters, ParserDefaults2.DefaultMode, ParserDefaults2.DefaultProvider, null, ParserDefaults2.DefaultNames));
        dict.Add(ResourceDefaults.DefaultName, new SymbolEntry(ResourceDefaults.DefaultName, ResourceDefaults.DefaultBindings, ResourceDefaults.DefaultKind, ResourceDefaults.DefaultHandler, null, ResourceDefaults.DefaultLabels));
        // V9 and P9 are keyed by dxb and cwp. Their second argument comes from a paired member,
        // dxc and cwq, instead of u.
        dict.Add(V9.dxb, new SymbolEntry(V9.dxb, V9.dxc, V9.y, V9.C, null, V9.U));
        dict.Add(P9.cwp, new SymbolEntry(P9.cwp, P9.cwq, P9.y, P9.C, null, P9.U));
        dict.Add(ValueConverters.DefaultLabel, new SymbolEntry(ValueConverters.DefaultLabel, ValueConverters.Converter, ValueConverters.Flags, ValueConverters.NullValue, null, ValueConverters.Names));
        dict.Add(uB.heh, new SymbolEntry(uB.heh, uB.u, uB.y, uB.C, null, uB.U));
        dict.Add(CodecDefaults.DefaultName, new SymbolEntry(CodecDefaults.DefaultName, CodecDefaults.DefaultCodec, CodecDefaults.DefaultMode, CodecDefaults.DefaultHandler, null, CodecDefaults.DefaultNames));
        dict.Add(PairCodec.resourceKey, new SymbolEntry(PairCodec.resourceKey, PairCodec.parser, PairCodec.flags, PairCodec.defaultMapper, null, PairCodec.keys));
        dict.Add(ParserDefaults3.Prefix, new SymbolEntry(ParserDefaults3.Prefix, ParserDefaults3.Parser, ParserDefaults3.Priority, ParserDefaults3.Fallback, null, ParserDefaults3.Keywords));
        // b9, Z9 and the following Sh, Rh and Gh rows fill both final slots, u fifth and b sixth,
        // on top of the C, U, y order.
        dict.Add(b9.Z, new SymbolEntry(b9.Z, b9.C, b9.U, b9.y, b9.u, b9.b));
        dict.Add(Z9.Z, new SymbolEntry(Z9.Z, Z9.C, Z9.U, Z9.y, Z9.u, Z9.b));
        // ResourceDefaults4 fills both final slots, Aliases fifth and Substitutes sixth.
        dict.Add(ResourceDefaults4.Name, new SymbolEntry(ResourceDefaults4.Name, ResourceDefaults4.Family, ResourceDefaults4.Weight, ResourceDefaults4.Fallback, ResourceDefaults4.Aliases, ResourceDefaults4.Substitutes));
        dict.Add(Sh.Z, new SymbolEntry(Sh.Z, Sh.C, Sh.U, Sh.y, Sh.u, Sh.b));
        dict.Add(Rh.Z, new SymbolEntry(Rh.Z, Rh.C, Rh.U, Rh.y, Rh.u, Rh.b));
        dict.Add(FallbackSettings.Name, new SymbolEntry(FallbackSettings.Name, FallbackSettings.Provider, FallbackSettings.Category, FallbackSettings.Root, FallbackSettings.Aliases, FallbackSettings.Tags));
        dict.Add(Gh.Z, new SymbolEntry(Gh.Z, Gh.C, Gh.U, Gh.y, Gh.u, Gh.b));
        dict.Add(DefaultStyleSettings.TitleText, new SymbolEntry(DefaultStyleSettings.TitleText, DefaultStyleSettings.DefaultResolver, DefaultStyleSettings.DefaultJustify, DefaultStyleSettings.FallbackStyle, null, DefaultStyleSettings.KnownNames));
        // The table returns to the u, y, C order with both final slots null for this run of rows.
        dict.Add(xB.Z, new SymbolEntry(xB.Z, xB.u, xB.y, xB.C, null, null));
        dict.Add(EB.Z, new SymbolEntry(EB.Z, EB.u, EB.y, EB.C, null, null));
        dict.Add(AltFontDefaults.AltFamily, new SymbolEntry(AltFontDefaults.AltFamily, AltFontDefaults.AltLanguage, AltFontDefaults.AltWeight, AltFontDefaults.AltProvider, null, null));
        dict.Add(DefaultValues.DefaultTitle, new SymbolEntry(DefaultValues.DefaultTitle, DefaultValues.DefaultConverter, DefaultValues.DefaultKind, DefaultValues.DefaultValue, null, null));
        dict.Add(AlternateSettings2.AlternateName, new SymbolEntry(AlternateSettings2.AlternateName, AlternateSettings2.AlternateResolver, AlternateSettings2.AlternateKind, AlternateSettings2.AlternateFactory, null, null));
        dict.Add(cB.Z, new SymbolEntry(cB.Z, cB.u, cB.y, cB.C, null, null));
        dict.Add(AB.Z, new SymbolEntry(AB.Z, AB.u, AB.y, AB.C, null, null));
        dict.Add(FallbackDefaults2.FallbackName, new SymbolEntry(FallbackDefaults2.FallbackName, FallbackDefaults2.FallbackRule, FallbackDefaults2.FallbackMode, FallbackDefaults2.FallbackValue, null, null));
        dict.Add(PB.Z, new SymbolEntry(PB.Z, PB.u, PB.y, PB.C, null, null));
        dict.Add(ParserDefaults.DefaultName, new SymbolEntry(ParserDefaults.DefaultName, ParserDefaults.DefaultParser, ParserDefaults.DefaultKind, ParserDefaults.DefaultResolver, null, null));
        dict.Add(DefaultValues2.DefaultName, new SymbolEntry(DefaultValues2.DefaultName, DefaultValues2.DefaultPattern, DefaultValues2.DefaultKind, DefaultValues2.DefaultResult, null, null));
        dict.Add(mB.Z, new SymbolEntry(mB.Z, mB.u, mB.y, mB.C, null, null));
        dict.Add(Rg.Z, new SymbolEntry(Rg.Z, Rg.u, Rg.y, Rg.C, null, null));
        dict.Add(w9.Z, new SymbolEntry(w9.Z, w9.C, w9.U, w9.y, w9.u, null));
        dict.Add(s9.Z, new SymbolEntry(s9.Z, s9.C, s9.U, s9.y, s9.u, null));
        dict.Add(j9.Z, new SymbolEntry(j9.Z, j9.C, j9.U, j9.y, j9.u, null));
        dict.Add(Defaults3.DefaultFontName, new SymbolEntry(Defaults3.DefaultFontName, Defaults3.DefaultStyle, Defaults3.DefaultAlignment, Defaults3.DefaultFormat, null, null));
        dict.Add(aA.Z, new SymbolEntry(aA.Z, aA.u, aA.y, aA.C, null, null));
        dict.Add(BA.Z, new SymbolEntry(BA.Z, BA.u, BA.y, BA.C, null, null));
        dict.Add(zA.Z, new SymbolEntry(zA.Z, zA.u, zA.y, zA.C, null, null));
        dict.Add(W9.Z, new SymbolEntry(W9.Z, W9.C, W9.U, W9.y, W9.u, null));
        dict.Add(R9.Z, new SymbolEntry(R9.Z, R9.C, R9.U, R9.y, R9.u, null));
        // i9 and Y9 use the C, U, y order but put u sixth rather than fifth, with the fifth null.
        // A row copied from W9 or R9 just above would place u in a different slot than these types
        // use.
        dict.Add(i9.fpm, new SymbolEntry(i9.fpm, i9.C, i9.U, i9.y, null, i9.u));
        dict.Add(Y9.ekl, new SymbolEntry(Y9.ekl, Y9.C, Y9.U, Y9.y, null, Y9.u));
        // Eg and Ng take their fifth argument from DefaultSettings8.DefaultAliases rather than
        // from their own type. The DefaultSettings8 row below passes the same member, so three
        // records receive that one value.
        dict.Add(Eg.Z, new SymbolEntry(Eg.Z, Eg.C, Eg.U, Eg.y, DefaultSettings8.DefaultAliases, null));
        dict.Add(Ng.Z, new SymbolEntry(Ng.Z, Ng.C, Ng.U, Ng.y, DefaultSettings8.DefaultAliases, null));
        dict.Add(DefaultSettings8.DefaultName, new SymbolEntry(DefaultSettings8.DefaultName, DefaultSettings8.DefaultFilter, DefaultSettings8.DefaultFlags, DefaultSettings8.DefaultKind, DefaultSettings8.DefaultAliases, null));
        // vg is keyed by hir and passes his as the sixth argument, with the fifth null.
        dict.Add(vg.hir, new SymbolEntry(vg.hir, vg.C, vg.U, vg.y, null, vg.his));
        dict.Add(yg.Z, new SymbolEntry(yg.Z, yg.u, yg.y, yg.C, null, null));
        dict.Add(DefaultValues4.DefaultName, new SymbolEntry(DefaultValues4.DefaultName, DefaultValues4.DefaultFormat, DefaultValues4.DefaultFlags, DefaultValues4.DefaultStyle, null, null));
        dict.Add(ColumnDefaults.Name, new SymbolEntry(ColumnDefaults.Name, ColumnDefaults.Rules, ColumnDefaults.Kind, ColumnDefaults.Default, null, null));
        // mg is keyed by gco. It takes gcp second, U third, C fourth and y sixth, an order no
        // other row in this table uses.
        dict.Add(mg.gco, new SymbolEntry(mg.gco, mg.gcp, mg.U, mg.C, null, mg.y));
        dict.Add(DefaultStyles.DefaultFontName, new SymbolEntry(DefaultStyles.DefaultFontName, DefaultStyles.DefaultResolver, DefaultStyles.DefaultMode, DefaultStyles.EmptyValue, DefaultStyles.FallbackFonts, null));
        dict.Add(DefaultOptions2.DefaultName, new SymbolEntry(DefaultOptions2.DefaultName, DefaultOptions2.DefaultStyle, DefaultOptions2.DefaultKind, DefaultOptions2.DefaultFormat, DefaultOptions2.DefaultNames, null));
        dict.Add(VoidTagDefaults.VoidTagMarker, new SymbolEntry(VoidTagDefaults.VoidTagMarker, VoidTagDefaults.FallbackMode, VoidTagDefaults.FallbackFlags, VoidTagDefaults.FallbackNode, VoidTagDefaults.VoidTagNames, null));
        dict.Add(tg.Z, new SymbolEntry(tg.Z, tg.C, tg.U, tg.y, tg.u, null));
        dict.Add(OperatorTables.label, new SymbolEntry(OperatorTables.label, OperatorTables.resolver, OperatorTables.precedence, OperatorTables.fallback, null, OperatorTables.keywords));
        // Dg and Cg follow the i9 pattern: C, U and y, then null fifth and u sixth, keyed by bhr
        // and bfe.
        dict.Add(Dg.bhr, new SymbolEntry(Dg.bhr, Dg.C, Dg.U, Dg.y, null, Dg.u));
        dict.Add(Cg.bfe, new SymbolEntry(Cg.bfe, Cg.C, Cg.U, Cg.y, null, Cg.u));
        dict.Add(Ig.Z, new SymbolEntry(Ig.Z, Ig.C, Ig.U, Ig.y, Ig.u, null));
        dict.Add(Mg.Z, new SymbolEntry(Mg.Z, Mg.C, Mg.U, Mg.y, Mg.u, null));
        // This is the last built-in row. Any entry added after construction goes through Register
        // instead of this list.
        dict.Add(Presets3.ShortName, new SymbolEntry(Presets3.ShortName, Presets3.Combiner, Presets3.Priority, Presets3.Fallback, null, Presets3.Names));

        // The field is assigned only after every Add has succeeded. If one Add throws, the
        // constructor exits with that exception and no half-filled instance is produced.
        entries = dict;
    }

    /// <summary>
    /// Adds a record after construction under the given name. Add throws ArgumentException if the
    /// name is already present (case-insensitively) and ArgumentNullException for a null name;
    /// nothing is replaced. The entry is stored as given, so its own name need not match the key,
    /// unlike the constructor rows. To replace a record, call Extract and then Register.
    /// </summary>
    public void Register(string name, SymbolEntry entry)
    {
        entries.Add(name, entry);
    }

    /// <summary>
    /// Removes the record for a name and returns it, or returns null when the name is absent,
    /// leaving the table unchanged. For example, after extracting a built-in key, a second Extract
    /// of that key returns null and Resolve returns a fallback record. A null name throws from
    /// TryGetValue; unlike Resolve, this method has no empty-name guard.
    /// </summary>
    public SymbolEntry? Extract(string name)
    {
         SymbolEntry? entry;
         // The lookup runs first so the removed record can be returned. Remove is reached only
         // when the name was found.
         if (entries.TryGetValue(name, out entry))
         entries.Remove(name);
         return entry;
    }

    /// <summary>
    /// Builds a record for a name missing from the table. Both branches pass the same second
    /// argument and leave the last three null; they differ only in the kind. The kind is Prefixed
    /// when the name begins with the string from StringTable, and Unknown otherwise. Each call
    /// makes a new record that is never stored, so repeated misses do not grow the table and
    /// Extract cannot find these records.
    /// </summary>
    protected SymbolEntry CreateFallbackEntry(string name)
    {
        // StartsWith with a single string argument compares using the current culture, not the
        // ordinal ignore-case rule of the table. Case and culture can therefore affect this test
        // differently from a table lookup. A null name throws NullReferenceException here.
        if (name.StartsWith(StringTable.Z(-1806760790)))
            return new SymbolEntry(name, ColorDefaults.eqq, ElementKind3.Prefixed, null, null, null);
        return new SymbolEntry(name, ColorDefaults.eqq, ElementKind3.Unknown, null, null, null);
    }

    /// <summary>
    /// Looks a name up and never returns null for a non-null name. The new modifier hides an
    /// inherited member with this signature, so callers holding the object as a SymbolSource reach
    /// the base member instead of this lookup.
    /// </summary>
    public new SymbolEntry Resolve(string name)
    {
        SymbolEntry? entry = null;
        // The IsNullOrEmpty test runs first because TryGetValue throws on a null key. Null and
        // empty names skip the table and go straight to the fallback.
        if (!string.IsNullOrEmpty(name) && entries.TryGetValue(name, out entry)) return entry;
        
        // Misses land here, along with null and empty names. For a null name, StartsWith in
        // CreateFallbackEntry throws NullReferenceException, so Resolve returns a record only for
        // non-null names. An empty name gets a fallback record without any table lookup.
        return CreateFallbackEntry(name);
    }

}
