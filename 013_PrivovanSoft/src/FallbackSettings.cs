/// <summary>
/// Writable static fallbacks for font name, style provider, format key and alignment, which starts
/// as StyleKind.None.
/// </summary>
internal static class FallbackSettings
{
    public static string FallbackFontName = StyleStrings.f;
    public static StyleProvider FallbackStyle = StyleSource.Jh;
    public static IKey FallbackFormat = StyleFactory.U9;
    public static StyleKind FallbackAlignment = StyleKind.None;
}
