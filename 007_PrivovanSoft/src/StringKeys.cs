/// <summary>
/// Holds 58 readonly strings, each fetched once from EmbeddedStrings by a fixed numeric key when
/// the class is initialized; after that, every read is a plain field access. The initializers run
/// in the order the fields are written, so StringConstant01 is looked up first. If any GetString
/// call throws, the runtime reports a TypeInitializationException, and every later access to any
/// field of this class throws as well.
/// </summary>
internal static class StringKeys
{
    /// <summary>
    /// Each field is bound to its key, not to the number in its name: renaming or reordering fields
    /// keeps each string, while changing a key changes the string that field holds.
    /// </summary>
    public static readonly string StringConstant01 = EmbeddedStrings.GetString(-1352075966);
    public static readonly string StringConstant02 = EmbeddedStrings.GetString(-1352075922);
    public static readonly string StringConstant03 = EmbeddedStrings.GetString(-1352075873);
    public static readonly string StringConstant04 = EmbeddedStrings.GetString(-1352075896);
    public static readonly string StringConstant05 = EmbeddedStrings.GetString(-1352075850);
    public static readonly string StringConstant06 = EmbeddedStrings.GetString(-1352075867);
    public static readonly string StringConstant07 = EmbeddedStrings.GetString(-1352075816);
    public static readonly string StringConstant08 = EmbeddedStrings.GetString(-1352075827);
    public static readonly string StringConstant09 = EmbeddedStrings.GetString(-1352075837);
    public static readonly string StringConstant10 = EmbeddedStrings.GetString(-1352075787);
    public static readonly string StringConstant11 = EmbeddedStrings.GetString(-1352075802);
    public static readonly string StringConstant12 = EmbeddedStrings.GetString(-1352076269);
    public static readonly string StringConstant13 = EmbeddedStrings.GetString(-1352076227);
    public static readonly string StringConstant14 = EmbeddedStrings.GetString(-1352076249);
    public static readonly string StringConstant15 = EmbeddedStrings.GetString(-1352076207);
    public static readonly string StringConstant16 = EmbeddedStrings.GetString(-1352076163);
    public static readonly string StringConstant17 = EmbeddedStrings.GetString(-1352076178);
    public static readonly string StringConstant18 = EmbeddedStrings.GetString(-1352076189);
    public static readonly string StringConstant19 = EmbeddedStrings.GetString(-1352076138);
    public static readonly string StringConstant20 = EmbeddedStrings.GetString(-1352076147);
    public static readonly string StringConstant21 = EmbeddedStrings.GetString(-1352076100);
    public static readonly string StringConstant22 = EmbeddedStrings.GetString(-1352076124);
    public static readonly string StringConstant23 = EmbeddedStrings.GetString(-1352076080);
    public static readonly string StringConstant24 = EmbeddedStrings.GetString(-1352076093);
    public static readonly string StringConstant25 = EmbeddedStrings.GetString(-1352076055);
    public static readonly string StringConstant26 = EmbeddedStrings.GetString(-1352075500);
    public static readonly string StringConstant27 = EmbeddedStrings.GetString(-1352075511);
    public static readonly string StringConstant28 = EmbeddedStrings.GetString(-1352032183);
    public static readonly string StringConstant29 = EmbeddedStrings.GetString(-1352075473);
    public static readonly string StringConstant30 = EmbeddedStrings.GetString(-1352075487);
    public static readonly string StringConstant31 = EmbeddedStrings.GetString(-1352075434);
    public static readonly string StringConstant32 = EmbeddedStrings.GetString(-1352075448);
    public static readonly string StringConstant33 = EmbeddedStrings.GetString(-1352075399);
    public static readonly string StringConstant34 = EmbeddedStrings.GetString(-1352075369);
    public static readonly string StringConstant35 = EmbeddedStrings.GetString(-1352075389);
    public static readonly string StringConstant36 = EmbeddedStrings.GetString(-1352075335);
    public static readonly string StringConstant37 = EmbeddedStrings.GetString(-1352075347);
    public static readonly string StringConstant38 = EmbeddedStrings.GetString(-1352075308);
    public static readonly string StringConstant39 = EmbeddedStrings.GetString(-1352075265);
    public static readonly string StringConstant40 = EmbeddedStrings.GetString(-1352075290);
    public static readonly string StringConstant41 = EmbeddedStrings.GetString(-1352075764);
    public static readonly string StringConstant42 = EmbeddedStrings.GetString(-1352075720);
    public static readonly string StringConstant43 = EmbeddedStrings.GetString(-1352075729);
    public static readonly string StringConstant44 = EmbeddedStrings.GetString(-1352075743);
    public static readonly string StringConstant45 = EmbeddedStrings.GetString(-1352075699);
    public static readonly string StringConstant46 = EmbeddedStrings.GetString(-1352075712);
    public static readonly string StringConstant47 = EmbeddedStrings.GetString(-1352075661);
    public static readonly string StringConstant48 = EmbeddedStrings.GetString(-1352075671);
    public static readonly string StringConstant49 = EmbeddedStrings.GetString(-1352075634);
    public static readonly string StringConstant50 = EmbeddedStrings.GetString(-1352075648);
    public static readonly string StringConstant51 = EmbeddedStrings.GetString(-1352075602);
    public static readonly string StringConstant52 = EmbeddedStrings.GetString(-1352075613);
    public static readonly string StringConstant53 = EmbeddedStrings.GetString(-1352075568);
    public static readonly string StringConstant54 = EmbeddedStrings.GetString(-1352075579);
    public static readonly string StringConstant55 = EmbeddedStrings.GetString(-1352075547);
    public static readonly string StringConstant56 = EmbeddedStrings.GetString(-1352077033);
    public static readonly string StringConstant57 = EmbeddedStrings.GetString(-1352076993);
    public static readonly string StringConstant58 = EmbeddedStrings.GetString(-1352077006);
}
