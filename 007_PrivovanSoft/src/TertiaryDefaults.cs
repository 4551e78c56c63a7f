/// <summary>
/// Static defaults for the tertiary entry: its name, a resolver rule, a format node and an
/// inherited display mode.
/// </summary>
internal static class TertiaryDefaults
{
    public static string TertiaryName = StringTable.cg;

    public static IResolver TertiaryProvider = RuleSets.NodeRuleW;

    public static INode TertiaryFormat = PropertyDefaults.PropertyDefault106;

    public static DisplayMode2 TertiaryMode = DisplayMode2.Inherited;
}
