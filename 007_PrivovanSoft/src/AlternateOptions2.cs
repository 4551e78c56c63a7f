/// <summary>
/// Static default settings: a name from StringTable.n, the NodeRuleCM resolver, formatter node
/// PropertyDefault167 and the Inherited display mode.
/// </summary>
internal static class AlternateOptions2
{
    public static string Name = StringTable.n;
    public static IResolver Handler = RuleSets.NodeRuleCM;
    public static INode Formatter = PropertyDefaults.PropertyDefault167;
    public static DisplayMode2 Mode = DisplayMode2.Inherited;
}
