/// <summary>
/// Holds four reassignable static defaults, taken from the shared style sources' secondary members,
/// with Basic as the style kind.
/// </summary>
internal static class AlternateDefaults
{
    public static string AlternateName = StyleStrings.SecondaryName;

    public static StyleProvider AlternateAlignment = StyleSource.Secondary;

    public static IKey AlternateFormat = StyleFactory.SecondaryKey;

    public static StyleKind AlternateWeight = StyleKind.Basic;
}
