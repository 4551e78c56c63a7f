/// <summary>
/// Static theme defaults: a default name, three theme names, a converter from StyleSource, a style
/// from StyleFactory and alignment kind 12.
/// </summary>
internal static class ToolSettings
{
    public static string DefaultTheme = StyleStrings.IA;
    public static string[] ThemeNames = new string[]
    {
        StyleStrings.xA,
        StyleStrings.uA,
        StyleStrings.dA
    };
    public static StyleProvider ThemeConverter = StyleSource.eoi;
    public static IKey ThemeStyle = StyleFactory.Q;
    public static StyleKind ThemeAlignment = (StyleKind)12;
}
