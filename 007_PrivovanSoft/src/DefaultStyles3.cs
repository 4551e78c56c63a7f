/// <summary>
/// Static defaults: a label, a one-entry tag array, a resolver wrapped by QueryExtensions.AsGroup,
/// a node kind and Block display flags.
/// </summary>
internal static class DefaultStyles3
{
	public static string defaultLabel = StringTable.Entry019;
	public static string[] defaultTags = new string[]
	{
		StringTable.Entry027
	};
	public static IResolver defaultSource = QueryExtensions.AsGroup(RuleSets.NodeRuleCD);
	public static INode defaultKind = PropertyDefaults.PropertyDefault010;
	public static DisplayMode2 defaultFlags = DisplayMode2.Block;
}
