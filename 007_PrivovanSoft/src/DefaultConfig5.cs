/// <summary>
/// Static defaults that pair a label string, a resolver, a node and a display mode.
/// </summary>
internal static class DefaultConfig5
{
    public static string Label = StringTable.lA;
    public static IResolver Provider = RuleSets.NodeRuleBW;
    public static INode Factory = PropertyDefaults.PropertyDefault001;
    public static DisplayMode2 Mode = (DisplayMode2)11;
}
