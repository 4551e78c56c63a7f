/// <summary>
/// Static, writable defaults set at type initialization: a label, the NodeRuleBC resolver, a key
/// and display mode None.
/// </summary>
internal static class PrimaryDefaults5
{
    // Fields
    public static string Label = StringTable.PrimaryName;
    public static IResolver Spec = RuleSets.NodeRuleBC;
    public static INode Key = PropertyDefaults.PropertyDefault018;
    public static DisplayMode2 Kind = DisplayMode2.None;
}
