/// <summary>
/// Public static font defaults, set once by the static constructor on first use: a name, a
/// three-name array, a rule set, a property default and the zero DisplayMode2.
/// </summary>
internal static class DefaultFontSettings
{
    public static string defaultName;

    public static string[] defaultNames;

    public static NA defaultProvider;

    public static K9 defaultKind;

    public static DisplayMode2 defaultFlag;

    static DefaultFontSettings()
    {
        defaultName = hL.yA;
        defaultNames = new string[3] { hL.xA, hL.o, hL.J };
        defaultProvider = RuleSets.NodeRuleBU;
        defaultKind = PropertyDefaults.PropertyDefault039;
        defaultFlag = default(DisplayMode2);
    }
}
