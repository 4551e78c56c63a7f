/// <summary>
/// Static bundle of name, rule set, default handler and mode for DisplayMode2.Alternate.
/// </summary>
internal static class AlternateProfile
{
    public static string Name = StringTable.W9;
    public static IResolver Category = RuleSets.NodeRuleAN;
    public static INode Handler = PropertyDefaults.PropertyDefault154;
    public static DisplayMode2 Mode = DisplayMode2.Alternate;
}
