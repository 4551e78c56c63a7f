/// <summary>
/// Holds writable static defaults: a label, one alias, a resolver sequence of a grouped text rule
/// and an any-value matcher, a converter node and a display mode.
/// </summary>
internal static class DefaultSettings16
{
    public static string Label = StringTable.k;
    public static string[] Aliases = new string[]{StringTable.b};
    public static IResolver Chain = RuleSets.Sequence(new IResolver[]{QueryExtensions.AsGroup(RuleSets.TextRuleA), RuleSets.AnyValueMatcher});
    public static INode Converter = PropertyDefaults.PropertyDefault048;
    public static DisplayMode2 Fallback = DisplayMode2.Default;
}
