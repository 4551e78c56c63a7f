/// <summary>
/// Holds one static descriptor: a name, three aliases, a resolver, a default node and display mode
/// 0, all taken from shared tables.
/// </summary>
internal static class AlternateSettings2
{
	public static string Name = StringTable.mA;

	public static string[] Aliases = new string[]
	{
		StringTable.xA,
		StringTable.uA,
		StringTable.Q
	};

	public static IResolver Resolver = RuleSets.NodeRuleB;

	public static INode DefaultValue = PropertyDefaults.PropertyDefault037;

	public static DisplayMode2 Mode = (DisplayMode2)0;
}
