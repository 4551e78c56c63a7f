/// <summary>
/// Holds reassignable static primary style defaults: a name, a one-element alias list, a provider,
/// a key and the Extended style kind.
/// </summary>
internal static class StyleDefaults
{
    public static string DefaultName = StyleStrings.PrimaryName;

    public static string[] DefaultNames = new string[1] { StyleStrings.PrimaryAlias };

    public static StyleProvider DefaultFormat = StyleSource.Primary;

    public static IKey DefaultAlignment = StyleFactory.PrimaryKey;

    public static StyleKind DefaultWeight = StyleKind.Extended;
}
