/// <summary>
/// Four mutable static defaults: a title string, a resolver, an INode and display mode 9.
/// </summary>
internal static class DefaultSettings22
{
    public static string DefaultTitle = StringTable.jg;

    public static IResolver DefaultStyle = RuleSets.NodeRuleP;

    public static INode DefaultBrush = PropertyDefaults.PropertyDefault099;

    public static DisplayMode2 DefaultLevel = (DisplayMode2)9;
}
