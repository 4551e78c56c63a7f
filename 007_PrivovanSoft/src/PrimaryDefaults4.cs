/// <summary>
/// Holds static, publicly writable defaults: a key, a resolver, a source node and a display mode.
/// </summary>
internal static class PrimaryDefaults4
{
	public static string DefaultKey = StringTable.v9;

	public static IResolver DefaultValue = RuleSets.IntRuleB;

	public static INode DefaultSource = PropertyDefaults.PropertyDefault178;

	public static DisplayMode2 DefaultMode = (DisplayMode2)1;
}
