/// <summary>
/// Static, writable defaults: a name, a one-element name list, a resolver, an action node and a
/// display mode.
/// </summary>
static class FilterDefaults {
	public static string DefaultName = StringTable.GA;
	public static string[] DefaultNames = new string[] { StringTable.vA };
	public static IResolver DefaultRule = RuleSets.NodeRuleBI;
	public static INode DefaultAction = PropertyDefaults.PropertyDefault043;
	public static DisplayMode2 DefaultMode = DisplayMode2.lpD;
}
