/// <summary>
/// Static settings whose parser intersects three rules, each given a fallback default via
/// WithFallback, and wraps the intersection with AnyOfWrap; the other fields hold a label, a null
/// default node, the Flex priority and three keyword strings.
/// </summary>
internal static class ParserSettings
{
    public static string Label = StringTable.Ig;

    public static IResolver Parser = RuleSets.AnyOfWrap(RuleSets.Intersection(new IResolver[]
    {
        QueryExtensions.WithFallback(RuleSets.TimeRule, PropertyDefaults.PropertyDefault117),
        QueryExtensions.WithFallback(RuleSets.NodeRuleH, PropertyDefaults.PropertyDefault116),
        QueryExtensions.WithFallback(RuleSets.SequenceRule, PropertyDefaults.PropertyDefault115)
    }));

    public static INode Default = null;

    public static DisplayMode2 Priority = DisplayMode2.Flex;

    public static string[] Keywords = new string[]
    {
    StringTable.dg,
    StringTable.Eg,
    StringTable.xg
    };
}
