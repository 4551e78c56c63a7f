/// <summary>
/// Seventeen read-only key strings, each produced once by EmbeddedStrings.GetString during the
/// class's static initialization, in declaration order, and then shared by every reader. Because
/// the fields are readonly, a different key needs a new field rather than a reassignment. If
/// GetString throws for any id, the type initializer fails and every later access to HeaderKeys
/// throws TypeInitializationException.
/// </summary>
internal static class HeaderKeys
{
    public static readonly string HeaderKey01 = EmbeddedStrings.GetString(-1352009886);
    public static readonly string HeaderKey02 = EmbeddedStrings.GetString(-1352009832);
    public static readonly string HeaderKey03 = EmbeddedStrings.GetString(-1352009839);
    public static readonly string HeaderKey04 = EmbeddedStrings.GetString(-1352009849);
    public static readonly string HeaderKey05 = EmbeddedStrings.GetString(-1352009796);
    public static readonly string HeaderKey06 = EmbeddedStrings.GetString(-1352009806);
    public static readonly string HeaderKey07 = EmbeddedStrings.GetString(-1352009813);
    public static readonly string HeaderKey08 = EmbeddedStrings.GetString(-1352009823);
    public static readonly string HeaderKey09 = EmbeddedStrings.GetString(-1352009769);
    public static readonly string HeaderKey10 = EmbeddedStrings.GetString(-1352009784);
    public static readonly string HeaderKey11 = EmbeddedStrings.GetString(-1352009731);
    public static readonly string HeaderKey12 = EmbeddedStrings.GetString(-1352009745);
    public static readonly string HeaderKey13 = EmbeddedStrings.GetString(-1352009759);
    public static readonly string HeaderKey14 = EmbeddedStrings.GetString(-1352010223);
    public static readonly string HeaderKey15 = EmbeddedStrings.GetString(-1352010233);
    public static readonly string HeaderKey16 = EmbeddedStrings.GetString(-1352010182);
    public static readonly string HeaderKey17 = EmbeddedStrings.GetString(-1352010189);
}
