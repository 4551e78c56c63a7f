/// <summary>
/// Holds mutable shared defaults: a key, a rule set, a format node and the NoError display mode.
/// </summary>
internal static class ResourceDefaults3 {
    public static string DefaultKey = StringTable.rg;

    public static IResolver DefaultBrush = RuleSets.NodeRuleO;

    public static INode DefaultFormat = PropertyDefaults.PropertyDefault175;

    public static DisplayMode2 DefaultLevel = DisplayMode2.NoError;
}
