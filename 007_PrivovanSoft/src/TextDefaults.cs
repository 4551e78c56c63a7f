/// <summary>
/// Static, writable default values: a name, a one-element name array, a resolver, a node and a
/// DisplayMode2 of None.
/// </summary>
internal static class TextDefaults
{
    public static string DefaultAltName = StringTable.B;
    public static string[] DefaultAltNames = new string[] { StringTable.L };
    public static IResolver DefaultAltFamily = RuleSets.NodeRuleBO;
    public static INode DefaultAltFont = PropertyDefaults.PropertyDefault163;
    public static DisplayMode2 DefaultAltWeight = DisplayMode2.None;
}
