/// <summary>
/// Static defaults: a name, a lookup node, the default display mode, and a resolver that matches a
/// grouped union of two rules followed by any value.
/// </summary>
internal static class DefaultResolvers
{
    public static string DefaultName = StringTable.CB;
    public static IResolver DefaultResolver = RuleSets.Sequence([QueryExtensions.AsGroup(RuleSets.Union([RuleSets.TextRuleA, RuleSets.NodeRuleCF])), RuleSets.AnyValueMatcher]);
    public static INode DefaultLookup = PropertyDefaults.PropertyDefault020;
    public static DisplayMode2 DefaultMode = default;
}
