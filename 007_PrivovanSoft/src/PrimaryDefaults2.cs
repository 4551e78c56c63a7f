/// <summary>
/// Static defaults for the primary entry: its name, a single alias, a resolver rule, a format node
/// and an inherited display mode.
/// </summary>
internal static class PrimaryDefaults2
{
    public static string PrimaryName = StringTable.xh;

    public static string[] PrimaryAliases = new string[1] { StringTable.vh };

    public static IResolver PrimaryProvider = RuleSets.NodeRuleR;

    public static INode PrimaryFormat = PropertyDefaults.PropertyDefault022;

    public static DisplayMode2 PrimaryMode = DisplayMode2.Inherited;
}
