/// <summary>
/// Static defaults: a StringTable name, a resolver that runs the offset rule and then a leaf rule,
/// no handler, and mode zero.
/// </summary>
internal static class DefaultValues5
{
    public static string DefaultName = StringTable.E9;
    public static IResolver DefaultFilters = RuleSets.Sequence(new IResolver[] { RuleSets.OffsetRule, RuleSets.Leaf(PropertyDefaults.PropertyDefault179) });
    public static INode DefaultHandler = null;
    public static DisplayMode2 DefaultMode = 0;
}
