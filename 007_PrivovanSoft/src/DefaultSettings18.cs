/// <summary>
/// Four static defaults: a name string, a fill resolver, a node, and DisplayMode2.None.
/// </summary>
internal static class DefaultSettings18
{
	public static string DefaultName = StringTable.wg;
	public static IResolver DefaultFill = RuleSets.NodeRuleBH;
	public static INode DefaultNode = PropertyDefaults.PropertyDefault097;
	public static DisplayMode2 DefaultMode = DisplayMode2.None;
}
