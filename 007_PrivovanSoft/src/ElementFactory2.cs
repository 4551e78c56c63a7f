/*
 * Turns an element name plus an optional text value into a NodeBase3 for a given DocumentContext.
 * Resolve looks the name up, ignoring letter case, in a per-instance table of 137 entries. A hit
 * calls that entry's creator with the context and value; a miss builds a ConfigurableNode from a
 * processed form of the name, the value and the caller's flags. Each table entry wraps one
 * CreatorCache method, and the wrapping delegates are kept in static fields so later factories
 * reuse them. Flags reach only the fallback node, because table creators take just the context and
 * the value.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Acts as the IPropertyResolver for DocumentContext and NodeBase3 through its one method. Its only
/// state is the creator table, which the field initializer builds during construction and nothing
/// in this class writes afterward.
/// </summary>
internal sealed class ElementFactory2 : IPropertyResolver<DocumentContext, NodeBase3>
{
    /// <summary>
    /// Gets its result from a table hit when the name is registered, otherwise from a new
    /// ConfigurableNode. Example: if name equals the KeyNames.xA value except for letter case, the
    /// lookup still hits, BuildItem009 runs and the result is NumericField(context, KeyNames.xA,
    /// value), so the node gets the table's spelling rather than the caller's. Because value
    /// defaults to null and flags to their default, Resolve(context, name) hands creators a null
    /// value. A null name throws ArgumentNullException from TryGetValue before the fallback is
    /// reached.
    /// </summary>
    public NodeBase3 Resolve(DocumentContext context, string name, string value = null, ElementFlags2 flags = default(ElementFlags2))
    {
        // Receives the creator when the lookup succeeds; on a miss it is left null and is never
        // read.
        ElementFactory2.ElementCreator add;
        // The comparer set on the dictionary is StringComparer.OrdinalIgnoreCase, so names match
        // character by character without culture rules and regardless of case; a name that differs
        // from every key by more than case falls through to the fallback.
        if (this.creators.TryGetValue(name, out add))
        {
            // Flags are dropped on this path: the creator signature carries only context and
            // value, so any flags a caller passes have no effect on a registered name.
            return add(context, value);
        }
        // An unregistered non-null name still yields a node rather than null or an exception. The
        // name goes through StringUtil.Z first, while value and flags are passed on unchanged.
        return new ConfigurableNode(context, StringUtil.Z(name), value, flags);
    }

    /// <summary>
    /// Keys are KeyNames members and values are the creators for the matching node types. The
    /// collection initializer calls Add once per entry, so if two keys are equal under
    /// case-insensitive comparison the field initializer throws ArgumentException and no factory
    /// can be built; a new key must differ from every other one beyond letter case. Each entry
    /// reads its delegate from a CreatorCache static field, creating and storing it only while that
    /// field is null. Adding an entry takes a BuildItem method, a static field and a line here.
    /// </summary>
    private readonly Dictionary<string, ElementFactory2.ElementCreator> creators = new Dictionary<string, ElementFactory2.ElementCreator>(StringComparer.OrdinalIgnoreCase)
    {
        {
            KeyNames.zA,
            (ElementFactory2.CreatorCache.CachedCreator01 ?? (ElementFactory2.CreatorCache.CachedCreator01 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem001)))
        },
        {
            KeyNames.Ch,
            (ElementFactory2.CreatorCache.CachedCreator02 ?? (ElementFactory2.CreatorCache.CachedCreator02 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem002)))
        },
        {
            KeyNames.dh,
            (ElementFactory2.CreatorCache.CachedCreator03 ?? (ElementFactory2.CreatorCache.CachedCreator03 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem003)))
        },
        {
            KeyNames.uA,
            (ElementFactory2.CreatorCache.CachedCreator04 ?? (ElementFactory2.CreatorCache.CachedCreator04 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem004)))
        },
        {
            KeyNames.eh,
            (ElementFactory2.CreatorCache.CachedCreator05 ?? (ElementFactory2.CreatorCache.CachedCreator05 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem005)))
        },
        {
            KeyNames.l,
            (ElementFactory2.CreatorCache.CachedCreator06 ?? (ElementFactory2.CreatorCache.CachedCreator06 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem006)))
        },
        {
            KeyNames.Uh,
            (ElementFactory2.CreatorCache.CachedCreator07 ?? (ElementFactory2.CreatorCache.CachedCreator07 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem007)))
        },
        {
            KeyNames.ZA,
            (ElementFactory2.CreatorCache.CachedCreator08 ?? (ElementFactory2.CreatorCache.CachedCreator08 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem008)))
        },
        {
            KeyNames.xA,
            (ElementFactory2.CreatorCache.CachedCreator09 ?? (ElementFactory2.CreatorCache.CachedCreator09 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem009)))
        },
        {
            KeyNames.FA,
            (ElementFactory2.CreatorCache.CachedCreator10 ?? (ElementFactory2.CreatorCache.CachedCreator10 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem010)))
        },
        {
            KeyNames.VA,
            (ElementFactory2.CreatorCache.CachedCreator11 ?? (ElementFactory2.CreatorCache.CachedCreator11 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem011)))
        },
        {
            KeyNames.fA,
            (ElementFactory2.CreatorCache.CachedCreator12 ?? (ElementFactory2.CreatorCache.CachedCreator12 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem012)))
        },
        {
            KeyNames.LA,
            (ElementFactory2.CreatorCache.CachedCreator13 ?? (ElementFactory2.CreatorCache.CachedCreator13 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem013)))
        },
        {
            KeyNames.SA,
            (ElementFactory2.CreatorCache.CachedCreator14 ?? (ElementFactory2.CreatorCache.CachedCreator14 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem014)))
        },
        {
            KeyNames.aA,
            (ElementFactory2.CreatorCache.CachedCreator15 ?? (ElementFactory2.CreatorCache.CachedCreator15 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem015)))
        },
        {
            KeyNames.IA,
            (ElementFactory2.CreatorCache.CachedCreator16 ?? (ElementFactory2.CreatorCache.CachedCreator16 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem016)))
        },
        {
            KeyNames.OA,
            (ElementFactory2.CreatorCache.CachedCreator17 ?? (ElementFactory2.CreatorCache.CachedCreator17 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem017)))
        },
        {
            KeyNames.dA,
            (ElementFactory2.CreatorCache.CachedCreator18 ?? (ElementFactory2.CreatorCache.CachedCreator18 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem018)))
        },
        {
            KeyNames.hA,
            (ElementFactory2.CreatorCache.CachedCreator19 ?? (ElementFactory2.CreatorCache.CachedCreator19 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem019)))
        },
        {
            KeyNames.b,
            (ElementFactory2.CreatorCache.CachedCreator20 ?? (ElementFactory2.CreatorCache.CachedCreator20 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem020)))
        },
        {
            KeyNames.DA,
            (ElementFactory2.CreatorCache.CachedCreator21 ?? (ElementFactory2.CreatorCache.CachedCreator21 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem021)))
        },
        {
            KeyNames.UA,
            (ElementFactory2.CreatorCache.CachedCreator22 ?? (ElementFactory2.CreatorCache.CachedCreator22 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem022)))
        },
        {
            KeyNames.bA,
            (ElementFactory2.CreatorCache.CachedCreator23 ?? (ElementFactory2.CreatorCache.CachedCreator23 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem023)))
        },
        {
            KeyNames.MA,
            (ElementFactory2.CreatorCache.CachedCreator24 ?? (ElementFactory2.CreatorCache.CachedCreator24 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem024)))
        },
        {
            KeyNames.nA,
            (ElementFactory2.CreatorCache.CachedCreator25 ?? (ElementFactory2.CreatorCache.CachedCreator25 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem025)))
        },
        {
            KeyNames.mA,
            (ElementFactory2.CreatorCache.CachedCreator26 ?? (ElementFactory2.CreatorCache.CachedCreator26 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem026)))
        },
        {
            KeyNames.kh,
            (ElementFactory2.CreatorCache.CachedCreator27 ?? (ElementFactory2.CreatorCache.CachedCreator27 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem027)))
        },
        {
            KeyNames.ph,
            (ElementFactory2.CreatorCache.CachedCreator28 ?? (ElementFactory2.CreatorCache.CachedCreator28 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem028)))
        },
        {
            KeyNames.r,
            (ElementFactory2.CreatorCache.CachedCreator29 ?? (ElementFactory2.CreatorCache.CachedCreator29 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem029)))
        },
        {
            KeyNames.J,
            (ElementFactory2.CreatorCache.CachedCreator30 ?? (ElementFactory2.CreatorCache.CachedCreator30 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem030)))
        },
        {
            KeyNames.lA,
            (ElementFactory2.CreatorCache.CachedCreator31 ?? (ElementFactory2.CreatorCache.CachedCreator31 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem031)))
        },
        {
            KeyNames.BA,
            (ElementFactory2.CreatorCache.CachedCreator32 ?? (ElementFactory2.CreatorCache.CachedCreator32 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem032)))
        },
        {
            KeyNames.oA,
            (ElementFactory2.CreatorCache.CachedCreator33 ?? (ElementFactory2.CreatorCache.CachedCreator33 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem033)))
        },
        {
            KeyNames.n,
            (ElementFactory2.CreatorCache.CachedCreator34 ?? (ElementFactory2.CreatorCache.CachedCreator34 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem034)))
        },
        {
            KeyNames.Y,
            (ElementFactory2.CreatorCache.CachedCreator35 ?? (ElementFactory2.CreatorCache.CachedCreator35 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem035)))
        },
        {
            KeyNames.a,
            (ElementFactory2.CreatorCache.CachedCreator36 ?? (ElementFactory2.CreatorCache.CachedCreator36 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem036)))
        },
        {
            KeyNames.z,
            (ElementFactory2.CreatorCache.CachedCreator37 ?? (ElementFactory2.CreatorCache.CachedCreator37 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem037)))
        },
        {
            KeyNames.R,
            (ElementFactory2.CreatorCache.CachedCreator38 ?? (ElementFactory2.CreatorCache.CachedCreator38 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem038)))
        },
        {
            KeyNames.V,
            (ElementFactory2.CreatorCache.CachedCreator39 ?? (ElementFactory2.CreatorCache.CachedCreator39 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem039)))
        },
        {
            KeyNames.L,
            (ElementFactory2.CreatorCache.CachedCreator40 ?? (ElementFactory2.CreatorCache.CachedCreator40 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem040)))
        },
        {
            KeyNames.f,
            (ElementFactory2.CreatorCache.CachedCreator41 ?? (ElementFactory2.CreatorCache.CachedCreator41 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem041)))
        },
        {
            KeyNames.F,
            (ElementFactory2.CreatorCache.CachedCreator42 ?? (ElementFactory2.CreatorCache.CachedCreator42 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem042)))
        },
        {
            KeyNames.w,
            (ElementFactory2.CreatorCache.CachedCreator43 ?? (ElementFactory2.CreatorCache.CachedCreator43 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem043)))
        },
        {
            KeyNames.s,
            (ElementFactory2.CreatorCache.CachedCreator44 ?? (ElementFactory2.CreatorCache.CachedCreator44 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem044)))
        },
        {
            KeyNames.j,
            (ElementFactory2.CreatorCache.CachedCreator45 ?? (ElementFactory2.CreatorCache.CachedCreator45 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem045)))
        },
        {
            KeyNames.h,
            (ElementFactory2.CreatorCache.CachedCreator46 ?? (ElementFactory2.CreatorCache.CachedCreator46 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem046)))
        },
        {
            KeyNames.G,
            (ElementFactory2.CreatorCache.CachedCreator47 ?? (ElementFactory2.CreatorCache.CachedCreator47 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem047)))
        },
        {
            KeyNames.g,
            (ElementFactory2.CreatorCache.CachedCreator48 ?? (ElementFactory2.CreatorCache.CachedCreator48 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem048)))
        },
        {
            KeyNames.rA,
            (ElementFactory2.CreatorCache.CachedCreator49 ?? (ElementFactory2.CreatorCache.CachedCreator49 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem049)))
        },
        {
            KeyNames.QA,
            (ElementFactory2.CreatorCache.CachedCreator50 ?? (ElementFactory2.CreatorCache.CachedCreator50 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem050)))
        },
        {
            KeyNames.e,
            (ElementFactory2.CreatorCache.CachedCreator51 ?? (ElementFactory2.CreatorCache.CachedCreator51 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem051)))
        },
        {
            KeyNames.M,
            (ElementFactory2.CreatorCache.CachedCreator52 ?? (ElementFactory2.CreatorCache.CachedCreator52 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem052)))
        },
        {
            KeyNames.WA,
            (ElementFactory2.CreatorCache.CachedCreator53 ?? (ElementFactory2.CreatorCache.CachedCreator53 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem053)))
        },
        {
            KeyNames.EA,
            (ElementFactory2.CreatorCache.CachedCreator54 ?? (ElementFactory2.CreatorCache.CachedCreator54 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem054)))
        },
        {
            KeyNames.vA,
            (ElementFactory2.CreatorCache.CachedCreator55 ?? (ElementFactory2.CreatorCache.CachedCreator55 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem055)))
        },
        {
            KeyNames.jA,
            (ElementFactory2.CreatorCache.CachedCreator56 ?? (ElementFactory2.CreatorCache.CachedCreator56 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem056)))
        },
        {
            KeyNames.iA,
            (ElementFactory2.CreatorCache.CachedCreator57 ?? (ElementFactory2.CreatorCache.CachedCreator57 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem057)))
        },
        {
            KeyNames.YA,
            (ElementFactory2.CreatorCache.CachedCreator58 ?? (ElementFactory2.CreatorCache.CachedCreator58 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem058)))
        },
        {
            KeyNames.sA,
            (ElementFactory2.CreatorCache.CachedCreator59 ?? (ElementFactory2.CreatorCache.CachedCreator59 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem059)))
        },
        {
            KeyNames.CA,
            (ElementFactory2.CreatorCache.CachedCreator60 ?? (ElementFactory2.CreatorCache.CachedCreator60 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem060)))
        },
        {
            KeyNames.yA,
            (ElementFactory2.CreatorCache.CachedCreator61 ?? (ElementFactory2.CreatorCache.CachedCreator61 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem061)))
        },
        {
            KeyNames.tA,
            (ElementFactory2.CreatorCache.CachedCreator62 ?? (ElementFactory2.CreatorCache.CachedCreator62 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem062)))
        },
        {
            KeyNames.wA,
            (ElementFactory2.CreatorCache.CachedCreator63 ?? (ElementFactory2.CreatorCache.CachedCreator63 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem063)))
        },
        {
            KeyNames.RA,
            (ElementFactory2.CreatorCache.CachedCreator64 ?? (ElementFactory2.CreatorCache.CachedCreator64 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem064)))
        },
        {
            KeyNames.mh,
            (ElementFactory2.CreatorCache.CachedCreator65 ?? (ElementFactory2.CreatorCache.CachedCreator65 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem065)))
        },
        {
            KeyNames.NA,
            (ElementFactory2.CreatorCache.CachedCreator66 ?? (ElementFactory2.CreatorCache.CachedCreator66 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem066)))
        },
        {
            KeyNames.HA,
            (ElementFactory2.CreatorCache.CachedCreator67 ?? (ElementFactory2.CreatorCache.CachedCreator67 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem067)))
        },
        {
            KeyNames.qA,
            (ElementFactory2.CreatorCache.CachedCreator68 ?? (ElementFactory2.CreatorCache.CachedCreator68 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem068)))
        },
        {
            KeyNames.cA,
            (ElementFactory2.CreatorCache.CachedCreator69 ?? (ElementFactory2.CreatorCache.CachedCreator69 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem069)))
        },
        {
            KeyNames.AA,
            (ElementFactory2.CreatorCache.CachedCreator70 ?? (ElementFactory2.CreatorCache.CachedCreator70 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem070)))
        },
        {
            KeyNames.XA,
            (ElementFactory2.CreatorCache.CachedCreator71 ?? (ElementFactory2.CreatorCache.CachedCreator71 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem071)))
        },
        {
            KeyNames.PA,
            (ElementFactory2.CreatorCache.CachedCreator72 ?? (ElementFactory2.CreatorCache.CachedCreator72 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem072)))
        },
        {
            KeyNames.GA,
            (ElementFactory2.CreatorCache.CachedCreator73 ?? (ElementFactory2.CreatorCache.CachedCreator73 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem073)))
        },
        {
            KeyNames.KA,
            (ElementFactory2.CreatorCache.CachedCreator74 ?? (ElementFactory2.CreatorCache.CachedCreator74 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem074)))
        },
        {
            KeyNames.TA,
            (ElementFactory2.CreatorCache.CachedCreator75 ?? (ElementFactory2.CreatorCache.CachedCreator75 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem075)))
        },
        {
            KeyNames.JA,
            (ElementFactory2.CreatorCache.CachedCreator76 ?? (ElementFactory2.CreatorCache.CachedCreator76 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem076)))
        },
        {
            KeyNames.vh,
            (ElementFactory2.CreatorCache.CachedCreator77 ?? (ElementFactory2.CreatorCache.CachedCreator77 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem077)))
        },
        {
            KeyNames.Dh,
            (ElementFactory2.CreatorCache.CachedCreator78 ?? (ElementFactory2.CreatorCache.CachedCreator78 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem078)))
        },
        {
            KeyNames.th,
            (ElementFactory2.CreatorCache.CachedCreator79 ?? (ElementFactory2.CreatorCache.CachedCreator79 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem079)))
        },
        {
            KeyNames.Oh,
            (ElementFactory2.CreatorCache.CachedCreator80 ?? (ElementFactory2.CreatorCache.CachedCreator80 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem080)))
        },
        {
            KeyNames.Ih,
            (ElementFactory2.CreatorCache.CachedCreator81 ?? (ElementFactory2.CreatorCache.CachedCreator81 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem081)))
        },
        {
            KeyNames.Eh,
            (ElementFactory2.CreatorCache.CachedCreator82 ?? (ElementFactory2.CreatorCache.CachedCreator82 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem082)))
        },
        {
            KeyNames.Nh,
            (ElementFactory2.CreatorCache.CachedCreator83 ?? (ElementFactory2.CreatorCache.CachedCreator83 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem083)))
        },
        {
            KeyNames.Hh,
            (ElementFactory2.CreatorCache.CachedCreator84 ?? (ElementFactory2.CreatorCache.CachedCreator84 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem084)))
        },
        {
            KeyNames.qh,
            (ElementFactory2.CreatorCache.CachedCreator85 ?? (ElementFactory2.CreatorCache.CachedCreator85 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem085)))
        },
        {
            KeyNames.ch,
            (ElementFactory2.CreatorCache.CachedCreator86 ?? (ElementFactory2.CreatorCache.CachedCreator86 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem086)))
        },
        {
            KeyNames.Ah,
            (ElementFactory2.CreatorCache.CachedCreator87 ?? (ElementFactory2.CreatorCache.CachedCreator87 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem087)))
        },
        {
            KeyNames.Xh,
            (ElementFactory2.CreatorCache.CachedCreator88 ?? (ElementFactory2.CreatorCache.CachedCreator88 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem088)))
        },
        {
            KeyNames.Ph,
            (ElementFactory2.CreatorCache.CachedCreator89 ?? (ElementFactory2.CreatorCache.CachedCreator89 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem089)))
        },
        {
            KeyNames.Gh,
            (ElementFactory2.CreatorCache.CachedCreator90 ?? (ElementFactory2.CreatorCache.CachedCreator90 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem090)))
        },
        {
            KeyNames.bh,
            (ElementFactory2.CreatorCache.CachedCreator91 ?? (ElementFactory2.CreatorCache.CachedCreator91 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem091)))
        },
        {
            KeyNames.E,
            (ElementFactory2.CreatorCache.CachedCreator92 ?? (ElementFactory2.CreatorCache.CachedCreator92 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem092)))
        },
        {
            KeyNames.q,
            (ElementFactory2.CreatorCache.CachedCreator93 ?? (ElementFactory2.CreatorCache.CachedCreator93 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem093)))
        },
        {
            KeyNames.H,
            (ElementFactory2.CreatorCache.CachedCreator94 ?? (ElementFactory2.CreatorCache.CachedCreator94 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem094)))
        },
        {
            KeyNames.X,
            (ElementFactory2.CreatorCache.CachedCreator95 ?? (ElementFactory2.CreatorCache.CachedCreator95 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem095)))
        },
        {
            KeyNames.c,
            (ElementFactory2.CreatorCache.CachedCreator96 ?? (ElementFactory2.CreatorCache.CachedCreator96 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem096)))
        },
        {
            KeyNames.rh,
            (ElementFactory2.CreatorCache.CachedCreator97 ?? (ElementFactory2.CreatorCache.CachedCreator97 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem097)))
        },
        {
            KeyNames.pA,
            (ElementFactory2.CreatorCache.CachedCreator98 ?? (ElementFactory2.CreatorCache.CachedCreator98 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem098)))
        },
        {
            KeyNames.Mh,
            (ElementFactory2.CreatorCache.CachedCreator99 ?? (ElementFactory2.CreatorCache.CachedCreator99 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem099)))
        },
        {
            KeyNames.hh,
            (ElementFactory2.CreatorCache.CachedCreator100 ?? (ElementFactory2.CreatorCache.CachedCreator100 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem100)))
        },
        {
            KeyNames.i,
            (ElementFactory2.CreatorCache.CachedCreator101 ?? (ElementFactory2.CreatorCache.CachedCreator101 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem101)))
        },
        {
            KeyNames.Jh,
            (ElementFactory2.CreatorCache.CachedCreator102 ?? (ElementFactory2.CreatorCache.CachedCreator102 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem102)))
        },
        {
            KeyNames.gh,
            (ElementFactory2.CreatorCache.CachedCreator103 ?? (ElementFactory2.CreatorCache.CachedCreator103 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem103)))
        },
        {
            KeyNames.nh,
            (ElementFactory2.CreatorCache.CachedCreator104 ?? (ElementFactory2.CreatorCache.CachedCreator104 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem104)))
        },
        {
            KeyNames.Qh,
            (ElementFactory2.CreatorCache.CachedCreator105 ?? (ElementFactory2.CreatorCache.CachedCreator105 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem105)))
        },
        {
            KeyNames.o,
            (ElementFactory2.CreatorCache.CachedCreator106 ?? (ElementFactory2.CreatorCache.CachedCreator106 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem106)))
        },
        {
            KeyNames.D,
            (ElementFactory2.CreatorCache.CachedCreator107 ?? (ElementFactory2.CreatorCache.CachedCreator107 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem107)))
        },
        {
            KeyNames.y,
            (ElementFactory2.CreatorCache.CachedCreator108 ?? (ElementFactory2.CreatorCache.CachedCreator108 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem108)))
        },
        {
            KeyNames.C,
            (ElementFactory2.CreatorCache.CachedCreator109 ?? (ElementFactory2.CreatorCache.CachedCreator109 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem109)))
        },
        {
            KeyNames.u,
            (ElementFactory2.CreatorCache.CachedCreator110 ?? (ElementFactory2.CreatorCache.CachedCreator110 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem110)))
        },
        {
            KeyNames.yh,
            (ElementFactory2.CreatorCache.CachedCreator111 ?? (ElementFactory2.CreatorCache.CachedCreator111 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem111)))
        },
        {
            KeyNames.K,
            (ElementFactory2.CreatorCache.CachedCreator112 ?? (ElementFactory2.CreatorCache.CachedCreator112 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem112)))
        },
        {
            KeyNames.d,
            (ElementFactory2.CreatorCache.CachedCreator113 ?? (ElementFactory2.CreatorCache.CachedCreator113 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem113)))
        },
        {
            KeyNames.W,
            (ElementFactory2.CreatorCache.CachedCreator114 ?? (ElementFactory2.CreatorCache.CachedCreator114 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem114)))
        },
        {
            KeyNames.k,
            (ElementFactory2.CreatorCache.CachedCreator115 ?? (ElementFactory2.CreatorCache.CachedCreator115 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem115)))
        },
        {
            KeyNames.m,
            (ElementFactory2.CreatorCache.CachedCreator116 ?? (ElementFactory2.CreatorCache.CachedCreator116 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem116)))
        },
        {
            KeyNames.p,
            (ElementFactory2.CreatorCache.CachedCreator117 ?? (ElementFactory2.CreatorCache.CachedCreator117 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem117)))
        },
        {
            KeyNames.gA,
            (ElementFactory2.CreatorCache.CachedCreator118 ?? (ElementFactory2.CreatorCache.CachedCreator118 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem118)))
        },
        {
            KeyNames.O,
            (ElementFactory2.CreatorCache.CachedCreator119 ?? (ElementFactory2.CreatorCache.CachedCreator119 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem119)))
        },
        {
            KeyNames.Zh,
            (ElementFactory2.CreatorCache.CachedCreator120 ?? (ElementFactory2.CreatorCache.CachedCreator120 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem120)))
        },
        {
            KeyNames.uh,
            (ElementFactory2.CreatorCache.CachedCreator121 ?? (ElementFactory2.CreatorCache.CachedCreator121 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem121)))
        },
        {
            KeyNames.t,
            (ElementFactory2.CreatorCache.CachedCreator122 ?? (ElementFactory2.CreatorCache.CachedCreator122 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem122)))
        },
        {
            KeyNames.T,
            (ElementFactory2.CreatorCache.CachedCreator123 ?? (ElementFactory2.CreatorCache.CachedCreator123 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem123)))
        },
        {
            KeyNames.kA,
            (ElementFactory2.CreatorCache.CachedCreator124 ?? (ElementFactory2.CreatorCache.CachedCreator124 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem124)))
        },
        {
            KeyNames.Kh,
            (ElementFactory2.CreatorCache.CachedCreator125 ?? (ElementFactory2.CreatorCache.CachedCreator125 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem125)))
        },
        {
            KeyNames.eA,
            (ElementFactory2.CreatorCache.CachedCreator126 ?? (ElementFactory2.CreatorCache.CachedCreator126 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem126)))
        },
        {
            KeyNames.jh,
            (ElementFactory2.CreatorCache.CachedCreator127 ?? (ElementFactory2.CreatorCache.CachedCreator127 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem127)))
        },
        {
            KeyNames.v,
            (ElementFactory2.CreatorCache.CachedCreator128 ?? (ElementFactory2.CreatorCache.CachedCreator128 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem128)))
        },
        {
            KeyNames.N,
            (ElementFactory2.CreatorCache.CachedCreator129 ?? (ElementFactory2.CreatorCache.CachedCreator129 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem129)))
        },
        {
            KeyNames.ih,
            (ElementFactory2.CreatorCache.CachedCreator130 ?? (ElementFactory2.CreatorCache.CachedCreator130 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem130)))
        },
        {
            KeyNames.Wh,
            (ElementFactory2.CreatorCache.CachedCreator131 ?? (ElementFactory2.CreatorCache.CachedCreator131 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem131)))
        },
        {
            KeyNames.x,
            (ElementFactory2.CreatorCache.CachedCreator132 ?? (ElementFactory2.CreatorCache.CachedCreator132 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem132)))
        },
        {
            KeyNames.Yh,
            (ElementFactory2.CreatorCache.CachedCreator133 ?? (ElementFactory2.CreatorCache.CachedCreator133 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem133)))
        },
        {
            KeyNames.sh,
            (ElementFactory2.CreatorCache.CachedCreator134 ?? (ElementFactory2.CreatorCache.CachedCreator134 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem134)))
        },
        {
            KeyNames.wh,
            (ElementFactory2.CreatorCache.CachedCreator135 ?? (ElementFactory2.CreatorCache.CachedCreator135 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem135)))
        },
        {
            KeyNames.Rh,
            (ElementFactory2.CreatorCache.CachedCreator136 ?? (ElementFactory2.CreatorCache.CachedCreator136 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem136)))
        },
        {
            KeyNames.xh,
            (ElementFactory2.CreatorCache.CachedCreator137 ?? (ElementFactory2.CreatorCache.CachedCreator137 = new ElementFactory2.ElementCreator(ElementFactory2.CreatorCache.Instance.BuildItem137)))
        }
    };

    /// <summary>
    /// Holds the construction methods the table points at, one per entry. None of them reads or
    /// writes instance state, so every delegate can bind to the one shared Instance. The static
    /// fields below keep those delegates between factory instances. The type is marked Serializable
    /// and declares no instance fields.
    /// </summary>
    [Serializable]
    private sealed class CreatorCache
    {
        /// <summary>
        /// Selected by the KeyNames.zA entry, the first in the table; context and value reach the
        /// constructor unchanged and no key name is passed.
        /// </summary>
        internal NodeBase3 BuildItem001(DocumentContext context, string value)
        {
            return new XU(context, value);
        }

        /// <summary>
        /// Serves KeyNames.Ch; like most creators here it forwards both arguments untouched, so a
        /// null value from Resolve arrives as null.
        /// </summary>
        internal NodeBase3 BuildItem002(DocumentContext context, string value)
        {
            return new Ww(context, value);
        }

        /// <summary>
        /// Serves KeyNames.dh and builds StyledObject3; BuildItem137 builds the same type for
        /// KeyNames.xh, so two names lead to one node class.
        /// </summary>
        internal NodeBase3 BuildItem003(DocumentContext context, string value)
        {
            return new StyledObject3(context, value);
        }

        /// <summary>
        /// Serves KeyNames.uA and returns a SettingsHolder built from the context and the caller's
        /// value; the flags given to Resolve never reach it.
        /// </summary>
        internal NodeBase3 BuildItem004(DocumentContext context, string value)
        {
            return new SettingsHolder(context, value);
        }

        /// <summary>
        /// Serves KeyNames.eh; the constructor gets only context and value, the same two values
        /// that every creator signature receives.
        /// </summary>
        internal NodeBase3 BuildItem005(DocumentContext context, string value)
        {
            return new UU(context, value);
        }

        /// <summary>
        /// Serves KeyNames.l with a FormField. BuildItem040 serves KeyNames.L, and both entries can
        /// exist only if their values differ beyond letter case, because the table ignores case.
        /// </summary>
        internal NodeBase3 BuildItem006(DocumentContext context, string value)
        {
            return new FormField(context, value);
        }

        /// <summary>
        /// Serves KeyNames.Uh and returns a FormFieldWidget built from context and value.
        /// </summary>
        internal NodeBase3 BuildItem007(DocumentContext context, string value)
        {
            return new FormFieldWidget(context, value);
        }

        /// <summary>
        /// Serves KeyNames.ZA; context and value go straight to DocumentItem with no further
        /// processing.
        /// </summary>
        internal NodeBase3 BuildItem008(DocumentContext context, string value)
        {
            return new DocumentItem(context, value);
        }

        /// <summary>
        /// Serves KeyNames.xA and passes that same key to NumericField, so the node carries the
        /// table's spelling even when the caller used different case. BuildItem054 and BuildItem055
        /// do the same for two other keys.
        /// </summary>
        internal NodeBase3 BuildItem009(DocumentContext context, string value)
        {
            return new NumericField(context, KeyNames.xA, value);
        }

        /// <summary>
        /// First of six creators, BuildItem010 to BuildItem015, that build DefaultNamedItem; each
        /// passes its own registered key, here KeyNames.FA, so one type serves six names.
        /// </summary>
        internal NodeBase3 BuildItem010(DocumentContext context, string value)
        {
            return new DefaultNamedItem(context, KeyNames.FA, value);
        }

        /// <summary>
        /// Same DefaultNamedItem pattern with KeyNames.VA; the key argument has to stay in step
        /// with the table entry that points here.
        /// </summary>
        internal NodeBase3 BuildItem011(DocumentContext context, string value)
        {
            return new DefaultNamedItem(context, KeyNames.VA, value);
        }

        /// <summary>
        /// DefaultNamedItem for KeyNames.fA. KeyNames.FA is a separate entry, so the two values
        /// must differ beyond case for the table to build.
        /// </summary>
        internal NodeBase3 BuildItem012(DocumentContext context, string value)
        {
            return new DefaultNamedItem(context, KeyNames.fA, value);
        }

        /// <summary>
        /// DefaultNamedItem for KeyNames.LA, passed explicitly as the name argument ahead of the
        /// value.
        /// </summary>
        internal NodeBase3 BuildItem013(DocumentContext context, string value)
        {
            return new DefaultNamedItem(context, KeyNames.LA, value);
        }

        /// <summary>
        /// DefaultNamedItem for KeyNames.SA; the value is forwarded unchanged after the key.
        /// </summary>
        internal NodeBase3 BuildItem014(DocumentContext context, string value)
        {
            return new DefaultNamedItem(context, KeyNames.SA, value);
        }

        /// <summary>
        /// Last of the six DefaultNamedItem creators, for KeyNames.aA.
        /// </summary>
        internal NodeBase3 BuildItem015(DocumentContext context, string value)
        {
            return new DefaultNamedItem(context, KeyNames.aA, value);
        }

        /// <summary>
        /// Serves KeyNames.IA; returns a NamedResource built from the two incoming arguments.
        /// </summary>
        internal NodeBase3 BuildItem016(DocumentContext context, string value)
        {
            return new NamedResource(context, value);
        }

        /// <summary>
        /// Serves KeyNames.OA with a NativeWindow node; only context and value are available to it.
        /// </summary>
        internal NodeBase3 BuildItem017(DocumentContext context, string value)
        {
            return new NativeWindow(context, value);
        }

        /// <summary>
        /// Serves KeyNames.dA and builds a DefaultPart from context and value.
        /// </summary>
        internal NodeBase3 BuildItem018(DocumentContext context, string value)
        {
            return new DefaultPart(context, value);
        }

        /// <summary>
        /// Serves KeyNames.hA and builds a PageModel from the context and value.
        /// </summary>
        internal NodeBase3 BuildItem019(DocumentContext context, string value)
        {
            return new PageModel(context, value);
        }

        /// <summary>
        /// Serves KeyNames.b; a DocumentProperties2 is built from context and value.
        /// </summary>
        internal NodeBase3 BuildItem020(DocumentContext context, string value)
        {
            return new DocumentProperties2(context, value);
        }

        /// <summary>
        /// Serves KeyNames.DA; both arguments go to the Md constructor as received.
        /// </summary>
        internal NodeBase3 BuildItem021(DocumentContext context, string value)
        {
            return new Md(context, value);
        }

        /// <summary>
        /// Serves KeyNames.UA and builds a NamedNode; unlike the DefaultNamedItem creators, no key
        /// is passed.
        /// </summary>
        internal NodeBase3 BuildItem022(DocumentContext context, string value)
        {
            return new NamedNode(context, value);
        }

        /// <summary>
        /// Serves KeyNames.bA with a DataStreamObject built from context and value.
        /// </summary>
        internal NodeBase3 BuildItem023(DocumentContext context, string value)
        {
            return new DataStreamObject(context, value);
        }

        /// <summary>
        /// Serves KeyNames.MA and builds DocumentPart2; BuildItem097 builds the separate
        /// DocumentPart type for KeyNames.rh.
        /// </summary>
        internal NodeBase3 BuildItem024(DocumentContext context, string value)
        {
            return new DocumentPart2(context, value);
        }

        /// <summary>
        /// Serves KeyNames.nA and builds an ItemList4 from the context and value.
        /// </summary>
        internal NodeBase3 BuildItem025(DocumentContext context, string value)
        {
            return new ItemList4(context, value);
        }

        /// <summary>
        /// Serves KeyNames.mA with a DefaultDocumentItem.
        /// </summary>
        internal NodeBase3 BuildItem026(DocumentContext context, string value)
        {
            return new DefaultDocumentItem(context, value);
        }

        /// <summary>
        /// Serves KeyNames.kh and builds a TaggedNode from the two arguments.
        /// </summary>
        internal NodeBase3 BuildItem027(DocumentContext context, string value)
        {
            return new TaggedNode(context, value);
        }

        /// <summary>
        /// Serves KeyNames.ph; both arguments are forwarded to cU.
        /// </summary>
        internal NodeBase3 BuildItem028(DocumentContext context, string value)
        {
            return new cU(context, value);
        }

        /// <summary>
        /// Serves KeyNames.r and builds an EmfDataRecord from context and value.
        /// </summary>
        internal NodeBase3 BuildItem029(DocumentContext context, string value)
        {
            return new EmfDataRecord(context, value);
        }

        /// <summary>
        /// Serves KeyNames.J; the arguments go to ad unchanged.
        /// </summary>
        internal NodeBase3 BuildItem030(DocumentContext context, string value)
        {
            return new ad(context, value);
        }

        /// <summary>
        /// First of three TextNode5 creators, each passing its registered key; this one uses
        /// KeyNames.lA.
        /// </summary>
        internal NodeBase3 BuildItem031(DocumentContext context, string value)
        {
            return new TextNode5(context, KeyNames.lA, value);
        }

        /// <summary>
        /// TextNode5 for KeyNames.BA, with the key repeated as the constructor's name argument.
        /// </summary>
        internal NodeBase3 BuildItem032(DocumentContext context, string value)
        {
            return new TextNode5(context, KeyNames.BA, value);
        }

        /// <summary>
        /// TextNode5 for KeyNames.oA, ending the group of three.
        /// </summary>
        internal NodeBase3 BuildItem033(DocumentContext context, string value)
        {
            return new TextNode5(context, KeyNames.oA, value);
        }

        /// <summary>
        /// Serves KeyNames.n and builds a SheetContext from context and value.
        /// </summary>
        internal NodeBase3 BuildItem034(DocumentContext context, string value)
        {
            return new SheetContext(context, value);
        }

        /// <summary>
        /// Serves KeyNames.Y; the arguments go to Kt.
        /// </summary>
        internal NodeBase3 BuildItem035(DocumentContext context, string value)
        {
            return new Kt(context, value);
        }

        /// <summary>
        /// Serves KeyNames.a with a DefaultTemplate.
        /// </summary>
        internal NodeBase3 BuildItem036(DocumentContext context, string value)
        {
            return new DefaultTemplate(context, value);
        }

        /// <summary>
        /// Serves KeyNames.z and builds a NumberedElement; KeyNames.zA, a distinct member, leads to
        /// BuildItem001 instead.
        /// </summary>
        internal NodeBase3 BuildItem037(DocumentContext context, string value)
        {
            return new NumberedElement(context, value);
        }

        /// <summary>
        /// Serves KeyNames.R and builds a DocumentSection.
        /// </summary>
        internal NodeBase3 BuildItem038(DocumentContext context, string value)
        {
            return new DocumentSection(context, value);
        }

        /// <summary>
        /// First of three Annotation creators, for KeyNames.V, KeyNames.f and KeyNames.F; each
        /// passes its own key, so one type stands for three names.
        /// </summary>
        internal NodeBase3 BuildItem039(DocumentContext context, string value)
        {
            return new Annotation(context, KeyNames.V, value);
        }

        /// <summary>
        /// Serves KeyNames.L and builds a LayoutElement; KeyNames.l maps to BuildItem006, so their
        /// values must differ beyond letter case.
        /// </summary>
        internal NodeBase3 BuildItem040(DocumentContext context, string value)
        {
            return new LayoutElement(context, value);
        }

        /// <summary>
        /// Annotation for KeyNames.f. BuildItem042 uses KeyNames.F, and the case-insensitive table
        /// needs those two values to differ beyond case.
        /// </summary>
        internal NodeBase3 BuildItem041(DocumentContext context, string value)
        {
            return new Annotation(context, KeyNames.f, value);
        }

        /// <summary>
        /// Annotation for KeyNames.F, the last of the three.
        /// </summary>
        internal NodeBase3 BuildItem042(DocumentContext context, string value)
        {
            return new Annotation(context, KeyNames.F, value);
        }

        /// <summary>
        /// Serves KeyNames.w and builds a ContentItem3.
        /// </summary>
        internal NodeBase3 BuildItem043(DocumentContext context, string value)
        {
            return new ContentItem3(context, value);
        }

        /// <summary>
        /// Serves KeyNames.s with a TextItem built from context and value.
        /// </summary>
        internal NodeBase3 BuildItem044(DocumentContext context, string value)
        {
            return new TextItem(context, value);
        }

        /// <summary>
        /// NamedTextItem for KeyNames.j, passed explicitly; BuildItem046 does the same for
        /// KeyNames.h.
        /// </summary>
        internal NodeBase3 BuildItem045(DocumentContext context, string value)
        {
            return new NamedTextItem(context, KeyNames.j, value);
        }

        /// <summary>
        /// NamedTextItem for KeyNames.h, with the caller's value after the key.
        /// </summary>
        internal NodeBase3 BuildItem046(DocumentContext context, string value)
        {
            return new NamedTextItem(context, KeyNames.h, value);
        }

        /// <summary>
        /// Serves KeyNames.G and builds a ControlDescriptor; KeyNames.g is a separate entry that
        /// goes to BuildItem048.
        /// </summary>
        internal NodeBase3 BuildItem047(DocumentContext context, string value)
        {
            return new ControlDescriptor(context, value);
        }

        /// <summary>
        /// Serves KeyNames.g and builds ConfigurableNode2, a different type from the
        /// ConfigurableNode that Resolve builds for unregistered names.
        /// </summary>
        internal NodeBase3 BuildItem048(DocumentContext context, string value)
        {
            return new ConfigurableNode2(context, value);
        }

        /// <summary>
        /// Serves KeyNames.rA with an EditableField.
        /// </summary>
        internal NodeBase3 BuildItem049(DocumentContext context, string value)
        {
            return new EditableField(context, value);
        }

        /// <summary>
        /// Serves KeyNames.QA and builds a SelectableItem from context and value.
        /// </summary>
        internal NodeBase3 BuildItem050(DocumentContext context, string value)
        {
            return new SelectableItem(context, value);
        }

        /// <summary>
        /// Serves KeyNames.e and builds an AsyncDocumentItem through a plain constructor call whose
        /// result is returned at once.
        /// </summary>
        internal NodeBase3 BuildItem051(DocumentContext context, string value)
        {
            return new AsyncDocumentItem(context, value);
        }

        /// <summary>
        /// Serves KeyNames.M and is the only EmbedNode creator; it passes two fixed false arguments
        /// after the value, so nothing a caller gives Resolve can change them.
        /// </summary>
        internal NodeBase3 BuildItem052(DocumentContext context, string value)
        {
            return new EmbedNode(context, value, false, false);
        }

        /// <summary>
        /// Serves KeyNames.WA and builds a StatefulItem.
        /// </summary>
        internal NodeBase3 BuildItem053(DocumentContext context, string value)
        {
            return new StatefulItem(context, value);
        }

        /// <summary>
        /// NumericField for KeyNames.EA, passing the registered key as BuildItem009 does.
        /// </summary>
        internal NodeBase3 BuildItem054(DocumentContext context, string value)
        {
            return new NumericField(context, KeyNames.EA, value);
        }

        /// <summary>
        /// NumericField for KeyNames.vA, the third and last NumericField creator.
        /// </summary>
        internal NodeBase3 BuildItem055(DocumentContext context, string value)
        {
            return new NumericField(context, KeyNames.vA, value);
        }

        /// <summary>
        /// Serves KeyNames.jA with a SizedElement.
        /// </summary>
        internal NodeBase3 BuildItem056(DocumentContext context, string value)
        {
            return new SizedElement(context, value);
        }

        /// <summary>
        /// Serves KeyNames.iA and builds a BooleanOption; the value string is passed as is, with no
        /// conversion at this point.
        /// </summary>
        internal NodeBase3 BuildItem057(DocumentContext context, string value)
        {
            return new BooleanOption(context, value);
        }

        /// <summary>
        /// Serves KeyNames.YA and builds a ControlSource.
        /// </summary>
        internal NodeBase3 BuildItem058(DocumentContext context, string value)
        {
            return new ControlSource(context, value);
        }

        /// <summary>
        /// Serves KeyNames.sA with a FontRecord built from context and value.
        /// </summary>
        internal NodeBase3 BuildItem059(DocumentContext context, string value)
        {
            return new FontRecord(context, value);
        }

        /// <summary>
        /// Serves KeyNames.CA and builds a DefaultItem; DefaultItem2 comes from BuildItem069.
        /// </summary>
        internal NodeBase3 BuildItem060(DocumentContext context, string value)
        {
            return new DefaultItem(context, value);
        }

        /// <summary>
        /// Serves KeyNames.yA and builds a NamedItem5.
        /// </summary>
        internal NodeBase3 BuildItem061(DocumentContext context, string value)
        {
            return new NamedItem5(context, value);
        }

        /// <summary>
        /// Serves KeyNames.tA with a HiddenLayer.
        /// </summary>
        internal NodeBase3 BuildItem062(DocumentContext context, string value)
        {
            return new HiddenLayer(context, value);
        }

        /// <summary>
        /// Serves KeyNames.wA; the arguments go to vt.
        /// </summary>
        internal NodeBase3 BuildItem063(DocumentContext context, string value)
        {
            return new vt(context, value);
        }

        /// <summary>
        /// Serves KeyNames.RA and builds a ConfigEntity.
        /// </summary>
        internal NodeBase3 BuildItem064(DocumentContext context, string value)
        {
            return new ConfigEntity(context, value);
        }

        /// <summary>
        /// Serves KeyNames.mh; the arguments go to e3.
        /// </summary>
        internal NodeBase3 BuildItem065(DocumentContext context, string value)
        {
            return new e3(context, value);
        }

        /// <summary>
        /// Serves KeyNames.NA; the arguments go to CU, which C#'s case-sensitive type names keep
        /// separate from the cU built by BuildItem028.
        /// </summary>
        internal NodeBase3 BuildItem066(DocumentContext context, string value)
        {
            return new CU(context, value);
        }

        /// <summary>
        /// Serves KeyNames.HA; the arguments go to ow.
        /// </summary>
        internal NodeBase3 BuildItem067(DocumentContext context, string value)
        {
            return new ow(context, value);
        }

        /// <summary>
        /// Serves KeyNames.qA and builds a StatusEvent.
        /// </summary>
        internal NodeBase3 BuildItem068(DocumentContext context, string value)
        {
            return new StatusEvent(context, value);
        }

        /// <summary>
        /// Serves KeyNames.cA and builds DefaultItem2.
        /// </summary>
        internal NodeBase3 BuildItem069(DocumentContext context, string value)
        {
            return new DefaultItem2(context, value);
        }

        /// <summary>
        /// Serves KeyNames.AA with a TextRecord.
        /// </summary>
        internal NodeBase3 BuildItem070(DocumentContext context, string value)
        {
            return new TextRecord(context, value);
        }

        /// <summary>
        /// Serves KeyNames.XA and builds a DefaultNameItem.
        /// </summary>
        internal NodeBase3 BuildItem071(DocumentContext context, string value)
        {
            return new DefaultNameItem(context, value);
        }

        /// <summary>
        /// Serves KeyNames.PA; the arguments go to At.
        /// </summary>
        internal NodeBase3 BuildItem072(DocumentContext context, string value)
        {
            return new At(context, value);
        }

        /// <summary>
        /// Serves KeyNames.GA and builds a NamedElement.
        /// </summary>
        internal NodeBase3 BuildItem073(DocumentContext context, string value)
        {
            return new NamedElement(context, value);
        }

        /// <summary>
        /// Serves KeyNames.KA with a ThemeStyle.
        /// </summary>
        internal NodeBase3 BuildItem074(DocumentContext context, string value)
        {
            return new ThemeStyle(context, value);
        }

        /// <summary>
        /// Serves KeyNames.TA; the arguments go to C3.
        /// </summary>
        internal NodeBase3 BuildItem075(DocumentContext context, string value)
        {
            return new C3(context, value);
        }

        /// <summary>
        /// Serves KeyNames.JA and builds a FlaggedNode; it receives no ElementFlags2 value, since
        /// Resolve's flags never reach table creators.
        /// </summary>
        internal NodeBase3 BuildItem076(DocumentContext context, string value)
        {
            return new FlaggedNode(context, value);
        }

        /// <summary>
        /// Serves KeyNames.vh and builds a VerticalHeaderTemplate.
        /// </summary>
        internal NodeBase3 BuildItem077(DocumentContext context, string value)
        {
            return new VerticalHeaderTemplate(context, value);
        }

        /// <summary>
        /// Opens a run of thirteen Ot creators, BuildItem078 to BuildItem090, each passing its own
        /// registered key, with BuildItem125 as a fourteenth; this one uses KeyNames.Dh.
        /// </summary>
        internal NodeBase3 BuildItem078(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Dh, value);
        }

        /// <summary>
        /// Ot for KeyNames.th. If the key passed here stopped matching the table entry, the node
        /// would carry a name other than the one looked up.
        /// </summary>
        internal NodeBase3 BuildItem079(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.th, value);
        }

        /// <summary>
        /// Ot for KeyNames.Oh, forwarding the caller's value after the key.
        /// </summary>
        internal NodeBase3 BuildItem080(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Oh, value);
        }

        /// <summary>
        /// Ot for KeyNames.Ih.
        /// </summary>
        internal NodeBase3 BuildItem081(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Ih, value);
        }

        /// <summary>
        /// Ot for KeyNames.Eh.
        /// </summary>
        internal NodeBase3 BuildItem082(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Eh, value);
        }

        /// <summary>
        /// Ot for KeyNames.Nh.
        /// </summary>
        internal NodeBase3 BuildItem083(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Nh, value);
        }

        /// <summary>
        /// Ot for KeyNames.Hh.
        /// </summary>
        internal NodeBase3 BuildItem084(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Hh, value);
        }

        /// <summary>
        /// Ot for KeyNames.qh.
        /// </summary>
        internal NodeBase3 BuildItem085(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.qh, value);
        }

        /// <summary>
        /// Ot for KeyNames.ch; KeyNames.Ch maps to BuildItem002, so those two values must differ
        /// beyond letter case.
        /// </summary>
        internal NodeBase3 BuildItem086(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.ch, value);
        }

        /// <summary>
        /// Ot for KeyNames.Ah.
        /// </summary>
        internal NodeBase3 BuildItem087(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Ah, value);
        }

        /// <summary>
        /// Ot for KeyNames.Xh.
        /// </summary>
        internal NodeBase3 BuildItem088(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Xh, value);
        }

        /// <summary>
        /// Ot for KeyNames.Ph.
        /// </summary>
        internal NodeBase3 BuildItem089(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Ph, value);
        }

        /// <summary>
        /// Ot for KeyNames.Gh, the last of the consecutive Ot run.
        /// </summary>
        internal NodeBase3 BuildItem090(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Gh, value);
        }

        /// <summary>
        /// Builds the base NodeBase3 directly for KeyNames.bh with the caller's value and default
        /// flags; the ten creators BuildItem127 to BuildItem136 do the same but drop the value.
        /// </summary>
        internal NodeBase3 BuildItem091(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.bh, value, default(ElementFlags2));
        }

        /// <summary>
        /// Serves KeyNames.E; the arguments go to Mt.
        /// </summary>
        internal NodeBase3 BuildItem092(DocumentContext context, string value)
        {
            return new Mt(context, value);
        }

        /// <summary>
        /// Serves KeyNames.q and builds a TitledElement; TitledElement2 comes from BuildItem120.
        /// </summary>
        internal NodeBase3 BuildItem093(DocumentContext context, string value)
        {
            return new TitledElement(context, value);
        }

        /// <summary>
        /// Serves KeyNames.H with a NamedRecord.
        /// </summary>
        internal NodeBase3 BuildItem094(DocumentContext context, string value)
        {
            return new NamedRecord(context, value);
        }

        /// <summary>
        /// Serves KeyNames.X; the arguments go to tt.
        /// </summary>
        internal NodeBase3 BuildItem095(DocumentContext context, string value)
        {
            return new tt(context, value);
        }

        /// <summary>
        /// Serves KeyNames.c and builds a DefaultRequest; DefaultRequest2 is built by BuildItem116.
        /// </summary>
        internal NodeBase3 BuildItem096(DocumentContext context, string value)
        {
            return new DefaultRequest(context, value);
        }

        /// <summary>
        /// Serves KeyNames.rh and builds DocumentPart, not the DocumentPart2 of BuildItem024.
        /// </summary>
        internal NodeBase3 BuildItem097(DocumentContext context, string value)
        {
            return new DocumentPart(context, value);
        }

        /// <summary>
        /// Serves KeyNames.pA with an ObservableNode.
        /// </summary>
        internal NodeBase3 BuildItem098(DocumentContext context, string value)
        {
            return new ObservableNode(context, value);
        }

        /// <summary>
        /// Serves KeyNames.Mh; the arguments go to m3.
        /// </summary>
        internal NodeBase3 BuildItem099(DocumentContext context, string value)
        {
            return new m3(context, value);
        }

        /// <summary>
        /// Serves KeyNames.hh and builds a CaptionedRecord.
        /// </summary>
        internal NodeBase3 BuildItem100(DocumentContext context, string value)
        {
            return new CaptionedRecord(context, value);
        }

        /// <summary>
        /// Serves KeyNames.i; the arguments go to Lt.
        /// </summary>
        internal NodeBase3 BuildItem101(DocumentContext context, string value)
        {
            return new Lt(context, value);
        }

        /// <summary>
        /// Serves KeyNames.Jh; the arguments go to Bt.
        /// </summary>
        internal NodeBase3 BuildItem102(DocumentContext context, string value)
        {
            return new Bt(context, value);
        }

        /// <summary>
        /// Serves KeyNames.gh and builds a RatioField, forwarding the value string with no
        /// conversion at this point.
        /// </summary>
        internal NodeBase3 BuildItem103(DocumentContext context, string value)
        {
            return new RatioField(context, value);
        }

        /// <summary>
        /// Serves KeyNames.nh; the arguments go to Kd.
        /// </summary>
        internal NodeBase3 BuildItem104(DocumentContext context, string value)
        {
            return new Kd(context, value);
        }

        /// <summary>
        /// Serves KeyNames.Qh with a LabelledNode; LabeledItem, spelled differently, comes from
        /// BuildItem111.
        /// </summary>
        internal NodeBase3 BuildItem105(DocumentContext context, string value)
        {
            return new LabelledNode(context, value);
        }

        /// <summary>
        /// Serves KeyNames.o and builds a StyledElement, a type distinct from the StyledObject3
        /// built by BuildItem003 and BuildItem137.
        /// </summary>
        internal NodeBase3 BuildItem106(DocumentContext context, string value)
        {
            return new StyledElement(context, value);
        }

        /// <summary>
        /// Serves KeyNames.D; the arguments go to ot, which differs from Ot only in case and is
        /// therefore a separate type.
        /// </summary>
        internal NodeBase3 BuildItem107(DocumentContext context, string value)
        {
            return new ot(context, value);
        }

        /// <summary>
        /// Serves KeyNames.y and builds DataRecord2.
        /// </summary>
        internal NodeBase3 BuildItem108(DocumentContext context, string value)
        {
            return new DataRecord2(context, value);
        }

        /// <summary>
        /// Serves KeyNames.C with a PropertyBag4.
        /// </summary>
        internal NodeBase3 BuildItem109(DocumentContext context, string value)
        {
            return new PropertyBag4(context, value);
        }

        /// <summary>
        /// Serves KeyNames.u; the arguments go to aU.
        /// </summary>
        internal NodeBase3 BuildItem110(DocumentContext context, string value)
        {
            return new aU(context, value);
        }

        /// <summary>
        /// Serves KeyNames.yh and builds a LabeledItem.
        /// </summary>
        internal NodeBase3 BuildItem111(DocumentContext context, string value)
        {
            return new LabeledItem(context, value);
        }

        /// <summary>
        /// Serves KeyNames.K with a ProjectItem.
        /// </summary>
        internal NodeBase3 BuildItem112(DocumentContext context, string value)
        {
            return new ProjectItem(context, value);
        }

        /// <summary>
        /// Serves KeyNames.d and builds a ContentItem, separate from the ContentItem3 built by
        /// BuildItem043.
        /// </summary>
        internal NodeBase3 BuildItem113(DocumentContext context, string value)
        {
            return new ContentItem(context, value);
        }

        /// <summary>
        /// Serves KeyNames.W and builds a TreeNode3.
        /// </summary>
        internal NodeBase3 BuildItem114(DocumentContext context, string value)
        {
            return new TreeNode3(context, value);
        }

        /// <summary>
        /// Serves KeyNames.k and builds an ImageLoader from context and value.
        /// </summary>
        internal NodeBase3 BuildItem115(DocumentContext context, string value)
        {
            return new ImageLoader(context, value);
        }

        /// <summary>
        /// Serves KeyNames.m and builds DefaultRequest2.
        /// </summary>
        internal NodeBase3 BuildItem116(DocumentContext context, string value)
        {
            return new DefaultRequest2(context, value);
        }

        /// <summary>
        /// Serves KeyNames.p with a StaticNode.
        /// </summary>
        internal NodeBase3 BuildItem117(DocumentContext context, string value)
        {
            return new StaticNode(context, value);
        }

        /// <summary>
        /// Serves KeyNames.gA; the arguments go to Qd.
        /// </summary>
        internal NodeBase3 BuildItem118(DocumentContext context, string value)
        {
            return new Qd(context, value);
        }

        /// <summary>
        /// Serves KeyNames.O and builds an AnnotationItem, a different type from the Annotation
        /// nodes of BuildItem039, BuildItem041 and BuildItem042.
        /// </summary>
        internal NodeBase3 BuildItem119(DocumentContext context, string value)
        {
            return new AnnotationItem(context, value);
        }

        /// <summary>
        /// Serves KeyNames.Zh and builds TitledElement2.
        /// </summary>
        internal NodeBase3 BuildItem120(DocumentContext context, string value)
        {
            return new TitledElement2(context, value);
        }

        /// <summary>
        /// Serves KeyNames.uh; the arguments go to Bw.
        /// </summary>
        internal NodeBase3 BuildItem121(DocumentContext context, string value)
        {
            return new Bw(context, value);
        }

        /// <summary>
        /// Serves KeyNames.t; the arguments go to lw.
        /// </summary>
        internal NodeBase3 BuildItem122(DocumentContext context, string value)
        {
            return new lw(context, value);
        }

        /// <summary>
        /// Serves KeyNames.T with a PageMargins node.
        /// </summary>
        internal NodeBase3 BuildItem123(DocumentContext context, string value)
        {
            return new PageMargins(context, value);
        }

        /// <summary>
        /// Serves KeyNames.kA and builds a NamedItem2.
        /// </summary>
        internal NodeBase3 BuildItem124(DocumentContext context, string value)
        {
            return new NamedItem2(context, value);
        }

        /// <summary>
        /// Ot for KeyNames.Kh, registered apart from the consecutive Ot run but passing its key
        /// just as those do.
        /// </summary>
        internal NodeBase3 BuildItem125(DocumentContext context, string value)
        {
            return new Ot(context, KeyNames.Kh, value);
        }

        /// <summary>
        /// Serves KeyNames.eA and builds a ContextWrapper2 from the context and value.
        /// </summary>
        internal NodeBase3 BuildItem126(DocumentContext context, string value)
        {
            return new ContextWrapper2(context, value);
        }

        /// <summary>
        /// First of ten creators that build a bare NodeBase3 and pass null in place of the value.
        /// For KeyNames.jh the value argument is therefore discarded: Resolve(ctx, name, "x") and
        /// Resolve(ctx, name) give the constructor the same arguments.
        /// </summary>
        internal NodeBase3 BuildItem127(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.jh, null, default(ElementFlags2));
        }

        /// <summary>
        /// NodeBase3 for KeyNames.v, with a null value whatever the caller passed.
        /// </summary>
        internal NodeBase3 BuildItem128(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.v, null, default(ElementFlags2));
        }

        /// <summary>
        /// NodeBase3 for KeyNames.N, value dropped and flags left at their default.
        /// </summary>
        internal NodeBase3 BuildItem129(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.N, null, default(ElementFlags2));
        }

        /// <summary>
        /// NodeBase3 for KeyNames.ih, value dropped.
        /// </summary>
        internal NodeBase3 BuildItem130(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.ih, null, default(ElementFlags2));
        }

        /// <summary>
        /// NodeBase3 for KeyNames.Wh, value dropped; KeyNames.WA leads to BuildItem053 instead.
        /// </summary>
        internal NodeBase3 BuildItem131(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.Wh, null, default(ElementFlags2));
        }

        /// <summary>
        /// NodeBase3 for KeyNames.x, value dropped; KeyNames.xA and KeyNames.xh are separate
        /// entries.
        /// </summary>
        internal NodeBase3 BuildItem132(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.x, null, default(ElementFlags2));
        }

        /// <summary>
        /// NodeBase3 for KeyNames.Yh, value dropped.
        /// </summary>
        internal NodeBase3 BuildItem133(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.Yh, null, default(ElementFlags2));
        }

        /// <summary>
        /// NodeBase3 for KeyNames.sh, value dropped.
        /// </summary>
        internal NodeBase3 BuildItem134(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.sh, null, default(ElementFlags2));
        }

        /// <summary>
        /// NodeBase3 for KeyNames.wh, value dropped.
        /// </summary>
        internal NodeBase3 BuildItem135(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.wh, null, default(ElementFlags2));
        }

        /// <summary>
        /// NodeBase3 for KeyNames.Rh, the last of the ten that pass null.
        /// </summary>
        internal NodeBase3 BuildItem136(DocumentContext context, string value)
        {
            return new NodeBase3(context, KeyNames.Rh, null, default(ElementFlags2));
        }

        /// <summary>
        /// Registered under KeyNames.xh, the table's final entry, yet builds the same StyledObject3
        /// as BuildItem003 does for KeyNames.dh.
        /// </summary>
        internal NodeBase3 BuildItem137(DocumentContext context, string value)
        {
            return new StyledObject3(context, value);
        }

        /// <summary>
        /// There is one field per table entry, numbered to match its BuildItem method. Each starts
        /// null, is set the first time a factory's initializer reaches its entry, and is reused by
        /// every later factory. The fields are public and writable, so assigning one changes the
        /// creator that factories built afterward register, while factories already built keep the
        /// delegate they read. If two factories are built at once, each may create its own delegate
        /// for a null field; both wrap the same method on Instance.
        /// </summary>
        public static ElementFactory2.ElementCreator CachedCreator01;
        public static ElementFactory2.ElementCreator CachedCreator02;
        public static ElementFactory2.ElementCreator CachedCreator03;
        public static ElementFactory2.ElementCreator CachedCreator04;
        public static ElementFactory2.ElementCreator CachedCreator05;
        public static ElementFactory2.ElementCreator CachedCreator06;
        public static ElementFactory2.ElementCreator CachedCreator07;
        public static ElementFactory2.ElementCreator CachedCreator08;
        public static ElementFactory2.ElementCreator CachedCreator09;
        public static ElementFactory2.ElementCreator CachedCreator10;
        public static ElementFactory2.ElementCreator CachedCreator11;
        public static ElementFactory2.ElementCreator CachedCreator12;
        public static ElementFactory2.ElementCreator CachedCreator13;
        public static ElementFactory2.ElementCreator CachedCreator14;
        public static ElementFactory2.ElementCreator CachedCreator15;
        public static ElementFactory2.ElementCreator CachedCreator16;
        public static ElementFactory2.ElementCreator CachedCreator17;
        public static ElementFactory2.ElementCreator CachedCreator18;
        public static ElementFactory2.ElementCreator CachedCreator19;
        public static ElementFactory2.ElementCreator CachedCreator20;
        public static ElementFactory2.ElementCreator CachedCreator21;
        public static ElementFactory2.ElementCreator CachedCreator22;
        public static ElementFactory2.ElementCreator CachedCreator23;
        public static ElementFactory2.ElementCreator CachedCreator24;
        public static ElementFactory2.ElementCreator CachedCreator25;
        public static ElementFactory2.ElementCreator CachedCreator26;
        public static ElementFactory2.ElementCreator CachedCreator27;
        public static ElementFactory2.ElementCreator CachedCreator28;
        public static ElementFactory2.ElementCreator CachedCreator29;
        public static ElementFactory2.ElementCreator CachedCreator30;
        public static ElementFactory2.ElementCreator CachedCreator31;
        public static ElementFactory2.ElementCreator CachedCreator32;
        public static ElementFactory2.ElementCreator CachedCreator33;
        public static ElementFactory2.ElementCreator CachedCreator34;
        public static ElementFactory2.ElementCreator CachedCreator35;
        public static ElementFactory2.ElementCreator CachedCreator36;
        public static ElementFactory2.ElementCreator CachedCreator37;
        public static ElementFactory2.ElementCreator CachedCreator38;
        public static ElementFactory2.ElementCreator CachedCreator39;
        public static ElementFactory2.ElementCreator CachedCreator40;
        public static ElementFactory2.ElementCreator CachedCreator41;
        public static ElementFactory2.ElementCreator CachedCreator42;
        public static ElementFactory2.ElementCreator CachedCreator43;
        public static ElementFactory2.ElementCreator CachedCreator44;
        public static ElementFactory2.ElementCreator CachedCreator45;
        public static ElementFactory2.ElementCreator CachedCreator46;
        public static ElementFactory2.ElementCreator CachedCreator47;
        public static ElementFactory2.ElementCreator CachedCreator48;
        public static ElementFactory2.ElementCreator CachedCreator49;
        public static ElementFactory2.ElementCreator CachedCreator50;
        public static ElementFactory2.ElementCreator CachedCreator51;
        public static ElementFactory2.ElementCreator CachedCreator52;
        public static ElementFactory2.ElementCreator CachedCreator53;
        public static ElementFactory2.ElementCreator CachedCreator54;
        public static ElementFactory2.ElementCreator CachedCreator55;
        public static ElementFactory2.ElementCreator CachedCreator56;
        public static ElementFactory2.ElementCreator CachedCreator57;
        public static ElementFactory2.ElementCreator CachedCreator58;
        public static ElementFactory2.ElementCreator CachedCreator59;
        public static ElementFactory2.ElementCreator CachedCreator60;
        public static ElementFactory2.ElementCreator CachedCreator61;
        public static ElementFactory2.ElementCreator CachedCreator62;
        public static ElementFactory2.ElementCreator CachedCreator63;
        public static ElementFactory2.ElementCreator CachedCreator64;
        public static ElementFactory2.ElementCreator CachedCreator65;
        public static ElementFactory2.ElementCreator CachedCreator66;
        public static ElementFactory2.ElementCreator CachedCreator67;
        public static ElementFactory2.ElementCreator CachedCreator68;
        public static ElementFactory2.ElementCreator CachedCreator69;
        public static ElementFactory2.ElementCreator CachedCreator70;
        public static ElementFactory2.ElementCreator CachedCreator71;
        public static ElementFactory2.ElementCreator CachedCreator72;
        public static ElementFactory2.ElementCreator CachedCreator73;
        public static ElementFactory2.ElementCreator CachedCreator74;
        public static ElementFactory2.ElementCreator CachedCreator75;
        public static ElementFactory2.ElementCreator CachedCreator76;
        public static ElementFactory2.ElementCreator CachedCreator77;
        public static ElementFactory2.ElementCreator CachedCreator78;
        public static ElementFactory2.ElementCreator CachedCreator79;
        public static ElementFactory2.ElementCreator CachedCreator80;
        public static ElementFactory2.ElementCreator CachedCreator81;
        public static ElementFactory2.ElementCreator CachedCreator82;
        public static ElementFactory2.ElementCreator CachedCreator83;
        public static ElementFactory2.ElementCreator CachedCreator84;
        public static ElementFactory2.ElementCreator CachedCreator85;
        public static ElementFactory2.ElementCreator CachedCreator86;
        public static ElementFactory2.ElementCreator CachedCreator87;
        public static ElementFactory2.ElementCreator CachedCreator88;
        public static ElementFactory2.ElementCreator CachedCreator89;
        public static ElementFactory2.ElementCreator CachedCreator90;
        public static ElementFactory2.ElementCreator CachedCreator91;
        public static ElementFactory2.ElementCreator CachedCreator92;
        public static ElementFactory2.ElementCreator CachedCreator93;
        public static ElementFactory2.ElementCreator CachedCreator94;
        public static ElementFactory2.ElementCreator CachedCreator95;
        public static ElementFactory2.ElementCreator CachedCreator96;
        public static ElementFactory2.ElementCreator CachedCreator97;
        public static ElementFactory2.ElementCreator CachedCreator98;
        public static ElementFactory2.ElementCreator CachedCreator99;
        public static ElementFactory2.ElementCreator CachedCreator100;
        public static ElementFactory2.ElementCreator CachedCreator101;
        public static ElementFactory2.ElementCreator CachedCreator102;
        public static ElementFactory2.ElementCreator CachedCreator103;
        public static ElementFactory2.ElementCreator CachedCreator104;
        public static ElementFactory2.ElementCreator CachedCreator105;
        public static ElementFactory2.ElementCreator CachedCreator106;
        public static ElementFactory2.ElementCreator CachedCreator107;
        public static ElementFactory2.ElementCreator CachedCreator108;
        public static ElementFactory2.ElementCreator CachedCreator109;
        public static ElementFactory2.ElementCreator CachedCreator110;
        public static ElementFactory2.ElementCreator CachedCreator111;
        public static ElementFactory2.ElementCreator CachedCreator112;
        public static ElementFactory2.ElementCreator CachedCreator113;
        public static ElementFactory2.ElementCreator CachedCreator114;
        public static ElementFactory2.ElementCreator CachedCreator115;
        public static ElementFactory2.ElementCreator CachedCreator116;
        public static ElementFactory2.ElementCreator CachedCreator117;
        public static ElementFactory2.ElementCreator CachedCreator118;
        public static ElementFactory2.ElementCreator CachedCreator119;
        public static ElementFactory2.ElementCreator CachedCreator120;
        public static ElementFactory2.ElementCreator CachedCreator121;
        public static ElementFactory2.ElementCreator CachedCreator122;
        public static ElementFactory2.ElementCreator CachedCreator123;
        public static ElementFactory2.ElementCreator CachedCreator124;
        public static ElementFactory2.ElementCreator CachedCreator125;
        public static ElementFactory2.ElementCreator CachedCreator126;
        public static ElementFactory2.ElementCreator CachedCreator127;
        public static ElementFactory2.ElementCreator CachedCreator128;
        public static ElementFactory2.ElementCreator CachedCreator129;
        public static ElementFactory2.ElementCreator CachedCreator130;
        public static ElementFactory2.ElementCreator CachedCreator131;
        public static ElementFactory2.ElementCreator CachedCreator132;
        public static ElementFactory2.ElementCreator CachedCreator133;
        public static ElementFactory2.ElementCreator CachedCreator134;
        public static ElementFactory2.ElementCreator CachedCreator135;
        public static ElementFactory2.ElementCreator CachedCreator136;
        public static ElementFactory2.ElementCreator CachedCreator137;

        /// <summary>
        /// The shared target object for every cached delegate. It is created when CreatorCache is
        /// first initialized and is the only CreatorCache instance made in this class.
        /// </summary>
        public static readonly ElementFactory2.CreatorCache Instance = new ElementFactory2.CreatorCache();
    }

    /// <summary>
    /// Every table value must have this signature: a context and an optional value string in, a
    /// NodeBase3 out. Because it has no flags parameter, flags reach only the fallback path in
    /// Resolve. Being private, it can be used only inside ElementFactory2.
    /// </summary>
    private delegate NodeBase3 ElementCreator(DocumentContext context, string value);
}
