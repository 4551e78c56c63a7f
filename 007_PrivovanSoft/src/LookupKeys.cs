/// <summary>
/// Ten read-only string names, each fetched once from EmbeddedStrings by a fixed integer key when
/// the class is first initialized, so callers share one value per name instead of repeating the
/// lookup.
/// </summary>
internal static class LookupKeys
{
    public static readonly string FirstName = EmbeddedStrings.GetString(-1352021943);

    public static readonly string SecondName = EmbeddedStrings.GetString(-1352021895);

    public static readonly string ThirdName = EmbeddedStrings.GetString(-1352021912);

    public static readonly string FourthName = EmbeddedStrings.GetString(-1352021864);

    public static readonly string FifthName = EmbeddedStrings.GetString(-1352021879);

    public static readonly string SixthName = EmbeddedStrings.GetString(-1352021831);

    public static readonly string SeventhName = EmbeddedStrings.GetString(-1352021845);

    public static readonly string EighthName = EmbeddedStrings.GetString(-1352021800);

    public static readonly string NinthName = EmbeddedStrings.GetString(-1352021811);

    public static readonly string TenthName = EmbeddedStrings.GetString(-1352021766);
}
