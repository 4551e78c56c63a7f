internal static partial class StringTable
{
    /// <summary>
    /// Every field here is static readonly and is filled by the static initializer, in the order
    /// written, the first time StringTable is used. All 268 GetString calls run at that point, not
    /// on each access, and a field read afterwards returns the same string reference every time.
    /// </summary>
    public static readonly string String001 = EmbeddedStrings.GetString(-1352016243);
    /// <summary>
    /// If any GetString call here throws, initialization of the whole class fails. Every later
    /// access to any field then throws TypeInitializationException, including fields whose own
    /// lookup would have succeeded.
    /// </summary>
    public static readonly string String002 = EmbeddedStrings.GetString(-1352016199);
    public static readonly string String003 = EmbeddedStrings.GetString(-1352016217);
    public static readonly string String004 = EmbeddedStrings.GetString(-1352016180);
    public static readonly string String005 = EmbeddedStrings.GetString(-1352016131);
    public static readonly string String006 = EmbeddedStrings.GetString(-1352016149);
    public static readonly string String007 = EmbeddedStrings.GetString(-1352017637);
    public static readonly string String008 = EmbeddedStrings.GetString(-1352017659);
    public static readonly string String009 = EmbeddedStrings.GetString(-1352017621);
    public static readonly string String010 = EmbeddedStrings.GetString(-1352017584);
    public static readonly string String011 = EmbeddedStrings.GetString(-1352017546);
    public static readonly string String012 = EmbeddedStrings.GetString(-1352017514);
    public static readonly string String013 = EmbeddedStrings.GetString(-1352017533);
    public static readonly string String014 = EmbeddedStrings.GetString(-1352017498);
    public static readonly string String015 = EmbeddedStrings.GetString(-1352017466);
    /// <summary>
    /// Keys are not ordered by field number: String016 uses a key outside the run of its
    /// neighbours. So the number in a field name says nothing about its key.
    /// </summary>
    public static readonly string String016 = EmbeddedStrings.GetString(-1352019541);
    public static readonly string String017 = EmbeddedStrings.GetString(-1352017430);
    public static readonly string String018 = EmbeddedStrings.GetString(-1352017900);
    public static readonly string String019 = EmbeddedStrings.GetString(-1352019464);
    public static readonly string String020 = EmbeddedStrings.GetString(-1352017860);
    public static readonly string String021 = EmbeddedStrings.GetString(-1352019502);
    public static readonly string String022 = EmbeddedStrings.GetString(-1352017881);
    public static readonly string String023 = EmbeddedStrings.GetString(-1352017845);
    public static readonly string String024 = EmbeddedStrings.GetString(-1352017809);
    public static readonly string String025 = EmbeddedStrings.GetString(-1352017769);
    public static readonly string String026 = EmbeddedStrings.GetString(-1352017731);
    public static readonly string String027 = EmbeddedStrings.GetString(-1352019526);
    public static readonly string String028 = EmbeddedStrings.GetString(-1352017757);
    public static readonly string String029 = EmbeddedStrings.GetString(-1352017710);
    public static readonly string String030 = EmbeddedStrings.GetString(-1352019828);
    public static readonly string String031 = EmbeddedStrings.GetString(-1352017665);
    public static readonly string String032 = EmbeddedStrings.GetString(-1352017688);
    public static readonly string String033 = EmbeddedStrings.GetString(-1352017134);
    public static readonly string String034 = EmbeddedStrings.GetString(-1352019719);
    public static readonly string String035 = EmbeddedStrings.GetString(-1352019082);
    public static readonly string String036 = EmbeddedStrings.GetString(-1352019045);
    public static readonly string String037 = EmbeddedStrings.GetString(-1352019927);
    public static readonly string String038 = EmbeddedStrings.GetString(-1352019895);
    public static readonly string String039 = EmbeddedStrings.GetString(-1352018989);
    public static readonly string String040 = EmbeddedStrings.GetString(-1352017151);
    public static readonly string String041 = EmbeddedStrings.GetString(-1352017106);
    public static readonly string String042 = EmbeddedStrings.GetString(-1352017067);
    public static readonly string String043 = EmbeddedStrings.GetString(-1352017085);
    public static readonly string String044 = EmbeddedStrings.GetString(-1352017042);
    public static readonly string String045 = EmbeddedStrings.GetString(-1352016995);
    public static readonly string String046 = EmbeddedStrings.GetString(-1352017021);
    public static readonly string String047 = EmbeddedStrings.GetString(-1352016978);
    public static readonly string String048 = EmbeddedStrings.GetString(-1352016940);
    public static readonly string String049 = EmbeddedStrings.GetString(-1352016902);
    public static readonly string String050 = EmbeddedStrings.GetString(-1352016928);
    public static readonly string String051 = EmbeddedStrings.GetString(-1352017399);
    public static readonly string String052 = EmbeddedStrings.GetString(-1352019106);
    public static readonly string String053 = EmbeddedStrings.GetString(-1352019739);
    public static readonly string String054 = EmbeddedStrings.GetString(-1352019945);
    public static readonly string String055 = EmbeddedStrings.GetString(-1352019781);
    public static readonly string String056 = EmbeddedStrings.GetString(-1352019121);
    public static readonly string String057 = EmbeddedStrings.GetString(-1352019799);
    public static readonly string String058 = EmbeddedStrings.GetString(-1352019184);
    public static readonly string String059 = EmbeddedStrings.GetString(-1352019965);
    public static readonly string String060 = EmbeddedStrings.GetString(-1352017362);
    public static readonly string String061 = EmbeddedStrings.GetString(-1352017319);
    public static readonly string String062 = EmbeddedStrings.GetString(-1352017343);
    public static readonly string String063 = EmbeddedStrings.GetString(-1352017306);
    public static readonly string String064 = EmbeddedStrings.GetString(-1352019011);
    public static readonly string String065 = EmbeddedStrings.GetString(-1352019759);
    public static readonly string String066 = EmbeddedStrings.GetString(-1352019143);
    public static readonly string String067 = EmbeddedStrings.GetString(-1352019866);
    public static readonly string String068 = EmbeddedStrings.GetString(-1352019036);
    public static readonly string String069 = EmbeddedStrings.GetString(-1352019486);
    /// <summary>
    /// Because the fields are readonly, only these initializers can set them; code elsewhere cannot
    /// assign them.
    /// </summary>
    public static readonly string String070 = EmbeddedStrings.GetString(-1352014164);
    public static readonly string String071 = EmbeddedStrings.GetString(-1352019335);
    public static readonly string String072 = EmbeddedStrings.GetString(-1352018960);
    public static readonly string String073 = EmbeddedStrings.GetString(-1352017268);
    public static readonly string String074 = EmbeddedStrings.GetString(-1352019444);
    public static readonly string String075 = EmbeddedStrings.GetString(-1352019398);
    public static readonly string String076 = EmbeddedStrings.GetString(-1352017222);
    public static readonly string String077 = EmbeddedStrings.GetString(-1352019422);
    public static readonly string String078 = EmbeddedStrings.GetString(-1352017246);
    public static readonly string String079 = EmbeddedStrings.GetString(-1352019382);
    public static readonly string String080 = EmbeddedStrings.GetString(-1352019425);
    public static readonly string String081 = EmbeddedStrings.GetString(-1352017200);
    public static readonly string String082 = EmbeddedStrings.GetString(-1352017214);
    public static readonly string String083 = EmbeddedStrings.GetString(-1352017160);
    public static readonly string String084 = EmbeddedStrings.GetString(-1352017177);
    public static readonly string String085 = EmbeddedStrings.GetString(-1352007694);
    public static readonly string String086 = EmbeddedStrings.GetString(-1352022757);
    public static readonly string String087 = EmbeddedStrings.GetString(-1352022773);
    public static readonly string String088 = EmbeddedStrings.GetString(-1352022726);
    public static readonly string String089 = EmbeddedStrings.GetString(-1352022741);
    public static readonly string String090 = EmbeddedStrings.GetString(-1352019008);
    public static readonly string String091 = EmbeddedStrings.GetString(-1352022695);
    public static readonly string String092 = EmbeddedStrings.GetString(-1352011963);
    public static readonly string String093 = EmbeddedStrings.GetString(-1352022711);
    public static readonly string String094 = EmbeddedStrings.GetString(-1352009242);
    public static readonly string String095 = EmbeddedStrings.GetString(-1352022681);
    public static readonly string String096 = EmbeddedStrings.GetString(-1352022641);
    public static readonly string String097 = EmbeddedStrings.GetString(-1352022597);
    public static readonly string String098 = EmbeddedStrings.GetString(-1352022612);
    public static readonly string String099 = EmbeddedStrings.GetString(-1352022564);
    public static readonly string String100 = EmbeddedStrings.GetString(-1352022578);
    public static readonly string String101 = EmbeddedStrings.GetString(-1352022538);
    public static readonly string String102 = EmbeddedStrings.GetString(-1352022556);
    public static readonly string String103 = EmbeddedStrings.GetString(-1352012591);
    public static readonly string String104 = EmbeddedStrings.GetString(-1352023028);
    public static readonly string String105 = EmbeddedStrings.GetString(-1352022981);
    public static readonly string String106 = EmbeddedStrings.GetString(-1352019349);
    public static readonly string String107 = EmbeddedStrings.GetString(-1352014503);
    public static readonly string String108 = EmbeddedStrings.GetString(-1352019300);
    public static readonly string String109 = EmbeddedStrings.GetString(-1352022997);
    public static readonly string String110 = EmbeddedStrings.GetString(-1352022956);
    public static readonly string String111 = EmbeddedStrings.GetString(-1352019315);
    public static readonly string String112 = EmbeddedStrings.GetString(-1352019267);
    public static readonly string String113 = EmbeddedStrings.GetString(-1352022972);
    public static readonly string String114 = EmbeddedStrings.GetString(-1352022924);
    public static readonly string String115 = EmbeddedStrings.GetString(-1352022936);
    public static readonly string String116 = EmbeddedStrings.GetString(-1352022890);
    public static readonly string String117 = EmbeddedStrings.GetString(-1352019234);
    public static readonly string String118 = EmbeddedStrings.GetString(-1352019250);
    public static readonly string String119 = EmbeddedStrings.GetString(-1352022854);
    public static readonly string String120 = EmbeddedStrings.GetString(-1352019207);
    public static readonly string String121 = EmbeddedStrings.GetString(-1352022869);
    public static readonly string String122 = EmbeddedStrings.GetString(-1352019228);
    public static readonly string String123 = EmbeddedStrings.GetString(-1352019285);
    public static readonly string String124 = EmbeddedStrings.GetString(-1352022826);
    public static readonly string String125 = EmbeddedStrings.GetString(-1352022795);
    public static readonly string String126 = EmbeddedStrings.GetString(-1352013181);
    public static readonly string String127 = EmbeddedStrings.GetString(-1352022254);
    public static readonly string String128 = EmbeddedStrings.GetString(-1352022267);
    public static readonly string String129 = EmbeddedStrings.GetString(-1352022225);
    public static readonly string String130 = EmbeddedStrings.GetString(-1352022179);
    public static readonly string String131 = EmbeddedStrings.GetString(-1352022204);
    public static readonly string String132 = EmbeddedStrings.GetString(-1352022161);
    public static readonly string String133 = EmbeddedStrings.GetString(-1352022122);
    /// <summary>
    /// Field names carry only a sequence number, so the key passed to GetString is the only link
    /// from a field to its text.
    /// </summary>
    public static readonly string String134 = EmbeddedStrings.GetString(-1352022143);
    public static readonly string String135 = EmbeddedStrings.GetString(-1352022106);
    public static readonly string String136 = EmbeddedStrings.GetString(-1352022070);
    public static readonly string String137 = EmbeddedStrings.GetString(-1352022032);
    public static readonly string String138 = EmbeddedStrings.GetString(-1352022500);
    public static readonly string String139 = EmbeddedStrings.GetString(-1352022524);
    public static readonly string String140 = EmbeddedStrings.GetString(-1352022479);
    public static readonly string String141 = EmbeddedStrings.GetString(-1352014470);
    public static readonly string String142 = EmbeddedStrings.GetString(-1352022438);
    public static readonly string String143 = EmbeddedStrings.GetString(-1352022457);
    public static readonly string String144 = EmbeddedStrings.GetString(-1352022417);
    public static readonly string String145 = EmbeddedStrings.GetString(-1352022374);
    public static readonly string String146 = EmbeddedStrings.GetString(-1352022396);
    public static readonly string String147 = EmbeddedStrings.GetString(-1352022345);
    public static readonly string String148 = EmbeddedStrings.GetString(-1352022363);
    public static readonly string String149 = EmbeddedStrings.GetString(-1352016593);
    public static readonly string String150 = EmbeddedStrings.GetString(-1352016622);
    public static readonly string String151 = EmbeddedStrings.GetString(-1352016580);
    public static readonly string String152 = EmbeddedStrings.GetString(-1352009606);
    public static readonly string String153 = EmbeddedStrings.GetString(-1352016550);
    public static readonly string String154 = EmbeddedStrings.GetString(-1352016569);
    public static readonly string String155 = EmbeddedStrings.GetString(-1352022315);
    public static readonly string String156 = EmbeddedStrings.GetString(-1352022276);
    public static readonly string String157 = EmbeddedStrings.GetString(-1352022302);
    public static readonly string String158 = EmbeddedStrings.GetString(-1352023796);
    public static readonly string String159 = EmbeddedStrings.GetString(-1352016512);
    public static readonly string String160 = EmbeddedStrings.GetString(-1352016494);
    public static readonly string String161 = EmbeddedStrings.GetString(-1352016465);
    public static readonly string String162 = EmbeddedStrings.GetString(-1352016538);
    public static readonly string String163 = EmbeddedStrings.GetString(-1352016523);
    public static readonly string String164 = EmbeddedStrings.GetString(-1352023747);
    public static readonly string String165 = EmbeddedStrings.GetString(-1352023762);
    public static readonly string String166 = EmbeddedStrings.GetString(-1352023713);
    public static readonly string String167 = EmbeddedStrings.GetString(-1352023732);
    public static readonly string String168 = EmbeddedStrings.GetString(-1352016420);
    public static readonly string String169 = EmbeddedStrings.GetString(-1352012845);
    public static readonly string String170 = EmbeddedStrings.GetString(-1352012893);
    public static readonly string String171 = EmbeddedStrings.GetString(-1352013593);
    public static readonly string String172 = EmbeddedStrings.GetString(-1352013577);
    public static readonly string String173 = EmbeddedStrings.GetString(-1352016849);
    public static readonly string String174 = EmbeddedStrings.GetString(-1352016863);
    public static readonly string String175 = EmbeddedStrings.GetString(-1352023685);
    public static readonly string String176 = EmbeddedStrings.GetString(-1352016825);
    public static readonly string String177 = EmbeddedStrings.GetString(-1352023699);
    public static readonly string String178 = EmbeddedStrings.GetString(-1352016740);
    public static readonly string String179 = EmbeddedStrings.GetString(-1352016811);
    public static readonly string String180 = EmbeddedStrings.GetString(-1352023655);
    public static readonly string String181 = EmbeddedStrings.GetString(-1352023672);
    public static readonly string String182 = EmbeddedStrings.GetString(-1352023623);
    public static readonly string String183 = EmbeddedStrings.GetString(-1352023642);
    public static readonly string String184 = EmbeddedStrings.GetString(-1352016642);
    public static readonly string String185 = EmbeddedStrings.GetString(-1352016686);
    public static readonly string String186 = EmbeddedStrings.GetString(-1352016729);
    public static readonly string String187 = EmbeddedStrings.GetString(-1352016710);
    public static readonly string String188 = EmbeddedStrings.GetString(-1352016760);
    public static readonly string String189 = EmbeddedStrings.GetString(-1352023598);
    public static readonly string String190 = EmbeddedStrings.GetString(-1352023555);
    public static readonly string String191 = EmbeddedStrings.GetString(-1352023579);
    public static readonly string String192 = EmbeddedStrings.GetString(-1352018344);
    public static readonly string String193 = EmbeddedStrings.GetString(-1352016660);
    public static readonly string String194 = EmbeddedStrings.GetString(-1352024051);
    public static readonly string String195 = EmbeddedStrings.GetString(-1352024010);
    public static readonly string String196 = EmbeddedStrings.GetString(-1352024023);
    public static readonly string String197 = EmbeddedStrings.GetString(-1352023974);
    public static readonly string String198 = EmbeddedStrings.GetString(-1352009615);
    public static readonly string String199 = EmbeddedStrings.GetString(-1352023985);
    public static readonly string String200 = EmbeddedStrings.GetString(-1352023940);
    public static readonly string String201 = EmbeddedStrings.GetString(-1352023960);
    public static readonly string String202 = EmbeddedStrings.GetString(-1352023916);
    public static readonly string String203 = EmbeddedStrings.GetString(-1352023882);
    public static readonly string String204 = EmbeddedStrings.GetString(-1352023843);
    public static readonly string String205 = EmbeddedStrings.GetString(-1352023871);
    public static readonly string String206 = EmbeddedStrings.GetString(-1352023265);
    public static readonly string String207 = EmbeddedStrings.GetString(-1352023294);
    public static readonly string String208 = EmbeddedStrings.GetString(-1352023262);
    public static readonly string String209 = EmbeddedStrings.GetString(-1352023225);
    public static readonly string String210 = EmbeddedStrings.GetString(-1352013471);
    public static readonly string String211 = EmbeddedStrings.GetString(-1352023189);
    public static readonly string String212 = EmbeddedStrings.GetString(-1352023150);
    public static readonly string String213 = EmbeddedStrings.GetString(-1352023110);
    public static readonly string String214 = EmbeddedStrings.GetString(-1352023129);
    public static readonly string String215 = EmbeddedStrings.GetString(-1352023087);
    public static readonly string String216 = EmbeddedStrings.GetString(-1352023047);
    public static readonly string String217 = EmbeddedStrings.GetString(-1352023070);
    public static readonly string String218 = EmbeddedStrings.GetString(-1352023535);
    public static readonly string String219 = EmbeddedStrings.GetString(-1352023492);
    public static readonly string String220 = EmbeddedStrings.GetString(-1352023507);
    public static readonly string String221 = EmbeddedStrings.GetString(-1352023465);
    public static readonly string String222 = EmbeddedStrings.GetString(-1352023483);
    public static readonly string String223 = EmbeddedStrings.GetString(-1352015977);
    public static readonly string String224 = EmbeddedStrings.GetString(-1352015999);
    public static readonly string String225 = EmbeddedStrings.GetString(-1352023442);
    public static readonly string String226 = EmbeddedStrings.GetString(-1352023403);
    public static readonly string String227 = EmbeddedStrings.GetString(-1352015881);
    public static readonly string String228 = EmbeddedStrings.GetString(-1352023367);
    public static readonly string String229 = EmbeddedStrings.GetString(-1352023388);
    public static readonly string String230 = EmbeddedStrings.GetString(-1352015899);
    public static readonly string String231 = EmbeddedStrings.GetString(-1352023344);
    public static readonly string String232 = EmbeddedStrings.GetString(-1352023299);
    public static readonly string String233 = EmbeddedStrings.GetString(-1352016365);
    public static readonly string String234 = EmbeddedStrings.GetString(-1352016381);
    public static readonly string String235 = EmbeddedStrings.GetString(-1352020705);
    public static readonly string String236 = EmbeddedStrings.GetString(-1352020727);
    public static readonly string String237 = EmbeddedStrings.GetString(-1352020682);
    public static readonly string String238 = EmbeddedStrings.GetString(-1352020703);
    public static readonly string String239 = EmbeddedStrings.GetString(-1352020665);
    public static readonly string String240 = EmbeddedStrings.GetString(-1352020636);
    public static readonly string String241 = EmbeddedStrings.GetString(-1352009813);
    public static readonly string String242 = EmbeddedStrings.GetString(-1352020598);
    public static readonly string String243 = EmbeddedStrings.GetString(-1352016342);
    public static readonly string String244 = EmbeddedStrings.GetString(-1352016297);
    public static readonly string String245 = EmbeddedStrings.GetString(-1352020551);
    public static readonly string String246 = EmbeddedStrings.GetString(-1352020569);
    public static readonly string String247 = EmbeddedStrings.GetString(-1352013169);
    public static readonly string String248 = EmbeddedStrings.GetString(-1352020520);
    public static readonly string String249 = EmbeddedStrings.GetString(-1352016316);
    public static readonly string String250 = EmbeddedStrings.GetString(-1352020535);
    public static readonly string String251 = EmbeddedStrings.GetString(-1352020487);
    public static readonly string String252 = EmbeddedStrings.GetString(-1352016269);
    public static readonly string String253 = EmbeddedStrings.GetString(-1352020508);
    public static readonly string String254 = EmbeddedStrings.GetString(-1352020965);
    public static readonly string String255 = EmbeddedStrings.GetString(-1352020985);
    public static readonly string String256 = EmbeddedStrings.GetString(-1352020931);
    public static readonly string String257 = EmbeddedStrings.GetString(-1352016891);
    public static readonly string String258 = EmbeddedStrings.GetString(-1352020950);
    public static readonly string String259 = EmbeddedStrings.GetString(-1352020899);
    public static readonly string String260 = EmbeddedStrings.GetString(-1352020916);
    public static readonly string String261 = EmbeddedStrings.GetString(-1352018682);
    public static readonly string String262 = EmbeddedStrings.GetString(-1352020868);
    public static readonly string String263 = EmbeddedStrings.GetString(-1352012764);
    public static readonly string String264 = EmbeddedStrings.GetString(-1352020883);
    public static readonly string String265 = EmbeddedStrings.GetString(-1352020844);
    public static readonly string String266 = EmbeddedStrings.GetString(-1352020802);
    public static readonly string String267 = EmbeddedStrings.GetString(-1352020821);
    /// <summary>
    /// Code outside the class sees no field until every lookup above has run, since access waits
    /// for the static initializer to finish.
    /// </summary>
    public static readonly string String268 = EmbeddedStrings.GetString(-1352020780);
}
