/*
 * Stores names as byte arrays of two kinds, writes them out one byte at a time with escaping, and
 * provides a large set of predefined names built when the type is first initialized. A name
 * becomes slash-prefixed when it is created from text (UTF-8 encoded) or through CreateRaw, and
 * plain when it is created through FromBytes. The IsRoot override of each kind decides whether
 * Visit writes a leading byte 47 and whether ToString adds a prefix. Equals and GetHashCode
 * compare names by kind and bytes, and the hash is computed once per instance and then reused.
 * GetEmpty and ToString decode the stored bytes back to text.
 */
using System;
using System.Text;
using System.Linq;

/// <summary>
/// Abstract base for the two nested kinds, SlashPrefixed and Plain, whose IsRoot overrides separate
/// them. Every instance keeps its bytes in the private data field, which only the static factories
/// in this class assign. Because equality is content-based, two separately built instances with the
/// same kind and bytes are interchangeable as dictionary keys or in Equals calls, even though they
/// are different objects.
/// </summary>
internal abstract class Symbol : ReferenceBase, IEquatable<Symbol>
{
    /// <summary>
    /// Sealed here, so every kind of name reports ValueKind.Name and no subclass can change it.
    /// Code that branches on this value treats slash-prefixed and plain names alike.
    /// </summary>
    public sealed override ValueKind CanMerge() => ValueKind.Name;
    /// <summary>
    /// The kind switch for the whole class. Plain returns true and SlashPrefixed returns false. The
    /// result seeds the hash, takes part in Equals, decides whether ToString adds a prefix, and
    /// (through which Visit override runs) whether byte 47 is written first.
    /// </summary>
    internal abstract bool IsRoot();
    /// <summary>
    /// Returns false for both nested kinds, because neither overrides it. The method is not sealed,
    /// so a further subclass could change the answer.
    /// </summary>
    internal override bool CanSplit() => false;
    /// <summary>
    /// Leaves data unset. Every member that reads data (Visit, Equals, GetHashCode, GetEmpty)
    /// relies on a factory having assigned it through an object initializer, so instances should be
    /// created only through FromBytes, CreateRaw or FromText.
    /// </summary>
    protected Symbol() { }
    /// <summary>
    /// A slash-prefixed name with zero bytes. Visit writes only the single byte 47, GetEmpty
    /// returns an empty string, and the hash is the seed alone, false.GetHashCode(), which is 0. It
    /// is declared first, so it is the first static field initialized when the type initializes.
    /// </summary>
    public static readonly Symbol Empty = CreateRaw(new byte[0]);
    /// <summary>
    /// From here to Name898, each public field passes the lookup result to FromText, which UTF-8
    /// encodes it into a slash-prefixed name. Static initializers run in declaration order the
    /// first time the type is used. If any lookup returns null, FromText throws, the exception
    /// surfaces as a TypeInitializationException, and the whole type becomes unusable. Each field
    /// holds its own instance, so compare these values with Equals rather than by reference.
    /// </summary>
    public static readonly Symbol Name001 = FromText(EmbeddedStrings.GetString(-1351762065));
    /// <summary>
    /// Built the same way as the field above. It is a separate instance with its own lazily
    /// computed hash cache.
    /// </summary>
    public static readonly Symbol Name002 = FromText(EmbeddedStrings.GetString(-1351762076));
    public static readonly Symbol Name003 = FromText(EmbeddedStrings.GetString(-1351762022));
    public static readonly Symbol Name004 = FromText(EmbeddedStrings.GetString(-1351762032));
    public static readonly Symbol Name005 = FromText(EmbeddedStrings.GetString(-1351761987));
    public static readonly Symbol Name006 = FromText(EmbeddedStrings.GetString(-1351761997));
    public static readonly Symbol Name007 = FromText(EmbeddedStrings.GetString(-1351762007));
    public static readonly Symbol Name008 = FromText(EmbeddedStrings.GetString(-1351761953));
    public static readonly Symbol Name009 = FromText(EmbeddedStrings.GetString(-1352034654));
    public static readonly Symbol Name010 = FromText(EmbeddedStrings.GetString(-1351952852));
    public static readonly Symbol Name011 = FromText(EmbeddedStrings.GetString(-1351761968));
    public static readonly Symbol Name012 = FromText(EmbeddedStrings.GetString(-1351761978));
    public static readonly Symbol Name013 = FromText(EmbeddedStrings.GetString(-1351761921));
    public static readonly Symbol Name014 = FromText(EmbeddedStrings.GetString(-1351761932));
    public static readonly Symbol Name015 = FromText(EmbeddedStrings.GetString(-1351762405));
    public static readonly Symbol Name016 = FromText(EmbeddedStrings.GetString(-1351762422));
    public static readonly Symbol Name017 = FromText(EmbeddedStrings.GetString(-1351762369));
    public static readonly Symbol Name018 = FromText(EmbeddedStrings.GetString(-1351762388));
    public static readonly Symbol Name019 = FromText(EmbeddedStrings.GetString(-1351762397));
    public static readonly Symbol Name020 = FromText(EmbeddedStrings.GetString(-1351762359));
    public static readonly Symbol Name021 = FromText(EmbeddedStrings.GetString(-1351762315));
    public static readonly Symbol Name022 = FromText(EmbeddedStrings.GetString(-1351762335));
    public static readonly Symbol Name023 = FromText(EmbeddedStrings.GetString(-1351762293));
    public static readonly Symbol Name024 = FromText(EmbeddedStrings.GetString(-1351762256));
    public static readonly Symbol Name025 = FromText(EmbeddedStrings.GetString(-1351762212));
    public static readonly Symbol Name026 = FromText(EmbeddedStrings.GetString(-1351762230));
    public static readonly Symbol Name027 = FromText(EmbeddedStrings.GetString(-1351762183));
    public static readonly Symbol Name028 = FromText(EmbeddedStrings.GetString(-1351762195));
    public static readonly Symbol Name029 = FromText(EmbeddedStrings.GetString(-1351760703));
    public static readonly Symbol Name030 = FromText(EmbeddedStrings.GetString(-1351762207));
    public static readonly Symbol Name031 = FromText(EmbeddedStrings.GetString(-1351763702));
    public static readonly Symbol Name032 = FromText(EmbeddedStrings.GetString(-1351763650));
    public static readonly Symbol Name033 = FromText(EmbeddedStrings.GetString(-1351763660));
    public static readonly Symbol Name034 = FromText(EmbeddedStrings.GetString(-1351763670));
    public static readonly Symbol Name035 = FromText(EmbeddedStrings.GetString(-1351763679));
    public static readonly Symbol Name036 = FromText(EmbeddedStrings.GetString(-1351763625));
    public static readonly Symbol Name037 = FromText(EmbeddedStrings.GetString(-1351763640));
    public static readonly Symbol Name038 = FromText(EmbeddedStrings.GetString(-1351763588));
    public static readonly Symbol Name039 = FromText(EmbeddedStrings.GetString(-1351763598));
    public static readonly Symbol Name040 = FromText(EmbeddedStrings.GetString(-1351763614));
    public static readonly Symbol Name041 = FromText(EmbeddedStrings.GetString(-1351763565));
    public static readonly Symbol Name042 = FromText(EmbeddedStrings.GetString(-1351763532));
    public static readonly Symbol Name043 = FromText(EmbeddedStrings.GetString(-1351763550));
    public static readonly Symbol Name044 = FromText(EmbeddedStrings.GetString(-1351763493));
    public static readonly Symbol Name045 = FromText(EmbeddedStrings.GetString(-1351763503));
    public static readonly Symbol Name046 = FromText(EmbeddedStrings.GetString(-1351763515));
    public static readonly Symbol Name047 = FromText(EmbeddedStrings.GetString(-1351763466));
    public static readonly Symbol Name048 = FromText(EmbeddedStrings.GetString(-1351763481));
    public static readonly Symbol Name049 = FromText(EmbeddedStrings.GetString(-1351763947));
    public static readonly Symbol Name050 = FromText(EmbeddedStrings.GetString(-1351763963));
    public static readonly Symbol Name051 = FromText(EmbeddedStrings.GetString(-1351763914));
    public static readonly Symbol Name052 = FromText(EmbeddedStrings.GetString(-1351763926));
    public static readonly Symbol Name053 = FromText(EmbeddedStrings.GetString(-1351763933));
    public static readonly Symbol Name054 = FromText(EmbeddedStrings.GetString(-1351763879));
    public static readonly Symbol Name055 = FromText(EmbeddedStrings.GetString(-1352076478));
    public static readonly Symbol Name056 = FromText(EmbeddedStrings.GetString(-1352084026));
    public static readonly Symbol Name057 = FromText(EmbeddedStrings.GetString(-1352089584));
    public static readonly Symbol Name058 = FromText(EmbeddedStrings.GetString(-1351763898));
    public static readonly Symbol Name059 = FromText(EmbeddedStrings.GetString(-1351763847));
    public static readonly Symbol Name060 = FromText(EmbeddedStrings.GetString(-1351763857));
    public static readonly Symbol Name061 = FromText(EmbeddedStrings.GetString(-1351763872));
    public static readonly Symbol Name062 = FromText(EmbeddedStrings.GetString(-1351763821));
    public static readonly Symbol Name063 = FromText(EmbeddedStrings.GetString(-1351763832));
    public static readonly Symbol Name064 = FromText(EmbeddedStrings.GetString(-1351763779));
    public static readonly Symbol Name065 = FromText(EmbeddedStrings.GetString(-1351763799));
    public static readonly Symbol Name066 = FromText(EmbeddedStrings.GetString(-1351763758));
    public static readonly Symbol Name067 = FromText(EmbeddedStrings.GetString(-1351763770));
    public static readonly Symbol Name068 = FromText(EmbeddedStrings.GetString(-1351763715));
    public static readonly Symbol Name069 = FromText(EmbeddedStrings.GetString(-1351977866));
    public static readonly Symbol Name070 = FromText(EmbeddedStrings.GetString(-1351763731));
    public static readonly Symbol Name071 = FromText(EmbeddedStrings.GetString(-1351760791));
    public static readonly Symbol Name072 = FromText(EmbeddedStrings.GetString(-1351763172));
    public static readonly Symbol Name073 = FromText(EmbeddedStrings.GetString(-1351763187));
    public static readonly Symbol Name074 = FromText(EmbeddedStrings.GetString(-1351763145));
    public static readonly Symbol Name075 = FromText(EmbeddedStrings.GetString(-1351763162));
    public static readonly Symbol Name076 = FromText(EmbeddedStrings.GetString(-1351763115));
    public static readonly Symbol Name077 = FromText(EmbeddedStrings.GetString(-1351763135));
    public static readonly Symbol Name078 = FromText(EmbeddedStrings.GetString(-1351763087));
    public static readonly Symbol Name079 = FromText(EmbeddedStrings.GetString(-1351763041));
    public static readonly Symbol Name080 = FromText(EmbeddedStrings.GetString(-1351763053));
    public static readonly Symbol Name081 = FromText(EmbeddedStrings.GetString(-1351763066));
    public static readonly Symbol Name082 = FromText(EmbeddedStrings.GetString(-1351763009));
    public static readonly Symbol Name083 = FromText(EmbeddedStrings.GetString(-1351763024));
    public static readonly Symbol Name084 = FromText(EmbeddedStrings.GetString(-1351763031));
    public static readonly Symbol Name085 = FromText(EmbeddedStrings.GetString(-1351762978));
    public static readonly Symbol Name086 = FromText(EmbeddedStrings.GetString(-1351762988));
    public static readonly Symbol Name087 = FromText(EmbeddedStrings.GetString(-1351763001));
    public static readonly Symbol Name088 = FromText(EmbeddedStrings.GetString(-1351762962));
    public static readonly Symbol Name089 = FromText(EmbeddedStrings.GetString(-1351763434));
    public static readonly Symbol Name090 = FromText(EmbeddedStrings.GetString(-1352104727));
    public static readonly Symbol Name091 = FromText(EmbeddedStrings.GetString(-1351763452));
    public static readonly Symbol Name092 = FromText(EmbeddedStrings.GetString(-1351763395));
    public static readonly Symbol Name093 = FromText(EmbeddedStrings.GetString(-1351763412));
    public static readonly Symbol Name094 = FromText(EmbeddedStrings.GetString(-1351763363));
    public static readonly Symbol Name095 = FromText(EmbeddedStrings.GetString(-1351763380));
    public static readonly Symbol Name096 = FromText(EmbeddedStrings.GetString(-1351763392));
    public static readonly Symbol Name097 = FromText(EmbeddedStrings.GetString(-1351763343));
    public static readonly Symbol Name098 = FromText(EmbeddedStrings.GetString(-1351763298));
    public static readonly Symbol Name099 = FromText(EmbeddedStrings.GetString(-1351763305));
    public static readonly Symbol Name100 = FromText(EmbeddedStrings.GetString(-1351763318));
    public static readonly Symbol Name101 = FromText(EmbeddedStrings.GetString(-1351763265));
    public static readonly Symbol Name102 = FromText(EmbeddedStrings.GetString(-1351763283));
    public static readonly Symbol Name103 = FromText(EmbeddedStrings.GetString(-1351763237));
    public static readonly Symbol Name104 = FromText(EmbeddedStrings.GetString(-1351763259));
    public static readonly Symbol Name105 = FromText(EmbeddedStrings.GetString(-1351763208));
    public static readonly Symbol Name106 = FromText(EmbeddedStrings.GetString(-1351763219));
    public static readonly Symbol Name107 = FromText(EmbeddedStrings.GetString(-1351754779));
    /// <summary>
    /// All fields in this run are slash-prefixed. Any two of them with the same text compare equal
    /// through Equals and give the same hash, whichever field holds them.
    /// </summary>
    public static readonly Symbol Name108 = FromText(EmbeddedStrings.GetString(-1351768808));
    public static readonly Symbol Name109 = FromText(EmbeddedStrings.GetString(-1351768815));
    public static readonly Symbol Name110 = FromText(EmbeddedStrings.GetString(-1351745944));
    public static readonly Symbol Name111 = FromText(EmbeddedStrings.GetString(-1351768825));
    public static readonly Symbol Name112 = FromText(EmbeddedStrings.GetString(-1351974123));
    public static readonly Symbol Name113 = FromText(EmbeddedStrings.GetString(-1351951762));
    public static readonly Symbol Name114 = FromText(EmbeddedStrings.GetString(-1351951769));
    public static readonly Symbol Name115 = FromText(EmbeddedStrings.GetString(-1351768777));
    public static readonly Symbol Name116 = FromText(EmbeddedStrings.GetString(-1351996635));
    public static readonly Symbol Name117 = FromText(EmbeddedStrings.GetString(-1351768788));
    public static readonly Symbol Name118 = FromText(EmbeddedStrings.GetString(-1351768738));
    public static readonly Symbol Name119 = FromText(EmbeddedStrings.GetString(-1351746966));
    public static readonly Symbol Name120 = FromText(EmbeddedStrings.GetString(-1351768749));
    public static readonly Symbol Name121 = FromText(EmbeddedStrings.GetString(-1351768759));
    public static readonly Symbol Name122 = FromText(EmbeddedStrings.GetString(-1351768709));
    public static readonly Symbol Name123 = FromText(EmbeddedStrings.GetString(-1351768732));
    public static readonly Symbol Name124 = FromText(EmbeddedStrings.GetString(-1351768683));
    public static readonly Symbol Name125 = FromText(EmbeddedStrings.GetString(-1351768695));
    public static readonly Symbol Name126 = FromText(EmbeddedStrings.GetString(-1351768645));
    public static readonly Symbol Name127 = FromText(EmbeddedStrings.GetString(-1351768662));
    public static readonly Symbol Name128 = FromText(EmbeddedStrings.GetString(-1351768617));
    public static readonly Symbol Name129 = FromText(EmbeddedStrings.GetString(-1351768632));
    public static readonly Symbol Name130 = FromText(EmbeddedStrings.GetString(-1351768585));
    public static readonly Symbol Name131 = FromText(EmbeddedStrings.GetString(-1351768598));
    public static readonly Symbol Name132 = FromText(EmbeddedStrings.GetString(-1351990478));
    public static readonly Symbol Name133 = FromText(EmbeddedStrings.GetString(-1351769058));
    public static readonly Symbol Name134 = FromText(EmbeddedStrings.GetString(-1351769068));
    public static readonly Symbol Name135 = FromText(EmbeddedStrings.GetString(-1351769078));
    public static readonly Symbol Name136 = FromText(EmbeddedStrings.GetString(-1351769085));
    public static readonly Symbol Name137 = FromText(EmbeddedStrings.GetString(-1351769038));
    public static readonly Symbol Name138 = FromText(EmbeddedStrings.GetString(-1351769050));
    public static readonly Symbol Name139 = FromText(EmbeddedStrings.GetString(-1351768993));
    public static readonly Symbol Name140 = FromText(EmbeddedStrings.GetString(-1351769014));
    public static readonly Symbol Name141 = FromText(EmbeddedStrings.GetString(-1351768967));
    public static readonly Symbol Name142 = FromText(EmbeddedStrings.GetString(-1351768982));
    public static readonly Symbol Name143 = FromText(EmbeddedStrings.GetString(-1351768938));
    public static readonly Symbol Name144 = FromText(EmbeddedStrings.GetString(-1351768956));
    public static readonly Symbol Name145 = FromText(EmbeddedStrings.GetString(-1351768903));
    public static readonly Symbol Name146 = FromText(EmbeddedStrings.GetString(-1351768914));
    public static readonly Symbol Name147 = FromText(EmbeddedStrings.GetString(-1351768868));
    public static readonly Symbol Name148 = FromText(EmbeddedStrings.GetString(-1351755202));
    public static readonly Symbol Name149 = FromText(EmbeddedStrings.GetString(-1351768881));
    public static readonly Symbol Name150 = FromText(EmbeddedStrings.GetString(-1351768892));
    public static readonly Symbol Name151 = FromText(EmbeddedStrings.GetString(-1351768837));
    public static readonly Symbol Name152 = FromText(EmbeddedStrings.GetString(-1351768856));
    public static readonly Symbol Name153 = FromText(EmbeddedStrings.GetString(-1351768294));
    public static readonly Symbol Name154 = FromText(EmbeddedStrings.GetString(-1351768312));
    public static readonly Symbol Name155 = FromText(EmbeddedStrings.GetString(-1351768264));
    public static readonly Symbol Name156 = FromText(EmbeddedStrings.GetString(-1351768281));
    public static readonly Symbol Name157 = FromText(EmbeddedStrings.GetString(-1351768235));
    public static readonly Symbol Name158 = FromText(EmbeddedStrings.GetString(-1351768251));
    public static readonly Symbol Name159 = FromText(EmbeddedStrings.GetString(-1351768199));
    public static readonly Symbol Name160 = FromText(EmbeddedStrings.GetString(-1351768215));
    public static readonly Symbol Name161 = FromText(EmbeddedStrings.GetString(-1351768170));
    public static readonly Symbol Name162 = FromText(EmbeddedStrings.GetString(-1351768186));
    public static readonly Symbol Name163 = FromText(EmbeddedStrings.GetString(-1352102987));
    public static readonly Symbol Name164 = FromText(EmbeddedStrings.GetString(-1351768133));
    public static readonly Symbol Name165 = FromText(EmbeddedStrings.GetString(-1351981407));
    public static readonly Symbol Name166 = FromText(EmbeddedStrings.GetString(-1351768156));
    public static readonly Symbol Name167 = FromText(EmbeddedStrings.GetString(-1351768106));
    public static readonly Symbol Name168 = FromText(EmbeddedStrings.GetString(-1351768121));
    public static readonly Symbol Name169 = FromText(EmbeddedStrings.GetString(-1351768080));
    public static readonly Symbol Name170 = FromText(EmbeddedStrings.GetString(-1351768545));
    public static readonly Symbol Name171 = FromText(EmbeddedStrings.GetString(-1351768559));
    public static readonly Symbol Name172 = FromText(EmbeddedStrings.GetString(-1351951779));
    public static readonly Symbol Name173 = FromText(EmbeddedStrings.GetString(-1351768576));
    public static readonly Symbol Name174 = FromText(EmbeddedStrings.GetString(-1351768524));
    public static readonly Symbol Name175 = FromText(EmbeddedStrings.GetString(-1351768531));
    public static readonly Symbol Name176 = FromText(EmbeddedStrings.GetString(-1351768541));
    public static readonly Symbol Name177 = FromText(EmbeddedStrings.GetString(-1351768490));
    public static readonly Symbol Name178 = FromText(EmbeddedStrings.GetString(-1351963426));
    public static readonly Symbol Name179 = FromText(EmbeddedStrings.GetString(-1351768507));
    public static readonly Symbol Name180 = FromText(EmbeddedStrings.GetString(-1351768461));
    public static readonly Symbol Name181 = FromText(EmbeddedStrings.GetString(-1351768475));
    public static readonly Symbol Name182 = FromText(EmbeddedStrings.GetString(-1351760571));
    public static readonly Symbol Name183 = FromText(EmbeddedStrings.GetString(-1351768423));
    public static readonly Symbol Name184 = FromText(EmbeddedStrings.GetString(-1351913239));
    public static readonly Symbol Name185 = FromText(EmbeddedStrings.GetString(-1351768434));
    public static readonly Symbol Name186 = FromText(EmbeddedStrings.GetString(-1351768441));
    public static readonly Symbol Name187 = FromText(EmbeddedStrings.GetString(-1351768408));
    public static readonly Symbol Name188 = FromText(EmbeddedStrings.GetString(-1351768355));
    public static readonly Symbol Name189 = FromText(EmbeddedStrings.GetString(-1351768370));
    public static readonly Symbol Name190 = FromText(EmbeddedStrings.GetString(-1351768379));
    public static readonly Symbol Name191 = FromText(EmbeddedStrings.GetString(-1351755232));
    public static readonly Symbol Name192 = FromText(EmbeddedStrings.GetString(-1351768331));
    public static readonly Symbol Name193 = FromText(EmbeddedStrings.GetString(-1351768345));
    public static readonly Symbol Name194 = FromText(EmbeddedStrings.GetString(-1351769832));
    public static readonly Symbol Name195 = FromText(EmbeddedStrings.GetString(-1352131387));
    public static readonly Symbol Name196 = FromText(EmbeddedStrings.GetString(-1351769850));
    public static readonly Symbol Name197 = FromText(EmbeddedStrings.GetString(-1351769804));
    public static readonly Symbol Name198 = FromText(EmbeddedStrings.GetString(-1351769763));
    public static readonly Symbol Name199 = FromText(EmbeddedStrings.GetString(-1351769781));
    public static readonly Symbol Name200 = FromText(EmbeddedStrings.GetString(-1351769736));
    public static readonly Symbol Name201 = FromText(EmbeddedStrings.GetString(-1351769753));
    public static readonly Symbol Name202 = FromText(EmbeddedStrings.GetString(-1351769711));
    public static readonly Symbol Name203 = FromText(EmbeddedStrings.GetString(-1351769724));
    public static readonly Symbol Name204 = FromText(EmbeddedStrings.GetString(-1351769674));
    public static readonly Symbol Name205 = FromText(EmbeddedStrings.GetString(-1351769685));
    public static readonly Symbol Name206 = FromText(EmbeddedStrings.GetString(-1351769634));
    public static readonly Symbol Name207 = FromText(EmbeddedStrings.GetString(-1351769658));
    public static readonly Symbol Name208 = FromText(EmbeddedStrings.GetString(-1351769606));
    public static readonly Symbol Name209 = FromText(EmbeddedStrings.GetString(-1351769622));
    public static readonly Symbol Name210 = FromText(EmbeddedStrings.GetString(-1351770085));
    public static readonly Symbol Name211 = FromText(EmbeddedStrings.GetString(-1351770104));
    public static readonly Symbol Name212 = FromText(EmbeddedStrings.GetString(-1351951827));
    public static readonly Symbol Name213 = FromText(EmbeddedStrings.GetString(-1351770054));
    public static readonly Symbol Name214 = FromText(EmbeddedStrings.GetString(-1351770069));
    public static readonly Symbol Name215 = FromText(EmbeddedStrings.GetString(-1351770019));
    public static readonly Symbol Name216 = FromText(EmbeddedStrings.GetString(-1351770038));
    public static readonly Symbol Name217 = FromText(EmbeddedStrings.GetString(-1351769992));
    public static readonly Symbol Name218 = FromText(EmbeddedStrings.GetString(-1351770002));
    public static readonly Symbol Name219 = FromText(EmbeddedStrings.GetString(-1351769957));
    public static readonly Symbol Name220 = FromText(EmbeddedStrings.GetString(-1351769978));
    public static readonly Symbol Name221 = FromText(EmbeddedStrings.GetString(-1352035453));
    public static readonly Symbol Name222 = FromText(EmbeddedStrings.GetString(-1351769932));
    public static readonly Symbol Name223 = FromText(EmbeddedStrings.GetString(-1351769941));
    public static readonly Symbol Name224 = FromText(EmbeddedStrings.GetString(-1352031590));
    public static readonly Symbol Name225 = FromText(EmbeddedStrings.GetString(-1351769899));
    public static readonly Symbol Name226 = FromText(EmbeddedStrings.GetString(-1351769914));
    public static readonly Symbol Name227 = FromText(EmbeddedStrings.GetString(-1351769864));
    public static readonly Symbol Name228 = FromText(EmbeddedStrings.GetString(-1351769881));
    public static readonly Symbol Name229 = FromText(EmbeddedStrings.GetString(-1351769322));
    public static readonly Symbol Name230 = FromText(EmbeddedStrings.GetString(-1351951747));
    public static readonly Symbol Name231 = FromText(EmbeddedStrings.GetString(-1351769343));
    public static readonly Symbol Name232 = FromText(EmbeddedStrings.GetString(-1351769294));
    public static readonly Symbol Name233 = FromText(EmbeddedStrings.GetString(-1352006267));
    public static readonly Symbol Name234 = FromText(EmbeddedStrings.GetString(-1351760696));
    public static readonly Symbol Name235 = FromText(EmbeddedStrings.GetString(-1351769304));
    public static readonly Symbol Name236 = FromText(EmbeddedStrings.GetString(-1351769311));
    public static readonly Symbol Name237 = FromText(EmbeddedStrings.GetString(-1351769259));
    public static readonly Symbol Name238 = FromText(EmbeddedStrings.GetString(-1351769270));
    public static readonly Symbol Name239 = FromText(EmbeddedStrings.GetString(-1351769218));
    public static readonly Symbol Name240 = FromText(EmbeddedStrings.GetString(-1351769225));
    public static readonly Symbol Name241 = FromText(EmbeddedStrings.GetString(-1351769235));
    public static readonly Symbol Name242 = FromText(EmbeddedStrings.GetString(-1351769186));
    public static readonly Symbol Name243 = FromText(EmbeddedStrings.GetString(-1351769212));
    public static readonly Symbol Name244 = FromText(EmbeddedStrings.GetString(-1351769171));
    public static readonly Symbol Name245 = FromText(EmbeddedStrings.GetString(-1351990459));
    public static readonly Symbol Name246 = FromText(EmbeddedStrings.GetString(-1351769181));
    public static readonly Symbol Name247 = FromText(EmbeddedStrings.GetString(-1351769128));
    public static readonly Symbol Name248 = FromText(EmbeddedStrings.GetString(-1351769136));
    public static readonly Symbol Name249 = FromText(EmbeddedStrings.GetString(-1351769090));
    public static readonly Symbol Name250 = FromText(EmbeddedStrings.GetString(-1351769097));
    public static readonly Symbol Name251 = FromText(EmbeddedStrings.GetString(-1351769107));
    public static readonly Symbol Name252 = FromText(EmbeddedStrings.GetString(-1351769570));
    public static readonly Symbol Name253 = FromText(EmbeddedStrings.GetString(-1351769577));
    public static readonly Symbol Name254 = FromText(EmbeddedStrings.GetString(-1351769598));
    public static readonly Symbol Name255 = FromText(EmbeddedStrings.GetString(-1351769554));
    public static readonly Symbol Name256 = FromText(EmbeddedStrings.GetString(-1351769565));
    public static readonly Symbol Name257 = FromText(EmbeddedStrings.GetString(-1351769526));
    public static readonly Symbol Name258 = FromText(EmbeddedStrings.GetString(-1351769475));
    public static readonly Symbol Name259 = FromText(EmbeddedStrings.GetString(-1351769489));
    public static readonly Symbol Name260 = FromText(EmbeddedStrings.GetString(-1351769447));
    public static readonly Symbol Name261 = FromText(EmbeddedStrings.GetString(-1351769472));
    public static readonly Symbol Name262 = FromText(EmbeddedStrings.GetString(-1351769418));
    public static readonly Symbol Name263 = FromText(EmbeddedStrings.GetString(-1351769434));
    public static readonly Symbol Name264 = FromText(EmbeddedStrings.GetString(-1351750113));
    public static readonly Symbol Name265 = FromText(EmbeddedStrings.GetString(-1351769385));
    public static readonly Symbol Name266 = FromText(EmbeddedStrings.GetString(-1351769399));
    public static readonly Symbol Name267 = FromText(EmbeddedStrings.GetString(-1351769346));
    public static readonly Symbol Name268 = FromText(EmbeddedStrings.GetString(-1351769355));
    public static readonly Symbol Name269 = FromText(EmbeddedStrings.GetString(-1351766757));
    public static readonly Symbol Name270 = FromText(EmbeddedStrings.GetString(-1351766778));
    public static readonly Symbol Name271 = FromText(EmbeddedStrings.GetString(-1351766726));
    /// <summary>
    /// Name920 reads the same lookup id through the codec and FromBytes, so the two never compare
    /// equal: this field is slash-prefixed and Name920 is plain, and Equals checks IsRoot.
    /// </summary>
    public static readonly Symbol Name272 = FromText(EmbeddedStrings.GetString(-1351766740));
    public static readonly Symbol Name273 = FromText(EmbeddedStrings.GetString(-1351766692));
    public static readonly Symbol Name274 = FromText(EmbeddedStrings.GetString(-1351766703));
    public static readonly Symbol Name275 = FromText(EmbeddedStrings.GetString(-1351766660));
    public static readonly Symbol Name276 = FromText(EmbeddedStrings.GetString(-1351766674));
    public static readonly Symbol Name277 = FromText(EmbeddedStrings.GetString(-1351766685));
    public static readonly Symbol Name278 = FromText(EmbeddedStrings.GetString(-1351766639));
    public static readonly Symbol Name279 = FromText(EmbeddedStrings.GetString(-1351766654));
    public static readonly Symbol Name280 = FromText(EmbeddedStrings.GetString(-1351766604));
    public static readonly Symbol Name281 = FromText(EmbeddedStrings.GetString(-1351766619));
    public static readonly Symbol Name282 = FromText(EmbeddedStrings.GetString(-1351766578));
    public static readonly Symbol Name283 = FromText(EmbeddedStrings.GetString(-1351760397));
    public static readonly Symbol Name284 = FromText(EmbeddedStrings.GetString(-1352035389));
    public static readonly Symbol Name285 = FromText(EmbeddedStrings.GetString(-1351766530));
    public static readonly Symbol Name286 = FromText(EmbeddedStrings.GetString(-1351766537));
    public static readonly Symbol Name287 = FromText(EmbeddedStrings.GetString(-1351766554));
    public static readonly Symbol Name288 = FromText(EmbeddedStrings.GetString(-1351767013));
    public static readonly Symbol Name289 = FromText(EmbeddedStrings.GetString(-1351767028));
    public static readonly Symbol Name290 = FromText(EmbeddedStrings.GetString(-1351766983));
    public static readonly Symbol Name291 = FromText(EmbeddedStrings.GetString(-1351767000));
    public static readonly Symbol Name292 = FromText(EmbeddedStrings.GetString(-1351766947));
    public static readonly Symbol Name293 = FromText(EmbeddedStrings.GetString(-1351766961));
    public static readonly Symbol Name294 = FromText(EmbeddedStrings.GetString(-1351766917));
    public static readonly Symbol Name295 = FromText(EmbeddedStrings.GetString(-1351766932));
    public static readonly Symbol Name296 = FromText(EmbeddedStrings.GetString(-1351766884));
    public static readonly Symbol Name297 = FromText(EmbeddedStrings.GetString(-1351974038));
    public static readonly Symbol Name298 = FromText(EmbeddedStrings.GetString(-1351766896));
    public static readonly Symbol Name299 = FromText(EmbeddedStrings.GetString(-1351766912));
    public static readonly Symbol Name300 = FromText(EmbeddedStrings.GetString(-1351766864));
    public static readonly Symbol Name301 = FromText(EmbeddedStrings.GetString(-1351766871));
    public static readonly Symbol Name302 = FromText(EmbeddedStrings.GetString(-1351766817));
    public static readonly Symbol Name303 = FromText(EmbeddedStrings.GetString(-1351766830));
    public static readonly Symbol Name304 = FromText(EmbeddedStrings.GetString(-1351766842));
    public static readonly Symbol Name305 = FromText(EmbeddedStrings.GetString(-1351766790));
    public static readonly Symbol Name306 = FromText(EmbeddedStrings.GetString(-1351766799));
    public static readonly Symbol Name307 = FromText(EmbeddedStrings.GetString(-1351766812));
    public static readonly Symbol Name308 = FromText(EmbeddedStrings.GetString(-1351766245));
    public static readonly Symbol Name309 = FromText(EmbeddedStrings.GetString(-1351766261));
    public static readonly Symbol Name310 = FromText(EmbeddedStrings.GetString(-1351766216));
    public static readonly Symbol Name311 = FromText(EmbeddedStrings.GetString(-1351766223));
    public static readonly Symbol Name312 = FromText(EmbeddedStrings.GetString(-1351766234));
    public static readonly Symbol Name313 = FromText(EmbeddedStrings.GetString(-1351766182));
    public static readonly Symbol Name314 = FromText(EmbeddedStrings.GetString(-1351766200));
    public static readonly Symbol Name315 = FromText(EmbeddedStrings.GetString(-1351766207));
    public static readonly Symbol Name316 = FromText(EmbeddedStrings.GetString(-1351971309));
    public static readonly Symbol Name317 = FromText(EmbeddedStrings.GetString(-1351747041));
    public static readonly Symbol Name318 = FromText(EmbeddedStrings.GetString(-1351766157));
    public static readonly Symbol Name319 = FromText(EmbeddedStrings.GetString(-1351766116));
    public static readonly Symbol Name320 = FromText(EmbeddedStrings.GetString(-1351766131));
    public static readonly Symbol Name321 = FromText(EmbeddedStrings.GetString(-1351766085));
    public static readonly Symbol Name322 = FromText(EmbeddedStrings.GetString(-1351766102));
    public static readonly Symbol Name323 = FromText(EmbeddedStrings.GetString(-1351766054));
    public static readonly Symbol Name324 = FromText(EmbeddedStrings.GetString(-1351766070));
    public static readonly Symbol Name325 = FromText(EmbeddedStrings.GetString(-1351746580));
    public static readonly Symbol Name326 = FromText(EmbeddedStrings.GetString(-1351766021));
    public static readonly Symbol Name327 = FromText(EmbeddedStrings.GetString(-1351766040));
    public static readonly Symbol Name328 = FromText(EmbeddedStrings.GetString(-1351766506));
    public static readonly Symbol Name329 = FromText(EmbeddedStrings.GetString(-1351766517));
    public static readonly Symbol Name330 = FromText(EmbeddedStrings.GetString(-1351766472));
    public static readonly Symbol Name331 = FromText(EmbeddedStrings.GetString(-1351766481));
    public static readonly Symbol Name332 = FromText(EmbeddedStrings.GetString(-1351766434));
    public static readonly Symbol Name333 = FromText(EmbeddedStrings.GetString(-1351766455));
    public static readonly Symbol Name334 = FromText(EmbeddedStrings.GetString(-1351766408));
    public static readonly Symbol Name335 = FromText(EmbeddedStrings.GetString(-1351766421));
    public static readonly Symbol Name336 = FromText(EmbeddedStrings.GetString(-1351766379));
    public static readonly Symbol Name337 = FromText(EmbeddedStrings.GetString(-1351766342));
    public static readonly Symbol Name338 = FromText(EmbeddedStrings.GetString(-1351985890));
    public static readonly Symbol Name339 = FromText(EmbeddedStrings.GetString(-1351766349));
    public static readonly Symbol Name340 = FromText(EmbeddedStrings.GetString(-1351766360));
    public static readonly Symbol Name341 = FromText(EmbeddedStrings.GetString(-1351766305));
    public static readonly Symbol Name342 = FromText(EmbeddedStrings.GetString(-1351766322));
    public static readonly Symbol Name343 = FromText(EmbeddedStrings.GetString(-1351951716));
    public static readonly Symbol Name344 = FromText(EmbeddedStrings.GetString(-1351766273));
    public static readonly Symbol Name345 = FromText(EmbeddedStrings.GetString(-1351951794));
    public static readonly Symbol Name346 = FromText(EmbeddedStrings.GetString(-1351755248));
    public static readonly Symbol Name347 = FromText(EmbeddedStrings.GetString(-1351973399));
    public static readonly Symbol Name348 = FromText(EmbeddedStrings.GetString(-1351766289));
    public static readonly Symbol Name349 = FromText(EmbeddedStrings.GetString(-1351767794));
    public static readonly Symbol Name350 = FromText(EmbeddedStrings.GetString(-1351767803));
    public static readonly Symbol Name351 = FromText(EmbeddedStrings.GetString(-1351767758));
    public static readonly Symbol Name352 = FromText(EmbeddedStrings.GetString(-1351767769));
    public static readonly Symbol Name353 = FromText(EmbeddedStrings.GetString(-1351767717));
    public static readonly Symbol Name354 = FromText(EmbeddedStrings.GetString(-1351767729));
    public static readonly Symbol Name355 = FromText(EmbeddedStrings.GetString(-1351756778));
    public static readonly Symbol Name356 = FromText(EmbeddedStrings.GetString(-1351767741));
    public static readonly Symbol Name357 = FromText(EmbeddedStrings.GetString(-1351767692));
    public static readonly Symbol Name358 = FromText(EmbeddedStrings.GetString(-1351767708));
    public static readonly Symbol Name359 = FromText(EmbeddedStrings.GetString(-1352031562));
    public static readonly Symbol Name360 = FromText(EmbeddedStrings.GetString(-1352031569));
    public static readonly Symbol Name361 = FromText(EmbeddedStrings.GetString(-1352031580));
    public static readonly Symbol Name362 = FromText(EmbeddedStrings.GetString(-1352031523));
    public static readonly Symbol Name363 = FromText(EmbeddedStrings.GetString(-1352031534));
    public static readonly Symbol Name364 = FromText(EmbeddedStrings.GetString(-1352031541));
    public static readonly Symbol Name365 = FromText(EmbeddedStrings.GetString(-1351767652));
    public static readonly Symbol Name366 = FromText(EmbeddedStrings.GetString(-1351767669));
    public static readonly Symbol Name367 = FromText(EmbeddedStrings.GetString(-1351767626));
    public static readonly Symbol Name368 = FromText(EmbeddedStrings.GetString(-1351767642));
    public static readonly Symbol Name369 = FromText(EmbeddedStrings.GetString(-1351913262));
    public static readonly Symbol Name370 = FromText(EmbeddedStrings.GetString(-1351767589));
    public static readonly Symbol Name371 = FromText(EmbeddedStrings.GetString(-1351767604));
    public static readonly Symbol Name372 = FromText(EmbeddedStrings.GetString(-1351767613));
    public static readonly Symbol Name373 = FromText(EmbeddedStrings.GetString(-1351767564));
    public static readonly Symbol Name374 = FromText(EmbeddedStrings.GetString(-1351767582));
    public static readonly Symbol Name375 = FromText(EmbeddedStrings.GetString(-1351768048));
    public static readonly Symbol Name376 = FromText(EmbeddedStrings.GetString(-1351768001));
    public static readonly Symbol Name377 = FromText(EmbeddedStrings.GetString(-1351768017));
    public static readonly Symbol Name378 = FromText(EmbeddedStrings.GetString(-1351768028));
    public static readonly Symbol Name379 = FromText(EmbeddedStrings.GetString(-1351767974));
    public static readonly Symbol Name380 = FromText(EmbeddedStrings.GetString(-1351767984));
    public static readonly Symbol Name381 = FromText(EmbeddedStrings.GetString(-1351952860));
    public static readonly Symbol Name382 = FromText(EmbeddedStrings.GetString(-1351767994));
    public static readonly Symbol Name383 = FromText(EmbeddedStrings.GetString(-1351767937));
    public static readonly Symbol Name384 = FromText(EmbeddedStrings.GetString(-1351767954));
    public static readonly Symbol Name385 = FromText(EmbeddedStrings.GetString(-1351767961));
    public static readonly Symbol Name386 = FromText(EmbeddedStrings.GetString(-1351974093));
    public static readonly Symbol Name387 = FromText(EmbeddedStrings.GetString(-1351752519));
    public static readonly Symbol Name388 = FromText(EmbeddedStrings.GetString(-1351767907));
    public static readonly Symbol Name389 = FromText(EmbeddedStrings.GetString(-1351767926));
    public static readonly Symbol Name390 = FromText(EmbeddedStrings.GetString(-1351767877));
    public static readonly Symbol Name391 = FromText(EmbeddedStrings.GetString(-1351997051));
    public static readonly Symbol Name392 = FromText(EmbeddedStrings.GetString(-1351767889));
    public static readonly Symbol Name393 = FromText(EmbeddedStrings.GetString(-1351755237));
    public static readonly Symbol Name394 = FromText(EmbeddedStrings.GetString(-1351767841));
    public static readonly Symbol Name395 = FromText(EmbeddedStrings.GetString(-1351767860));
    public static readonly Symbol Name396 = FromText(EmbeddedStrings.GetString(-1351912230));
    public static readonly Symbol Name397 = FromText(EmbeddedStrings.GetString(-1351767870));
    public static readonly Symbol Name398 = FromText(EmbeddedStrings.GetString(-1351985971));
    public static readonly Symbol Name399 = FromText(EmbeddedStrings.GetString(-1351767820));
    public static readonly Symbol Name400 = FromText(EmbeddedStrings.GetString(-1351767834));
    public static readonly Symbol Name401 = FromText(EmbeddedStrings.GetString(-1351767267));
    public static readonly Symbol Name402 = FromText(EmbeddedStrings.GetString(-1351767282));
    public static readonly Symbol Name403 = FromText(EmbeddedStrings.GetString(-1351767236));
    public static readonly Symbol Name404 = FromText(EmbeddedStrings.GetString(-1351767246));
    public static readonly Symbol Name405 = FromText(EmbeddedStrings.GetString(-1351767260));
    public static readonly Symbol Name406 = FromText(EmbeddedStrings.GetString(-1351767207));
    public static readonly Symbol Name407 = FromText(EmbeddedStrings.GetString(-1351767225));
    public static readonly Symbol Name408 = FromText(EmbeddedStrings.GetString(-1351767171));
    public static readonly Symbol Name409 = FromText(EmbeddedStrings.GetString(-1351747022));
    public static readonly Symbol Name410 = FromText(EmbeddedStrings.GetString(-1351767183));
    public static readonly Symbol Name411 = FromText(EmbeddedStrings.GetString(-1351767194));
    public static readonly Symbol Name412 = FromText(EmbeddedStrings.GetString(-1351767145));
    public static readonly Symbol Name413 = FromText(EmbeddedStrings.GetString(-1351767163));
    public static readonly Symbol Name414 = FromText(EmbeddedStrings.GetString(-1351767120));
    public static readonly Symbol Name415 = FromText(EmbeddedStrings.GetString(-1351767136));
    public static readonly Symbol Name416 = FromText(EmbeddedStrings.GetString(-1351757460));
    public static readonly Symbol Name417 = FromText(EmbeddedStrings.GetString(-1351750129));
    public static readonly Symbol Name418 = FromText(EmbeddedStrings.GetString(-1351767079));
    public static readonly Symbol Name419 = FromText(EmbeddedStrings.GetString(-1351767096));
    public static readonly Symbol Name420 = FromText(EmbeddedStrings.GetString(-1351767041));
    public static readonly Symbol Name421 = FromText(EmbeddedStrings.GetString(-1351974142));
    public static readonly Symbol Name422 = FromText(EmbeddedStrings.GetString(-1351767051));
    public static readonly Symbol Name423 = FromText(EmbeddedStrings.GetString(-1351767061));
    public static readonly Symbol Name424 = FromText(EmbeddedStrings.GetString(-1351767522));
    public static readonly Symbol Name425 = FromText(EmbeddedStrings.GetString(-1351767535));
    public static readonly Symbol Name426 = FromText(EmbeddedStrings.GetString(-1351767548));
    public static readonly Symbol Name427 = FromText(EmbeddedStrings.GetString(-1351767497));
    public static readonly Symbol Name428 = FromText(EmbeddedStrings.GetString(-1351767518));
    public static readonly Symbol Name429 = FromText(EmbeddedStrings.GetString(-1351767467));
    public static readonly Symbol Name430 = FromText(EmbeddedStrings.GetString(-1351767482));
    public static readonly Symbol Name431 = FromText(EmbeddedStrings.GetString(-1351767429));
    public static readonly Symbol Name432 = FromText(EmbeddedStrings.GetString(-1351767439));
    public static readonly Symbol Name433 = FromText(EmbeddedStrings.GetString(-1351767451));
    public static readonly Symbol Name434 = FromText(EmbeddedStrings.GetString(-1351767398));
    public static readonly Symbol Name435 = FromText(EmbeddedStrings.GetString(-1351767412));
    public static readonly Symbol Name436 = FromText(EmbeddedStrings.GetString(-1351767419));
    public static readonly Symbol Name437 = FromText(EmbeddedStrings.GetString(-1351767370));
    public static readonly Symbol Name438 = FromText(EmbeddedStrings.GetString(-1352031495));
    public static readonly Symbol Name439 = FromText(EmbeddedStrings.GetString(-1351767384));
    public static readonly Symbol Name440 = FromText(EmbeddedStrings.GetString(-1351767334));
    public static readonly Symbol Name441 = FromText(EmbeddedStrings.GetString(-1351767345));
    public static readonly Symbol Name442 = FromText(EmbeddedStrings.GetString(-1351767358));
    public static readonly Symbol Name443 = FromText(EmbeddedStrings.GetString(-1351767305));
    public static readonly Symbol Name444 = FromText(EmbeddedStrings.GetString(-1351767321));
    public static readonly Symbol Name445 = FromText(EmbeddedStrings.GetString(-1351772908));
    public static readonly Symbol Name446 = FromText(EmbeddedStrings.GetString(-1351772922));
    public static readonly Symbol Name447 = FromText(EmbeddedStrings.GetString(-1352075699));
    public static readonly Symbol Name448 = FromText(EmbeddedStrings.GetString(-1351772876));
    public static readonly Symbol Name449 = FromText(EmbeddedStrings.GetString(-1351772885));
    public static readonly Symbol Name450 = FromText(EmbeddedStrings.GetString(-1351772838));
    public static readonly Symbol Name451 = FromText(EmbeddedStrings.GetString(-1351772858));
    public static readonly Symbol Name452 = FromText(EmbeddedStrings.GetString(-1351772801));
    public static readonly Symbol Name453 = FromText(EmbeddedStrings.GetString(-1351772812));
    public static readonly Symbol Name454 = FromText(EmbeddedStrings.GetString(-1351772822));
    public static readonly Symbol Name455 = FromText(EmbeddedStrings.GetString(-1351772832));
    public static readonly Symbol Name456 = FromText(EmbeddedStrings.GetString(-1351772777));
    public static readonly Symbol Name457 = FromText(EmbeddedStrings.GetString(-1352075712));
    public static readonly Symbol Name458 = FromText(EmbeddedStrings.GetString(-1351772792));
    public static readonly Symbol Name459 = FromText(EmbeddedStrings.GetString(-1351772743));
    public static readonly Symbol Name460 = FromText(EmbeddedStrings.GetString(-1351772762));
    public static readonly Symbol Name461 = FromText(EmbeddedStrings.GetString(-1351772713));
    public static readonly Symbol Name462 = FromText(EmbeddedStrings.GetString(-1352100172));
    public static readonly Symbol Name463 = FromText(EmbeddedStrings.GetString(-1352109652));
    public static readonly Symbol Name464 = FromText(EmbeddedStrings.GetString(-1351913247));
    public static readonly Symbol Name465 = FromText(EmbeddedStrings.GetString(-1351772724));
    public static readonly Symbol Name466 = FromText(EmbeddedStrings.GetString(-1351772734));
    public static readonly Symbol Name467 = FromText(EmbeddedStrings.GetString(-1351772694));
    public static readonly Symbol Name468 = FromText(EmbeddedStrings.GetString(-1351773163));
    public static readonly Symbol Name469 = FromText(EmbeddedStrings.GetString(-1351773178));
    public static readonly Symbol Name470 = FromText(EmbeddedStrings.GetString(-1351773127));
    public static readonly Symbol Name471 = FromText(EmbeddedStrings.GetString(-1351773142));
    public static readonly Symbol Name472 = FromText(EmbeddedStrings.GetString(-1351773091));
    public static readonly Symbol Name473 = FromText(EmbeddedStrings.GetString(-1351773107));
    public static readonly Symbol Name474 = FromText(EmbeddedStrings.GetString(-1351773120));
    public static readonly Symbol Name475 = FromText(EmbeddedStrings.GetString(-1351773067));
    public static readonly Symbol Name476 = FromText(EmbeddedStrings.GetString(-1352031180));
    public static readonly Symbol Name477 = FromText(EmbeddedStrings.GetString(-1351773079));
    public static readonly Symbol Name478 = FromText(EmbeddedStrings.GetString(-1351773030));
    public static readonly Symbol Name479 = FromText(EmbeddedStrings.GetString(-1351773043));
    /// <summary>
    /// Name494 reads the same lookup id. If the lookup returns the same text for a repeated id, the
    /// two fields are distinct objects that Equals treats as equal, and both produce the same hash.
    /// </summary>
    public static readonly Symbol Name480 = FromText(EmbeddedStrings.GetString(-1351773053));
    public static readonly Symbol Name481 = FromText(EmbeddedStrings.GetString(-1351773002));
    /// <summary>
    /// Same lookup id as Name492, and also built through FromText. See that field for how the two
    /// compare.
    /// </summary>
    public static readonly Symbol Name482 = FromText(EmbeddedStrings.GetString(-1351773012));
    public static readonly Symbol Name483 = FromText(EmbeddedStrings.GetString(-1351773022));
    public static readonly Symbol Name484 = FromText(EmbeddedStrings.GetString(-1351772972));
    public static readonly Symbol Name485 = FromText(EmbeddedStrings.GetString(-1351772985));
    public static readonly Symbol Name486 = FromText(EmbeddedStrings.GetString(-1351772937));
    public static readonly Symbol Name487 = FromText(EmbeddedStrings.GetString(-1351772954));
    public static readonly Symbol Name488 = FromText(EmbeddedStrings.GetString(-1352031170));
    public static readonly Symbol Name489 = FromText(EmbeddedStrings.GetString(-1351772389));
    public static readonly Symbol Name490 = FromText(EmbeddedStrings.GetString(-1351772399));
    public static readonly Symbol Name491 = FromText(EmbeddedStrings.GetString(-1351772356));
    public static readonly Symbol Name492 = FromText(EmbeddedStrings.GetString(-1351897029));
    public static readonly Symbol Name493 = FromText(EmbeddedStrings.GetString(-1351772363));
    public static readonly Symbol Name494 = FromText(EmbeddedStrings.GetString(-1351897029));
    public static readonly Symbol Name495 = FromText(EmbeddedStrings.GetString(-1351772377));
    public static readonly Symbol Name496 = FromText(EmbeddedStrings.GetString(-1351772327));
    public static readonly Symbol Name497 = FromText(EmbeddedStrings.GetString(-1351772339));
    public static readonly Symbol Name498 = FromText(EmbeddedStrings.GetString(-1351772350));
    public static readonly Symbol Name499 = FromText(EmbeddedStrings.GetString(-1351772298));
    public static readonly Symbol Name500 = FromText(EmbeddedStrings.GetString(-1351923103));
    public static readonly Symbol Name501 = FromText(EmbeddedStrings.GetString(-1351982273));
    public static readonly Symbol Name502 = FromText(EmbeddedStrings.GetString(-1351772311));
    public static readonly Symbol Name503 = FromText(EmbeddedStrings.GetString(-1351772260));
    public static readonly Symbol Name504 = FromText(EmbeddedStrings.GetString(-1351772272));
    public static readonly Symbol Name505 = FromText(EmbeddedStrings.GetString(-1351772284));
    public static readonly Symbol Name506 = FromText(EmbeddedStrings.GetString(-1351772236));
    public static readonly Symbol Name507 = FromText(EmbeddedStrings.GetString(-1351772251));
    public static readonly Symbol Name508 = FromText(EmbeddedStrings.GetString(-1351772203));
    public static readonly Symbol Name509 = FromText(EmbeddedStrings.GetString(-1351772161));
    public static readonly Symbol Name510 = FromText(EmbeddedStrings.GetString(-1351772184));
    public static readonly Symbol Name511 = FromText(EmbeddedStrings.GetString(-1351772648));
    public static readonly Symbol Name512 = FromText(EmbeddedStrings.GetString(-1351772657));
    public static readonly Symbol Name513 = FromText(EmbeddedStrings.GetString(-1351772610));
    public static readonly Symbol Name514 = FromText(EmbeddedStrings.GetString(-1351772617));
    public static readonly Symbol Name515 = FromText(EmbeddedStrings.GetString(-1352109639));
    public static readonly Symbol Name516 = FromText(EmbeddedStrings.GetString(-1351772581));
    public static readonly Symbol Name517 = FromText(EmbeddedStrings.GetString(-1351772597));
    public static readonly Symbol Name518 = FromText(EmbeddedStrings.GetString(-1351964555));
    public static readonly Symbol Name519 = FromText(EmbeddedStrings.GetString(-1351772546));
    public static readonly Symbol Name520 = FromText(EmbeddedStrings.GetString(-1351772556));
    public static readonly Symbol Name521 = FromText(EmbeddedStrings.GetString(-1351998219));
    public static readonly Symbol Name522 = FromText(EmbeddedStrings.GetString(-1351772574));
    public static readonly Symbol Name523 = FromText(EmbeddedStrings.GetString(-1351772536));
    public static readonly Symbol Name524 = FromText(EmbeddedStrings.GetString(-1351772543));
    public static readonly Symbol Name525 = FromText(EmbeddedStrings.GetString(-1351772489));
    public static readonly Symbol Name526 = FromText(EmbeddedStrings.GetString(-1351772505));
    public static readonly Symbol Name527 = FromText(EmbeddedStrings.GetString(-1351772454));
    public static readonly Symbol Name528 = FromText(EmbeddedStrings.GetString(-1351772462));
    public static readonly Symbol Name529 = FromText(EmbeddedStrings.GetString(-1351772472));
    public static readonly Symbol Name530 = FromText(EmbeddedStrings.GetString(-1351772417));
    public static readonly Symbol Name531 = FromText(EmbeddedStrings.GetString(-1351772432));
    public static readonly Symbol Name532 = FromText(EmbeddedStrings.GetString(-1351772439));
    public static readonly Symbol Name533 = FromText(EmbeddedStrings.GetString(-1351773921));
    public static readonly Symbol Name534 = FromText(EmbeddedStrings.GetString(-1351773934));
    public static readonly Symbol Name535 = FromText(EmbeddedStrings.GetString(-1351773943));
    public static readonly Symbol Name536 = FromText(EmbeddedStrings.GetString(-1351773900));
    public static readonly Symbol Name537 = FromText(EmbeddedStrings.GetString(-1351773909));
    public static readonly Symbol Name538 = FromText(EmbeddedStrings.GetString(-1351773857));
    public static readonly Symbol Name539 = FromText(EmbeddedStrings.GetString(-1351773868));
    public static readonly Symbol Name540 = FromText(EmbeddedStrings.GetString(-1351773878));
    public static readonly Symbol Name541 = FromText(EmbeddedStrings.GetString(-1351773830));
    public static readonly Symbol Name542 = FromText(EmbeddedStrings.GetString(-1351773837));
    public static readonly Symbol Name543 = FromText(EmbeddedStrings.GetString(-1352108126));
    public static readonly Symbol Name544 = FromText(EmbeddedStrings.GetString(-1351773848));
    public static readonly Symbol Name545 = FromText(EmbeddedStrings.GetString(-1351773799));
    public static readonly Symbol Name546 = FromText(EmbeddedStrings.GetString(-1351773815));
    public static readonly Symbol Name547 = FromText(EmbeddedStrings.GetString(-1351773767));
    public static readonly Symbol Name548 = FromText(EmbeddedStrings.GetString(-1351773784));
    public static readonly Symbol Name549 = FromText(EmbeddedStrings.GetString(-1351773730));
    public static readonly Symbol Name550 = FromText(EmbeddedStrings.GetString(-1351773740));
    public static readonly Symbol Name551 = FromText(EmbeddedStrings.GetString(-1351773750));
    public static readonly Symbol Name552 = FromText(EmbeddedStrings.GetString(-1351773757));
    public static readonly Symbol Name553 = FromText(EmbeddedStrings.GetString(-1351773705));
    public static readonly Symbol Name554 = FromText(EmbeddedStrings.GetString(-1351773719));
    public static readonly Symbol Name555 = FromText(EmbeddedStrings.GetString(-1351774184));
    public static readonly Symbol Name556 = FromText(EmbeddedStrings.GetString(-1351774197));
    public static readonly Symbol Name557 = FromText(EmbeddedStrings.GetString(-1351774155));
    public static readonly Symbol Name558 = FromText(EmbeddedStrings.GetString(-1351774123));
    public static readonly Symbol Name559 = FromText(EmbeddedStrings.GetString(-1351774144));
    public static readonly Symbol Name560 = FromText(EmbeddedStrings.GetString(-1351774100));
    public static readonly Symbol Name561 = FromText(EmbeddedStrings.GetString(-1351774111));
    public static readonly Symbol Name562 = FromText(EmbeddedStrings.GetString(-1351774061));
    public static readonly Symbol Name563 = FromText(EmbeddedStrings.GetString(-1352028883));
    public static readonly Symbol Name564 = FromText(EmbeddedStrings.GetString(-1351774079));
    public static readonly Symbol Name565 = FromText(EmbeddedStrings.GetString(-1351774026));
    public static readonly Symbol Name566 = FromText(EmbeddedStrings.GetString(-1351774040));
    public static readonly Symbol Name567 = FromText(EmbeddedStrings.GetString(-1351773985));
    public static readonly Symbol Name568 = FromText(EmbeddedStrings.GetString(-1351774003));
    public static readonly Symbol Name569 = FromText(EmbeddedStrings.GetString(-1351773958));
    public static readonly Symbol Name570 = FromText(EmbeddedStrings.GetString(-1351773973));
    public static readonly Symbol Name571 = FromText(EmbeddedStrings.GetString(-1351773414));
    public static readonly Symbol Name572 = FromText(EmbeddedStrings.GetString(-1351921828));
    public static readonly Symbol Name573 = FromText(EmbeddedStrings.GetString(-1351773428));
    public static readonly Symbol Name574 = FromText(EmbeddedStrings.GetString(-1351773379));
    public static readonly Symbol Name575 = FromText(EmbeddedStrings.GetString(-1351773395));
    public static readonly Symbol Name576 = FromText(EmbeddedStrings.GetString(-1351773346));
    public static readonly Symbol Name577 = FromText(EmbeddedStrings.GetString(-1351773362));
    public static readonly Symbol Name578 = FromText(EmbeddedStrings.GetString(-1351773373));
    /// <summary>
    /// Name591 through Name596 read the same six lookup ids as the internal fields Name901 through
    /// Name906. Both runs are built with FromText, so, given identical lookup results, each pair
    /// holds equal slash-prefixed names as separate instances.
    /// </summary>
    public static readonly Symbol Name579 = FromText(EmbeddedStrings.GetString(-1351773324));
    public static readonly Symbol Name580 = FromText(EmbeddedStrings.GetString(-1351773339));
    public static readonly Symbol Name581 = FromText(EmbeddedStrings.GetString(-1351952398));
    public static readonly Symbol Name582 = FromText(EmbeddedStrings.GetString(-1351773299));
    public static readonly Symbol Name583 = FromText(EmbeddedStrings.GetString(-1351773312));
    public static readonly Symbol Name584 = FromText(EmbeddedStrings.GetString(-1351773262));
    public static readonly Symbol Name585 = FromText(EmbeddedStrings.GetString(-1351773280));
    public static readonly Symbol Name586 = FromText(EmbeddedStrings.GetString(-1351773228));
    public static readonly Symbol Name587 = FromText(EmbeddedStrings.GetString(-1351773243));
    public static readonly Symbol Name588 = FromText(EmbeddedStrings.GetString(-1351773191));
    public static readonly Symbol Name589 = FromText(EmbeddedStrings.GetString(-1351773207));
    public static readonly Symbol Name590 = FromText(EmbeddedStrings.GetString(-1351773666));
    public static readonly Symbol Name591 = FromText(EmbeddedStrings.GetString(-1351757194));
    public static readonly Symbol Name592 = FromText(EmbeddedStrings.GetString(-1351760086));
    public static readonly Symbol Name593 = FromText(EmbeddedStrings.GetString(-1351760096));
    public static readonly Symbol Name594 = FromText(EmbeddedStrings.GetString(-1351760042));
    public static readonly Symbol Name595 = FromText(EmbeddedStrings.GetString(-1351760052));
    public static readonly Symbol Name596 = FromText(EmbeddedStrings.GetString(-1351760062));
    public static readonly Symbol Name597 = FromText(EmbeddedStrings.GetString(-1351773676));
    public static readonly Symbol Name598 = FromText(EmbeddedStrings.GetString(-1351773695));
    public static readonly Symbol Name599 = FromText(EmbeddedStrings.GetString(-1351982234));
    public static readonly Symbol Name600 = FromText(EmbeddedStrings.GetString(-1351773642));
    public static readonly Symbol Name601 = FromText(EmbeddedStrings.GetString(-1351773602));
    public static readonly Symbol Name602 = FromText(EmbeddedStrings.GetString(-1351773618));
    public static readonly Symbol Name603 = FromText(EmbeddedStrings.GetString(-1351773627));
    public static readonly Symbol Name604 = FromText(EmbeddedStrings.GetString(-1351773574));
    public static readonly Symbol Name605 = FromText(EmbeddedStrings.GetString(-1351773588));
    public static readonly Symbol Name606 = FromText(EmbeddedStrings.GetString(-1351773537));
    public static readonly Symbol Name607 = FromText(EmbeddedStrings.GetString(-1351773549));
    public static readonly Symbol Name608 = FromText(EmbeddedStrings.GetString(-1352095726));
    public static readonly Symbol Name609 = FromText(EmbeddedStrings.GetString(-1351773566));
    public static readonly Symbol Name610 = FromText(EmbeddedStrings.GetString(-1351773518));
    public static readonly Symbol Name611 = FromText(EmbeddedStrings.GetString(-1351773533));
    public static readonly Symbol Name612 = FromText(EmbeddedStrings.GetString(-1351773485));
    public static readonly Symbol Name613 = FromText(EmbeddedStrings.GetString(-1351773498));
    public static readonly Symbol Name614 = FromText(EmbeddedStrings.GetString(-1351773447));
    public static readonly Symbol Name615 = FromText(EmbeddedStrings.GetString(-1351773465));
    public static readonly Symbol Name616 = FromText(EmbeddedStrings.GetString(-1351770853));
    public static readonly Symbol Name617 = FromText(EmbeddedStrings.GetString(-1351770869));
    public static readonly Symbol Name618 = FromText(EmbeddedStrings.GetString(-1351770821));
    public static readonly Symbol Name619 = FromText(EmbeddedStrings.GetString(-1351770839));
    public static readonly Symbol Name620 = FromText(EmbeddedStrings.GetString(-1351770798));
    public static readonly Symbol Name621 = FromText(EmbeddedStrings.GetString(-1351770815));
    public static readonly Symbol Name622 = FromText(EmbeddedStrings.GetString(-1351770770));
    public static readonly Symbol Name623 = FromText(EmbeddedStrings.GetString(-1351770784));
    /// <summary>
    /// Name910 reads this lookup id but builds a plain name through the codec and FromBytes. Equals
    /// between the two is false whatever their bytes, because their IsRoot values differ.
    /// </summary>
    public static readonly Symbol Name624 = FromText(EmbeddedStrings.GetString(-1351963473));
    public static readonly Symbol Name625 = FromText(EmbeddedStrings.GetString(-1351770734));
    public static readonly Symbol Name626 = FromText(EmbeddedStrings.GetString(-1351770695));
    public static readonly Symbol Name627 = FromText(EmbeddedStrings.GetString(-1351770714));
    public static readonly Symbol Name628 = FromText(EmbeddedStrings.GetString(-1351770665));
    public static readonly Symbol Name629 = FromText(EmbeddedStrings.GetString(-1351770676));
    public static readonly Symbol Name630 = FromText(EmbeddedStrings.GetString(-1351911805));
    public static readonly Symbol Name631 = FromText(EmbeddedStrings.GetString(-1351770626));
    public static readonly Symbol Name632 = FromText(EmbeddedStrings.GetString(-1351760068));
    public static readonly Symbol Name633 = FromText(EmbeddedStrings.GetString(-1351964486));
    public static readonly Symbol Name634 = FromText(EmbeddedStrings.GetString(-1351770633));
    public static readonly Symbol Name635 = FromText(EmbeddedStrings.GetString(-1351896803));
    public static readonly Symbol Name636 = FromText(EmbeddedStrings.GetString(-1351975200));
    public static readonly Symbol Name637 = FromText(EmbeddedStrings.GetString(-1351770652));
    public static readonly Symbol Name638 = FromText(EmbeddedStrings.GetString(-1352032183));
    public static readonly Symbol Name639 = FromText(EmbeddedStrings.GetString(-1351771110));
    public static readonly Symbol Name640 = FromText(EmbeddedStrings.GetString(-1351771120));
    public static readonly Symbol Name641 = FromText(EmbeddedStrings.GetString(-1351771127));
    public static readonly Symbol Name642 = FromText(EmbeddedStrings.GetString(-1351771080));
    public static readonly Symbol Name643 = FromText(EmbeddedStrings.GetString(-1351771087));
    public static readonly Symbol Name644 = FromText(EmbeddedStrings.GetString(-1351771044));
    public static readonly Symbol Name645 = FromText(EmbeddedStrings.GetString(-1351771051));
    public static readonly Symbol Name646 = FromText(EmbeddedStrings.GetString(-1351771066));
    public static readonly Symbol Name647 = FromText(EmbeddedStrings.GetString(-1351771017));
    public static readonly Symbol Name648 = FromText(EmbeddedStrings.GetString(-1351771030));
    public static readonly Symbol Name649 = FromText(EmbeddedStrings.GetString(-1351770977));
    public static readonly Symbol Name650 = FromText(EmbeddedStrings.GetString(-1351770993));
    public static readonly Symbol Name651 = FromText(EmbeddedStrings.GetString(-1351770945));
    public static readonly Symbol Name652 = FromText(EmbeddedStrings.GetString(-1351770962));
    public static readonly Symbol Name653 = FromText(EmbeddedStrings.GetString(-1351770915));
    public static readonly Symbol Name654 = FromText(EmbeddedStrings.GetString(-1351770944));
    public static readonly Symbol Name655 = FromText(EmbeddedStrings.GetString(-1351770896));
    public static readonly Symbol Name656 = FromText(EmbeddedStrings.GetString(-1351770911));
    public static readonly Symbol Name657 = FromText(EmbeddedStrings.GetString(-1351770350));
    public static readonly Symbol Name658 = FromText(EmbeddedStrings.GetString(-1351770366));
    public static readonly Symbol Name659 = FromText(EmbeddedStrings.GetString(-1351770313));
    public static readonly Symbol Name660 = FromText(EmbeddedStrings.GetString(-1351770331));
    public static readonly Symbol Name661 = FromText(EmbeddedStrings.GetString(-1351770288));
    public static readonly Symbol Name662 = FromText(EmbeddedStrings.GetString(-1351748882));
    public static readonly Symbol Name663 = FromText(EmbeddedStrings.GetString(-1351770304));
    public static readonly Symbol Name664 = FromText(EmbeddedStrings.GetString(-1351770254));
    public static readonly Symbol Name665 = FromText(EmbeddedStrings.GetString(-1351770211));
    public static readonly Symbol Name666 = FromText(EmbeddedStrings.GetString(-1351770221));
    public static readonly Symbol Name667 = FromText(EmbeddedStrings.GetString(-1351755256));
    public static readonly Symbol Name668 = FromText(EmbeddedStrings.GetString(-1351770231));
    public static readonly Symbol Name669 = FromText(EmbeddedStrings.GetString(-1352006503));
    public static readonly Symbol Name670 = FromText(EmbeddedStrings.GetString(-1351770178));
    public static readonly Symbol Name671 = FromText(EmbeddedStrings.GetString(-1351770194));
    public static readonly Symbol Name672 = FromText(EmbeddedStrings.GetString(-1351770151));
    public static readonly Symbol Name673 = FromText(EmbeddedStrings.GetString(-1351755211));
    public static readonly Symbol Name674 = FromText(EmbeddedStrings.GetString(-1351770163));
    public static readonly Symbol Name675 = FromText(EmbeddedStrings.GetString(-1351770174));
    public static readonly Symbol Name676 = FromText(EmbeddedStrings.GetString(-1351770124));
    public static readonly Symbol Name677 = FromText(EmbeddedStrings.GetString(-1351770140));
    public static readonly Symbol Name678 = FromText(EmbeddedStrings.GetString(-1351770603));
    public static readonly Symbol Name679 = FromText(EmbeddedStrings.GetString(-1351770616));
    public static readonly Symbol Name680 = FromText(EmbeddedStrings.GetString(-1351985492));
    public static readonly Symbol Name681 = FromText(EmbeddedStrings.GetString(-1351770563));
    public static readonly Symbol Name682 = FromText(EmbeddedStrings.GetString(-1351770576));
    public static readonly Symbol Name683 = FromText(EmbeddedStrings.GetString(-1351770590));
    public static readonly Symbol Name684 = FromText(EmbeddedStrings.GetString(-1351770533));
    public static readonly Symbol Name685 = FromText(EmbeddedStrings.GetString(-1351770544));
    public static readonly Symbol Name686 = FromText(EmbeddedStrings.GetString(-1351770553));
    public static readonly Symbol Name687 = FromText(EmbeddedStrings.GetString(-1351770505));
    public static readonly Symbol Name688 = FromText(EmbeddedStrings.GetString(-1351770526));
    public static readonly Symbol Name689 = FromText(EmbeddedStrings.GetString(-1351770484));
    public static readonly Symbol Name690 = FromText(EmbeddedStrings.GetString(-1351912625));
    public static readonly Symbol Name691 = FromText(EmbeddedStrings.GetString(-1352122078));
    public static readonly Symbol Name692 = FromText(EmbeddedStrings.GetString(-1351770491));
    public static readonly Symbol Name693 = FromText(EmbeddedStrings.GetString(-1352108669));
    public static readonly Symbol Name694 = FromText(EmbeddedStrings.GetString(-1351770438));
    public static readonly Symbol Name695 = FromText(EmbeddedStrings.GetString(-1351770449));
    public static readonly Symbol Name696 = FromText(EmbeddedStrings.GetString(-1351770461));
    public static readonly Symbol Name697 = FromText(EmbeddedStrings.GetString(-1351770412));
    public static readonly Symbol Name698 = FromText(EmbeddedStrings.GetString(-1351770419));
    public static readonly Symbol Name699 = FromText(EmbeddedStrings.GetString(-1351770375));
    public static readonly Symbol Name700 = FromText(EmbeddedStrings.GetString(-1351770388));
    public static readonly Symbol Name701 = FromText(EmbeddedStrings.GetString(-1351771875));
    public static readonly Symbol Name702 = FromText(EmbeddedStrings.GetString(-1351771904));
    public static readonly Symbol Name703 = FromText(EmbeddedStrings.GetString(-1351771859));
    public static readonly Symbol Name704 = FromText(EmbeddedStrings.GetString(-1351951809));
    public static readonly Symbol Name705 = FromText(EmbeddedStrings.GetString(-1351771809));
    public static readonly Symbol Name706 = FromText(EmbeddedStrings.GetString(-1351771827));
    public static readonly Symbol Name707 = FromText(EmbeddedStrings.GetString(-1352005097));
    public static readonly Symbol Name708 = FromText(EmbeddedStrings.GetString(-1351888915));
    public static readonly Symbol Name709 = FromText(EmbeddedStrings.GetString(-1351771780));
    public static readonly Symbol Name710 = FromText(EmbeddedStrings.GetString(-1351771790));
    public static readonly Symbol Name711 = FromText(EmbeddedStrings.GetString(-1351771807));
    public static readonly Symbol Name712 = FromText(EmbeddedStrings.GetString(-1351771760));
    public static readonly Symbol Name713 = FromText(EmbeddedStrings.GetString(-1351771771));
    public static readonly Symbol Name714 = FromText(EmbeddedStrings.GetString(-1351771722));
    public static readonly Symbol Name715 = FromText(EmbeddedStrings.GetString(-1351771736));
    public static readonly Symbol Name716 = FromText(EmbeddedStrings.GetString(-1351771687));
    public static readonly Symbol Name717 = FromText(EmbeddedStrings.GetString(-1351771700));
    public static readonly Symbol Name718 = FromText(EmbeddedStrings.GetString(-1351771712));
    public static readonly Symbol Name719 = FromText(EmbeddedStrings.GetString(-1351771655));
    public static readonly Symbol Name720 = FromText(EmbeddedStrings.GetString(-1351771667));
    public static readonly Symbol Name721 = FromText(EmbeddedStrings.GetString(-1351772133));
    public static readonly Symbol Name722 = FromText(EmbeddedStrings.GetString(-1351772149));
    public static readonly Symbol Name723 = FromText(EmbeddedStrings.GetString(-1351746027));
    public static readonly Symbol Name724 = FromText(EmbeddedStrings.GetString(-1351772098));
    public static readonly Symbol Name725 = FromText(EmbeddedStrings.GetString(-1351772107));
    public static readonly Symbol Name726 = FromText(EmbeddedStrings.GetString(-1351772119));
    public static readonly Symbol Name727 = FromText(EmbeddedStrings.GetString(-1351951864));
    public static readonly Symbol Name728 = FromText(EmbeddedStrings.GetString(-1351772070));
    public static readonly Symbol Name729 = FromText(EmbeddedStrings.GetString(-1351772088));
    public static readonly Symbol Name730 = FromText(EmbeddedStrings.GetString(-1351772039));
    public static readonly Symbol Name731 = FromText(EmbeddedStrings.GetString(-1351745889));
    public static readonly Symbol Name732 = FromText(EmbeddedStrings.GetString(-1351772051));
    public static readonly Symbol Name733 = FromText(EmbeddedStrings.GetString(-1351772004));
    public static readonly Symbol Name734 = FromText(EmbeddedStrings.GetString(-1351772011));
    public static readonly Symbol Name735 = FromText(EmbeddedStrings.GetString(-1351772023));
    public static readonly Symbol Name736 = FromText(EmbeddedStrings.GetString(-1351771978));
    public static readonly Symbol Name737 = FromText(EmbeddedStrings.GetString(-1351771998));
    public static readonly Symbol Name738 = FromText(EmbeddedStrings.GetString(-1351771947));
    public static readonly Symbol Name739 = FromText(EmbeddedStrings.GetString(-1351771908));
    public static readonly Symbol Name740 = FromText(EmbeddedStrings.GetString(-1351771920));
    public static readonly Symbol Name741 = FromText(EmbeddedStrings.GetString(-1351771362));
    public static readonly Symbol Name742 = FromText(EmbeddedStrings.GetString(-1351771374));
    public static readonly Symbol Name743 = FromText(EmbeddedStrings.GetString(-1351749990));
    public static readonly Symbol Name744 = FromText(EmbeddedStrings.GetString(-1351771389));
    public static readonly Symbol Name745 = FromText(EmbeddedStrings.GetString(-1351771337));
    public static readonly Symbol Name746 = FromText(EmbeddedStrings.GetString(-1351771349));
    public static readonly Symbol Name747 = FromText(EmbeddedStrings.GetString(-1351771298));
    public static readonly Symbol Name748 = FromText(EmbeddedStrings.GetString(-1351771308));
    public static readonly Symbol Name749 = FromText(EmbeddedStrings.GetString(-1351771317));
    public static readonly Symbol Name750 = FromText(EmbeddedStrings.GetString(-1351771266));
    public static readonly Symbol Name751 = FromText(EmbeddedStrings.GetString(-1351964212));
    public static readonly Symbol Name752 = FromText(EmbeddedStrings.GetString(-1351771282));
    public static readonly Symbol Name753 = FromText(EmbeddedStrings.GetString(-1351771233));
    public static readonly Symbol Name754 = FromText(EmbeddedStrings.GetString(-1351771254));
    public static readonly Symbol Name755 = FromText(EmbeddedStrings.GetString(-1351771210));
    public static readonly Symbol Name756 = FromText(EmbeddedStrings.GetString(-1351924205));
    public static readonly Symbol Name757 = FromText(EmbeddedStrings.GetString(-1351771229));
    public static readonly Symbol Name758 = FromText(EmbeddedStrings.GetString(-1351771175));
    public static readonly Symbol Name759 = FromText(EmbeddedStrings.GetString(-1351771191));
    public static readonly Symbol Name760 = FromText(EmbeddedStrings.GetString(-1351771140));
    public static readonly Symbol Name761 = FromText(EmbeddedStrings.GetString(-1351771154));
    public static readonly Symbol Name762 = FromText(EmbeddedStrings.GetString(-1351771617));
    public static readonly Symbol Name763 = FromText(EmbeddedStrings.GetString(-1351771631));
    public static readonly Symbol Name764 = FromText(EmbeddedStrings.GetString(-1351771648));
    public static readonly Symbol Name765 = FromText(EmbeddedStrings.GetString(-1351771599));
    public static readonly Symbol Name766 = FromText(EmbeddedStrings.GetString(-1351771610));
    public static readonly Symbol Name767 = FromText(EmbeddedStrings.GetString(-1351906285));
    public static readonly Symbol Name768 = FromText(EmbeddedStrings.GetString(-1351771553));
    public static readonly Symbol Name769 = FromText(EmbeddedStrings.GetString(-1352067171));
    public static readonly Symbol Name770 = FromText(EmbeddedStrings.GetString(-1351771571));
    public static readonly Symbol Name771 = FromText(EmbeddedStrings.GetString(-1351771581));
    public static readonly Symbol Name772 = FromText(EmbeddedStrings.GetString(-1351771538));
    public static readonly Symbol Name773 = FromText(EmbeddedStrings.GetString(-1351771545));
    public static readonly Symbol Name774 = FromText(EmbeddedStrings.GetString(-1351771493));
    public static readonly Symbol Name775 = FromText(EmbeddedStrings.GetString(-1351771506));
    public static readonly Symbol Name776 = FromText(EmbeddedStrings.GetString(-1351771518));
    public static readonly Symbol Name777 = FromText(EmbeddedStrings.GetString(-1351771461));
    public static readonly Symbol Name778 = FromText(EmbeddedStrings.GetString(-1351756764));
    public static readonly Symbol Name779 = FromText(EmbeddedStrings.GetString(-1351771477));
    public static readonly Symbol Name780 = FromText(EmbeddedStrings.GetString(-1351771429));
    public static readonly Symbol Name781 = FromText(EmbeddedStrings.GetString(-1351771455));
    public static readonly Symbol Name782 = FromText(EmbeddedStrings.GetString(-1351771421));
    public static readonly Symbol Name783 = FromText(EmbeddedStrings.GetString(-1351777016));
    public static readonly Symbol Name784 = FromText(EmbeddedStrings.GetString(-1351776967));
    public static readonly Symbol Name785 = FromText(EmbeddedStrings.GetString(-1351776982));
    public static readonly Symbol Name786 = FromText(EmbeddedStrings.GetString(-1351776989));
    public static readonly Symbol Name787 = FromText(EmbeddedStrings.GetString(-1351776937));
    public static readonly Symbol Name788 = FromText(EmbeddedStrings.GetString(-1351776948));
    public static readonly Symbol Name789 = FromText(EmbeddedStrings.GetString(-1351776960));
    public static readonly Symbol Name790 = FromText(EmbeddedStrings.GetString(-1351776908));
    public static readonly Symbol Name791 = FromText(EmbeddedStrings.GetString(-1351776915));
    public static readonly Symbol Name792 = FromText(EmbeddedStrings.GetString(-1351964570));
    public static readonly Symbol Name793 = FromText(EmbeddedStrings.GetString(-1351776870));
    public static readonly Symbol Name794 = FromText(EmbeddedStrings.GetString(-1351776883));
    public static readonly Symbol Name795 = FromText(EmbeddedStrings.GetString(-1351776833));
    public static readonly Symbol Name796 = FromText(EmbeddedStrings.GetString(-1351776844));
    public static readonly Symbol Name797 = FromText(EmbeddedStrings.GetString(-1351776851));
    public static readonly Symbol Name798 = FromText(EmbeddedStrings.GetString(-1351776861));
    public static readonly Symbol Name799 = FromText(EmbeddedStrings.GetString(-1351776810));
    public static readonly Symbol Name800 = FromText(EmbeddedStrings.GetString(-1351776817));
    public static readonly Symbol Name801 = FromText(EmbeddedStrings.GetString(-1351776832));
    public static readonly Symbol Name802 = FromText(EmbeddedStrings.GetString(-1351776778));
    /// <summary>
    /// The internal Name919 reads the same id through FromBytes. It is a plain name, so it never
    /// equals this slash-prefixed one.
    /// </summary>
    public static readonly Symbol Name803 = FromText(EmbeddedStrings.GetString(-1351776794));
    public static readonly Symbol Name804 = FromText(EmbeddedStrings.GetString(-1351777258));
    public static readonly Symbol Name805 = FromText(EmbeddedStrings.GetString(-1351777265));
    public static readonly Symbol Name806 = FromText(EmbeddedStrings.GetString(-1351777275));
    public static readonly Symbol Name807 = FromText(EmbeddedStrings.GetString(-1351777223));
    public static readonly Symbol Name808 = FromText(EmbeddedStrings.GetString(-1351777245));
    public static readonly Symbol Name809 = FromText(EmbeddedStrings.GetString(-1351777203));
    public static readonly Symbol Name810 = FromText(EmbeddedStrings.GetString(-1351777160));
    public static readonly Symbol Name811 = FromText(EmbeddedStrings.GetString(-1351777174));
    public static readonly Symbol Name812 = FromText(EmbeddedStrings.GetString(-1351777124));
    public static readonly Symbol Name813 = FromText(EmbeddedStrings.GetString(-1351777142));
    public static readonly Symbol Name814 = FromText(EmbeddedStrings.GetString(-1351777093));
    public static readonly Symbol Name815 = FromText(EmbeddedStrings.GetString(-1352035337));
    public static readonly Symbol Name816 = FromText(EmbeddedStrings.GetString(-1351777106));
    public static readonly Symbol Name817 = FromText(EmbeddedStrings.GetString(-1351777119));
    public static readonly Symbol Name818 = FromText(EmbeddedStrings.GetString(-1351777066));
    public static readonly Symbol Name819 = FromText(EmbeddedStrings.GetString(-1351777086));
    public static readonly Symbol Name820 = FromText(EmbeddedStrings.GetString(-1351777041));
    public static readonly Symbol Name821 = FromText(EmbeddedStrings.GetString(-1351776483));
    public static readonly Symbol Name822 = FromText(EmbeddedStrings.GetString(-1351749312));
    public static readonly Symbol Name823 = FromText(EmbeddedStrings.GetString(-1351981993));
    public static readonly Symbol Name824 = FromText(EmbeddedStrings.GetString(-1351776504));
    public static readonly Symbol Name825 = FromText(EmbeddedStrings.GetString(-1351776452));
    public static readonly Symbol Name826 = FromText(EmbeddedStrings.GetString(-1351776464));
    public static readonly Symbol Name827 = FromText(EmbeddedStrings.GetString(-1352122070));
    public static readonly Symbol Name828 = FromText(EmbeddedStrings.GetString(-1351776476));
    public static readonly Symbol Name829 = FromText(EmbeddedStrings.GetString(-1351776422));
    public static readonly Symbol Name830 = FromText(EmbeddedStrings.GetString(-1351776432));
    public static readonly Symbol Name831 = FromText(EmbeddedStrings.GetString(-1351776441));
    public static readonly Symbol Name832 = FromText(EmbeddedStrings.GetString(-1351776388));
    public static readonly Symbol Name833 = FromText(EmbeddedStrings.GetString(-1351776395));
    public static readonly Symbol Name834 = FromText(EmbeddedStrings.GetString(-1351776411));
    public static readonly Symbol Name835 = FromText(EmbeddedStrings.GetString(-1351776360));
    public static readonly Symbol Name836 = FromText(EmbeddedStrings.GetString(-1351776376));
    public static readonly Symbol Name837 = FromText(EmbeddedStrings.GetString(-1351776330));
    public static readonly Symbol Name838 = FromText(EmbeddedStrings.GetString(-1351776345));
    public static readonly Symbol Name839 = FromText(EmbeddedStrings.GetString(-1351776300));
    public static readonly Symbol Name840 = FromText(EmbeddedStrings.GetString(-1351776310));
    public static readonly Symbol Name841 = FromText(EmbeddedStrings.GetString(-1351776320));
    public static readonly Symbol Name842 = FromText(EmbeddedStrings.GetString(-1351776265));
    public static readonly Symbol Name843 = FromText(EmbeddedStrings.GetString(-1351776277));
    public static readonly Symbol Name844 = FromText(EmbeddedStrings.GetString(-1351776748));
    public static readonly Symbol Name845 = FromText(EmbeddedStrings.GetString(-1351776767));
    public static readonly Symbol Name846 = FromText(EmbeddedStrings.GetString(-1351776717));
    public static readonly Symbol Name847 = FromText(EmbeddedStrings.GetString(-1351776729));
    public static readonly Symbol Name848 = FromText(EmbeddedStrings.GetString(-1351776683));
    public static readonly Symbol Name849 = FromText(EmbeddedStrings.GetString(-1351776699));
    public static readonly Symbol Name850 = FromText(EmbeddedStrings.GetString(-1351776648));
    public static readonly Symbol Name851 = FromText(EmbeddedStrings.GetString(-1351776667));
    public static readonly Symbol Name852 = FromText(EmbeddedStrings.GetString(-1351974104));
    public static readonly Symbol Name853 = FromText(EmbeddedStrings.GetString(-1351776620));
    public static readonly Symbol Name854 = FromText(EmbeddedStrings.GetString(-1351776627));
    public static readonly Symbol Name855 = FromText(EmbeddedStrings.GetString(-1351776638));
    public static readonly Symbol Name856 = FromText(EmbeddedStrings.GetString(-1351776588));
    public static readonly Symbol Name857 = FromText(EmbeddedStrings.GetString(-1351776601));
    public static readonly Symbol Name858 = FromText(EmbeddedStrings.GetString(-1351776560));
    public static readonly Symbol Name859 = FromText(EmbeddedStrings.GetString(-1351776569));
    public static readonly Symbol Name860 = FromText(EmbeddedStrings.GetString(-1351776522));
    public static readonly Symbol Name861 = FromText(EmbeddedStrings.GetString(-1351778018));
    public static readonly Symbol Name862 = FromText(EmbeddedStrings.GetString(-1351778031));
    public static readonly Symbol Name863 = FromText(EmbeddedStrings.GetString(-1351778047));
    public static readonly Symbol Name864 = FromText(EmbeddedStrings.GetString(-1351778004));
    public static readonly Symbol Name865 = FromText(EmbeddedStrings.GetString(-1351777953));
    public static readonly Symbol Name866 = FromText(EmbeddedStrings.GetString(-1351777968));
    public static readonly Symbol Name867 = FromText(EmbeddedStrings.GetString(-1351777975));
    public static readonly Symbol Name868 = FromText(EmbeddedStrings.GetString(-1351760776));
    public static readonly Symbol Name869 = FromText(EmbeddedStrings.GetString(-1351777921));
    public static readonly Symbol Name870 = FromText(EmbeddedStrings.GetString(-1351777932));
    public static readonly Symbol Name871 = FromText(EmbeddedStrings.GetString(-1351777946));
    public static readonly Symbol Name872 = FromText(EmbeddedStrings.GetString(-1351777898));
    public static readonly Symbol Name873 = FromText(EmbeddedStrings.GetString(-1352105543));
    public static readonly Symbol Name874 = FromText(EmbeddedStrings.GetString(-1351777905));
    public static readonly Symbol Name875 = FromText(EmbeddedStrings.GetString(-1351777917));
    public static readonly Symbol Name876 = FromText(EmbeddedStrings.GetString(-1351777868));
    public static readonly Symbol Name877 = FromText(EmbeddedStrings.GetString(-1351777879));
    public static readonly Symbol Name878 = FromText(EmbeddedStrings.GetString(-1351777825));
    public static readonly Symbol Name879 = FromText(EmbeddedStrings.GetString(-1351777847));
    public static readonly Symbol Name880 = FromText(EmbeddedStrings.GetString(-1351777801));
    public static readonly Symbol Name881 = FromText(EmbeddedStrings.GetString(-1351777812));
    public static readonly Symbol Name882 = FromText(EmbeddedStrings.GetString(-1351777819));
    public static readonly Symbol Name883 = FromText(EmbeddedStrings.GetString(-1351954062));
    public static readonly Symbol Name884 = FromText(EmbeddedStrings.GetString(-1351778278));
    public static readonly Symbol Name885 = FromText(EmbeddedStrings.GetString(-1351778292));
    /// <summary>
    /// This is the last public predefined name. The fields that follow have internal visibility and
    /// cannot be reached outside this assembly.
    /// </summary>
    public static readonly Symbol Name886 = FromText(EmbeddedStrings.GetString(-1352031827));
    /// <summary>
    /// Internal from here on. Name899 through Name907 still use FromText and so produce
    /// slash-prefixed names, like the public block above.
    /// </summary>
    public static readonly Symbol Name887 = FromText(EmbeddedStrings.GetString(-1351778302));
    public static readonly Symbol Name888 = FromText(EmbeddedStrings.GetString(-1351746918));
    /// <summary>
    /// Name901 through Name906 repeat the lookup ids of Name591 through Name596 and use the same
    /// factory, so each of them equals its public counterpart through Equals.
    /// </summary>
    public static readonly Symbol Name889 = FromText(EmbeddedStrings.GetString(-1351778252));
    public static readonly Symbol Name890 = FromText(EmbeddedStrings.GetString(-1351778261));
    public static readonly Symbol Name891 = FromText(EmbeddedStrings.GetString(-1351778211));
    public static readonly Symbol Name892 = FromText(EmbeddedStrings.GetString(-1351778223));
    public static readonly Symbol Name893 = FromText(EmbeddedStrings.GetString(-1351778233));
    public static readonly Symbol Name894 = FromText(EmbeddedStrings.GetString(-1351778181));
    public static readonly Symbol Name895 = FromText(EmbeddedStrings.GetString(-1351905849));
    /// <summary>
    /// From here to the end of the list, each field takes a different path. The looked-up text goes
    /// through the ICodec view of the object returned by CMapType.C(), and the resulting bytes are
    /// wrapped by FromBytes as a plain name. These names get no byte 47 in Visit and no prefix in
    /// ToString. Their bytes come from the codec, not from UTF-8, so matching text does not imply
    /// matching bytes with a FromText field.
    /// </summary>
    public static readonly Symbol Name896 = FromText(EmbeddedStrings.GetString(-1351778191));
    public static readonly Symbol Name897 = FromText(EmbeddedStrings.GetString(-1351778150));
    /// <summary>
    /// Same lookup id as the public Name636, which is slash-prefixed. This field is plain, so
    /// Equals between them is false.
    /// </summary>
    public static readonly Symbol Name898 = FromText(EmbeddedStrings.GetString(-1351778171));
    internal static readonly Symbol Name899 = FromText(EmbeddedStrings.GetString(-1352031837));
    internal static readonly Symbol Name900 = FromText(EmbeddedStrings.GetString(-1351760076));
    internal static readonly Symbol Name901 = FromText(EmbeddedStrings.GetString(-1351757194));
    internal static readonly Symbol Name902 = FromText(EmbeddedStrings.GetString(-1351760086));
    internal static readonly Symbol Name903 = FromText(EmbeddedStrings.GetString(-1351760096));
    internal static readonly Symbol Name904 = FromText(EmbeddedStrings.GetString(-1351760042));
    internal static readonly Symbol Name905 = FromText(EmbeddedStrings.GetString(-1351760052));
    internal static readonly Symbol Name906 = FromText(EmbeddedStrings.GetString(-1351760062));
    /// <summary>
    /// Shares its lookup id with the slash-prefixed Name815. Because this field is plain, Equals
    /// between the two is false.
    /// </summary>
    internal static readonly Symbol Name907 = FromText(EmbeddedStrings.GetString(-1352031783));
    /// <summary>
    /// Shares its lookup id with Name284. The differing kinds make Equals false, and the hash seeds
    /// differ (1 here, 0 there).
    /// </summary>
    internal static readonly Symbol Name908 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351764681)));
    internal static readonly Symbol Name909 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351764691)));
    /// <summary>
    /// Shares its lookup id with Name632, which is slash-prefixed. Equals between them is false.
    /// </summary>
    internal static readonly Symbol Name910 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351975200)));
    internal static readonly Symbol Name911 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351764642)));
    internal static readonly Symbol Name912 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351764651)));
    internal static readonly Symbol Name913 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351764667)));
    internal static readonly Symbol Name914 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351764618)));
    internal static readonly Symbol Name915 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351764634)));
    internal static readonly Symbol Name916 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352019634)));
    internal static readonly Symbol Name917 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351920001)));
    internal static readonly Symbol Name918 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352035380)));
    /// <summary>
    /// Shares its lookup id with Name691. The plain and slash-prefixed kinds never compare equal.
    /// </summary>
    internal static readonly Symbol Name919 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352035337)));
    internal static readonly Symbol Name920 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352035389)));
    /// <summary>
    /// Shares its lookup id with Name283, a slash-prefixed field. Equals between them is false.
    /// </summary>
    internal static readonly Symbol Name921 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352034684)));
    internal static readonly Symbol Name922 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760068)));
    /// <summary>
    /// Shares its lookup id with Name071. Because this field is plain and that one is
    /// slash-prefixed, Equals is false.
    /// </summary>
    internal static readonly Symbol Name923 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352021170)));
    internal static readonly Symbol Name924 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351912695)));
    internal static readonly Symbol Name925 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351910491)));
    internal static readonly Symbol Name926 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352131251)));
    /// <summary>
    /// Shares its lookup id with Name868, which was built by FromText. The kinds differ, so the two
    /// are not equal.
    /// </summary>
    internal static readonly Symbol Name927 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352125590)));
    internal static readonly Symbol Name928 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351912703)));
    internal static readonly Symbol Name929 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351910483)));
    internal static readonly Symbol Name930 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351778120)));
    internal static readonly Symbol Name931 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352122078)));
    internal static readonly Symbol Name932 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352021230)));
    internal static readonly Symbol Name933 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760397)));
    internal static readonly Symbol Name934 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760746)));
    internal static readonly Symbol Name935 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760791)));
    internal static readonly Symbol Name936 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760799)));
    internal static readonly Symbol Name937 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352034401)));
    internal static readonly Symbol Name938 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351778127)));
    /// <summary>
    /// Shares its lookup id with Name776. That field is slash-prefixed and this one is plain, so
    /// Equals is false.
    /// </summary>
    internal static readonly Symbol Name939 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760776)));
    internal static readonly Symbol Name940 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760784)));
    internal static readonly Symbol Name941 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760121)));
    internal static readonly Symbol Name942 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760104)));
    internal static readonly Symbol Name943 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351778138)));
    internal static readonly Symbol Name944 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351778081)));
    internal static readonly Symbol Name945 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351778092)));
    internal static readonly Symbol Name946 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351778099)));
    internal static readonly Symbol Name947 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351778110)));
    internal static readonly Symbol Name948 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351778053)));
    /// <summary>
    /// Shares its lookup id with Name464. The differing kinds make these two unequal.
    /// </summary>
    internal static readonly Symbol Name949 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351778064)));
    internal static readonly Symbol Name950 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351778071)));
    internal static readonly Symbol Name951 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351771518)));
    internal static readonly Symbol Name952 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777506)));
    internal static readonly Symbol Name953 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777513)));
    /// <summary>
    /// Shares its lookup id with Name182. They are not equal, because IsRoot differs between them.
    /// </summary>
    internal static readonly Symbol Name954 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760894)));
    internal static readonly Symbol Name955 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760837)));
    internal static readonly Symbol Name956 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351881717)));
    internal static readonly Symbol Name957 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352068081)));
    internal static readonly Symbol Name958 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351912079)));
    internal static readonly Symbol Name959 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777524)));
    /// <summary>
    /// Shares its lookup id with Name346. This one is plain and that one is slash-prefixed, so
    /// Equals is false.
    /// </summary>
    internal static readonly Symbol Name960 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777532)));
    internal static readonly Symbol Name961 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351913247)));
    internal static readonly Symbol Name962 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351912687)));
    internal static readonly Symbol Name963 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351958201)));
    /// <summary>
    /// Shares its lookup id with Name417. The differing kinds keep them from comparing equal.
    /// </summary>
    internal static readonly Symbol Name964 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352019585)));
    internal static readonly Symbol Name965 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777476)));
    internal static readonly Symbol Name966 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760571)));
    internal static readonly Symbol Name967 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352010664)));
    /// <summary>
    /// Shares its lookup id with Name384. They are not equal, because this field is plain.
    /// </summary>
    internal static readonly Symbol Name968 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777483)));
    internal static readonly Symbol Name969 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777494)));
    internal static readonly Symbol Name970 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777504)));
    internal static readonly Symbol Name971 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777447)));
    /// <summary>
    /// Shares its lookup id with Name234. The plain kind makes Equals false against that
    /// slash-prefixed field.
    /// </summary>
    internal static readonly Symbol Name972 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351755248)));
    internal static readonly Symbol Name973 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351917626)));
    internal static readonly Symbol Name974 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777457)));
    internal static readonly Symbol Name975 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777468)));
    internal static readonly Symbol Name976 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351750129)));
    internal static readonly Symbol Name977 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777411)));
    internal static readonly Symbol Name978 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777419)));
    internal static readonly Symbol Name979 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777430)));
    internal static readonly Symbol Name980 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351767954)));
    internal static readonly Symbol Name981 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777437)));
    internal static readonly Symbol Name982 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777384)));
    internal static readonly Symbol Name983 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777391)));
    internal static readonly Symbol Name984 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760696)));
    internal static readonly Symbol Name985 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777402)));
    internal static readonly Symbol Name986 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760686)));
    internal static readonly Symbol Name987 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351760717)));
    internal static readonly Symbol Name988 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777348)));
    internal static readonly Symbol Name989 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777355)));
    internal static readonly Symbol Name990 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777366)));
    internal static readonly Symbol Name991 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777373)));
    internal static readonly Symbol Name992 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351917172)));
    internal static readonly Symbol Name993 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1352012581)));
    internal static readonly Symbol Name994 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777320)));
    internal static readonly Symbol Name995 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777336)));
    internal static readonly Symbol Name996 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777286)));
    internal static readonly Symbol Name997 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777300)));
    internal static readonly Symbol Name998 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777774)));
    /// <summary>
    /// Last predefined name. Like every field since Name908, it is plain and codec-encoded.
    /// </summary>
    internal static readonly Symbol Name999 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777734)));
    internal static readonly Symbol Name1000 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777748)));
    internal static readonly Symbol Name1001 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777702)));
    internal static readonly Symbol Name1002 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777718)));
    internal static readonly Symbol Name1003 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777671)));
    internal static readonly Symbol Name1004 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777690)));
    internal static readonly Symbol Name1005 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777643)));
    internal static readonly Symbol Name1006 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777662)));
    internal static readonly Symbol Name1007 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777618)));
    internal static readonly Symbol Name1008 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777572)));
    internal static readonly Symbol Name1009 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777594)));
    internal static readonly Symbol Name1010 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351777550)));
    internal static readonly Symbol Name1011 = FromBytes(((ICodec)CMapType.C()).GetBytes(EmbeddedStrings.GetString(-1351774947)));

    /// <summary>
    /// The kind that CreateRaw and FromText produce. It changes output only by writing byte 47
    /// before the escaped bytes, and it reports IsRoot as false, so ToString adds its prefix and
    /// the hash seed is 0.
    /// </summary>
    private sealed class SlashPrefixed : Symbol
    {
        /// <summary>
        /// Sets no state. Its data field is assigned by the creating factory's object initializer.
        /// </summary>
        public SlashPrefixed() { }
        /// <summary>
        /// Overrides Symbol.Visit to add a leading byte before the shared escaping loop. For data
        /// {65, 66}, the writer receives WriteByte(47), WriteByte(65), WriteByte(66).
        /// </summary>
        internal override void Visit(BitPacker writer)
        {
            // Byte 47 is the ASCII slash. It goes out as a raw byte because it is written directly
            // here, not through the escaping loop, where a 47 in the data would go to
            // WriteHexName.
            writer.WriteByte(47);
            // Runs the shared loop after the prefix. Swapping these two lines would put the slash
            // after the name's bytes.
            base.Visit(writer);
        }

        /// <summary>
        /// False marks this kind. ToString therefore prepends its lookup string, and GetHashCode
        /// starts from false.GetHashCode(), which is 0.
        /// </summary>
        internal override bool IsRoot() => false;
    }

    /// <summary>
    /// Writes the stored bytes in order, deciding byte by byte whether to emit it raw or through
    /// WriteHexName. Plain names use this directly, and slash-prefixed names call it after writing
    /// byte 47. For data {65, 32, 200}, the calls are WriteByte(65), WriteHexName(32),
    /// WriteHexName(200). An empty array writes nothing.
    /// </summary>
    internal override void Visit(BitPacker writer)
    {
        // The int loop variable widens each byte to the range 0 to 255, so no value seen by the
        // switch is negative.
        foreach (int value in this.data)
            switch (value)
            {
                // These are the ASCII codes for space, '#', '%', '(', ')', '/', '<', '>', '[',
                // ']', '{' and '}'. Although all of them lie in the printable range checked below,
                // they are routed to WriteHexName first, so none of them is ever written raw.
                case 32: case 35: case 37: case 40: case 41: case 47: case 60: case 62: case 91: case 93: case 123: case 125:
                    // Escaped output for a listed character. For example, a '/' (47) inside the
                    // data goes here, unlike the raw 47 that SlashPrefixed writes itself.
                    writer.WriteHexName(value);
                    break;
                default:
                    // Space (32) is already caught by the cases above, so in practice this branch
                    // passes bytes 33 to 126 except the listed characters. The break leaves the
                    // switch, so the escaping call after the if is skipped.
                    if (value >= 32 && value <= 126)
                    {
                        // A printable byte not in the list goes out unchanged. For example, 'A'
                        // (65) is written as the single byte 65.
                        writer.WriteByte(value);
                        break;
                    }
                    // Reached for control bytes 0 to 31, for 127, and for every byte from 128 to
                    // 255, such as each byte of a multi-byte UTF-8 sequence. All of them go
                    // through WriteHexName.
                    writer.WriteHexName(value);
                    break;
            }
    }

    /// <summary>
    /// The kind that FromBytes produces. It has no Visit override, so its bytes are written without
    /// a leading slash, ToString adds no prefix, and its hash seed is true.GetHashCode(), which is
    /// 1.
    /// </summary>
    private sealed class Plain : Symbol
    {
        /// <summary>
        /// Sets no state. FromBytes assigns data through an object initializer.
        /// </summary>
        public Plain() { }
        /// <summary>
        /// True marks this kind. It is the reverse of SlashPrefixed, so a plain name and a
        /// slash-prefixed name never compare equal, even with identical bytes.
        /// </summary>
        internal override bool IsRoot() => true;
    }

    /// <summary>
    /// Keeps the caller's array as the name's storage, with no copy made in this method. Changing
    /// that array afterwards changes the name's bytes and Visit output, but not a hash that has
    /// already been cached. A null array is not checked here and would fail later in Visit,
    /// GetHashCode or GetEmpty.
    /// </summary>
    internal static Symbol FromBytes(byte[] bytes) => new Symbol.Plain { data = bytes };

    /// <summary>
    /// Builds the slash-prefixed kind from raw bytes, storing the given array itself, as FromBytes
    /// does. Empty uses it with a zero-length array.
    /// </summary>
    internal static Symbol CreateRaw(byte[] bytes) => new Symbol.SlashPrefixed { data = bytes };

    /// <summary>
    /// Turns text into a slash-prefixed name through UTF-8. For "Ab", the bytes are {65, 98}, and
    /// Visit writes 47, 65, 98. For "é", the bytes are {195, 169}, and both go through WriteHexName
    /// because they exceed 126.
    /// </summary>
    public static Symbol FromText(string text)
    {
        // Rejects null before encoding, because Encoding.UTF8.GetBytes would also throw on null,
        // but with a different message. An empty string passes and gives a zero-byte name equal to
        // Empty.
        if (text == null)
        {
            // The exception's parameter name comes from the string lookup. When this throws inside
            // a static field initializer, the type fails to initialize.
            throw new ArgumentNullException(EmbeddedStrings.GetString(-1351774970));
        }
        // The standard UTF-8 encoder replaces a lone surrogate with the bytes 239, 191, 189, so
        // such text does not come back unchanged from GetEmpty.
        return CreateRaw(Encoding.UTF8.GetBytes(text));
    }

    /// <summary>
    /// The name's bytes, shared with whatever array the factory received. Visit, Equals,
    /// GetHashCode, GetEmpty and GetBytes all read this field directly, and nothing in this class
    /// writes to it after creation.
    /// </summary>
    private byte[] data;

    /// <summary>
    /// Null until the first GetHashCode call, then holds that result for the life of the instance.
    /// It assumes data does not change afterwards, since the cached value is never recomputed.
    /// </summary>
    private int? cachedHash;

    /// <summary>
    /// Two names are equal when their hash values are equal and they hold the same kind and the
    /// same bytes. A null argument gives false.
    /// </summary>
    public bool Equals(Symbol other) => other != null && GetHashCode() == other.GetHashCode() && IsRoot() == other.IsRoot() && this.data.SequenceEqual(other.data);

    /// <summary>
    /// The 'as' cast turns any non-Symbol argument, and null, into a null Symbol, which the typed
    /// Equals rejects. A string with the same text as a name therefore never equals that name.
    /// </summary>
    public override bool Equals(object other) => Equals(other as Symbol);

    /// <summary>
    /// Gives equal names equal hashes, because the seed depends only on the kind and the fold only
    /// on the bytes in order. Equals calls this on both sides first as a cheap check, so a mismatch
    /// is rejected before the byte arrays are compared.
    /// </summary>
    public override int GetHashCode()
    {
        // The first call pays for a pass over all bytes, and later calls, including the two made
        // by every Equals, return the stored value. Two threads reaching this point together each
        // compute the value and store it.
        if (!this.cachedHash.HasValue)
        {
            // The fold starts from the hash of the IsRoot boolean and then combines the running
            // value with each byte in order through HashCombiner.Combine. Byte order therefore affects
            // the result, and an empty name hashes to the seed alone.
            this.cachedHash = this.data.Aggregate<byte, int>(IsRoot().GetHashCode(), (hash, value) => HashCombiner.Combine(new int[] { hash, value }));
        }
        // For empty names this returns the seed alone: 1 for Plain and 0 for SlashPrefixed.
        return this.cachedHash.Value;
    }

    /// <summary>
    /// A plain name returns its decoded bytes alone. A slash-prefixed name gets the lookup string
    /// placed before the decoded bytes. The method is sealed, so neither nested kind can change
    /// this. Decoding is lossy for invalid UTF-8: data {200} decodes to the replacement character
    /// U+FFFD, so two different names can print the same.
    /// </summary>
    public sealed override string ToString() => (this.IsRoot() ? string.Empty : EmbeddedStrings.GetString(-1352030071)) + GetEmpty();

    /// <summary>
    /// Decodes all stored bytes as UTF-8, with no prefix for either kind. It returns an empty
    /// string when data is empty. Invalid sequences become U+FFFD under the standard decoder, so
    /// the result is not always reversible into the same bytes.
    /// </summary>
    public string GetEmpty() => Encoding.UTF8.GetString(this.data);

    /// <summary>
    /// Returns the stored array itself, not a copy, so callers should treat it as read-only.
    /// Writing into it changes Visit output and Equals results while the cached hash keeps its old
    /// value, which can break lookups in hashed collections.
    /// </summary>
    internal byte[] GetBytes() => this.data;
}
