/// <summary>
/// Static fallback settings: a name, three keys, one node rule, one property default and display
/// mode 0.
/// </summary>
internal static class FallbackConfig {
    public static string name = hL.DA;
    public static string[] keys = { hL.xA, hL.uA, hL.J };
    public static IResolver handler = RuleSets.NodeRuleBU;
    public static INode handler2 = PropertyDefaults.PropertyDefault041;
    public static DisplayMode2 mode = (DisplayMode2)0;    
}
