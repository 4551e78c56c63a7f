/// <summary>
/// Static defaults: a name string, the time-rule parser, a default value node and display mode 1.
/// </summary>
internal static class DefaultSettings5 {
	public static string DefaultName = StringTable.L9;
	public static IResolver DefaultParser = RuleSets.TimeRule;
	public static INode DefaultValue = PropertyDefaults.PropertyDefault193;
	public static DisplayMode2 DefaultLevel = (DisplayMode2)1;
}
