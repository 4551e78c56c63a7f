/// <summary>
/// Reassignable process-wide defaults; the item resolver is a RuleSets.Sequence of ParsedVectorRule
/// followed by AnyValueMatcher, and flags start at DisplayMode2.Inherited.
/// </summary>
internal static class DefaultValues6
{
    public static string DefaultCulture = StringTable.s9;
    public static IResolver DefaultItems = RuleSets.Sequence(new IResolver[]
    {
        RuleSets.ParsedVectorRule,
        RuleSets.AnyValueMatcher
    });
    public static INode DefaultProvider = PropertyDefaults.PropertyDefault153;
    public static DisplayMode2 DefaultFlags = DisplayMode2.Inherited;
}
