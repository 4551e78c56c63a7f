/// <summary>
/// Holds 46 strings, each fetched from EmbeddedStrings by key once when the class is first used and
/// read-only afterwards.
/// </summary>
internal static class StringConstants
{
    /// <summary>
    /// The type initializer assigns these fields in declaration order. If any GetString call
    /// throws, every later use of the class fails with TypeInitializationException.
    /// </summary>
    public static readonly string Value01 = EmbeddedStrings.GetString(-1352020799);

    public static readonly string Value02 = EmbeddedStrings.GetString(-1352020748);

    public static readonly string Value03 = EmbeddedStrings.GetString(-1352020760);

    public static readonly string Value04 = EmbeddedStrings.GetString(-1352020201);

    public static readonly string Value05 = EmbeddedStrings.GetString(-1352020221);

    public static readonly string Value06 = EmbeddedStrings.GetString(-1352020178);

    public static readonly string Value07 = EmbeddedStrings.GetString(-1352020129);

    public static readonly string Value08 = EmbeddedStrings.GetString(-1352020147);

    public static readonly string Value09 = EmbeddedStrings.GetString(-1352020102);

    public static readonly string Value10 = EmbeddedStrings.GetString(-1352020114);

    public static readonly string Value11 = EmbeddedStrings.GetString(-1352020127);

    public static readonly string Value12 = EmbeddedStrings.GetString(-1352020076);

    public static readonly string Value13 = EmbeddedStrings.GetString(-1352020090);

    public static readonly string Value14 = EmbeddedStrings.GetString(-1352013547);

    public static readonly string Value15 = EmbeddedStrings.GetString(-1352020037);

    public static readonly string Value16 = EmbeddedStrings.GetString(-1352020049);

    public static readonly string Value17 = EmbeddedStrings.GetString(-1352012158);

    public static readonly string Value18 = EmbeddedStrings.GetString(-1352012108);

    public static readonly string Value19 = EmbeddedStrings.GetString(-1352020064);

    public static readonly string Value20 = EmbeddedStrings.GetString(-1352020014);

    public static readonly string Value21 = EmbeddedStrings.GetString(-1352020030);

    public static readonly string Value22 = EmbeddedStrings.GetString(-1352019986);

    public static readonly string Value23 = EmbeddedStrings.GetString(-1352015490);

    public static readonly string Value24 = EmbeddedStrings.GetString(-1352020458);

    public static readonly string Value25 = EmbeddedStrings.GetString(-1352020470);

    public static readonly string Value26 = EmbeddedStrings.GetString(-1352020420);

    public static readonly string Value27 = EmbeddedStrings.GetString(-1352020433);

    public static readonly string Value28 = EmbeddedStrings.GetString(-1352020386);

    public static readonly string Value29 = EmbeddedStrings.GetString(-1352020403);

    public static readonly string Value30 = EmbeddedStrings.GetString(-1352020356);

    public static readonly string Value31 = EmbeddedStrings.GetString(-1352020372);

    public static readonly string Value32 = EmbeddedStrings.GetString(-1352020323);

    public static readonly string Value33 = EmbeddedStrings.GetString(-1352020338);

    public static readonly string Value34 = EmbeddedStrings.GetString(-1352020348);

    public static readonly string Value35 = EmbeddedStrings.GetString(-1352020294);

    public static readonly string Value36 = EmbeddedStrings.GetString(-1352020308);

    public static readonly string Value37 = EmbeddedStrings.GetString(-1352020260);

    public static readonly string Value38 = EmbeddedStrings.GetString(-1352020279);

    public static readonly string Value39 = EmbeddedStrings.GetString(-1352020233);

    public static readonly string Value40 = EmbeddedStrings.GetString(-1352021730);

    public static readonly string Value41 = EmbeddedStrings.GetString(-1352021745);

    public static readonly string Value42 = EmbeddedStrings.GetString(-1352012382);

    public static readonly string Value43 = EmbeddedStrings.GetString(-1352021703);

    public static readonly string Value44 = EmbeddedStrings.GetString(-1352021716);

    public static readonly string Value45 = EmbeddedStrings.GetString(-1352021665);

    public static readonly string Value46 = EmbeddedStrings.GetString(-1352013753);
}
