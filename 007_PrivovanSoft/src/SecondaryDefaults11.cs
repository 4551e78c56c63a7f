/// <summary>
/// Static defaults that pair a label string, a resolver, a node and a display mode.
/// </summary>
internal static class SecondaryDefaults11
{
    public static string Label = StringTable.bg;
    public static IResolver Provider = RuleSets.NodeRuleAQ;
    public static INode Factory = PropertyDefaults.PropertyDefault144;
    public static DisplayMode2 Mode = (DisplayMode2)8;
}
