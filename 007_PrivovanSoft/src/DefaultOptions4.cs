/// <summary>
/// Mutable static defaults: a StringTable name, a resolver, a default node and mode 0.
/// </summary>
internal static class DefaultOptions4
{
    public static string Name = StringTable.V;
    public static IResolver Resolver = RuleSets.NodeRuleL;
    public static INode DefaultValue = PropertyDefaults.PropertyDefault074;
    public static DisplayMode2 Mode = 0;
}
