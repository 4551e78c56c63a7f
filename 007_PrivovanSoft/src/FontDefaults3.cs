/// <summary>
/// Static, writable default values: a name, a resolver, a node and a DisplayMode2 of Inherit.
/// </summary>
internal static class FontDefaults3
{
    public static string DefaultName = StringTable.d9;
    public static IResolver DefaultFamily = RuleSets.ScaleRule;
    public static INode DefaultFont = PropertyDefaults.PropertyDefault083;
    public static DisplayMode2 DefaultSize = DisplayMode2.Inherit;
}
