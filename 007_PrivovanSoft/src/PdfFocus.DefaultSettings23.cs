/// <summary>
/// Four public, non-readonly defaults that any code can reassign for the whole process; the mode
/// starts at DisplayMode2.None.
/// </summary>
internal static class DefaultSettings23
{
    public static string DefaultName = StringTable.gA;
    public static IResolver DefaultSource = RuleSets.NodeRuleCK;
    public static INode DefaultHandler = PropertyDefaults.PropertyDefault094;
    public static DisplayMode2 DefaultMode = DisplayMode2.None;
}
