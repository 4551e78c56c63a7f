/// <summary>
/// The static constructor fills these public defaults once, on first use: a label, a rule set, a
/// property default and the zero DisplayMode2.
/// </summary>
internal static class DefaultRenderSettings
{
    public static string defaultLabel;

    public static NA defaultStyle;

    public static K9 defaultTheme;

    public static DisplayMode2 defaultMode;

    static DefaultRenderSettings()
    {
        defaultLabel = hL.P9;
        defaultStyle = RuleSets.NodeRuleAC;
        defaultTheme = PropertyDefaults.PropertyDefault102;
        defaultMode = default(DisplayMode2);
    }
}
