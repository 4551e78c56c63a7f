/// <summary>
/// Static defaults: a name, a resolver built by passing three node rules, each given a property
/// default through WithFallback, to Intersection and then AnyOfWrap, a null handler, display mode
/// 17 and three tags.
/// </summary>
internal static class DefaultConfig4 {
    public static string name = hL.u9;
    public static IResolver keys = RuleSets.AnyOfWrap(RuleSets.Intersection(new IResolver[] { QueryExtensions.WithFallback(RuleSets.NodeRuleJ, PropertyDefaults.PropertyDefault119), QueryExtensions.WithFallback(RuleSets.NodeRuleI, PropertyDefaults.PropertyDefault120), QueryExtensions.WithFallback(RuleSets.NodeRuleBZ, PropertyDefaults.PropertyDefault121) }));
    public static INode handler = null;
    public static DisplayMode2 mode = (DisplayMode2)17;
    public static string[] tags = { hL.Z9, hL.oh, hL.lh };
}
