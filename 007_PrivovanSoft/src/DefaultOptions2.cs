/// <summary>
/// Static, writable default values: a label string, a resolver, a node, and DisplayMode2.None.
/// </summary>
internal static class DefaultOptions2
{
	public static string DefaultLabel = StringTable.Q9;

	public static IResolver DefaultDescriptor = RuleSets.NodeRuleM;

	public static INode DefaultLogger = PropertyDefaults.PropertyDefault077;

	public static DisplayMode2 DefaultMode = DisplayMode2.None;
}
