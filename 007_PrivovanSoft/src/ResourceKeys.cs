/// <summary>
/// Forty read-only lookup keys, each built once by EmbeddedStrings.GetString during the class's
/// static initialization and then shared by every reader. Fields are initialized in declaration
/// order, so LookupKey01 is fetched first and LookupKey40 last. Because the fields are readonly,
/// code that needs another key must add a field rather than reassign one.
/// </summary>
internal static class ResourceKeys
{
    /// <summary>
    /// Each id is passed to GetString unchanged. If any call throws, the whole type initializer
    /// fails, and every later use of ResourceKeys throws TypeInitializationException, not only uses
    /// of that one key.
    /// </summary>
    public static readonly string LookupKey01 = EmbeddedStrings.GetString(-1352013577);
    public static readonly string LookupKey02 = EmbeddedStrings.GetString(-1352013593);
    public static readonly string LookupKey03 = EmbeddedStrings.GetString(-1352013036);
    public static readonly string LookupKey04 = EmbeddedStrings.GetString(-1352012993);
    public static readonly string LookupKey05 = EmbeddedStrings.GetString(-1352013017);
    public static readonly string LookupKey06 = EmbeddedStrings.GetString(-1352012978);
    public static readonly string LookupKey07 = EmbeddedStrings.GetString(-1352012933);
    public static readonly string LookupKey08 = EmbeddedStrings.GetString(-1352012949);
    public static readonly string LookupKey09 = EmbeddedStrings.GetString(-1352012907);
    public static readonly string LookupKey10 = EmbeddedStrings.GetString(-1352012866);
    public static readonly string LookupKey11 = EmbeddedStrings.GetString(-1352012893);
    public static readonly string LookupKey12 = EmbeddedStrings.GetString(-1352012845);
    public static readonly string LookupKey13 = EmbeddedStrings.GetString(-1352012864);
    public static readonly string LookupKey14 = EmbeddedStrings.GetString(-1352012821);
    public static readonly string LookupKey15 = EmbeddedStrings.GetString(-1352013293);
    public static readonly string LookupKey16 = EmbeddedStrings.GetString(-1352013254);
    public static readonly string LookupKey17 = EmbeddedStrings.GetString(-1352013273);
    public static readonly string LookupKey18 = EmbeddedStrings.GetString(-1352013225);
    public static readonly string LookupKey19 = EmbeddedStrings.GetString(-1352013247);
    /// <summary>
    /// The keys are ordinary strings, so consumers compare them by value; the field number says
    /// nothing about the text a key holds.
    /// </summary>
    public static readonly string LookupKey20 = EmbeddedStrings.GetString(-1352013206);
    public static readonly string LookupKey21 = EmbeddedStrings.GetString(-1352013169);
    public static readonly string LookupKey22 = EmbeddedStrings.GetString(-1352013181);
    public static readonly string LookupKey23 = EmbeddedStrings.GetString(-1352013132);
    public static readonly string LookupKey24 = EmbeddedStrings.GetString(-1352013149);
    public static readonly string LookupKey25 = EmbeddedStrings.GetString(-1352013105);
    public static readonly string LookupKey26 = EmbeddedStrings.GetString(-1352013062);
    public static readonly string LookupKey27 = EmbeddedStrings.GetString(-1352011963);
    public static readonly string LookupKey28 = EmbeddedStrings.GetString(-1352013077);
    public static readonly string LookupKey29 = EmbeddedStrings.GetString(-1352018663);
    public static readonly string LookupKey30 = EmbeddedStrings.GetString(-1352018682);
    public static readonly string LookupKey31 = EmbeddedStrings.GetString(-1352014470);
    public static readonly string LookupKey32 = EmbeddedStrings.GetString(-1352018636);
    public static readonly string LookupKey33 = EmbeddedStrings.GetString(-1352018645);
    public static readonly string LookupKey34 = EmbeddedStrings.GetString(-1352018608);
    public static readonly string LookupKey35 = EmbeddedStrings.GetString(-1352018574);
    public static readonly string LookupKey36 = EmbeddedStrings.GetString(-1352018540);
    public static readonly string LookupKey37 = EmbeddedStrings.GetString(-1352018502);
    public static readonly string LookupKey38 = EmbeddedStrings.GetString(-1352018523);
    public static readonly string LookupKey39 = EmbeddedStrings.GetString(-1352015470);
    public static readonly string LookupKey40 = EmbeddedStrings.GetString(-1352013547);
}
