/// <summary>
/// Static defaults: one label, a one-element label array, a grouped rule resolver, a default node,
/// and display mode zero.
/// </summary>
internal static class DefaultProviders
{
    public static string Label = StringTable.p;

    public static string[] Labels = new string[] { StringTable.b };

    public static IResolver Resolver = QueryExtensions.AsGroup(RuleSets.NodeRuleQ);

    public static INode DefaultValue = PropertyDefaults.PropertyDefault055;

    public static DisplayMode2 Kind = (DisplayMode2)0;
}
