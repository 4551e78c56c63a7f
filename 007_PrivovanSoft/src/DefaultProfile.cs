/// <summary>
/// Static bundle of name, rule set, default handler and mode for DisplayMode2.Default.
/// </summary>
internal static class DefaultProfile
{
    public static string Name = StringTable.F;
    public static IResolver Category = RuleSets.NodeRuleK;
    public static INode Handler = PropertyDefaults.PropertyDefault073;
    public static DisplayMode2 Mode = DisplayMode2.Default;
}
