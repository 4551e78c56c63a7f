/// <summary>
/// Supplies process-wide default values: a name, a one-element name array, a resolver, a node and
/// the Block display level. The fields are public, static and not readonly, so any code can
/// reassign them and every later reader sees the new value.
/// </summary>
internal static class Defaults
{
    public static string DefaultName = StringTable.Bh;
    public static string[] DefaultNames = new string[1]
    {
    StringTable.vh
    };
    public static IResolver DefaultKind = RuleSets.NodeRuleBM;
    public static INode DefaultMode = PropertyDefaults.PropertyDefault030;
    public static DisplayMode2 DefaultLevel = DisplayMode2.Block;
}
