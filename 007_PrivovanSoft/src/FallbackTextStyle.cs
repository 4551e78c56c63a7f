/// <summary> Fallback text style values. </summary>
internal static class FallbackTextStyle
{
    /// <summary> Primary font name. </summary>
    public static string PrimaryFontName = StringTable.UA;

    /// <summary> Fallback font names. </summary>
    public static string[] FallbackFontList = new string[] { StringTable.xA, StringTable.CA, StringTable.J };

    /// <summary> Fallback font family. </summary>
    public static IResolver FallbackFontFamily = RuleSets.NodeRuleBU;

    /// <summary> Fallback font style. </summary>
    public static INode FallbackFontStyle = PropertyDefaults.PropertyDefault042;

    /// <summary> Fallback font size. </summary>
    public static DisplayMode2 FallbackFontSize = DisplayMode2.Default;
}
