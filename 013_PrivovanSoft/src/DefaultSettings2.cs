/// <summary>
/// Static defaults: a font name, one fallback font name, a style provider, a format key and
/// StyleKind.Default; only DefaultFormat is not readonly.
/// </summary>
internal static class DefaultSettings2
{
    public static readonly string DefaultFontName = StyleStrings.Lh;
    public static readonly string[] FallbackFontNames = new[]{StyleStrings.Sh};
    public static readonly StyleProvider DefaultStyle = StyleSource.yh;
    public static IKey DefaultFormat = StyleFactory.Xh;
    public static readonly StyleKind DefaultAlignment = StyleKind.Default;
}
