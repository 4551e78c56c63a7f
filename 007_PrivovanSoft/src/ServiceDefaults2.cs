/// <summary>
/// Static, assignable defaults: a name, a resolver rule, a default node and no display flags.
/// </summary>
internal static class ServiceDefaults2
{
    public static string DefaultName = StringTable.Rg;
    public static IResolver DefaultPolicy = RuleSets.NodeRuleAS;
    public static INode DefaultValue = PropertyDefaults.PropertyDefault176;
    public static DisplayMode2 DefaultFlags = DisplayMode2.None;
}
