/// <summary>
/// Four public, reassignable static defaults: a text, a resolver, a node, and the default
/// DisplayMode2 value.
/// </summary>
internal static class DefaultSettings11
{
    public static string DefaultText = StringTable.nA;
    public static IResolver DefaultMode = RuleSets.NodeRuleAF;
    public static INode DefaultKind = PropertyDefaults.PropertyDefault140;
    public static DisplayMode2 DefaultLevel = default(DisplayMode2);
}
