/// <summary>
/// Four reassignable static defaults: a name, a resolver, a node and a display mode, each taken
/// from a shared table or an enum value.
/// </summary>
internal static class DefaultSettings29
{
    public static string DefaultName = StringTable.F9;
    public static IResolver DefaultMode = RuleSets.NodeRuleAK;
    public static INode DefaultKind = PropertyDefaults.PropertyDefault151;
    public static DisplayMode2 DefaultLevel = DisplayMode2.Inherited;
}
