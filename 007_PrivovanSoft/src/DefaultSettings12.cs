/// <summary>
/// Holds shared, writable default values: a label, a one-element tag list, a resolver, a handler
/// node and an inline-block display level.
/// </summary>
internal static class DefaultSettings12 {
    public static string DefaultLabel = StringTable.DefaultLabelText;
    public static string[] DefaultTags = new string[]{StringTable.DefaultTagText};
    public static IResolver DefaultSource = RuleSets.NodeRuleBL;
    public static INode DefaultHandler = PropertyDefaults.PropertyDefault025;
    public static DisplayMode2 DefaultLevel = DisplayMode2.InlineBlock;
}
