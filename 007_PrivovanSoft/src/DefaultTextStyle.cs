/// <summary> Default text style values. </summary>
internal static class DefaultTextStyle
{
    /// <summary> Default font name. </summary>
    public static string DefaultFontName = StringTable.x9;

    /// <summary> Default font family. </summary>
    public static IResolver DefaultFontFamily = RuleSets.HeightRuleA;

    /// <summary> Default font style. </summary>
    public static INode DefaultFontStyle = PropertyDefaults.PropertyDefault101;

    /// <summary> Default font size. </summary>
    public static DisplayMode2 DefaultFontSize = DisplayMode2.Block;
}
