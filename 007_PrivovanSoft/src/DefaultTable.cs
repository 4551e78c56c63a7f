/// <summary>
/// Static name, resolver, source node and None display level, fixed at type initialization.
/// </summary>
internal static class DefaultTable {
    public static string Name = StringTable.R;
    public static IResolver Provider = RuleSets.NodeRuleK;
    public static INode Source = PropertyDefaults.PropertyDefault072;
    public static DisplayMode2 Level = DisplayMode2.None;
}
