/// <summary>
/// Static defaults: a name, a resolver, a node kind and DisplayMode2.None flags, all held in public
/// fields.
/// </summary>
internal static class DefaultOptions6
{
	public static string defaultName = StringTable.Entry128;
	public static IResolver defaultSource = RuleSets.NodeRuleAV;
	public static INode defaultKind = PropertyDefaults.PropertyDefault172;
	public static DisplayMode2 defaultFlags = DisplayMode2.None;
}
