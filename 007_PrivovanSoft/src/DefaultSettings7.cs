/// <summary>
/// Holds one static descriptor: a name, one alias, a resolver, a default node and display mode 12.
/// </summary>
internal static class DefaultSettings7
{
	public static string Name = StringTable.b9;

	public static string[] Aliases = new string[]
	{
		StringTable.D9
	};

	public static IResolver Resolver = RuleSets.NodeRuleBK;

	public static INode DefaultValue = PropertyDefaults.PropertyDefault087;

	public static DisplayMode2 Mode = (DisplayMode2)12;
}
