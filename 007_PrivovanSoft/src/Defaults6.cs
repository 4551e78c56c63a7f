/// <summary>
/// Holds shared, writable static defaults: a text string, a resolver, a node provider and mode
/// zero.
/// </summary>
internal static class Defaults6 {
    public static string DefaultText = StringTable.w;
    public static IResolver DefaultStyle = RuleSets.NodeRuleCN;
    public static INode DefaultProvider = PropertyDefaults.PropertyDefault069;
    public static DisplayMode2 DefaultMode = (DisplayMode2)0;
}
