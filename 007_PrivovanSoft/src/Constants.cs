/// <summary>
/// Holds a fixed set of strings. Each field is a static readonly value fetched from
/// EmbeddedStrings.GetString with its own integer key, and every field is set once when the type is
/// first initialized. After that, readers get the resolved text and never the key. The values
/// themselves are not visible in this code, so callers should refer to a field by name and never by
/// its text. Because the fields are readonly, nothing can replace them after initialization.
/// </summary>
internal static class Constants
{
    public static readonly string Value01 = EmbeddedStrings.GetString(-1352020470);
    public static readonly string Value02 = EmbeddedStrings.GetString(-1352028891);
    public static readonly string Value03 = EmbeddedStrings.GetString(-1352028840);
    public static readonly string Value04 = EmbeddedStrings.GetString(-1352009952);
    public static readonly string Value05 = EmbeddedStrings.GetString(-1352028861);
    public static readonly string Value06 = EmbeddedStrings.GetString(-1352028823);
    public static readonly string Value07 = EmbeddedStrings.GetString(-1352028786);
    public static readonly string Value08 = EmbeddedStrings.GetString(-1352028746);
    public static readonly string Value09 = EmbeddedStrings.GetString(-1352028758);
    public static readonly string Value10 = EmbeddedStrings.GetString(-1352028767);
    public static readonly string Value11 = EmbeddedStrings.GetString(-1352028718);
    public static readonly string Value12 = EmbeddedStrings.GetString(-1352028730);
    public static readonly string Value13 = EmbeddedStrings.GetString(-1352028677);
    public static readonly string Value14 = EmbeddedStrings.GetString(-1352028700);
    public static readonly string Value15 = EmbeddedStrings.GetString(-1352029162);
    public static readonly string Value16 = EmbeddedStrings.GetString(-1352029178);
    public static readonly string Value17 = EmbeddedStrings.GetString(-1352029127);
    public static readonly string Value18 = EmbeddedStrings.GetString(-1352029140);
    public static readonly string Value19 = EmbeddedStrings.GetString(-1352029090);
    public static readonly string Value20 = EmbeddedStrings.GetString(-1352029106);
    public static readonly string Value21 = EmbeddedStrings.GetString(-1352029119);
    public static readonly string Value22 = EmbeddedStrings.GetString(-1352029071);
    public static readonly string Value23 = EmbeddedStrings.GetString(-1352029088);
    public static readonly string Value24 = EmbeddedStrings.GetString(-1352029040);
    public static readonly string Value25 = EmbeddedStrings.GetString(-1352029049);
    public static readonly string Value26 = EmbeddedStrings.GetString(-1352029008);
    public static readonly string Value27 = EmbeddedStrings.GetString(-1352020037);
    public static readonly string Value28 = EmbeddedStrings.GetString(-1352029022);
    public static readonly string Value29 = EmbeddedStrings.GetString(-1352028979);
    public static readonly string Value30 = EmbeddedStrings.GetString(-1352028937);
    public static readonly string Value31 = EmbeddedStrings.GetString(-1352028956);
    public static readonly string Value32 = EmbeddedStrings.GetString(-1352028392);
    public static readonly string Value33 = EmbeddedStrings.GetString(-1352028406);
    public static readonly string Value34 = EmbeddedStrings.GetString(-1352028356);
    public static readonly string Value35 = EmbeddedStrings.GetString(-1352028369);
    public static readonly string Value36 = EmbeddedStrings.GetString(-1352028381);
    public static readonly string Value37 = EmbeddedStrings.GetString(-1352028329);
    public static readonly string Value38 = EmbeddedStrings.GetString(-1352028348);
    public static readonly string Value39 = EmbeddedStrings.GetString(-1352028303);
    public static readonly string Value40 = EmbeddedStrings.GetString(-1352028317);
    public static readonly string Value41 = EmbeddedStrings.GetString(-1352028269);
    public static readonly string Value42 = EmbeddedStrings.GetString(-1352028281);
    public static readonly string Value43 = EmbeddedStrings.GetString(-1352028231);
    public static readonly string Value44 = EmbeddedStrings.GetString(-1352028247);
    public static readonly string Value45 = EmbeddedStrings.GetString(-1352028200);
    public static readonly string Value46 = EmbeddedStrings.GetString(-1352028216);
    public static readonly string Value47 = EmbeddedStrings.GetString(-1352028167);
    public static readonly string Value48 = EmbeddedStrings.GetString(-1352028186);
    public static readonly string Value49 = EmbeddedStrings.GetString(-1352028650);
    public static readonly string Value50 = EmbeddedStrings.GetString(-1352028662);
    public static readonly string Value51 = EmbeddedStrings.GetString(-1352028671);
    public static readonly string Value52 = EmbeddedStrings.GetString(-1352015484);
    public static readonly string Value53 = EmbeddedStrings.GetString(-1352028621);
    public static readonly string Value54 = EmbeddedStrings.GetString(-1352028640);
    public static readonly string Value55 = EmbeddedStrings.GetString(-1352028590);
    public static readonly string Value56 = EmbeddedStrings.GetString(-1352018719);
    public static readonly string Value57 = EmbeddedStrings.GetString(-1352028607);
    public static readonly string Value58 = EmbeddedStrings.GetString(-1352028562);
    public static readonly string Value59 = EmbeddedStrings.GetString(-1352028576);
    public static readonly string Value60 = EmbeddedStrings.GetString(-1352028523);
    public static readonly string Value61 = EmbeddedStrings.GetString(-1352012337);
    public static readonly string Value62 = EmbeddedStrings.GetString(-1352028537);
    public static readonly string Value63 = EmbeddedStrings.GetString(-1352028488);
    public static readonly string Value64 = EmbeddedStrings.GetString(-1352028502);
    public static readonly string Value65 = EmbeddedStrings.GetString(-1352008812);
    public static readonly string Value66 = EmbeddedStrings.GetString(-1352023974);
    public static readonly string Value67 = EmbeddedStrings.GetString(-1352028449);
    public static readonly string Value68 = EmbeddedStrings.GetString(-1352028461);
    public static readonly string Value69 = EmbeddedStrings.GetString(-1352012551);
    public static readonly string Value70 = EmbeddedStrings.GetString(-1352028480);
    public static readonly string Value71 = EmbeddedStrings.GetString(-1352028434);
    public static readonly string Value72 = EmbeddedStrings.GetString(-1352029923);
    public static readonly string Value73 = EmbeddedStrings.GetString(-1352029939);
    public static readonly string Value74 = EmbeddedStrings.GetString(-1352029889);
    public static readonly string Value75 = EmbeddedStrings.GetString(-1352029904);
    public static readonly string Value76 = EmbeddedStrings.GetString(-1352029917);
    public static readonly string Value77 = EmbeddedStrings.GetString(-1352029870);
    public static readonly string Value78 = EmbeddedStrings.GetString(-1352029883);
    public static readonly string Value79 = EmbeddedStrings.GetString(-1352029834);
    public static readonly string Value80 = EmbeddedStrings.GetString(-1352029854);
    public static readonly string Value81 = EmbeddedStrings.GetString(-1352029804);
    public static readonly string Value82 = EmbeddedStrings.GetString(-1352029818);
    public static readonly string Value83 = EmbeddedStrings.GetString(-1352029765);
    public static readonly string Value84 = EmbeddedStrings.GetString(-1352029784);
}
