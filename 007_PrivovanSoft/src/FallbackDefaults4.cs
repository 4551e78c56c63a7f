/// <summary>
/// Provides static defaults: a name, one alias, a resolver group, a target node and the Inherited
/// flag. The fields are not readonly, so any assignment replaces them for all users.
/// </summary>
internal static class FallbackDefaults4
{
    public static string FallbackName = StringTable.q;
    public static string[] FallbackAliases = new string[] { StringTable.H };
    public static IResolver FallbackPolicy = QueryExtensions.AsGroup(RuleSets.ValueRuleA);
    public static INode FallbackTarget = PropertyDefaults.PropertyDefault007;
    public static DisplayMode2 FallbackFlags = DisplayMode2.Inherited;
}
