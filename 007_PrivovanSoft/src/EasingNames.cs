/// <summary>
/// Holds 312 read-only strings, each obtained from EmbeddedStrings.GetString with its own integer
/// key, so other code reads a plain field instead of repeating the lookup. The initializers run
/// together, in declaration order, as the class's single static initialization, which the runtime
/// performs once even when several threads touch the class at the same moment. No initializer reads
/// another field, so each string depends only on its own key. Once initialization finishes, the
/// fields cannot be reassigned, and every reader sees the same strings. If any GetString call
/// throws, the whole class fails to initialize, and every later access to any of its fields throws
/// TypeInitializationException.
/// </summary>
internal static class EasingNames
{
    /// <summary>
    /// The first initializer to run. Reading any one field, this one or any other, triggers all 312
    /// GetString calls, so even strings that are never used cost one lookup each at startup.
    /// </summary>
    public static readonly string Name001 = EmbeddedStrings.GetString(-1352007771);
    /// <summary>
    /// Each field stores exactly what GetString returns for its key. Nothing here checks the result
    /// for null or empty, so callers receive the value unchanged.
    /// </summary>
    public static readonly string Name002 = EmbeddedStrings.GetString(-1352007726);
    public static readonly string Name003 = EmbeddedStrings.GetString(-1352007741);
    public static readonly string Name004 = EmbeddedStrings.GetString(-1352007694);
    public static readonly string Name005 = EmbeddedStrings.GetString(-1352007703);
    public static readonly string Name006 = EmbeddedStrings.GetString(-1352008166);
    public static readonly string Name007 = EmbeddedStrings.GetString(-1352008177);
    public static readonly string Name008 = EmbeddedStrings.GetString(-1352008187);
    public static readonly string Name009 = EmbeddedStrings.GetString(-1352008138);
    public static readonly string Name010 = EmbeddedStrings.GetString(-1352008147);
    public static readonly string Name011 = EmbeddedStrings.GetString(-1352008104);
    public static readonly string Name012 = EmbeddedStrings.GetString(-1352008117);
    public static readonly string Name013 = EmbeddedStrings.GetString(-1352008070);
    public static readonly string Name014 = EmbeddedStrings.GetString(-1352008095);
    public static readonly string Name015 = EmbeddedStrings.GetString(-1352008062);
    public static readonly string Name016 = EmbeddedStrings.GetString(-1352008018);
    public static readonly string Name017 = EmbeddedStrings.GetString(-1352007976);
    public static readonly string Name018 = EmbeddedStrings.GetString(-1352007991);
    public static readonly string Name019 = EmbeddedStrings.GetString(-1352007949);
    public static readonly string Name020 = EmbeddedStrings.GetString(-1352007963);
    public static readonly string Name021 = EmbeddedStrings.GetString(-1352009451);
    public static readonly string Name022 = EmbeddedStrings.GetString(-1352009464);
    public static readonly string Name023 = EmbeddedStrings.GetString(-1352009412);
    public static readonly string Name024 = EmbeddedStrings.GetString(-1352009424);
    public static readonly string Name025 = EmbeddedStrings.GetString(-1352009440);
    public static readonly string Name026 = EmbeddedStrings.GetString(-1352009389);
    public static readonly string Name027 = EmbeddedStrings.GetString(-1352009408);
    public static readonly string Name028 = EmbeddedStrings.GetString(-1352009360);
    public static readonly string Name029 = EmbeddedStrings.GetString(-1352009375);
    public static readonly string Name030 = EmbeddedStrings.GetString(-1352009325);
    public static readonly string Name031 = EmbeddedStrings.GetString(-1352009339);
    public static readonly string Name032 = EmbeddedStrings.GetString(-1352009287);
    public static readonly string Name033 = EmbeddedStrings.GetString(-1352009300);
    public static readonly string Name034 = EmbeddedStrings.GetString(-1352009309);
    public static readonly string Name035 = EmbeddedStrings.GetString(-1352009257);
    public static readonly string Name036 = EmbeddedStrings.GetString(-1352009273);
    public static readonly string Name037 = EmbeddedStrings.GetString(-1352009226);
    public static readonly string Name038 = EmbeddedStrings.GetString(-1352009242);
    public static readonly string Name039 = EmbeddedStrings.GetString(-1352009704);
    public static readonly string Name040 = EmbeddedStrings.GetString(-1352009722);
    public static readonly string Name041 = EmbeddedStrings.GetString(-1352009676);
    public static readonly string Name042 = EmbeddedStrings.GetString(-1352009687);
    public static readonly string Name043 = EmbeddedStrings.GetString(-1352009636);
    public static readonly string Name044 = EmbeddedStrings.GetString(-1352009643);
    public static readonly string Name045 = EmbeddedStrings.GetString(-1352009658);
    public static readonly string Name046 = EmbeddedStrings.GetString(-1352009606);
    public static readonly string Name047 = EmbeddedStrings.GetString(-1352009615);
    public static readonly string Name048 = EmbeddedStrings.GetString(-1352009627);
    public static readonly string Name049 = EmbeddedStrings.GetString(-1352009580);
    public static readonly string Name050 = EmbeddedStrings.GetString(-1352009589);
    /// <summary>
    /// The lookup depends only on the key passed, not on the field's name or position. A field can
    /// therefore be renamed or moved within this list without changing its string, as long as it
    /// keeps its key.
    /// </summary>
    public static readonly string Name051 = EmbeddedStrings.GetString(-1352009542);
    public static readonly string Name052 = EmbeddedStrings.GetString(-1352009558);
    public static readonly string Name053 = EmbeddedStrings.GetString(-1352009567);
    public static readonly string Name054 = EmbeddedStrings.GetString(-1352009515);
    public static readonly string Name055 = EmbeddedStrings.GetString(-1352009530);
    public static readonly string Name056 = EmbeddedStrings.GetString(-1352009485);
    public static readonly string Name057 = EmbeddedStrings.GetString(-1352009495);
    public static readonly string Name058 = EmbeddedStrings.GetString(-1352008937);
    public static readonly string Name059 = EmbeddedStrings.GetString(-1352008956);
    public static readonly string Name060 = EmbeddedStrings.GetString(-1352008909);
    public static readonly string Name061 = EmbeddedStrings.GetString(-1352008866);
    public static readonly string Name062 = EmbeddedStrings.GetString(-1352008878);
    public static readonly string Name063 = EmbeddedStrings.GetString(-1352008889);
    public static readonly string Name064 = EmbeddedStrings.GetString(-1352008837);
    public static readonly string Name065 = EmbeddedStrings.GetString(-1352008852);
    public static readonly string Name066 = EmbeddedStrings.GetString(-1352008864);
    public static readonly string Name067 = EmbeddedStrings.GetString(-1352008812);
    public static readonly string Name068 = EmbeddedStrings.GetString(-1352008823);
    public static readonly string Name069 = EmbeddedStrings.GetString(-1352008775);
    public static readonly string Name070 = EmbeddedStrings.GetString(-1352008790);
    public static readonly string Name071 = EmbeddedStrings.GetString(-1352008739);
    public static readonly string Name072 = EmbeddedStrings.GetString(-1352008756);
    public static readonly string Name073 = EmbeddedStrings.GetString(-1352008768);
    public static readonly string Name074 = EmbeddedStrings.GetString(-1352008713);
    public static readonly string Name075 = EmbeddedStrings.GetString(-1352008725);
    public static readonly string Name076 = EmbeddedStrings.GetString(-1352009194);
    public static readonly string Name077 = EmbeddedStrings.GetString(-1352009214);
    public static readonly string Name078 = EmbeddedStrings.GetString(-1352009164);
    public static readonly string Name079 = EmbeddedStrings.GetString(-1352009178);
    public static readonly string Name080 = EmbeddedStrings.GetString(-1352009123);
    public static readonly string Name081 = EmbeddedStrings.GetString(-1352009138);
    public static readonly string Name082 = EmbeddedStrings.GetString(-1352009150);
    public static readonly string Name083 = EmbeddedStrings.GetString(-1352009103);
    public static readonly string Name084 = EmbeddedStrings.GetString(-1352009119);
    public static readonly string Name085 = EmbeddedStrings.GetString(-1352009076);
    public static readonly string Name086 = EmbeddedStrings.GetString(-1352009088);
    public static readonly string Name087 = EmbeddedStrings.GetString(-1352009044);
    public static readonly string Name088 = EmbeddedStrings.GetString(-1352008995);
    public static readonly string Name089 = EmbeddedStrings.GetString(-1352009016);
    public static readonly string Name090 = EmbeddedStrings.GetString(-1352008975);
    public static readonly string Name091 = EmbeddedStrings.GetString(-1352014570);
    public static readonly string Name092 = EmbeddedStrings.GetString(-1352014529);
    public static readonly string Name093 = EmbeddedStrings.GetString(-1352014545);
    public static readonly string Name094 = EmbeddedStrings.GetString(-1352014503);
    public static readonly string Name095 = EmbeddedStrings.GetString(-1352014516);
    public static readonly string Name096 = EmbeddedStrings.GetString(-1352014470);
    public static readonly string Name097 = EmbeddedStrings.GetString(-1352014479);
    public static readonly string Name098 = EmbeddedStrings.GetString(-1352014433);
    public static readonly string Name099 = EmbeddedStrings.GetString(-1352014447);
    public static readonly string Name100 = EmbeddedStrings.GetString(-1352014462);
    /// <summary>
    /// The keys do not run in steady order from one field to the next, and nothing here needs them
    /// to. Only the key written on a field decides which string that field receives.
    /// </summary>
    public static readonly string Name101 = EmbeddedStrings.GetString(-1352014411);
    public static readonly string Name102 = EmbeddedStrings.GetString(-1352014426);
    public static readonly string Name103 = EmbeddedStrings.GetString(-1352014375);
    public static readonly string Name104 = EmbeddedStrings.GetString(-1352014392);
    public static readonly string Name105 = EmbeddedStrings.GetString(-1352014339);
    public static readonly string Name106 = EmbeddedStrings.GetString(-1352014351);
    public static readonly string Name107 = EmbeddedStrings.GetString(-1352014818);
    public static readonly string Name108 = EmbeddedStrings.GetString(-1352014834);
    public static readonly string Name109 = EmbeddedStrings.GetString(-1352014848);
    public static readonly string Name110 = EmbeddedStrings.GetString(-1352014798);
    public static readonly string Name111 = EmbeddedStrings.GetString(-1352014812);
    public static readonly string Name112 = EmbeddedStrings.GetString(-1352014757);
    public static readonly string Name113 = EmbeddedStrings.GetString(-1352014770);
    public static readonly string Name114 = EmbeddedStrings.GetString(-1352014724);
    public static readonly string Name115 = EmbeddedStrings.GetString(-1352014744);
    public static readonly string Name116 = EmbeddedStrings.GetString(-1352014695);
    public static readonly string Name117 = EmbeddedStrings.GetString(-1352014710);
    public static readonly string Name118 = EmbeddedStrings.GetString(-1352014660);
    public static readonly string Name119 = EmbeddedStrings.GetString(-1352014682);
    public static readonly string Name120 = EmbeddedStrings.GetString(-1352014640);
    public static readonly string Name121 = EmbeddedStrings.GetString(-1352014656);
    public static readonly string Name122 = EmbeddedStrings.GetString(-1352014611);
    public static readonly string Name123 = EmbeddedStrings.GetString(-1352014055);
    public static readonly string Name124 = EmbeddedStrings.GetString(-1352014072);
    public static readonly string Name125 = EmbeddedStrings.GetString(-1352014027);
    public static readonly string Name126 = EmbeddedStrings.GetString(-1352013986);
    public static readonly string Name127 = EmbeddedStrings.GetString(-1352013995);
    public static readonly string Name128 = EmbeddedStrings.GetString(-1352014010);
    public static readonly string Name129 = EmbeddedStrings.GetString(-1352013960);
    public static readonly string Name130 = EmbeddedStrings.GetString(-1352013971);
    public static readonly string Name131 = EmbeddedStrings.GetString(-1352013926);
    public static readonly string Name132 = EmbeddedStrings.GetString(-1352013939);
    public static readonly string Name133 = EmbeddedStrings.GetString(-1352013889);
    public static readonly string Name134 = EmbeddedStrings.GetString(-1352013905);
    public static readonly string Name135 = EmbeddedStrings.GetString(-1352013858);
    public static readonly string Name136 = EmbeddedStrings.GetString(-1352013875);
    public static readonly string Name137 = EmbeddedStrings.GetString(-1352013887);
    public static readonly string Name138 = EmbeddedStrings.GetString(-1352013835);
    public static readonly string Name139 = EmbeddedStrings.GetString(-1352013850);
    public static readonly string Name140 = EmbeddedStrings.GetString(-1352014309);
    public static readonly string Name141 = EmbeddedStrings.GetString(-1352014324);
    public static readonly string Name142 = EmbeddedStrings.GetString(-1352014333);
    public static readonly string Name143 = EmbeddedStrings.GetString(-1352014288);
    public static readonly string Name144 = EmbeddedStrings.GetString(-1352014304);
    public static readonly string Name145 = EmbeddedStrings.GetString(-1352014256);
    public static readonly string Name146 = EmbeddedStrings.GetString(-1352014271);
    public static readonly string Name147 = EmbeddedStrings.GetString(-1352014224);
    public static readonly string Name148 = EmbeddedStrings.GetString(-1352014234);
    public static readonly string Name149 = EmbeddedStrings.GetString(-1352014182);
    public static readonly string Name150 = EmbeddedStrings.GetString(-1352014195);
    public static readonly string Name151 = EmbeddedStrings.GetString(-1352014149);
    /// <summary>
    /// Changing the key on a line changes only that field's string. Code that reads the field by
    /// name keeps compiling but gets the new string.
    /// </summary>
    public static readonly string Name152 = EmbeddedStrings.GetString(-1352009813);
    public static readonly string Name153 = EmbeddedStrings.GetString(-1352014164);
    public static readonly string Name154 = EmbeddedStrings.GetString(-1352014175);
    public static readonly string Name155 = EmbeddedStrings.GetString(-1352014130);
    public static readonly string Name156 = EmbeddedStrings.GetString(-1352014086);
    public static readonly string Name157 = EmbeddedStrings.GetString(-1352014104);
    public static readonly string Name158 = EmbeddedStrings.GetString(-1352015595);
    public static readonly string Name159 = EmbeddedStrings.GetString(-1352015607);
    public static readonly string Name160 = EmbeddedStrings.GetString(-1352015557);
    public static readonly string Name161 = EmbeddedStrings.GetString(-1352015582);
    public static readonly string Name162 = EmbeddedStrings.GetString(-1352015538);
    public static readonly string Name163 = EmbeddedStrings.GetString(-1352015490);
    public static readonly string Name164 = EmbeddedStrings.GetString(-1352015504);
    public static readonly string Name165 = EmbeddedStrings.GetString(-1352015457);
    public static readonly string Name166 = EmbeddedStrings.GetString(-1352015470);
    public static readonly string Name167 = EmbeddedStrings.GetString(-1352015484);
    public static readonly string Name168 = EmbeddedStrings.GetString(-1352015433);
    public static readonly string Name169 = EmbeddedStrings.GetString(-1352015446);
    public static readonly string Name170 = EmbeddedStrings.GetString(-1352015455);
    public static readonly string Name171 = EmbeddedStrings.GetString(-1352015407);
    public static readonly string Name172 = EmbeddedStrings.GetString(-1352015420);
    public static readonly string Name173 = EmbeddedStrings.GetString(-1352015376);
    public static readonly string Name174 = EmbeddedStrings.GetString(-1352015388);
    public static readonly string Name175 = EmbeddedStrings.GetString(-1352015845);
    public static readonly string Name176 = EmbeddedStrings.GetString(-1352015858);
    public static readonly string Name177 = EmbeddedStrings.GetString(-1352015872);
    public static readonly string Name178 = EmbeddedStrings.GetString(-1352015826);
    public static readonly string Name179 = EmbeddedStrings.GetString(-1352015839);
    public static readonly string Name180 = EmbeddedStrings.GetString(-1352015792);
    public static readonly string Name181 = EmbeddedStrings.GetString(-1352015808);
    public static readonly string Name182 = EmbeddedStrings.GetString(-1352015760);
    public static readonly string Name183 = EmbeddedStrings.GetString(-1352015773);
    public static readonly string Name184 = EmbeddedStrings.GetString(-1352015725);
    public static readonly string Name185 = EmbeddedStrings.GetString(-1352015741);
    public static readonly string Name186 = EmbeddedStrings.GetString(-1352015694);
    public static readonly string Name187 = EmbeddedStrings.GetString(-1352015710);
    public static readonly string Name188 = EmbeddedStrings.GetString(-1352015662);
    public static readonly string Name189 = EmbeddedStrings.GetString(-1352015680);
    public static readonly string Name190 = EmbeddedStrings.GetString(-1352015634);
    public static readonly string Name191 = EmbeddedStrings.GetString(-1352015073);
    public static readonly string Name192 = EmbeddedStrings.GetString(-1352015092);
    public static readonly string Name193 = EmbeddedStrings.GetString(-1352015043);
    public static readonly string Name194 = EmbeddedStrings.GetString(-1352015057);
    public static readonly string Name195 = EmbeddedStrings.GetString(-1352015010);
    public static readonly string Name196 = EmbeddedStrings.GetString(-1352015019);
    public static readonly string Name197 = EmbeddedStrings.GetString(-1352015036);
    public static readonly string Name198 = EmbeddedStrings.GetString(-1352014981);
    public static readonly string Name199 = EmbeddedStrings.GetString(-1352014996);
    public static readonly string Name200 = EmbeddedStrings.GetString(-1352015008);
    public static readonly string Name201 = EmbeddedStrings.GetString(-1352014955);
    public static readonly string Name202 = EmbeddedStrings.GetString(-1352014969);
    public static readonly string Name203 = EmbeddedStrings.GetString(-1352014924);
    public static readonly string Name204 = EmbeddedStrings.GetString(-1352014942);
    public static readonly string Name205 = EmbeddedStrings.GetString(-1352014896);
    /// <summary>
    /// Removing a field breaks only the code that reads it. The remaining fields and their keys are
    /// unaffected, because no initializer refers to another.
    /// </summary>
    public static readonly string Name206 = EmbeddedStrings.GetString(-1352009759);
    public static readonly string Name207 = EmbeddedStrings.GetString(-1352014910);
    public static readonly string Name208 = EmbeddedStrings.GetString(-1352014870);
    public static readonly string Name209 = EmbeddedStrings.GetString(-1352014879);
    public static readonly string Name210 = EmbeddedStrings.GetString(-1352015341);
    public static readonly string Name211 = EmbeddedStrings.GetString(-1352015358);
    public static readonly string Name212 = EmbeddedStrings.GetString(-1352015312);
    public static readonly string Name213 = EmbeddedStrings.GetString(-1352015323);
    public static readonly string Name214 = EmbeddedStrings.GetString(-1352015278);
    public static readonly string Name215 = EmbeddedStrings.GetString(-1352015291);
    public static readonly string Name216 = EmbeddedStrings.GetString(-1352015240);
    public static readonly string Name217 = EmbeddedStrings.GetString(-1352015251);
    public static readonly string Name218 = EmbeddedStrings.GetString(-1352015202);
    public static readonly string Name219 = EmbeddedStrings.GetString(-1352015216);
    public static readonly string Name220 = EmbeddedStrings.GetString(-1352015177);
    public static readonly string Name221 = EmbeddedStrings.GetString(-1352015195);
    public static readonly string Name222 = EmbeddedStrings.GetString(-1352015149);
    public static readonly string Name223 = EmbeddedStrings.GetString(-1352015167);
    public static readonly string Name224 = EmbeddedStrings.GetString(-1352015121);
    public static readonly string Name225 = EmbeddedStrings.GetString(-1352012515);
    public static readonly string Name226 = EmbeddedStrings.GetString(-1352012532);
    public static readonly string Name227 = EmbeddedStrings.GetString(-1352012481);
    public static readonly string Name228 = EmbeddedStrings.GetString(-1352012499);
    public static readonly string Name229 = EmbeddedStrings.GetString(-1352012453);
    public static readonly string Name230 = EmbeddedStrings.GetString(-1352012470);
    public static readonly string Name231 = EmbeddedStrings.GetString(-1352012420);
    public static readonly string Name232 = EmbeddedStrings.GetString(-1352012432);
    public static readonly string Name233 = EmbeddedStrings.GetString(-1352012444);
    public static readonly string Name234 = EmbeddedStrings.GetString(-1352012394);
    public static readonly string Name235 = EmbeddedStrings.GetString(-1352012407);
    public static readonly string Name236 = EmbeddedStrings.GetString(-1352012358);
    public static readonly string Name237 = EmbeddedStrings.GetString(-1352012372);
    /// <summary>
    /// Because these are static readonly fields rather than constants, code that uses them reads
    /// the value at run time, so a changed key takes effect without recompiling that code.
    /// </summary>
    public static readonly string Name238 = EmbeddedStrings.GetString(-1352010272);
    public static readonly string Name239 = EmbeddedStrings.GetString(-1352012382);
    public static readonly string Name240 = EmbeddedStrings.GetString(-1352012328);
    public static readonly string Name241 = EmbeddedStrings.GetString(-1352012337);
    public static readonly string Name242 = EmbeddedStrings.GetString(-1352012350);
    public static readonly string Name243 = EmbeddedStrings.GetString(-1352012295);
    public static readonly string Name244 = EmbeddedStrings.GetString(-1352012310);
    public static readonly string Name245 = EmbeddedStrings.GetString(-1352012319);
    public static readonly string Name246 = EmbeddedStrings.GetString(-1352012785);
    public static readonly string Name247 = EmbeddedStrings.GetString(-1352012740);
    public static readonly string Name248 = EmbeddedStrings.GetString(-1352012752);
    public static readonly string Name249 = EmbeddedStrings.GetString(-1352012764);
    public static readonly string Name250 = EmbeddedStrings.GetString(-1352012714);
    public static readonly string Name251 = EmbeddedStrings.GetString(-1352012725);
    public static readonly string Name252 = EmbeddedStrings.GetString(-1352012678);
    public static readonly string Name253 = EmbeddedStrings.GetString(-1352012690);
    public static readonly string Name254 = EmbeddedStrings.GetString(-1352012704);
    public static readonly string Name255 = EmbeddedStrings.GetString(-1352012650);
    public static readonly string Name256 = EmbeddedStrings.GetString(-1352012660);
    public static readonly string Name257 = EmbeddedStrings.GetString(-1352012670);
    public static readonly string Name258 = EmbeddedStrings.GetString(-1352012620);
    public static readonly string Name259 = EmbeddedStrings.GetString(-1352012633);
    public static readonly string Name260 = EmbeddedStrings.GetString(-1352012581);
    public static readonly string Name261 = EmbeddedStrings.GetString(-1352012591);
    public static readonly string Name262 = EmbeddedStrings.GetString(-1352012604);
    public static readonly string Name263 = EmbeddedStrings.GetString(-1352012551);
    public static readonly string Name264 = EmbeddedStrings.GetString(-1352012563);
    public static readonly string Name265 = EmbeddedStrings.GetString(-1352012002);
    public static readonly string Name266 = EmbeddedStrings.GetString(-1352012017);
    public static readonly string Name267 = EmbeddedStrings.GetString(-1352011970);
    public static readonly string Name268 = EmbeddedStrings.GetString(-1352011986);
    public static readonly string Name269 = EmbeddedStrings.GetString(-1352011940);
    public static readonly string Name270 = EmbeddedStrings.GetString(-1352011956);
    public static readonly string Name271 = EmbeddedStrings.GetString(-1352011963);
    public static readonly string Name272 = EmbeddedStrings.GetString(-1352011911);
    public static readonly string Name273 = EmbeddedStrings.GetString(-1352011930);
    public static readonly string Name274 = EmbeddedStrings.GetString(-1352011884);
    public static readonly string Name275 = EmbeddedStrings.GetString(-1352011895);
    public static readonly string Name276 = EmbeddedStrings.GetString(-1352011850);
    public static readonly string Name277 = EmbeddedStrings.GetString(-1352011866);
    public static readonly string Name278 = EmbeddedStrings.GetString(-1352011817);
    public static readonly string Name279 = EmbeddedStrings.GetString(-1352011827);
    public static readonly string Name280 = EmbeddedStrings.GetString(-1352011777);
    public static readonly string Name281 = EmbeddedStrings.GetString(-1352011796);
    public static readonly string Name282 = EmbeddedStrings.GetString(-1352012257);
    public static readonly string Name283 = EmbeddedStrings.GetString(-1352012271);
    public static readonly string Name284 = EmbeddedStrings.GetString(-1352012226);
    public static readonly string Name285 = EmbeddedStrings.GetString(-1352012241);
    public static readonly string Name286 = EmbeddedStrings.GetString(-1352012255);
    public static readonly string Name287 = EmbeddedStrings.GetString(-1352012212);
    public static readonly string Name288 = EmbeddedStrings.GetString(-1352012167);
    public static readonly string Name289 = EmbeddedStrings.GetString(-1352012187);
    public static readonly string Name290 = EmbeddedStrings.GetString(-1352012145);
    public static readonly string Name291 = EmbeddedStrings.GetString(-1352012158);
    public static readonly string Name292 = EmbeddedStrings.GetString(-1352012108);
    public static readonly string Name293 = EmbeddedStrings.GetString(-1352012121);
    public static readonly string Name294 = EmbeddedStrings.GetString(-1352012078);
    public static readonly string Name295 = EmbeddedStrings.GetString(-1352012089);
    public static readonly string Name296 = EmbeddedStrings.GetString(-1352012038);
    public static readonly string Name297 = EmbeddedStrings.GetString(-1352012054);
    public static readonly string Name298 = EmbeddedStrings.GetString(-1352012063);
    public static readonly string Name299 = EmbeddedStrings.GetString(-1352013547);
    public static readonly string Name300 = EmbeddedStrings.GetString(-1352013559);
    public static readonly string Name301 = EmbeddedStrings.GetString(-1352013514);
    public static readonly string Name302 = EmbeddedStrings.GetString(-1352013531);
    public static readonly string Name303 = EmbeddedStrings.GetString(-1352013484);
    public static readonly string Name304 = EmbeddedStrings.GetString(-1352013500);
    public static readonly string Name305 = EmbeddedStrings.GetString(-1352013454);
    public static readonly string Name306 = EmbeddedStrings.GetString(-1352013471);
    public static readonly string Name307 = EmbeddedStrings.GetString(-1352013422);
    public static readonly string Name308 = EmbeddedStrings.GetString(-1352013436);
    public static readonly string Name309 = EmbeddedStrings.GetString(-1352013392);
    public static readonly string Name310 = EmbeddedStrings.GetString(-1352013346);
    public static readonly string Name311 = EmbeddedStrings.GetString(-1352013365);
    /// <summary>
    /// The last initializer in the sequence; any field added below it runs after it. The class has
    /// no static constructor, so the runtime may run all of these initializers before the first
    /// access rather than exactly at it.
    /// </summary>
    public static readonly string Name312 = EmbeddedStrings.GetString(-1352013314);
}
