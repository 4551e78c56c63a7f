/*
 * Maps text names to AutoFitKind values through one dictionary built when the type is first used,
 * and answers lookups in both directions. ToValue hashes the name straight into the dictionary,
 * while ToName scans all pairs for the first one holding the wanted value. The table is
 * many-to-one: several names may map to one value (f333 is listed under two keys), so a
 * name-to-value-to-name round trip can return a different name. Both lookups return null for
 * misses rather than throwing, and neither method changes the table.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Static and stateless apart from the shared table, so callers need no instance and no setup call.
/// The first call to either method triggers the static constructor below, which the runtime runs
/// only once, even when several threads make that first call at the same time.
/// </summary>
internal static class EnumNameTable
{
    /// <summary>
    /// Each key comes from EmbeddedStrings.GetString with its listed number, evaluated once here
    /// rather than on every lookup. If GetString throws, or if two numbers yield equal strings so
    /// that Add meets a duplicate key and throws ArgumentException, the type initializer fails.
    /// Every later call to ToValue or ToName then throws TypeInitializationException instead of
    /// returning null.
    /// </summary>
    static EnumNameTable()
    {
        // The collection initializer calls Add once per entry in listed order, so keys must be
        // unique while values need not be. The listed rows make up the whole table, and nothing in
        // this class adds or removes entries afterwards. Adding a name means adding a row here;
        // giving an existing value a second name is allowed, but which of its names ToName returns
        // then depends on the dictionary's enumeration order.
        names = new()
        {
            { EmbeddedStrings.GetString(-1352009178), AutoFitKind.f15 },
            { EmbeddedStrings.GetString(-1351941668), AutoFitKind.f44 },
            { EmbeddedStrings.GetString(-1351914342), AutoFitKind.bo },
            { EmbeddedStrings.GetString(-1351941682), AutoFitKind.Eicar },
            { EmbeddedStrings.GetString(-1352018882), AutoFitKind.f14 },
            { EmbeddedStrings.GetString(-1351914429), AutoFitKind.cues },
            { EmbeddedStrings.GetString(-1351941633), AutoFitKind.f52 },
            { EmbeddedStrings.GetString(-1351941653), AutoFitKind.f38 },
            { EmbeddedStrings.GetString(-1351942117), AutoFitKind.f47 },
            { EmbeddedStrings.GetString(-1351942081), AutoFitKind.f48 },
            { EmbeddedStrings.GetString(-1351942098), AutoFitKind.f49 },
            { EmbeddedStrings.GetString(-1351942112), AutoFitKind.f50 },
            { EmbeddedStrings.GetString(-1351942061), AutoFitKind.f51 },
            { EmbeddedStrings.GetString(-1351942075), AutoFitKind.f43 },
            { EmbeddedStrings.GetString(-1351942025), AutoFitKind.f45 },
            { EmbeddedStrings.GetString(-1351942041), AutoFitKind.armi },
            { EmbeddedStrings.GetString(-1351941989), AutoFitKind.h2 },
            { EmbeddedStrings.GetString(-1351942001), AutoFitKind.h3 },
            { EmbeddedStrings.GetString(-1351942013), AutoFitKind.h4 },
            { EmbeddedStrings.GetString(-1351941961), AutoFitKind.h5 },
            { EmbeddedStrings.GetString(-1351941973), AutoFitKind.h6 },
            { EmbeddedStrings.GetString(-1351941924), AutoFitKind.brot },
            { EmbeddedStrings.GetString(-1351941935), AutoFitKind.brod },
            { EmbeddedStrings.GetString(-1351941950), AutoFitKind.bpt2 },
            { EmbeddedStrings.GetString(-1351941897), AutoFitKind.bpt3 },
            { EmbeddedStrings.GetString(-1351941912), AutoFitKind.f46 },
            { EmbeddedStrings.GetString(-1351941352), AutoFitKind.helv },
            { EmbeddedStrings.GetString(-1351941367), AutoFitKind.f39 },
            { EmbeddedStrings.GetString(-1351941326), AutoFitKind.fele },
            { EmbeddedStrings.GetString(-1351941281), AutoFitKind.cu9 },
            { EmbeddedStrings.GetString(-1351941301), AutoFitKind.dsc },
            { EmbeddedStrings.GetString(-1351941253), AutoFitKind.easy },
            { EmbeddedStrings.GetString(-1351941273), AutoFitKind.h7 },
            { EmbeddedStrings.GetString(-1351941229), AutoFitKind.f55 },
            { EmbeddedStrings.GetString(-1352012241), AutoFitKind.dzib },
            { EmbeddedStrings.GetString(-1351941244), AutoFitKind.feta },
            { EmbeddedStrings.GetString(-1351941193), AutoFitKind.f17 },
            { EmbeddedStrings.GetString(-1351941209), AutoFitKind.f341 },
            { EmbeddedStrings.GetString(-1351941159), AutoFitKind.f101 },
            { EmbeddedStrings.GetString(-1351941176), AutoFitKind.f92 },
            { EmbeddedStrings.GetString(-1351941122), AutoFitKind.copti },
            { EmbeddedStrings.GetString(-1351941135), AutoFitKind.f56 },
            { EmbeddedStrings.GetString(-1351941147), AutoFitKind.cune },
            { EmbeddedStrings.GetString(-1351941611), AutoFitKind.f531 },
            { EmbeddedStrings.GetString(-1351941630), AutoFitKind.f53 },
            { EmbeddedStrings.GetString(-1351941582), AutoFitKind.armn },
            { EmbeddedStrings.GetString(-1351941596), AutoFitKind.f533 },
            { EmbeddedStrings.GetString(-1351941548), AutoFitKind.f534 },
            { EmbeddedStrings.GetString(-1351941508), AutoFitKind.f173 },
            { EmbeddedStrings.GetString(-1351941532), AutoFitKind.f63 },
            { EmbeddedStrings.GetString(-1351941486), AutoFitKind.f97 },
            { EmbeddedStrings.GetString(-1351941441), AutoFitKind.h1 },
            { EmbeddedStrings.GetString(-1351941459), AutoFitKind.f65 },
            { EmbeddedStrings.GetString(-1351941413), AutoFitKind.f471 },
            { EmbeddedStrings.GetString(-1351941438), AutoFitKind.h8 },
            { EmbeddedStrings.GetString(-1351941390), AutoFitKind.h9 },
            { EmbeddedStrings.GetString(-1351938787), AutoFitKind.h10 },
            { EmbeddedStrings.GetString(-1351938811), AutoFitKind.runi },
            { EmbeddedStrings.GetString(-1351938770), AutoFitKind.ris },
            { EmbeddedStrings.GetString(-1351938727), AutoFitKind.f13 },
            { EmbeddedStrings.GetString(-1351938691), AutoFitKind.f98 },
            { EmbeddedStrings.GetString(-1351938718), AutoFitKind.riv },
            { EmbeddedStrings.GetString(-1351938675), AutoFitKind.cune_uni },
            { EmbeddedStrings.GetString(-1351938627), AutoFitKind.di },
            { EmbeddedStrings.GetString(-1351938646), AutoFitKind.f35 },
            { EmbeddedStrings.GetString(-1351938602), AutoFitKind.flor },
            { EmbeddedStrings.GetString(-1351938562), AutoFitKind.tm },
            { EmbeddedStrings.GetString(-1351938589), AutoFitKind.f59 },
            { EmbeddedStrings.GetString(-1351939062), AutoFitKind.f121 },
            { EmbeddedStrings.GetString(-1351939020), AutoFitKind.syrc },
            { EmbeddedStrings.GetString(-1351939040), AutoFitKind.f123 },
            { EmbeddedStrings.GetString(-1351938998), AutoFitKind.f58 },
            { EmbeddedStrings.GetString(-1351938952), AutoFitKind.f18 },
            { EmbeddedStrings.GetString(-1351938961), AutoFitKind.f331 },
            { EmbeddedStrings.GetString(-1351938971), AutoFitKind.tibt },
            { EmbeddedStrings.GetString(-1351938927), AutoFitKind.kms },
            { EmbeddedStrings.GetString(-1351938939), AutoFitKind.kme },
            { EmbeddedStrings.GetString(-1351938885), AutoFitKind.f11 },
            { EmbeddedStrings.GetString(-1351938898), AutoFitKind.f10 },
            { EmbeddedStrings.GetString(-1351938849), AutoFitKind.syre },
            { EmbeddedStrings.GetString(-1351938872), AutoFitKind.syrj },
            { EmbeddedStrings.GetString(-1351938827), AutoFitKind.pahl },
            { EmbeddedStrings.GetString(-1352009412), AutoFitKind.arme },
            { EmbeddedStrings.GetString(-1352030748), AutoFitKind.f37 },
            { EmbeddedStrings.GetString(-1351938848), AutoFitKind.wesv },
            { EmbeddedStrings.GetString(-1351938288), AutoFitKind.syrn },
            { EmbeddedStrings.GetString(-1351938299), AutoFitKind.f16 },
            { EmbeddedStrings.GetString(-1351938254), AutoFitKind.syrp },
            { EmbeddedStrings.GetString(-1351919991), AutoFitKind.rm },
            { EmbeddedStrings.GetString(-1351938266), AutoFitKind.vini },
            { EmbeddedStrings.GetString(-1351938220), AutoFitKind.ethm },
            { EmbeddedStrings.GetString(-1351938237), AutoFitKind.vrq },
            { EmbeddedStrings.GetString(-1351938189), AutoFitKind.vri },
            { EmbeddedStrings.GetString(-1351938208), AutoFitKind.vrk },
            { EmbeddedStrings.GetString(-1351938162), AutoFitKind.kyu },
            { EmbeddedStrings.GetString(-1351938114), AutoFitKind.c1 },
            { EmbeddedStrings.GetString(-1351938137), AutoFitKind.c2 },
            { EmbeddedStrings.GetString(-1351938096), AutoFitKind.c3 },
            { EmbeddedStrings.GetString(-1351938051), AutoFitKind.c4 },
            { EmbeddedStrings.GetString(-1351938074), AutoFitKind.c5 },
            { EmbeddedStrings.GetString(-1351938541), AutoFitKind.c6 },
            { EmbeddedStrings.GetString(-1351938502), AutoFitKind.c7 },
            { EmbeddedStrings.GetString(-1351938523), AutoFitKind.c8 },
            { EmbeddedStrings.GetString(-1351938484), AutoFitKind.c9 },
            { EmbeddedStrings.GetString(-1351938441), AutoFitKind.c10 },
            { EmbeddedStrings.GetString(-1351938458), AutoFitKind.c11 },
            { EmbeddedStrings.GetString(-1351938407), AutoFitKind.c12 },
            { EmbeddedStrings.GetString(-1351938424), AutoFitKind.c13 },
            { EmbeddedStrings.GetString(-1351938379), AutoFitKind.c14 },
            { EmbeddedStrings.GetString(-1351938338), AutoFitKind.c15 },
            { EmbeddedStrings.GetString(-1351938357), AutoFitKind.c16 },
            { EmbeddedStrings.GetString(-1351938316), AutoFitKind.c17 },
            { EmbeddedStrings.GetString(-1351938335), AutoFitKind.c18 },
            { EmbeddedStrings.GetString(-1351939830), AutoFitKind.c19 },
            { EmbeddedStrings.GetString(-1351939791), AutoFitKind.c20 },
            { EmbeddedStrings.GetString(-1351939756), AutoFitKind.c21 },
            { EmbeddedStrings.GetString(-1351939717), AutoFitKind.cyri },
            { EmbeddedStrings.GetString(-1351939742), AutoFitKind.cyrt },
            { EmbeddedStrings.GetString(-1351939706), AutoFitKind.cyrh },
            { EmbeddedStrings.GetString(-1351939668), AutoFitKind.c22 },
            { EmbeddedStrings.GetString(-1351939621), AutoFitKind.cyrm },
            { EmbeddedStrings.GetString(-1351939633), AutoFitKind.f333 },
            { EmbeddedStrings.GetString(-1351939648), AutoFitKind.f334 },
            { EmbeddedStrings.GetString(-1351939598), AutoFitKind.c23 },
            { EmbeddedStrings.GetString(-1351940066), AutoFitKind.c24 },
            { EmbeddedStrings.GetString(-1351940085), AutoFitKind.f333 },
            { EmbeddedStrings.GetString(-1351940043), AutoFitKind.f93 },
            { EmbeddedStrings.GetString(-1351940002), AutoFitKind.f94 },
            { EmbeddedStrings.GetString(-1351910407), AutoFitKind.f61 },
            { EmbeddedStrings.GetString(-1351910912), AutoFitKind.hmih },
            { EmbeddedStrings.GetString(-1351940023), AutoFitKind.cu4 },
            { EmbeddedStrings.GetString(-1351939972), AutoFitKind.c25 },
            { EmbeddedStrings.GetString(-1351939993), AutoFitKind.c26 },
            { EmbeddedStrings.GetString(-1351939953), AutoFitKind.c27 },
            { EmbeddedStrings.GetString(-1351939918), AutoFitKind.c28 },
            { EmbeddedStrings.GetString(-1351939885), AutoFitKind.c29 },
            { EmbeddedStrings.GetString(-1351939854), AutoFitKind.c30 },
            { EmbeddedStrings.GetString(-1351939302), AutoFitKind.c31 },
            { EmbeddedStrings.GetString(-1351939265), AutoFitKind.c32 },
            { EmbeddedStrings.GetString(-1351939291), AutoFitKind.c33 },
            { EmbeddedStrings.GetString(-1351939256), AutoFitKind.c34 },
            { EmbeddedStrings.GetString(-1351939217), AutoFitKind.c35 },
            { EmbeddedStrings.GetString(-1351939186), AutoFitKind.c36 },
            { EmbeddedStrings.GetString(-1351939145), AutoFitKind.c37 },
            { EmbeddedStrings.GetString(-1351939110), AutoFitKind.c38 },
            { EmbeddedStrings.GetString(-1351939135), AutoFitKind.c39 },
            { EmbeddedStrings.GetString(-1351939104), AutoFitKind.c40 },
            { EmbeddedStrings.GetString(-1351939570), AutoFitKind.c41 },
            { EmbeddedStrings.GetString(-1351939527), AutoFitKind.c42 },
            { EmbeddedStrings.GetString(-1351939547), AutoFitKind.c43 },
            { EmbeddedStrings.GetString(-1351939508), AutoFitKind.c44 },
            { EmbeddedStrings.GetString(-1351939463), AutoFitKind.c45 },
            { EmbeddedStrings.GetString(-1351939429), AutoFitKind.c46 },
            { EmbeddedStrings.GetString(-1351939396), AutoFitKind.c47 },
            { EmbeddedStrings.GetString(-1351939424), AutoFitKind.c48 },
            { EmbeddedStrings.GetString(-1351939388), AutoFitKind.c49 },
            { EmbeddedStrings.GetString(-1351939352), AutoFitKind.c50 },
            { EmbeddedStrings.GetString(-1351944941), AutoFitKind.c51 },
            { EmbeddedStrings.GetString(-1351944900), AutoFitKind.c52 },
            { EmbeddedStrings.GetString(-1351944868), AutoFitKind.c53 },
            { EmbeddedStrings.GetString(-1351944836), AutoFitKind.c54 },
            { EmbeddedStrings.GetString(-1351944860), AutoFitKind.c55 },
            { EmbeddedStrings.GetString(-1351944817), AutoFitKind.c56 },
            { EmbeddedStrings.GetString(-1351944778), AutoFitKind.c57 },
            { EmbeddedStrings.GetString(-1351944744), AutoFitKind.c58 },
            { EmbeddedStrings.GetString(-1351944710), AutoFitKind.c59 },
            { EmbeddedStrings.GetString(-1351945187), AutoFitKind.c60 },
            { EmbeddedStrings.GetString(-1351945209), AutoFitKind.c61 },
            { EmbeddedStrings.GetString(-1351945173), AutoFitKind.c62 },
            { EmbeddedStrings.GetString(-1351945136), AutoFitKind.c63 },
            { EmbeddedStrings.GetString(-1351945097), AutoFitKind.c64 },
            { EmbeddedStrings.GetString(-1351945057), AutoFitKind.c65 },
            { EmbeddedStrings.GetString(-1351945081), AutoFitKind.c66 },
            { EmbeddedStrings.GetString(-1351945029), AutoFitKind.c67 },
            { EmbeddedStrings.GetString(-1351945041), AutoFitKind.c68 },
            { EmbeddedStrings.GetString(-1351945056), AutoFitKind.c69 },
            { EmbeddedStrings.GetString(-1351945005), AutoFitKind.c70 },
            { EmbeddedStrings.GetString(-1351945021), AutoFitKind.c71 },
            { EmbeddedStrings.GetString(-1351944978), AutoFitKind.c72 },
            { EmbeddedStrings.GetString(-1351944417), AutoFitKind.c73 },
            { EmbeddedStrings.GetString(-1351944433), AutoFitKind.c74 },
            { EmbeddedStrings.GetString(-1351944390), AutoFitKind.c75 },
            { EmbeddedStrings.GetString(-1351944405), AutoFitKind.c76 },
            { EmbeddedStrings.GetString(-1351944360), AutoFitKind.c77 },
            { EmbeddedStrings.GetString(-1351944375), AutoFitKind.c78 },
            { EmbeddedStrings.GetString(-1351944326), AutoFitKind.c79 },
            { EmbeddedStrings.GetString(-1351944342), AutoFitKind.c80 },
        };
    }
    /// <summary>
    /// Uses string keys with the default comparer, so matching is ordinal and case-sensitive: a
    /// name that differs from a listed key only in letter case is not found. The field is assigned
    /// only in the static constructor and never replaced, so every reader sees the complete table.
    /// </summary>
    private static Dictionary<string, AutoFitKind> names;
    /// <summary>
    /// Returns the mapped value, or null when the name is not a key, so a null result means an
    /// unknown name rather than a valid AutoFitKind. Passing null itself as the name is not treated
    /// as a miss: Dictionary.TryGetValue throws ArgumentNullException for a null key.
    /// </summary>
    public static AutoFitKind? ToValue(string name)
    {
        // Receives the found value. TryGetValue sets it to default(AutoFitKind) on a miss, which
        // is why the bool result, not this variable, decides the branch.
        AutoFitKind value;
        // A single hash lookup, so its cost does not grow with the size of the table, unlike the
        // scan in ToName.
        if (names.TryGetValue(name, out value))
            return value;
        // The nullable return lets callers tell a miss apart from every enum member, including the
        // one whose underlying value is zero.
        return null;
    }
    /// <summary>
    /// Reverse lookup: returns a name whose value equals kind, or null when kind has no row in the
    /// table. It walks the dictionary pairs in enumeration order and stops at the first match. For
    /// a value listed under two names, such as f333, the result is whichever of those keys the
    /// enumeration reaches first.
    /// </summary>
    public static string ToName(AutoFitKind kind)
    {
        // FirstOrDefault works on KeyValuePair structs, so a miss yields default(KeyValuePair),
        // whose Key is null and whose Value is the zero value; that pair is then wrapped in the
        // nullable. Example: for a kind with no row, the predicate never matches, match holds that
        // default pair, and match.Value.Key is null. The scan is linear, so its cost grows with
        // the number of rows.
        KeyValuePair<string, AutoFitKind>? match = names.FirstOrDefault((KeyValuePair<string, AutoFitKind> pair) => pair.Value == kind);
        // On a hit, match.Value.Key is the stored name; on a miss, it is the null key of the
        // default pair, so callers receive null for an unnamed kind either way.
        if (match != null)
            return match.Value.Key;
        // A null result here follows the same convention as ToValue: null means the lookup found
        // no entry.
        return null;
    }
}
